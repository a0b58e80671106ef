/*
 * Menu and toolbar commands for the ground station: they open dialogs and tool windows, change map
 * overlays and map correction, import and export KML, convert binary logs, and send mission
 * commands to the aircraft. Most commands that talk to the aircraft first check that
 * CStaticApp.comPort is open and that linkqualitygcs is not zero, then send an MAVLink data32
 * report or set the current mission item. updateQuickBtnState reads the same live state in
 * CStaticApp.comPort.MAV.cs (currentWPIndex, armed, modeNum, total_wps) to enable and relabel the
 * quick buttons on the map. Several methods map between map waypoint Ids and mission item indices
 * with a fixed offset of 3, so waypoint Id 1 is mission item 4. startLine and landLine hold the
 * start and landing point settings, and the matching user controls and map markers are refreshed
 * from them.
 */
using BSE.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using log4net;
using ModelsM;
using System;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UAV.Log;
using UAV.Properties;
using UAV.UAV_Class;
using UAV.UAV_Ctrl;
using UAV.Utilities;

namespace UAV
{
  public partial class CDynamicApp
    {
        #region Firmware Updater

        /// <summary>
        /// 更新RTK/PPK到最近的版本
        /// </summary>
        public void UpdatePPKRTKFirmware()
        {
            // CheckRTKVersion is set before ApplyThemeTo and ShowDialog, so the dialog is themed
            // and configured before it opens modally and blocks the caller until it closes.
            var dialog = new UpdatePPKRTKFirmwareDialog();
            dialog.CheckRTKVersion = true;
            dialog.ApplyThemeTo();
            dialog.ShowDialog();
        }

        #endregion Firmware Updater

        #region 地图

        /// <summary>
        /// 保存地图
        /// </summary>
        public void SaveMapControl()
        {
            Map.showSaveMapControl();
        }

        /// <summary>
        /// 校正
        /// </summary>
        public void SetMapCorrection()
        {
            // Without a connection, the user gets a prompt and no correction mode starts.
            if (!CStaticApp.IsConnected)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            // Correction mode starts only after the user confirms with OK; Cancel leaves the map
            // as it is.
            if (CustomMessageBox.Show(Properties.Resources.TextClickPlaneLoc, Properties.Resources.TextMapOffset, System.Windows.Forms.MessageBoxButtons.OKCancel) ==
                System.Windows.Forms.DialogResult.OK)
            {
                Map.showCorrectMapControl();
            }
        }

