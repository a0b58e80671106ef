/*
 * Sets landing and takeoff parameters on the flight controller and reads each one back to check
 * it, switches the main screen and the mission-planning tabs, moves and zooms the map, opens
 * settings dialogs, prefetches map tiles, arms or disarms the vehicle, and estimates the route
 * length. Almost every method goes through the shared CStaticApp.comPort link and its cached
 * MAV.param and MAV.cs state. The update* methods stop early when the link is closed or shows zero
 * link quality, then call a send_* method and turn any exception into an error box.
 * BUT_armdisarm_Click runs a fixed sequence of checks and confirmations before it calls the same
 * send_* methods and then the arm command. CheckAltitude.SkipSleep is set while that sequence
 * runs.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using static MAVLink;
using log4net;
using System;
using System.Collections.Generic;
using UAV.Utilities;
using ModelsM;
using UAV.UAV_Ctrl;
using System.Windows.Forms;
using Transitions;
using UAV.valrelio;
using WpfMap;
using System.Windows.Controls;
using UAV.Controls;
using System.Windows;
using wpf = System.Windows;

namespace UAV
{
    public partial class CDynamicApp
    {
        #region MissionPlanner Setting
        /// <summary>
        /// 设置伞降高度
        /// </summary>
        /// <param name="parachutee_height"></param>
        public bool send_parachutee_height(int parachutee_height)
        {
            // The cached parameter table may not hold the key yet, so one fetch from the vehicle
            // is tried first. The second check then tells a missing parameter apart from one that
            // simply was not cached.
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_PR_ALT"))
            {
                CStaticApp.comPort.GetParam("SECRET_PR_ALT");
            }
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_PR_ALT"))
            {
                throw new Exception(Properties.Resources.TextGetParachuteeHeightError);
            }

            // Unlike the other setters in this region, this one checks setParam's own return value
            // and throws when it is false, before the read-back below.
            if (!CStaticApp.comPort.setParam("SECRET_PR_ALT", parachutee_height, true))
            {
                throw new Exception(Properties.Resources.TextSetParachuteeHeightError);
            }

            //再次确认是否设置成功。
            if ((float)CStaticApp.comPort.MAV.param["SECRET_PR_ALT"] != parachutee_height)
            {
                // The read-back compares the cached value, cast to float, with the requested int.
                // For example, a request of 120 passes only if the cache now holds 120f. Any other
                // value throws.
                throw new Exception(Properties.Resources.TextSetParachuteeHeightError);
            }
            // Every failure path above throws, so a normal return is always true. Callers that
            // test for false never get it from this method.
            return true;
        }
        /// <summary>
        /// 降落进近速度
        /// </summary>
        /// <returns></returns>
        public bool updateLandApprochSpeed()
        {
            //判断是否连接飞控
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                // A closed link returns true, so callers treat "not connected" as nothing to do
                // rather than as a failure, and nothing is sent.
                return true;
            }
            //判断地面站连接的飞控信号是否良好
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                // A link-quality reading of exactly zero stops here with a message and returns
                // false, before any parameter traffic is attempted.
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            try
            {
                // Any exception from the fetch, set or read-back inside send_land_approch_speed is
                // caught below and becomes an error box plus false.
                return send_land_approch_speed(landLine.landApprochSpeed);
            }
            catch
            {
                CustomMessageBox.ShowError(Properties.Resources.TextSetLandSpeedError);
                return false;
            }
        }
        /// <summary>
        /// 上传降落进近速度
        /// VTOLLandingVelocity //垂直起降降落速度
        /// FwLndAirspd//定翼着陆空速
        /// TECS_LAND_ARSPD
        /// </summary>
        /// <param name="land_approch_speed"></param>
        /// <returns></returns>
        public bool send_land_approch_speed(float land_approch_speed)
        {
            // Same fetch-then-recheck pattern as send_parachutee_height: one GetParam attempt,
            // then an exception if the key is still absent from the cache.
            if (!CStaticApp.comPort.MAV.param.ContainsKey("TECS_LAND_ARSPD"))
            {
                CStaticApp.comPort.GetParam("TECS_LAND_ARSPD");
            }
            if (!CStaticApp.comPort.MAV.param.ContainsKey("TECS_LAND_ARSPD"))
            {
                throw new Exception(Properties.Resources.TextGetLandSpeedError);
            }
            // setParam's return value is not checked here. Success is decided only by the exact
            // float read-back that follows; for example, 18.5 must come back as 18.5.
            CStaticApp.comPort.setParam("TECS_LAND_ARSPD", land_approch_speed);
            //再次确认是否设置成功。
            if ((float)CStaticApp.comPort.MAV.param["TECS_LAND_ARSPD"] != land_approch_speed)
            {
                throw new Exception(Properties.Resources.TextSetLandSpeedError);
            }
            // Reached only when the cached value equals the request. All other outcomes leave by
            // exception.
            return true;
        }


        /// <summary>
        /// 设置起飞爬升角
        /// </summary>
        /// <param name="takeoff_angle"></param>
        public bool send_takeoff_angle(int takeoff_angle)
        {
            // Takes the same fetch, recheck, set and read-back path as the landing speed, using
            // the int angle converted to float for the comparison.
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_TKOFF_P"))
            {
                CStaticApp.comPort.GetParam("SECRET_TKOFF_P");
            }
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_TKOFF_P"))
            {
                throw new Exception(Properties.Resources.TextUnableGetTakeoffAngle);
            }
            // The return value of setParam is ignored here as well. The read-back below is the
            // only confirmation.
            CStaticApp.comPort.setParam("SECRET_TKOFF_P", takeoff_angle);
            //再次确认是否设置成功。
            if ((float)CStaticApp.comPort.MAV.param["SECRET_TKOFF_P"] != takeoff_angle)
            {
                throw new Exception(Properties.Resources.TextUnableSetTakeoffAngle);
            }
            // Like the other send_* methods, this returns only true, and failures throw.
            return true;
        }
        /// <summary>
        /// 降落航线点与降落点距离.
        /// </summary>
        /// <returns></returns>
        public bool updateLandingLoiterPointDistance()
        {
            //判断是否连接飞控
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                // Mirrors updateLandApprochSpeed: a closed link is treated as success, and zero
                // link quality gives a message and false.
                return true;
            }
            //判断地面站连接的飞控信号是否良好
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            try
            {
                // The distance comes from landLine. Exceptions from the send are caught below and
                // shown as the distance-setting failure message.
                return send_landing_loiter_point_distance(landLine.landingLoiterPointDistance);
            }
            catch
            {
                CustomMessageBox.ShowError(Properties.Resources.TextSetParachuteDistanceFail);
                return false;
            }
        }
        /// <summary>
        /// Writes SECRET_LINE_DIST with the same one-fetch, set and read-back pattern as the other
        /// send_* methods. It returns true or throws.
        /// </summary>
        public bool send_landing_loiter_point_distance(int landing_loiter_point_distance)
        {
            //判断飞控中是否存在SECRET_LINE_DIST参数
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_LINE_DIST"))
            {
                CStaticApp.comPort.GetParam("SECRET_LINE_DIST");
            }
            if (!CStaticApp.comPort.MAV.param.ContainsKey("SECRET_LINE_DIST"))
            {
                // The parameter is still missing after one explicit fetch, so the caller gets an
                // exception rather than a false return.
                throw new Exception(Properties.Resources.TextUnableGetLinearDistanceParam);
            }
            CStaticApp.comPort.setParam("SECRET_LINE_DIST", landing_loiter_point_distance);
            //再次确认是否设置成功。
            if ((float)CStaticApp.comPort.MAV.param["SECRET_LINE_DIST"] != landing_loiter_point_distance)
            {
                // The int distance is compared with the cached float, so 300 must read back as
                // 300f.
                throw new Exception(Properties.Resources.TextSetParachuteDistanceFail);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 主功能区的窗口切换
        /// </summary>
        /// <param name="MainControl"></param>
        /// <param name="next"></param>
        public void ShowScreen(System.Windows.Forms.Control MainControl, System.Windows.Forms.Control next)
        {
            //挂起布局
            MainControl.SuspendLayout();
            //清理上一个
            if (MainControl.Controls.Count > 0)
            {
                // Only the child at index 0 is treated as the current screen, which assumes
                // MainControl holds at most one view at a time.
                System.Windows.Forms.Control last = MainControl.Controls[0];
                last.Visible = false;
                // The old view is hidden and detached before Deactivate runs, so it gets its
                // notification while it is no longer shown.
                MainControl.Controls.Remove(last);
                //通知被移除的视图控件
                if (last is UAV.Controls.IDeactivate)
                {
                    (last as Controls.IDeactivate).Deactivate();
                }
                // Disposing releases the old view's handles. Because of this, a control passed to
                // ShowScreen can't be shown again after it is replaced. The forced GC.Collect then
                // runs on the UI thread during every switch.
                last.Dispose();
                last = null;
                GC.Collect();
            }
            //挂起布局
            next.SuspendLayout();
            // 放置显示中央
            next.Location = new System.Drawing.Point(0, 0);
            // 设置和父级相等
            next.Size = MainControl.Size;
            // The size is copied first so the new view starts at the parent's size. Dock Fill then
            // keeps it matched when the parent resizes.
            next.Dock = DockStyle.Fill;
            //通知被添加的视图控件
            if (next is UAV.Controls.IActivate)
            {
                (next as UAV.Controls.IActivate).Activate();
            }
            // 显示
            MainControl.Controls.Add(next);
            //释放布局
            next.ResumeLayout();
            //释放布局
            MainControl.ResumeLayout();
        }
        /// <summary>
        /// While TabLock is set, calls to select a tab are ignored without notice, so callers can't
        /// rely on the index having changed.
        /// </summary>
        public void SetWPFTableIndex(int index)
        {
            if (TabLock)
                return;
            // Setting SelectedIndex to a different value fires WPTableTabControl_SelectionChanged,
            // which updates the polygon menus and overlays.
            WPFTableTab.GetTabControl.SelectedIndex = index;
        }
        public int GetWPFTableIndex()
        {
            return WPFTableTab.GetTabControl.SelectedIndex;
        }

        /// <summary>
        /// Tab 2 is the planning tab, and it hands off to the planning handler so the sub-tab that
        /// is already selected takes effect. Every other tab turns off all three polygon menu items
        /// and hides the survey, strategic and inspection overlays.
        /// </summary>
        private void WPTableTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WPFTableTab.GetTabControl.SelectedIndex == 2)
            {
                //展示当前选择
                PlanningTabControl_SelectionChanged(null, null);
                return;
            }
            mapControl1.setItemMenuCreatePolygon(false);
            mapControl1.setItemMenuStrategicPlanningPolygon(false);
            mapControl1.setItemMenuInspectionPolygon(false);

            surveyUI.IsView = Visibility.Hidden;
            strategicPlanningUI.IsView = Visibility.Hidden;
            inspectionUI.IsView = Visibility.Hidden;
            // The aerial-survey area marker is hidden along with the panels, so no area outline is
            // left on the map outside the planning tab.
            AerialSurveyAreas.AreasMarker.Shape.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each branch enables exactly one of the three polygon context-menu items and shows the
        /// matching panel. An index outside 0 to 2, such as -1 when nothing is selected, changes
        /// nothing.
        /// </summary>
        private void PlanningTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = WPFTableTab.GetPlanningTabControl.SelectedIndex;
            if (index == 0)
            {
                mapControl1.setItemMenuCreatePolygon(true);
                // A default area is made only when the survey panel has no polygon yet. The 500
                // and 500 values are passed to crateDefaultArea around the home position, so
                // polygons the user already edited are kept.
                if (surveyUI.polygonList.Count == 0)
                {
                    surveyUI.crateDefaultArea(mapControl1.Mission.homeInfo.Position, 500, 500);
                }
                mapControl1.setItemMenuStrategicPlanningPolygon(false);
                strategicPlanningUI.IsView = Visibility.Hidden;
                mapControl1.setItemMenuInspectionPolygon(false);
                inspectionUI.IsView = Visibility.Hidden;
                surveyUI.IsView = Visibility.Visible;
                AerialSurveyAreas.AreasMarker.Shape.Visibility = Visibility.Visible;
            }
            else if (index == 1)
            {
                // As with the survey tab, a new area centered on home is built only when the
                // strategic panel has none. Center must be set before createArea is called.
                if (strategicPlanningUI.polygonList.Count == 0)
                {
                    strategicPlanningUI.Center = mapControl1.Mission.homeInfo.Position;
                    strategicPlanningUI.createArea(16);
                }
                strategicPlanningUI.IsView = Visibility.Visible;
                mapControl1.setItemMenuStrategicPlanningPolygon(true);
                mapControl1.setItemMenuCreatePolygon(false);
                surveyUI.IsView = Visibility.Hidden;
                mapControl1.setItemMenuInspectionPolygon(false);
                inspectionUI.IsView = Visibility.Hidden;
                AerialSurveyAreas.AreasMarker.Shape.Visibility = Visibility.Hidden;
            }
            else if (index == 2)
            {
                mapControl1.setItemMenuCreatePolygon(false);
                mapControl1.setItemMenuStrategicPlanningPolygon(false);
                mapControl1.setItemMenuInspectionPolygon(true);
                strategicPlanningUI.IsView = Visibility.Hidden;
                surveyUI.IsView = Visibility.Hidden;
                inspectionUI.IsView = Visibility.Visible;
                // The inspection tab also shows the aerial-survey area marker. The strategic tab
                // hides it.
                AerialSurveyAreas.AreasMarker.Shape.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 执行飞控快捷命令,报告执行成功或失败
        /// </summary>
        /// <param name="actionid"></param>
        public void doShortCmd(MAV_SHORT_CMD actionid, bool successTip = false)
        {
            // Sends the shortcut command only over an open link with non-zero link quality.
            // Otherwise it returns without sending, and only the link-quality case shows a
            // message.
            if (!CStaticApp.comPort.BaseStream.IsOpen) { return; }//未连接退出
            //判断地面站连接的飞控信号是否良好
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            bool res = CStaticApp.comPort.doShortCommand(actionid);
            // successTip only controls the success message. A failed command is always reported,
            // whatever successTip is.
            if (res && successTip == true)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdSucc);
            }
            else if (!res)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdFailed);
            }
        }
        /// <summary>
        /// 切换到auto飞控模式
        /// </summary>
        public void setAuto()
        {
            try
            {
                // The mode name is passed exactly as written, with both labels joined by a bar.
                // Any exception is kept in DebugException and shown as a generic send error.
                CStaticApp.comPort.setMode("自动|Auto");
            }
            catch (Exception ee)
            {
                CustomMessageBox.DebugException = ee;
                CustomMessageBox.Show(Properties.Resources.TextSendCmdErr);
            }
        }
        /// <summary>
        /// 地图放大
        /// </summary>
        public void MapZoomInt()
        {
            // Changes the zoom by one whole level. Any limits on the zoom range are left to the
            // map control.
            mapControl1.mapControlBase.Zoom += 1;
        }
        /// <summary>
        /// 地图缩小
        /// </summary>
        public void MapZoomOut()
        {
            mapControl1.mapControlBase.Zoom -= 1;
        }
        /// <summary>
        /// 在线地图视野会飞机
        /// </summary>
        public void MapPanePosition()
        {
            // Centering is allowed while connected or while a log is being replayed. If neither is
            // true, the user is asked to connect.
            if (!CStaticApp.IsConnected && !CStaticApp.comPort.logreadmode)
            {
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            // A gpsstatus below 3 is rejected with a retry message. For example, 2 is refused and
            // 3 lets the map move to the aircraft.
            if (CStaticApp.comPort.MAV.cs.gpsstatus < 3)
            {
                CustomMessageBox.Show(Properties.Resources.TextWaitGPSRetry);
                return;
            }
            mapControl1.mapControlBase.Position = Map.Mission.planeInfo.Position;
        }
        /// <summary>
        /// 在线地图视野会基地
        /// </summary>
        public void MapHomePosition()
        {
            mapControl1.mapControlBase.Position = Map.Mission.homeInfo.Position;
        }
        /// <summary>
        /// 高度相对图显示窗口
        /// </summary>
        public void ElevationProfile()
        {
            // For the profile, each waypoint's height is turned into an absolute value by adding
            // the home altitude when hightType is 0. For example, hight 100 with homealt 50 gives
            // 150, and any other hightType keeps 100.
            double homealt = CStaticApp.comPort.MAV.cs.HomeAlt;
            List<PointLatLngAlt> UAV_LINE_LIST = new List<PointLatLngAlt>();
            bool absolute = false;
            //相对高度高程显示
            foreach (Line line in CStaticApp.cdapp.LineList)
            {
                double drawsetalt = line.hight + (line.hightType == 0 ? homealt : 0);
                // Line ids are used as 1-based indexes into wayPointList, so id 1 maps to index 0.
                // Each id must be between 1 and the list count.
                var pnt = CStaticApp.cdapp.Map.Mission.wayPointList[line.id - 1].WayPointPosition;
                UAV_LINE_LIST.Add(new PointLatLngAlt(pnt.Lat, pnt.Lng, drawsetalt, line.id.ToString()));
                if (line.hightType == 0)
                {
                    absolute = true;
                }
            }
            // If even one line uses hightType 0, a warning is shown and no profile window opens.
            // The window is therefore only reached when no line added the home altitude.
            if (absolute)
            {
                CustomMessageBox.Show(Properties.Resources.TextElevationProfileWPsWarning);
                return;
            }
            if (UAV_LINE_LIST.Count > 0)
            {
                // The window gets the collected points, the home altitude and absolute mode. It is
                // modal, so this call waits until the window is closed.
                new WPFElevationProfileWindow(UAV_LINE_LIST, homealt, altitudeMode.absolute).ShowDialog();
            }
            else
            {
                CustomMessageBox.Show(Properties.Resources.TextNoWaypoints);
            }
        }
        /// <summary>
        /// 语音提示
        /// </summary>
        public void VoicePromptsSetting()
        {
            new WPFVoicePromptsSettingWindow().ShowDialog();
        }
        /// <summary>
        /// nmea
        /// </summary>
        public void NmeaOutputSetting()
        {
            new WPFNmeaOutputWindow().ShowDialog();
        }

        /// <summary>
        /// 设置地图key
        /// </summary>
        public void SetTiandituMapKey()
        {
            // The key dialog is modal. The saved config value is read only after it closes, so a
            // key entered there takes effect right away.
            new WPFSetTiandituKeyWindow("").ShowDialog();

            if (CStaticApp.getConfig("TiandituMapKey") != "")
            {
                try
                {
                    // The key is copied into the static provider field only when a provider whose
                    // name starts with "Tianditu" is registered. Exceptions in this step are
                    // swallowed without notice.
                    int index = MapProviders.List.FindIndex(x => x.Name.StartsWith("Tianditu"));
                    if (index != -1)
                    {
                        TiandituMapProviderBase.key = CStaticApp.getConfig("TiandituMapKey");
                    }
                }
                catch
                {
                }
            }
        }
        private void BUT_prefetch_Click(object sender, EventArgs e)
        {
            // The current visible map rectangle is the area to prefetch. An empty rectangle goes
            // straight to the "select a correct area" message.
            RectLatLng area = mapControl1.mapControlBase.ViewArea;
            if (!area.IsEmpty)
            {
                // Zoom is truncated to an int, so a view at 15.6 starts at level 15. With MaxZoom
                // 18 the user is asked up to four times, once for each of levels 15 to 18.
                for (int i = (int)mapControl1.mapControlBase.Zoom; i <= mapControl1.mapControlBase.MaxZoom; i++)
                {
                    var res = wpf.MessageBox.Show("Ready ripp at Zoom = " + i + " ?", "GMap.NET", System.Windows.MessageBoxButton.YesNoCancel);
                    // Cancel ends the whole loop, and No skips only this level. Each Yes starts
                    // its own prefetcher for that level.
                    if (res == System.Windows.MessageBoxResult.Cancel)
                        break;
                    if (res != System.Windows.MessageBoxResult.Yes)
                        continue;

                    TilePrefetcher prefetcher = new TilePrefetcher();
                    prefetcher.ShowCompleteMessage = true;
                    // Start gets the area, the zoom level, the active provider and the value 100.
                    prefetcher.Start(area, i, mapControl1.mapControlBase.MapProvider, 100);// prefetch
                }
            }
            else
            {
                wpf.MessageBox.Show(Properties.Resources.TextPlsSelCorrArea);
            }
        }
        /// <summary>
        /// Moves the landing focus point to the aircraft's current lat/lng and then calls
        /// updateLand. On failure, the radius ring and the position are restored from the copy
        /// taken before the move.
        /// </summary>
        bool SetLandingPointToPlanePosition()
        {
            // 为保留聚焦区域，开始保留前部分位置，便于恢复
            var before1 = Map.Mission.homeInfo.Position; //备份聚焦点坐标
            // The ring keeps landLine.radius and only its center changes. The same radius is used
            // again when restoring, so a failed attempt leaves the ring exactly as it was.
            changeHomePoint(CStaticApp.comPort.MAV.cs.lat, CStaticApp.comPort.MAV.cs.lng, landLine.radius);//修改聚焦点外圈
            Map.Mission.homeInfo.Position = new PointLatLng(CStaticApp.comPort.MAV.cs.lat, CStaticApp.comPort.MAV.cs.lng);//修改聚焦点坐标
            if (updateLand())
            {
                // The path is redrawn only after updateLand succeeds. The failure branch restores
                // the point but does not redraw.
                Map.Mission.homeInfo.reDrawPath();
                return true;
            }
            else
            {
                CustomMessageBox.Show(Properties.Resources.TextSetLandPointFailed, Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                changeHomePoint(before1.Lat, before1.Lng, landLine.radius);
                Map.Mission.homeInfo.Position = before1;

            }
            return false;
        }
        /// <summary>
        /// 解锁/上锁 无前置检查
        /// </summary>
        public void arm_disarm_withdout_check()
        {
            // Same open-link and link-quality gate as doShortCmd, so nothing is sent without a
            // live link.
            if (!CStaticApp.comPort.BaseStream.IsOpen) { return; }//未连接退出
            //判断地面站连接的飞控信号是否良好
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            try
            {
                bool Success = false;
                string errStr = "";
                // Toggles on the reported armed state with none of the pre-flight checks done by
                // BUT_armdisarm_Click.
                if (CStaticApp.comPort.MAV.cs.armed)
                {
                    Success = CStaticApp.comPort.doArmDisarm_report(false, out errStr);
                }
                else
                {
                    Success = CStaticApp.comPort.doArmDisarm_report(true, out errStr);
                }
                if (!Success)
                {
                    // errStr is filled by doArmDisarm_report and shown as is when the command is
                    // refused. A thrown exception instead gives the generic no-response message
                    // below.
                    CustomMessageBox.ShowError(errStr, Properties.Resources.TextError);
                }
            }
            catch (Exception ee)
            {
                CustomMessageBox.DebugException = ee;
                CustomMessageBox.Show(Properties.Resources.TextProphetNoRes, Properties.Resources.TextError);
            }
        }
        /// <summary>
        /// 上锁/解锁
        /// </summary>
        public void BUT_armdisarm_Click(object sender, EventArgs e)
        {
            /* 确认已连接*/
            if (!CStaticApp.comPort.BaseStream.IsOpen) { return; }//未连接退出
            //判断地面站连接的飞控信号是否良好
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }
            // SkipSleep stays true while the checks run. Each check that the user declines sets it
            // back to false before returning, and so does the catch block.
            CheckAltitude.SkipSleep = true;

            DialogResult dr;
            bool armedatstart = false;
            try
            {
                // The armed state is read from the cached vehicle state once to choose between the
                // disarm path and the arm-check path. armedatstart records that choice for the
                // final command.
                if (CStaticApp.comPort.MAV.cs.armed)
                {
                    armedatstart = true;
                    mysoundplayer.Add("disarm.wav");
                    dr = CustomMessageBox.Show(Properties.Resources.TextAskDisarm, Properties.Resources.TextDisarmed, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    if (dr != DialogResult.Yes)
                    {
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    // The armed state is read again after the confirmation dialog. If the vehicle
                    // disarmed while the dialog was open, a notice is shown and no disarm command
                    // is sent.
                    if (!CStaticApp.comPort.MAV.cs.armed)
                    {

                        CustomMessageBox.Show(Properties.Resources.TextDroneDisarm, CStaticApp.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                }
                else
                {
                    // armedatstart is still false in this branch, so the 200 ms pause always
                    // happens before the waypoint count is read.
                    if (!armedatstart)
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                    /* 先监测航点数目是否与航线一致 */
                    int wpCount = CStaticApp.comPort.getWPCount();
                    // The vehicle must report exactly LineList.Count + 4 mission items, for
                    // example 14 for 10 lines. Any mismatch clears the mission and writes it
                    // again, and the method stops if the link dropped during the rewrite.
                    if (wpCount != LineList.Count + 4)
                    {
                        log.Info("同步飞控与地面站的航点数不一致");
                        send_del_all_waypoint();
                        BUT_write();
                        if (!CStaticApp.IsConnected) { CheckAltitude.SkipSleep = false; return; }
                    }
                    //版本必须匹配否则一律无法解锁
                    int iIsGcsAndFirmwareVersionMatch = isSimulator ? 0 : CheckIsGcsAndFirmwareVersionMatch();
                    if (iIsGcsAndFirmwareVersionMatch > 0)
                    {
                        CustomMessageBox.Show(string.Format(Properties.Resources.TextVersionNotCompatibleFmt, CStaticApp.UAVGCSVersion, CStaticApp.comPort.MAV.cs.firmware_version) + ","
                            + Properties.Resources.TextCannotArmed + Properties.Resources.TextUpdateGCS,
                            Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    if (iIsGcsAndFirmwareVersionMatch < 0)
                    {
                        CustomMessageBox.Show(
                                  string.Format(Properties.Resources.TextVersionNotCompatibleFmt, CStaticApp.UAVGCSVersion, CStaticApp.comPort.MAV.cs.firmware_version) + ","
                                + Properties.Resources.TextCannotArmed + Properties.Resources.TextUpdateFirmware,
                                Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    /* 检查弹射俯仰角 */
                    if (CStaticApp.comPort.MAV.cs.takeoffmode == 2)
                    {
                        if (CStaticApp.comPort.MAV.cs.pitch > 25)
                        {
                            dr = CustomMessageBox.ShowError("弹射架架设过高,无法解锁，请重新架设弹射架使仰角小于25度。");
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                        dr = CustomMessageBox.Show("1.请检查飞机是否成功安装在弹射架上\n2.弹射起飞模式解锁后，电机会缓启动到最大转速\n3.请达到接近最大转速再进行弹射，启动电机20秒后若无操作，飞机会自动锁定", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (dr != DialogResult.OK)
                        {
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                    }
                    /* ESC校准信息获取 */
                    if (CheckESCCalibrating() && DialogResult.Yes != CustomMessageBox.Show(Properties.Resources.TextESCCalibrationCheckWarning, CStaticApp.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    /* 弹射架询问 */
                    var forearm = CheckForeArm();
                    if (forearm && DialogResult.Yes != CustomMessageBox.Show(Properties.Resources.TextForeArming, CStaticApp.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    /* 写伞降高度 */
                    if (!send_parachutee_height(landLine.parachuteeHeight))
                    {
                        CustomMessageBox.Show(Properties.Resources.TextSetParachuteHeightFail, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    /* 写降落进近速度 */
                    if (!send_land_approch_speed(landLine.landApprochSpeed))
                    {
                        CustomMessageBox.Show(Properties.Resources.TextSetLandApproachSpeedFail, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    /* 降落空循环点与降落点距离 */
                    if (!send_landing_loiter_point_distance(landLine.landingLoiterPointDistance))
                    {
                        CustomMessageBox.Show(Properties.Resources.TextSetParachuteDistanceFail, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    //alt check
                    if (!armedatstart)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    // An altitude check that has not finished is shown with its erroCode. Arming
                    // goes on only if the user answers Yes.
                    if (!CheckAltitude.Complete)
                    {
                        string str = Properties.Resources.TextAltCheck + "（" + Properties.Resources.TextWarningCode + CheckAltitude.erroCode.ToString() + ")";
                        dr = CustomMessageBox.Show(str, Properties.Resources.TextWarning, System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (dr != DialogResult.Yes)
                        {
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                    }

                    // With fewer than 8 satellites, for example 7, the user is asked to confirm
                    // unless forearm is true. The "still arm" button maps to Yes and the cancel
                    // button maps to OK, so only Yes continues.
                    if ((CStaticApp.comPort.MAV.cs.gpssatcount < 8) && !forearm)
                    {
                        dr = UAVMessageBox.CBoxs.ShowMessageComWithTwoButtons(Properties.Resources.TextAskForSatellite, Properties.Resources.TextArmed + "?", MessageBoxIcon.Warning
                            , new string[] {Properties.Resources.TextStillArmed, Properties.Resources.TextCancel }
                            , new DialogResult[] { DialogResult.Yes,DialogResult.OK });
                        if (dr != DialogResult.Yes)
                        {
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                    }
                    //didn't takeoff yet !!
                    if (CStaticApp.comPort.MAV.cs.takeoffmode == 1)
                    {
                        dr = CustomMessageBox.Show(Properties.Resources.TextWarningBeforeArmed, CStaticApp.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        if (dr != DialogResult.OK)
                        {
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                    }
                    //飞行任务预览警告通过
                    {
                        // A null dialog result counts as false, so closing the preview window in
                        // any way other than accepting it cancels arming.
                        if (!new WPFFlightPriviewWindow().ShowDialog().GetValueOrDefault(false))
                        {
                            CheckAltitude.SkipSleep = false;
                            return;
                        }
                    }
                }

                {
                    // The pre-command armed state is captured here so that the warning after
                    // arming can tell a new arm apart from a vehicle that was already armed.
                    bool was_armed = CStaticApp.comPort.MAV.cs.armed; // 是否需要总执行前的解锁状态的记忆，
                    bool Success = false;
                    string errStr = "";
                    // Disarm is sent only when the vehicle was armed at the start and still is.
                    // Otherwise takeoff mode 1 arms normally, mode 2 arms with the force value 1,
                    // and any other mode is reported as a takeoff-mode error without sending
                    // anything.
                    if (CStaticApp.comPort.MAV.cs.armed && armedatstart)
                    {
                        Success = CStaticApp.comPort.doArmDisarm_report(false, out errStr);
                    }
                    else if (CStaticApp.comPort.MAV.cs.takeoffmode == 1)
                    {
                        Success = CStaticApp.comPort.doArmDisarm_report(true, out errStr);
                    }
                    else if (CStaticApp.comPort.MAV.cs.takeoffmode == 2)
                    {
                        Success = CStaticApp.comPort.doArmDisarm_report(true, out errStr, 1/*force*/);
                    }
                    else
                    {
                        CustomMessageBox.ShowError(Properties.Resources.TextTakeoffModeErr);
                        CheckAltitude.SkipSleep = false;
                        return;
                    }
                    if (!Success)
                    {
                        CustomMessageBox.ShowError(errStr);
                    }
                    else
                    {
                        if (!was_armed && CStaticApp.comPort.MAV.cs.takeoffmode == 0)
                        {
                            CustomMessageBox.Show(Properties.Resources.TextWaringAfterArmed, CStaticApp.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Any exception from the checks, the parameter writes or the arm command ends
                // here. SkipSleep is cleared and the exception is kept for the debug view.
                CheckAltitude.SkipSleep = false;
                CustomMessageBox.DebugException = ee;
                CustomMessageBox.Show(Properties.Resources.TextProphetNoRes, Properties.Resources.TextError);
            }
        }
        bool CheckESCCalibrating()
        {
            try
            {
                // The parameter value is cast to uint. Any non-zero value counts as calibrating,
                // and a read that throws shows an error and returns false.
                uint ESC_CAL = (uint)CStaticApp.comPort.GetParam("Q_ESC_CAL");
                if (ESC_CAL > 0)
                {
                    return true;
                }
            }
            catch
            {
                CustomMessageBox.ShowError(Properties.Resources.TextArmRentException);
            }
            return false;
        }
        bool CheckForeArm()
        {
            try
            {
                // This is the inverse of the method name: ARMING_REQUIRE greater than 0 gives false, and
                // 0 gives true. A failed read also gives false.
                uint ARMING_REQUIRE = (uint)CStaticApp.comPort.GetParam("ARMING_REQUIRE");
                if (ARMING_REQUIRE > 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                CustomMessageBox.ShowError(Properties.Resources.TextArmRentException);
            }
            return false;
        }
        /// <summary>
        /// 计算预计航程
        /// </summary>
        /// <returns></returns>
        double CalEstimateVoyage()
        {
            // Adds up the distances between consecutive waypoints, then home to start and home to
            // the landing loiter point. It then adds start to the first waypoint and the last
            // waypoint to the loiter point. The result is in whatever unit GetDistance returns.
            double Voyage = 0;
            // With an empty list the loop condition is 0 < -1, so no legs are added. With 3
            // waypoints it adds 2 legs.
            for (int i = 0; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1; i++)
            {
                var legDistance = UAV.Utilities.PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.wayPointList[i].WayPointPosition, CStaticApp.cdapp.Map.Mission.wayPointList[i + 1].WayPointPosition);
                Voyage = Voyage + legDistance;
            }
            Voyage = Voyage + PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.startPointInfo.Position); //加上home点和t1的距离长度
            Voyage = Voyage + PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition);

            // With waypoints, the route is joined from start to the first waypoint and from the
            // last waypoint to the loiter point. Without any, it adds start to home instead, so 3
            // waypoints give 6 distances in total and none give 3.
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
            {
                Voyage = Voyage + PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Position, CStaticApp.cdapp.Map.Mission.wayPointList[0].WayPointPosition);
                Voyage = Voyage + PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.wayPointList[CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1].WayPointPosition, CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition);

            }
            else
            {
                Voyage = Voyage + PointLatLngAlt.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Position, CStaticApp.cdapp.Map.Mission.homeInfo.Position); //加上home点和t1的距离长度
            }
            return Voyage;
        }

    }
}
