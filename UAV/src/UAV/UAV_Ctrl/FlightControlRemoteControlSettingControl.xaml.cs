/*
 * Backs a WPF panel for the flight controller's remote-control settings, working on the parameter
 * table and packet stream of the shared MAVLink link in CStaticApp.comPort. Init copies parameter
 * values into the check boxes and combo boxes whose Tag holds a parameter name, plus two radio
 * buttons, and Save writes the same controls back in the same order through setParam.
 * GetRequiredParams lists the names these two methods depend on. While the panel is visible it
 * subscribes to RC_CHANNELS_RAW and HEARTBEAT packets, and ReceivedPacket turns them into the
 * bound properties for live channel values and the current flight mode. Hiding the panel removes
 * those subscriptions again.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlRemoteControlSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlRemoteControlSettingControl : UserControl, IFlightControlSetting, INotifyPropertyChanged
    {
        #region 
        /// <summary>
        /// Raised by every property setter below; the XAML bindings listen to it because the
        /// constructor sets DataContext to this instance.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the notification is skipped.
            if (PropertyChanged != null)
            {
                //将修改的属性名传入，如果没有传入，会引发PropertyChanged事件失败
                this.PropertyChanged( this, new PropertyChangedEventArgs(propertyName) );
            }
        }
        /// <summary>
        /// Returns the localized resource text rather than the element's XAML name, and hides the
        /// inherited Name when accessed through this type.
        /// </summary>
        public string Name
        {
            get { return Properties.Resources.TextRC; }
        }
        private Visibility noRcTipsVisible;
        /// <summary>
        /// Visible when an RC_CHANNELS_RAW packet reports 0 on all six watched channels, Collapsed
        /// as soon as any of them is non-zero.
        /// </summary>
        public Visibility NoRcTipsVisible
        {
            get { return noRcTipsVisible; }
            set
            {
                noRcTipsVisible = value;
                OnPropertyChanged("NoRcTipsVisible");
            }
        }
        private int currentMode;
        /// <summary>
        /// Holds the heartbeat custom_mode cast to int, updated on every HEARTBEAT while the panel
        /// is active.
        /// </summary>
        public int CurrentMode
        {
            get { return currentMode; }
            set
            {
                currentMode = value;
                OnPropertyChanged("CurrentMode");
            }
        }
        /// <summary>
        /// Mode1 to Mode3 are compared with the heartbeat mode to choose the description text.
        /// Nothing in this class assigns them after initialization, so while all three stay 0 a
        /// heartbeat mode of 0 matches Mode1.
        /// </summary>
        private int mode1=0;
        public int Mode1
        {
            get { return mode1; }
            set
            {
                mode1 = value;
                OnPropertyChanged("Mode1");
            }
        }
        private int mode2 = 0;
        public int Mode2
        {
            get { return mode2; }
            set
            {
                mode2 = value;
                OnPropertyChanged("Mode2");
            }
        }
        private int mode3 = 0;
        public int Mode3
        {
            get { return mode3; }
            set
            {
                mode3 = value;
                OnPropertyChanged("Mode3");
            }
        }
        private string currentModeDescrip;
        /// <summary>
        /// Set to one of three resource texts or to an empty string when the current mode matches
        /// none of Mode1 to Mode3.
        /// </summary>
        public string CurrentModeDescrip
        {
            get { return currentModeDescrip; }
            set
            {
                currentModeDescrip = value;
                OnPropertyChanged("CurrentModeDescrip");
            }
        }
        private int ch1;
        /// <summary>
        /// CH1 to CH8 hold raw channel values copied straight from the packet fields; CH5 and CH6
        /// are not tracked.
        /// </summary>
        public int CH1
        {
            get { return ch1; }
            set
            {
                ch1 = value;
                OnPropertyChanged("CH1");
            }
        }
        private int ch2;
        public int CH2
        {
            get { return ch2; }
            set
            {
                ch2 = value;
                OnPropertyChanged("CH2");
            }
        }
        private int ch3;
        public int CH3
        {
            get { return ch3; }
            set
            {
                ch3 = value;
                OnPropertyChanged("CH3");
            }
        }
        private int ch4;
        public int CH4
        {
            get { return ch4; }
            set
            {
                ch4 = value;
                OnPropertyChanged("CH4");
            }
        }
        private int ch7;
        public int CH7
        {
            get { return ch7; }
            set
            {
                ch7 = value;
                OnPropertyChanged("CH7");
            }
        }
        private int ch8;
        public int CH8
        {
            get { return ch8; }
            set
            {
                ch8 = value;
                OnPropertyChanged("CH8");
            }
        }
        #endregion

        /// <summary>
        /// Keeps the tokens returned by SubscribeToPacketType, because UnSubscribeToPacketType
        /// needs exactly these pairs to remove the handlers.
        /// </summary>
        public List<KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>> sublist = new List<KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>>();
        public FlightControlRemoteControlSettingControl()
        {
            InitializeComponent();
            // Lets XAML bind directly to the notifying properties of this control without a
            // separate view model.
            this.DataContext = this;
            // Subscriptions exist only while the control is shown; see the handler below.
            IsVisibleChanged += FlightControlSetupSettingControl_IsVisibleChanged;
            //下拉框新建模式选项
            addComboBoxModeItem(cb_mode1);
            // Each combo box needs its own freshly built items, because a WPF element such as a
            // ComboBoxItem can belong to only one items control at a time.
            addComboBoxModeItem(cb_mode2);
            addComboBoxModeItem(cb_mode3);
            addComboBoxModeItem(cb_cur_mode);
        }
        /// <summary>
        /// 增加下拉框模式选择选项
        /// </summary>
        /// <param name="cb_mode"></param>
        private void addComboBoxModeItem(ComboBox cb_mode)
        {
            //模式列表
            Dictionary<int, string> modes_dict = new Dictionary<int, string>();
            // Copies the mode list into a dictionary; if a key repeats, the later entry wins.
            foreach (var kvp in Common.getModesList())
            {
                modes_dict[kvp.Key] = kvp.Value;
            }
            //增加模式选项
            for (int i = 0; i < 30; i++)
            {
                // Exactly 30 items are added, so an item's index equals the mode number and Init
                // and Save can use SelectedIndex as the parameter value directly. For example,
                // mode 5 is always index 5 even if modes 0 to 4 do not exist. Modes numbered 30 or
                // higher get no item.
                ComboBoxItem item = new ComboBoxItem();
                if (modes_dict.ContainsKey(i))
                {
                    item.Foreground = Brushes.White;
                    item.Content = modes_dict[i];
                }
                else
                {
                    // Numbers with no known mode still get a placeholder item so the index
                    // alignment holds; collapsing it keeps it out of the drop-down.
                    item.Content = "未知模式";
                    item.Visibility = Visibility.Collapsed;
                }
                cb_mode.Items.Add(item);
            }
        }

        /// <summary>
        /// 每次展开时执行,初始化数据
        /// </summary>
        public void Init()
        {
            // A tagged check box is checked when its parameter is greater than 0, so 1.0 checks it
            // while 0.0 or any negative value clears it.
            List<CheckBox> cbs = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach (var cb in cbs)
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                    {
                        cb.IsChecked = ((float)CStaticApp.comPort.MAV.param[cb.Tag.ToString()] > 0) ? true : false;
                    }
                    else
                    {
                        // The first missing parameter aborts Init; controls processed before it
                        // keep their new values and the rest keep their old ones.
                        throw new Exception(string.Format("无此参数：{0}", cb.Tag));
                    }
                }
            }
            //获取所有下拉框对象
            List<ComboBox> cbs1 = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var cb in cbs1) 
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                    {
                        // The float value is truncated to an int and used as the item index, so a
                        // stored 3.0 selects item 3.
                        cb.SelectedIndex = (int)(float)CStaticApp.comPort.MAV.param[cb.Tag.ToString()];
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cb.Tag));
                    }
                }
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("SECRET_RADIO_EN"))
            {
                // This radio button is not found by the Tag scans, so its parameter is read by
                // name.
                rdbtn_rc_enable.IsChecked = ((float)CStaticApp.comPort.MAV.param["SECRET_RADIO_EN"] > 0) ? true : false;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "SECRET_RADIO_EN"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("CHUTE_CHAN"))
            {
                // Any configured channel counts as enabled. Save keeps that channel.
                rdbtn_mannul_parachute_enable.IsChecked = ((float)CStaticApp.comPort.MAV.param["CHUTE_CHAN"] > 0) ? true : false;
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CHUTE_CHAN"));
            }
        }
        /// <summary>
        /// Always accepts; nothing on this panel is validated before Save.
        /// </summary>
        public bool VerifyInput()
        {
            return true;
        }
        /// <summary>
        /// Walks the same controls as Init, so a missing parameter throws here too, after the
        /// earlier setParam calls have already been issued.
        /// </summary>
        public void Save()
        {
            //获取所有checkbox对象，参数名是tag
            List<CheckBox> cbs = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach (var cb in cbs)
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                    {
                        // Only a definite check writes 1; unchecked or indeterminate writes 0.
                        CStaticApp.comPort.setParam(cb.Tag.ToString(), (cb.IsChecked == true) ? 1 : 0, false, true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cb.Tag));
                    }
                }
            }
            //获取所有下拉框对象
            List<ComboBox> cbs1 = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var cb in cbs1)
            {
                if (cb.Tag != null)
                {
                    if (CStaticApp.comPort.MAV.param.ContainsKey(cb.Tag.ToString()))
                    {
                        // The selected index is written as the mode number; with nothing selected
                        // SelectedIndex is -1 and that value is written.
                        CStaticApp.comPort.setParam(cb.Tag.ToString(), (float)cb.SelectedIndex, false, true);
                    }
                    else
                    {
                        throw new Exception(string.Format("无此参数：{0}", cb.Tag));
                    }
                }
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("SECRET_RADIO_EN"))
            {
                CStaticApp.comPort.setParam("SECRET_RADIO_EN", (rdbtn_rc_enable.IsChecked == true) ? 1 : 0, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "SECRET_RADIO_EN"));
            }
            if (CStaticApp.comPort.MAV.param.ContainsKey("CHUTE_CHAN"))
            {
                // A configured channel is kept. Otherwise 7 is used, which is CH7, the channel shown
                // under the parachute buttons.
                float chuteChan = (float)CStaticApp.comPort.MAV.param["CHUTE_CHAN"];
                // Worked cases: enabled with a stored 8 writes 8, enabled with a stored 0 writes
                // 7, disabled writes 0 whatever was stored, so disabling and enabling again falls
                // back to 7.
                CStaticApp.comPort.setParam("CHUTE_CHAN", (rdbtn_mannul_parachute_enable.IsChecked == true) ? (chuteChan > 0 ? chuteChan : 7) : 0, false, true);
            }
            else
            {
                throw new Exception(string.Format("无此参数：{0}", "CHUTE_CHAN"));
            }
        }
        /// <summary>
        /// Builds the parameter names Init and Save need, taken from the control Tags plus the two
        /// radio-button parameters.
        /// </summary>
        public List<string> GetRequiredParams()
        {
            List<string> list = new List<string>();
            //获取所有checkbox对象，参数名是tag
            List<CheckBox> cbs = GetChildObjects<CheckBox>(grid_root, typeof(CheckBox));
            foreach (var cb in cbs)
            {
                // Only string tags that are already all upper case count, so a tag like RC_MAP is
                // listed but rcMap is skipped. Duplicate names are not removed.
                if (cb.Tag != null && cb.Tag is string && cb.Tag.ToString() == cb.Tag.ToString().ToUpper())
                {
                    list.Add(cb.Tag.ToString());
                }
            }
            //获取所有下拉框对象
            List<ComboBox> cbs1 = GetChildObjects<ComboBox>(grid_root, typeof(ComboBox));
            foreach (var cb in cbs1)
            {
                if (cb.Tag != null && cb.Tag is string && cb.Tag.ToString() == cb.Tag.ToString().ToUpper())
                {
                    list.Add(cb.Tag.ToString());
                }
            }
            // These two are appended unconditionally because their controls are handled by name,
            // not through Tag.
            list.Add("SECRET_RADIO_EN");
            list.Add("CHUTE_CHAN");
            return list;
        }
        /// <summary>
        /// Shared callback for both subscriptions. It reads the message id at byte 5 and parses the
        /// payload from byte 6, matching the MAVLink version 1 frame layout, and it always returns
        /// true.
        /// </summary>
        private bool ReceivedPacket(byte[] bytearray)
        {
            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.RC_CHANNELS_RAW)
            {
                if (bytearray != null)
                {
                    //自动获取正确的包类型解析
                    MAVLink.mavlink_rc_channels_raw_t msg = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_rc_channels_raw_t>(bytearray, 6);
                    ushort ch1 = msg.chan1_raw;
                    ushort ch2 = msg.chan2_raw;
                    ushort ch3 = msg.chan3_raw;
                    ushort ch4 = msg.chan4_raw;
                    ushort ch7 = msg.chan7_raw;
                    ushort ch8 = msg.chan8_raw;
                    // A packet where all six watched channels are 0 is treated as no RC input: the
                    // tip is shown and the last nonzero channel values stay on screen.
                    if (ch1 != 0 || ch2 != 0 || ch3 != 0 || ch4 != 0 || ch7 != 0 || ch8 != 0)
                    {
                        this.CH1 = ch1;
                        this.CH2 = ch2;
                        this.CH3 = ch3;
                        this.CH4 = ch4;
                        this.CH7 = ch7;
                        this.CH8 = ch8;
                        NoRcTipsVisible = Visibility.Collapsed;
                    }
                    else
                    {
                        NoRcTipsVisible = Visibility.Visible;
                    }
                }
            }
            else if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.HEARTBEAT)
            {
                if (bytearray != null)
                {
                    //自动获取正确的包类型解析
                    MAVLink.mavlink_heartbeat_t msg = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_heartbeat_t>(bytearray, 6);
                    //当前模式
                    CurrentMode = (int)msg.custom_mode;
                    //模式描述
                    if (msg.custom_mode == Mode1)
                    {
                        // Slots are tested in the order Mode1, Mode2, Mode3, so if two slots hold
                        // the same mode, the earlier slot's text wins.
                        CurrentModeDescrip = Properties.Resources.TextRemoteMode11;
                    }
                    else if (msg.custom_mode == Mode2)
                    {
                        CurrentModeDescrip = Properties.Resources.TextRemoteMode12;
                    }
                    else if (msg.custom_mode == Mode3)
                    {
                        CurrentModeDescrip = Properties.Resources.TextRemoteMode13;
                    }
                    else
                    {
                        // An empty description clears any text left from an earlier matching mode.
                        CurrentModeDescrip = "";
                    }
                }
            }
            return true;
        }
        private void FlightControlSetupSettingControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing subscribes and hiding unsubscribes, which keeps packet handlers from
            // updating the panel while it is off screen.
            if (this.IsVisible)
            {
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }
        /// <summary>
        /// Each call adds two more subscriptions; it relies on Deactivate having cleared the
        /// previous ones when the panel was last hidden.
        /// </summary>
        private void Activate()
        {
            //订阅包
            sublist.Add(
                CStaticApp.comPort.SubscribeToPacketType(
                    MAVLink.MAVLINK_MSG_ID.RC_CHANNELS_RAW,
                    (packetbyte) => { return ReceivedPacket(packetbyte); },
                    false)
                );
            // Heartbeats drive CurrentMode and its description through the same ReceivedPacket
            // callback.
            sublist.Add(
                CStaticApp.comPort.SubscribeToPacketType(
                    MAVLink.MAVLINK_MSG_ID.HEARTBEAT,
                    (packetbyte) => { return ReceivedPacket(packetbyte); },
                    false)
                );
        }
        /// <summary>
        /// Unsubscribes every stored token, then empties the list so the next Activate starts from
        /// nothing. The no-RC tip is hidden until the next packet decides again.
        /// </summary>
        private void Deactivate()
        {
            if (sublist.Count > 0)
            {
                foreach (var kvp in sublist)
                {
                    CStaticApp.comPort.UnSubscribeToPacketType(kvp);
                }
                sublist.Clear();
            }
            tb_norc.Visibility = Visibility.Collapsed;
        }
        #region   //查找子对象
        /// <summary>   
        /// 查找子对象集合，例如需要查找所有ContextMenu对象时，调用GetChildObjects<ContextMenu>(obj, typeof(ContextMenu));   
        /// </summary>   
        /// <typeparam name="T"></typeparam>   
        /// <param name="obj"></param>   
        /// <returns></returns>   
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            // Recursive search of the logical tree that matches on the exact runtime type, so
            // subclasses of T are not returned even though they pass the is T test.
            List<T> list = new List<T>();

            if (obj is T && ((T)obj).GetType() == typename)
                list.Add(obj as T);
            // Only Panel children, ContentControl content and ItemsControl items are followed;
            // elements inside other containers, such as a Border's child, are never reached.
            if (obj is Panel)
            {
                Panel _container = obj as Panel;
                foreach (FrameworkElement child in _container.Children)
                {
                    list.AddRange(GetChildObjects<T>(child, typename));
                }
            }
            else if (obj is ContentControl)
            {
                ContentControl _container = obj as ContentControl;
                // Non-element content, such as plain text, ends the search along this branch.
                if (_container.Content is FrameworkElement element)
                {
                    list.AddRange(GetChildObjects<T>(element, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                ItemsControl _container = obj as ItemsControl;

                // For a ComboBox this visits its ComboBoxItems, whose string content ends the
                // search, so the combo boxes themselves are found but nothing inside them is.
                foreach (FrameworkElement item in _container.Items)
                {
                    //判断递归当前子孩子节点   
                    list.AddRange(GetChildObjects<T>(item, typename));
                }
            }

            // Results are in document order: the element itself first, then its descendants depth
            // first.
            return list;
        }
        #endregion
        private void Rdbtn_rc_enable_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