        /// <summary>
        /// 重置校正
        /// </summary>
        public void ResetCorrection()
        {
            Map.ResetMapCorrection();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void SearchLocation()
        {
            // The search window is modeless, so each call opens a new instance and the map can
            // still be used.
            WPFSearchLocationWindow searchLocationWindow = new WPFSearchLocationWindow();
            searchLocationWindow.Show();
        }

        #endregion 地图

        #region 窗体

        /// <summary>
        /// 发射下载
        /// </summary>
        public void PosDownload()
        {
            // The download window is modal, so this call returns only after it closes.
            WPFPosDownloadWindow posDownWin = new WPFPosDownloadWindow();
            posDownWin.ShowDialog();
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public void ShowDeviceState()
        {
            WPFAboutWindow aboutWin = new WPFAboutWindow();
            aboutWin.ShowDialog();
        }

        /// <summary>
        /// 飞行器子系统配置
        /// </summary>
        public void FlightControlSetting()
        {
            // The port check comes before the link check. A closed port gives the "connect first"
            // message, and an open port with no link quality gives the signal-lost message.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            // Any window already open is closed and replaced, so each call shows a fresh window
            // with the current parameters and never two at once.
            if (controlSettingWin != null)
            {
                controlSettingWin.Close();
            }
            controlSettingWin = null;
            controlSettingWin = new WPFFligtControlSettingWindow();
            controlSettingWin.Show();
        }

        /// <summary>
        /// 配置参数
        /// </summary>
        public void ParamsSetting()
        {
            // Same two guards as FlightControlSetting: the port must be open and linkqualitygcs
            // must be non-zero.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            // The old parameter window is closed and a new one created, so every call reloads the
            // window instead of bringing the stale one forward.
            if (paramSettingWin != null)
            {
                paramSettingWin.Close();
            }
            paramSettingWin = null;
            paramSettingWin = new WPFParamsSettingWindow();
            paramSettingWin.Show();
        }

        #endregion 窗体

        #region Kml Import/Export

        /// <summary>
        /// kml导入
        /// </summary>
        public void ImportKml()
        {
            // Import is handled by LoadDataFromKml, defined elsewhere in this partial class.
            LoadDataFromKml();
        }

        /// <summary>
        /// 导出为kml
        /// </summary>
        public void ExportKmlFile()
        {
            // ExportKml.ExportKmlFile is called only when the user confirms a file name; Cancel
            // writes nothing.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "kml file (*.kml)|*.kml";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ExportKml.ExportKmlFile(saveFileDialog.FileName);
            }
        }

        #endregion Kml Import/Export

        #region 三维显示

        /// <summary>
        /// 利用地形数据库
        /// </summary>
        public void UseTerrain()
        {
            // IsUseTerrain toggles. Each call either adds the terrain overlay and sets the flag,
            // or removes the overlay and clears the flag, then reloads the map so tiles are
            // redrawn with or without terrain.
            if (!IsUseTerrain)
            {
                IsUseTerrain = true;
                // The menu entry is told to show the opposite action from the state just entered:
                // false after terrain is turned on, true after it is turned off.
                cMenuWpf.SetShowUseTerrain(false);
                // The Contains check keeps the overlay from being added twice to
                // GMapProvider.StaticOverlays if the flag and the overlay list ever disagree.
                if (!GMapProvider.StaticOverlays.Contains(TerrainMapProvider.Instance))
                    GMapProvider.StaticOverlays.Add(TerrainMapProvider.Instance);
                TerrainMapProvider.Instance.projection = CStaticApp.cdapp.mapControl1.mapControlBase.MapProvider.Projection; //必须的，不然跟Gmap的图层对不上  
                Map.mapControlBase.ReloadMap();
            }
            else
            {
                IsUseTerrain = false;
                cMenuWpf.SetShowUseTerrain(true);
                // Removal is guarded the same way, so turning terrain off when the overlay is
                // already gone does not fail.
                if (GMapProvider.StaticOverlays.Contains(TerrainMapProvider.Instance))
                    GMapProvider.StaticOverlays.Remove(TerrainMapProvider.Instance);
                Map.mapControlBase.ReloadMap();
            }
        }

        /// <summary>
        /// 地形显示设置
        /// </summary>
        void TerrainSetting()
        {
            // The terrain settings dialog is modal. Its nullable bool result is true only when the
            // user confirms.
            WPFTerrainSettingWindow terrainWin = new WPFTerrainSettingWindow();
            var result = terrainWin.ShowDialog();
            if (result == true)
            {
                // The cached terrain tiles are dropped only after a confirmed change, so ReloadMap
                // draws the terrain again with the new settings instead of reusing old tiles.
                GMaps.Instance.TerrainMemoryCache.Clear();
                Map.mapControlBase.ReloadMap();
            }
        }

        #endregion 三维显示

        #region 测量

        /// <summary>
        /// 估算距离
        /// </summary>
        void MeasureDistance()
        {
            // The window is handed to the map's measure control before it is shown, so the control
            // can report distances into it from the first click.
            WPFMeasureDistanceWindow distanceWin = new WPFMeasureDistanceWindow();
            Map.measureControl.ShowMeasureControl(distanceWin);
            distanceWin.Show();
        }

        #endregion 测量

        #region Open in Google Earth

        /// <summary>
        /// Google earth windows 过程是Maximize 不要用Minimize
        /// </summary>
        public void ShowInGoogleEarth()
        {
            // GoogleEarthViewerRunner.Run decides the direction of the toggle: a stopped viewer is
            // started and a running one is stopped.
            if (!GoogleEarthViewerRunner.Run)
            {
                GoogleEarthViewerRunner.Start();
            }
            else
            {
                GoogleEarthViewerRunner.Stop();
            }
        }

        #endregion Open in Google Earth

        #region  System Operation

        /// <summary>
        /// 初始化开发人员模式
        /// </summary>
        void InitDeveloperForm()
        {
            // Each call replaces developerForm with a new instance.
            developerForm = new UAV.UAV_Ctrl.DeveloperForm();
        }

        /// <summary>
        /// 初始化ZedGraph
        /// </summary>
        void initZedGraphForm()
        {
            // Creates the chart, simulated pod imaging and gauge windows. The pod imaging window
            // takes the map control's Manager and MapProvider, so Map.mapControlBase must already
            // exist when this runs.
            zedGraphFrom = new ZedGraphForm();
            simulatedPodImagingForm = new WPFSimulatedPodImageWindow(Map.mapControlBase.Manager, Map.mapControlBase.MapProvider);
            guagesForm = new GuagesForm();
        }

        #endregion  System Operation

        #region Active LineGroup

        /// <summary>
        /// 激活LineGroup
        /// </summary>
        /// <param name="id"></param>
        public void setActiveLineGroup(int id)
        {
            // Only a positive id switches the side table to tab 3 and selects the waypoint on the
            // map. An id of 0 or below skips that and still updates the list and redraws the path.
            if (id > 0)
            {
                SetWPFTableIndex(3);
                mapControl1.setSelected(id);

                //如果相对航点对象的H点选择关系窗口正在显示，更新该窗口显示
                if (relCoordWpWin != null && relCoordWpWin.Visibility == Visibility.Visible)
                {
                    //当用户选择地图航线对象时，该窗口航点对象下拉框索引值为地图航线对象下标值
                    relCoordWpWin.cbb_waypointIndex.SelectedIndex = id - 1;
                }
            }
            // The list selection and path redraw run for every id, so the highlighted line group
            // and the drawn route always follow the last call.
            LineGroupListCtl.SetSelected(id);
            Map.Mission.redrawPath();
        }

        /// <summary>
        /// Centers the map on the waypoint with the given Id, shows waypoint markers and sets zoom
        /// 16. Ids of 0 or below, or Ids with no waypoint, leave the map unchanged.
        /// </summary>
        public void MapActiveLinePosition(int id)
        {
            if (id > 0)
            {
                // getWayPointById returns null for an unknown Id, so the null check keeps the
                // position, marker and zoom changes from running without a target.
                WpfMap.WayPoint wp = Map.getWayPointById(id);
                if (wp != null)
                {
                    mapControl1.mapControlBase.Position = wp.WayPointPosition;
                    mapControl1.setWayPointMarkerVisible(true);
                    mapControl1.Zoom=16;
                }
            }
        }
        #endregion Active LineGroup

        #region MissionControl

        /// <summary>
        /// 返航
        /// </summary>
        public void cmd_mission_Click(object sender, EventArgs e)
        {
            // A closed port returns silently with no message, unlike the menu commands. A lost
            // link shows the signal-lost message.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }

            // The command is encoded only in the type field. No data buffer is filled for this
            // report.
            MAVLink.mavlink_data32_t data32_t = new MAVLink.mavlink_data32_t();

            data32_t.type = 5;
            // send_data32_report returns a bool; the command shows no message either way.
            bool result = CStaticApp.comPort.send_data32_report(data32_t);
        }

        /// <summary>
        /// 返航并降落
        /// </summary>
        public void cmd_land_Click(object sender, EventArgs e)
        {
            // Same port and link guards as the other mission commands.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }
            // The landing command uses a different type and fills a 32-byte payload whose first
            // byte carries a flag.
            MAVLink.mavlink_data32_t data32_t = new MAVLink.mavlink_data32_t();
            data32_t.type = 6;
            data32_t.data = new byte[32];
            // data[0] is 0 while currentWPIndex is wp_landing or wp_landing_center, and 1 in every
            // other case. These are the same two indices for which updateQuickBtnState shows the
            // abort-landing label on the land button, so one button sends both variants.
            data32_t.data[0] = ((CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing ||
                                 CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing_center) ? (byte)0 : (byte)1);
            bool result = CStaticApp.comPort.send_data32_report(data32_t);
        }

        /// <summary>
        /// 起飞
        /// </summary>
        public void cmd_go_start_Click(object sender, EventArgs e)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }
            // Type 4 is sent with no payload.
            MAVLink.mavlink_data32_t data32_t = new MAVLink.mavlink_data32_t();
            data32_t.type = 4;
            bool result = CStaticApp.comPort.send_data32_report(data32_t);
        }

