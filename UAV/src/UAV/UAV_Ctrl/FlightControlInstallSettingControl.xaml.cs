/*
 * Shows and edits flight-controller parameters through WPF controls whose Tag holds the parameter
 * name. The shared CStaticApp.comPort.MAV.param table is the source, and comPort.setParam is the
 * write path. Init copies values into every tagged MyUpDownButton and ComboBox under grid_root,
 * then shows ACE_TELEM_BAUD as text in cb_radiobuad; Save writes them back in the same order.
 * GetRequiredParams lists the keys Init expects, and Init throws on the first one absent from the
 * table. A command shows or hides the sp_airspeedType panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    public partial class FlightControlInstallSettingControl : UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Whether sp_airspeedType is shown; the command handler flips it, and each Loaded event
        /// reapplies it.
        /// </summary>
        bool advanceView = false;

        public string Name => Properties.Resources.TextInstall;

        public FlightControlInstallSettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the controls from the parameter table. It throws at the first tagged control or
        /// key with no entry, and controls handled before that point keep their new values.
        /// </summary>
        public void Init()
        {
            var updb_list = GetChildObjects<MyUpDownButton>(grid_root, typeof(MyUpDownButton));
            foreach (MyUpDownButton updb in updb_list)
            {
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
                    // The value is truncated to an index, so items must be ordered by parameter
                    // value; for example 1.0 selects the second item.
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                        cb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cb.Tag.ToString()];
                    else
                        throw new Exception($"无此参数：{cb.Tag}");
                }
            }

            if (CStaticApp.comPort.MAV.param.ContainsKey("ACE_TELEM_BAUD"))
            {
                float param_telem_buad;
                param_telem_buad = (float)CStaticApp.comPort.MAV.param["ACE_TELEM_BAUD"];
                // The float is truncated before being shown as text, so 115.0 displays as "115".
                cb_radiobuad.Text = ((int)param_telem_buad).ToString();
            }
            else
                throw new Exception($"无此参数：{"ACE_TELEM_BAUD"}");

        }

        /// <summary>
        /// Accepts all input; nothing is checked before Save.
        /// </summary>
        public bool VerifyInput()
        {
            return true;
        }

        /// <summary>
        /// Writes the tagged controls back in the order Init reads them. A missing key in those
        /// loops throws after earlier parameters have already been sent.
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

            // Any exception in this block is caught and discarded, so Save still returns normally
            // without reporting it. That covers float.Parse rejecting the text in cb_radiobuad,
            // the key being absent, and setParam failing.
            try
            {
                if (CStaticApp.comPort.MAV.param.ContainsKey("ACE_TELEM_BAUD"))
                {
                    // Parses whatever text the combo box holds, whether typed or selected; for
                    // example "115" becomes 115.0.
                    float param_telem_buad = float.Parse(cb_radiobuad.Text);
                    CStaticApp.comPort.setParam("ACE_TELEM_BAUD", param_telem_buad, false, true);
                }
                else
                    throw new Exception($"无此参数：{"ACE_TELEM_BAUD"}");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Collects upper-case string tags from MyUpDownButton and ComboBox controls, then adds
        /// ACE_TELEM_BAUD. A tag with any lower-case letter is left out here, although Init still
        /// looks it up. A tag used by two controls appears twice.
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

            listRequireParams.Add("ACE_TELEM_BAUD");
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
        /// Depth-first search from obj that returns elements whose runtime type equals typename
        /// exactly, so subclasses of T are excluded. It descends into Panel children, a
        /// ContentControl's FrameworkElement Content, or an ItemsControl's FrameworkElement Items,
        /// checked in that order. Other containers, such as a Border, are not entered, and a
        /// matching container is both returned and searched.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            List<T> childList = new List<T>();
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

        private void CommandBinding_AdvanceParams_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Flips the flag and sets sp_airspeedType to match: Visible when on, Collapsed when off.
        /// </summary>
        private void CommandBinding_AdvanceParams_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            advanceView = !advanceView;
            if (!advanceView)
            {
                sp_airspeedType.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_airspeedType.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Takes keyboard focus and applies the current advanceView state, so the panel starts
        /// collapsed and keeps its last toggled state when reloaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
            if (!advanceView)
            {
                sp_airspeedType.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_airspeedType.Visibility = Visibility.Visible;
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
