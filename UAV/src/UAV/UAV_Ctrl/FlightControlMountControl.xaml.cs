using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 云台设置页: each Tag-ged ComboBox holds a parameter whose value is the item index.
    /// </summary>
    public partial class FlightControlMountControl : UserControl, IFlightControlSetting
    {
        public FlightControlMountControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Contains Resources.TextMount, which the settings window checks to show the tab only when
        /// ShowMount is set.
        /// </summary>
        public string Name { get { return Properties.Resources.TextMount; } }

        public void Init()
        {
            foreach (ComboBox cb in GetChildObjects<ComboBox>(grid_root, typeof(ComboBox)))
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                        cb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cb.Tag.ToString()];
                    else
                        throw new Exception($"无此参数：{cb.Tag}");
                }
            }
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
            foreach (ComboBox cb in GetChildObjects<ComboBox>(grid_root, typeof(ComboBox)))
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                        CStaticApp.comPort.setParam(cb.Tag.ToString(), (float)cb.SelectedIndex, false, true);
                    else
                        throw new Exception($"无此参数：{cb.Tag}");
                }
            }
        }

        public List<string> GetRequiredParams()
        {
            List<string> listRequireParams = new List<string>();
            foreach (ComboBox cb in GetChildObjects<ComboBox>(grid_root, typeof(ComboBox)))
            {
                if (cb.Tag is string && cb.Tag.ToString() == cb.Tag.ToString().ToUpper())
                    listRequireParams.Add(cb.Tag.ToString());
            }
            return listRequireParams;
        }

        /// <summary>
        /// Elements of exactly typename under Panel, ContentControl and ItemsControl nesting.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            List<T> childList = new List<T>();
            if (obj is T && obj.GetType() == typename)
                childList.Add((T)obj);
            if (obj is Panel)
            {
                foreach (FrameworkElement child in ((Panel)obj).Children)
                    childList.AddRange(GetChildObjects<T>(child, typename));
            }
            else if (obj is ContentControl)
            {
                if (((ContentControl)obj).Content is FrameworkElement)
                    childList.AddRange(GetChildObjects<T>((FrameworkElement)((ContentControl)obj).Content, typename));
            }
            else if (obj is ItemsControl)
            {
                foreach (var item in ((ItemsControl)obj).Items)
                {
                    FrameworkElement element = item as FrameworkElement;
                    if (element != null)
                        childList.AddRange(GetChildObjects<T>(element, typename));
                }
            }
            return childList;
        }
    }
}