        /// <summary>
        /// 继续任务
        /// </summary>
        public void cmd_resume_mission_Click(object sender, EventArgs e)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }
            // Resume and hold-position (below) share type 9 and differ only in data[0]: 1 here, 0
            // for hold.
            MAVLink.mavlink_data32_t data32_t = new MAVLink.mavlink_data32_t();
            data32_t.type = 9;
            data32_t.data = new byte[32];
            data32_t.data[0] = 1;
            bool result = CStaticApp.comPort.send_data32_report(data32_t);
        }

        /// <summary>
        /// 在当前航点原地盘旋
        /// </summary>
        public void cmd_hold_position_Click(object sender, EventArgs e)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }

            // Same type 9 report as cmd_resume_mission_Click, with data[0] set to 0.
            MAVLink.mavlink_data32_t data32_t = new MAVLink.mavlink_data32_t();
            data32_t.type = 9;
            data32_t.data = new byte[32];
            data32_t.data[0] = 0;
            bool result = CStaticApp.comPort.send_data32_report(data32_t);
        }

        /// <summary>
        /// 飞往指定航点
        /// </summary>
        public void goToWayPoint(int i)
        {
            // A closed port returns with no message.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }

            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost);
                return;
            }

            try
            {
                // The waypoint number is shifted by 3 to get the mission item index. For example,
                // waypoint 2 becomes item 5. Any exception from setWPCurrent is turned into an
                // error box instead of being passed to the caller.
                CStaticApp.comPort.setWPCurrent((ushort)(i + 3));
            }
            catch (Exception)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdFailed, Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 飞往指定航点
        /// </summary>
        public void goToWayPoint()
        {
            // Unlike the overload with an index, this version tells the user to connect first when
            // the port is closed.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            // With no lines in LineList there is no waypoint to pick, so the dialog is never
            // opened.
            if (LineList.Count == 0)
            {
                CustomMessageBox.ShowError(Properties.Resources.TextNoMissionOperationCancelled);
                return;
            }

            // The dialog gets LineList.Count so it can limit the choice. DialogResult false means
            // the user cancelled, and nothing is sent.
            WPFGotoWPWindow gotoWPWin = new WPFGotoWPWindow(LineList.Count);
            gotoWPWin.ShowDialog();
            if (gotoWPWin.DialogResult == false)
            {
                return;
            }
            int wpNumber = gotoWPWin.WaypointNumber;
            // A second range check: a number larger than LineList.Count is rejected with an error
            // and not sent.
            if (LineList.Count < wpNumber)
            {
                CustomMessageBox.ShowError(Properties.Resources.TextGotoWaypointError);
                return;
            }
            try
            {
                // While currentWPIndex is 0 or 1 the command is refused with the
                // takeoff-not-completed error, so a jump is only sent once the aircraft has moved
                // past those items.
                if (
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 0 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 1)
                {
                    CustomMessageBox.ShowError(Properties.Resources.TextTakeoffNotCompletedOperationInvalid);
                    return;
                }
                // Waypoint number plus 3 gives the mission item. With wpNumber 3, setWPCurrent
                // receives 6.
                CStaticApp.comPort.setWPCurrent((ushort)(wpNumber + 3));
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdFailed, Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        #endregion MissionControl

        #region ValreLio Test

        /// <summary>
        /// 相对关系航点添加
        /// </summary>
        public void addWaypointByRelCoords()
        {
            // The relative-coordinates window is created once and then reused, so its field values
            // stay between calls. setActiveLineGroup also checks this field to keep the window's
            // waypoint selection in step with the map.
            if (relCoordWpWin == null)
            {
                relCoordWpWin = new WPFWaypointAddByRelCoordsWindow();
            }
            relCoordWpWin.Focus();
            relCoordWpWin.Show();
        }

        /// <summary>
        /// 显示坐标转换窗口
        /// </summary>
        public void CoordTrans()
        {
            // Created on first use and reused afterwards; each call only shows it.
            if (coordtransWin == null)
            {
                coordtransWin = new WPFCoordTransWindow();
            }
            coordtransWin.Show();
        }

        /// <summary>
        /// 显示计算器窗口
        /// </summary>
        public void Calculator()
        {
            // Same lazy single instance as CoordTrans.
            if (calculatorWin == null)
            {
                calculatorWin = new WPFCalculatorWindow();
            }
            calculatorWin.Show();
        }

        /// <summary>
        /// 打开或关闭飞行器发动机控制窗口.
        /// </summary>
        public void ICEControl()
        {
            // Created on first use. Later calls toggle it between Hide and Show, keeping the same
            // instance and its state.
            if (iceControlWin == null)
            {
                iceControlWin = new WPFICEControlWindow();
            }
            if (iceControlWin.Visibility == Visibility.Visible)
            {
                iceControlWin.Hide();
            }
            else
            {
                iceControlWin.Show();
            }
        }

        /// <summary>
        /// 吊舱控制
        /// </summary>
        public void PodControl()
        {
            // The pod control window needs a live link, so the guards run before the window is
            // created or toggled.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            // Like ICEControl, the window is created once and then toggled by Visibility.
            if (podControlWin == null)
            {
                podControlWin = new WPFPodControlWindow();
            }
            if (podControlWin.Visibility == Visibility.Visible)
            {
                podControlWin.Hide();
            }
            else
            {
                podControlWin.Show();
            }
        }

        /// <summary>
        /// 显示盘旋圈控制
        /// </summary>
        public void loitercontrol()
        {
            // Toggles the loiter-point panel on the map between Visible and Collapsed. Collapsed
            // also removes it from layout, so the map uses that space while it is hidden.
            if (mapControl1.grid_LoiterPointControl.Visibility == Visibility.Visible)
            {
                mapControl1.grid_LoiterPointControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                mapControl1.grid_LoiterPointControl.Visibility = Visibility.Visible;
            }
        }

        #endregion ValreLio Test

        #region Init Line

        /// <summary>
        /// 初始化起点
        /// </summary>
        void startlineInit(string lat, string lng, int alt, int commandID, int radius = 200, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1, int action = 0, int takeoffHeight = 30, int takeoffAngle = 30, int task = 0,int altcontrol =1)
        {
            // Every parameter is copied into startLine first, then the start point user control is
            // set up from the same values plus a reference to this object.
            startLine.lat = lat;
            startLine.lng = lng;
            startLine.hight = alt;
            startLine.hightType = hightType;
            startLine.radius = radius;
            startLine.direction = direction;
            startLine.altitude = altitude;
            startLine.commandID = commandID;
            startLine.autoNext = autoNext;
            startLine.action = action;
            startLine.takeoffHeight = takeoffHeight;
            startLine.takeoffAngle = takeoffAngle;
            startLine.altcontrol = altcontrol;
            startPointUserControlRef.init(startLine, alt, hightType, direction, altitude, radius, lat, lng, autoNext, action, takeoffHeight, takeoffAngle, altcontrol, this);
        }

        /// <summary>
        /// 初始化终点
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="alt"></param>
        /// <param name="commandID"></param>
        /// <param name="radius"></param>
        /// <param name="direction"></param>
        /// <param name="hightType"></param>
        /// <param name="altitude"></param>
        /// <param name="autoNext"></param>
        /// <param name="landway"></param>
        /// <param name="SectorRadius"></param>
        /// <param name="action"></param>
        void landlineInit(string lat, string lng, int alt, int commandID, int radius = 150, int direction = 1, int hightType = 0, int altitude = 2, int autoNext = 1, int landway = 0, int SectorRadius = 300, int landPointRadius = 150, int action = 0, double landingLoiterPointBearing = 0, int landingLoiterPointRadius = 150, int landingLoiterPointDistance = 400, int parachuteeHeight = 50, int landingLoiterPointHeight = 60, int landApprochSpeed = 18, int landinLoiterPointHeightType = 0, int parachuteeheightType = 0)
        {
            // Fields are copied into landLine before three consumers read it: the home point
            // control, changeLandLine, and the map's home marker through changeHomeInfo. All three
            // must see the updated object.
            landLine.lat = lat;
            landLine.lng = lng;
            landLine.hight = alt;
            landLine.hightType = hightType;
            landLine.radius = radius;
            landLine.direction = direction;
            landLine.altitude = altitude;
            landLine.commandID = commandID;
            landLine.autoNext = autoNext;
            landLine.action = action;
            // landPointRadius is stored separately from radius. With the defaults, both are 150.
            landLine.landpointRadius = landPointRadius;

            landLine.landingLoiterPointBearing = landingLoiterPointBearing;
            landLine.landingLoiterPointRadius = landingLoiterPointRadius;
            landLine.landingLoiterPointDistance = landingLoiterPointDistance;
            landLine.parachuteeHeight = parachuteeHeight;
            landLine.landingLoiterPointHeight = landingLoiterPointHeight;
            landLine.landApprochSpeed = landApprochSpeed;
            landLine.landingLoiterPointHeightType = landinLoiterPointHeightType;
            landLine.parachuteeheightType = parachuteeheightType;

            // Each of the three consumers receives the same landLine instance, so later edits
            // through changeHomePoint reach the object they hold.
            homePointUserControlRef.init(landLine);
            changeLandLine(landLine);
            Map.changeHomeInfo(landLine);
        }

        #endregion Init Line

        #region Bin to Pos

        /// <summary>
        /// Converts a chosen .bin log to a .log text file next to it. When pecentage is below 100,
        /// it also writes a second file with only the first part of the lines. For example,
        /// flight.bin gives flight.log and, with 50, flight-50.log.
        /// </summary>
        public void convertBinToPos(int pecentage = 100)
        {
            System.Windows.Forms.OpenFileDialog OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            OpenFileDialog.Filter = "Binary Log|*.bin;*.BIN";

            // The dialog result is not checked. Instead the File.Exists test below decides whether
            // to go on, so Cancel (an empty FileName) does nothing.
            OpenFileDialog.ShowDialog();

            if (System.IO.File.Exists(OpenFileDialog.FileName))
            {
                string sourceFile = OpenFileDialog.FileName;
                // The output path is the source directory plus the source name with its extension
                // replaced by .log.
                string logfile = Path.GetDirectoryName(OpenFileDialog.FileName) + Path.DirectorySeparatorChar +
                                          Path.GetFileNameWithoutExtension(OpenFileDialog.FileName) + ".log";

                // ConvertBin writes the full text log. The optional trimmed copy below is read
                // back from this file.
                BinaryLog.ConvertBin(sourceFile, logfile, true);

                if (pecentage < 100)
                {
                    // The trimmed file is created, or overwritten, with the percentage in its
                    // name, before the source log is read.
                    using (var file = File.Open(Path.GetDirectoryName(OpenFileDialog.FileName) + Path.DirectorySeparatorChar +
                                          Path.GetFileNameWithoutExtension(OpenFileDialog.FileName) + "-" + pecentage + ".log",
                        FileMode.Create))
                    {
                        FileStream fileStream = new FileStream((Path.GetDirectoryName(OpenFileDialog.FileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(OpenFileDialog.FileName) + ".log")
                        , FileMode.Open, FileAccess.Read);
                        StreamReader reader = new StreamReader(fileStream);

                        // First pass: count the lines of the full log so the cutoff can be worked
                        // out.
                        long countLine = 0;
                        while (reader.ReadLine() != null)
                        {
                            countLine = countLine + 1;
                        }
                        reader.Close();

                        //prepare to write

                        fileStream = new FileStream((Path.GetDirectoryName(OpenFileDialog.FileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(OpenFileDialog.FileName) + ".log")
                         , FileMode.Open, FileAccess.Read);
                        StreamReader copyReader = new StreamReader(fileStream);

                        // The cutoff is rounded down. For example, 1000 lines at 50 percent gives
                        // 500, and 7 lines at 50 percent gives 3.
                        long lastRow = (long)(countLine * pecentage * 0.01);
                        for (long k = 0; k < lastRow; k = k + 1)
                        {
                            // Each line is written back with CRLF endings and ASCII encoding,
                            // whatever line endings the source log used.
                            string temp = copyReader.ReadLine() + "\r\n";
                            byte[] data = System.Text.Encoding.ASCII.GetBytes(temp);
                            file.Write(data, 0, data.Length);
                        }

                        copyReader.Close();
                    }
                }
            }
        }

        #endregion Bin to Pos

        #region Global Update

        /// <summary>
        /// 更新快捷操作按钮状态
        /// </summary>
        public void updateQuickBtnState()
        {
            // The quick buttons follow live aircraft state while connected or while replaying a
            // log. Otherwise the last branch sets fixed disconnected defaults.
            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
            {
                #region 飞行器起飞后“起飞”快捷按钮可操作

                // The go-to-start button is disabled for mission items 0 to 3, while disarmed, or
                // in mode 20. It is enabled for every other state, such as item 5 while armed.
                if (CStaticApp.comPort.MAV.cs.currentWPIndex == 0 || //0 起飞
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 1 || //1 起飞
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 2 || //2 航路飞行
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 3 || // 3 吊舱动作
                    CStaticApp.comPort.MAV.cs.armed == false || //未上锁状态
                    CStaticApp.comPort.MAV.cs.modeNum == 20 //航线暂停
                    )
                {
                    Map.cmd_button3_gotoStartPoint.IsActive = false;
                }
                else
                {
                    Map.cmd_button3_gotoStartPoint.IsActive = true;
                }

                #endregion 飞行器起飞后“起飞”快捷按钮可操作

                #region 航线为空时“开始任务”快捷按钮不可操作

                // Four mission items or fewer means no user route, so start is disabled. It is
                // also disabled while disarmed or at items 0, 1, 3 or 4.
                if (CStaticApp.comPort.MAV.cs.total_wps <= 4 ||
                    CStaticApp.comPort.MAV.cs.armed == false || //未上锁
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 0 || // 起飞
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 1 || // 起飞
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 3 || //吊舱动作
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 4)
                {
                    Map.cmd_button2_start_restart_mission.IsActive = false;
                    Map.cmd_button2_start_restart_mission.UserText = Properties.Resources.TextStartMissin;
                }
                else if (CStaticApp.comPort.MAV.cs.currentWPIndex > 4 && CStaticApp.comPort.MAV.cs.currentWPIndex < CStaticApp.comPort.MAV.cs.total_wps)
                {
                    //switch to restart mission, if only palne is flying and it has passed takeoff point
                    Map.cmd_button2_start_restart_mission.IsActive = true;
                    Map.cmd_button2_start_restart_mission.UserText = Properties.Resources.TextRestartMission;
                }
                else
                {
                    Map.cmd_button2_start_restart_mission.IsActive = true;
                    Map.cmd_button2_start_restart_mission.UserText = Properties.Resources.TextStartMissin;
                }

                #endregion 航线为空时“开始任务”快捷按钮不可操作

                #region 飞行器接收到新航线时“航线继续”快捷按钮可操作

                // Loiter is blocked while disarmed, at items 0, 1 or 3, while already holding
                // position (wp_pos_hold), or in mode 20. Both branches use the same label; only
                // IsActive changes.
                if (CStaticApp.comPort.MAV.cs.armed == false ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 0 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 1 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 3 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_pos_hold ||
                    CStaticApp.comPort.MAV.cs.modeNum == 20 //航线暂停
                    )
                {
                    Map.cmd_button5_loiter_resumeMission.IsActive = false;
                    Map.cmd_button5_loiter_resumeMission.UserText = Properties.Resources.TextLoiterAtCurrentPoint;
                }
                else
                {
                    Map.cmd_button5_loiter_resumeMission.IsActive = true;
                    Map.cmd_button5_loiter_resumeMission.UserText = Properties.Resources.TextLoiterAtCurrentPoint;
                }

                #endregion 飞行器接收到新航线时“航线继续”快捷按钮可操作

                #region 飞行器未上锁或航线为空时“航线重试”快捷按钮不可操作

                // Resume needs armed, more than four items and resume_cmd_active. It stays
                // disabled at items 0, 1 and 3, at any index between 4 and total_wps - 1, and at
                // wp_continue_mission. So with total_wps 10 it can be enabled at index 2 or at an
                // index of 10 or more.
                if (CStaticApp.comPort.MAV.cs.armed == false ||
                    CStaticApp.comPort.MAV.cs.total_wps <= 4 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 0 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 1 ||
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 3 ||
                    (CStaticApp.comPort.MAV.cs.currentWPIndex > 3 && CStaticApp.comPort.MAV.cs.currentWPIndex < CStaticApp.comPort.MAV.cs.total_wps) ||
                    CStaticApp.comPort.MAV.cs.resume_cmd_active == false
                    || CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_continue_mission)
                {
                    Map.cmd_button1_resumeMission.IsActive = false;
                    Map.cmd_button1_resumeMission.UserText = Properties.Resources.TextResumeMission;
                }
                else
                {
                    Map.cmd_button1_resumeMission.IsActive = true;
                    Map.cmd_button1_resumeMission.UserText = Properties.Resources.TextResumeMission;
                }

                #endregion 飞行器未上锁或航线为空时“航线重试”快捷按钮不可操作

                #region 上锁解锁快捷按钮状态

                // The arm button is always active here. Its label, and for takeoffmode values
                // above 2 its IsActive, depend on armed, checklistdone and takeoffmode.
                if (CStaticApp.comPort.MAV.cs.armed == true)
                {
                    Map.cmd_button6_check_arm_disarm.IsActive = true;
                    Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextDisarmed;
                }
                else
                {
                    Map.cmd_button6_check_arm_disarm.IsActive = true;
                    if (CStaticApp.comPort.MAV.cs.checklistdone) //依据自检状态显示是否可一键起飞
                    {
                        // takeoffmode 0 or below asks for the landing point, 1 and 2 choose
                        // between two arm labels, and any other value disables the button with the
                        // error label.
                        if (CStaticApp.comPort.MAV.cs.takeoffmode <= 0) //未设置落点
                        {
                            Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextSetLandPoint;
                        }
                        else if (CStaticApp.comPort.MAV.cs.takeoffmode == 1) //落点确认，光电、雷达、区别降落
                        {
                            Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextArmed1;
                        }
                        else if (CStaticApp.comPort.MAV.cs.takeoffmode == 2) //落点确认通知光电、雷达、区别降落
                        {
                            Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextArmed2;
                        }
                        else
                        {
                            Map.cmd_button6_check_arm_disarm.IsActive = false;
                            Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextError;
                        }
                    }
                    else
                    {
                        //未进行自检，因此显示自检快捷按钮 
                        Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextCheck;
                    }
                }

                #endregion 上锁解锁快捷按钮状态

                #region 飞行器降落相关快捷按钮状态

                // Because this first branch catches every disarmed state, the branches below are
                // reached only while armed.
                if (CStaticApp.comPort.MAV.cs.armed == false ||//未上锁
                    CStaticApp.comPort.MAV.cs.currentWPIndex == 0
                    || CStaticApp.comPort.MAV.cs.currentWPIndex == 1
                    || CStaticApp.comPort.MAV.cs.modeNum == 20 //航线暂停
                    )
                {
                    Map.cmd_button7_land.IsActive = false;
                    Map.cmd_button7_land.UserText = Properties.Resources.TextReturnLand;
                }
                else if (CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing && CStaticApp.comPort.MAV.cs.armed == true && CStaticApp.comPort.MAV.cs.vertical_landing == true)
                { //飞行器已经接收到“返航并降落”指令，正在执行降落制动
                    Map.cmd_button7_land.IsActive = false;
                    Map.cmd_button7_land.UserText = Properties.Resources.TextAbortLanding;
                }
                else if (CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing_center //正在执行自动降落前的缓冲动作
                    || CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing) //正在执行自动降落
                {
                    if (CStaticApp.comPort.MAV.cs.armed == true)
                    {
                        Map.cmd_button7_land.IsActive = true;
                        Map.cmd_button7_land.UserText = Properties.Resources.TextAbortLanding;
                    }
                    else
                    {
                        Map.cmd_button7_land.IsActive = true;
                        Map.cmd_button7_land.UserText = Properties.Resources.TextReturnLand;
                    }
                }
                else
                {
                    Map.cmd_button7_land.IsActive = true;
                    Map.cmd_button7_land.UserText = Properties.Resources.TextReturnLand;
                }

                #endregion 飞行器降落相关快捷按钮状态
            }
            else
            {
                // Disconnected defaults: every mission button is inactive except arm/check, which
                // stays active with the check label so the self-check can still be started.
                Map.cmd_button2_start_restart_mission.IsActive = false;
                Map.cmd_button2_start_restart_mission.UserText = Properties.Resources.TextStartMissin;
                Map.cmd_button3_gotoStartPoint.IsActive = false;
                Map.cmd_button1_resumeMission.IsActive = false;
                Map.cmd_button1_resumeMission.UserText = Properties.Resources.TextResumeMission;
                Map.cmd_button5_loiter_resumeMission.IsActive = false;
                Map.cmd_button5_loiter_resumeMission.UserText = Properties.Resources.TextLoiterAtCurrentPoint;
                Map.cmd_button6_check_arm_disarm.IsActive = true;
                Map.cmd_button6_check_arm_disarm.UserText = Properties.Resources.TextCheck;
                Map.cmd_button7_land.IsActive = false;
                Map.cmd_button7_land.UserText = Properties.Resources.TextReturnLand;
            }
        }

        /// <summary>
        /// 更新航点Pass状态
        /// </summary>
        /// <param name="index"></param>
        public void updatePassState(int index)
        {
            // index is a mission item index, compared with waypoint Ids offset by 3. A waypoint
            // counts as passed when passIndex is greater than its Id + 3.
            int passIndex = index;
            // If the start point's next waypoint has a larger Id than index, passIndex jumps to
            // that Id + 3, so every waypoint before the chosen next one is shown as passed. For
            // example, with next Id 5 and index 2, passIndex is 8: Id 4 is passed (8 > 7) and Id 5
            // is not (8 > 8 is false).
            if(Map.Mission.startPointInfo.NextWPPosition!=null&& Map.Mission.startPointInfo.NextWPPosition.Id>index)
            {
                passIndex = Map.Mission.startPointInfo.NextWPPosition.Id + 3;
            }
            Map.Mission.wayPointList.ForEach(x =>
            {
                x.IsPass = passIndex > x.Id + 3 ? true : false;
            });
            // The path is redrawn after every flag is set, so passed and unpassed segments change
            // together.
            Map.Mission.redrawPath();
        }

        #endregion Global Update

        #region Remove All Data

        /// <summary>
        /// 清除所有航点
        /// </summary>
        public void RemoveAllWayPointinLineListAndWayPointList()
        {
            // The mask covers the map while points are removed one at a time.
            ShowMapMask(Properties.Resources.TextRemovingPoints);
            // Each pass removes the last map waypoint, then DelPoint updates the route table.
            // DoEvents lets the UI repaint between removals. The loop ends when wayPointList is
            // empty, and does nothing if it is already empty.
            while (Map.Mission.wayPointList.Count > 0)
            {
                Map.Mission.removeWayPointLast();
                //再更新航线表单
                DelPoint();
                System.Windows.Forms.Application.DoEvents();
            }
            HideMapMask();
        }

        /// <summary>
        /// 清除航线、航点
        /// </summary>
        public void RemoveAllWayPointAndLineGroupListCtl()
        {
            ShowMapMask(Properties.Resources.TextRemovingPoints);
            // The line count is taken once and the loop runs from the last index down to 0,
            // removing each line group entry and its map waypoint by id.
            int lineSize = CStaticApp.cdapp.LineList.Count;
            for (int i = lineSize - 1; i >= 0; i--)
            {
                DelLineGroupListCtlItem(CStaticApp.cdapp.LineList[i].id);
                Map.Mission.removeWayPoint(CStaticApp.cdapp.LineList[i].id);
                System.Windows.Forms.Application.DoEvents();
            }
            HideMapMask();
        }

        #endregion Remove All Data

        #region WPList

        /// <summary>
        /// 设置起始点下一个航点
        /// </summary>
        /// <param name="index"></param>
        public void setStartPointNextWP(int index)
        {
            // index is a mission item index; subtracting 3 gives the waypoint Id. If that Id is
            // already the start point's next waypoint, nothing changes and nothing is redrawn.
            if (Map.Mission.startPointInfo.NextWPPosition != null && Map.Mission.startPointInfo.NextWPId == index - 3)
            {
                return;
            }
            // The new target and the current next waypoint are both looked up before anything
            // changes, so the old one can be refreshed afterwards. For example, index 7 selects
            // waypoint Id 4.
            var nextWp = Map.getWayPointById(index - 3);
            var current = Map.getWayPointById(Map.Mission.startPointInfo.NextWPId);

            if (nextWp != null)
            {
                Map.Mission.startPointInfo.NextWPPosition = nextWp;
            }
            else if (Map.Mission.wayPointList.Count > 0)
            {
                Map.Mission.startPointInfo.NextWPPosition = Map.Mission.wayPointList[0];
            }
            
            // The previous next waypoint is passed to changeWayPoint so its drawing is updated
            // after it loses that role.
            if (current != null)
            {
                Map.Mission.changeWayPoint(current.Id);
            }
        }

        #endregion WPList

        #region LogBrowser

        /// <summary>
        /// 日志查看
        /// </summary>
        public void BUT_logbrowse_Click(object sender, EventArgs e)
        {
            // Each call opens a new, themed log browser window without blocking.
            System.Windows.Forms.Form form = new LogBrowse();
            form.ApplyThemeTo();
            form.Show();
        }

        #endregion LogBrowser

        #region MultiConnect

        /// <summary>
        /// 更新连接状态
        /// </summary>
        private void UpdateConnectState()
        {
            try
            {
                // The menu's connect state is copied from CStaticApp.IsConnected on every call,
                // connected or not.
                cMenuWpf.ConnectUAV = CStaticApp.IsConnected;
                //保存退出提前地图和DataGrid的操作，不然会报错
                if (!CStaticApp.IsConnected && !CStaticApp.comPort.logreadmode)
                {
                    // Attitude and status messages are reset only after a real disconnect. Log
                    // replay keeps its values.
                    ResetState();
                }
                SetPhotoCanvasVisible(true);
            }
            catch (Exception ex)
            {
                // Exceptions from the menu or map update are logged at Info level and not
                // rethrown, so callers carry on.
                log.Info(ex.Message);
            }
        }

        /// <summary>
        /// 管理画框是否显示
        /// </summary>
        /// <param name="visible">visible=true:显示画框,visible=false:隐藏画框</param>
        private void SetPhotoCanvasVisible(bool visible)
        {
            CStaticApp.cdapp.Map.Mission.SetPhotoCanvasVisible(visible);
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        private void ResetState()
        {
            // Roll, pitch and yaw are set to 0 so displays that read them show a level attitude
            // after a disconnect.
            CStaticApp.comPort.MAV.cs.roll = 0;
            CStaticApp.comPort.MAV.cs.pitch = 0;
            CStaticApp.comPort.MAV.cs.yaw = 0;
            WPF_StatusMessage.resetStateMessages();
        }

        #endregion MultiConnect

        #region ChangeStartandHome

        /// <summary>
        /// 更改起点经纬度信息
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        public void changeStartPoint(double lat, double lng, int radius)
        {
            // The user control is updated first, then startLine stores the coordinates as strings,
            // matching the string lat and lng that startlineInit writes.
            startPointUserControlRef.changeStartPoint(lat, lng, radius);
            startLine.lat = lat.ToString();
            startLine.lng = lng.ToString();
            startLine.radius = radius;
        }

        /// <summary>
        /// 更改终点经纬度信息
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        public void changeHomePoint(double lat, double lng, int radius)
        {
            // landLine is updated before the home control gets it, so the control reads the new
            // values.
            landLine.lat = lat.ToString();
            landLine.lng = lng.ToString();
            landLine.radius = radius;
            homePointUserControlRef.changeLandLine(landLine);
        }

        /// <summary>
        /// 改变起点绕飞方向
        /// </summary>
        /// <param name="direction"></param>
        public void reverseStartPointDirection(int direction)
        {
            // Only the start point control is told the new direction; startLine.direction is not
            // written here.
            startPointUserControlRef.reverseStartPointDirection(direction);
        }

        /// <summary>
        /// 改变降落点绕飞方向
        /// </summary>
        /// <param name="direction"></param>
        public void reverseLandPointDirection(int direction)
        {
            // Re-applies the current landLine through changeLandLine; the direction argument is
            // not read in this method.
            changeLandLine(landLine);
        }

        /// <summary>
        /// 改变航点绕飞方向
        /// </summary>
        /// <param name="direction"></param>
        public void reverseWayPoint(int id,int direction)
        {            
            // Passes the waypoint id and new direction to the line group list so the matching list
            // entry is updated.
            LineGroupListCtl.ChangeItemDirection(id,direction);
        }

        #endregion ChangeStartandHome
    }
}
