/*
 * First checklist page: the host CheckListWindow's right button, labelled as the next step, is
 * enabled only while every CheckBox on the page is ticked. IsCheckAll walks the visual tree
 * through GetChildObjects on each read, and the result is pushed to the host on load and whenever
 * a check box fires the changed handler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl1.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl1 : UserControl
    {
        private CheckListWindow checkListWindow;

        /// <summary>
        /// True also when the page has no check boxes; an indeterminate (null) box counts as
        /// unchecked.
        /// </summary>
        public bool IsCheckAll
        {
            get
            {
                bool allChecked = true;

                var checkBoxs = this.GetChildObjects<CheckBox>(this, typeof(CheckBox));
                foreach (var item in checkBoxs)
                {
                    if (item.IsChecked != true)
                    {
                        allChecked = false;
                        break;
                    }
                }
                return allChecked;
            }
        }
        /// <summary>
        /// Caption shown in the host window when this page loads.
        /// </summary>
        string caption = Properties.Resources.TextPlaneInstallCheck;
        public CheckListControl1(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (checkListWindow != null)
            {
                // The left button is passed false with no text, while the second page passes true
                // with the previous-step text.
                checkListWindow.SetButton("left", false, "");
                checkListWindow.SetButton("right", this.IsCheckAll, Properties.Resources.TextNextStep);
                checkListWindow.caption.Text = caption;
            }
        }

        private void CheckBox_Checked_Changed(object sender, RoutedEventArgs e)
        {
            checkListWindow.SetButton("right", this.IsCheckAll, Properties.Resources.TextNextStep);
        }

        /// <summary>
        /// Depth-first search below obj, each parent listed before its descendants. A child is kept
        /// only if its runtime type equals typename exactly, so subclasses of T are skipped; a
        /// control whose visual tree is not built yet gives an empty list.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, System.Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && ((T)child).GetType() == typename)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }
    }
}
