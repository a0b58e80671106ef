using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 校准设置页: level and accelerometer calibration by MAV_CMD_PREFLIGHT_CALIBRATION, compass
    /// calibration through WPFMagCalA5Window. The page holds no parameters.
    /// </summary>
    public partial class FlightControlCalibrationSettingControl : UserControl, IFlightControlSetting
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// MAV_CMD_PREFLIGHT_CALIBRATION; param5 2 = board level, 4 = simple accelerometer.
        /// </summary>
        const ushort CMD_PREFLIGHT_CALIBRATION = 241;

        public FlightControlCalibrationSettingControl()
        {
            InitializeComponent();
        }

        public string Name { get { return Properties.Resources.TextCalibration; } }

        public void Init()
        {
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
        }

        public List<string> GetRequiredParams()
        {
            return new List<string>();
        }

        private void btn_accel_level_calib_ClickEvent(object sender, RoutedEventArgs e)
        {
            Calibrate(2, Properties.Resources.TextCalibrationLevel);
        }

        private void btn_accel_calib_ClickEvent(object sender, RoutedEventArgs e)
        {
            Calibrate(4, Properties.Resources.TextCalibrationAccel);
        }

        private void btn_compass_calib_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (!CheckConnected())
                return;
            new WPFMagCalA5Window().ShowDialog();
        }

        private bool CheckConnected()
        {
            if (CStaticApp.comPort == null || CStaticApp.comPort.BaseStream == null || !CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The vehicle answers once the calibration is over, so the command waits off the UI thread
        /// and the result is shown in tb_status.
        /// </summary>
        private void Calibrate(float param5, string title)
        {
            if (!CheckConnected())
                return;
            tb_status.Text = title + ": " + Properties.Resources.TextCalibrationStart;
            var cmd = new MAVLink.mavlink_command_long_t();
            cmd.command = CMD_PREFLIGHT_CALIBRATION;
            cmd.param5 = param5;
            Task.Run(() =>
            {
                bool ok = false;
                try
                {
                    ok = CStaticApp.comPort.send_command_long(cmd);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tb_status.Text = title + ": " + (ok ? Properties.Resources.TextCalibrationDone : Properties.Resources.TextLevelCalibrationFail);
                }));
            });
        }
    }
}
