/*
 * Holds the per-instance state of the ground-station application and wires up its startup: the
 * constructor sets the resource culture of several assemblies to Simplified Chinese, then Init
 * registers named menu commands in the static CStaticApp dictionaries and subscribes to route
 * changes. Changes to LineList, to any Line inside it, or to the start and land lines all lead to
 * reCalMissionPreview, which asks the flight-data panel to redraw the mission preview.
 * joysticksend loops until joystickthreadrun is cleared, turning the current RC override values
 * into either a MAVLink override packet or a raw 16-byte datagram for the simulator, at a
 * throttled rate. xmlconfig and xmlmapoffset save CStaticApp.config and the map's per-provider
 * correction offsets as XML files beside the executable; each writes when asked or when its file
 * is missing, and reads otherwise.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml;
using UAV.Utilities;
using UAV.Comms;
using ModelsM;
using UAV.UAV_Ctrl;
using UAV.UAV_Class;

using uPLibrary.Networking.M2Mqtt;
using Timer = System.Timers.Timer;

using WpfMap;
using static UAV.UAV_Ctrl.WPF_Setting;
using System.Windows;
using System.Windows.Controls;

namespace UAV
{
    /// <summary>
    //  Main application class.
    /// </summary>
    public partial class CDynamicApp
    {
        public bool isOntargetAlt = false;
        public double altError = 0;
        public bool already_send_init_waypoint = false;
        public WpfMap.Marker.TrackPositionMarker track_point_maker = null;
        public List<ImagePoint> list_image = new List<ImagePoint>();
        public int updatebindingcount = 0;
        public int resume_point = -1;
        public OperationHistory History = new OperationHistory();
        public bool bClick = false;
        public bool OnConnecting = false;
        public bool OnSendingWaypoint = false;
        /// <summary>
        /// Built together with the object, so the RTK port reference is never null, even before any
        /// port has been chosen.
        /// </summary>
        public ICommsSerial rtkportkk = new SerialPort();
        public Process process_plane;
        public Process process_jsbim;
        public BinaryWriter basedata;
        public UAV_Ctrl.DeveloperForm developerForm;
        public UAV_Ctrl.ZedGraphForm zedGraphFrom;
        public UAV_Ctrl.GuagesForm guagesForm;
        public UAV_Ctrl.WPFSimulatedPodImageWindow simulatedPodImagingForm;
        public MqttClient mqttClient = null;
        public List<GMapProvider> list_gmapprovider = MapProviders.List;
        public Hashtable adsbPlanes = new Hashtable();
        public Hashtable adsbPlaneAge = new Hashtable();

        /// <summary>
        /// Created unsignaled, so any thread waiting on it blocks until something calls Set.
        /// </summary>
        private System.Threading.ManualResetEvent PluginThreadrunner = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Volatile because the joystick loop writes it and other threads read it. It starts true,
        /// so no loop counts as running until joysticksend clears it.
        /// </summary>
        public volatile bool joysendThreadExited = true;
        /// <summary>
        /// Time of the last override sent. joysticksend compares it against its 50 ms interval to
        /// throttle output.
        /// </summary>
        DateTime lastjoystick = DateTime.Now;

        private ManualResetEvent SerialThreadrunner = new ManualResetEvent(false);
        DateTime heatbeatSend = DateTime.Now;
        public DateTime connecttime = DateTime.Now;
        DateTime nodatawarning = DateTime.Now;
        DateTime OpenTime = DateTime.Now;

        public bool doEventsChecked;
        internal string wpfilename;
        public bool rtkSerialThread;

        DateTime connectButtonUpdate = DateTime.Now;
        DateTime mainloop_updateTime = DateTime.MinValue;
        TimeSpan mainloop_sum = new TimeSpan();
        
        bool tabLock = false; //防止按钮的按下松开的过程中，程序响应了多次切换的操作
        public bool TabLock {
            get { return tabLock; }
            set { tabLock = value; }
        }

        public bool isSimulator = false;        //是否为模拟飞行
        public bool IsVtol = false;     //是否固定翼
        public bool ShowMount = false;  //是否显示云台相关功能
        public bool ShowFuelEngine = false;     //是否显示汽油机功能
        public bool ShowPodControl = false;     //是否显示吊舱控制功能
        public int setting = 0;         //0：启动“航线设置” 1：启动“参数设置” 2：启动“私有参数”
        public bool IsUseTerrain = false;     //是否地形跟随模式运行（默认关闭）

        public double LogPlayBackSpeed = 5.0;   //日志回放速度,默认为5倍速
        public ObservableCollection<Line> LineList = new ObservableCollection<Line>(); //航线集合
        /// <summary>
        /// Init hooks PropertyChanged on these two instances. Assigning new objects to these fields
        /// later would leave the new objects unhooked from the preview refresh.
        /// </summary>
        public valrelio.StartLine startLine = new valrelio.StartLine();
        public valrelio.LandLine landLine = new valrelio.LandLine();

        private bool joystickthreadrun = false;
        private bool serialThread = false;
        private bool playingLog = false;
        public bool PlayingLog {
            get { return playingLog; }
            set { playingLog = value; }
        }
        private DateTime lastscreenupdate = DateTime.Now;

        List<GMap.NET.PointLatLng> trackPoints = new List<GMap.NET.PointLatLng>();
        private DateTime lastUpdatePodTime = DateTime.Now;

        private MapControl mapControl1;
        public MapControl Map {
            get { return mapControl1; }
            set { mapControl1 = value; }
        }


        /// <summary>
        /// Non-null exactly while ADS-B is enabled. EnableADSB uses this field as its only state.
        /// </summary>
        adsb _adsb;

        /// <summary>
        /// Hard-coded to false, so every check on it takes the non-SITL branch.
        /// </summary>
        public static bool sitl {
            get {
                return false;
            }
        }

        /// <summary>
        /// Reading reports whether an adsb instance exists. Writing true builds a new instance and
        /// copies the server settings from config; writing false stops the feed and drops the
        /// instance.
        /// </summary>
        public bool EnableADSB {
            get {
                return _adsb != null ? true : false;
            }
            set {
                if (value == true) {
                    _adsb = new adsb();
                    // The server and port are static fields on the adsb type and are assigned
                    // after the instance is constructed. Each is changed only if its config key
                    // exists, so otherwise the previous value stays.
                    if (CStaticApp.config["adsbserver"] != null) {
                        adsb.server = CStaticApp.config["adsbserver"].ToString();
                    }
                    if (CStaticApp.config["adsbport"] != null) {
                        // int.Parse throws on a non-numeric port string, and the exception reaches
                        // whoever set EnableADSB; _adsb has already been assigned by that point.
                        adsb.serverport = int.Parse(CStaticApp.config["adsbport"].ToString());
                    }
                } else {
                    // Stop is called on the adsb type itself, not through _adsb, and runs before
                    // the field is cleared.
                    adsb.Stop();
                    _adsb = null;
                }
            }
        }

        private Thread joystickthread;
        private Thread serialreaderthread;
        public Thread rtkreadthread;

        Thread mainLoopThread;
        private bool mainloopThreadRun;
        private float _criuse_speed_m_s;

        /// <summary>
        /// rad2deg is about 57.29578 and deg2rad about 0.01745329. For example, 90 * deg2rad gives
        /// about 1.5708 radians.
        /// </summary>
        const float rad2deg = (float)(180 / Math.PI);
        const float deg2rad = (float)(1.0 / rad2deg);
        public MySoundPlayer mysoundplayer = null;

        private UAV_Ctrl.StartPointUserControl startPointUserControlRef;
        public UAV_Ctrl.HomePointUserControl homePointUserControlRef;
        public UAV_Ctrl.LoiterPointUserControl loiterPointUserControlRef;
        public UAV_Ctrl.WPF_Setting FlightSetOthers;
        private UAV_Ctrl.WPFStatusMessage WPF_StatusMessage;
        public System.Windows.Controls.ComboBox LookAfterMission;
        public System.Windows.Controls.ComboBox lookAfterTakeoff;
        public UAV_Ctrl.WPF_AerialSurvey surveyUI;
        public UAV_Ctrl.WPFStrategicPlanningUserControl strategicPlanningUI;
        public UAV_Ctrl.WPF_Inspection inspectionUI;
        public UAV_Ctrl.WPFFlight_ParamStautsIntrusment WPF_FlightData;
        private UAV_Ctrl.LineGroupListControl LineGroupListCtl;
        public UAV_Class.CContextMenuWPF cMenuWpf;
        public UAV_Ctrl.WPFTable WPFTableTab;
        public UAV_Ctrl.WPFFligtControlSettingWindow controlSettingWin;
        public UAV_Ctrl.WPFParamsSettingWindow paramSettingWin;
        public UAV_Ctrl.WPFWaypointAddByRelCoordsWindow relCoordWpWin;
        private UAV_Ctrl.WPFCoordTransWindow coordtransWin;
        private UAV_Ctrl.WPFCalculatorWindow calculatorWin;
        private UAV_Ctrl.WPFICEControlWindow iceControlWin;
        private UAV_Ctrl.WPFPodControlWindow podControlWin;
        private UAV_Ctrl.WPFSelectRTKComWindow rtkwindow;
        private UAV_Ctrl.WPF_Main usrMain;
        private Window winWPF;

        /// <summary>
        /// Creates this application context.
        /// </summary>
        public CDynamicApp()
        {
            // Each referenced assembly's resource class has its own Culture property, so each one
            // is set separately. Lookups then resolve the zh-Hans resources whatever the operating
            // system's UI culture is.
            Properties.Resources.Culture = new CultureInfo("zh-Hans");
            Resources.Properties.Resources.Culture = new CultureInfo("zh-Hans");

            UAVMessageBox.Properties.Resources.Culture = new CultureInfo("zh-Hans");
            GMap.NET.WindowsPresentation.Properties.Resources.Culture = new CultureInfo("zh-Hans");
            px4uploader.Properties.Resources.Culture = new CultureInfo("zh-Hans");

            // Init runs last, after the cultures are set. Because Init adds fixed keys to static
            // dictionaries, building a second CDynamicApp in the same process would throw there.
            this.Init();
        }

        /// <summary>
        /// CDynamicAppInit is the only code here that assigns these two delegates; until it runs,
        /// both are null.
        /// </summary>
        public CDynamicApp.dageUpdateConnect dUpdateConnect;
        public CDynamicApp.dageUpdateBindingSource dUpdateBindingSource;
        /// <summary>
        /// Class initializer
        /// </summary>
        private void CDynamicAppInit()
        {
            // Wraps UpdateConnectState and updateBindingSource in the delegate types this class
            // declares, so they can be passed around or invoked as delegates.
            this.dUpdateConnect = new CDynamicApp.dageUpdateConnect(this.UpdateConnectState);
            this.dUpdateBindingSource = new CDynamicApp.dageUpdateBindingSource(this.updateBindingSource);
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        public void Init()
        {
            // Command registration comes first and event subscription second. Calling Init a
            // second time throws on the first duplicate dictionary key, and any handler subscribed
            // before that point would be attached twice.
            SetCallFunc();
            SetFucnParams();

            LineList.CollectionChanged += LineList_CollectionChanged;
            this.landLine.PropertyChanged += landLine_PropertyChanged;
            this.startLine.PropertyChanged += startLine_PropertyChanged;
        }

        /// <summary>
        /// Keeps a PropertyChanged subscription on each Line held in LineList, then refreshes the
        /// mission preview and, if it is showing, the relative-coordinates waypoint window.
        /// </summary>
        private void LineList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // ObservableCollection reports only items being added or removed, not edits inside an
            // item. Each added Line therefore gets its own handler, so that editing a waypoint
            // also refreshes the preview.
            if (e.Action == NotifyCollectionChangedAction.Add) { //add the handler
                if (e.NewItems != null) {
                    foreach (var newitem in e.NewItems) {
                        Line line = newitem as Line;
                        if (line != null) {
                            line.PropertyChanged += line_PropertyChanged;
                        }
                    }
                }
            } else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset) {//remove the handler
                // Handlers are detached only for the items listed in OldItems, and only when
                // OldItems is non-null.
                if (e.OldItems != null) {
                    foreach (var olditem in e.OldItems) {
                        Line line = olditem as Line;
                        if (line != null) {
                            // Delegate removal matches on target and method, so this newly built
                            // delegate removes the handler that was added with the method group.
                            line.PropertyChanged -= new PropertyChangedEventHandler(line_PropertyChanged);
                        }
                    }
                }
            }

            // Runs for every collection action, including those that attach or detach nothing.
            reCalMissionPreview();

            // The window is refreshed only if it exists and is visible; a hidden or
            // not-yet-created window is left as it is.
            if (this.relCoordWpWin != null && this.relCoordWpWin.Visibility == Visibility.Visible) {
                this.relCoordWpWin.updateWaypointList();
            }
        }

        /// <summary>
        /// WPF_FlightData must be assigned before LineList, any Line, startLine or landLine raises
        /// a change, otherwise this call throws NullReferenceException.
        /// </summary>
        private void reCalMissionPreview() {
            this.WPF_FlightData.UpdateMissionPreviewView();
        }
        private void line_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A change event with a null PropertyName is ignored; any named property triggers a
            // preview recalculation.
            if (e.PropertyName != null) {
                reCalMissionPreview();
            }
        }
        private void startLine_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Same rule as for individual lines: only named property changes refresh the preview.
            if (e.PropertyName != null) {
                reCalMissionPreview();
            }
        }
        private void landLine_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Same rule applies to the landing line: only named property changes refresh the
            // preview.
            if (e.PropertyName != null) {
                reCalMissionPreview();
            }
        }
        /// <summary>
        /// Maps command name strings to parameterless instance methods in the shared static
        /// dictionary, so UI code can call an action by name. Some keys differ from their method
        /// names, for example ResetMapCorrection calls ResetCorrection, GCSLOG calls GcsLog,
        /// VoicePrompts calls VoicePromptsSetting and NmeaOutput calls NmeaOutputSetting.
        /// </summary>
        private void SetCallFunc() {
            // The dictionary is created only when absent. Dictionary.Add throws ArgumentException
            // on a key already present, so this registration can succeed only once per process
            // unless the dictionary is cleared or replaced.
            if (CStaticApp.DictCallFunc == null) {
                CStaticApp.DictCallFunc = new Dictionary<string, Action>();
            }

        
            //"更新固件" => "UpdateFirmware",
            CStaticApp.DictCallFunc.Add("UpdateFirmware",this.UpdateFirmware);

            //"更新固件" => "UpdatePPKRTKFirmware",
            CStaticApp.DictCallFunc.Add("UpdatePPKRTKFirmware",this.UpdatePPKRTKFirmware);
            //"截图保存" => "SaveMapControl",
            CStaticApp.DictCallFunc.Add("SaveMapControl",this.SaveMapControl);
            //"官方下载" => "PosDownload",
            CStaticApp.DictCallFunc.Add("PosDownload",this.PosDownload);
            //"连接" => "ConnectUAV",
            CStaticApp.DictCallFunc.Add("ConnectUAV",this.ConnectUAV);
            //"地图缩小" => "MapZoomOut",
            CStaticApp.DictCallFunc.Add("MapZoomOut",this.MapZoomOut);
            //"地图放大" => "MapZoomInt",
            CStaticApp.DictCallFunc.Add("MapZoomInt",this.MapZoomInt);
            //"移至窗口中心" => "MapPanePosition",
            CStaticApp.DictCallFunc.Add("MapPanePosition",this.MapPanePosition);
            //"地图回到主位" => "MapHomePosition",
            CStaticApp.DictCallFunc.Add("MapHomePosition",this.MapHomePosition);
            //"设备状体" => "ShowDeviceState"
            CStaticApp.DictCallFunc.Add("ShowDeviceState",this.ShowDeviceState);
            //"导出" => "ExportLogroute"
            CStaticApp.DictCallFunc.Add("ExportLogroute",this.ExportLogroute);
            //"打开" => "LoadLogroute"
            CStaticApp.DictCallFunc.Add("LoadLogroute",this.LoadLogroute);
            //"关闭" => "WinClose"
            CStaticApp.DictCallFunc.Add("WinClose",this.WinClose);
            //"地图纠偏" => "SetMapCorrection"
            CStaticApp.DictCallFunc.Add("SetMapCorrection",this.SetMapCorrection);
            //"清除纠偏" => "ResetMapCorrection"
            CStaticApp.DictCallFunc.Add("ResetMapCorrection",this.ResetCorrection);
            //"导入Kml" => "ImportKml",
            CStaticApp.DictCallFunc.Add("ImportKml",this.ImportKml);
            //"搜索" => "SearchLocation",
            CStaticApp.DictCallFunc.Add("SearchLocation",this.SearchLocation);
            //"导出Kml文件" => "ExportKmlFile",
            CStaticApp.DictCallFunc.Add("ExportKmlFile",this.ExportKmlFile);

            //启用地形跟随
            CStaticApp.DictCallFunc.Add("UseTerrain",this.UseTerrain);
            //地形数据
            CStaticApp.DictCallFunc.Add("TerrainSetting",this.TerrainSetting);
            //"连接RTK" => "ConnectRTK",
            CStaticApp.DictCallFunc.Add("ConnectRTK",this.ConnectRTK);
            //"PPK解算" => "PPKProcessing",
            CStaticApp.DictCallFunc.Add("PPKProcessing",this.PPKProcessing);
            //"量测距离" => "MeasureDistance",
            CStaticApp.DictCallFunc.Add("MeasureDistance",this.MeasureDistance);
            //"导出地面站日志" => "ExportGcsFlightLog",
            CStaticApp.DictCallFunc.Add("ExportGcsFlightLog",this.ExportGcsFlightLog);
            //"导出飞控日志" => "ExportFmuFlightLog",
            CStaticApp.DictCallFunc.Add("ExportFmuFlightLog",this.ExportFmuFlightLog);
            //"航迹回放" => "LogPlayBack",
            CStaticApp.DictCallFunc.Add("LogPlayBack",this.LogPlayBack);
            //"航迹重现" => "LogPlayAnalysis",
            CStaticApp.DictCallFunc.Add("LogPlayAnalysis",this.LogPlayAnalysis);
            //"飞行分析" => "DataAnalysis",
            CStaticApp.DictCallFunc.Add("DataAnalysis",this.DataAnalysis);
            //"从日志中导入航点" => "ReadWaypointsFromLog",
            CStaticApp.DictCallFunc.Add("ReadWaypointsFromLog",this.ReadWaypointsFromLog);
            //"在GoogleEarth中打开" => "ShowInGoogleEarth",
            CStaticApp.DictCallFunc.Add("ShowInGoogleEarth",this.ShowInGoogleEarth);
            //"飞行模拟器" => "ConnectSimulator"
            CStaticApp.DictCallFunc.Add("ConnectSimulator",this.ConnectSimulator);
            //"地面站日志" => "GCSLOG"
            CStaticApp.DictCallFunc.Add("GCSLOG",this.GcsLog);
            //"飞行控制设置" => "FlightControlSetting"
            CStaticApp.DictCallFunc.Add("FlightControlSetting",this.FlightControlSetting);
            //"参数设置" => "ParamsSetting"
            CStaticApp.DictCallFunc.Add("ParamsSetting",this.ParamsSetting);
            //"高程分析" => "ElevationProfile"
            CStaticApp.DictCallFunc.Add("ElevationProfile",this.ElevationProfile);
            //T图密钥 => "SetTiandituMapKey"
            CStaticApp.DictCallFunc.Add("SetTiandituMapKey",this.SetTiandituMapKey);
            //"语音提示" => "VoicePrompts",
            CStaticApp.DictCallFunc.Add("VoicePrompts",this.VoicePromptsSetting);
            //"Nmea输出" => "NmeaOutput",
            CStaticApp.DictCallFunc.Add("NmeaOutput",this.NmeaOutputSetting);
        }

        /// <summary>
        /// Same registration scheme as SetCallFunc, but for handlers that take an object[]
        /// argument. It is subject to the same once-only rule because it also uses Add.
        /// </summary>
        private void SetFucnParams() {
            if (CStaticApp.DictFuncParams == null) {
                CStaticApp.DictFuncParams = new Dictionary<string, Action<object[]>>();
            }
            CStaticApp.DictFuncParams.Add("KeyUndo",this.KeyUndo);
            CStaticApp.DictFuncParams.Add("KeyRedo",this.KeyRedo);
        }

        /// <summary>
        /// Sends the joystick RC override values to the vehicle, or to the simulator.
        /// </summary>
        private void joysticksend()
        {
            // Minimum milliseconds between two sends. Since each pass sleeps 20 ms, the check
            // succeeds on the pass after 50 ms has passed: with passes at 0, 20, 40 and 60 ms
            // after a send, the next send happens at about 60 ms.
            float speed = 50;
            // Counts the sends made by this call only; it is local, so it restarts at zero each
            // time the loop is entered.
            int count = 0;

            // The method raises its own run flag, so the loop is stopped by another thread
            // clearing joystickthreadrun. The current pass then finishes and joysendThreadExited
            // becomes true.
            joystickthreadrun = true;
            while (joystickthreadrun)
            {
                // Cleared on every pass, so the flag reads false for as long as the loop is
                // running.
                joysendThreadExited = false;
                // Any exception in a pass is swallowed, so one failing pass does not end the loop.
                try
                {
                    // With no enabled joystick, a pass sends nothing and only sleeps.
                    if (CStaticApp.joystick != null && CStaticApp.joystick.enabled)
                    {
                        // A new struct each pass, so every channel whose axis test fails stays at
                        // the struct default of zero.
                        MAVLink.mavlink_rc_channels_override_t rc= new MAVLink.mavlink_rc_channels_override_t();
                        rc.target_component = CStaticApp.comPort.MAV.compid;
                        rc.target_system = CStaticApp.comPort.MAV.sysid;

                        // The axis number is only tested for being non-zero; the value sent is the
                        // current override already held in cs.rcoverridechN, not the value read
                        // from the axis.
                        if (CStaticApp.joystick.getJoystickAxis(1) != 0)
                        {
                            rc.chan1_raw = (ushort) CStaticApp.comPort.MAV.cs.rcoverridech1;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(2) != 0)
                        {
                            rc.chan2_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech2;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(3) != 0)
                        {
                            rc.chan3_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech3;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(4) != 0)
                        {
                            rc.chan4_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech4;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(5) != 0)
                        {
                            rc.chan5_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech5;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(6) != 0)
                        {
                            rc.chan6_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech6;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(7) != 0)
                        {
                            rc.chan7_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech7;
                        }
                        if (CStaticApp.joystick.getJoystickAxis(8) != 0)
                        {
                            rc.chan8_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech8;
                        }

                        // A second enabled joystick can turn on more channels. Where both
                        // joysticks map a channel, the same cs value is written, so the result
                        // does not depend on which one matched.
                        if (CStaticApp.joystick2 != null && CStaticApp.joystick2.enabled)
                        {
                            if (CStaticApp.joystick2.getJoystickAxis(1) != 0)
                            {
                                rc.chan1_raw = (ushort) CStaticApp.comPort.MAV.cs.rcoverridech1;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(2) != 0)
                            {
                                rc.chan2_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech2;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(3) != 0)
                            {
                                rc.chan3_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech3;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(4) != 0)
                            {
                                rc.chan4_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech4;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(5) != 0)
                            {
                                rc.chan5_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech5;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(6) != 0)
                            {
                                rc.chan6_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech6;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(7) != 0)
                            {
                                rc.chan7_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech7;
                            }
                            if (CStaticApp.joystick2.getJoystickAxis(8) != 0)
                            {
                                rc.chan8_raw = (ushort)CStaticApp.comPort.MAV.cs.rcoverridech8;
                            }
                        }

                        // Throttle check: it passes only once speed milliseconds have gone by
                        // since the last send.
                        if (lastjoystick.AddMilliseconds(speed) < DateTime.Now)
                        {
                            // With the port closed, the pass goes straight to the next loop
                            // iteration without sending.
                            if (!CStaticApp.comPort.BaseStream.IsOpen)
                                continue;
                            // A send happens only while fewer than 50 bytes are waiting in the
                            // output buffer. Otherwise lastjoystick is not updated, so the next
                            // pass tries again.
                            if (CStaticApp.comPort.BaseStream.BytesToWrite < 50)
                            {
                              
                                // The simulator path sends all eight override values whatever the
                                // axis tests found, unlike the MAVLink struct, which carries only
                                // the channels that passed.
                                if (isSimulator) {
                                    try {
                                        // Eight channels times 2 bytes gives 16 bytes. Channel n
                                        // is stored at offset 2*(n-1), so channel 5 occupies bytes
                                        // 8 and 9. BitConverter writes in the machine's byte
                                        // order, and each double or int override is truncated to a
                                        // ushort.
                                        byte[] sendbytes = new byte[16];
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech1), 0, sendbytes, 0, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech2), 0, sendbytes, 2, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech3), 0, sendbytes, 4, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech4), 0, sendbytes, 6, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech5), 0, sendbytes, 8, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech6), 0, sendbytes, 10, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech7), 0, sendbytes, 12, 2);
                                        Array.ConstrainedCopy(BitConverter.GetBytes((ushort)CStaticApp.comPort.MAV.cs.rcoverridech8), 0, sendbytes, 14, 2);
                                        SITLSEND.Send(sendbytes, sendbytes.Length);
                                    }
                                    catch { }
                                }
                                else {
                                    // The normal path sends the MAVLink override packet, addressed
                                    // to the sysid and compid of the current MAV.
                                    CStaticApp.comPort.sendPacket(rc);
                                }

                                // Both are updated only after a send attempt, so the throttle
                                // measures from the last attempted send.
                                count++;
                                lastjoystick = DateTime.Now;
                            }
                        }
                    }

                    // This 20 ms sleep sets how often the loop polls, and so how finely the 50 ms
                    // throttle can be met.
                    System.Threading.Thread.Sleep(20);
                }catch { }
            }
            // Reached only once joystickthreadrun has been cleared.
            joysendThreadExited = true;
        }

        /// <summary>
        /// Exits this application.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// The single object parameter matches the WaitCallback shape, so this can be queued on the
        /// thread pool. Any failure is swallowed, and the log line is written only after a
        /// successful read.
        /// </summary>
        void BGLoadAirports(object nothing)
        {
            try
            {
                // airports.csv is read from the application startup folder.
                Airports.ReadOurairports(System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "airports.csv");
                Airports.checkdups = true;
                log.Info("Loaded " + Airports.GetAirportCount + " airports");
            }
            catch { }
        }

        /// <summary>
        /// Same pattern as BGLoadAirports: the argument is ignored and every exception is
        /// discarded.
        /// </summary>
        void BGLoadPlaceMarkers(object nothing) {
            try {
                // load placemarker
                PlaceMarkerManager.ReadPlaceMarkerFromFile();
                log.Info("Loaded PlaceMarkers");
            } catch { }
        }

        /// <summary>
        /// Saves configurations to XML
        /// </summary>
        /// <param name="write">true = save to xml, false = read from xml</param>
        public void xmlconfig(Boolean write)
        {
            // A missing file forces the write branch even when a read was asked for, so the first
            // read creates the file from the current state.
            if (write || !File.Exists(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)
                                                    + Path.DirectorySeparatorChar + "CStaticApp.config.xml"))
            {
                try
                {
                    log.Info("Saving CStaticApp.config");
                    // Written as UTF-16 (Encoding.Unicode) into the executable's folder, replacing
                    // any existing file.
                    XmlTextWriter xmlwriter = new XmlTextWriter(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)
                                                                    + Path.DirectorySeparatorChar
                                                                    + "CStaticApp.config.xml", Encoding.Unicode);
                    xmlwriter.Formatting = Formatting.Indented;
                    xmlwriter.WriteStartDocument();

                    xmlwriter.WriteStartElement("Config");

                    // The map provider name, map centre and plane position are written first from
                    // the live map objects, not taken from config.
                    xmlwriter.WriteElementString("MapType", mapControl1.mapControlBase.MapProvider.Name);
                    xmlwriter.WriteElementString("MapPosition", mapControl1.mapControlBase.Position.Lat + "," + mapControl1.mapControlBase.Position.Lng);
                    xmlwriter.WriteElementString("PlanePosition", mapControl1.Mission.planeInfo.Position.Lat + "," + mapControl1.Mission.planeInfo.Position.Lng);

                    foreach (string key in CStaticApp.config.Keys)
                    {
                        // The per-key try means an exception on one entry, such as ToString on a
                        // null value, drops only that key and the rest are still written.
                        try
                        {
                            // MapPosition and MapType are matched exactly; the other names are
                            // matched by substring. So any key that merely contains guid, TCP_port
                            // or NUM_tracklength, for example, is left out as well.
                            if (key == "MapPosition" || key == "MapType" || key.Contains("guid") || key.Contains("PlanePosition") || key.Contains("TCP_port") || key.Contains("TCP_host") || key.Contains("advancedview") || key.Contains("menu_autohide") || key.Contains("NUM_tracklength"))
                            {
                                // dont save
                            }
                            else
                            {
                                // Keys that are empty or contain '/' are skipped because they
                                // cannot form a valid XML element name.
                                if (key == "" || key.Contains("/"))
                                    continue;

                                xmlwriter.WriteElementString(key, CStaticApp.config[key].ToString());
                            }
                        }
                        catch { }
                    }

                    xmlwriter.WriteEndElement();

                    xmlwriter.WriteEndDocument();
                    xmlwriter.Close();
                }
                catch (Exception e) { CustomMessageBox.DebugException = e; CustomMessageBox.Show(Properties.Resources.TextSaveConfErr); }
            }
            else
            {
                try
                {
                    // Reading goes through every node. Each named element other than those listed
                    // in the switch is stored in config under its own name.
                    using (XmlTextReader xmlreader = new XmlTextReader(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar + "CStaticApp.config.xml"))
                    {
                        // With no resolver, no external DTD or entity is fetched while parsing.
                        xmlreader.XmlResolver = null;
                        log.Info("Loading CStaticApp.config");
                        while (xmlreader.Read())
                        {
                            // Moves back from an attribute to its element, so Name always refers
                            // to the element.
                            xmlreader.MoveToElement();
                            try
                            {
                                switch (xmlreader.Name)
                                {
                                    // comport, baudrate and APMFirmware have their text read into
                                    // locals and are not stored in config.
                                    case "comport":
                                        string com  = xmlreader.ReadString();
                                        break;
                                    case "baudrate":
                                        string baud  = xmlreader.ReadString();
                                        break;
                                    // The XML declaration and the Config root carry no value and
                                    // are passed over.
                                    case "xml":
                                        break;
                                    case "Config":
                                        break;
                                    case "APMFirmware":
                                        string fw = xmlreader.ReadString();
                                        break;
                                    default:
                                        // Nodes such as whitespace have an empty Name and are
                                        // skipped.
                                        if (xmlreader.Name == "")
                                        { // line feeds
                                            break;
                                        }
                                        // Values are stored as strings. MapPosition and
                                        // PlanePosition come back in the "lat,lng" form they were
                                        // saved in, and consumers must parse them.
                                        CStaticApp.config[xmlreader.Name] = xmlreader.ReadString();
                                        break;
                                }
                            }
                            catch (Exception ee) { log.Error(ee); } // silent febug read error
                        }
                    }
                }
                catch (Exception e) { log.Error("Bad Config File", e); }
            }
        }

        /// <summary>
        /// load and save map correction offsets
        /// </summary>
        /// <param name="write"></param>
        public void xmlmapoffset(Boolean write)
        {
            // Same write-or-read rule as xmlconfig, applied to mapoffset.xml.
            if (write || !File.Exists(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar + "mapoffset.xml"))
            {
                try
                {
                    log.Info("Saving mapoffset.config");
                    // Uses ASCII encoding, so any non-ASCII character in a map type name or a
                    // number would be written as '?'.
                    XmlTextWriter xmlwriter = new XmlTextWriter(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar + "mapoffset.xml", Encoding.ASCII);
                    xmlwriter.Formatting = Formatting.Indented;
                    xmlwriter.WriteStartDocument();

                    xmlwriter.WriteStartElement("MapOffsetes");
                    // Goes through CStaticApp.cdapp rather than this, so the two agree only when
                    // cdapp is this instance.
                    foreach (string key in CStaticApp.cdapp.Map.mapOffset.Keys)
                    {
                        xmlwriter.WriteStartElement("mapoffset");
                        xmlwriter.WriteAttributeString("maptype", key);
                        // X is saved as bearing and Y as distance, using the current culture's
                        // number format. For example, Point(45, 12.5) becomes bearing="45"
                        // distance="12.5".
                        xmlwriter.WriteAttributeString("bearing", CStaticApp.cdapp.Map.mapOffset[key].X.ToString());
                        xmlwriter.WriteAttributeString("distance", CStaticApp.cdapp.Map.mapOffset[key].Y.ToString());
                        xmlwriter.WriteEndElement();
                    }
                    xmlwriter.WriteEndElement();
                    xmlwriter.WriteEndDocument();
                    xmlwriter.Close();
                }
                catch (Exception e) { CustomMessageBox.DebugException = e; CustomMessageBox.Show(Properties.Resources.TextSaveConfErr); }
            }
            else
            {
                try
                {
                    using (XmlTextReader xmlreader = new XmlTextReader(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar + "mapoffset.xml"))
                    {
                        xmlreader.XmlResolver = null;
                        log.Info("mapoffset.xml");

                        while (xmlreader.Read())
                        {
                            xmlreader.MoveToElement();
                            try
                            {
                                // Once the root element is found, the inner loop reads through to
                                // the end of the document, scanning for mapoffset elements.
                                if (xmlreader.Name == "MapOffsetes")
                                {
                                    while (xmlreader.Read())
                                    {
                                        if (xmlreader.Name == "mapoffset")
                                        {
                                            string maptype = xmlreader.GetAttribute("maptype");
                                            string bearing = xmlreader.GetAttribute("bearing");
                                            string distance = xmlreader.GetAttribute("distance");
                                            // An entry missing any of the three attributes is
                                            // skipped without notice.
                                            if (maptype != null && bearing != null && distance != null)
                                            {
                                                try
                                                {
                                                    // Each entry is applied through SetMapOffset under
                                                    // its map type. A parse failure prints a console
                                                    // message and the remaining entries are still read.
                                                    CStaticApp.cdapp.Map.SetMapOffset(maptype, new System.Windows.Point(double.Parse(bearing), double.Parse(distance)));
                                                }
                                                catch (Exception) { Console.WriteLine("mapoffset.xml:" + Properties.Resources.TextReadCorrDatFail); }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ee) { log.Error(ee); } // silent febug read error
                        }
                    }
                }
                catch (Exception e) { log.Error("Bad Config File", e); }
            }
        }
    }
}
