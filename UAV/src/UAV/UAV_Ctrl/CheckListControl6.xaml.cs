/*
 * Runs a camera-trigger check on one checklist page and enables the window's next button only
 * after the trigger is confirmed. A click sends a digicam control command and starts a
 * three-second background wait. CAMERA_STATUS packets reach ReceviedPacket while the page is
 * loaded. A packet whose feedback value differs from the last one seen stops the wait, records
 * success and ticks the success box. If no such packet arrives, the wait posts its own status text
 * when it ends. The right button needs every CheckBox on the page ticked and a confirmed success.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using UAV.Comms;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl6.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl6 : UserControl
    {
        /// <summary>
        /// Owning window whose left and right buttons and caption text this page sets.
        /// </summary>
        CheckListWindow checkListWindow;
        public CheckListControl6(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;
        }
        /// <summary>
        /// 判断所有的本界面中的CheckBox是否都被选中
        /// </summary>
        public bool IsCheckAll
        {
            // Rebuilds the CheckBox list from the visual tree on every read, so boxes are counted
            // as they are now. A page with no CheckBoxes yields true.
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
        /// Last camera feedback value seen; -1 means none yet. Example: a first packet with 5 only
        /// sets the baseline 5, and a later packet with 6 counts as a trigger and sets it to 6.
        /// </summary>
        int checknum = -1;
        string caption = UAV.Properties.Resources.TextCameraCheck;
        private void tb_camera_test_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (!CStaticApp.IsConnected)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                    return;
                }

                // A link quality of zero is treated as no signal, so no command is sent.
                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                    return;
                }

                // Only one wait runs at a time; another click during it only shows a warning.
                if (thread_runing)
                {
                    lb_stat.Content = UAV.Properties.Resources.TextTestWarning;
                    return;
                }
                lb_stat.Content = "";
                // The trigger is sent before the wait thread starts, so a fast reply can arrive
                // while timeoutThread is still the previous thread or null.
                UAV.CStaticApp.comPort.send_digicam_control();
                timeoutThread = new Thread(() =>
                {
                    // Fixed three-second window for feedback before the timeout text is shown.
                    Thread.Sleep(3000);
                    // lb_stat and the window are UI objects, so the update is posted to the
                    // dispatcher instead of run on this thread.
                    this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                    {
                        lb_stat.Content = UAV.Properties.Resources.TextProphet2Check21;
                        // checksuccess is never cleared, so a success from an earlier test still
                        // counts here.
                        checkListWindow.SetButton("right", IsCheckAll && checksuccess, UAV.Properties.Resources.TextNextStep);
                    }));
                    thread_runing = false;
                });
                timeoutThread.SetApartmentState(ApartmentState.STA);
                timeoutThread.Start();

                thread_runing = true;
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextTestCameraErr + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Reads the message id at byte 5 and decodes the payload from offset 6, the MAVLink v1
        /// frame layout. It returns true for every packet.
        /// </summary>
        bool ReceviedPacket(byte[] bytearray)
        {
            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.CAMERA_STATUS)
            {
                if (bytearray != null)
                {
                    var feedback = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_camera_feedback_t>(bytearray, 6);
                    if (checknum == -1)
                    {
                        checknum = feedback.feedback;
                    }
                    if (checknum != feedback.feedback)
                    {
                        checksuccess = true;
                        checknum = feedback.feedback;
                        // Stops the wait so its timeout text does not overwrite the success text
                        // that follows.
                        if (timeoutThread != null && timeoutThread.IsAlive)
                        {
                            timeoutThread.Abort();
                            thread_runing = false;
                        }

                        this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                        {
                            lb_stat.Content = UAV.Properties.Resources.TextProphet2Check23;
                            cb_test_success.IsChecked = true;
                            checkListWindow.SetButton("right", IsCheckAll && checksuccess, UAV.Properties.Resources.TextNextStep);
                        }));
                    }
                }
            }
            return      true;
        }
        #region 底层数据
        /// <summary>
        /// Subscription handle kept so Unloaded can remove exactly this handler.
        /// </summary>
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        /// <summary>
        /// Set once a changed feedback value arrives and never reset in this class.
        /// </summary>
        bool checksuccess;
        Thread timeoutThread;
        bool thread_runing = false;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler runs only between Loaded and Unloaded; loading the page again subscribes
            // again.
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.CAMERA_STATUS, ReceviedPacket, false);
            if (checkListWindow != null)
            {
                checkListWindow.SetButton("left", true, UAV.Properties.Resources.TextPreviousStep);
                // The right button starts disabled until both the boxes and the camera test pass.
                checkListWindow.SetButton("right", IsCheckAll&&checksuccess, UAV.Properties.Resources.TextNextStep);
                checkListWindow.caption.Text = caption;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CStaticApp.comPort.UnSubscribeToPacketType(sub);
            if (timeoutThread!=null&&timeoutThread.IsAlive)
            {
                timeoutThread.Abort();
                thread_runing = false;
            }
        }
        /// <summary>
        /// Every box change rechecks the whole page rather than just the sender.
        /// </summary>
        private void CheckBox_Checked_Changed(object sender, RoutedEventArgs e)
        {
            checkListWindow.SetButton("right", IsCheckAll && checksuccess, UAV.Properties.Resources.TextNextStep);
        }

        /// <summary>
        /// Depth-first walk that adds a parent before its descendants. A match must have exactly
        /// the runtime type typename, so subclasses of T are skipped while the walk still goes into
        /// them.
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
