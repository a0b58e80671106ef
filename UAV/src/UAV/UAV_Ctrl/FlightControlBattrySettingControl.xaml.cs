/*
 * Binds this battery settings panel to vehicle parameters: each tagged up-down button, combo box
 * and check box in grid_root is a parameter whose name is its Tag. Init copies values from
 * CStaticApp.comPort.MAV.param into those controls and caches BATT_VOLT_MULT and BATT2_VOLT_MULT
 * in fields. The two calibrate handlers rescale the cached multipliers from a voltage the user
 * types in, and Save sends the control values and cached multipliers back through setParam.
 * GetChildObjects supplies the control lists for all three flows. Init must run first, because the
 * -1 sentinel in the multiplier fields blocks calibration and keeps Save from writing them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using UAV.Utilities;
using UAV.UAV_Ctrl;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlBattrySettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlBattrySettingControl : UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Hides the inherited FrameworkElement.Name, so code using this class's type gets the
        /// localized tab label, while code typed as FrameworkElement still sees the element name.
        /// </summary>
        public String Name => UAV.Properties.Resources.TextFixedwingBattery;

        /// <summary>
        /// -1 means "not loaded yet": Init overwrites it, the first-battery calibrate handler
        /// refuses to run while it holds, and Save skips writing it.
        /// </summary>
        private float batt_volt_mult = -1;
        /// <summary>
        /// Same sentinel rule for the second battery, which pairs with udbtn_copter_current_vol and
        /// battery_voltage2.
        /// </summary>
        private float batt_volt_mult2 = -1;
        public FlightControlBattrySettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks up-down buttons, then combo boxes, then check boxes, then the multipliers. It
        /// stops with an exception at the first missing parameter, so controls handled earlier stay
        /// updated while later ones and both multipliers keep their old values.
        /// </summary>
        public void Init()
        {
            {
                // Only controls with a non-null Tag are bound; untagged ones such as the voltage
                // entry boxes are left alone.
                List<MyUpDownButton> children = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            child.Value = (float)CStaticApp.comPort.MAV.param[child.Tag.ToString()];
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            {
                List<ComboBox> children = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            // The parameter value is used directly as the item index after
                            // truncation, so 2.0 selects the third item and 2.7 also selects index
                            // 2.
                            child.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[child.Tag.ToString()];
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            {
                List<CheckBox> children = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            // Any positive value checks the box; zero or a negative value unchecks
                            // it.
                            child.IsChecked = (float)CStaticApp.comPort.MAV.param[child.Tag.ToString()] > 0;
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            // The multipliers have no bound control, so they change only through the calibrate
            // buttons between Init and Save.
            if (CStaticApp.comPort.MAV.param.ContainsKey("BATT_VOLT_MULT"))
            {
                batt_volt_mult = (float)CStaticApp.comPort.MAV.param["BATT_VOLT_MULT"];
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "BATT_VOLT_MULT"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("BATT2_VOLT_MULT"))
            {
                batt_volt_mult2 = (float)CStaticApp.comPort.MAV.param["BATT2_VOLT_MULT"];
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "BATT2_VOLT_MULT"));
            }
            // Prefills the entry boxes with the currently measured voltages, giving the user a
            // starting value to overwrite with a meter reading.
            udbtn_current_vol.Value = CStaticApp.comPort.MAV.cs.battery_voltage;
            udbtn_copter_current_vol.Value = CStaticApp.comPort.MAV.cs.battery_voltage2;
        }

        /// <summary>
        /// Always accepts; this panel has no input checks.
        /// </summary>
        public Boolean VerifyInput()
        {
            return true;
        }

        /// <summary>
        /// Sends one setParam per tagged control, in the same order as Init. An exception on a
        /// missing name leaves the parameters already sent in place on the vehicle.
        /// </summary>
        public void Save()
        {
            {
                List<MyUpDownButton> children = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            CStaticApp.comPort.setParam(child.Tag.ToString(), (float)child.Value, false, true);
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            {
                List<ComboBox> children = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            // The selected index is sent as the value, so with no selection -1 is
                            // written.
                            CStaticApp.comPort.setParam(child.Tag.ToString(), (float)child.SelectedIndex, false, true);
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            {
                List<CheckBox> children = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
                foreach (var child in children)
                {
                    if (child.Tag != null)
                    {
                        if (CStaticApp.comPort.MAV.param.ContainsKey(child.Tag.ToString()))
                        {
                            // An indeterminate (null) check state is sent as 0, the same as
                            // unchecked.
                            CStaticApp.comPort.setParam(child.Tag.ToString(), child.IsChecked == true ? (float)1 : (float)0, false, true);
                        }
                        else
                        {
                            throw new Exception(string.Format("无此参数：{0}", child.Tag));
                        }
                    }
                }
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("BATT_VOLT_MULT"))
            {
                // The multiplier is written only after Init loaded it. The ContainsKey check above
                // still throws if the name is missing, even when the sentinel is set.
                if (batt_volt_mult != -1)
                {
                    CStaticApp.comPort.setParam("BATT_VOLT_MULT", batt_volt_mult, false, true);
                }
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "BATT_VOLT_MULT"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("BATT2_VOLT_MULT"))
            {
                if (batt_volt_mult2 != -1)
                {
                    CStaticApp.comPort.setParam("BATT2_VOLT_MULT", batt_volt_mult2, false, true);
                }
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "BATT2_VOLT_MULT"));
            }
        }

        /// <summary>
        /// Collects only string tags that equal their own uppercase form. "BATT_CAPACITY" qualifies
        /// and "label" does not, while Init and Save accept any non-null tag. A tag repeated on two
        /// controls appears twice, and both multiplier names are always appended.
        /// </summary>
        public List<String> GetRequiredParams()
        {
            var ret = new List<string>();
            {
                List<MyUpDownButton> children = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
                foreach (var child in children)
                {
                    if (child.Tag != null && child.Tag is string && child.Tag.ToString() == child.Tag.ToString().ToUpper())
                    {
                        ret.Add(child.Tag.ToString());
                    }
                }
            }
            {
                List<ComboBox> children = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
                foreach (var child in children)
                {
                    if (child.Tag != null && child.Tag is string && child.Tag.ToString() == child.Tag.ToString().ToUpper())
                    {
                        ret.Add(child.Tag.ToString());
                    }
                }
            }
            {
                List<CheckBox> children = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
                foreach (var child in children)
                {
                    if (child.Tag != null && child.Tag is string && child.Tag.ToString() == child.Tag.ToString().ToUpper())
                    {
                        ret.Add(child.Tag.ToString());
                    }
                }
            }
            ret.Add("BATT_VOLT_MULT");
            ret.Add("BATT2_VOLT_MULT");
            return ret;
        }

        /// <summary>
        /// Dispatches to Activate or Deactivate whenever the control is shown or hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        private void Activate()
        {
        }

        private void Deactivate()
        {
        }

        /// <summary>
        /// Recursively gathers elements whose runtime type equals typename exactly, so subclasses
        /// of T are not returned. It descends into Panel children, ContentControl content and
        /// ItemsControl items. A matching element is still searched, so a CheckBox's own content is
        /// also visited.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T: FrameworkElement
        {
            var list = new List<T>();
            if (obj is T && (obj as T).GetType() == typename)
            {
                list.Add(obj as T);
            }
            if (obj is Panel)
            {
                var panel = obj as Panel;
                foreach (FrameworkElement c in panel.Children)
                {
                    list.AddRange(GetChildObjects<T>(c, typename));
                }
            }
            else if (obj is ContentControl)
            {
                var control = obj as ContentControl;
                if (control.Content is FrameworkElement)
                {
                    list.AddRange(GetChildObjects<T>(control.Content as FrameworkElement, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                var items = obj as ItemsControl;
                foreach (FrameworkElement item in items.Items)
                {
                    list.AddRange(GetChildObjects<T>(item, typename));
                }
            }
            return list;
        }

        /// <summary>
        /// Rescales the cached first-battery multiplier as new = entered / measured * old. With old
        /// 10, a measured 11.0 V and a meter reading of 12.1 V, this gives 12.1 / 11.0 * 10 = 11.
        /// The result stays only in the field until Save sends it.
        /// </summary>
        private void batt_calibrate_btn_Click(object sender, RoutedEventArgs e)
        {
            if (batt_volt_mult == -1)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextGetOldBatteryParamsFail, UAV.Properties.Resources.TextError);
                return;
            }
            // A zero multiplier would stay zero after scaling, so it is replaced by 1 instead.
            if (batt_volt_mult == 0)
            {
                batt_volt_mult = 1;
            }
            else
            {
                // Reads the live measured voltage at click time, not the value shown when Init
                // ran.
                batt_volt_mult = (float)udbtn_current_vol.Value / CStaticApp.comPort.MAV.cs.battery_voltage * batt_volt_mult;
            }
            // Only results strictly between 0 and 255 are kept. A measured voltage of 0 makes the
            // quotient infinite, or NaN when the entry is also 0, and both fail this test.
            if (batt_volt_mult >0 && batt_volt_mult<255)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextBatteryRecalibrated);
            }
            else
            {
                // Falls back to 20 and warns the user when the computed multiplier is out of
                // range.
                batt_volt_mult = 20;
                CustomMessageBox.Show(UAV.Properties.Resources.TextRecalibrateWarning);
            }
        }

        /// <summary>
        /// Same calibration as the first battery, applied to batt_volt_mult2 using
        /// udbtn_copter_current_vol and battery_voltage2, with the same 0→1 rule, 0–255 range and
        /// fallback to 20.
        /// </summary>
        private void batt_calibrate_copter_btn_Click(object sender, RoutedEventArgs e)
        {
            if (batt_volt_mult2 == -1)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextGetOldBatteryParamsFail, UAV.Properties.Resources.TextError);
                return;
            }
            if (batt_volt_mult2 == 0)
            {
                batt_volt_mult2 = 1;
            }
            else
            {
                batt_volt_mult2 = (float)udbtn_copter_current_vol.Value / CStaticApp.comPort.MAV.cs.battery_voltage2 * batt_volt_mult2;
            }
            if (batt_volt_mult2 > 0 && batt_volt_mult2 < 255)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextBatteryRecalibrated);
            }
            else
            {
                batt_volt_mult2 = 20;
                CustomMessageBox.Show(UAV.Properties.Resources.TextRecalibrateWarning);
            }
        }
    }
}
