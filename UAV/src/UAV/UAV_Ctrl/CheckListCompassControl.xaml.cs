/*
 * A checklist step that compares the autopilot heading with a dual-antenna GPS heading before the
 * user may go on. On load it subscribes to VFR_HUD, GPS_RAW_INT and GPS2_RAW packets and reads
 * EK2_DUAL_YAW_EN to decide whether the GPS comparison applies. It drops those subscriptions on
 * unload. The shared packet handler stores GPS yaw state in fields and posts display updates
 * through the Dispatcher, since it may be called off the UI thread. When the heading checkbox
 * changes, the displayed headings are compared, and the next-step button is refreshed only if they
 * agree or no dual antenna is in use.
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
    /// CheckListCompassControl.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListCompassControl : UserControl
    {
        /// <summary>
        /// Text put into the window's caption each time this step loads.
        /// </summary>
        string caption = Properties.Resources.TextHeadingCheck;
        private CheckListWindow checkListWindow;
        /// <summary>
        /// Handles returned by the subscriptions, kept so Unloaded can remove exactly these
        /// handlers.
        /// </summary>
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> gpssub1;
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> gpssub2;

        /// <summary>
        /// True only when every CheckBox found in the visual tree is checked, and also true when
        /// none is found; the cast throws if a box is in the indeterminate (null) state.
        /// </summary>
        public bool IsCheckAll
        {
            get
            {
                bool isall = true;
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

        public CheckListCompassControl(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tb_state.Text = "";
            // All three subscriptions route to the same handler, which tells the messages apart by
            // their id byte.
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.VFR_HUD, ReceviedPacket);
            gpssub1 = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.GPS_RAW_INT, ReceviedPacket);
            gpssub2 = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.GPS2_RAW, ReceviedPacket);

            // The dual-antenna parameter is read from the vehicle only when it is not already
            // cached. If it is still missing afterwards, the GPS heading comparison is turned off.
            if (CStaticApp.comPort.MAV.param.ContainsKey("EK2_DUAL_YAW_EN") == false)
            {
                // A failed read is swallowed; the ContainsKey test below then treats the parameter
                // as absent.
                try
                {
                    CStaticApp.comPort.GetParam("EK2_DUAL_YAW_EN");
                }
                catch (Exception)
                {
                }
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("EK2_DUAL_YAW_EN"))
            {
                // Any value above zero counts as enabled, e.g. 1 gives true and 0 gives false.
                if ((float)CStaticApp.comPort.MAV.param["EK2_DUAL_YAW_EN"] > 0)
                {
                    use_dual_ant = true;
                }
                else
                {
                    use_dual_ant = false;
                }
            }
            else
            {
                use_dual_ant = false;
            }
            if (checkListWindow != null)
            {
                checkListWindow.SetButton("left", true, Properties.Resources.TextPreviousStep);
                // The right button follows the current checkbox state, so coming back to this step
                // with all boxes ticked leaves Next usable.
                checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
                checkListWindow.caption.Text = caption;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Without removal the handler would keep being called and keep posting updates to this
            // control after it has left the screen.
            CStaticApp.comPort.UnSubscribeToPacketType(sub);
            CStaticApp.comPort.UnSubscribeToPacketType(gpssub1);
            CStaticApp.comPort.UnSubscribeToPacketType(gpssub2);
        }
        /// <summary>
        /// Set from GPS_RAW_INT; -1 until the first such packet, so neither GPS branch below can
        /// match before one arrives.
        /// </summary>
        int primary_instance = -1;
        bool have_gps1_yaw;
        bool have_gps2_yaw;
        /// <summary>
        /// Written only inside Dispatcher callbacks, so the checkbox handler reads it on the UI
        /// thread.
        /// </summary>
        bool have_gps_yaw;
        bool use_dual_ant;
        int yaw_delta;
        double gps1_yaw_deg;
        double gps2_yaw_deg;
        /// <summary>
        /// Reads byte 5 of the frame as the message id and decodes the payload from offset 6; it
        /// returns true in every case.
        /// </summary>
        private bool ReceviedPacket(byte[] bytearray)
        {
            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.VFR_HUD)
            {
                if (bytearray != null)
                {
                    var mavlink_vfr_hud_t = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_vfr_hud_t>(bytearray, 6);
                    Dispatcher.BeginInvoke(new MethodInvoker(() =>
                    {
                        // Radians to degrees, wrapped into 0..360, e.g. -0.5 rad is -28.6, becomes
                        // 331.4 and shows as "331".
                        double ahrs_y = mavlink_vfr_hud_t.yaw * (180.0 / Math.PI);
                        while (ahrs_y > 360.0) { ahrs_y -= 360.0; }
                        while (ahrs_y < 0.0) { ahrs_y += 360.0; }
                        tb_yaw.Text = ahrs_y.ToString("0");
                    }));
                }
            }

            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.GPS_RAW_INT)
            {
                if (bytearray != null)
                {
                    var mavlink_gps_raw_int_t = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_gps_raw_int_t>(bytearray, 6);
                    primary_instance = mavlink_gps_raw_int_t.primary_instance;
                    // Bit value 2 of is_configured is taken to mean this receiver supplies a yaw.
                    have_gps1_yaw = (mavlink_gps_raw_int_t.is_configured & 2) != 0;
                    gps1_yaw_deg = mavlink_gps_raw_int_t.gps_yaw_deg;
                }
            }
            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.GPS2_RAW)
            {
                if (bytearray != null)
                {
                    var mavlink_gps2_raw_t = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_gps2_raw_t>(bytearray, 6);
                    have_gps2_yaw = (mavlink_gps2_raw_t.is_configured & 2) != 0;
                    gps2_yaw_deg = mavlink_gps2_raw_t.gps_yaw_deg;
                }
            }
            // Runs after every subscribed packet of any type, and shows the yaw of whichever
            // receiver is primary.
            if (use_dual_ant && have_gps1_yaw && primary_instance == 0)
            {
                Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    have_gps_yaw = true;
                    sp_dualyaw.Visibility = Visibility.Visible;
                    tb_dualgpsyaw.Text = gps1_yaw_deg.ToString("0");
                }));
            }
            else if (use_dual_ant && have_gps2_yaw && primary_instance == 1)
            {
                Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    have_gps_yaw = true;
                    sp_dualyaw.Visibility = Visibility.Visible;
                    tb_dualgpsyaw.Text = gps2_yaw_deg.ToString("0");
                }));
            }
            else
            {
                // Hiding the row and clearing have_gps_yaw makes a ticked heading box report the
                // dual-heading error.
                Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    have_gps_yaw = false;
                    sp_dualyaw.Visibility = Visibility.Hidden;
                }));
            }
            return true;
        }

        //复选框改动事件
        private void CheckBox_Checked_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the heading box drives the comparison; unticking it clears the status but
                // leaves the button as it was.
                if (cb_heading.IsChecked == true)
                {
                    if (use_dual_ant == true){
                        tb_state.Text = "";
                        if (have_gps_yaw == true){
                            // Parses the displayed texts, so an empty tb_yaw before any VFR_HUD
                            // raises an exception that the catch below handles.
                            yaw_delta = Math.Abs(Int32.Parse(tb_yaw.Text) - Int32.Parse(tb_dualgpsyaw.Text));//差值15方认为校准成功
                            // Folds to the shorter way round, e.g. 355 against 5 gives 350, folded
                            // to 10, which passes the under-15 test.
                            if (yaw_delta > 180) { yaw_delta = 360 - yaw_delta; }
                            if (yaw_delta < 15){
                                tb_state.Text = Properties.Resources.TextDualHeadingCheckWarning;
                                tb_state.Foreground = System.Windows.Media.Brushes.White;
                                // The button is refreshed only on a pass; on a failure it keeps
                                // its previous state.
                                checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
                            }else{
                                tb_state.Foreground = System.Windows.Media.Brushes.Red;
                                tb_state.Text = Properties.Resources.TextDualHeadingCompassReCalibraingWarning;
                            }
                        }else{
                            tb_state.Foreground = System.Windows.Media.Brushes.Red;
                            tb_state.Text = Properties.Resources.TextDualHeadingError;
                        }
                    }else{
                        tb_state.Text = "";
                        // Without a dual antenna no comparison is made and the button just follows
                        // the checkboxes.
                        checkListWindow.SetButton("right", IsCheckAll, Properties.Resources.TextNextStep);
                    }
                }else{
                    tb_state.Text = "";
                }
            }
            catch (Exception){
                CustomMessageBox.Show(Properties.Resources.TextError);
            }
        }

        /// <summary>
        /// Depth-first walk of the visual tree, collecting elements whose exact runtime type equals
        /// typename (subclasses excluded), and descending into matched elements too.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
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
