/*
 * Startup and helper routines for the main application object, split into a partial class. mainWin
 * registers this instance as the shared CStaticApp.cdapp, initialises the map, and then reads
 * CStaticApp.config to restore map, vehicle, flight-setting and toolbar state. Several startup
 * steps depend on earlier ones: the GUIDs must exist before Tracking reads one, and the log
 * directory is resolved before it is created. The remaining members are menu actions: camera
 * footprint geometry, a background update check, version packing and comparison against the flight
 * controller, launching the PPK tool, exporting logs, and rebuilding a mission from a recorded
 * .gcslog file.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using UAV;
using UAV.Controls;
using UAV.Log;
using UAV.Resources;
using UAV.UAV_Class;
using UAV.UAV_Ctrl;
using UAV.Utilities;
using UAVMessageBox;
using WpfMap;
using YLScsDrawing.Drawing3d;

namespace UAV
{
    /// <summary>
    /// 主函数类 禁止添加其它函数 
    ///    需要添加请新建一个类或使用StaticApp作为公共类
    /// </summary>
    public partial class CDynamicApp
    {
        /// <summary>
        /// Runs the whole startup sequence on the UI thread; bWinFrm is not read here. Most
        /// optional settings are parsed inside try blocks that swallow errors, so a bad value
        /// leaves the control at its default. A missing key usually means "hide" or "disabled".
        /// </summary>
        private void mainWin(bool bWinFrm = true)
        {
            // accessable object for user custom
            if (CStaticApp.cdapp == null)
            {
                // The first instance to run this becomes the globally reachable CStaticApp.cdapp;
                // a later call on another instance leaves the existing reference in place. Later
                // code in this method reaches controls through CStaticApp.cdapp, so this
                // assignment must come first.
                CStaticApp.cdapp = this;
            }

            //init of CDynamicApp
            CDynamicAppInit();

            //init map
            InitMapWPF();

            //Test
            TCPConsole.Write((byte)83);

            string appExePath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            // SRTM elevation data is expected in an "srtm" folder beside the executable, for
            // example <exe dir>\srtm.
            srtm.datadirectory = appExePath + Path.DirectorySeparatorChar + "srtm";

            CStaticApp.speechEngine = new Speech();


            Transitions.Transition ts = new Transitions.Transition(new Transitions.TransitionType_EaseInEaseOut(2000));

            // Sets the serial link speed on the shared MAVLink port before any connection is
            // opened.
            CStaticApp.comPort.BaseStream.BaudRate = 115200;
            // Pumps pending WinForms messages so the UI stays responsive during the long startup.
            System.Windows.Forms.Application.DoEvents();

            // These defaults are written before xmlconfig(false) runs, and the Tracking id below
            // is read only after it.
            CStaticApp.config["NUM_tracklength"] = "200";
            CStaticApp.config["guid"] = Guid.NewGuid().ToString();

            xmlconfig(false);
            xmlmapoffset(false);

            // At this point config["guid"] must hold a valid GUID string, or the Guid constructor
            // throws and startup stops here.
            UAV.Utilities.Tracking.cid = new Guid(CStaticApp.config["guid"].ToString());

            // Per-vehicle-type ids are created once and then kept, so an id that is already stored
            // survives restarts unchanged.
            if (!CStaticApp.config.ContainsKey("plane_guid"))
                CStaticApp.config["plane_guid"] = Guid.NewGuid().ToString();
            if (!CStaticApp.config.ContainsKey("copter_guid"))
                CStaticApp.config["copter_guid"] = Guid.NewGuid().ToString();
            if (!CStaticApp.config.ContainsKey("rover_guid"))
                CStaticApp.config["rover_guid"] = Guid.NewGuid().ToString();

            if (CStaticApp.getConfig("MapType") != "")
            {
                try
                {
                    // The provider is matched by exact name against the stored MapType. With no
                    // match (index -1), the map keeps its current provider, and any exception is
                    // ignored.
                    int index = MapProviders.List.FindIndex(delegate (GMapProvider x)
                    {
                        return x.Name == CStaticApp.getConfig("MapType");
                    });
                    if (index != -1)
                    {
                        mapControl1.mapControlBase.MapProvider = MapProviders.List[index];
                    }
                }
                catch { }
            }

            if (CStaticApp.getConfig("TiandituMapKey") != "")
            {
                try
                {
                    // The key is stored on the Tianditu base class only when at least one
                    // registered provider name begins with "Tianditu". It is a static field, so it
                    // applies to all such providers.
                    int index = MapProviders.List.FindIndex(delegate (GMapProvider x)
                    {
                        return x.Name.StartsWith("Tianditu");
                    });
                    if (index != -1)
                    {
                        GMap.NET.MapProviders.TiandituMapProviderBase.key = CStaticApp.getConfig("TiandituMapKey");
                    }
                }
                catch { }
            }

            if (CStaticApp.config.ContainsKey("MapPosition"))
            {
                try
                {
                    // The stored value has the form "lat,lng", for example "30.5,114.3" becomes
                    // PointLatLng(30.5, 114.3). Any other number of parts throws, and the empty
                    // catch keeps the current map centre.
                    string txtLatLng = CStaticApp.getConfig("MapPosition");
                    string[] LatLng = txtLatLng.Split(',');
                    if (LatLng.Count() != 2) throw (new Exception());
                    this.Map.mapControlBase.Position = new GMap.NET.PointLatLng(double.Parse(LatLng[0]), double.Parse(LatLng[1]));
                }
                catch
                {

                }
            }

            if (CStaticApp.config.ContainsKey("PlanePosition"))
            {
                try
                {
                    // Same "lat,lng" format as MapPosition. A malformed value leaves the aircraft
                    // marker where it was.
                    string txtLatLng = CStaticApp.getConfig("PlanePosition");
                    string[] LatLng = txtLatLng.Split(',');
                    if (LatLng.Count() != 2) throw (new Exception());
                    this.Map.Mission.planeInfo.Position = new GMap.NET.PointLatLng(double.Parse(LatLng[0]), double.Parse(LatLng[1]));

                }
                catch
                {

                }
            }

            if (CStaticApp.config.ContainsKey("survey_altitude"))
            {
                // This parse is outside any try block, so the stored value must be a valid float.
                float survey_altitude = float.Parse(CStaticApp.getConfig("survey_altitude"));
                surveyUI.survey_altitude = survey_altitude;
            }


            // A single try covers all seven settings. If one value fails to parse, every setting
            // after it in this block is skipped, while the earlier ones stay applied.
            try
            {
                //警告高度
                if (CStaticApp.config.ContainsKey("warning_altitude"))
                {
                    int alt = int.Parse(CStaticApp.getConfig("warning_altitude"));
                    FlightSetOthers.tb_warning_alt.Value = alt;
                }
                //一键返航高度
                if (CStaticApp.config.ContainsKey("rtl_altitude"))
                {
                    int alt = int.Parse(CStaticApp.getConfig("rtl_altitude"));
                    FlightSetOthers.tb_rtl_alt.Value = alt;
                }
                //电子围栏开关
                if (CStaticApp.config.ContainsKey("fence_enable"))
                {
                    bool enable = bool.Parse(CStaticApp.getConfig("fence_enable"));
                    FlightSetOthers.cb_geofence.IsChecked = enable;
                }
                //电子围栏半径
                if (CStaticApp.config.ContainsKey("fence_radius"))
                {
                    float radius = float.Parse(CStaticApp.getConfig("fence_radius"));
                    FlightSetOthers.tb_geofence_radius.Value = radius;
                }
                //虚线圆
                if (CStaticApp.config.ContainsKey("display_Dotted_Circle"))
                {
                    int enable = int.Parse(CStaticApp.getConfig("display_Dotted_Circle"));
                    // Integer flags: 0 means false and any other value means true, so "2" also
                    // enables the circle.
                    CStaticApp.cdapp.Map.Mission.DisplayDottedCircle = (enable == 0) ? false : true;
                }
                //航点序号
                if (CStaticApp.config.ContainsKey("display_waypoint_number"))
                {
                    int enable = int.Parse(CStaticApp.getConfig("display_waypoint_number"));
                    CStaticApp.cdapp.Map.Mission.DisplayWaypointNo = (enable == 0) ? false : true;
                }
                //切换界面时地图中心锁定
                if (CStaticApp.config.ContainsKey("tab_lock"))
                {
                    int enable = int.Parse(CStaticApp.getConfig("tab_lock"));
                    TabLock = (enable == 0) ? false : true;
                }

            }
            catch { }

            ChangeUnits();

            if (CStaticApp.config["enableadsb"] != null)
            {
                // Here config is indexed directly and tested against null, so a missing key leaves
                // EnableADSB unchanged. Any present value must parse as a bool.
                EnableADSB = bool.Parse(CStaticApp.config["enableadsb"].ToString());
            }
            if (CStaticApp.config["advancedview"] != null)
            {
                CStaticApp.Advanced = bool.Parse(CStaticApp.config["advancedview"].ToString());
            }
            else
            {
                // set config based on an existing install - not first time run
                if (CStaticApp.config.Count > 3)
                {
                    CStaticApp.config["advancedview"] = true.ToString();
                    CStaticApp.Advanced = true;
                }
                else
                {
                    CStaticApp.config["advancedview"] = false.ToString();
                }                    
            }
            if (CStaticApp.config["usecatapult"] != null)
            {
                try
                {
                    // An unparsable value is ignored and the checkbox keeps its state.
                    CStaticApp.cdapp.FlightSetOthers.cb_use_catapult.IsChecked = bool.Parse(CStaticApp.config["usecatapult"].ToString());
                }
                catch (Exception ex)
                {

                }
            }
            if (CStaticApp.config["min_waypoint_radius"] != null)
            {
                int min_waypoint_radius = int.Parse(CStaticApp.config["min_waypoint_radius"].ToString());
                // Only positive radii are applied. A value of 0 or below keeps the existing
                // MinWaypointRadius, and a non-integer throws out of mainWin.
                if (min_waypoint_radius > 0)
                {
                    FlightSetOthers.MinWaypointRadius = min_waypoint_radius;
                }
            }
            if (CStaticApp.config["en_params_setting"] != null)
            {
                // The comparison is exact and case-sensitive against lowercase "true", so "True"
                // disables parameter settings. The menu item and the flight-settings page are
                // always set together.
                bool enableParamsSetting = "true" == (string)CStaticApp.config["en_params_setting"];
                cMenuWpf.ParamsSettingVisible = enableParamsSetting;
                FlightSetOthers.EnableParamsSetting = enableParamsSetting;
            }
            else
            {
                cMenuWpf.ParamsSettingVisible = false;
                FlightSetOthers.EnableParamsSetting = false;
            }
            if (CStaticApp.config["sim_use_ice"] != null)
            {
                // Same lowercase "true" rule. A missing key turns the option off.
                bool SIM_use_ice = "true" == (string)CStaticApp.config["sim_use_ice"];
                FlightSetOthers.EnableSimUseICE = SIM_use_ice;
            }
            else
            {
                FlightSetOthers.EnableSimUseICE = false;
            }

            // Toolbar rows follow the same pattern from here on. A 45-pixel row shows a button and
            // a 0-pixel row collapses it, and the menu check state is set to match. A missing key
            // hides the button.
            if (CStaticApp.getConfig("show_undoredo_btn") != null)
            {
                bool show_undo_redo = "true" == CStaticApp.getConfig("show_undoredo_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowUndoRedo(show_undo_redo);
                if (show_undo_redo)
                {
                    CStaticApp.cdapp.Map.usercmd.undo_row.Height = new GridLength(45, GridUnitType.Pixel);
                    CStaticApp.cdapp.Map.usercmd.redo_row.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.undo_row.Height = new GridLength(0, GridUnitType.Pixel);
                    CStaticApp.cdapp.Map.usercmd.redo_row.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowUndoRedo(false);
                CStaticApp.cdapp.Map.usercmd.undo_row.Height = new GridLength(0, GridUnitType.Pixel);
                CStaticApp.cdapp.Map.usercmd.redo_row.Height = new GridLength(0, GridUnitType.Pixel);
            }

            if (CStaticApp.getConfig("show_Calculator_btn") != null)
            {
                bool show_calculator = "true" == CStaticApp.getConfig("show_Calculator_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowCalculator(show_calculator);
                if (show_calculator)
                {
                    CStaticApp.cdapp.Map.usercmd.row_calculator.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.row_calculator.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowCalculator(false);
                CStaticApp.cdapp.Map.usercmd.row_calculator.Height = new GridLength(0, GridUnitType.Pixel);
            }
            if (CStaticApp.getConfig("show_ice_btn") != null)
            {
                bool show_engine = "true" == CStaticApp.getConfig("show_ice_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowICE(show_engine);
                if (show_engine)
                {
                    CStaticApp.cdapp.Map.usercmd.row_engine.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.row_engine.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowICE(false);
                CStaticApp.cdapp.Map.usercmd.row_engine.Height = new GridLength(0, GridUnitType.Pixel);
            }

            if (CStaticApp.getConfig("show_pod_btn") != null)
            {
                bool show_pod = "true" == CStaticApp.getConfig("show_pod_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowPOD(show_pod);
                if (show_pod)
                {
                    CStaticApp.cdapp.Map.usercmd.row_pod.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.row_pod.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowPOD(false);
                CStaticApp.cdapp.Map.usercmd.row_pod.Height = new GridLength(0, GridUnitType.Pixel);
            }

            if (CStaticApp.getConfig("ShowTakeoffLandWaypointProperty") != null)
            {
                // The presence test and the value read use different keys, so showing the property
                // panel depends on "TakeoffLandWaypointProperty" holding lowercase "true".
                bool show = "true" == CStaticApp.getConfig("TakeoffLandWaypointProperty");
                CStaticApp.cdapp.cMenuWpf.SetShowTakeoffLandingProperty(show);
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowTakeoffLandingProperty(false);
            }

            if (CStaticApp.getConfig("show_CoordTrans_btn") != null)
            {
                bool show = "true" == CStaticApp.getConfig("show_CoordTrans_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowCoordTrans(show);
                if (show)
                {
                    CStaticApp.cdapp.Map.usercmd.row_coordTrans.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.row_coordTrans.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowCoordTrans(false);
                CStaticApp.cdapp.Map.usercmd.row_coordTrans.Height = new GridLength(0, GridUnitType.Pixel);
            }

            if (CStaticApp.getConfig("show_RelCoordsModify_btn") != null)
            {
                bool show_rel_coords_modify = "true" == CStaticApp.getConfig("show_RelCoordsModify_btn");
                CStaticApp.cdapp.cMenuWpf.SetShowRelCoordsModify(show_rel_coords_modify);
                if (show_rel_coords_modify)
                {
                    CStaticApp.cdapp.Map.usercmd.row_relCoordsModify.Height = new GridLength(45, GridUnitType.Pixel);
                }
                else
                {
                    CStaticApp.cdapp.Map.usercmd.row_relCoordsModify.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetShowRelCoordsModify(false);
                CStaticApp.cdapp.Map.usercmd.row_relCoordsModify.Height = new GridLength(0, GridUnitType.Pixel);
            }


            // The comparison is against capitalised "True", the form bool.ToString() writes,
            // unlike the lowercase checks above.
            CStaticApp.speechEnable = (CStaticApp.getConfig("speechenable") == "True");

            if (CStaticApp.config["logdirectory"] != null)
            {
                CStaticApp.LogDir = CStaticApp.config["logdirectory"].ToString();
            }

            try
            {
                // Each home coordinate is loaded independently, so a partly stored home keeps
                // default values for the missing parts.
                if (CStaticApp.config["TXT_homelat"] != null)
                {
                    CStaticApp.comPort.MAV.cs.HomeLocation.Lat = double.Parse(CStaticApp.config["TXT_homelat"].ToString());
                }
                if (CStaticApp.config["TXT_homelng"] != null)
                {
                    CStaticApp.comPort.MAV.cs.HomeLocation.Lng = double.Parse(CStaticApp.config["TXT_homelng"].ToString());
                }
                if (CStaticApp.config["TXT_homealt"] != null)
                {
                    CStaticApp.comPort.MAV.cs.HomeLocation.Alt = double.Parse(CStaticApp.config["TXT_homealt"].ToString());
                }

                // A latitude beyond ±90 or a longitude beyond ±180 resets the whole home location
                // to a fresh PointLatLngAlt rather than keeping the partial values.
                if (Math.Abs(CStaticApp.comPort.MAV.cs.HomeLocation.Lat) > 90 || Math.Abs(CStaticApp.comPort.MAV.cs.HomeLocation.Lng) > 180)
                {
                    CStaticApp.comPort.MAV.cs.HomeLocation = new PointLatLngAlt();
                }
            }
            catch { }


            // Creates the log folder (either the configured one or the CStaticApp default) so
            // later log writing and export find it.
            if (!Directory.Exists(CStaticApp.LogDir))
            {
                Directory.CreateDirectory(CStaticApp.LogDir);
            }

            // The registry check runs only when not on Mono.
            if (!CStaticApp.MONO)
            {
                //check .net framework
                Microsoft.Win32.RegistryKey installed_versions = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                // The last subkey name returned is taken as the version. Its first character is
                // dropped, and the rest is parsed with the invariant culture, so "v4.0" yields
                // 4.0.
                string[] version_names = installed_versions.GetSubKeyNames();
                //version names start with 'v', eg, 'v3.5' which needs to be trimmed off before conversion
                double framework_version = Convert.ToDouble(version_names[version_names.Length - 1].Remove(0, 1), CultureInfo.InvariantCulture);
                int SP = Convert.ToInt32(installed_versions.OpenSubKey(version_names[version_names.Length - 1]).GetValue("SP", 0));
                // Versions below 4 only produce a warning box and startup continues.
                if (framework_version < 4)
                {
                    CustomMessageBox.Show($"此应用程序要求 .NET Framework 4.0 或以上，当前为：", double.NaN, System.Windows.Forms.DialogResult.None);
                }
            }

            System.Windows.Forms.Application.DoEvents();
            // Registers the configured port in the shared port list as the final step of startup.
            CStaticApp.Comports.Add(CStaticApp.comPort);

        }

        /// <summary>
        /// The RTK port window is created lazily on first use and then reused, so repeated calls
        /// only make the same window visible again.
        /// </summary>
        private void ConnectRTK()
        {
            if (rtkwindow == null)
            {
                rtkwindow = new WPFSelectRTKComWindow();
            }
            rtkwindow.Visibility = Visibility.Visible;


        }


        /// <summary>
        /// Projects a camera footprint onto a plane at distance alt. The result holds five points:
        /// index 0 is the centre and 1–4 are the corners lt, rt, lb, rb. Angles are given in
        /// degrees. The sensor sizes and focal length must share a unit, because only their ratio
        /// is used.
        /// </summary>
        public Vector3d[] CalPhotoViewArea2(double yaw, double pitch, double roll, double alt, double focallen, double sensor_len_pitch, double sensor_len_roll)
        {
            Vector3d[] res = new Vector3d[5];

            yaw = yaw * Math.PI / 180;
            pitch = pitch * Math.PI / 180;
            roll = roll * Math.PI / 180;
            // The starting frame uses f as forward and u as up. Their cross product
            // (1,0,0)×(0,1,0) = (0,0,1), so with zero attitude the boresight r points straight
            // along Z.
            Vector3d f = new Vector3d(1, 0, 0);
            Vector3d u = new Vector3d(0, 1, 0);

            Quaternion q = new Quaternion();

            //偏航
            q.FromAxisAngle(new Vector3d(0, 0, 1), yaw);
            f = q.Rotate(f);
            u = q.Rotate(u);

            //俯仰
            q.FromAxisAngle(new Vector3d(u), pitch);
            f = q.Rotate(f);
            u = q.Rotate(u);

            //横滚
            q.FromAxisAngle(new Vector3d(f), roll);
            f = q.Rotate(f);
            u = q.Rotate(u);

            Vector3d r = Vector3d.CrossProduct(f, u);

            Vector3d fr = new Vector3d(f);
            Vector3d ur = new Vector3d(u);
            Vector3d rr = new Vector3d(r);
            fr.Normalise();
            ur.Normalise();
            rr.Normalise();
            // The factor sensor/focal/2 is the tangent of half the field of view. For example, a
            // 36 mm sensor side with a 35 mm lens gives 0.514, so each corner ray leans 0.514
            // units sideways per unit along the boresight.
            Vector3d pitch_s_d = fr * (sensor_len_pitch / focallen / 2);
            Vector3d roll_s_d = ur * (sensor_len_roll / focallen / 2);
            Vector3d lt = rr + pitch_s_d + roll_s_d;
            Vector3d rt = rr + pitch_s_d - roll_s_d;
            Vector3d lb = rr - pitch_s_d + roll_s_d;
            Vector3d rb = rr - pitch_s_d - roll_s_d;
            // Dividing a ray by its own Z and multiplying by alt scales it until its Z equals alt,
            // which is where it meets the plane. For example, the ray (0.5, 0.2, 1) with alt 100
            // gives (50, 20, 100). Rays with a Z near 0 give very large or non-finite coordinates.
            Vector3d lt_d = lt / lt.Z * alt;
            Vector3d rt_d = rt / rt.Z * alt;
            Vector3d lb_d = lb / lb.Z * alt;
            Vector3d rb_d = rb / rb.Z * alt;
            res[0] = rr / rr.Z * alt;
            res[1] = lt_d;
            res[2] = rt_d;
            res[3] = lb_d;
            res[4] = rb_d;
            return res;
        }

        /// <summary>
        /// The update check runs on a background STA thread so startup is not blocked. The thread
        /// waits 5 seconds first. The window is then marshalled onto winWPF's dispatcher and shown
        /// modally there. Any exception ends the thread silently.
        /// </summary>
        void CheckGCSUpdate()
        {
            Thread th = new Thread(() =>
            {
                try
                {
                    Thread.Sleep(5000);
                    bool bShowGcs = false;

                    bool bChecked = UpdateHelper.CheckForNewGcsVersion(out string version, out string downUrl, out string producttype);
                    // When update_gcs_enable is missing, the prompt is shown. When it is present,
                    // only lowercase "true" shows it.
                    if (CStaticApp.getConfig("update_gcs_enable") != null)
                    {
                        bShowGcs = "true" == CStaticApp.getConfig("update_gcs_enable");
                    }
                    else
                    {
                        bShowGcs = true;
                    }
                    if (bChecked && bShowGcs)
                    {
                        CStaticApp.cdapp.winWPF.Dispatcher.Invoke(new Action(() =>
                        {
                            WPFUpdateGcsWindow wPFUpdateGcs = new WPFUpdateGcsWindow(version, producttype);
                            wPFUpdateGcs.ShowDialog();
                        }));
                    }
                }
                catch (Exception ex)
                { }
            });
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.Start();
        }

        public void SetSelectedMap(string map)
        {
            cMenuWpf.SetSelectedMap(map);
        }
        public void SetSelectedDemServer(string index)
        {
            cMenuWpf.SetSelectedDemServer(index);
        }
        public void SetMainAssistant(string index)
        {
            cMenuWpf.SetMainAssistant(index);
        }
        /// <summary>
        /// 显示地图蒙版
        /// </summary>
        /// <param name="text"></param>
        public void ShowMapMask(string text)
        {
            usrMain.ShowMask(text);
        }
        /// <summary>
        /// 隐藏地图蒙版
        /// </summary>
        public void HideMapMask()
        {
            usrMain.HideMask();
        }
        /// <summary>
        /// 将UInt64类型的值转换为字符串类型，eg:
        /// 220676420395859970 --> 3.16.9.000002,转换规则：
        /// (220676420395859970 & 0xFF00000000000000) >> 56 = 3;
        /// (220676420395859970 & 0x00FF000000000000) >> 48 = 16;
        /// (220676420395859970 & 0x0000FFFF00000000) >> 32 = 9;
        /// (220676420395859970 & 0x00000000FFFFFFFF) = 000002
        /// </summary>
        public string ConvertVersionIntToString(UInt64 version)
        {
            // The packed layout uses 8 bits for the first field, 8 bits for the second, 16 bits
            // for the third and 32 bits for the last. The last field is zero-padded to at least
            // six digits, so 7 prints as "000007" and 1234567 stays "1234567".
            return (((version & 0xFF00000000000000) >> 56).ToString()
                   + "." + ((version & 0x00FF000000000000) >> 48).ToString()
                   + "." + ((version & 0x0000FFFF00000000) >> 32).ToString()
                   + "." + (version & 0x00000000FFFFFFFF).ToString("000000"));
        }
        /// <summary>
        /// 将字符串类型转换到UInt64，eg:
        /// 3.16.9.000002 -->220676420395859970，转换规则：
        /// 3 << 56 + 16 << 48 + 9 << 32 + 2 = 220676420395859970
        /// </summary>
        public UInt64 ConvertVersionStringToInt(string version)
        {
            // Empty parts are removed, so "3..16.9.2" still yields four fields. Any other field
            // count shows an error box and returns 0. A non-numeric field makes UInt64.Parse
            // throw.
            string[] strArr = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            ulong ver = 0;
            if (strArr.Length == 4)
            {
                ver = (UInt64.Parse(strArr[0]) << 56)
                        + (UInt64.Parse(strArr[1]) << 48)
                        + (UInt64.Parse(strArr[2]) << 32)
                        + UInt64.Parse(strArr[3]);
            }
            else
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextConvVerFail, double.NaN, System.Windows.Forms.DialogResult.None);
            }
            return ver;
        }
        /// <summary>
        /// 检查GCS和飞控的版本是否匹配
        /// 1：飞控版本较高；
        /// 0：版本匹配；
        /// -1：Gcs版本较高；
        /// </summary>
        public int CheckIsGcsAndFirmwareVersionMatch()
        {
            // The method throws, rather than returning a code, when there is no connection or when
            // the firmware reports 0.
            if (CStaticApp.IsConnected)
            {
                UInt64 firmware_version = CStaticApp.comPort.get_firmware_version_with_date();
                if (firmware_version != 0)
                {
                    UInt64 MatchFirmwareVersion = CStaticApp.cdapp.ConvertVersionStringToInt(CStaticApp.MatchFirmwareVersion);
                    // As a side effect, the readable firmware version is stored on the current
                    // state before the comparison.
                    CStaticApp.comPort.MAV.cs.firmware_version =  ConvertVersionIntToString(firmware_version);
                    // Only the top 16 bits (first and second fields) are compared. For example,
                    // firmware 3.16.9.000002 against a required 3.16.0.000000 returns 0, and
                    // 3.17.x returns 1. If CStaticApp.MatchFirmwareVersion fails to convert, it
                    // becomes 0, so any firmware with a nonzero upper part returns 1.
                    if ((firmware_version & 0xFFFF000000000000) > (MatchFirmwareVersion & 0xFFFF000000000000))
                    {
                        return 1;
                    }
                    else if ((firmware_version & 0xFFFF000000000000) < (MatchFirmwareVersion & 0xFFFF000000000000))
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    throw new Exception("Error on getting firmware version");
                }
            }
            else
            {
                throw new Exception(UAV.Properties.Resources.TextMatchVersionErr);
            }
        }

        private void PPKProcessing()
        {
            // If a process named ObveviaPPKProcessing is already running, nothing is started,
            // which keeps a single instance of the tool.
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName == "ObveviaPPKProcessing")
                {
                    return;
                }
            }
            // The tool must sit in the application base directory. If it is missing, a message is
            // shown instead.
            string processPath = AppDomain.CurrentDomain.BaseDirectory + "\\ObveviaPPKProcessing.exe";
            if (File.Exists(processPath))
            {
                Process process = new Process();
                process.StartInfo.FileName = processPath;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                process.Start();
            }
            else
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextNoPPKProcessingApplication, double.NaN, System.Windows.Forms.DialogResult.None);
            }
        }
        /// <summary>
        /// 导出上位机记录的飞行日志
        /// </summary>
        private void ExportGcsFlightLog()
        {
            string flightLogDir = CStaticApp.LogDir;
            // Export requires the log directory to exist and to contain at least one subdirectory.
            // Otherwise the same "no log" message is shown.
            if (!Directory.Exists(flightLogDir))
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextNoGcsFlightLog, double.NaN, System.Windows.Forms.DialogResult.None);
                return;
            }
            DirectoryInfo root = new DirectoryInfo(flightLogDir);
            DirectoryInfo[] dirArr = root.GetDirectories();
            if (dirArr.Length <= 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextNoGcsFlightLog, double.NaN, System.Windows.Forms.DialogResult.None);
                return;
            }
            WPFExportGcsFlightLog wPFExportGcsFlightLog = new WPFExportGcsFlightLog();
            if (wPFExportGcsFlightLog.ShowDialog() == true)
            {
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.Description = UAV.Properties.Resources.TextExportTo;
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var item in wPFExportGcsFlightLog.SelectedFiles)
                    {
                        if (File.Exists(item))
                        {
                            // Files are copied flat into the chosen folder by file name, and the
                            // true flag overwrites same-named files. Selected files that no longer
                            // exist are skipped without notice.
                            File.Copy(item, folderDialog.SelectedPath + Path.DirectorySeparatorChar + Path.GetFileName(item), true);
                        }
                    }
                    // The success message appears after the loop whether or not any file was
                    // actually copied.
                    CustomMessageBox.Show(UAV.Properties.Resources.TextGCSFlightLogSucceed, CStaticApp.ProductName, double.NaN, System.Windows.Forms.DialogResult.None);
                }
            }
        }

        /// <summary>
        /// 导出无人机内部记录的飞行日志
        /// </summary>
        public void ExportFmuFlightLog()
        {
            new WPFBinDownloadWindow().ShowDialog();
        }
   

        /// <summary>
        /// 小交互数据回放
        /// </summary>
        public void LogPlayBack()
        {
            this.Map.logreadctrl.LoadFile();
        }

        //飞机遥测回放展示
        public void LogPlayAnalysis()
        {
            new UAVLogForm().Show();
        }
        /// <summary>
        /// 飞控数据回放
        /// </summary>
        public void DataAnalysis()
        {
            // Each call toggles the graph window, so calling it twice hides the window again.
            if (!zedGraphFrom.Visible)
            {
                zedGraphFrom.Visible = true;
            }
            else
            {
                zedGraphFrom.Visible = false;
            }
        }
        /// <summary>
        /// 读取飞行日志中的航线
        /// </summary>
        public void ReadWaypointsFromLog()
        {
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();

            fd.Filter = "*.gcslog|*.gcslog";

            // Multiselect is false, so the loop below runs at most once for the chosen file.
            fd.FilterIndex = 2;
            fd.RestoreDirectory = true;
            fd.Multiselect = false;
            try
            {
                // Setting the start folder is wrapped in try so an unusable LogDir does not
                // prevent the dialog from opening.
                fd.InitialDirectory = CStaticApp.LogDir + Path.DirectorySeparatorChar;
            }
            catch { }
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (String file in fd.FileNames)
                {
                    getWaypointsFromLog(file);
                }
            }
        }
        /// <summary>
        /// 从日志获取航点
        /// </summary>
        /// <param name="file"></param>
        public void getWaypointsFromLog(String file)
        {
            // Parsing runs through the progress dialog's background operation. The file path
            // travels to the worker in doWorkArgs.Message and is read back there from e.Message.
            var frmProgressReporter = new ProgressReporterDialogue
            {
                Title = UAV.Properties.Resources.TextReadWaypointsFromLog,        //模态对话框提示
                StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
            };

            frmProgressReporter.UpdateProgressAndStatus(-1, UAV.Properties.Resources.TextReadWaypointsFromLog);
            //循环耗时的任务
            frmProgressReporter.DoWork += getWaypointsFromLogBg;
            frmProgressReporter.doWorkArgs.Message = file;      //定义了DoWorkEventArgs.Message，将值传给argument
            frmProgressReporter.RunBackgroundOperationAsync();
        }

        /// <summary>
        /// Replays a log through its own MAVLinkInterface in log-read mode, separate from the live
        /// CStaticApp.comPort. It collects every MISSION_ITEM by sequence number and the largest
        /// reported cmd_count. The mission is loaded only when the two agree.
        /// </summary>
        private void getWaypointsFromLogBg(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                Dictionary<int, Locationwp> fromlog = new Dictionary<int, Locationwp>();

                int wp_count = 0;

                String file = e.Message as string;

                MAVLinkInterface port = new MAVLinkInterface();

                try
                {
                    port.logplaybackfile = new BinaryReader(File.Open(file, FileMode.Open, FileAccess.Read, System.IO.FileShare.Read));
                }
                catch (Exception ex) { Console.WriteLine("getWaypointsFromLogBg:" + ex.ToString()); CustomMessageBox.Show(UAV.Properties.Resources.TextFailedOpenFlightLog, double.NaN, System.Windows.Forms.DialogResult.None); return; }

                port.logreadmode = true;

                port.MAV.packets.Initialize(); // inital model for bg loading

                // Progress is computed from the stream position before each packet is read. For
                // example, position 512 of 2048 bytes gives 25.
                while (port.logplaybackfile.BaseStream.Position < port.logplaybackfile.BaseStream.Length)
                {
                    int prog = (int)((float)port.logplaybackfile.BaseStream.Position / (float)port.logplaybackfile.BaseStream.Length * 100f);

                    byte[] packet = port.readPacket();

                    // On cancel, the reader is closed and cleared before acknowledging, so the
                    // file handle is released.
                    if (e.CancelRequested)
                    {
                        port.logreadmode = false;
                        port.logplaybackfile.Close();
                        port.logplaybackfile = null;
                        e.CancelAcknowledged = true;
                        return;
                    }

                    // Packets are read in MAVLink 1 framing: byte 5 is the message id and the
                    // payload starts at offset 6. The length test guarantees byte 5 exists.
                    if (packet.Length > 5)
                    {
                        if (packet[5] == (byte)global::MAVLink.MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT)
                        {
                            global::MAVLink.mavlink_nav_controller_output_t nav = global::MavlinkUtil.ByteArrayToStructure<global::MAVLink.mavlink_nav_controller_output_t>(packet, 6);

                            // Keeps the highest waypoint count seen anywhere in the log, not the
                            // most recent one.
                            if (nav.cmd_count >= wp_count)
                            {
                                wp_count = nav.cmd_count;
                            }
                        }
                        else if (packet[5] == (byte)global::MAVLink.MAVLINK_MSG_ID.MISSION_ITEM)
                        {
                            global::MAVLink.mavlink_mission_item_t wp = global::MavlinkUtil.ByteArrayToStructure<global::MAVLink.mavlink_mission_item_t>(packet, 6);

                            Utilities.Locationwp plla = new Utilities.Locationwp();
                            plla.options = wp.frame;
                            plla.id = (byte)wp.command;
                            plla.p1 = wp.param1;
                            plla.p2 = wp.param2;
                            plla.p3 = wp.param3;
                            plla.p4 = wp.param4;
                            plla.alt = wp.z;
                            plla.lat = wp.x;
                            plla.lng = wp.y;

                            // Keyed by seq, so a mission downloaded several times in one log keeps
                            // the last copy of each item, and duplicates do not inflate the count.
                            fromlog[wp.seq] = plla;
                        }
                    }

                    ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(prog, UAV.Properties.Resources.TextReadWaypointsFromLog);
                }
                port.logreadmode = false;
                port.logplaybackfile.Close();
                port.logplaybackfile = null;
                var newlist = fromlog.Values.ToList();
                // The mission is accepted only when the number of distinct sequence numbers equals
                // the highest count reported. A log containing neither message gives 0 == 0 and
                // loads an empty list.
                if (newlist.Count == wp_count)
                {
                    CStaticApp.cdapp.addWPsfromPlane(newlist, null, null, null);
                    Map.Mission.redrawPath();
                }
                else
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextInconsistentWaypoints, double.NaN, System.Windows.Forms.DialogResult.None);
                }
            }
            catch (Exception ex)
            {
                // Any other failure during parsing or loading ends in a generic error box, and no
                // partial mission is added.
                CustomMessageBox.Show(UAV.Properties.Resources.TextError, double.NaN, System.Windows.Forms.DialogResult.None);
            }
        }
    }
}
