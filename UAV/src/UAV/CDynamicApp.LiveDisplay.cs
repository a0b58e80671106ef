/*
 * Refreshes the ground station's live display from the telemetry state in
 * CStaticApp.comPort.MAV.cs, at most once every 40 ms. updateBindingSource runs the throttle and a
 * few cheap checks on the calling thread. It then posts one closure to the WPF dispatcher, which
 * walks fixed sections in order: plane marker and track, landing controls and safety settings,
 * warning box, the leg to the next waypoint, loiter and temporary points, photo footprints, pod
 * follow marker, simulated imaging, status text, waypoint prompts and the initial mission upload.
 * Much of the telemetry is handed over through isNew-style flags that this code reads and clears,
 * so each change is handled once. An exception inside the closure is logged and ends that refresh
 * early.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Controls;
using UAV.Comms;
using System.Collections.Concurrent;
using WpfMap;
using YLScsDrawing.Drawing3d;
using System.Windows;
using System.Linq;
using log4net;
using GMap.NET;
using System.Speech.Synthesis;
using UAV.UAV_Ctrl;
using Transitions;

namespace UAV {
    public partial class CDynamicApp {

        /// <summary>
        /// 空速，单位：m/s
        /// </summary>
        public float Criuse_Speed_m_s {
            // Plain pass-through to _criuse_speed_m_s: reads and writes do no range check or
            // conversion, so zero, negative or NaN values are stored exactly as given.
            get {
                return _criuse_speed_m_s; 
            }
            set{
                _criuse_speed_m_s = value;
            }
        }

        /// <summary>
        /// Called repeatedly; each call either returns at once or performs one refresh. Because
        /// BeginInvoke does not wait, the parts outside the closure (developer form, engine panel,
        /// home sync) run on the caller's thread before the queued map work runs on winWPF's
        /// dispatcher.
        /// </summary>
        private void updateBindingSource()
        {
            // Throttle: a refresh runs only when more than 40 ms have passed since the last one,
            // so a caller arriving every 10 ms gets roughly one refresh in four. lastscreenupdate
            // is reset before any work, so a slow or failing refresh still delays the next one by
            // the full interval.
            if (lastscreenupdate.AddMilliseconds(40) < DateTime.Now)
            {
                lastscreenupdate = DateTime.Now;

                // Refreshed on the calling thread, outside the dispatcher closure, and only while
                // the form is visible.
                if (developerForm.Visible) {
                    developerForm.UpdateBindingSource();
                }

                // The engine panel window may not exist, so it is null-checked; only a visible
                // panel is refreshed.
                if (iceControlWin != null && iceControlWin.Visibility == System.Windows.Visibility.Visible)
                {
                    iceControlWin.updateDataView(); //内燃机面板
                }

                //同步地图类参考点
                if (Map.Mission.homeInfo.Position.Lat != CStaticApp.comPort.MAV.cs.HomeLocation.Lat || Map.Mission.homeInfo.Position.Lng != CStaticApp.comPort.MAV.cs.HomeLocation.Lng)
                {
                    // The map's home point wins: whenever its latitude or longitude differs from
                    // the telemetry home, the telemetry home is replaced by the map position while
                    // the telemetry altitude is kept. For example, moving the map home while
                    // telemetry altitude is 50 gives a home at the new spot with altitude 50.
                    CStaticApp.comPort.MAV.cs.HomeLocation = new UAV.Utilities.PointLatLngAlt(Map.Mission.homeInfo.Position, CStaticApp.comPort.MAV.cs.HomeLocation.Alt);
                }

                // Queues the closure and returns immediately; the empty argument array matches the
                // parameterless Action. All map and WPF control updates below happen inside it.
                winWPF.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        try
                        {
                            DateTime d = DateTime.Now;

                            // Raised on entry and lowered as the last step of the try; the catch
                            // path does not lower it.
                            updatebindingcount++;
                            // The flight-data panel refreshes on every pass, even with no link.
                            WPF_FlightData.updateDataView();

                            #region 标记系统状态
                            // A live link or log replay drives the plane marker; otherwise it
                            // keeps its last values.
                            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
                            {
                                //更新飞机信息
                                mapControl1.Mission.planeInfo.Position = new GMap.NET.PointLatLng(CStaticApp.comPort.MAV.cs.lat, CStaticApp.comPort.MAV.cs.lng);
                                // Yaw is used directly as the marker heading.
                                mapControl1.Mission.planeInfo.Direction = CStaticApp.comPort.MAV.cs.yaw;

                                //风信息
                                if (CStaticApp.comPort.MAV.cs.wind_vel >= 1f && CStaticApp.comPort.MAV.cs.SystemStatus.is_flying)
                                {
                                    // Wind is shown only while flying and for a wind_vel of at
                                    // least 1; for example, 0.8 hides it even in flight, and the
                                    // last direction and speed are simply not updated.
                                    mapControl1.Mission.planeInfo.Pm.show_wind(true);
                                    mapControl1.Mission.planeInfo.Wind_direction = CStaticApp.comPort.MAV.cs.wind_dir;
                                    mapControl1.Mission.planeInfo.Wind_vel = CStaticApp.comPort.MAV.cs.wind_vel;
                                }
                                else
                                {
                                    mapControl1.Mission.planeInfo.Pm.show_wind(false);
                                }

                                // The error mark combines sensor-health and system-status errors;
                                // either one sets it.
                                mapControl1.Mission.planeInfo.Pm.InPlaneState = inPlaneState();
                                mapControl1.Mission.planeInfo.Pm.InErrorState = CStaticApp.comPort.MAV.cs.SensorsHealth.Error || CStaticApp.comPort.MAV.cs.SystemStatus.Error;

                                //航迹
                                if (CStaticApp.comPort.MAV.cs.lat != 0 || CStaticApp.comPort.MAV.cs.lng != 0)
                                {
                                    // A position of exactly 0,0 is treated as no position and left
                                    // out of the track. Any other position is appended on every
                                    // pass, so the track grows by one point per refresh.
                                    mapControl1.Mission.track.addWP(new GMap.NET.PointLatLng(CStaticApp.comPort.MAV.cs.lat, CStaticApp.comPort.MAV.cs.lng));
                                }
                            }
                            #endregion

                            #region 起飞航线后视设置
                            // This section needs a live link; log replay does not enter it, and a
                            // lost link clears SentSettings in the else branch.
                            if (CStaticApp.IsConnected)
                            {
                                //设置下滑减速航准标记
                                if (CStaticApp.comPort.MAV.cs.modeNum == (int)KnownPlaneMode.qland || CStaticApp.comPort.MAV.cs.vertical_landing)
                                {
                                    // The descent-rate control is shown in qland mode or whenever
                                    // vertical_landing is set, and collapsed otherwise.
                                    mapControl1.QLANDDescendRateControlView(Visibility.Visible);
                                    
                                }
                                else
                                {
                                    mapControl1.QLANDDescendRateControlView(Visibility.Collapsed);
                                }
                                //同步安全设置参数
                                if (CStaticApp.comPort.MAV.cs.isNewSafeFlag)
                                {
                                    // Cleared first so each new set of safety values is applied
                                    // once. When SentSettings is false the update is consumed
                                    // without touching the controls.
                                    CStaticApp.comPort.MAV.cs.isNewSafeFlag = false;
                                    if (FlightSetOthers.SentSettings)
                                    {
                                        // Focus is moved to the map when one of the three
                                        // checkboxes holds it, before their IsChecked values are
                                        // overwritten from telemetry.
                                        if (FlightSetOthers.GetCheckboxEnSafeLinkDown.IsFocused ||
                                            FlightSetOthers.GetCheckboxEnWindHight.IsFocused ||
                                            FlightSetOthers.GetCheckboxEnFence.IsFocused)
                                        {
                                            Map.Focus();
                                        }
                                        // safeFlag is read as a bit field: 0x01 drives the
                                        // link-down checkbox, 0x02 the wind-height one and 0x04
                                        // the fence one. For example, safeFlag 5 (0x01|0x04)
                                        // checks link-down and fence and clears wind-height.
                                        FlightSetOthers.GetCheckboxEnSafeLinkDown.IsChecked = (CStaticApp.comPort.MAV.cs.safeFlag & 0x01) == 0x01;
                                        FlightSetOthers.GetCheckboxEnWindHight.IsChecked = (CStaticApp.comPort.MAV.cs.safeFlag & 0x02) == 0x02;
                                        FlightSetOthers.GetCheckboxEnFence.IsChecked = (CStaticApp.comPort.MAV.cs.safeFlag & 0x04) == 0x04;
                                        FlightSetOthers.GetResumeCount.Value = CStaticApp.comPort.MAV.cs.missionresunecount;
                                        FlightSetOthers.GetFenceRadius.Value = CStaticApp.comPort.MAV.cs.fenceb_radius;
                                        // rtl_alt_cm is divided by 100 before display, e.g. 15000
                                        // gives 150.
                                        FlightSetOthers.GetRtlAlt.Value = CStaticApp.comPort.MAV.cs.rtl_alt_cm / 100;
                                    }
                                }

                            }
                            else
                            {
                                // Losing the link resets SentSettings, so safety values that
                                // arrive later are not copied into the controls until it is set
                                // again.
                                FlightSetOthers.SentSettings = false;
                            }
                            #endregion

                            #region 显示系统消息
                            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
                            {
                                // Null and empty both count as no warning. A non-empty warning is
                                // shown on every refresh while it stays set, and the else path
                                // turns null into an empty string.
                                if (CStaticApp.comPort.MAV.cs.warningMessage != "" && CStaticApp.comPort.MAV.cs.warningMessage != null)
                                {
                                    mapControl1.ShowMessageBox(CStaticApp.comPort.MAV.cs.warningMessage);
                                }
                                else
                                {
                                    mapControl1.CloseMessageBox();
                                    CStaticApp.comPort.MAV.cs.warningMessage = "";
                                }
                            }
                            else
                            {
                                // With neither a live link nor replay, the box is closed and any
                                // pending warning is discarded.
                                mapControl1.CloseMessageBox();
                                CStaticApp.comPort.MAV.cs.warningMessage = "";
                            }
                            #endregion

                            #region 标记飞机显示状态
                            // The marker is hidden when there is no link or the GPS status is
                            // below 3, unless a playback file is loaded, which always shows it.
                            // For example, connected with gpsstatus 2 and no playback hides it;
                            // the same with a playback file shows it.
                            if ((!CStaticApp.IsConnected || (CStaticApp.IsConnected && CStaticApp.comPort.MAV.cs.gpsstatus < 3)) && CStaticApp.comPort.logplaybackfile == null)
                            {
                                mapControl1.Mission.planeInfo.MarkerVisible = false;
                            }
                            else
                            {
                                mapControl1.Mission.planeInfo.MarkerVisible = true;
                            }
                            #endregion

                            #region 绘制航线
                            // Chooses what the next-waypoint leg points at. Branches that fill
                            // NextWPPosition first then call reDrawPath(false); branches that
                            // leave it unchanged call reDrawPath(true). Offline, the leg targets
                            // the mission start point.
                            if (!CStaticApp.IsConnected && !CStaticApp.comPort.logreadmode) {

                                mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = Map.Mission.startPointInfo.Position;
                                mapControl1.Mission.planeInfo.NextWPPosition.Direction = Map.Mission.startPointInfo.Direction;
                                mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = Map.Mission.startPointInfo.Radius;
                                // WayPointType 1 is used for every target that is not a mission
                                // waypoint; mission waypoints copy their own type.
                                mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = 1;
                                mapControl1.Mission.planeInfo.reDrawPath(false);
                            }
                            else if (CStaticApp.comPort.MAV.cs.modeNum != (int)KnownPlaneMode.auto_mode)
                            {
                                // Outside auto mode NextWPPosition is not updated.
                                mapControl1.Mission.planeInfo.reDrawPath(true);
                            }
                            else if (CStaticApp.comPort.MAV.cs.nextWP >= 0)
                            {

                                // The home, takeoff and takeoff-direction numbers all map to the
                                // mission start point.
                                if (CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_home
                                    || CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_takeoff
                                    || CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_takeoff_direction)
                                {
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = Map.Mission.startPointInfo.Position;
                                    mapControl1.Mission.planeInfo.NextWPPosition.Direction = Map.Mission.startPointInfo.Direction;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = Map.Mission.startPointInfo.Radius;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = 1;
                                    mapControl1.Mission.planeInfo.reDrawPath(false);
                                }
                                else if (CStaticApp.comPort.MAV.cs.nextWP >= 4 && CStaticApp.comPort.MAV.cs.nextWP <= LineList.Count + 3)
                                {
                                    //切换之前的航线时，目前固件已经更换到新的无人机模块重新定义的航点编号，与上位机不一致冲突，故作处理
                                    int wp_id = CStaticApp.comPort.MAV.cs.nextWP - 3;
                                    
                                    // Vehicle numbers from 4 up to LineList.Count + 3 are shifted
                                    // down by 3 to map waypoint ids. For example, with 10 entries
                                    // in LineList, nextWP 4..13 covers ids 1..10, and nextWP 5
                                    // selects id 2. If getWayPointById returned null, the property
                                    // reads below would throw into the outer catch and skip the
                                    // rest of this refresh.
                                    WpfMap.WayPoint wp = mapControl1.getWayPointById(wp_id);
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = wp.WayPointPosition;
                                    mapControl1.Mission.planeInfo.NextWPPosition.Direction = wp.Direction;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = wp.WayPointRadius;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = wp.WayPointType;
                                    mapControl1.Mission.planeInfo.reDrawPath(false);
                                }
                                else if (CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_landing_center) {
                                    // The landing-centre number targets the home landing loiter
                                    // point, using its position and radius but the home direction.
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = Map.Mission.homeInfo.LandingLoiterPointPosition;
                                    mapControl1.Mission.planeInfo.NextWPPosition.Direction = Map.Mission.homeInfo.Direction;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = Map.Mission.homeInfo.LandingLoiterPointRadius;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = 1;
                                    mapControl1.Mission.planeInfo.reDrawPath(false);
                                }
                                else if (CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_pos_hold) //盘旋点
                                {
                                    // The position-hold number targets the map's loiter point,
                                    // which the loiter section below keeps in step with telemetry.
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = Map.Mission.loiterPointInfo.Position;
                                    mapControl1.Mission.planeInfo.NextWPPosition.Direction = Map.Mission.loiterPointInfo.Direction;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = Map.Mission.loiterPointInfo.Radius;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = 1;
                                    mapControl1.Mission.planeInfo.reDrawPath(false);
                                }
                                else if (CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_continue_mission || CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_mission_pos) //中断任务航点 & 切换新航线航点
                                {
                                    // Both numbers share the temporary point, which the loiter
                                    // section below fills from telemetry when resume_mission_flag
                                    // or replace_flag is set.
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointPosition = Map.Mission.temporaryPointInfo.Position;
                                    mapControl1.Mission.planeInfo.NextWPPosition.Direction = Map.Mission.temporaryPointInfo.Direction;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointRadius = Map.Mission.temporaryPointInfo.Radius;
                                    mapControl1.Mission.planeInfo.NextWPPosition.WayPointType = 1;
                                    mapControl1.Mission.planeInfo.reDrawPath(false);
                                }
                                else
                                {
                                    // Any other non-negative number not matched above, including
                                    // values beyond LineList.Count + 3, falls back to
                                    // reDrawPath(true).
                                    mapControl1.Mission.planeInfo.reDrawPath(true);
                                }
                            }
                            else
                            {
                                // A negative nextWP also falls back to reDrawPath(true).
                                mapControl1.Mission.planeInfo.reDrawPath(true);
                            }
                            #endregion

                            #region 飞机盘旋点
                            // Checks BaseStream.IsOpen rather than IsConnected, so an open port
                            // alone is enough. Both point markers are removed whenever loitering
                            // stops, or when the port is closed and no log is being read.
                            if (CStaticApp.comPort.BaseStream.IsOpen || CStaticApp.comPort.logreadmode)
                            {
                                if (CStaticApp.comPort.MAV.cs.isloiter)
                                {
                                    //盘旋点绘制
                                    if (CStaticApp.comPort.MAV.cs.isNewloiterPoint)
                                    {
                                        // isNewloiterPoint is consumed here. The position and the
                                        // other loiter fields have their own flags, so each part
                                        // is refreshed only when its own flag is set.
                                        CStaticApp.comPort.MAV.cs.isNewloiterPoint = false;
                                        if (CStaticApp.comPort.MAV.cs.hold_position_flag)
                                        {
                                            if (CStaticApp.comPort.MAV.cs.isNewloiterPointLatLng)
                                            {
                                                CStaticApp.comPort.MAV.cs.isNewloiterPointLatLng = false;
                                                // loiter_point is divided by 1e7 to give map
                                                // coordinates, e.g. 301234567 becomes 30.1234567. If
                                                // loiter_point held no value, .Value would throw
                                                // into the outer catch.
                                                mapControl1.Mission.loiterPointInfo.Position =
                                                    new GMap.NET.PointLatLng(
                                                        CStaticApp.comPort.MAV.cs.loiter_point.Value.Lat / 1e7,
                                                        CStaticApp.comPort.MAV.cs.loiter_point.Value.Lng / 1e7
                                                        );
                                                // The side panel receives the same converted
                                                // coordinates as the map point.
                                                loiterPointUserControlRef.changeLoiterPointLatLng(
                                                    mapControl1.Mission.loiterPointInfo.Position.Lat, 
                                                    mapControl1.Mission.loiterPointInfo.Position.Lng );
                                            }
                                            if (CStaticApp.comPort.MAV.cs.isNewloiterPointOther)
                                            {
                                                CStaticApp.comPort.MAV.cs.isNewloiterPointOther = false;
                                                // Radius, direction, altitude and both altitude
                                                // modes are copied, then the panel is re-initialised
                                                // from the updated LoiterPointLine.
                                                mapControl1.Mission.loiterPointInfo.Radius = CStaticApp.comPort.MAV.cs.loiter_point_radius;
                                                mapControl1.Mission.loiterPointInfo.Direction = CStaticApp.comPort.MAV.cs.loiter_point_direction;
                                                mapControl1.Mission.loiterPointInfo.Alt = CStaticApp.comPort.MAV.cs.loiter_point_alt;
                                                mapControl1.Mission.loiterPointInfo.AltType = CStaticApp.comPort.MAV.cs.loiter_point_relative_alt;
                                                mapControl1.Mission.loiterPointInfo.AltTransMode = CStaticApp.comPort.MAV.cs.loiter_point_alt_trans_way;
                                                loiterPointUserControlRef.init(mapControl1.Mission.loiterPointInfo.LoiterPointLine);
                                            }
                                            if (!mapControl1.mapControlBase.Markers.Contains(mapControl1.Mission.loiterPointInfo.Lpm.GMarker))
                                            { //只添加一次，使用此方式可以刷新地图
                                                mapControl1.mapControlBase.Markers.Add(mapControl1.Mission.loiterPointInfo.Lpm.GMarker);
                                            }
                                        }
                                        if (CStaticApp.comPort.MAV.cs.resume_mission_flag || CStaticApp.comPort.MAV.cs.replace_flag) //临时航点，绘制中断任务点处盘旋 和 航线切换安全点
                                        {
                                            // For a resumed mission or a route replacement, the
                                            // same loiter telemetry is copied into the temporary
                                            // point, also divided by 1e7. One update can fill both
                                            // the loiter point and the temporary point when
                                            // hold_position_flag and one of these flags are set
                                            // together.
                                            mapControl1.Mission.temporaryPointInfo.Position = new GMap.NET.PointLatLng(
                                                        CStaticApp.comPort.MAV.cs.loiter_point.Value.Lat / 1e7,
                                                        CStaticApp.comPort.MAV.cs.loiter_point.Value.Lng / 1e7);
                                            mapControl1.Mission.temporaryPointInfo.Radius = CStaticApp.comPort.MAV.cs.loiter_point_radius;
                                            mapControl1.Mission.temporaryPointInfo.Direction = CStaticApp.comPort.MAV.cs.loiter_point_direction;
                                            mapControl1.Mission.temporaryPointInfo.Alt = CStaticApp.comPort.MAV.cs.loiter_point_alt;
                                            mapControl1.Mission.temporaryPointInfo.AltType = CStaticApp.comPort.MAV.cs.loiter_point_relative_alt;
                                            mapControl1.Mission.temporaryPointInfo.AltTransMode = CStaticApp.comPort.MAV.cs.loiter_point_alt_trans_way;
                                            if (!mapControl1.mapControlBase.Markers.Contains(mapControl1.Mission.temporaryPointInfo.Lpm.GMarker))
                                            {
                                                mapControl1.mapControlBase.Markers.Add(mapControl1.Mission.temporaryPointInfo.Lpm.GMarker);
                                            }

                                        }
                                    }

                                    //盘旋点删除
                                    if (!CStaticApp.comPort.MAV.cs.resume_mission_flag && !CStaticApp.comPort.MAV.cs.replace_flag)
                                    {
                                        // Removal runs on every pass while loitering, independent
                                        // of the new-point flag. The temporary marker goes once
                                        // neither resume nor replace is set, and the loiter marker
                                        // goes once hold_position_flag clears.
                                        mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.temporaryPointInfo.Lpm.GMarker);
                                    }
                                    if (!CStaticApp.comPort.MAV.cs.hold_position_flag)
                                    {
                                        mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.loiterPointInfo.Lpm.GMarker);
                                    }

                                }
                                else
                                {
                                    mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.temporaryPointInfo.Lpm.GMarker);
                                    mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.loiterPointInfo.Lpm.GMarker);
                                }
                            }
                            else
                            {
                                mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.temporaryPointInfo.Lpm.GMarker);
                                mapControl1.mapControlBase.Markers.Remove(mapControl1.Mission.loiterPointInfo.Lpm.GMarker);
                            }
                            #endregion

                            #region 绘制拍照历史位置
                            // Each new photo position is handled once: a marker and ImagePoint are
                            // added, and the footprint and position are appended to
                            // PhotoOffsetList and PhotoPositionList, so entries at the same index
                            // belong together.
                            if (CStaticApp.comPort.BaseStream.IsOpen || CStaticApp.comPort.logreadmode)
                            {
                                //拍照轨迹绘制
                                if (CStaticApp.comPort.MAV.cs.isNewPhotoPosition)
                                {
                                    //绘制拍照位置
                                    WpfMap.ImagePoint ip = new WpfMap.ImagePoint(mapControl1, CStaticApp.comPort.MAV.cs.photo_position);
                                    mapControl1.mapControlBase.Markers.Add(ip.ipm.GMarker);
                                    list_image.Add(ip);

                                    //重新绘制相片覆盖区域
                                    float photo_heading = CStaticApp.comPort.MAV.cs.yaw + CStaticApp.comPort.MAV.cs.campointc_yaw;
                                    // The camera yaw offset is added to the aircraft yaw and
                                    // wrapped: 350 + 20 = 370 becomes 10, and 10 + (-25) = -15
                                    // becomes 345. Exactly 360 and exactly 0 are left as they are.
                                    while (photo_heading > 360)
                                    {
                                        photo_heading -= 360;
                                    }
                                    while (photo_heading < 0)
                                    {
                                        photo_heading += 360;
                                    }

                                    // The footprint uses the wrapped heading, pitch and roll with
                                    // the camera offsets added, the current altitude, and the
                                    // focal length and sensor size of surveyUI.currentCamera.
                                    Vector3d[] vector3Ds = CalPhotoViewArea2(
                                        photo_heading,
                                        CStaticApp.comPort.MAV.cs.pitch + CStaticApp.comPort.MAV.cs.campointa_pitch,
                                        CStaticApp.comPort.MAV.cs.roll + CStaticApp.comPort.MAV.cs.campointb_roll,
                                        CStaticApp.comPort.MAV.cs.alt,
                                        surveyUI.currentCamera.focallen, surveyUI.currentCamera.sensorheight, surveyUI.currentCamera.sensorwidth);

                                    Map.Mission.PhotoOffsetList.Add(vector3Ds);
                                    Map.Mission.PhotoPositionList.Add(CStaticApp.comPort.MAV.cs.photo_position);
                                    Map.Mission.InvalidatePhotoViewArea();
                                    
                                    // Cleared last, so if anything above throws, the same photo
                                    // position is handled again on the next refresh. Any marker
                                    // and list entries added before the throw stay in place.
                                    CStaticApp.comPort.MAV.cs.isNewPhotoPosition = false;
                                }
                            }
                            #endregion

                            #region 绘制跟飞路线
                            if (CStaticApp.comPort.BaseStream.IsOpen || CStaticApp.comPort.logreadmode)
                            {
                                if (CStaticApp.comPort.MAV.cs.pod_enable)//pod系统在反馈中
                                {

                                    // The sweep is shown, with pod_dir as its direction, while
                                    // pod_enable is set, and hidden otherwise.
                                    mapControl1.Mission.planeInfo.Pm.show_pod_sweep(true);
                                    mapControl1.Mission.planeInfo.Pod_direction = CStaticApp.comPort.MAV.cs.pod_dir;
                                    if (CStaticApp.comPort.MAV.cs.isNewEstimateOverdist)
                                    {
                                        CStaticApp.comPort.MAV.cs.isNewEstimateOverdist = false;
                                        // The flag is cleared before asking, and the question is
                                        // shown only when podControlWin exists; only a Yes answer
                                        // calls interface_continue_follow.
                                        if (podControlWin != null && System.CustomMessageBox.Show("估算目标位置与上次相差超过阈值，是否继续跟飞?", "跟飞", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                        {
                                            podControlWin.interface_continue_follow();
                                        }
                                    }

                                    //绘制跟飞路线
                                    if (CStaticApp.comPort.MAV.cs.isNewTrackPosition)
                                    {
                                        CStaticApp.comPort.MAV.cs.isNewTrackPosition = false;
                                        // The follow marker is created on the first track position
                                        // and only moved afterwards, so track_point_maker holds at
                                        // most one such marker.
                                        if (track_point_maker == null)
                                        {
                                            track_point_maker = new WpfMap.Marker.TrackPositionMarker(CStaticApp.comPort.MAV.cs.track_position);
                                            mapControl1.mapControlBase.Markers.Add(track_point_maker.GMarker);
                                        }
                                        else
                                        {
                                            track_point_maker.GMarker.Position = CStaticApp.comPort.MAV.cs.track_position;
                                        }
                                    }

                                    if (CStaticApp.comPort.MAV.cs.shouldRemoveTrackPosition)
                                    {
                                        // Removal clears the field, so the next track position
                                        // creates and adds a fresh marker. If the marker is not in
                                        // the collection, the field is kept.
                                        CStaticApp.comPort.MAV.cs.shouldRemoveTrackPosition = false;
                                        if (track_point_maker != null)
                                        {
                                            if (mapControl1.mapControlBase.Markers.Contains(track_point_maker.GMarker))
                                            {
                                                mapControl1.mapControlBase.Markers.Remove(track_point_maker.GMarker);
                                                track_point_maker = null;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    mapControl1.Mission.planeInfo.Pm.show_pod_sweep(false);
                                }
                            }
                            #endregion

                            #region 目标模拟影像
                            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
                            {
                                // Simulated imaging is updated at most once per second; between
                                // updates it is only stopped if its window is hidden.
                                // lastUpdatePodTime is set only after a successful pass, so a
                                // failure is logged with a pod prefix and retried on the next
                                // refresh.
                                if (lastUpdatePodTime.AddSeconds(1) < DateTime.Now)
                                {
                                    try
                                    {

                                        if (simulatedPodImagingForm.Visibility == System.Windows.Visibility.Visible)
                                        {
                                            // Start is called only when not already running. The
                                            // position is refreshed on every one-second pass while
                                            // the window is visible.
                                            if (!simulatedPodImagingForm.Run)
                                            {
                                                simulatedPodImagingForm.Start();
                                            }
                                            simulatedPodImagingForm.Position = new PointLatLng(CStaticApp.comPort.MAV.cs.lat, CStaticApp.comPort.MAV.cs.lng);
                                        }
                                        else
                                        {
                                            simulatedPodImagingForm.Stop();
                                        }

                                        lastUpdatePodTime = DateTime.Now;
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error("pod: " + ex.Message + "\n" + ex.StackTrace);
                                    }

                                }
                                else
                                {
                                    if (simulatedPodImagingForm.Visibility != System.Windows.Visibility.Visible)
                                    {
                                        simulatedPodImagingForm.Stop();
                                    }
                                }
                            }
                            else
                            {
                                // With neither a live link nor replay, the simulation is stopped
                                // on every pass.
                                simulatedPodImagingForm.Stop();
                            }
                            #endregion

                            #region 系统状态绘制
                            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
                            {
                                mapControl1.Mission.planeInfo.Pim.Txt_mode = CStaticApp.comPort.MAV.cs.mode;
                                // Altitude uses the format "0 m", so 123.4 gives "123 m"; airspeed
                                // uses "0.00 m/s", so 12.5 gives "12.50 m/s".
                                mapControl1.Mission.planeInfo.Pim.Txt_height = CStaticApp.comPort.MAV.cs.alt.ToString("0 m");
                                mapControl1.Mission.planeInfo.Pim.Txt_airspeed = CStaticApp.comPort.MAV.cs.airspeed.ToString("0.00 m/s");
                                // Battery remaining 80 with 24.36 V gives "80%(24.4V)".
                                mapControl1.Mission.planeInfo.Pim.Txt_battery = string.Format("{0}%({1:0.0}V)", CStaticApp.comPort.MAV.cs.battery_remaining, CStaticApp.comPort.MAV.cs.battery_voltage);
                                // The percent sign is escaped, so it is printed literally without
                                // the ×100 scaling a bare % would apply: 95 shows as "95 %".
                                mapControl1.Mission.planeInfo.Pim.Txt_link = CStaticApp.comPort.MAV.cs.linkqualitygcs.ToString("0 \\%");
                                mapControl1.Mission.planeInfo.Pim.Txt_imgcount = CStaticApp.comPort.MAV.cs.img_idx.ToString();
                                mapControl1.Mission.planeInfo.Pim.Txt_error = CStaticApp.comPort.MAV.cs.messageHightShort; //无人机飞控的报警或错误信息
                                //显示GPS状态
                                float gpsstatus = CStaticApp.comPort.MAV.cs.gpsstatus;
                                // gpsstatus is a float compared for equality: below 3 shows no
                                // fix, 3 and 4 both show 3D fix, 5 shows RTK float and 6 RTK fix.
                                // Anything else, such as 7 or 3.5, shows Unknown.
                                if (gpsstatus < 3)
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = Properties.Resources.TextNofix;
                                }
                                else if (gpsstatus == 3)
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = Properties.Resources.Text3Dfix;
                                }
                                else if (gpsstatus == 4)
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = Properties.Resources.Text3Dfix;
                                }
                                else if (gpsstatus == 5)
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = Properties.Resources.TextRTKfloat;
                                }
                                else if (gpsstatus == 6)
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = Properties.Resources.TextRTKfix;
                                }
                                else
                                {
                                    mapControl1.Mission.planeInfo.Pim.Txt_gpsstatus = "Unknown";
                                }
                            }
                            #endregion

                            #region 同步程序快捷按键状态
                            // Quick-button state is synchronised on every refresh, whatever the
                            // link state.
                            updateQuickBtnState();
                            #endregion

                            #region 同步下个航点信息
                            if (CStaticApp.comPort.MAV.cs.isNewWP)
                            {
                                // isNewWP is consumed once per change. On reaching the
                                // landing-centre index with look-after selection 2, the start
                                // point's next waypoint is set to TakeoffLookAfterMode.后视航点1, the
                                // selection is reset to 0 and send_safe is called.
                                CStaticApp.comPort.MAV.cs.isNewWP = false;
                                if (CStaticApp.comPort.MAV.cs.currentWPIndex == (int)KnownWpNumber.wp_landing_center)
                                {
                                    if (lookAfterTakeoff.SelectedIndex == 2) {
                                        setStartPointNextWP((int)UAV.Helpers.TakeoffLookAfterMode.后视航点1);
                                        lookAfterTakeoff.SelectedIndex = 0;
                                        send_safe();
                                    }
                                                                        
                                    // The landing warning is spoken whenever connected. The
                                    // warning box is skipped only when config MainAssistant equals
                                    // "Assistant"; a missing key shows it.
                                    if (CStaticApp.IsConnected)
                                    {
                                        CStaticApp.speechEngine.SpeakAsync(Properties.Resources.TextLandingWarning);
                                        if (CStaticApp.config["MainAssistant"] == null || !CStaticApp.config["MainAssistant"].Equals("Assistant"))
                                        {
                                            System.CustomMessageBox.ShowWarning(Properties.Resources.TextLandingWarning);
                                        }
                                    }
                                }

                                // Runs for every new waypoint, not just landing, and reads
                                // lookAfterTakeoff through CStaticApp.cdapp. With selection 2 and
                                // nextWP 4 or more, the start point's next waypoint is set to
                                // 后视航点1.
                                if (CStaticApp.cdapp.lookAfterTakeoff.SelectedIndex == 2) {
                                    if (CStaticApp.comPort.MAV.cs.nextWP >= 4) {
                                        CStaticApp.cdapp.setStartPointNextWP((int)UAV.Helpers.TakeoffLookAfterMode.后视航点1);
                                    }
                                }
                            }
                            #endregion

                            #region 航摄
                            if (CStaticApp.comPort.MAV.cs.IsNewPosDownloadPrompt)
                            {
                                // The prompt flag is consumed each time; a message is shown only
                                // when pos_download_prompt is set, with img_idx filled into the
                                // format.
                                CStaticApp.comPort.MAV.cs.IsNewPosDownloadPrompt = false;
                                if (CStaticApp.comPort.MAV.cs.pos_download_prompt)
                                {
                                    string message = string.Format(UAV.Properties.Resources.TextAskDownPosFmt2, CStaticApp.comPort.MAV.cs.img_idx);
                                    CustomMessageBox.Show(message, UAV.Properties.Resources.TextPosDownload,
                                        MessageBoxButtons.OK);
                                }
                            }
                            #endregion

                            // The parachute altitude control is visible only while armed, with the
                            // parachute enabled and the next waypoint equal to wp_landing; any
                            // other state collapses it.
                            if (CStaticApp.comPort.MAV.cs.armed && CStaticApp.comPort.MAV.cs.parachuteEnable &&
                                CStaticApp.comPort.MAV.cs.nextWP == (int)KnownWpNumber.wp_landing)
                            {
                                mapControl1.LandingParachuteAltView(Visibility.Visible);
                            }
                            else
                            {
                                mapControl1.LandingParachuteAltView(Visibility.Collapsed);
                            }


                            //初始发航点
                            if (CStaticApp.IsConnected && 
                                CStaticApp.comPort.MAV.cs.send_init_waypoint && 
                                !OnConnecting && 
                                !OnSendingWaypoint)
                            {
                                // Initial mission upload runs when connected and
                                // send_init_waypoint is set, but not while connecting or during
                                // another upload. OnSendingWaypoint is raised for the duration and
                                // lowered in finally even on failure.
                                try
                                {
                                    log.Info("初始发送航点");
                                    OnSendingWaypoint = true;

                                    // Set before any sending, so it stays true even if a later
                                    // step throws.
                                    already_send_init_waypoint = true;
                                    int oldwpcnt = CStaticApp.comPort.getWPCount();

                                    //发送航线
                                    send_del_all_waypoint();

                                    // The steps run in this order: the waypoints are deleted, the
                                    // mission is written through the write button's handler called
                                    // with null sender and arguments, then MissionContinue runs.
                                    BUT_write_Click(null, null);

                                    MissionContinue();

                                    // Cleared only after all three steps return. If one throws,
                                    // the exception passes through finally to the outer catch, the
                                    // flag stays set, and the upload is tried again on a later
                                    // refresh.
                                    CStaticApp.comPort.MAV.cs.send_init_waypoint = false;
                                }
                                finally
                                {
                                    OnSendingWaypoint = false;
                                }
                            }

                            // The gauges form is refreshed last and only when visible; a throw
                            // earlier in the closure skips it.
                            if (guagesForm.Visible)
                            {
                                guagesForm.UpdateBindingSource();
                            }

                            updatebindingcount--;
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the sections above is logged with its stack trace,
                            // and the remaining sections wait for the next refresh.
                            log.Error(ex.Message + "\n" + ex.StackTrace);
                        }
                    }), new object[0]);
            }
        }
    }
}
