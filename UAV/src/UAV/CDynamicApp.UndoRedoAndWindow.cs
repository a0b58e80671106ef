/*
 * Applies operation-history items to the mission editor, the map and the aircraft, and handles the
 * main window's setup, teardown and panel toggles. Undo and Redo each take one history item and
 * apply its waypoint, start point or home point state to the edit panel and the map, uploading it
 * if asked. When an upload fails, each calls the other with upload off to roll the local change
 * back. InitMapWPF narrows the map provider list that ChangeMap indexes. WinLoad reads
 * configuration, restores the saved route and starts worker threads and optional services;
 * WinCloseing stops those threads, saves settings and the route, then kills the process.
 */
using System;
using System.IO;
using System.Threading;
using log4net;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Management;
using UAV.Comms;
using UAV.Controls;
using UAV.Log;
using UAV.Utilities;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Speech.Synthesis;

namespace UAV
{
    public partial class CDynamicApp
    {
        /// <summary>
        /// 撤销操作
        /// </summary>
        /// <param name="upload">是否上传</param>
        public void Undo(bool upload)
        {
            // History.Undo yields null when there is nothing to undo, and the method then does
            // nothing.
            OperationHistory.HistoryItem lastHistoryItem = History.Undo();
            if (lastHistoryItem == null)
            {
                return;
            }
            if (lastHistoryItem.operationObject == OperationHistory.OperationObject.Waypoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    // An added or inserted waypoint is undone by removing it by id from both the
                    // edit panel (DelPoint) and the map mission, so the two lists stay in step.
                    case OperationHistory.OperationType.ADD:
                    case OperationHistory.OperationType.INSERT:
                        ModelsM.Line line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        DelPoint(line.id);
                        Map.Mission.removeWayPoint(line.id);
                        if (upload)
                        {
                            // If the delete cannot be sent, Redo(false) puts the point back
                            // locally. Upload is off in that call, so the rollback itself never
                            // uploads and cannot fail into another Undo.
                            bool res = send_del_waypoint(line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Redo(false);
                            }
                        }
                        break;
                    // A deleted waypoint is undone by reinserting the stored line into the map
                    // mission.
                    case OperationHistory.OperationType.DELETE:
                        line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        Map.insertMission(line);
                        if (upload)
                        {
                            // The id is passed negated here, the same form Redo uses for INSERT,
                            // while a redone ADD passes the id positive.
                            bool res = updateWP(-line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Redo(false);
                            }
                        }
                        break;
                    // A change is undone by applying oldHistory, the state before the edit; Redo
                    // applies newHistory instead.
                    case OperationHistory.OperationType.CHANGE:
                        line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        ChangeLinePoint(line);
                        // lat and lng are stored as text and parsed with double.Parse, which
                        // throws on text that is not a number in the current culture. Direction is
                        // mapped so that 1 stays 1 and any other value, e.g. 0, becomes -1.
                        Map.changeWayPointInfo(line.id, double.Parse(line.lat), double.Parse(line.lng), line.radius, line.direction == 1 ? 1 : -1, line.hight, line.photoDist);
                        // After the map data is updated, the mission redraws or refreshes the
                        // waypoint with this id.
                        Map.Mission.changeWayPoint(line.id);
                        if (upload)
                        {
                            bool res = updateWP(line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Redo(false);
                            }
                        }
                        break;
                    // DELETEALL items are taken off the history but change nothing here.
                    case OperationHistory.OperationType.DELETEALL:
                        break;
                }
            }
            else if (lastHistoryItem.operationObject == OperationHistory.OperationObject.StartPoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    case OperationHistory.OperationType.CHANGE:
                        // Only CHANGE is handled for the start point; it restores the saved start
                        // line in the panel and on the map, then redraws the start path.
                        UAV.valrelio.StartLine startline = (UAV.valrelio.StartLine)lastHistoryItem.oldHistory;
                        changeStartLine(startline);
                        Map.changeStartPointInfo(double.Parse(startline.lat), double.Parse(startline.lng), startline.radius, startline.direction == 1 ? 1 : -1, startline.hight);
                        Map.Mission.startPointInfo.reDrawPath();
                        if (upload)
                        {
                            bool res = updateStart();
                            if (!res)
                            {
                                //重新上传失败恢复
                                Redo(false);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            else if (lastHistoryItem.operationObject == OperationHistory.OperationObject.HomePoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    case OperationHistory.OperationType.CHANGE:
                        // Restoring the home point sets the panel, the map position and the
                        // landing loiter bearing before any redraw, so the redraws use the
                        // restored values.
                        UAV.valrelio.LandLine homeline = (UAV.valrelio.LandLine)lastHistoryItem.oldHistory;
                        changeLandLine(homeline);
                        Map.changeHomeInfo(double.Parse(homeline.lat), double.Parse(homeline.lng), homeline.radius, homeline.direction == 1 ? 1 : -1, homeline.hight);
                        Map.changeLandingLoiterPoint(homeline.landingLoiterPointBearing);
                       
                        Map.Mission.homeInfo.reDrawPath();
                        Map.Mission.homeInfo.reDrawLandingPath(false);
                        // The start point's path is redrawn only when the mission has no
                        // waypoints.
                        if (Map.Mission.wayPointList.Count == 0)
                        {
                            Map.Mission.startPointInfo.reDrawPath();

                        }
                        if (upload)
                        {
                            bool res = updateHome();
                            if (!res)
                            {
                                //重新上传失败恢复
                                Redo(false);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            
        }
        /// <summary>
        /// 重做操作
        /// </summary>
        /// <param name="upload">是否上传</param>
        public void Redo(bool upload)
        {
            // Mirrors Undo: History.Redo yields null when there is nothing to redo.
            OperationHistory.HistoryItem lastHistoryItem = History.Redo();
            if (lastHistoryItem == null)
            {
                return;
            }
            if (lastHistoryItem.operationObject == OperationHistory.OperationObject.Waypoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    // A redone ADD reinserts the line and uploads it with a positive id.
                    case OperationHistory.OperationType.ADD:
                        ModelsM.Line line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        Map.insertMission(line);
                        if (upload)
                        {
                            bool res = updateWP(line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Undo(false);
                            }
                        }
                        break;
                    // A redone INSERT reinserts the line the same way, but uploads with the
                    // negated id.
                    case OperationHistory.OperationType.INSERT:
                        line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        Map.insertMission(line);
                        if (upload)
                        {
                            bool res = updateWP(-line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Undo(false);
                            }
                        }
                        break;
                    // A redone DELETE removes the point from the map mission before the edit
                    // panel, the reverse of the order Undo uses for ADD.
                    case OperationHistory.OperationType.DELETE:
                        line = (ModelsM.Line)lastHistoryItem.oldHistory;
                        Map.Mission.removeWayPoint(line.id);
                        DelPoint(line.id);
                        if (upload)
                        {
                            bool res = send_del_waypoint(line.id);
                            // A failed delete upload is rolled back with Undo(false), which
                            // reinserts the point locally without uploading.
                            if (!res)
                            {
                                //重新上传失败恢复
                                Undo(false);
                            }
                        }
                        break;
                    case OperationHistory.OperationType.CHANGE:
                        // newHistory holds the state after the edit, so redo reapplies the user's
                        // change.
                        line = (ModelsM.Line)lastHistoryItem.newHistory;
                        ChangeLinePoint(line);
                        Map.changeWayPointInfo(line.id, double.Parse(line.lat), double.Parse(line.lng), line.radius, line.direction == 1 ? 1 : -1, line.hight, line.photoDist);
                        Map.Mission.changeWayPoint(line.id);
                        if (upload)
                        {
                            bool res = updateWP(line.id);
                            if (!res)
                            {
                                //重新上传失败恢复
                                Undo(false);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (lastHistoryItem.operationObject == OperationHistory.OperationObject.StartPoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    case OperationHistory.OperationType.CHANGE:
                        // The start point is restored from newHistory; the direction mapping is
                        // the same as in Undo (1 stays 1, anything else gives -1).
                        UAV.valrelio.StartLine startline = (UAV.valrelio.StartLine)lastHistoryItem.newHistory;
                        changeStartLine(startline);
                        Map.changeStartPointInfo(double.Parse(startline.lat), double.Parse(startline.lng), startline.radius, startline.direction == 1 ? 1 : -1, startline.hight);
                        Map.Mission.startPointInfo.reDrawPath();
                        if (upload)
                        {
                            bool res = updateStart();
                            if (!res)
                            {
                                //重新上传失败恢复
                                Undo(false);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            else if (lastHistoryItem.operationObject == OperationHistory.OperationObject.HomePoint)
            {
                switch (lastHistoryItem.operationType)
                {
                    case OperationHistory.OperationType.CHANGE:
                        UAV.valrelio.LandLine homeline = (UAV.valrelio.LandLine)lastHistoryItem.newHistory;
                        changeLandLine(homeline);
                        Map.changeHomeInfo(double.Parse(homeline.lat), double.Parse(homeline.lng), homeline.radius, homeline.direction == 1 ? 1 : -1, homeline.hight);
                        Map.changeLandingLoiterPoint(homeline.landingLoiterPointBearing);
                        
                        Map.Mission.homeInfo.reDrawPath();
                        Map.Mission.homeInfo.reDrawLandingPath(false);
                        if (Map.Mission.wayPointList.Count == 0)
                        {
                            Map.Mission.startPointInfo.reDrawPath();

                        }
                        Map.Mission.homeInfo.reDrawPath();
                        // Because && short-circuits, updateHome is called only when upload is
                        // true, and Undo(false) runs only when that call returns false.
                        if (upload && !updateHome())
                        {
                            //重新上传失败恢复
                            Undo(false);
                        }
                        break;
                    default:
                        break;
                }
            }
            
        }

       

        #region MapInit
        private void InitMapWPF()
        {
                // Starts from every known provider and keeps only those whose name contains one of
                // four substrings, in their original order.
                list_gmapprovider = MapProviders.List;

            List<GMap.NET.MapProviders.GMapProvider> tamp_list_gmapprovider = new List<GMap.NET.MapProviders.GMapProvider>();
            for (int i = 0; i < list_gmapprovider.Count; i++)
            {
                if ( list_gmapprovider[i].Name.Contains("TiandituMap")
                    ||list_gmapprovider[i].Name.Contains("AMap")
                 || list_gmapprovider[i].Name.Contains("Bing") 
                 || list_gmapprovider[i].Name.Contains("Google")
                    )
                     {
                    tamp_list_gmapprovider.Add(list_gmapprovider[i]);
                }

            }
            // ChangeMap indexes this filtered list, so an index means a position after filtering.
            // If the full list were [Google, OSM, Bing], index 1 would select Bing.
            list_gmapprovider = tamp_list_gmapprovider;
        }

        #endregion

        #region ShowMenu

        /// <summary>
        /// 是否显示高级参数框
        /// </summary>
        /// <param name="show">true为显示</param>
        public void ShowAdvanceProperty(bool show)
        {
            // Toggles the advanced fields on both the home point and start point panels together.
            homePointUserControlRef.ShowAdvance(show);
            startPointUserControlRef.ShowAdvance(show);
            return;
        }

        /// <summary>
        /// 是否显示撤销/重做
        /// </summary>
        /// <param name="show">true为显示</param>
        public void ShowUndoRedo(bool show)
        {
            try
            {
                if (show)
                {
                    // A row is shown by giving it a fixed height of 45 pixels and hidden by giving
                    // it height 0. The other Show methods below use the same pattern on their own
                    // rows.
                    Map.usercmd.undo_row.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                    Map.usercmd.redo_row.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.undo_row.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    Map.usercmd.redo_row.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }
        /// <summary>
        /// 是否显示计算器
        /// </summary>
        /// <param name="show">true为显示</param>
        public void ShowCalculator(bool show)
        {
            try
            {
                if (show)
                {
                    Map.usercmd.row_calculator.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.row_calculator.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }
        /// <summary>
        /// 是否显示油机
        /// </summary>
        /// <param name="show">is show ;true，false</param>
        public void ShowIce(bool show)
        {
            try
            {
                if (show)
                {
                    Map.usercmd.row_engine.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.row_engine.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }
        /// <summary>
        /// 是否显示光电负载
        /// </summary>
        /// <param name="show">is show ;true，false</param>
        public void ShowPod(bool show)
        {
            try
            {
                if (show)
                {
                    Map.usercmd.row_pod.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.row_pod.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }
        /// <summary>
        /// 是否显示坐标转换
        /// </summary>
        /// <param name="show">is show ;true，false</param>
        public void ShowCoordTrans(bool show)
        {
            try
            {
                if (show)
                {
                    Map.usercmd.row_coordTrans.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.row_coordTrans.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }
        /// <summary>
        /// 是否显示 相对坐标修改
        /// </summary>
        /// <param name="show">is show ;true，false</param>
        public void ShowRelCoordsModify(bool show)
        {
            try
            {
                if (show)
                {
                    Map.usercmd.row_relCoordsModify.Height = new System.Windows.GridLength(45, System.Windows.GridUnitType.Pixel);
                }
                else
                {
                    Map.usercmd.row_relCoordsModify.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }

            }
            catch (Exception ex) { log.Info(ex.Message); }
        }

        #endregion

        /// <summary>
        /// 更换地图
        /// </summary>
        /// <param name="index">地图序号</param>
        public void ChangeMap(int index)
        {
            try
            {
                // An index outside the filtered provider list throws here. The catch below then
                // logs it and shows a failure message, leaving the provider and the config
                // unchanged.
                var selectedProvider = list_gmapprovider[index];
                Map.mapControlBase.MapProvider = selectedProvider;
                // The provider name is stored in the config; WinLoad passes the current provider
                // name to SetSelectedMap and uses it to look up the map offset.
                CStaticApp.config["MapType"] = selectedProvider.Name;



            }
            catch (Exception ex) { log.Info(ex.Message); System.CustomMessageBox.Show(UAV.Properties.Resources.TextMapTypeFail); }
        }

        /// <summary>
        /// 更换地形服务器
        /// </summary>
        /// <param name="index"></param>
        public void ChangeDemServer(string index)
        {
            try
            {
                // The text must be an integer. Casting an int to an enum does not check that the
                // value is defined, so any integer is accepted. The stored config value is the
                // number as text, e.g. "2" gives "2".
                srtm.currentServer = (srtm.SRTMSERVER)int.Parse(index);
                CStaticApp.config["DemServer"] = ((int)srtm.currentServer).ToString();

            }
            catch (Exception ex) { log.Info(ex.Message); System.CustomMessageBox.Show(UAV.Properties.Resources.TextSetDemServerFail); }
        }

        /// <summary>
        /// 更换主副机
        /// </summary>
        /// <param name="value"></param>
        public void ChangMainAssistant(string value)
        {
            try
            {
                // The value is stored as given, without validation; WinLoad passes it back to
                // SetMainAssistant on the next start.
                CStaticApp.config["MainAssistant"] = value;
            }
            catch (Exception ex) { log.Info(ex.Message); System.CustomMessageBox.Show(UAV.Properties.Resources.TextFailedSetPrimaryAndSecondaryStations); }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void WinCloseing()
        {
            // Map cache settings are changed before anything else is shut down.
            GMap.NET.Singleton<GMap.NET.GMaps>.Instance.CacheOnIdleRead = false;
            GMap.NET.Singleton<GMap.NET.GMaps>.Instance.BoostCacheEngine = true;

            log.Info("Form_FormClosing");

            try
            {
                // The log files are closed and their references cleared so nothing writes to them
                // during shutdown. Errors are logged, and shutdown continues either way.
                CStaticApp.comPort.logreadmode = false;
                if (CStaticApp.comPort.logfile != null)
                {
                    CStaticApp.comPort.logfile.Close();
                }

                if (CStaticApp.comPort.rawlogfile != null)
                {
                    CStaticApp.comPort.rawlogfile.Close();
                }


                CStaticApp.comPort.logfile = null;
                CStaticApp.comPort.rawlogfile = null;
            }
            catch(Exception error1)
            {
                log.Error(error1.Message + "\n" + error1.StackTrace);
            }


            // 关闭ADS-B
            UAV.Utilities.adsb.Stop();

            log.Info("closing pluginthread");

            log.Info("closing serialthread");

            // Each worker thread is stopped by first clearing its run flag and then joining it.
            // Join waits until the thread's loop sees the flag, so clearing the flag first is what
            // lets Join return.
            serialThread = false;
            if (serialreaderthread != null)
                serialreaderthread.Join();

            rtkSerialThread = false;
            if (rtkreadthread != null)
                rtkreadthread.Join();

            if (mysoundplayer != null)
                mysoundplayer.Stop();

            log.Info("closing joystickthread");
            joystickthreadrun = false;
            if (joystickthread != null)
                joystickthread.Join();

            log.Info("closing httpthread");

            mainloopThreadRun = false;
            if (mainLoopThread != null)
                mainLoopThread.Join();

            log.Info("sorting tlogs");

            try
            {
                // Sorting the log files runs on a pool thread, and any exception there is
                // swallowed.
                ThreadPool.QueueUserWorkItem((WaitCallback)delegate
                {
                    try
                    {
                        LogSort.SortLogs(Directory.GetFiles(CStaticApp.LogDir, "*.gcslog"));
                    }
                    catch { }
                });
            }
            catch { }


            log.Info("closing MyView");

            log.Info("closing fd");

            // close connection
            try
            {
                // The link is closed only if its stream is open; errors are ignored so that saving
                // below still runs.
                if (CStaticApp.comPort.BaseStream.IsOpen)
                    CStaticApp.comPort.Close();
            }
            catch { }
           
            // Cockpit settings, map offsets, place markers and the route are saved here.
            // logroute.txt is the file WinLoad reads back on the next start.
            xmlconfig(true); //////驾驶仓参数保存
            xmlmapoffset(true);    // 地图纠偏系数保存 

            PlaceMarkerManager.SavePlaceMarkerToFile();  //航点 对应到这里 

            logroute(true, System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "logroute.txt");

            System.Console.WriteLine(serialreaderthread.IsAlive);
            // The separately started process_plane is killed only if it is still running, because
            // HasExited is true once it has ended.
            if (process_plane != null)
            {
                if (process_plane.HasExited == false)
                    process_plane.Kill();
            }
            if (mqttClient != null)
            {
                if (mqttClient.IsConnected) 
                    mqttClient.Disconnect();
            }
            KmlAutoLoader.Stop();
            HttpPostThread.Stop();
            log.Info("Form_FormClosing done");
            // Process.Kill ends the process at once, without normal shutdown. The short sleep
            // leaves a moment for the stop calls and logging above before that happens.
            System.Threading.Thread.Sleep(300);
            Process.GetCurrentProcess().Kill();

        }


        #region WinLoad
        private void winWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Pending Windows Forms messages are processed before the load work starts.
            System.Windows.Forms.Application.DoEvents();
            WinLoad(false);
        }

        void WinLoad(bool bWinForm = true)
        {
            // 根据配置开启或关闭升级更新提示
            if (CStaticApp.getConfig("update_gcs_enable") != null)
            {
                // Only the exact text "true" enables the update tip, and a missing key disables
                // it. This check and the update check run on every call, before the guard below.
                bool update_gcs_enable = ("true" == CStaticApp.getConfig("update_gcs_enable"));
                CStaticApp.cdapp.cMenuWpf.SetGCSUpdateTipCheck(update_gcs_enable);
            }
            else
            {
                CStaticApp.cdapp.cMenuWpf.SetGCSUpdateTipCheck(false);
            }

            CheckGCSUpdate();// 检查软件升级

            // A repeat call, once the line list and serial thread exist, returns here, so worker
            // threads and services are started at most once.
            if (mapControl1.LineList != null
                && mapControl1.LineList != null
                && (serialreaderthread != null))//加载过程中调用此方法
            {
                log.Info("WinLoad" + (bWinForm == true ? "true" : "false") + "return");
                return;
            }
            log.Info("WinLoad" + (bWinForm == true ? "true" : "false"));

            // The map and the status message view share the same LineList instance.
            mapControl1.LineList = LineList;
           
            WPF_StatusMessage.SetLineList = LineList;
            //wpf航线参数
            surveyUI.map = mapControl1;
            inspectionUI.map = mapControl1;
            strategicPlanningUI.map = mapControl1;
            //起点控件初始化
            startlineInit(mapControl1.Mission.startPointInfo.Position.Lat.ToString("0.0000000")
                , mapControl1.Mission.startPointInfo.Position.Lng.ToString("0.0000000")
                        , mapControl1.Mission.startPointInfo.Alt, 16, (int)mapControl1.Mission.startPointInfo.Radius, 1, 0, 0, 1, 0
                , 30, 30, 0, 1);//

            //降落点控件初始化
            landlineInit(mapControl1.Mission.homeInfo.Position.Lat.ToString("0.0000000")
                , mapControl1.Mission.homeInfo.Position.Lng.ToString("0.0000000")
                , mapControl1.Mission.homeInfo.Alt, 16, (int)mapControl1.Mission.homeInfo.LandingLoiterPointRadius, 1, 0, 2, 1, 0, 300
                , 150, 0, 0.0, 150, 400, 50, 60, 18, 0, 0);

            InitDeveloperForm();
            initZedGraphForm();

            // If a route was saved at the last shutdown, it is loaded with path drawing turned
            // off, so the path is not redrawn once per point, and then redrawn once.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "logroute.txt"))
            {
                Map.Mission.isDrawPath = false;
                readQGC110wpfile(System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "logroute.txt", false);
                mapControl1.Mission.isDrawPath = true;
                Map.Mission.redrawPath();
            }

            try
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["CStatusView"] != null)
                {
                    // The CStatusView connection string must parse as a Boolean; any error is only
                    // logged.
                    Map.SetTcpUdpMqttStatusVisible(Boolean.Parse(System.Configuration.ConfigurationManager.ConnectionStrings["CStatusView"].ConnectionString));
                }
            }
            catch (Exception ex)
            {
                log.Error("get CStatus exception1");
            }

            try
            {
                // This runs after the CStatusView block, so when KMLAutoLoad can be read, its
                // value decides the visibility. Convert.ToInt32 on a missing key gives 0, which
                // hides the status and the server-connected panel; a non-numeric value throws and
                // is only logged.
                Map.SetTcpUdpMqttStatusVisible(Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["KMLAutoLoad"]) != 0);
                CStaticApp.cdapp.FlightSetOthers.GetServerConnected.Visibility = (System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["KMLAutoLoad"]) == 0 ? Visibility.Collapsed : Visibility.Visible);
            }
            catch (Exception ex)
            {
                log.Error("get CStatus exception2");
            }

            try
            {
                // MQTT starts only when the setting is exactly "true". Missing ip or serverPoint
                // entries throw and are caught below, and user and password default to empty.
                if (System.Configuration.ConfigurationManager.AppSettings["MQTT"] == "true")
                {
                    string ip = System.Configuration.ConfigurationManager.ConnectionStrings["ip"].ConnectionString;
                    string serverPoint = System.Configuration.ConfigurationManager.ConnectionStrings["serverPoint"].ConnectionString;
                    string user = "";
                    string passward = "";
                    if (System.Configuration.ConfigurationManager.ConnectionStrings["user"] != null)
                    {
                        user = System.Configuration.ConfigurationManager.ConnectionStrings["user"].ConnectionString;

                    }
                    if (System.Configuration.ConfigurationManager.ConnectionStrings["passward"] != null)
                    {
                        passward = System.Configuration.ConfigurationManager.ConnectionStrings["passward"].ConnectionString;
                    }

                    if (ip != null && !ip.Equals("") && serverPoint != null && !serverPoint.Equals(""))
                    {
                        int port = Convert.ToInt32(serverPoint);
                        // A new random client id is made on each start.
                        string clientId = Guid.NewGuid().ToString();
                        // IPAddress.Parse needs a literal address, so a host name throws here and
                        // MQTT is skipped.
                        mqttClient = new uPLibrary.Networking.M2Mqtt.MqttClient(System.Net.IPAddress.Parse(ip), port, false, null);
                        // The result of the connect attempt is stored in the shared state so that
                        // other code can read it.
                        CStaticApp.comPort.MAV.cs.mqttConnectState = mqttClient.Connect(clientId, user, passward);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("mqttClient error");
            }
            try
            {
                // The HTTP post thread starts only when the URL, ManufactureID and UASID are all
                // present and non-empty; WinCloseing stops it.
                if ((System.Configuration.ConfigurationManager.AppSettings["HTTPURL"] != null && System.Configuration.ConfigurationManager.AppSettings["HTTPURL"] != "") && (System.Configuration.ConfigurationManager.AppSettings["ManufactureID"] != null && System.Configuration.ConfigurationManager.AppSettings["ManufactureID"] != "") && (System.Configuration.ConfigurationManager.AppSettings["UASID"] != null && System.Configuration.ConfigurationManager.AppSettings["UASID"] != ""))
                {
                    HttpPostThread.Url = System.Configuration.ConfigurationManager.AppSettings["HTTPURL"];
                    HttpPostThread.UASID = System.Configuration.ConfigurationManager.AppSettings["UASID"];
                    HttpPostThread.ManufactureID = System.Configuration.ConfigurationManager.AppSettings["ManufactureID"];
                    HttpPostThread.Start();
                    Console.WriteLine("http post start");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("http post error");
            }
            try
            {
                // KML auto-loading uses the same KMLAutoLoad value that set the status visibility
                // above; WinCloseing stops the loader.
                if (System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["KMLAutoLoad"]) != 0)
                {
                    KmlAutoLoader.Start();
                    Console.WriteLine("KmlAutoLoader start");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("kml ip error");
            }
            try
            {
                // The simulated pod, joystick and gauges panels are shown only when their setting
                // is exactly "true"; nothing here hides them.
                if (System.Configuration.ConfigurationManager.AppSettings["Simulatepod"] == "true")
                {
                    CStaticApp.cdapp.FlightSetOthers.GetsimulatedPodPanel.Visibility = System.Windows.Visibility.Visible;
                    Console.WriteLine("Simulatepod start");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Simulatepod ip error");
            }
            try
            {
                if (System.Configuration.ConfigurationManager.AppSettings["Joystick"] == "true")
                {
                    CStaticApp.cdapp.FlightSetOthers.GetjoystickPanel.Visibility = System.Windows.Visibility.Visible;
                    Console.WriteLine("Joystick start");

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Joystick ip error");
            }
            try
            {
                if (System.Configuration.ConfigurationManager.AppSettings["Gauges"] == "true")
                {
                    CStaticApp.cdapp.FlightSetOthers.GetgaugesPanel.Visibility = System.Windows.Visibility.Visible;
                    Console.WriteLine("Gauges start");

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Gauges ip error");
            }

            // 菜单隐藏状态
            if (CStaticApp.config["menu_autohide"] == null)
            {
                CStaticApp.config["menu_autohide"] = "false";
            }


            // The worker threads are background threads, so they do not keep the process alive.
            // WinCloseing clears each one's run flag and joins it.
            joystickthread = new Thread(new ThreadStart(joysticksend));
            joystickthread.IsBackground = true;
            joystickthread.Priority = System.Threading.ThreadPriority.AboveNormal;
            joystickthread.Name = "Main joystick sender";
            joystickthread.Start();

            serialreaderthread = new Thread(new ThreadStart(SerialReader));
            serialreaderthread.IsBackground = true;
            serialreaderthread.Name = "Main Serial reader";
            serialreaderthread.Priority = System.Threading.ThreadPriority.AboveNormal;
            serialreaderthread.Start();

            mysoundplayer = new MySoundPlayer();
            mysoundplayer.Start();
            // Airports and place markers load on pool threads, so the UI thread does not wait for
            // them.
            ThreadPool.QueueUserWorkItem(BGLoadAirports);
            ThreadPool.QueueUserWorkItem(BGLoadPlaceMarkers);

            // The load time is measured from Program.starttime to this point, after the threads
            // above have started.
            UAV.Utilities.Tracking.AddTiming("AppLoad", "Load Time", (DateTime.Now - Program.starttime).TotalMilliseconds, "");

            mainLoopThread = new Thread(mainloop);
            mainLoopThread.Name = "Mainloop";
            mainLoopThread.IsBackground = true;
            mainLoopThread.Start();

            // The start, landing and home paths are drawn once now that the route and panels are
            // set up.
            CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);

            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            CStaticApp.cdapp.SetSelectedMap(Map.mapControlBase.MapProvider.Name);

            // A saved DEM server is applied. Otherwise the current default is applied, which also
            // writes config["DemServer"], so the following SetSelectedDemServer reads a value that
            // was just stored.
            if (CStaticApp.getConfig("DemServer") != null && CStaticApp.getConfig("DemServer") != "")
            {
                CStaticApp.cdapp.ChangeDemServer(CStaticApp.getConfig("DemServer"));
                CStaticApp.cdapp.SetSelectedDemServer(CStaticApp.getConfig("DemServer"));
            }
            else
            {
                CStaticApp.cdapp.ChangeDemServer(((int)srtm.currentServer).ToString());
                CStaticApp.cdapp.SetSelectedDemServer(CStaticApp.getConfig("DemServer"));
            }

            // With no saved station role, "Main" is used.
            if (CStaticApp.getConfig("MainAssistant") != null && CStaticApp.getConfig("MainAssistant") != "")
            {
                CStaticApp.cdapp.SetMainAssistant(CStaticApp.getConfig("MainAssistant"));
            }
            else
            {
                CStaticApp.cdapp.SetMainAssistant("Main");
            }

            // 设置地图偏移在地图加载完毕后
            Point pt = Map.GetMapOffset(Map.mapControlBase.MapProvider.Name);
            Map.mapControlBase.MapProvider.Projection.CorrectOffsetBearing = pt.X;
            Map.mapControlBase.MapProvider.Projection.CorrectOffsetDistance = pt.Y;
            Map.SetCorrectOffsetStatus(pt.X, pt.Y);
            
            try
            {
                // When AutoView is exactly "true", the graph, simulated pod and gauges views are
                // opened at startup.
                if (System.Configuration.ConfigurationManager.AppSettings["AutoView"] == "true")
                {
                    zedGraphFrom.Visible = true;
                    simulatedPodImagingForm.Visibility = System.Windows.Visibility.Visible;
                    guagesForm.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("AutoView error");
            }
        }
        #endregion
    }
}
