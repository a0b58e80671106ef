/*
 * Settings page that maps on-screen controls to named flight-controller parameters through each
 * control's Tag, which holds the parameter name. Init copies values from
 * CStaticApp.comPort.MAV.param into the up/down buttons, combo boxes, the pod-enable check box and
 * the baud box; Save writes them back with setParam. Both walk the same control tree with
 * GetChildObjects, so a tagged control is read and written under the same name. GetRequiredParams
 * lists the names the page expects, and the pod-enable check box shows or hides grid_type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for FlightControlPODControl.xaml
    /// </summary>
    public partial class FlightControlPODControl : UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Display name of this settings page, taken from the localized resource text.
        /// </summary>
        public string Name
        {
            get
            {
                return UAV.Properties.Resources.TextPod;
            }
        }
        public FlightControlPODControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Tagged controls whose parameter is missing from the parameter table make Init throw;
        /// controls with a null Tag are skipped.
        /// </summary>
        public void Init()
        {
            List<WPFUpDownSameSideBtn> children_control = this.GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var item in children_control)
            {
                if (item.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(item.Tag.ToString()))
                    {
                        // The parameter table value is unboxed as float, so the stored object must
                        // be a boxed float or the cast throws.
                        item.Value = (float)CStaticApp.comPort.MAV.param[item.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", item.Tag));
                    }
                }
            }
            List<ComboBox> children_cb_control = this.GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var item in children_cb_control)
            {
                if (item.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(item.Tag.ToString()))
                    {
                        // Combo box index equals the parameter value truncated to int; for example
                        // a stored 2.0 selects the third item.
                        item.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[item.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", item.Tag));
                    }
                }
            }

            // The check box reflects whether POD_TYPE is positive; if POD_TYPE is absent the check
            // box keeps its XAML state.
            if (CStaticApp.comPort.MAV.param.ContainsKey("POD_TYPE"))
            {
                if ((int)(float)CStaticApp.comPort.MAV.param["POD_TYPE"] > 0)
                {
                    cb_pod_enable.IsChecked = true;
                }
                else
                {
                    cb_pod_enable.IsChecked = false;
                }
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("POD_BAUD"))
            {
                var value = (float)CStaticApp.comPort.MAV.param["POD_BAUD"];
                // The baud rate is shown as an integer string, so a stored 115200.0 becomes
                // "115200".
                cb_radiobuad.Text = ((int)value).ToString();
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "POD_BAUD"));
            }
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
            List<WPFUpDownSameSideBtn> children_control = this.GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var item in children_control)
            {
                if (item.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(item.Tag.ToString()))
                    {
                        CStaticApp.comPort.setParam(item.Tag.ToString(), (float)item.Value);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", item.Tag));
                    }
                }
            }
            List<ComboBox> children_cb_control = this.GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var item in children_cb_control)
            {
                if (item.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(item.Tag.ToString()))
                    {
                        // The selected index is written back as the parameter value, the inverse
                        // of the mapping in Init.
                        CStaticApp.comPort.setParam(item.Tag.ToString(), (float)item.SelectedIndex);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", item.Tag));
                    }
                }
            }
            // Only the unchecked state is written here, forcing POD_TYPE to 0; when the box is
            // checked this block writes nothing.
            if (CStaticApp.comPort.MAV.param.ContainsKey("POD_TYPE"))
            {
                if (cb_pod_enable.IsChecked == false)
                {
                    CStaticApp.comPort.setParam("POD_TYPE", 0);
                }
            }
            // Any exception in this block, including float.Parse failing on non-numeric baud text
            // or the missing-key throw, is caught, so Save returns normally without writing
            // POD_BAUD.
            try
            {
                if (CStaticApp.comPort.MAV.param.ContainsKey("POD_BAUD"))
                {
                    float value = float.Parse(cb_radiobuad.Text);
                    CStaticApp.comPort.setParam("POD_BAUD", value);
                }
                else
                {
                    throw new Exception(string.Format("无此参数：{0}", "POD_BAUD"));
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Builds the list of parameter names this page depends on, without checking the parameter
        /// table.
        /// </summary>
        public List<string> GetRequiredParams()
        {
            List<string> list = new List<string>();
            List<WPFUpDownSameSideBtn> children_control = this.GetChildObjects<WPFUpDownSameSideBtn>(grid_root, typeof(WPFUpDownSameSideBtn));
            foreach (var item in children_control)
            {
                // Only string tags that are entirely upper case count as parameter names; for
                // example "POD_PITCH" is listed and "pod_pitch" is not.
                if (item.Tag != null && item.Tag is string && item.Tag.ToString() == item.Tag.ToString().ToUpper())
                {
                    list.Add(item.Tag.ToString());
                }
            }
            List<ComboBox> children_control2 = this.GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var item in children_control2)
            {
                if (item.Tag != null && item.Tag is string && item.Tag.ToString() == item.Tag.ToString().ToUpper())
                {
                    list.Add(item.Tag.ToString());
                }
            }
            // POD_BAUD is appended unconditionally because the baud box is handled separately from
            // the tagged controls.
            list.Add("POD_BAUD");
            return list;
        }

        /// <summary>
        /// Runs Activate when the page becomes visible and Deactivate when it is hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(IsVisible)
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
        /// Depth-first search below obj that descends through Panel children, a ContentControl's
        /// Content and an ItemsControl's FrameworkElement items. A match needs GetType() to equal
        /// typename exactly, so subclasses of T are not returned. Results come in tree order, which
        /// fixes the order in which Init and Save visit parameters.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            List<T> list = new List<T>();
            if (obj is T && (((T)obj).GetType()) == typename)     //判断是否是控件
                list.Add(obj as T);
            if (obj is Panel)     //panel中的控件为panel
            {
                Panel p = obj as Panel;
                foreach (FrameworkElement child in p.Children)
                    list.AddRange(GetChildObjects<T>(child, typename));
            }
            else if (obj is ContentControl)                //Content中的控件为ContentControl
            {
                ContentControl c = obj as ContentControl;
                if (c.Content is FrameworkElement)    //Content控件的Content是FrameworkElement
                    list.AddRange(GetChildObjects<T>(c.Content as FrameworkElement, typename));
            }
            else if (obj is ItemsControl)                  //items中的控件为ItemsControl
            {
                ItemsControl i = obj as ItemsControl;
                foreach (Object child in i.Items)
                {
                    FrameworkElement f = child as FrameworkElement;
                    if (f != null)
                        list.AddRange(GetChildObjects<T>(f, typename));
                }
            }
            return list;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }

        private void cb_pod_enable_Checked_UnChecked(object sender, RoutedEventArgs e)
        {
            if(cb_pod_enable.IsChecked == true)
            {
                grid_type.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, not Collapsed, so the grid keeps its layout space when the pod is
                // disabled.
                grid_type.Visibility = Visibility.Hidden;
            }
        }
    }
}
