/*
 * Handles the multirotor motor check page of the checklist. After a link check and user
 * confirmation it asks the comms port for a motor test and shows the outcome in a message box. The
 * right button follows only the ticks on this page's CheckBoxes. No packets are subscribed and no
 * thread is started, so nothing is ticked automatically and the user confirms the motors by hand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl8.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl8 : UserControl
    {
        /// <summary>
        /// Owning window whose navigation buttons and caption this page sets.
        /// </summary>
        CheckListWindow checkListWindow;
        public CheckListControl8(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;
        }
        /// <summary>
        /// 判断所有的本界面中的CheckBox是否都被选中
        /// </summary>
        public bool IsCheckAll
        {
            // Walks the visual tree on every read. With no CheckBoxes present it returns true,
            // which enables the next button.
            get
            {
                bool allChecked = true;
                List<CheckBox> cbList = GetChildObjects<CheckBox>(this, typeof(CheckBox));
                foreach (CheckBox cb in cbList)
                {
                    if (cb.IsChecked != true)
                    {
                        allChecked = false;
                        break;
                    }
                }
                return allChecked;
            }
        }

        /// <summary>
        /// Title shown in the window caption when the page loads.
        /// </summary>
        string caption = UAV.Properties.Resources.TextCheckListMultirotorMotorCheck;
        private void moto_test_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CStaticApp.IsConnected)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                    return;
                }

                // Zero link quality counts as lost signal, so no motor command is sent.
                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                    return;
                }

                // Nothing is sent unless the user picks OK; Cancel returns silently.
                var confirm = CustomMessageBox.Show(UAV.Properties.Resources.TextAskForMoto_Test, UAV.Properties.Resources.TextMoto_Test, System.Windows.Forms.MessageBoxButtons.OKCancel);
                if (confirm == System.Windows.Forms.DialogResult.OK)
                {
                    // The boolean result only picks which message box appears; nothing else on the
                    // page changes.
                    if (UAV.CStaticApp.comPort.doMotorTest(1, MAVLink.MOTOR_TEST_THROTTLE_TYPE.PWM, 1200, 3, 4))
                    {
                        CustomMessageBox.Show(UAV.Properties.Resources.TextMotoTesting);
                    }
                    else
                    {
                        CustomMessageBox.Show(UAV.Properties.Resources.TextMotoTestErr);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the link or the dialog are shown to the user and are not
                // rethrown.
                CustomMessageBox.Show(UAV.Properties.Resources.TextMotoTestErr + "\n" + ex.Message);
            }
        }

        #region 底层数据
        /// <summary>
        /// Sets the buttons and caption each time the page is shown, since the window is shared
        /// with other pages.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (checkListWindow != null)
            {
                checkListWindow.SetButton("left", true, UAV.Properties.Resources.TextPreviousStep);
                checkListWindow.SetButton("right", IsCheckAll, UAV.Properties.Resources.TextNextStep);
                checkListWindow.caption.Text = caption;
            }
        }
        /// <summary>
        /// Any box change rechecks all boxes, not just the sender.
        /// </summary>
        private void CheckBox_Checked_Changed(object sender, RoutedEventArgs e)
        {
            checkListWindow.SetButton("right", IsCheckAll, UAV.Properties.Resources.TextNextStep);
        }

        /// <summary>
        /// Recursive depth-first search by exact runtime type. It adds a parent before its children
        /// and descends into non-matching elements too.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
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

        #endregion

    }
}
