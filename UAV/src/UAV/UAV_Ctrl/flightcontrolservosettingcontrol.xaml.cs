/*
 * Binds tagged controls in grid_root to flight controller parameters held in
 * CStaticApp.comPort.MAV.param. Each control's Tag string is a parameter name, and one checkbox,
 * cb_en_parachute, is bound by code to CHUTE_ENABLED. Init copies the stored values into the
 * controls and starts a one-second timer that shows the raw radio channel readings from
 * CStaticApp.comPort.MAV.cs. Save writes the control values back through setParam.
 * GetRequiredParams lists the parameter names the page needs, and GetChildObjects is the recursive
 * search that all three use to find the controls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlServoSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlServoSettingControl : UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Started in Init. It ticks on the dispatcher of the thread that created the control, so
        /// its handler can set TextBlock text directly.
        /// </summary>
        private DispatcherTimer showTimer = new DispatcherTimer();

        public FlightControlServoSettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Display name of this settings page, read from the resource TextCh.
        /// </summary>
        public string Name { get { return Properties.Resources.TextCh; } }

        public void Init()
        {
            // Parameters must already be in MAV.param before this runs. The first tagged control
            // whose name is missing throws, and controls after it are left unset.
            var UpDownSameSideBtnList = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn obj in UpDownSameSideBtnList)
            {
                if (obj.Tag == null)
                    continue;
                // Stored values are cast to float, and Value takes that float.
                if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    obj.Value = (float)CStaticApp.comPort.MAV.param[obj.Tag.ToString()];
                else
                    throw new Exception(string.Format("无此参数：{0}", obj.Tag));
            }
            var CheckBoxList = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach(CheckBox obj in CheckBoxList)
            {
                if (obj.Tag == null)
                    continue;
                // Any stored value above zero checks the box. Both 0 and negative values leave it
                // unchecked.
                if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    obj.IsChecked = (float)CStaticApp.comPort.MAV.param[obj.Tag.ToString()] > 0;
                else
                    throw new Exception(string.Format("无此参数：{0}", obj.Tag));
            }
            // cb_en_parachute gets its value here by name, apart from the Tag loops.
            if (CStaticApp.comPort.MAV.param.ContainsKey("CHUTE_ENABLED"))
                cb_en_parachute.IsChecked = (float)CStaticApp.comPort.MAV.param["CHUTE_ENABLED"] > 0;
            else
                throw new Exception(string.Format("无此参数：{0}", "CHUTE_ENABLED"));

            // Sets the timer to fire every second (days, hours, minutes, seconds = 0, 0, 0, 1).
            // The channel labels stay unchanged until the first tick.
            showTimer.Tick += TimerUpdateEvent;
            showTimer.Interval = new TimeSpan(0, 0, 0, 1);
            showTimer.Start();
        }

        private void TimerUpdateEvent(object sender, EventArgs e)
        {
            // Shows raw channels 1 to 14 as text, in the same order each tick.
            radio1_curval.Text = CStaticApp.comPort.MAV.cs.radio1_raw.ToString();
            radio2_curval.Text = CStaticApp.comPort.MAV.cs.radio2_raw.ToString();
            radio3_curval.Text = CStaticApp.comPort.MAV.cs.radio3_raw.ToString();
            radio4_curval.Text = CStaticApp.comPort.MAV.cs.radio4_raw.ToString();
            radio5_curval.Text = CStaticApp.comPort.MAV.cs.radio5_raw.ToString();
            radio6_curval.Text = CStaticApp.comPort.MAV.cs.radio6_raw.ToString();
            radio7_curval.Text = CStaticApp.comPort.MAV.cs.radio7_raw.ToString();
            radio8_curval.Text = CStaticApp.comPort.MAV.cs.radio8_raw.ToString();
            radio9_curval.Text = CStaticApp.comPort.MAV.cs.radio9_raw.ToString();
            radio10_curval.Text = CStaticApp.comPort.MAV.cs.radio10_raw.ToString();
            radio11_curval.Text = CStaticApp.comPort.MAV.cs.radio11_raw.ToString();
            radio12_curval.Text = CStaticApp.comPort.MAV.cs.radio12_raw.ToString();
            radio13_curval.Text = CStaticApp.comPort.MAV.cs.radio13_raw.ToString();
            radio14_curval.Text = CStaticApp.comPort.MAV.cs.radio14_raw.ToString();
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
            // Mirrors Init, so the same Tag rule picks the controls. A name missing from MAV.param
            // throws partway through, and parameters already written stay written.
            var UpDownSameSideBtnList = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn obj in UpDownSameSideBtnList)
            {
                if (obj.Tag == null)
                    continue;
                if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    CStaticApp.comPort.setParam(obj.Tag.ToString(), (float)obj.Value, false, true);
                else
                    throw new Exception(string.Format("无此参数：{0}", obj.Tag));
            }
            var CheckBoxList = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach (CheckBox obj in CheckBoxList)
            {
                if (obj.Tag == null)
                    continue;
                // A checked box is sent as 1. An unchecked box, or one with a null (indeterminate)
                // IsChecked, is sent as 0.
                if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    CStaticApp.comPort.setParam(obj.Tag.ToString(), (obj.IsChecked == true) ? (float)1 : (float)0, false, true);
                else
                    throw new Exception(string.Format("无此参数：{0}", obj.Tag));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("CHUTE_ENABLED"))
                CStaticApp.comPort.setParam("CHUTE_ENABLED", (cb_en_parachute.IsChecked == true) ? (float)1 : (float)0, false, true);
            else
                throw new Exception(string.Format("无此参数：{0}", "CHUTE_ENABLED"));
        }

        public List<string> GetRequiredParams()
        {
            List<string> obj_List = new List<string>();

            // This uses a stricter filter than Init and Save. A Tag is listed only if it is a
            // string already in upper case, so "ABC_1" is included and "Abc" is skipped.
            var UpDownSameSideBtnList = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn obj in UpDownSameSideBtnList)
            {
                if (obj.Tag != null && obj.Tag is string && obj.Tag.ToString() == obj.Tag.ToString().ToUpper())
                {
                    obj_List.Add(obj.Tag.ToString());
                }
            }
            var CheckBoxList = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach (CheckBox obj in CheckBoxList)
            {
                if (obj.Tag != null && obj.Tag is string && obj.Tag.ToString() == obj.Tag.ToString().ToUpper())
                {
                    obj_List.Add(obj.Tag.ToString());
                }
            }
            // Added without a check, so CHUTE_ENABLED can appear twice if a tagged checkbox also
            // carries that name.
            obj_List.Add("CHUTE_ENABLED");

            return obj_List;
        }

        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            var childList = new List<T>();

            // Compares the exact runtime type with typename, so subclasses of T are not collected.
            // A parent is added before its descendants, giving depth-first document order.
            if ((obj is T objT) && objT.GetType() == typename)
            {
                childList.Add(obj as T);
            }
            // Descends only through Panel children, ContentControl content or ItemsControl items,
            // checked in that order. Any other element, such as a Border, ends the search along
            // that branch.
            if (obj is Panel panel)
            {
                foreach (FrameworkElement child in panel.Children)
                {
                    childList.AddRange(GetChildObjects<T>(child, typename));
                }
            }
            else if (obj is ContentControl contentControl)
            {
                if (contentControl.Content is FrameworkElement)
                {
                    childList.AddRange(GetChildObjects<T>((FrameworkElement)contentControl.Content, typename));
                }
            }
            else if (obj is ItemsControl itemsControl)
            {
                foreach (FrameworkElement item in itemsControl.Items)
                {
                    childList.AddRange(GetChildObjects<T>(item, typename));
                }
            }

            return childList;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
