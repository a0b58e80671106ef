/*
 * The final check-list page: once it is loaded it asks its host window to enable both bottom
 * buttons, labels them "previous step" and "complete", and sets the window caption to the
 * check-list title.
 */
using System.Windows;
using System.Windows.Controls;


namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl7.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl7 : UserControl
    {
        private CheckListWindow checkListWindow;

        public CheckListControl7(CheckListWindow win)
        {
            InitializeComponent();

            this.checkListWindow = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window passed to the constructor may be null; in that case nothing is set and
            // the buttons keep their current state.
            if (this.checkListWindow != null)
            {
                this.checkListWindow.SetButton("left", true, Properties.Resources.TextPreviousStep);
                this.checkListWindow.SetButton("right", true, Properties.Resources.TextComplete);
                this.checkListWindow.caption.Text = Properties.Resources.TextCheckList;
            }
        }
    }
}
