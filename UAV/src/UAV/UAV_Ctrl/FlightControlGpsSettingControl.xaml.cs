/*
 * Shows and edits a set of flight-controller parameters through WPF controls whose Tag holds the
 * parameter name. Values are read from the shared CStaticApp.comPort.MAV.param table and written
 * back through comPort.setParam. Init copies parameter values into every tagged MyUpDownButton and
 * ComboBox found under grid_root, then decodes four fixed parameters into radio buttons and two
 * groups of seven check boxes. Save runs the same steps in reverse. GetRequiredParams lists the
 * keys these two methods depend on; both throw on the first key absent from the table. A command
 * toggles extra panels on and off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    public partial class FlightControlGpsSettingControl : UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Whether sp_gpsType and sp_gps2Type are shown; the command handler flips it, and each
        /// Loaded event reapplies it.
        /// </summary>
        bool advanceView = false;

        /// <summary>
        /// Label reported through IFlightControlSetting; as a new member it hides the inherited
        /// FrameworkElement.Name when accessed through this class.
        /// </summary>
        public string Name => "GPS";

        public FlightControlGpsSettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the controls from the parameter table. It throws at the first tagged control or
        /// fixed key that has no entry, and controls handled before that point keep their new
        /// values.
        /// </summary>
        public void Init()
        {
            var updb_list = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
            foreach (MyUpDownButton updb in updb_list)
            {
                // Untagged controls are left alone, so only controls bound to a parameter name by
                // their Tag are touched.
                if (updb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(updb.Tag.ToString()))
                        updb.Value = (float)CStaticApp.comPort.MAV.param[updb.Tag.ToString()];
                    else
                        throw new Exception($"无此参数：{updb.Tag}");
                }
            }

            var cb_list = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cb in cb_list)
            {
                if (cb.Tag != null)
                {
                    // The value is truncated to an index, so item order in each tagged ComboBox
                    // must match the parameter's numeric values; for example 2.0 selects the third
                    // item.
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                        cb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cb.Tag.ToString()];
                    else
                        throw new Exception($"无此参数：{cb.Tag}");
                }
            }

            // Any non-zero value checks rbt_config_open; for example 2 checks it just like 1.
            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_AUTO_CONFIG"))
                rbt_config_open.IsChecked = (int)((float)CStaticApp.comPort.MAV.param["GPS_AUTO_CONFIG"]) != 0;
            else
                throw new Exception($"无此参数：{"GPS_AUTO_CONFIG"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_GNSS_MODE"))
            {
                // Each low bit drives one check box, from bit 0 (1) through bit 6 (0x40). For
                // example 9 = 1 + 8 checks cb_gps1_gps and cb_gps1_beidou and clears the other
                // five; bits above 0x40 have no box.
                int buf = (int)((float)CStaticApp.comPort.MAV.param["GPS_GNSS_MODE"]);
                cb_gps1_gps.IsChecked = (buf & 1) == 1;
                cb_gps1_sbas.IsChecked = (buf & 2) == 2;
                cb_gps1_galileo.IsChecked = (buf & 4) == 4;
                cb_gps1_beidou.IsChecked = (buf & 8) == 8;
                cb_gps1_imes.IsChecked = (buf & 0x10) == 0x10;
                cb_gps1_qzss.IsChecked = (buf & 0x20) == 0x20;
                cb_gps1_glonass.IsChecked = (buf & 0x40) == 0x40;
            }
            else
                throw new Exception($"无此参数：{"GPS_GNSS_MODE"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_GNSS_MODE2"))
            {
                // Same bit layout as GPS_GNSS_MODE, applied to the second set of boxes.
                int buf = (int)((float)CStaticApp.comPort.MAV.param["GPS_GNSS_MODE2"]);
                cb_gps2_gps.IsChecked = (buf & 1) == 1;
                cb_gps2_sbas.IsChecked = (buf & 2) == 2;
                cb_gps2_galileo.IsChecked = (buf & 4) == 4;
                cb_gps2_beidou.IsChecked = (buf & 8) == 8;
                cb_gps2_imes.IsChecked = (buf & 0x10) == 0x10;
                cb_gps2_qzss.IsChecked = (buf & 0x20) == 0x20;
                cb_gps2_glonass.IsChecked = (buf & 0x40) == 0x40;
            }
            else
                throw new Exception($"无此参数：{"GPS_GNSS_MODE2"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_AUTO_SWITCH"))
            {
                int buf = (int)((float)CStaticApp.comPort.MAV.param["GPS_AUTO_SWITCH"]);

                // Only 4, 2 and 1 select their own radio button; 0 and every other value, such as
                // 3, fall through to rbt_switch_disabled.
                switch (buf)
                {
                    case 4:
                        rbt_switch_primary.IsChecked = true;
                        break;
                    case 2:
                        rbt_switch_blend.IsChecked = true;
                        break;
                    case 1:
                        rbt_switch_usebest.IsChecked = true;
                        break;
                    case 0:
                    default:
                        rbt_switch_disabled.IsChecked = true;
                        break;
                }
            }
            else
                throw new Exception($"无此参数：{"GPS_AUTO_SWITCH"}");
        }

        /// <summary>
        /// Accepts all input; no control value is checked before Save.
        /// </summary>
        public bool VerifyInput()
        {
            return true;
        }

        /// <summary>
        /// Writes the controls back through setParam in the same order Init reads them. A missing
        /// key throws partway through, after earlier parameters have already been sent.
        /// </summary>
        public void Save()
        {
            var updb_list = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
            foreach (MyUpDownButton updb in updb_list)
            {
                if (updb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(updb.Tag.ToString()))
                        CStaticApp.comPort.setParam(updb.Tag.ToString(), (float)updb.Value, false, true);
                    else
                        throw new Exception($"无此参数：{updb.Tag}");
                }
            }

            var cb_list = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cb in cb_list)
            {
                if (cb.Tag != null)
                {
                    // SelectedIndex is written as the value, so a ComboBox with nothing selected
                    // writes -1.
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                        CStaticApp.comPort.setParam(cb.Tag.ToString(), (float)cb.SelectedIndex, false, true);
                    else
                        throw new Exception($"无此参数：{cb.Tag}");
                }
            }

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_AUTO_CONFIG"))
                CStaticApp.comPort.setParam("GPS_AUTO_CONFIG", rbt_config_open.IsChecked == true ? 1 : 0, false, true);
            else
                throw new Exception($"无此参数：{"GPS_AUTO_CONFIG"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_GNSS_MODE"))
            {
                // Rebuilds the mask from the seven boxes, glonass in bit 6 down to gps in bit 0;
                // for example, glonass and gps checked gives 0x40 | 1 = 65. Bits above bit 6 that
                // Init read are not carried over.
                int buf = (cb_gps1_glonass.IsChecked == true ? 1 : 0) << 6 |
                    (cb_gps1_qzss.IsChecked == true ? 1 : 0) << 5 |
                    (cb_gps1_imes.IsChecked == true ? 1 : 0) << 4 |
                    (cb_gps1_beidou.IsChecked == true ? 1 : 0) << 3 |
                    (cb_gps1_galileo.IsChecked == true ? 1 : 0) << 2 |
                    (cb_gps1_sbas.IsChecked == true ? 1 : 0) << 1 |
                    (cb_gps1_gps.IsChecked == true ? 1 : 0);
                CStaticApp.comPort.setParam("GPS_GNSS_MODE", buf, false, true);
            }
            else
                throw new Exception($"无此参数：{"GPS_GNSS_MODE"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_GNSS_MODE2"))
            {
                int buf = (cb_gps2_glonass.IsChecked == true ? 1 : 0) << 6 |
                    (cb_gps2_qzss.IsChecked == true ? 1 : 0) << 5 |
                    (cb_gps2_imes.IsChecked == true ? 1 : 0) << 4 |
                    (cb_gps2_beidou.IsChecked == true ? 1 : 0) << 3 |
                    (cb_gps2_galileo.IsChecked == true ? 1 : 0) << 2 |
                    (cb_gps2_sbas.IsChecked == true ? 1 : 0) << 1 |
                    (cb_gps2_gps.IsChecked == true ? 1 : 0);
                CStaticApp.comPort.setParam("GPS_GNSS_MODE2", (float)buf, false, true);
            }
            else
                throw new Exception($"无此参数：{"GPS_GNSS_MODE2"}");

            if (CStaticApp.comPort.MAV.param.ContainsKey("GPS_AUTO_SWITCH"))
            {
                // Starts at 0, so rbt_switch_disabled, or no radio button checked, saves 0; a
                // value such as 3 read by Init therefore saves as 0.
                int buf = 0;
                if (rbt_switch_primary.IsChecked == true)
                    buf = 4;
                else if (rbt_switch_blend.IsChecked == true)
                    buf = 2;
                else if (rbt_switch_usebest.IsChecked == true)
                    buf = 1;
                CStaticApp.comPort.setParam("GPS_AUTO_SWITCH", buf, false, true);
            }
            else
                throw new Exception($"无此参数：{"GPS_AUTO_SWITCH"}");
        }

        /// <summary>
        /// Collects the keys Init and Save need: the tags of MyUpDownButton and ComboBox controls,
        /// then the four fixed keys. A tag is listed only if it is a string already in upper case,
        /// so a tag such as "Gps_Type" is skipped here even though Init still looks it up. Two
        /// controls sharing a tag add it twice.
        /// </summary>
        public List<string> GetRequiredParams()
        {
            List<string> listRequireParams = new List<string>();
            var updb_list = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
            foreach (MyUpDownButton updb in updb_list)
            {
                if (updb.Tag != null && updb.Tag is string && updb.Tag.ToString() == updb.Tag.ToString().ToUpper())
                    listRequireParams.Add(updb.Tag.ToString());
            }

            var cb_list = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cb in cb_list)
            {
                if (cb.Tag != null && cb.Tag is string && cb.Tag.ToString() == cb.Tag.ToString().ToUpper())
                    listRequireParams.Add(cb.Tag.ToString());
            }

            listRequireParams.Add("GPS_AUTO_CONFIG");
            listRequireParams.Add("GPS_AUTO_SWITCH");

            listRequireParams.Add("GPS_GNSS_MODE");
            listRequireParams.Add("GPS_GNSS_MODE2");

            return listRequireParams;
        }

        /// <summary>
        /// Routes each visibility change to Activate or Deactivate.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
                Activate();
            else
                Deactivate();
        }

        private void Activate()
        {
        }

        private void Deactivate()
        {
        }

        #region 方法集
        /// <summary>
        /// Depth-first search from obj that collects elements whose runtime type equals typename
        /// exactly, so subclasses of T are not returned. It descends into Panel children, a
        /// ContentControl's Content when that is a FrameworkElement, or an ItemsControl's Items
        /// that are FrameworkElements, checked in that order. Other containers, such as a Border's
        /// Child, are not searched. Results come back in tree order, each parent before its
        /// descendants.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            List<T> childList = new List<T>();
            // The type test runs before the container checks, so a matching element that is also a
            // container is both returned and searched.
            if (obj is T && (((T)obj).GetType() == typename))
                childList.Add(obj as T);
            if (obj is Panel)
            {
                Panel absPanel = obj as Panel;
                foreach (FrameworkElement child in absPanel.Children)
                    childList.AddRange(GetChildObjects<T>(child, typename));
            }
            else if (obj is ContentControl)
            {
                ContentControl contentCtrl = obj as ContentControl;
                if (contentCtrl.Content is FrameworkElement)
                    childList.AddRange(GetChildObjects<T>(contentCtrl.Content as FrameworkElement, typename));
            }
            else if (obj is ItemsControl)
            {
                ItemsControl itemsCtrl = obj as ItemsControl;
                foreach (var item in itemsCtrl.Items)
                {
                    FrameworkElement element = item as FrameworkElement;
                    if (element != null)
                        childList.AddRange(GetChildObjects<T>(element, typename));
                }
            }
            return childList;
        }

        #endregion


        #region 事件集

        /// <summary>
        /// Keeps the toggle command always available.
        /// </summary>
        private void CommandBinding_GPS_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_GPS_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Flipping first and then applying keeps both panels in step with the flag; the two
            // panels always share one visibility.
            advanceView = !advanceView;
            if (!advanceView)
            {
                sp_gpsType.Visibility = Visibility.Collapsed;
                sp_gps2Type.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_gpsType.Visibility = Visibility.Visible;
                sp_gps2Type.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Takes keyboard focus and applies the current advanceView state, so the panels start
        /// collapsed and keep their last toggled state when the control loads again.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
            if (!advanceView)
            {
                sp_gpsType.Visibility = Visibility.Collapsed;
                sp_gps2Type.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_gpsType.Visibility = Visibility.Visible;
                sp_gps2Type.Visibility = Visibility.Visible;
            }
        }
        #endregion


        /// <summary>
        /// Pairs a display text with a float value.
        /// </summary>
        class TextValue
        {
            public TextValue(string text, float value)
            {
                this.Text = text;
                this.Value = value;
            }
            /// <summary>
            /// 文本描述
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// 数值
            /// </summary>
            public float Value { get; set; }
        }
    }
}
