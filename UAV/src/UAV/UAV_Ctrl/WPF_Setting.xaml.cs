/*
 * Connects the settings tab's controls to the station config dictionary CStaticApp.config and to
 * live objects held by CStaticApp. Most handlers write the new value under a fixed config key.
 * Some also push it straight to a running object: the map mission display, the tab lock, the menu,
 * the joystick, the pod and gauge forms, or the KML loader. Numeric boxes save only when they lose
 * focus. The fence radius also raises EventFenceRadius on every change. Other code reads and fills
 * the safety controls through the getters, and whenever the tab becomes visible it pulls the
 * display state back from the live objects.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Settings tab: the safety settings sent to the aircraft (send_safe), the station's own
    /// settings kept in CStaticApp.config, and the simulator connection.
    /// </summary>
    public partial class WPF_Setting : UserControl
    {
        /// <summary>
        /// Used only to log a failure when the KML loader is started or stopped.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised with the fence checkbox as sender when it is checked or cleared.
        /// </summary>
        public event EventHandler EventEnSafeFence;
        /// <summary>
        /// Raised with the radius box as sender on every value change, while the config copy is
        /// written only when the box loses focus.
        /// </summary>
        public event EventHandler EventFenceRadius;

        public WPF_Setting()
        {
            InitializeComponent();
            // Field initializers run before the constructor body, so the box starts at 60 rather
            // than its markup default.
            tb_min_wp_radius.Value = minWaypointRadius;
        }

        // Read by the upload worker thread, so it is kept apart from the box.
        private int minWaypointRadius = 60;

        /// <summary>
        /// True once the aircraft accepted the safety settings; the settings it reports are shown
        /// only from then on.
        /// </summary>
        public bool SentSettings { get; set; }

        /// <summary>
        /// Raw controls are handed out, so callers read and set the safety values on the controls
        /// themselves rather than through copies.
        /// </summary>
        public CheckBox GetCheckboxEnSafeLinkDown { get { return cb_safe_linkdown; } }
        public CheckBox GetCheckboxEnWindHight { get { return cb_wind_hight; } }
        public CheckBox GetCheckboxEnFence { get { return cb_geofence; } }
        public MyNumbericTextbox GetResumeCount { get { return tb_resume_count; } }
        public MyNumbericTextbox GetFenceRadius { get { return tb_geofence_radius; } }
        public MyNumbericTextbox GetRtlAlt { get { return tb_rtl_alt; } }
        public ComboBox GetLookAfterMission { get { return cbb_look_after_mission; } }
        public ComboBox GetLookAfterTakeoff { get { return cbb_look_after_takeoff; } }

        /// <summary>
        /// These are typed as UIElement, so a caller can change general properties such as
        /// Visibility without a cast.
        /// </summary>
        public UIElement GetServerConnected { get { return panel_server; } }
        public UIElement GetsimulatedPodPanel { get { return panel_simulated_pod; } }
        public UIElement GetjoystickPanel { get { return panel_joystick; } }
        public UIElement GetgaugesPanel { get { return panel_gauges; } }

        /// <summary>
        /// Smallest turn radius (m); it goes to the aircraft with the take-off item.
        /// </summary>
        public int MinWaypointRadius
        {
            // Returns the field, not the box, so the worker thread never touches the control.
            get { return minWaypointRadius; }
            set
            {
                // The field and the box are set together so they always agree after an assignment
                // from code.
                minWaypointRadius = value;
                tb_min_wp_radius.Value = value;
            }
        }

        /// <summary>
        /// Leading and trailing spaces typed around the port are dropped.
        /// </summary>
        public string SimPort { get { return tb_sim_port.Text.Trim(); } }
        /// <summary>
        /// The cast truncates, e.g. a box value of 2.7 gives "2".
        /// </summary>
        public string SimSpeed { get { return ((int)tb_sim_speed.Value).ToString(); } }

        /// <summary>
        /// 0 quadplane, 1 plane.
        /// </summary>
        public int VehicleType { get { return cbb_vehicle_type.SelectedIndex; } }

        /// <summary>
        /// WPF raises Checked or Unchecked only when the value actually changes, so assigning the
        /// current value does nothing more.
        /// </summary>
        public bool EnableSimUseICE { set { cb_sim_use_ice.IsChecked = value; } }
        public bool EnableParamsSetting { set { cb_params_setting.IsChecked = value; } }

        /// <summary>
        /// The display options are set from the config at start; the boxes follow them whenever
        /// the tab is shown.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires on hiding as well, so this returns then. It also returns
            // early in start-up, before cdapp or its map exists.
            if (!IsVisible || CStaticApp.cdapp == null || CStaticApp.cdapp.Map == null)
                return;
            cb_dotted_circle.IsChecked = CStaticApp.cdapp.Map.Mission.DisplayDottedCircle;
            cb_waypoint_no.IsChecked = CStaticApp.cdapp.Map.Mission.DisplayWaypointNo;
            cb_tab_lock.IsChecked = CStaticApp.cdapp.TabLock;
            // A form that was never created shows as unchecked instead of throwing.
            cb_simulated_pod.IsChecked = CStaticApp.cdapp.simulatedPodImagingForm != null && CStaticApp.cdapp.simulatedPodImagingForm.Visibility == Visibility.Visible;
            cb_gauges.IsChecked = CStaticApp.cdapp.guagesForm != null && CStaticApp.cdapp.guagesForm.Visible;
            cb_joystick.IsChecked = CStaticApp.joystick != null && CStaticApp.joystick.enabled;
        }

        private void cb_geofence_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Stored as bool.ToString(), i.e. "True" or "False". The display flags use "1"/"0" and
            // the parameter flags "true"/"false", so each reader must match its own form.
            CStaticApp.config["fence_enable"] = (cb_geofence.IsChecked == true).ToString();
            // The checkbox is the sender, so a handler can read IsChecked from it.
            EventEnSafeFence?.Invoke(cb_geofence, e);
        }

        private void tb_geofence_radius_ValueChanged(object sender, EventArgs e)
        {
            EventFenceRadius?.Invoke(tb_geofence_radius, e);
        }

        private void tb_geofence_radius_ValueLostFocus(object sender, EventArgs e)
        {
            // Written only on focus loss, so typing 1, 15, 150 saves once.
            CStaticApp.config["fence_radius"] = ((float)tb_geofence_radius.Value).ToString();
        }

        private void tb_rtl_alt_ValueLostFocus(object sender, EventArgs e)
        {
            // Truncated to an integer, e.g. 120.9 is saved as "120".
            CStaticApp.config["rtl_altitude"] = ((int)tb_rtl_alt.Value).ToString();
        }

        private void tb_warning_alt_ValueLostFocus(object sender, EventArgs e)
        {
            CStaticApp.config["warning_altitude"] = ((int)tb_warning_alt.Value).ToString();
        }

        private void tb_min_wp_radius_ValueLostFocus(object sender, EventArgs e)
        {
            // The field is updated first, so the worker thread sees the new radius before the
            // config write and the send.
            minWaypointRadius = (int)tb_min_wp_radius.Value;
            CStaticApp.config["min_waypoint_radius"] = MinWaypointRadius.ToString();
            // Sent on every focus loss, even when the value did not change.
            CStaticApp.cdapp.send_minWaypointRadius(MinWaypointRadius);
        }

        private void cb_use_catapult_CheckedChanged(object sender, RoutedEventArgs e)
        {
            CStaticApp.config["usecatapult"] = (cb_use_catapult.IsChecked == true).ToString();
        }

        private void cb_dotted_circle_Click(object sender, RoutedEventArgs e)
        {
            // Read from the box after the click, so this is already the new state.
            bool on = cb_dotted_circle.IsChecked == true;
            CStaticApp.config["display_Dotted_Circle"] = on ? "1" : "0";
            CStaticApp.cdapp.Map.Mission.DisplayDottedCircle = on;
        }

        private void cb_waypoint_no_Click(object sender, RoutedEventArgs e)
        {
            bool on = cb_waypoint_no.IsChecked == true;
            CStaticApp.config["display_waypoint_number"] = on ? "1" : "0";
            CStaticApp.cdapp.Map.Mission.DisplayWaypointNo = on;
        }

        private void cb_tab_lock_Click(object sender, RoutedEventArgs e)
        {
            bool on = cb_tab_lock.IsChecked == true;
            CStaticApp.config["tab_lock"] = on ? "1" : "0";
            CStaticApp.cdapp.TabLock = on;
        }

        /// <summary>
        /// Both flags are compared with the lowercase text "true" when read back.
        /// </summary>
        private void cb_params_setting_CheckedChanged(object sender, RoutedEventArgs e)
        {
            bool on = cb_params_setting.IsChecked == true;
            CStaticApp.config["en_params_setting"] = on ? "true" : "false";
            // The menu may not exist yet; the flag is still saved to the config.
            if (CStaticApp.cdapp != null && CStaticApp.cdapp.cMenuWpf != null)
                CStaticApp.cdapp.cMenuWpf.ParamsSettingVisible = on;
        }

        private void cb_sim_use_ice_CheckedChanged(object sender, RoutedEventArgs e)
        {
            CStaticApp.config["sim_use_ice"] = cb_sim_use_ice.IsChecked == true ? "true" : "false";
        }

        private void cb_server_connected_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Start or Stop may throw.
                if (cb_server_connected.IsChecked == true)
                    KmlAutoLoader.Start();
                else
                    KmlAutoLoader.Stop();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                // After any failure the box is left cleared, whether Start or Stop threw.
                cb_server_connected.IsChecked = false;
            }
        }

        private void cb_simulated_pod_Click(object sender, RoutedEventArgs e)
        {
            // If the form was never created, the click changes only the box.
            if (CStaticApp.cdapp.simulatedPodImagingForm != null)
                CStaticApp.cdapp.simulatedPodImagingForm.Visibility = cb_simulated_pod.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        private void cb_joystick_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the pod and gauges boxes, this box is cleared when there is no joystick, so
            // it can never show one as enabled.
            if (CStaticApp.joystick != null)
                CStaticApp.joystick.enabled = cb_joystick.IsChecked == true;
            else
                cb_joystick.IsChecked = false;
        }

        private void cb_gauges_Click(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.guagesForm != null)
                CStaticApp.cdapp.guagesForm.Visible = cb_gauges.IsChecked == true;
        }
    }
}
