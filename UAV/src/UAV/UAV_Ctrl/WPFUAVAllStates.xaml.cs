using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Aircraft states the other flight-data blocks do not show: the safety flags and settings
    /// the aircraft reports, both GPS fixes, the pod and the wind.
    /// </summary>
    public partial class WPFUAVAllStates : UserControl
    {
        public WPFUAVAllStates()
        {
            InitializeComponent();
        }

        public void UpdateDataView()
        {
            CurrentState cs = CStaticApp.comPort.MAV.cs;
            // safeFlag bits: 0 link-down, 1 wind height, 2 fence
            txtSafeLinkDown.Text = OnOff((cs.safeFlag & 0x01) != 0);
            txtSafeWindHigh.Text = OnOff((cs.safeFlag & 0x02) != 0);
            txtSafeFence.Text = OnOff((cs.safeFlag & 0x04) != 0) + string.Format("  {0:0} m", cs.fenceb_radius);
            txtRtlAlt.Text = string.Format("{0:0} m", cs.rtl_alt_cm / 100.0);
            txtResumeCount.Text = cs.missionresunecount.ToString();
            txtGps1.Text = GpsText(cs.gpsstatus1, cs.gpssatcount1, cs.gps_primary_instance == 0);
            txtGps2.Text = GpsText(cs.gpsstatus2, cs.gpssatcount2, cs.gps_primary_instance == 1);
            txtPod.Text = OnOff(cs.pod_enable) + string.Format("  {0:0}°", cs.pod_dir);
            txtWind.Text = string.Format("{0:0}°  {1:0.0} m/s", cs.wind_dir, cs.wind_vel);
            txtClimbRate.Text = string.Format("{0:0.0} m/s", cs.climbrate);
        }

        private static string OnOff(bool on)
        {
            return on ? "ON" : "OFF";
        }

        /// <summary>
        /// Fix type as in GPS_RAW_INT (0-1 no fix, 2 2D, 3 3D, 4 DGPS, 5 RTK float, 6 RTK fixed).
        /// </summary>
        private static string GpsText(float status, float sats, bool primary)
        {
            string[] fix = { "No GPS", "No fix", "2D", "3D", "DGPS", "RTK float", "RTK fixed" };
            int s = (int)status;
            string text = (s >= 0 && s < fix.Length ? fix[s] : s.ToString()) + string.Format("  {0:0}", sats);
            return primary ? text + "  *" : text;
        }
    }
}
