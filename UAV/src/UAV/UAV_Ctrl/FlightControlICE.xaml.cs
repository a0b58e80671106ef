/*
 * Links a fuel engine settings page to the vehicle parameter table in
 * CStaticApp.comPort.MAV.param. Init uses GetChildObjects to find the numeric boxes and combos
 * whose Tag names a parameter and loads their values. It then sets the ICE_ENABLE radio pair and
 * calls updatePage to find the servo outputs that carry the ignition and starter functions. Save
 * walks the same controls and writes their values back through setParam with save2cfg. The
 * ignition and starter combos write servo function parameters as soon as the selection changes.
 * The throttle combo only loads SERVOn_MIN and SERVOn_MAX into two boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlICEControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlICEControl : UserControl, IFlightControlSetting
    {
        bool advanceView = false;
        /// <summary>
        /// Callers typed as this class or the interface get the localized resource text. Code that
        /// goes through FrameworkElement.Name still sees the element name.
        /// </summary>
        public string Name
        {
            get
            {
                return Properties.Resources.TextFuelEngine;
            }
        }
 
        /// <summary>
        /// These are the 14 names that ensureDisabled scans. The combos map index n straight to
        /// SERVOn, so combo index 0 has no entry here and means no channel.
        /// </summary>
        string[] channels = new string[] { "SERVO1_FUNCTION", "SERVO2_FUNCTION", "SERVO3_FUNCTION", "SERVO4_FUNCTION",
                                   "SERVO5_FUNCTION", "SERVO6_FUNCTION", "SERVO7_FUNCTION", "SERVO8_FUNCTION",
                                   "SERVO9_FUNCTION", "SERVO10_FUNCTION", "SERVO11_FUNCTION", "SERVO12_FUNCTION",
                                   "SERVO13_FUNCTION", "SERVO14_FUNCTION"};

        public FlightControlICEControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
            #region==============初始化wpf滚动数值控件=================================
            // The (float) cast is an unboxing conversion, so the stored object must be a boxed
            // float. A Tag with no matching parameter throws, and the later controls, the radio
            // buttons and updatePage are then not reached.
            List<WPFUpDownSameSideBtn> objlist = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn wpfUp in objlist)
            {
                if (wpfUp.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(wpfUp.Tag.ToString()))
                    {
                        wpfUp.Value = (float)CStaticApp.comPort.MAV.param[wpfUp.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", wpfUp.Tag));
                    }
                }
            }
            #endregion
            #region==============初始化ComboBox下拉列表控件=================================
            List<ComboBox> objcbblist = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cbb in objcbblist)
            {
                if (cbb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cbb.Tag.ToString()))
                    {
                        // The value is unboxed as float and then truncated, so a stored 2.0
                        // selects the third item.
                        cbb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cbb.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cbb.Tag));
                    }
                }
            }
            #endregion
            #region==============初始化RadioButton开关=================================
            if (CStaticApp.comPort.MAV.param.ContainsKey("ICE_ENABLE"))
            {
                // Any nonzero value checks the open button and zero checks the close button.
                if ((int)(float)CStaticApp.comPort.MAV.param["ICE_ENABLE"] != 0)
                    rbt_config_open.IsChecked = true;
                else
                    rbt_config_close.IsChecked = true;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "ICE_ENABLE"));
            }
            #endregion
            // This runs after the tagged controls, so the ignition and starter combos end up
            // matching the servo function parameters.
            updatePage();
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
            #region==============保存wpf滚动数值控件=================================
            List<WPFUpDownSameSideBtn> objlist = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn wpfUp in objlist)
            {
                if (wpfUp.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(wpfUp.Tag.ToString()))
                    {
                        // Writes go out one at a time, so a missing name that throws later leaves
                        // the earlier writes already sent.
                        CStaticApp.comPort.setParam(wpfUp.Tag.ToString(), (float)wpfUp.Value, save2cfg: true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", wpfUp.Tag));
                    }
                }
            }
            #endregion
            #region==============保存ComboBox下拉列表控件=================================
            List<ComboBox> objcbblist = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cbb in objcbblist)
            {
                if (cbb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cbb.Tag.ToString()))
                    {
                        // Each combo is saved as its index, which is the inverse of Init. A combo
                        // with no selection sends -1.
                        CStaticApp.comPort.setParam(cbb.Tag.ToString(), (float)cbb.SelectedIndex, save2cfg: true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cbb.Tag));
                    }
                }
            }
            #endregion
            #region==============保存RadioButton开关=================================
            if (CStaticApp.comPort.MAV.param.ContainsKey("ICE_ENABLE"))
            {
                // IsChecked is a nullable bool, so both false and null save as 0.
                CStaticApp.comPort.setParam("ICE_ENABLE", (rbt_config_open.IsChecked == true) ? 1 : 0, save2cfg: true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "ICE_ENABLE"));
            }
            #endregion
        }

        /// <summary>
        /// 获取此界面设置所需必要参数，用于断开连接后没有竟数时
        /// </summary>
        /// <returns>获取此界面设置所需必要参数</returns>
        public List<string> GetRequiredParams()
        {
            List<string> name = new List<string>();
            List<WPFUpDownSameSideBtn> objlist = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn objbtn in objlist)
            {
                // Only string Tags that are already upper case count. For example, "ABC_1" is
                // listed, while "abc_1" or a non-string Tag is skipped. Unlike Init and Save, this
                // filter never throws.
                if (objbtn.Tag != null && objbtn.Tag is string && (string)objbtn.Tag == ((string)objbtn.Tag).ToUpper())
                {
                    name.Add((objbtn.Tag).ToString());
                }
            }
            List<ComboBox> objcbblist = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox objcbb in objcbblist)
            {
                if (objcbb.Tag != null && objcbb.Tag is string && (string)objcbb.Tag == ((string)objcbb.Tag).ToUpper())
                {
                    name.Add((objcbb.Tag).ToString());
                }
            }
            // This is added explicitly because Init and Save handle ICE_ENABLE through the radio
            // buttons instead of the tag loops.
            name.Add("ICE_ENABLE");
            return name;
        }

        void Activate()
        {
        }

        void Deactivate()
        {
        }
        
        /// <summary>
        /// 控制显示/隐藏时需要操作的事件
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

        /// <summary>
        /// 获取某控件中指定类型的控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="typename"></param>
        /// <returns></returns>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename)
       where T : FrameworkElement
        {
            // A depth-first search that returns matches in tree order. A node is added only when
            // its runtime type equals typename exactly, so subclasses of T are left out even
            // though they pass the 'is T' test. Elements reached only through containers other
            // than Panel, ContentControl or ItemsControl, such as a Border, are not visited.
            List<T> childList = new List<T>();

            if (obj is T)
            {
                if ((obj as T).GetType() == typename)
                    childList.Add(obj as T);
            }
            // Find in children.
            if (obj is Panel)
            {
                // Search children
                Panel objPanel = obj as Panel;
                foreach (FrameworkElement objChild in objPanel.Children)
                {
                    childList.AddRange(GetChildObjects<T>(objChild, typename));
                }
            }
            else if (obj is ContentControl)
            {
                ContentControl objContentControl = obj as ContentControl;
                if (objContentControl.Content is FrameworkElement)
                {
                    childList.AddRange(GetChildObjects<T>(objContentControl.Content as FrameworkElement, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                ItemsControl objItemsControl = obj as ItemsControl;
                // A ComboBox is handled here, so FrameworkElement items such as ComboBoxItem are
                // searched too. Plain data items are skipped.
                foreach (object item in objItemsControl.Items)
                {
                    FrameworkElement element = item as FrameworkElement;
                    if (element != null)
                    {
                        childList.AddRange(GetChildObjects<T>(element, typename));
                    }
                }

            }
            return childList;
        }

        class TextValue
        {
            public TextValue(string text, float value)
            {
                Text = text;
                Value = value;
            }

            public string Text { get; set; }
            public float Value { get; set; }
        }
        private void CommandBinding_GPS_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_GPS_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            advanceView = !advanceView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the index was not already 3, this fires ComboBoxThrCh_SelectionChanged, which
            // loads SERVO3_MIN and SERVO3_MAX.
            ComboBoxThrCh.SelectedIndex = 3;
            this.Focus();
        }

        private void ComboBoxThrCh_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index n stands for servo output n. Index 0 zeroes both boxes. Any exception, such as
            // a failed fetch or a value that is not a boxed float, is caught and shown as an error
            // box.
            try
            {
                if (ComboBoxThrCh.SelectedIndex == 0)
                {
                    throttle_channel_min.Value = 0;
                    throttle_channel_max.Value = 0;
                    return;
                }
                // Missing limits are fetched with GetParam first. The table is then checked again,
                // so a value that still did not arrive leaves its box unchanged instead of
                // unboxing null.
                if (!CStaticApp.comPort.MAV.param.ContainsKey("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MIN"))
                    CStaticApp.comPort.GetParam("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MIN");
                if (!CStaticApp.comPort.MAV.param.ContainsKey("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MAX"))
                    CStaticApp.comPort.GetParam("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MAX");
                if (CStaticApp.comPort.MAV.param.ContainsKey("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MIN"))
                    throttle_channel_min.Value = (float)CStaticApp.comPort.MAV.param["SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MIN"];
                if (CStaticApp.comPort.MAV.param.ContainsKey("SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MAX"))
                    throttle_channel_max.Value = (float)CStaticApp.comPort.MAV.param["SERVO" + (ComboBoxThrCh.SelectedIndex).ToString() + "_MAX"];
            }
            catch (Exception)
            { System.CustomMessageBox.ShowError("获取参数或设置界面异常!", null); }
        }

        private void ComboBoxIgn_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 only clears function 67 from every channel. For index n, 67 is written to
            // SERVOn_FUNCTION first and then cleared from the other channels, with that name
            // passed as exclude. For example, choosing 4 while SERVO2_FUNCTION holds 67 sets
            // SERVO4 to 67 and SERVO2 to 0. These writes happen at once, not during Save.
            if (ComboBoxIgn.SelectedIndex == 0)
            {
                ensureDisabled(channels, 67);
                return;
            }
            CStaticApp.comPort.setParam("SERVO" + (ComboBoxIgn.SelectedIndex).ToString() + "_FUNCTION", 67, save2cfg: true);
            ensureDisabled(channels, 67, "SERVO" + (ComboBoxIgn.SelectedIndex).ToString() + "_FUNCTION");
        }
        private void ComboBoxStarter_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Follows the same steps as the ignition combo, using 69, so at most the chosen output
            // keeps that value.
            if (ComboBoxStarter.SelectedIndex == 0)
            {
                ensureDisabled(channels, 69);
                return;
            }
            CStaticApp.comPort.setParam("SERVO" + (ComboBoxStarter.SelectedIndex).ToString() + "_FUNCTION", 69, save2cfg: true);
            ensureDisabled(channels, 69, "SERVO" + (ComboBoxStarter.SelectedIndex).ToString() + "_FUNCTION");
        }
        private void ensureDisabled(string[] chs, int number, string exclude = "")
        {
            foreach (string ch in chs)
            {
                if (CStaticApp.comPort.MAV.param.ContainsKey(ch))
                {
                    float chfunc = (float)CStaticApp.comPort.MAV.param[ch];
                    // The comparison is float against int, so a stored 67.0 matches 67. Names that
                    // are absent from the table are skipped earlier.
                    if (ch != exclude && chfunc == number)
                    {
                        CStaticApp.comPort.setParam(ch, 0, save2cfg: true);
                    }
                }
            }
        }

        private void updatePage()
        {
            // The loop iterates a copy because setting SelectedIndex below runs a selection
            // handler that calls setParam and may change the live table. Enumerating a Hashtable
            // that changes would throw.
            Hashtable paramsCopy = new Hashtable(CStaticApp.comPort.MAV.param);
            foreach (string key in paramsCopy.Keys)
            {
                if (key.EndsWith("_FUNCTION"))
                {
                    // The boxed float prints as "67" for 67.0. The key is stripped to its number,
                    // so SERVO5_FUNCTION selects index 5. If two channels hold the same value, the
                    // last one enumerated wins, and Hashtable order is unspecified.
                    switch (CStaticApp.comPort.MAV.param[key].ToString())
                    {
                        case "67":
                            this.ComboBoxIgn.SelectedIndex = int.Parse(key.Replace("SERVO", "").Replace("_FUNCTION", ""));
                            break;
                        case "69":
                            this.ComboBoxStarter.SelectedIndex = int.Parse(key.Replace("SERVO", "").Replace("_FUNCTION", ""));
                            break;
                    }
                }
            }
            // An index of -1 here means no channel holds the function. Selecting 0 runs the
            // handler's index-0 path, which clears that value everywhere.
            if (ComboBoxIgn.SelectedIndex == -1)
            {
                ComboBoxIgn.SelectedIndex = 0;
            }
            if (ComboBoxStarter.SelectedIndex == -1)
            {
                ComboBoxStarter.SelectedIndex = 0;
            }
        }
    }
}
