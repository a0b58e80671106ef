/*
 * Shows and edits the flight controller's camera-trigger parameters through WPF widgets. Each
 * widget bound to a parameter carries that parameter's name in its Tag. Init copies values from
 * CStaticApp.comPort.MAV.param into those widgets and into five fixed pairs of toggle buttons,
 * Save sends the widget states back through setParam, and GetRequiredParams lists the names the
 * page depends on. GetChildObjects finds the tagged widgets by walking down from grid_root. Init
 * and Save throw as soon as a name is not in the parameter table, so the table must already be
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UAV.Controls;
using UAV.Comms;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlPhotoControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlPhotoControl : UserControl, IFlightControlSetting
    {
        #region 构造函数

        /// <summary>
        /// 拍照设置界面
        /// </summary>
        public FlightControlPhotoControl() { InitializeComponent(); }

        #endregion

        /// <summary>
        /// 标题
        /// </summary>
        public string Name { get { return Properties.Resources.TextPhoto; } }

        #region Init
        /// <summary>
        /// 将数据装载到控件上
        /// </summary>
        public void Init()
        {
            // Only widgets whose runtime type is exactly WPFUpDownSameSideBtn are found, and
            // untagged ones are skipped, so controls used only for layout need no Tag.
            var objLst = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var obj in objLst)
            {
                if (obj.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    {
                        obj.Value = (float)CStaticApp.comPort.MAV.param[obj.Tag.ToString()];
                    }
                    else
                    {
                        // Widgets filled before this point keep their new values when the
                        // exception stops the loop.
                        throw new Exception(string.Format("无此参数：{0}", obj.Tag));
                    }
                }
            }
            var cbxLst = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var obj in cbxLst)
            {
                if (obj.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    {
                        // A combo box's item index is the parameter value itself, truncated to an
                        // integer, so a stored 2.0 selects the third item; item order in the
                        // markup must match the parameter's numbering.
                        obj.SelectedIndex = (int)((float)CStaticApp.comPort.MAV.param[obj.Tag.ToString()]);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", obj.Tag));
                    }
                }
            }

         
            if(CStaticApp.comPort.MAV.param.ContainsKey("CAM_RELAY_ON"))
            {
                // Any value above zero checks the high button; zero or a negative value checks the
                // low button. The two buttons are always set to opposite states.
                btn_cam_relayL.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_RELAY_ON"] > 0 ? false : true;
                btn_cam_relayH.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_RELAY_ON"] > 0 ? true : false;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_RELAY_ON"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_TRIG_TYPE"))
            {
                // A value above zero selects hot-shoe triggering; zero or below selects the normal
                // mode.
                rbn_hotshoe.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_TRIG_TYPE"] > 0 ? true : false;
                rbn_normal.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_TRIG_TYPE"] > 0 ? false : true;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_TRIG_TYPE"));
            }

            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_PIN0"))
            {
                // Only the sign matters when reading: any positive pin number shows the shutter as
                // open.
                btn_shutter_open.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_PIN0"] > 0 ? true : false;
                btn_shutter_close.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_PIN0"] > 0 ? false : true;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_PIN0"));
            }

            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_FEEDBACK_PIN"))
            {
                // Like the shutter pin, any positive feedback pin shows as open and zero or below
                // as closed.
                btn_hotshoe_open.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_FEEDBACK_PIN"] > 0 ? true : false;
                btn_hotshoe_close.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_FEEDBACK_PIN"] > 0 ? false : true;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_FEEDBACK_PIN"));
            }

            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_FEEDBACK_POL"))
            {
                btn_hotshoe_TriggerHigh.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_FEEDBACK_POL"] > 0 ? true : false;
                btn_hotshoe_TriggerLow.IsChecked = (float)CStaticApp.comPort.MAV.param["CAM_FEEDBACK_POL"] > 0 ? false : true;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_FEEDBACK_POL"));
            }


        }
        #endregion

        #region 无用方法
        /// <summary>
        /// Returns true unconditionally, so nothing checks the input before Save.
        /// </summary>
        public bool VerifyInput()
        {
            return true;
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存参数
        /// </summary>
        public void Save()
        {
            var objLst = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var obj in objLst)
            {
                if (obj.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    {
                        // Up-down values are written under the widget's Tag with the same two
                        // trailing flags as every other write in this method.
                        CStaticApp.comPort.setParam(obj.Tag.ToString(), (float)obj.Value, false, true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", obj.Tag));
                    }
                }
            }
            var cbxLst = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var obj in cbxLst)
            {
                if (obj.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(obj.Tag.ToString()))
                    {
                        // The selected index is written as the value, mirroring Init; with nothing
                        // selected, SelectedIndex is -1 and that is what gets sent.
                        CStaticApp.comPort.setParam(obj.Tag.ToString(), obj.SelectedIndex, false, true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", obj.Tag));
                    }
                }
            }

            // Writes go out one at a time, so when a later name is missing and throws, the
            // parameters already sent stay changed.
            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_RELAY_ON"))
            {
                // The low button maps to 0 and anything else to 1, matching Init's above-zero test
                // for reading.
                CStaticApp.comPort.setParam("CAM_RELAY_ON", btn_cam_relayL.IsChecked == true ? 0 : 1, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_RELAY_ON"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_TRIG_TYPE"))
            {
                CStaticApp.comPort.setParam("CAM_TRIG_TYPE", rbn_hotshoe.IsChecked == true ? 1 : 0, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_TRIG_TYPE"));
            }

            if(CStaticApp.comPort.MAV.param.ContainsKey("CAM_PIN0"))
            {
                // Writes 50 when open and -1 otherwise. Because Init treats any positive value as
                // open, a different positive pin number reads as open and is replaced by 50 on
                // save.
                CStaticApp.comPort.setParam("CAM_PIN0", btn_shutter_open.IsChecked==true?50:-1, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_PIN0"));
            }

            if(CStaticApp.comPort.MAV.param.ContainsKey("CAM_FEEDBACK_PIN"))
            {
                // Same pattern as the shutter pin: 52 when open, -1 when closed. Any positive
                // stored value becomes 52 after a load and save.
                CStaticApp.comPort.setParam("CAM_FEEDBACK_PIN", btn_hotshoe_open.IsChecked == true?52:-1, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_FEEDBACK_PIN"));
            }

            if(CStaticApp.comPort.MAV.param.ContainsKey("CAM_FEEDBACK_POL"))
            {
                // High polarity writes 1 and low writes 0, matching Init's above-zero test.
                CStaticApp.comPort.setParam("CAM_FEEDBACK_POL", btn_hotshoe_TriggerHigh.IsChecked == true?1:0, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CAM_FEEDBACK_POL"));
            }

            }
        #endregion

        #region 获取相关的参数
        /// <summary>
        /// Collects the parameter names this page needs, probably so the caller can check or fetch
        /// them before Init and Save.
        /// </summary>
        public List<string> GetRequiredParams()
        {
            List<string> ret = new List<string>();
            var objLst = GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var obj in objLst)
            {
                if (obj.Tag != null && obj.Tag is string)
                {
                    var str = obj.Tag.ToString();

                    // Only all-uppercase string tags count as parameter names: a tag "ABC_1" is
                    // kept, "Abc" is skipped. Init and Save do not filter this way, so they still
                    // look up lowercase tags.
                    if (str == str.ToUpper())
                    {
                        ret.Add(obj.Tag.ToString());
                    }
                }
            }
            var cbxLst = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var obj in cbxLst)
            {
                if (obj.Tag != null && obj.Tag is string)
                {
                    var str = obj.Tag.ToString();

                    if (str == str.ToUpper())
                    {
                        ret.Add(obj.Tag.ToString());
                    }
                }
            }
            // The five toggle-pair names are always added. If a widget is also tagged with one of
            // them, that name appears twice.
            ret.Add("CAM_RELAY_ON");
            ret.Add("CAM_TRIG_TYPE");
            ret.Add("CAM_FEEDBACK_POL");
            ret.Add("CAM_FEEDBACK_PIN");
            ret.Add("CAM_PIN0");
            return ret;
        }
        #endregion

        #region ExpanderIsVisibleChanged
        /// <summary>
        /// Visibility changes are routed to Activate and Deactivate, which currently do nothing.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible) { Activate(); } else { Deactivate(); }
        }
        #endregion

        #region Activate
        /// <summary>
        /// 激活
        /// </summary>
        private void Activate()
        {
        }
        #endregion

        #region Deactivate
        /// <summary>
        /// 失活
        /// </summary>
        private void Deactivate() { }
        #endregion

        #region GetChildObjects
        /// <summary>
        /// Searches depth-first and lists a matching element before its descendants. The T
        /// constraint and the typename check both apply, so a subclass of T is not returned unless
        /// typename names it.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            var ret = new List<T>();
            if (obj is T)
            {
                // Compares the exact runtime type, not assignability.
                if (((obj as T)).GetType() == typename)
                {
                    ret.Add(obj as T);
                }

            }
            // Only one of Panel, ContentControl or ItemsControl is followed. Panel is tested
            // first, so for a type that is more than one of these, only the earlier branch is
            // used.
            if (obj is Panel)
            {
                var objPnl = (obj as Panel);
                foreach (FrameworkElement objSub in objPnl.Children)
                {
                    ret.AddRange(GetChildObjects<T>(objSub, typename));
                }
            }
            else if (obj is ContentControl)
            {
                var objCCl = (obj as ContentControl);
                // Content that is a plain object, such as a string, is not searched.
                if (objCCl.Content is FrameworkElement)
                {
                    ret.AddRange(GetChildObjects<T>(objCCl.Content as FrameworkElement, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                var objIsCtrl = (obj as ItemsControl);

                foreach (object objItem in objIsCtrl.Items)
                {
                    // Items that are data objects rather than elements are skipped, so controls
                    // generated from templates for bound items are never reached.
                    var objFrameworkElement = objItem as FrameworkElement;
                    if (objFrameworkElement != null)
                    {
                        ret.AddRange(GetChildObjects<T>(objFrameworkElement, typename));
                    }
                }
            }
            return ret;
        }
        #endregion

    }
}
