/*
 * Shows and changes the controller's ESC calibration mode and arming requirement. Init caches
 * Q_ENABLE, ARMING_REQUIRE and Q_ESC_CAL from the local parameter table and throws if any of them
 * is missing. Loaded then uses these cached values to hide the page when Q_ENABLE is not positive
 * and to set the check box and radio buttons. The change handlers write the parameters straight to
 * the controller, and a button arms or disarms the vehicle.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlESCCalibrationUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlESCCalibrationUserControl : System.Windows.Controls.UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Copies of the three parameters taken by Init. They stay 0 until Init runs, and on Loaded
        /// that hides the page and selects no calibration. esc_cal is updated only after a
        /// successful write.
        /// </summary>
        private float require, esc_cal, qenable;
        public string Name { get { return UAV.Properties.Resources.TextESCCalibration; } }

        public FlightControlESCCalibrationUserControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
            if (CStaticApp.comPort.MAV.param.ContainsKey("Q_ENABLE"))
            {
                qenable = (float)CStaticApp.comPort.MAV.param["Q_ENABLE"];
            }
            else
            {
                // A missing parameter throws, but the message's placeholder is filled with an
                // empty string, so the message does not name the parameter.
                throw new System.Exception(string.Format("无此参数：{0}", ""));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("ARMING_REQUIRE"))
            {
                require = (float)CStaticApp.comPort.MAV.param["ARMING_REQUIRE"];
            }
            else
            {
                throw new System.Exception(string.Format("无此参数：{0}", ""));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("Q_ESC_CAL"))
            {
                esc_cal = (float)CStaticApp.comPort.MAV.param["Q_ESC_CAL"];
            }
            else
            {
                throw new System.Exception(string.Format("无此参数：{0}", ""));
            }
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
            // These are the same three names that Init reads; each must be present in MAV.param
            // before Init is called, or Init throws.
            List<string> mavlink_params = new List<string>();
            mavlink_params.Add("Q_ENABLE");
            mavlink_params.Add("Q_ESC_CAL");
            mavlink_params.Add("ARMING_REQUIRE");
            return mavlink_params;
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A Q_ENABLE of 0 or less hides the whole root grid.
            if (qenable <= 0)
            {
                grid_root.Visibility = System.Windows.Visibility.Hidden;
            }

            // The box is checked when ARMING_REQUIRE is 0 or less, matching its handler, where
            // checked writes 0 and unchecked writes 1.
            if (require > 0)
            {
                cb_fore_arming.IsChecked = false;
            }
            else
            {
                cb_fore_arming.IsChecked = true;
            }

            // Q_ESC_CAL 2 selects throttle calibration and 1 selects radio calibration; any other
            // value, including 0, selects no calibration.
            if (esc_cal == 2)
            {
                rbn_throttle_calibration.IsChecked = true;
            }
            else if (esc_cal == 1)
            {
                rbn_radio_calibration.IsChecked = true;
            }
            else
            {
                rbn_no_calibration.IsChecked = true;
            }
        }

        private void rbn_esc_calibration_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Both panels are hidden first, and a panel is shown again only when its setParam
            // returns true, so a failed or throwing write leaves both panels hidden and esc_cal
            // unchanged.
            radio_calibration_panel.Visibility = System.Windows.Visibility.Hidden;
            throttle_calibration_panel.Visibility = System.Windows.Visibility.Hidden;
            bool ans = false;
            if (rbn_throttle_calibration.IsChecked == true)
            {
                try
                {
                    ans = CStaticApp.comPort.setParam("Q_ESC_CAL", (float)2, false, true);
                }
                catch (System.Exception)
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetFail, double.NaN, DialogResult.None);
                }
                if (ans)
                {
                    esc_cal = 2;
                    throttle_calibration_panel.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (rbn_radio_calibration.IsChecked == true)
            {
                try
                {
                    ans = CStaticApp.comPort.setParam("Q_ESC_CAL", (float)1, false, true);
                }
                catch (System.Exception)
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetFail, double.NaN, DialogResult.None);
                }
                if (ans)
                {
                    esc_cal = 1;
                    radio_calibration_panel.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (rbn_no_calibration.IsChecked == true)
            {
                try
                {
                    ans = CStaticApp.comPort.setParam("Q_ESC_CAL", (float)0, false, true);
                }
                catch (System.Exception)
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetFail, double.NaN, DialogResult.None);
                }
                // Choosing no calibration shows neither panel.
                if (ans)
                {
                    esc_cal = 0;
                }
            }
        }

        private void cb_fore_arming_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Errors are reported only by a message box; the check box keeps its new state even if
            // the write failed.
            if (cb_fore_arming.IsChecked == true)
            {
                try
                {
                    CStaticApp.comPort.setParam("ARMING_REQUIRE", (float)0, false, true);
                }
                catch (System.Exception)
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetFail, double.NaN, DialogResult.None);
                }
            }
            else
            {
                try
                {
                    CStaticApp.comPort.setParam("ARMING_REQUIRE", (float)1, false, true);
                }
                catch (System.Exception)
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetFail, double.NaN, DialogResult.None);
                }
            }
        }

        private void arm_disarm_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            //开解锁
            CStaticApp.cdapp.arm_disarm_withdout_check();
        }
    }


}
