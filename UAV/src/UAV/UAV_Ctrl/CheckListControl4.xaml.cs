/*
 * A checklist step that counts airspeed pulses from VFR_HUD packets. A reading above 10 counts
 * once, and the next pulse is counted only after the airspeed has dropped below 8. The first
 * counted pulse ticks the success checkbox, shows the completion label and refreshes the next-step
 * button. The subscription is made when the control loads and removed when it unloads, and
 * counting stops after three pulses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl4.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl4 : UserControl
    {
        string caption = Properties.Resources.TextArspCheck;
        private CheckListWindow checkListWindow;
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        /// <summary>
        /// Pulses counted so far; lastlevel is 1 while the airspeed is seen as high and 0 while
        /// low.
        /// </summary>
        int count = 0;
        int lastlevel = 0;
        public bool IsCheckAll
        {
            get
            {
                bool isall = true;
                // True only when every CheckBox in the visual tree is checked, and true when none
                // is found.
                List<CheckBox> list = GetChildObjects<CheckBox>(this, typeof(CheckBox));
                foreach (var cb in list)
                {
                     if (!(bool)cb.IsChecked)
                     {
                        isall = false;
                        break;
                     }
                }
                return isall;
            }
        }

        public CheckListControl4(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.VFR_HUD, ReceviedPacket);
            if (checkListWindow != null)
            {
                checkListWindow.SetButton("left", true, Properties.Resources.TextPreviousStep);
                checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
                checkListWindow.caption.Text = caption;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the handler once this step leaves the screen.
            CStaticApp.comPort.UnSubscribeToPacketType(sub);
        }
        private bool ReceviedPacket(byte[] bytearray)
        {
            // After three pulses all later packets are ignored.
            if (count < 3 && bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.VFR_HUD)
            {
                if (bytearray != null)
                {
                    var mavlink_vfr_hud_t = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_vfr_hud_t>(bytearray, 6);
                    // The gap between 10 and 8 keeps jitter near one threshold from counting
                    // twice, e.g. readings 5, 12, 9, 12, 7, 11 count at the first 12 and at 11
                    // only.
                    if (lastlevel == 0 && mavlink_vfr_hud_t.airspeed > 10)
                    {
                        lastlevel = 1;
                        count++;
                        Dispatcher.BeginInvoke(new MethodInvoker(() =>
                        {
                            lb_count.Content = count.ToString();
                            // One pulse is enough to mark the check as passed.
                            if (count >= 1)
                            {
                                cb_success_count.IsChecked = true;
                                lb_complete.Visibility = Visibility.Visible;
                                checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
                            }
                        }));

                    }
                   else if (lastlevel == 1 && mavlink_vfr_hud_t.airspeed < 8)
                    {
                        lastlevel = 0;
                    }

                }
            }

            return true;
        }

        //复选框改动事件
        private void CheckBox_Checked_Changed(object sender, RoutedEventArgs e)
        {
            // Any checkbox change refreshes Next from the state of all boxes.
            checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
        }

        /// <summary>
        /// 获取控件内的子控件，把子控件拿出来，作为复选框函数判断对象集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="typename"></param>
        /// <returns></returns>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            // Depth-first walk collecting elements whose exact runtime type equals typename,
            // including matches nested inside other matches.
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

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
