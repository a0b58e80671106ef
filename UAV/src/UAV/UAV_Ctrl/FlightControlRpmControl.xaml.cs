/*
 * Links an engine RPM detection settings page to the vehicle parameter table in
 * CStaticApp.comPort.MAV.param. Init and Save use GetChildObjects to find the numeric boxes and
 * combos whose Tag names a parameter, and both throw on the first name that the table lacks.
 * RPM_PIN is handled separately, with its pin number mapped to and from a cbb_ch index. The
 * cbb_type handler only changes which of the scaler, channel and PWM elements are visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlRpmControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlRpmControl : UserControl, IFlightControlSetting
    {
        bool advanceView = false;
        public string Name
        {
            get
            {
                return UAV.Properties.Resources.TextEngineRPMDetection;
            }
        }

        public FlightControlRpmControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
            //===========================================
            List<WPFUpDownSameSideBtn> objlist = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn wpfUp in objlist)
            {
                if (wpfUp.Tag != null)
                {
                    // A Tag with no matching parameter throws, so the remaining controls and
                    // RPM_PIN are not read. The (float) cast requires a boxed float.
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
            //===========================================
            List<ComboBox> objcbblist = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (ComboBox cbb in objcbblist)
            {
                if (cbb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cbb.Tag.ToString()))
                    {
                        // The value is unboxed as float and then truncated, so a stored 1.0
                        // selects the second item.
                        cbb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cbb.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cbb.Tag));
                    }
                }
            }
            //===========================================
            if (CStaticApp.comPort.MAV.param.ContainsKey("RPM_PIN"))
            {
                // A pin of -1 selects item 0. A pin p of 50 or more selects p - 50 + 1, so 52
                // selects index 3. Any other pin, such as one from 0 to 49, leaves cbb_ch's
                // selection as it was.
                if (((int)(float)CStaticApp.comPort.MAV.param["RPM_PIN"]) == (-1))
                    cbb_ch.SelectedIndex = 0;
                else if ((int)(float)CStaticApp.comPort.MAV.param["RPM_PIN"] >= 50)
                    cbb_ch.SelectedIndex = ((int)(float)CStaticApp.comPort.MAV.param["RPM_PIN"] - 50) + 1;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "RPM_PIN"));
            }
            //===========================================
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
            //===========================================
            List<WPFUpDownSameSideBtn> objlist = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (WPFUpDownSameSideBtn wpfUp in objlist)
            {
                if (wpfUp.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(wpfUp.Tag.ToString()))
                    {
                        // Each box is written under its Tag name with save2cfg set. A name missing
                        // from the table throws after the earlier controls have already been
                        // written.
                        CStaticApp.comPort.setParam(wpfUp.Tag.ToString(), (float)wpfUp.Value, save2cfg: true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", wpfUp.Tag));
                    }
                }
            }
            //===========================================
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
            //===========================================
            if (CStaticApp.comPort.MAV.param.ContainsKey("RPM_PIN"))
            {
                // This is the inverse of Init's mapping. Index 0 writes -1 and index k writes k +
                // 49, so index 3 writes 52 and reloads as index 3. With no selection (-1), nothing
                // is written.
                if (cbb_ch.SelectedIndex == 0)
                    CStaticApp.comPort.setParam("RPM_PIN", (-1), save2cfg: true);
                else if (cbb_ch.SelectedIndex > 0)
                    CStaticApp.comPort.setParam("RPM_PIN", (cbb_ch.SelectedIndex + 50 - 1), save2cfg: true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "RPM_PIN"));
            }
            //===========================================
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
                // Only string Tags that are already upper case count. Lower-case or non-string
                // Tags are skipped without error.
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
            // RPM_PIN goes through cbb_ch in Init and Save instead of the tag loops. RPM_SCALING
            // is added here unconditionally and may also appear above if a control carries it as
            // its Tag.
            name.Add("RPM_SCALING");
            name.Add("RPM_PIN");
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
            // Dispatches visibility changes to Activate and Deactivate, which both have empty
            // bodies.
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
            // A depth-first search that adds a node only when its runtime type equals typename
            // exactly, so subclasses of T are not returned. It descends through Panel children,
            // ContentControl content and ItemsControl items that are FrameworkElements. Other
            // containers, such as a Border, are not searched.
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
                    // ComboBox lands in this branch, so FrameworkElement items like ComboBoxItem
                    // are searched. Plain data items are skipped.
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
            // Takes keyboard focus on load. No combo selection is preset here.
            this.Focus();
        }

        private void cbb_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each branch sets all four elements and returns, so the order of the checks does not
            // matter. Index 1 shows ch_pwm in place of cbb_ch, and index 2 does the reverse. Any
            // other index, such as -1, leaves visibility as it was.
            if (cbb_type.SelectedIndex == 0)//关闭
            {
                grid_scaler.Visibility = Visibility.Collapsed;
                grid_ch.Visibility = Visibility.Collapsed;
                ch_pwm.Visibility = Visibility.Collapsed;
                cbb_ch.Visibility = Visibility.Collapsed;
                return;
            }
            if (cbb_type.SelectedIndex == 2)//开启
            {
                grid_scaler.Visibility = Visibility.Visible;
                grid_ch.Visibility = Visibility.Visible;
                ch_pwm.Visibility = Visibility.Collapsed;
                cbb_ch.Visibility = Visibility.Visible;
                return;
            }
            if (cbb_type.SelectedIndex == 1)//通过PWM
            {
                grid_scaler.Visibility = Visibility.Visible;
                grid_ch.Visibility = Visibility.Visible;
                ch_pwm.Visibility = Visibility.Visible;
                cbb_ch.Visibility = Visibility.Collapsed;
                return;
            }
        }
    }
}
