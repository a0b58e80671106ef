/*
 * Runs a background loop that turns the current mission into KML files in a "Google Earth Viewer"
 * folder beside the executable, and keeps an aircraft-position file refreshed. Start launches
 * ThreadRunner on a new thread, and Stop clears the shared static Run flag, which the loop checks
 * once per pass. Each pass asks GetKmlCircleDic for a dictionary of circle points keyed by
 * waypoint number strings plus "S", "LL", "P" and "L". When that dictionary differs from
 * LastKmlCircleDic, CalKmlCirclePointData writes tangent bearings into it, GenFlightRouteKmlFile
 * draws arcs and connecting lines, and the route file is sent over MQTT and to KmlAutoLoader.
 * After that, every successful pass rewrites the position KML from live telemetry; the bearing
 * math works in Web Mercator pixels at zoom 16.
 */
using GMap.NET;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using UAV.Utilities;

namespace UAV
{
    /// <summary>
    /// Every member is static, so the worker thread, the run flag and the last route dictionary are
    /// shared by the whole process.
    /// </summary>
    class GoogleEarthViewerRunner
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Kept so Start can check whether the previous worker is still alive.
        /// </summary>
        private static Thread thread = null;

        //线程运行标识
        public static bool Run = false;
        //上次生成的KML航线画圆点字典
        private static Dictionary<string, KmlCirclePoint> LastKmlCircleDic = null;

        //保存文件目录位置
        private static string SaveFileDirectory = Path.Combine(Application.StartupPath, "Google Earth Viewer");
        //飞机模型文件路径
        private static string model1path = Path.Combine(Application.StartupPath, "Google Earth Viewer", "Plane.dae");
        //飞机模型文件路径
        private static string model2path = @"";

        //墨卡托投影的经纬度范围
        private static readonly double MinLatitude = -85.05112878;
        /// <summary>
        /// At ±90° the log term in FromLatLngToPixel divides by zero and becomes infinite, so
        /// latitudes are clipped to ±85.05112878 before projecting, the latitude where the square
        /// Web Mercator map ends.
        /// </summary>
        private static readonly double MaxLatitude = 85.05112878;
        private static readonly double MinLongitude = -180;
        private static readonly double MaxLongitude = 180;


        /// <summary>
        /// 开启
        /// </summary>
        public static void Start()
        {
            // Starts a new worker when none exists, when the previous one has ended, or when Run
            // is false.
            if (thread == null || !thread.IsAlive || !Run)
            {
                // IsBackground is never set, so this is a foreground thread and keeps the process
                // running until the loop sees Run false.
                thread = new Thread(ThreadRunner);
                thread.Start();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Stop()
        {
            // Only clears the flag and does not wait; the current pass, including any file writes
            // and the 10 ms sleep, finishes before the while test ends the loop.
            Run = false;
        }

        /// <summary>
        /// 线程运行方法
        /// </summary>
        private static void ThreadRunner()
        {
            // Run is set here on the worker rather than in Start, so it still reads false from the
            // moment Start returns until the new thread reaches this line.
            Run = true;
            // Local to this thread, so each thread started by Start writes and opens the launcher
            // KML once, on its own first successful pass.
            Boolean firstRun = true;
            while (Run)
            {
                // One try covers the whole pass, so any exception is logged and the loop goes on;
                // because the Sleep call sits inside it, a pass that throws is followed by the
                // next one without the 10 ms pause.
                try
                {
                    //如果文件路径不存在
                    if (!Directory.Exists(SaveFileDirectory))
                    {
                        // CreateDirectory returns a DirectoryInfo, whose string form (the path) is
                        // what gets logged.
                        log.Info("google:" + Directory.CreateDirectory(SaveFileDirectory));
                    }

                    // Filled by GetKmlCircleDic even when that call returns false.
                    Dictionary<string, KmlCirclePoint> crclist;
                    //获得最新生成的KML航线画圆点字典
                    if (GetKmlCircleDic(out crclist))
                    {
                        //最新生成的KML航线画圆点字典不为空
                        if (crclist != null)
                        {
                            // The launcher is written only on the first successful pass, so its
                            // camera center and range come from that first route and later edits
                            // do not move the view. It refers to the route and position files by
                            // absolute path; both are written later in this pass, the route file
                            // only when the dictionary has changed, which on the process's first
                            // pass is always so because LastKmlCircleDic starts null.
                            if (firstRun)
                            {
                                firstRun = false;
                                GenGoogleEarthUpdaterKml(crclist, "google_earth_updater.kml", "current_flight_route.kml", "plane_position.kml");
                                // Passing the .kml path to explorer.exe opens it with whatever
                                // program the system associates with KML files.
                                System.Diagnostics.Process.Start("explorer.exe", Path.Combine(SaveFileDirectory, "google_earth_updater.kml"));

                            }
                            //如果画圆点字典和上次的不同
                            if (!CompareKmlCircleDic(crclist, LastKmlCircleDic))
                            {
                                //上次生成的KML航线画圆点字典 = 生成的画圆点字典
                                LastKmlCircleDic = crclist;
                                //处理计算画圆点字典数据
                                CalKmlCirclePointData(crclist);
                                //生成当前飞行航线KML文件
                                GenFlightRouteKmlFile(crclist, SaveFileDirectory, "current_flight_route.kml");


                                //如果Mqtt连接存在且已连接
                                if (CStaticApp.cdapp.mqttClient != null && CStaticApp.cdapp.mqttClient.IsConnected)
                                {
                                    // Reached only when the route changed. The MQTT send and the
                                    // KmlAutoLoader send below each have their own try, so a
                                    // failure in one does not stop the other. The topic comes from
                                    // the connectionStrings entry "Topic_route"; a missing entry
                                    // makes the indexer return null and the ToString call throw,
                                    // which this catch logs.
                                    try
                                    {
                                        //取得订阅话题
                                        String Topic_route = System.Configuration.ConfigurationManager.ConnectionStrings["Topic_route"].ConnectionString.ToString();
                                        //发送航线KML文件字节
                                        BinaryReader currentFlightF = new BinaryReader(System.IO.File.OpenRead(Path.Combine(SaveFileDirectory, "current_flight_route.kml")));
                                        // ReadBytes asks for the whole stream length at once, so
                                        // the loop body runs once and the position then equals the
                                        // length.
                                        while (currentFlightF.BaseStream.Position < currentFlightF.BaseStream.Length)
                                        {
                                            // The whole file goes out as one message with
                                            // at-least-once delivery (QoS 1) and the retain flag
                                            // false.
                                            ushort mqtt_id = CStaticApp.cdapp.mqttClient.Publish(Topic_route, currentFlightF.ReadBytes((int)currentFlightF.BaseStream.Length), uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                                        }
                                        currentFlightF.Close();
                                    }
                                    catch (Exception exc)
                                    {
                                        log.Error(exc.Message + "\n" + exc.StackTrace);
                                    }
                                }
                                //发送航线KML文件字节
                                try
                                {
                                    // Sent whether or not MQTT is connected; it reads the file
                                    // that GenFlightRouteKmlFile wrote earlier in this pass.
                                    BinaryReader currentFlightF = new BinaryReader(File.OpenRead(Path.Combine(SaveFileDirectory, "current_flight_route.kml")));
                                    while (currentFlightF.BaseStream.Position < currentFlightF.BaseStream.Length)
                                    {
                                        KmlAutoLoader.SendWaypointKml(currentFlightF.ReadBytes((int)currentFlightF.BaseStream.Length));
                                    }
                                    currentFlightF.Close();
                                }
                                catch (Exception exc)
                                {
                                    log.Error(exc.Message + "\n" + exc.StackTrace);
                                }
                            }
                            //生成飞机位置KML文件
                            GenPlanePositionKml("plane_position.kml");
                        }
                        else
                        {
                            log.Error("run google earth error in update wp!");
                        }
                    }
                    else
                    {
                        // GetKmlCircleDic returns false both when the home tile is invalid,
                        // unavailable or ocean and when building the dictionary throws, so this
                        // message covers both cases.
                        log.Error("run google earth error,please check SRTM!");
                    }
                    // Paces the passes; the position file is rewritten at roughly this interval
                    // plus the time a pass takes.
                    Thread.Sleep(10);
                }
                catch (Exception exc)
                {
                    log.Error(exc.Message + "\n" + exc.StackTrace);
                }
            }
        }

        /// <summary>
        /// 更新当前任务航线KML文件（航点）
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="path"></param>
        /// <param name="saveFileName"></param>
        private static void GenFlightRouteKmlFile(Dictionary<string, KmlCirclePoint> dic, string path, string saveFileName)
        {
            //弧形和线段点集合
            List<List<PointLatLngAlt>> ArcPointsList = createArcPointsList(dic);
            // Both builders read the StartBearing and EndBearing values that CalKmlCirclePointData
            // has just written into dic, so in ThreadRunner that call must come before this
            // method.
            List<List<PointLatLngAlt>> LineEndpointsList = createLineEndpointsList(dic);

            // One style id, "flight_route", is shared by every line and point in the file.
            KmlDocument kmlWP = new KmlDocument("flight_route");
            kmlWP.CreateStyleNode("flight_route");
            //LineStyle文件，id样式名称、颜色、宽度
            kmlWP.AddLineStyle("flight_route", "#ff0000ff", "3");
            //IconStyle文件，id样式名称、图标
            kmlWP.AddIconStyle("flight_route", "");
            // Arcs go in first and straight legs second. Each list becomes its own line, and an
            // arc and the leg after it share an end position on the circle edge because both use
            // the same bearing and radius.
            foreach (List<PointLatLngAlt> list in ArcPointsList)
            {
                kmlWP.AddLine(list, "name", "flight_route", altitudeMode.absolute);
            }
            foreach (List<PointLatLngAlt> list in LineEndpointsList)
            {
                kmlWP.AddLine(list, "name", "flight_route", altitudeMode.absolute);
            }
            // The four special keys get localized labels from the resources, and numbered
            // waypoints are labeled with their number string; every mark sits at the circle center
            // at its absolute altitude.
            foreach (string key in dic.Keys)
            {
                KmlCirclePoint _KmlCirclePoint = dic[key];
                if (key == "S")
                {
                    kmlWP.AddPoint(new PointLatLngAlt(_KmlCirclePoint.Point, _KmlCirclePoint.Alt), Properties.Resources.TextStartPoint, "flight_route", altitudeMode.absolute);
                }
                else if (key == "LL")
                {
                    kmlWP.AddPoint(new PointLatLngAlt(_KmlCirclePoint.Point, _KmlCirclePoint.Alt), Properties.Resources.TextLandLoiterPoint, "flight_route", altitudeMode.absolute);
                }
                else if (key == "P")
                {
                    kmlWP.AddPoint(new PointLatLngAlt(_KmlCirclePoint.Point, _KmlCirclePoint.Alt), Properties.Resources.TextParachuteOpeningDescentAltitudePoint, "flight_route", altitudeMode.absolute);
                }
                else if (key == "L")
                {
                    kmlWP.AddPoint(new PointLatLngAlt(_KmlCirclePoint.Point, _KmlCirclePoint.Alt), Properties.Resources.TextLandPoint, "flight_route", altitudeMode.absolute);
                }
                else
                {
                    kmlWP.AddPoint(new PointLatLngAlt(_KmlCirclePoint.Point, _KmlCirclePoint.Alt), key, "flight_route", altitudeMode.absolute);
                }
            }
            // Overwrites the previous route file at the same path each time the route changes.
            kmlWP.Save(Path.Combine(path, saveFileName));
        }

        /// <summary>
        /// 生成谷歌地球启动器KML文件（NetworkLink）
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="saveFileName"></param>
        /// <param name="flightRouteFileName"></param>
        /// <param name="planePositionFileName"></param>
        private static void GenGoogleEarthUpdaterKml(Dictionary<string, KmlCirclePoint> dic, string saveFileName, string flightRouteFileName, string planePositionFileName)
        {
            // Bounding box of all circle centers; the extreme seed values make the first point set
            // all four bounds. This method runs only after GetKmlCircleDic returned true, which
            // happens only after it added the four special points, so the loop always sees values.
            double latMin = double.MaxValue;
            double lngMin = double.MaxValue;
            double latMax = double.MinValue;
            double lngMax = double.MinValue;
            foreach (KmlCirclePoint _KmlCirclePoint in dic.Values)
            {
                if (_KmlCirclePoint.Point.Lat > latMax)
                {
                    latMax = _KmlCirclePoint.Point.Lat;
                }
                if (_KmlCirclePoint.Point.Lat < latMin)
                {
                    latMin = _KmlCirclePoint.Point.Lat;
                }
                if (_KmlCirclePoint.Point.Lng > lngMax)
                {
                    lngMax = _KmlCirclePoint.Point.Lng;
                }
                if (_KmlCirclePoint.Point.Lng < lngMin)
                {
                    lngMin = _KmlCirclePoint.Point.Lng;
                }
            }
            // The camera range is the distance between the south-west and north-east corners of
            // that box; it is 0 when every center is the same point.
            double range = PointLatLngAlt.GetDistance(new PointLatLngAlt(latMin, lngMin), new PointLatLngAlt(latMax, lngMax));

            //写入谷歌地球启动器KML文件
            log.Info(Path.Combine(SaveFileDirectory, saveFileName) + Path.Combine(SaveFileDirectory, flightRouteFileName) + Path.Combine(SaveFileDirectory, planePositionFileName));
            try
            {
                using (StreamWriter swRPFirst = new StreamWriter(Path.Combine(SaveFileDirectory, saveFileName)))
                {
                    // Placeholders 0 to 4 receive, in order, the center longitude, the center
                    // latitude, the range, and the absolute paths of the route and position files;
                    // for example, latitudes 30.0 and 30.2 give a center latitude of 30.1.
                    swRPFirst.WriteLine(KmlFileFormatString.google_earth_updater,
                                        (lngMin + lngMax) / 2,
                                        (latMin + latMax) / 2,
                                        range,
                                        Path.Combine(SaveFileDirectory, flightRouteFileName),
                                        Path.Combine(SaveFileDirectory, planePositionFileName));
                    swRPFirst.Close();
                }
            }
            catch (Exception exc)
            {
                log.Error("GenGoogleEarthUpdaterKml:" + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// 更新谷歌地球飞机位置KML文件
        /// </summary>
        /// <param name="saveFileName"></param>
        private static void GenPlanePositionKml(String saveFileName)
        {
            // Written on every successful pass, whether or not the route changed. There is no try
            // here, so an IO error goes to the outer catch in ThreadRunner and that pass skips its
            // sleep.
            using (StreamWriter swRPFirst = new StreamWriter(Path.Combine(SaveFileDirectory, saveFileName)))
            {
                // Placeholders 0 to 7 take longitude, latitude, altitude above sea level, yaw
                // shifted by −180 degrees (yaw 90 becomes −90), pitch, roll and the two model
                // paths, the second of which is empty.
                swRPFirst.WriteLine(KmlFileFormatString.robot_position,
                                    CStaticApp.comPort.MAV.cs.lng, //经度
                                    CStaticApp.comPort.MAV.cs.lat, //纬度
                                    CStaticApp.comPort.MAV.cs.altasl, //海拔
                                    CStaticApp.comPort.MAV.cs.yaw - 180, //偏航
                                    CStaticApp.comPort.MAV.cs.pitch, //俯仰
                                    CStaticApp.comPort.MAV.cs.roll, //横滚
                                    model1path, model2path);
            }
        }

        /// <summary>
        /// 得到Kml航线画圆点字典
        /// </summary>
        /// <param name="dic">待赋值画圆点字典</param>
        /// <returns>获取是否成功</returns>
        public static Boolean GetKmlCircleDic(out Dictionary<string, KmlCirclePoint> dic)
        {
            // Assigned first so the caller always gets a non-null dictionary; on a false return it
            // may be empty or partly filled.
            dic = new Dictionary<string, KmlCirclePoint>();

            double homeAlt;
            // The home ground elevation from SRTM is added to every height whose type flag is 0,
            // turning it into an absolute height. With homeAlt 120 and a height of 100, type 0
            // gives 220 and any other type gives 100.
            srtm.tiletype homeTileType = srtm.getAltitude(out homeAlt, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lat, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lng, 0);
            //无法获取起飞点高度
            if (homeTileType == srtm.tiletype.invalid || homeTileType == srtm.tiletype.unavailable)
            {
                return false;
            } else if (homeTileType == srtm.tiletype.ocean)
            {
                //不能将起飞点设置在海上
                return false;
            }
            try
            {
                //航点记录
                foreach (ModelsM.Line line in CStaticApp.cdapp.LineList) // put's home alt on every wp.
                {
                    // One entry per mission line, keyed by its id as a string. Later code looks up
                    // keys "1" to "n", where n is wayPointList.Count, and CalKmlCirclePointData
                    // takes n as Count minus 4, so the ids must run 1..n with no gaps. A repeated
                    // id overwrites the earlier entry.
                    KmlCirclePoint _KmlCirclePoint = new KmlCirclePoint();
                    _KmlCirclePoint.Id = line.id;
                    _KmlCirclePoint.ChangeAltitudeMode = line.altitude;
                    _KmlCirclePoint.Radius = line.radius;
                    // Any direction other than 1 becomes −1; CalCircleRoute sweeps bearings upward
                    // for 1 and downward otherwise.
                    _KmlCirclePoint.Direction = line.direction == 1 ? 1 : -1;
                    _KmlCirclePoint.Alt = line.hight + (line.hightType == 0 ? homeAlt : 0);
                    // Ids are 1-based indexes into wayPointList; an id past its end throws, and
                    // the catch below turns that into a false return.
                    _KmlCirclePoint.Point = CStaticApp.cdapp.Map.Mission.wayPointList[line.id - 1].WayPointPosition;
                    // Scaled by 360, so a stored 1 becomes 360; CalCircleRoute treats the value as
                    // degrees.
                    _KmlCirclePoint.MinAngular = line.minAngular * 360;   //最小偏航角
                    _KmlCirclePoint.WaypointType = line.lineType;

                    dic[line.id.ToString()] = _KmlCirclePoint;
                }

                //开始航点
                KmlCirclePoint startPoint = new KmlCirclePoint();
                startPoint.Id = 2;  //开始航点的id为2，似乎没有意义
                startPoint.ChangeAltitudeMode = 0;
                startPoint.Radius = CStaticApp.cdapp.Map.Mission.startPointInfo.Radius;
                startPoint.Direction = CStaticApp.cdapp.Map.Mission.startPointInfo.Direction;
                startPoint.Alt = CStaticApp.cdapp.Map.Mission.startPointInfo.Alt + (CStaticApp.cdapp.startLine.hightType == 0 ? homeAlt : 0);
                startPoint.Point = CStaticApp.cdapp.Map.Mission.startPointInfo.Position;
                startPoint.MinAngular = 0;   //最小偏航角
                // Type 1 marks a circling point. CalCircleRoute draws arcs only for type 1, and
                // calculateLineEndpoints leaves or enters type 1 points at their circle edge; type
                // 0 points are joined at their centers.
                startPoint.WaypointType = 1;

                //降落盘旋点
                KmlCirclePoint landLine = new KmlCirclePoint();
                landLine.Id = 0;  //降落盘旋点的id为0
                landLine.ChangeAltitudeMode = CStaticApp.cdapp.landLine.altitude;
                landLine.Radius = CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius;
                landLine.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
                // The loiter height has its own type flag, separate from the one used for the
                // landing point.
                landLine.Alt = CStaticApp.cdapp.landLine.landingLoiterPointHeight + (CStaticApp.cdapp.landLine.landingLoiterPointHeightType == 0 ? homeAlt : 0);
                landLine.Point = CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition;
                landLine.MinAngular = 0;   //最小偏航角
                landLine.WaypointType = 1;

                //伞降点
                KmlCirclePoint parachutePoint = new KmlCirclePoint();
                parachutePoint.Id = -1;   //伞降点的id为-1表示在降落点的垂直上方
                parachutePoint.ChangeAltitudeMode = 0;
                // Radius 1 and type 0 mean no circle is drawn here, so legs meet the parachute
                // point at its center.
                parachutePoint.Radius = 1;
                parachutePoint.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
                // Always the home ground elevation plus the parachute height, with no height-type
                // flag.
                parachutePoint.Alt = homeAlt + CStaticApp.cdapp.landLine.parachuteeHeight;
                // Same position as the landing point "L", so the final leg drawn between them is
                // vertical.
                parachutePoint.Point = CStaticApp.cdapp.Map.Mission.homeInfo.Position;
                parachutePoint.MinAngular = 0;   //最小偏航角
                parachutePoint.WaypointType = 0;

                // ChangeAltitudeMode, Radius and Direction keep whatever KmlCirclePoint defaults
                // to; in the leg builders "L" is used only as the lower end of the final segment.
                KmlCirclePoint landPoint = new KmlCirclePoint();
                landPoint.Id = 3;  //盘旋降落点的id为3，似乎没有意义
                landPoint.Point = CStaticApp.cdapp.Map.Mission.homeInfo.Position;
                landPoint.Alt = CStaticApp.cdapp.Map.Mission.homeInfo.Alt + (CStaticApp.cdapp.landLine.hightType == 0 ? homeAlt : 0);
                landPoint.Point = CStaticApp.cdapp.Map.Mission.homeInfo.Position;
                landPoint.MinAngular = 0;
                landPoint.WaypointType = 0;

                // Added after the numbered entries, so the dictionary holds n + 4 entries, and
                // CalKmlCirclePointData derives the waypoint count from that total.
                dic["S"] = startPoint;
                dic["LL"] = landLine;
                dic["P"] = parachutePoint;
                dic["L"] = landPoint;

                return true;
            }
            catch (Exception exc)
            {
                log.Error("GenGoogleEarthUpdaterKml:" + exc.Message + exc.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 比较两个画圆点字典
        /// </summary>
        /// <param name="dic1">比较字典1</param>
        /// <param name="dic2">比较字典2</param>
        /// <returns>比较结果</returns>
        private static Boolean CompareKmlCircleDic(Dictionary<string, KmlCirclePoint> dic1, Dictionary<string, KmlCirclePoint> dic2)
        {
            // The first pass has LastKmlCircleDic null, so it always counts as changed.
            if (dic1 == null && dic2 == null) return true;
            if (dic1 == null || dic2 == null) return false;
            // Once the counts are equal, it is enough to check that each key of dic1 is in dic2
            // with an equal point.
            if (dic1.Count != dic2.Count) return false;
            Boolean result = true;
            foreach (KeyValuePair<string, KmlCirclePoint> kvp in dic1) //? 用枚举器遍历判断
            {
                if (!dic2.ContainsKey(kvp.Key))
                {
                    result = false;
                    break;
                }
                if (!CompareKmlCirclePoint(dic1[kvp.Key], dic2[kvp.Key]))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 比较两个画圆点信息
        /// </summary>
        /// <param name="kcp1">比较点1</param>
        /// <param name="kcp2">比较点2</param>
        /// <returns>比较结果</returns>
        private static Boolean CompareKmlCirclePoint(KmlCirclePoint kcp1, KmlCirclePoint kcp2)
        {
            // Compares the input fields with exact double equality. StartBearing, EndBearing and
            // Overlap are left out, which lets a fresh dictionary, whose bearings are not yet set,
            // match the stored one. ThreadRunner stores the same dictionary object in
            // LastKmlCircleDic before CalKmlCirclePointData writes those bearings into it.
            Boolean result = kcp1.Point.Lat == kcp2.Point.Lat
                                     && kcp1.Point.Lng == kcp2.Point.Lng
                                     && kcp1.Alt == kcp2.Alt
                                     && kcp1.Radius == kcp2.Radius
                                     && kcp1.Direction == kcp2.Direction
                                     && kcp1.ChangeAltitudeMode == kcp2.ChangeAltitudeMode
                                     && kcp1.MinAngular == kcp2.MinAngular
                                     && kcp1.WaypointType == kcp2.WaypointType;
            return result;
        }


        #region 造线和绕弧的方法

        /// <summary>
        /// 计算线段端点集合
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static List<List<PointLatLngAlt>> createLineEndpointsList(Dictionary<string, KmlCirclePoint> dic)
        {
            // Builds the straight legs in flight order: S to 1, each i to i+1, n to LL (or S
            // straight to LL when there are no waypoints), then LL to P and P to L. With three
            // waypoints that is S→1, 1→2, 2→3, 3→LL, LL→P and P→L, six lists. A missing key from
            // "1" to "n" throws KeyNotFoundException.
            List<List<PointLatLngAlt>> PointsListList = new List<List<PointLatLngAlt>>();
            //基准点arc和线段码值必须一致

            //有航点时
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
            {
                //1、开始点到航点1
                PointsListList.Add(calculateLineEndpoints(dic["S"], dic["1"]));

                //2、航点n到航点n+1
                for (int i = 1; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    // Here n is wayPointList.Count, which must equal the number of numbered
                    // dictionary entries.
                    PointsListList.Add(calculateLineEndpoints(dic[i.ToString()], dic[(i + 1).ToString()]));
                }

                //3、航点last到降落盘旋点
                PointsListList.Add(calculateLineEndpoints(dic[CStaticApp.cdapp.Map.Mission.wayPointList.Count.ToString()], dic["LL"]));
            }
            //没有航点时
            else
            {
                //1、开始点到降落盘旋点
                PointsListList.Add(calculateLineEndpoints(dic["S"], dic["LL"]));
            }

            //4、降落盘旋点到伞降点
            PointsListList.Add(calculateLineEndpoints(dic["LL"], dic["P"]));


            //5、伞降点到降落点
            List<PointLatLngAlt> parachutePointToLandPointList = new List<PointLatLngAlt>();
            // P and L share the home position, so this leg is a vertical drop from the parachute
            // altitude to the landing altitude; it is added directly rather than through
            // calculateLineEndpoints.
            parachutePointToLandPointList.Add(new PointLatLngAlt(dic["P"].Point, dic["P"].Alt));
            parachutePointToLandPointList.Add(new PointLatLngAlt(dic["L"].Point, dic["L"].Alt));
            PointsListList.Add(parachutePointToLandPointList);

            return PointsListList;
        }

        /// <summary>
        /// 计算弧线点集合
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static List<List<PointLatLngAlt>> createArcPointsList(Dictionary<string, KmlCirclePoint> dic)
        {
            // Collects the circling arcs in flight order. The ChangeAltitudeMode of the point
            // being flown to decides where a height change happens. Mode 1 climbs or descends on
            // the previous point's circle, and mode 2 climbs on the previous circle but descends
            // on the arriving point's own circle. Mode 0 adds no spiral and leaves the change to
            // the sloped leg from calculateLineEndpoints.
            List<List<PointLatLngAlt>> PointsListList = new List<List<PointLatLngAlt>>();
            KmlCirclePoint waypoint = null;
            KmlCirclePoint nextWaypoint = null;

            //被基准绕的弧
            waypoint = dic["S"];
            // A full turn around the start point at constant height; CalCircleRoute gets bearings
            // 0 to 360, and with direction 1 that sweeps the whole circle.
            PointsListList.Add(CalCircleRoute(waypoint.Point, waypoint.Radius, waypoint.Alt, waypoint.Alt, 0, 360, waypoint.Direction, waypoint.WaypointType, waypoint.MinAngular));

            //航线有航点时
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
            {
                //基准绕着弧运动遇到高度渐变影响线段长度的处理
                KmlCirclePoint kcprefer = null;
                KmlCirclePoint kcrefer = null;
                KmlCirclePoint kcrefer_next = null;

                //刚开始开始点是基准点
                kcrefer = dic["S"];
                kcrefer_next = dic["1"];

                //起始点的基准绕着弧运动遇到高度渐变影响线段长度的处理
                if (kcrefer_next.ChangeAltitudeMode == 1 && kcrefer.Alt != kcrefer_next.Alt)
                {
                    // The start circle spirals from its own height to waypoint 1's height when
                    // waypoint 1 uses mode 1 and the two heights differ.
                    PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, kcrefer_next.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                }
                else if (kcrefer_next.ChangeAltitudeMode == 2 && kcrefer.Alt != kcrefer_next.Alt)
                {
                    // With mode 2 the end height is the larger of the two, so only a climb spirals
                    // here. When waypoint 1 is lower, this is a level arc and the descent is drawn
                    // on waypoint 1's own circle inside the loop.
                    PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, (kcrefer_next.Alt > kcrefer.Alt) ? kcrefer_next.Alt : kcrefer.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                }

                //生成普通航点的基准绕着弧运动点
                for (int i = 1; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    //基准绕着弧运动遇到高度渐变影响线段长度的处理
                    //获得航点1,2的刚开始开始点是航点1
                    //获得航点2,3的刚开始开始点是航点2
                    if (i == 1)
                    {
                        // The point before waypoint i: S for i = 1, otherwise waypoint i − 1.
                        kcprefer = dic["S"];
                    }
                    else
                    {
                        kcprefer = dic[(i - 1).ToString()];
                    }

                    kcrefer = dic[i.ToString()];
                    kcrefer_next = dic[(i + 1).ToString()];

                    //航点之间高度渐降
                    Boolean isOverlap = false;
                    // A mode 2 descent into waypoint i spirals down on i's own circle, from the
                    // previous height to its own height. isOverlap then suppresses the plain level
                    // arc below unless a spiral toward the next point is drawn instead. With a
                    // previous height of 200, waypoint i at 120 and radius 40, this is two full
                    // turns plus the sweep to the exit bearing.
                    if (kcrefer.ChangeAltitudeMode == 2 && kcrefer.Alt < kcprefer.Alt)
                    {
                        isOverlap = true;
                        PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcprefer.Alt, kcrefer.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                    }

                    //该航点有根据下个航点高度渐变影响线段长度的处理
                    if (kcrefer_next.ChangeAltitudeMode == 1 && kcrefer.Alt != kcrefer_next.Alt)
                    {
                        PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, kcrefer_next.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                    }
                    else if (kcrefer_next.ChangeAltitudeMode == 2 && kcrefer.Alt != kcrefer_next.Alt)
                    {
                        PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, (kcrefer_next.Alt > kcrefer.Alt) ? kcrefer_next.Alt : kcrefer.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                    }
                    //非specialcase情况，基础的画弧，有特殊情况存在时将不画该弧
                    else if (!isOverlap)
                    {
                        // Level arc from the entry bearing to the exit bearing, drawn only when no
                        // spiral covers this waypoint.
                        PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, kcrefer.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                    }

                    //该航点有最小偏航角时
                    if (kcrefer.MinAngular > 0)
                    {
                        // Adds another level arc with the same arguments as the plain one; inside
                        // CalCircleRoute, a MinAngular larger than the swept angle adds a full
                        // extra turn.
                        PointsListList.Add(CalCircleRoute(kcrefer.Point, kcrefer.Radius, kcrefer.Alt, kcrefer.Alt, kcrefer.StartBearing, kcrefer.EndBearing, kcrefer.Direction, kcrefer.WaypointType, kcrefer.MinAngular));
                    }
                }

                //最后航点到降落盘旋点
                //获得区间判断刚开始开始点
                if (CStaticApp.cdapp.Map.Mission.wayPointList.Count == 1)
                {
                    // waypoint is the point before the last one, which is S when there is only one
                    // waypoint.
                    waypoint = dic["S"];
                }
                else
                {
                    waypoint = dic[(CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1).ToString()];
                }

                //最后航点
                nextWaypoint = dic[CStaticApp.cdapp.Map.Mission.wayPointList.Count.ToString()];

                //航点间的特殊情况，不画弧
                if (waypoint.Alt == nextWaypoint.Alt
                    || nextWaypoint.ChangeAltitudeMode == 0
                    || nextWaypoint.ChangeAltitudeMode == 1
                    || (nextWaypoint.ChangeAltitudeMode == 2 && nextWaypoint.Alt > waypoint.Alt))
                {
                    //最后航点和降落盘旋点间的特殊情况，不画弧
                    if (nextWaypoint.Alt ==
                        dic["LL"].Alt ||
                        dic["LL"].ChangeAltitudeMode == 0 ||
                        (dic["LL"].ChangeAltitudeMode == 2 && dic["LL"].Alt < waypoint.Alt))
                    {
                        // The last waypoint gets a level arc only when both conditions hold.
                        // First, it has no descent on its own circle: equal height, mode 0, mode
                        // 1, or a mode 2 climb. Second, LL is at the same height, uses mode 0, or
                        // uses mode 2 with a height below waypoint's, the point before the last.
                        PointsListList.Add(CalCircleRoute(nextWaypoint.Point, nextWaypoint.Radius, nextWaypoint.Alt, nextWaypoint.Alt, nextWaypoint.StartBearing, nextWaypoint.EndBearing, nextWaypoint.Direction, nextWaypoint.WaypointType, nextWaypoint.MinAngular));
                    }
                }
                //航点和降落盘旋点间的根据航点高度渐变影响线段长度的处理
                if (dic["LL"].ChangeAltitudeMode == 1 ||
                    (dic["LL"].ChangeAltitudeMode == 2 && nextWaypoint.Alt < dic["LL"].Alt))
                {
                    // Spiral on the last waypoint's circle up or down to LL's height when LL uses
                    // mode 1, or when LL climbs under mode 2; with mode 1 and equal heights this
                    // is a level arc.
                    PointsListList.Add(CalCircleRoute(nextWaypoint.Point, nextWaypoint.Radius, nextWaypoint.Alt, dic["LL"].Alt, nextWaypoint.StartBearing, nextWaypoint.EndBearing, nextWaypoint.Direction, nextWaypoint.WaypointType, nextWaypoint.MinAngular));
                }

                //这个条件要紧跟在上个条件后，以避免同一条航线上同时有升渐变航点和高渐变降落盘旋航点的状况
                if (dic["LL"].ChangeAltitudeMode == 2 && nextWaypoint.Alt > dic["LL"].Alt)
                {
                    // A mode 2 descent into LL spirals down on LL's own circle from the last
                    // waypoint's height; in every other case LL gets a level arc at its own
                    // height. Only one of these two branches adds an arc.
                    PointsListList.Add(CalCircleRoute(dic["LL"].Point, dic["LL"].Radius, nextWaypoint.Alt, dic["LL"].Alt, dic["LL"].StartBearing, dic["LL"].EndBearing, dic["LL"].Direction, dic["LL"].WaypointType, dic["LL"].MinAngular));
                }
                else
                {
                    PointsListList.Add(CalCircleRoute(dic["LL"].Point, dic["LL"].Radius, dic["LL"].Alt, dic["LL"].Alt, dic["LL"].StartBearing, dic["LL"].EndBearing, dic["LL"].Direction, dic["LL"].WaypointType, dic["LL"].MinAngular));
                }
            }
            //航线没有航点时
            else
            {
                //开始点和降落盘旋点间的特殊情况，不画弧
                waypoint = dic["S"];
                // With no waypoints, LL's ChangeAltitudeMode is not consulted. If S is higher, the
                // descent spirals on LL's circle from S's height. Otherwise S's circle spirals up
                // to LL's height, level when they are equal, using LL's type and MinAngular.
                nextWaypoint = dic["LL"];
                if (waypoint.Alt > nextWaypoint.Alt)
                {
                    PointsListList.Add(CalCircleRoute(nextWaypoint.Point, nextWaypoint.Radius, waypoint.Alt, nextWaypoint.Alt, nextWaypoint.StartBearing, nextWaypoint.EndBearing, nextWaypoint.Direction, nextWaypoint.WaypointType, nextWaypoint.MinAngular));
                }
                else
                {
                    PointsListList.Add(CalCircleRoute(waypoint.Point, waypoint.Radius, waypoint.Alt, nextWaypoint.Alt, waypoint.StartBearing, waypoint.EndBearing, waypoint.Direction, nextWaypoint.WaypointType, nextWaypoint.MinAngular));
                }
            }

            return PointsListList;
        }

        /// <summary>
        /// 计算线路坐标点
        /// </summary>
        /// <param name="kc1">航点1的航点信息</param>
        /// <param name="kc2">航点2的航点信息</param>
        /// <returns>坐标点集合</returns>
        private static List<PointLatLngAlt> calculateLineEndpoints(KmlCirclePoint kc1, KmlCirclePoint kc2)
        {
            // Returns the endpoints of one straight leg from kc1 to kc2. A circling point is left
            // or entered at its circle edge, and a type 0 point at its center. Most cases give two
            // points, a climb from a type 0 point into a circle gives three, and types other than
            // 0 or 1 give an empty list.
            List<PointLatLngAlt> PointLatLngAlt = new List<PointLatLngAlt>();

            if (kc1.WaypointType == 1 && kc2.WaypointType == 1) //cirlce与cirlce相连
            {
                PointLatLngAlt PointLatLngAlt1 = new PointLatLngAlt(kc1.Point);
                PointLatLngAlt PointLatLngAlt2 = new PointLatLngAlt(kc2.Point);

                // newpos offsets the center by Radius along the bearing; this gives kc1's exit
                // point and kc2's entry point, at the bearings set by CalBetweenTwoPoints.
                PointLatLngAlt1 = PointLatLngAlt1.newpos(kc1.EndBearing, kc1.Radius);
                PointLatLngAlt2 = PointLatLngAlt2.newpos(kc2.StartBearing, kc2.Radius);

                //是否有跌落操作
                if (kc2.ChangeAltitudeMode == 0)
                {
                    // kc2's mode decides the heights of the leg. Mode 0 slopes from kc1's height
                    // to kc2's. Mode 1, or mode 2 when climbing, flies level at kc2's height
                    // because the climb was spiraled on kc1's circle; otherwise the leg flies
                    // level at kc1's height. Example: 100 to 150 under mode 2 gives both ends 150,
                    // and 100 to 50 gives both ends 100.
                    PointLatLngAlt1.Alt = kc1.Alt;
                    PointLatLngAlt2.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt)) //上升操作
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc2.Alt; //? attension：不论有无盘旋，此处的上升过渡点对后面作图都有较大影响
                }
                else
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc1.Alt; //上一个点是定点但起始点是cirlce
                }

                PointLatLngAlt.Add(PointLatLngAlt1);
                PointLatLngAlt.Add(PointLatLngAlt2);

                return PointLatLngAlt;
            }
            else if (kc1.WaypointType == 1 && kc2.WaypointType == 0)//cirlce与定点相连
            {
                PointLatLngAlt PointLatLngAlt1 = new PointLatLngAlt(kc1.Point);
                PointLatLngAlt PointLatLngAlt2 = new PointLatLngAlt(kc2.Point);

                // Only kc1 is moved to its circle edge; the fixed point kc2 is reached at its
                // center.
                PointLatLngAlt1 = PointLatLngAlt1.newpos(kc1.EndBearing, kc1.Radius);
                //是否有跌落操作
                if (kc2.ChangeAltitudeMode == 0)
                {
                    PointLatLngAlt1.Alt = kc1.Alt;
                    PointLatLngAlt2.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt)) //上升操作
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc2.Alt; //? attension：不论有无盘旋，此处的上升过渡点对后面作图都有较大影响
                }
                else
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc1.Alt;
                }

                PointLatLngAlt.Add(PointLatLngAlt1);
                PointLatLngAlt.Add(PointLatLngAlt2);

                return PointLatLngAlt;
            }
            else if (kc1.WaypointType == 0 && kc2.WaypointType == 1) //定点到cirlce
            {
                PointLatLngAlt PointLatLngAlt1 = new PointLatLngAlt(kc1.Point);
                PointLatLngAlt PointLatLngAlt2 = new PointLatLngAlt(kc2.Point);

                // Only kc2 is moved, to its entry point on its circle.
                PointLatLngAlt2 = PointLatLngAlt2.newpos(kc2.StartBearing, kc2.Radius);

                //是否有跌落操作
                if (kc2.ChangeAltitudeMode == 0)
                {
                    PointLatLngAlt1.Alt = kc1.Alt;
                    PointLatLngAlt2.Alt = kc2.Alt;
                    PointLatLngAlt.Add(PointLatLngAlt1);
                    PointLatLngAlt.Add(PointLatLngAlt2);
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt)) //上升操作
                {
                    // A type 0 point has no circle to spiral on, so a climb is drawn as a vertical
                    // rise above kc1 followed by a level leg; from 100 to 150 the points are (kc1,
                    // 100), (kc1, 150) and (entry, 150).
                    PointLatLngAlt1.Alt = kc1.Alt;
                    PointLatLngAlt.Add(PointLatLngAlt1);
                    PointLatLngAlt PointLatLngAlt3 = new PointLatLngAlt(kc1.Point);
                    PointLatLngAlt3.Alt = PointLatLngAlt2.Alt = kc2.Alt;
                    PointLatLngAlt.Add(PointLatLngAlt3);
                    PointLatLngAlt.Add(PointLatLngAlt2);
                }
                else
                {
                    PointLatLngAlt1.Alt = kc2.Alt;
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc1.Alt; //上一个点是定点但起始点是cirlce
                    PointLatLngAlt.Add(PointLatLngAlt1);
                    PointLatLngAlt.Add(PointLatLngAlt2);
                }

                return PointLatLngAlt;
            }
            else if (kc1.WaypointType == 0 && kc2.WaypointType == 0) //定点到定点
            {
                // Two fixed points are joined center to center.
                PointLatLngAlt PointLatLngAlt1 = new PointLatLngAlt(kc1.Point);
                PointLatLngAlt PointLatLngAlt2 = new PointLatLngAlt(kc2.Point);

                //是否有跌落操作
                if (kc2.ChangeAltitudeMode == 0)
                {
                    PointLatLngAlt1.Alt = kc1.Alt;
                    PointLatLngAlt2.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt)) //上升操作
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc2.Alt; //? attension：不论有无盘旋，此处的上升过渡点对后面作图都有较大影响
                }
                else
                {
                    PointLatLngAlt1.Alt = PointLatLngAlt2.Alt = kc1.Alt;
                }

                PointLatLngAlt.Add(PointLatLngAlt1);
                PointLatLngAlt.Add(PointLatLngAlt2);
                return PointLatLngAlt;
            }
            else
            {
                return PointLatLngAlt;
            }
        }


        /// <summary>
        /// 计算圆弧线段
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="startAlt"></param>
        /// <param name="endAlt"></param>
        /// <param name="startBearing"></param>
        /// <param name="endBearing"></param>
        /// <param name="direction"></param>
        /// <param name="waypointtype"></param>
        /// <returns>绕圈的点集合</returns>
        private static List<PointLatLngAlt> CalCircleRoute(PointLatLng center, double radius, double startAlt, double endAlt, double startBearing, double endBearing, int direction, int waypointtype, int minAngular)
        {
            // Builds the polyline of one arc or spiral around center, starting at startBearing in
            // degrees, with bearings increasing when direction is 1 and decreasing otherwise. Only
            // type 1 produces points; any other type returns an empty list.
            List<PointLatLngAlt> pathPointS = new List<PointLatLngAlt>();

            double step = 100.0;  //计算步数,共step份
            double heightStep = double.NaN;
            double angle = 0;

            if (waypointtype == 1)
            {
                if (endAlt != startAlt)
                {
                    // With unequal heights, the height changes by one radius per full turn; radius
                    // 100 and heights 100 to 350 need 2.5 turns, so angle is 5π (900°).
                    heightStep = 1.0 * radius; //飞行器绕圈1周上升的高度值

                    angle = ((endAlt - startAlt) / heightStep) * 2 * Math.PI; //变高度时整个绕圈的角度(-2π~2π）

                    if (angle < 0)
                        angle = -angle;

                    double a;
                    // The bearing, in radians, at which those whole height-change turns end. The
                    // subtraction removes whole turns, truncating toward zero, so 30° + 900° =
                    // 930° becomes 210°.
                    if (direction == 1)
                        a = startBearing * deg2rad + angle;
                    else
                        a = startBearing * deg2rad - angle;

                    a -= (int)(a / (2 * Math.PI)) * 2 * Math.PI;

                    double b = 0;
                    // The extra sweep in the flight direction from that bearing to endBearing,
                    // brought into 0..2π. Continuing the example, endBearing 90° gives −120°,
                    // which becomes 240°, so the spiral ends exactly at the exit bearing.
                    b = endBearing * deg2rad - a;
                    if (direction == -1)
                        b = -b;
                    while (b > (2 * Math.PI))
                        b -= 2 * Math.PI;
                    while (b < 0)
                        b += 2 * Math.PI;

                    // The total sweep is 900° + 240° = 1140° in the example, plus MinAngular,
                    // converted from degrees.
                    angle = angle + b;
                    angle += minAngular * deg2rad; //增加最小偏航角

                    // The height added per step of stepSize; in the example 250 / 19.90 rad ×
                    // 2π/100 ≈ 0.79, and about 317 steps cover the 250 difference.
                    heightStep = ((endAlt - startAlt) / angle) * Math.PI * 2 / step;  //一步增加的高度值
                }
                else
                {
                    // The level case works in degrees: the sweep from startBearing to endBearing
                    // in the flight direction, reduced into 0..360. Start 30°, end 90° and
                    // direction −1 give −60°, which becomes 300°. A MinAngular larger than the
                    // sweep adds one full turn, so MinAngular 180 with a 60° sweep gives 420°.
                    // heightStep stays NaN here, so every point keeps startAlt.
                    angle = endBearing - startBearing;
                    if (direction == -1)
                        angle = -angle;
                    while (angle < 0)
                        angle += 360;
                    while (angle > 360)
                        angle -= 360;
                    if (minAngular > angle)
                        angle += 360;  //增加最小偏航角
                    angle = angle * deg2rad;
                }
                // Each step is 3.6°, so a full turn always has 100 segments whatever the radius.
                double stepSize = (2 * Math.PI) / step; //一步的角度

                int i = 0;
                // i counts the steps, so a spiral point's height is startAlt + i × heightStep;
                // each bearing is converted back to degrees for newpos.
                for (double d = 0; d <= angle; d += stepSize)
                {
                    //插入某一步的点
                    if (!double.IsNaN(heightStep))
                        pathPointS.Add(new PointLatLngAlt(center, startAlt + heightStep * i).newpos((startBearing * deg2rad + (d * ((direction == 1) ? 1 : -1))) * rad2deg, radius));
                    else
                        pathPointS.Add(new PointLatLngAlt(center, startAlt).newpos((startBearing * deg2rad + (d * ((direction == 1) ? 1 : -1))) * rad2deg, radius));
                    i++;
                }
                // The last point is placed at the exact total sweep and, for a spiral, at endAlt
                // exactly, so a sweep that is not a whole number of steps still ends on the target
                // bearing and height.
                if (!double.IsNaN(heightStep))
                    pathPointS.Add(new PointLatLngAlt(center, endAlt).newpos((startBearing * deg2rad + (angle * ((direction == 1) ? 1 : -1))) * rad2deg, radius));
                else
                    pathPointS.Add(new PointLatLngAlt(center, startAlt).newpos((startBearing * deg2rad + (angle * ((direction == 1) ? 1 : -1))) * rad2deg, radius)); //绕整圈的最后一个点
            }
            return pathPointS;

        }
        #endregion


        #region 判断和赋值函数
        /// <summary>
        /// 计算两点间相关属性值
        /// </summary>
        /// <param name="locW"></param>
        /// <param name="locQ"></param>
        /// <param name="locWr"></param>
        /// <param name="locQr"></param>
        /// <param name="locWd"></param>
        /// <param name="locQd"></param>
        /// <param name="kmlW"></param>
        /// <param name="kmlQ"></param>
        /// 写入盘旋点半径等属性
        private static void CalBetweenTwoPoints(PointLatLng locW, PointLatLng locQ, double locWr, double locQr, int locWd, int locQd, KmlCirclePoint kmlW, KmlCirclePoint kmlQ)
        {
            //要写入属性值
            Boolean Overlap;
            //W点为盘旋点
            if (kmlW.WaypointType == 1 && kmlQ.WaypointType == 1) //判断前后点都为盘旋点
            {
                // Sets W's exit bearing (EndBearing), Q's entry bearing (StartBearing) and W's
                // Overlap flag for the leg from W to Q, using tangent points computed in zoom-16
                // pixel space. The work is split by the two point types: circle to circle, circle
                // to point, point to circle, and point to point. Radii in meters are divided by
                // GetGroundResolution's meters per pixel to get pixel radii.
                WpfMap.Location locWO = new WpfMap.Location();  //用于存储两点所在圆弧相交部分的相对中心点(经度,纬度)
                WpfMap.Location locQO = new WpfMap.Location();  //用于存储两点所在圆弧相交部分的相对中心点(经度,纬度)
                GMap.NET.GPoint mapWGPoint = FromLatLngToPixel(locW);
                GMap.NET.GPoint mapQGPoint = FromLatLngToPixel(locQ);
                // At latitude 0 a pixel is about 2.39 m at zoom 16, so a 100 m radius becomes
                // about 41.9 pixels.
                double mapWr = locWr / GetGroundResolution(locW.Lat);
                double mapQr = locQr / GetGroundResolution(locQ.Lat);


                // With opposite directions (a negative product), Overlap is set when the circles
                // intersect, meaning the center distance is below the sum of the radii. With the
                // same direction, it is set when one circle lies inside the other, meaning the
                // distance is below the difference of the radii.
                if ((locWd * locQd < 0 && Math.Sqrt((mapWGPoint.X - mapQGPoint.X) * (mapWGPoint.X - mapQGPoint.X)
                                        + (mapWGPoint.Y - mapQGPoint.Y) * (mapWGPoint.Y - mapQGPoint.Y)) < mapWr + mapQr)
                    || (locWd * locQd > 0 && Math.Sqrt((mapWGPoint.X - mapQGPoint.X) * (mapWGPoint.X - mapQGPoint.X)
                                              + (mapWGPoint.Y - mapQGPoint.Y) * (mapWGPoint.Y - mapQGPoint.Y)) < Math.Abs(mapWr - mapQr)))
                {
                    Overlap = true;
                }
                else
                {
                    Overlap = false;
                }
                // Each Location is built as (pixel Y, pixel X), so the results come back in pixel
                // space with lat holding Y and lng holding X; the call fills locQO and locWO by
                // reference.
                WpfMap.Draw.calc_entry_exit_point(new WpfMap.Location(mapWGPoint.Y, mapWGPoint.X), new WpfMap.Location(mapQGPoint.Y, mapQGPoint.X), mapWr, mapQr, locWd, locQd, ref locQO, ref locWO);


                //偏航（正东为0,向逆时针方向增大，与UI偏航角有区别）
                double e = (int)(57.29578 * Math.Atan2(locQO.lat - mapWGPoint.Y, locQO.lng - mapWGPoint.X) + 90.0);
                //偏航（正东为0,向逆时针方向增大，与UI偏航角有区别）
                double e1 = (int)(57.29578 * Math.Atan2(locWO.lat - mapQGPoint.Y, locWO.lng - mapQGPoint.X) + 90.0);
                kmlW.Overlap = Overlap;
                kmlW.EndBearing = e;
                kmlQ.StartBearing = e1;
                return;
            }
            else if (kmlW.WaypointType == 1 && kmlQ.WaypointType == 0) //圆盘到点
            {
                WpfMap.Location locQO = new WpfMap.Location();  //用于存储两点所在圆弧相交部分的相对中心点(经度,纬度),该点需进位为整数
                GMap.NET.GPoint mapWGPoint = FromLatLngToPixel(locW);
                GMap.NET.GPoint mapQGPoint = FromLatLngToPixel(locQ);
                double mapWr = locWr / GetGroundResolution(locW.Lat);

                if (Math.Sqrt((mapWGPoint.X - mapQGPoint.X) * (mapWGPoint.X - mapQGPoint.X)
                              + (mapWGPoint.Y - mapQGPoint.Y) * (mapWGPoint.Y - mapQGPoint.Y)) < mapWr)
                {
                    // For a circle followed by a fixed point, Overlap means the point lies inside
                    // W's circle.
                    Overlap = true;
                }
                else
                {
                    Overlap = false;
                }

                // Finds the tangent point on W's circle toward Q, using W's direction. Both
                // bearings get the same value; Q's StartBearing is not read by the leg and arc
                // builders, because Q is type 0.
                WpfMap.Draw.calc_point_circlepoint(new WpfMap.Location(mapQGPoint.Y, mapQGPoint.X), new WpfMap.Location(mapWGPoint.Y, mapWGPoint.X), mapWr, locWd, ref locQO);
                double e = Math.Round(57.29578 * Math.Atan2(locQO.lat - mapWGPoint.Y, locQO.lng - mapWGPoint.X) + 90.0);
                kmlW.Overlap = Overlap;
                kmlW.EndBearing = e;
                kmlQ.StartBearing = e;
                return;
            }
            else if (kmlW.WaypointType == 0 && kmlQ.WaypointType == 1)//点到圆盘
            {
                WpfMap.Location locWO = new WpfMap.Location();  //用于存储两点所在圆弧相交部分的相对中心点(经度,纬度)
                GMap.NET.GPoint mapWGPoint = FromLatLngToPixel(locW);
                GMap.NET.GPoint mapQGPoint = FromLatLngToPixel(locQ);
                double mapQr = locQr / GetGroundResolution(locQ.Lat);

                // Overlap is always false for a point-to-circle leg; the tangent call gets Q's
                // direction negated, unlike the branch above, which passes W's direction
                // unchanged.
                Overlap = false;
                WpfMap.Draw.calc_point_circlepoint(new WpfMap.Location(mapWGPoint.Y, mapWGPoint.X), new WpfMap.Location(mapQGPoint.Y, mapQGPoint.X), mapQr, -locQd, ref locWO);

                double e = Math.Round(57.29578 * Math.Atan2(locWO.lat - mapQGPoint.Y, locWO.lng - mapQGPoint.X) + 90.0);
                kmlW.Overlap = Overlap;
                kmlW.EndBearing = e;
                kmlQ.StartBearing = e;
                return;
            }
            else if (kmlW.WaypointType == 0 && kmlQ.WaypointType == 0)//点到点
            {
                GMap.NET.GPoint mapWGPoint = FromLatLngToPixel(locW);
                GMap.NET.GPoint mapQGPoint = FromLatLngToPixel(locQ);

                Overlap = false;

                // For two fixed points, both bearings are the direction of the straight leg from W
                // to Q, computed the same way twice.
                double e = Math.Round(57.29578 * Math.Atan2(mapQGPoint.Y - mapWGPoint.Y, mapQGPoint.X - mapWGPoint.X) + 90.0);
                double e1 = Math.Round(57.29578 * Math.Atan2(mapQGPoint.Y - mapWGPoint.Y, mapQGPoint.X - mapWGPoint.X) + 90.0);
                kmlW.Overlap = Overlap;
                kmlW.EndBearing = e;
                kmlQ.StartBearing = e1;
            }
        }

        /// <summary>
        /// 计算伞降路线属性值（降落盘旋点到伞降点）
        /// </summary>
        /// <param name="locW">航点坐标GPS</param>
        /// <param name="locQ">当前点坐标GPS</param>
        /// <param name="locQr">当前点半径</param>
        /// <param name="locQd">当前点顺逆时针</param>
        /// <param name="kmlW">航点kmlCircle点</param>
        /// <param name="kmlQ">当前点kmlCircle点</param>
        private static void CalLandingPath(PointLatLng locW, PointLatLng locQ, double locQr, int locQd, KmlCirclePoint kmlW, KmlCirclePoint kmlQ)
        {
            // Sets only kmlQ's (LL's) EndBearing: the bearing from LL's center to the tangent
            // point toward locW, the parachute point, using LL's direction as given. kmlW is left
            // unchanged, and the result is truncated like the circle-to-circle branch.
            WpfMap.Location locWO = new WpfMap.Location();  //用于存储两点所在圆弧相交部分的相对中心点(经度,纬度)
            GMap.NET.GPoint mapWGPoint = FromLatLngToPixel(locW);
            GMap.NET.GPoint mapQGPoint = FromLatLngToPixel(locQ);
            double mapQr = locQr / GetGroundResolution(locQ.Lat);

            WpfMap.Draw.calc_point_circlepoint(new WpfMap.Location(mapWGPoint.Y, mapWGPoint.X), new WpfMap.Location(mapQGPoint.Y, mapQGPoint.X), mapQr, locQd, ref locWO);


            double e = (int)(57.29578 * Math.Atan2(locWO.lat - mapQGPoint.Y, locWO.lng - mapQGPoint.X) + 90.0);

            //返回降落盘旋点信息
            kmlQ.EndBearing = e;
        }

        /// <summary>
        /// 当前画圆点字典数据处理
        /// </summary>
        /// <param name="dic"></param>
        private static void CalKmlCirclePointData(Dictionary<string, KmlCirclePoint> dic)
        {
            // Fills in bearings leg by leg in flight order. Each call writes EndBearing on the
            // first point and StartBearing on the second, so every waypoint gets its entry bearing
            // from the leg before it and its exit bearing from the leg after it. LL's exit bearing
            // comes from CalLandingPath at the end, and S's StartBearing is never set here.
            if (dic != null)
            {
                //运用了圈叉游走法
                if (dic.Count > 4)
                {
                    // Relies on exactly four special entries; 7 entries mean 3 waypoints and the
                    // legs S→1, 1→2, 2→3 and 3→LL, then LL toward P.
                    int waypointCount = dic.Count - 4;//获得航点数
                    CalBetweenTwoPoints(dic["S"].Point, dic["1"].Point, dic["S"].Radius, dic["1"].Radius, dic["S"].Direction, dic["1"].Direction, dic["S"], dic["1"]);
                    for (int i = 1; i < waypointCount; i++)
                    {
                        CalBetweenTwoPoints(dic[i.ToString()].Point, dic[(i + 1).ToString()].Point, dic[i.ToString()].Radius, dic[(i + 1).ToString()].Radius, dic[i.ToString()].Direction, dic[(i + 1).ToString()].Direction, dic[i.ToString()], dic[(i + 1).ToString()]);
                    }
                    CalBetweenTwoPoints(dic[waypointCount.ToString()].Point, dic["LL"].Point, dic[waypointCount.ToString()].Radius, dic["LL"].Radius, dic[waypointCount.ToString()].Direction, dic["LL"].Direction, dic[waypointCount.ToString()], dic["LL"]);
                }
                else
                {
                    CalBetweenTwoPoints(dic["S"].Point, dic["LL"].Point, dic["S"].Radius, dic["LL"].Radius, dic["S"].Direction, dic["LL"].Direction, dic["S"], dic["LL"]);
                }
                CalLandingPath(dic["P"].Point, dic["LL"].Point, dic["LL"].Radius, dic["LL"].Direction, dic["P"], dic["LL"]);
            }
        }
        #endregion

        #region 其他计算方法

        //常量
        private const float rad2deg = (float)(180 / Math.PI);
        /// <summary>
        /// Both constants are float, so the degree–radian conversions in CalCircleRoute carry
        /// single-precision factors.
        /// </summary>
        private const float deg2rad = (float)(1.0 / rad2deg);


        /// <summary>
        /// 获得分辨率
        /// </summary>
        /// <param name="latitude"></param>
        /// <returns></returns>
        private static double GetGroundResolution(double latitude)
        {
            // Meters per pixel at zoom 16: the equator length 2π × 6378137 m, scaled by
            // cos(latitude) and divided by the 16,777,216-pixel map width; about 2.39 at the
            // equator and 1.19 at 60°.
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * 6378137 / GetTileMatrixSizePixel(16).Width;
        }

        /// <summary>
        /// 从经纬度坐标系转换为像素坐标系
        /// </summary>
        /// <param name="p">经纬度坐标系坐标点</param>
        /// <returns>像素坐标系坐标点</returns>
        private static GPoint FromLatLngToPixel(PointLatLng p)
        {
            // Web Mercator projection into a square of 16,777,216 pixels per side at zoom 16: x
            // grows east from 0 at −180°, and y grows south from 0 at the top edge. Latitude 0,
            // longitude 0 maps to x = y = 0.5, which becomes pixel 8,388,608 on both axes after
            // the +0.5 rounding and the clip.
            GPoint ret = GPoint.Empty;

            double lat = p.Lat;
            double lng = p.Lng;

            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            GSize mapSize = GetTileMatrixSizePixel(16);
            long mapSizeWidth = mapSize.Width;
            long mapSizeHeight = mapSize.Height;

            ret.X = (long)Clip(x * mapSizeWidth + 0.5, 0, mapSizeWidth - 1);
            ret.Y = (long)Clip(y * mapSizeHeight + 0.5, 0, mapSizeHeight - 1);
            return ret;
        }

        /// <summary>
        /// 从像素坐标系转换为经纬度坐标系
        /// </summary>
        /// <param name="x">像素坐标X轴值</param>
        /// <param name="y">像素坐标Y轴值</param>
        /// <returns>经纬度坐标系坐标点</returns>
        private static PointLatLng FromPixelToLatLng(long x, long y)
        {
            // Inverse of FromLatLngToPixel at the same zoom: pixel 8,388,608 on both axes gives x2
            // = y2 = 0, so longitude 0 and latitude 90 − 360·atan(1)/π = 0.
            PointLatLng ret = PointLatLng.Empty;

            GSize mapSize = GetTileMatrixSizePixel(16);
            double mapSizeWidth = mapSize.Width;
            double mapSizeHeight = mapSize.Height;

            double x2 = (Clip(x, 0, mapSizeWidth - 1) / mapSizeWidth) - 0.5;
            double y2 = 0.5 - (Clip(y, 0, mapSizeHeight - 1) / mapSizeHeight);

            ret.Lat = 90 - 360 * Math.Atan(Math.Exp(-y2 * 2 * Math.PI)) / Math.PI;
            ret.Lng = 360 * x2;
            return ret;
        }

        /// <summary>
        /// 约束
        /// </summary>
        /// <param name="n"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        private static double Clip(double n, double minValue, double maxValue)
        {
            // Returns minValue for inputs below the range and maxValue for inputs above it.
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        /// <summary>
        /// 获得最小分辨率
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        private static GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0, 0);
        }

        /// <summary>
        /// 获得最大分辨率
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns>分辨率</returns>
        private static GSize GetTileMatrixMaxXY(int zoom)
        {
            // At zoom 16 there are 65,536 tiles per side, so the highest tile index is 65,535.
            long max = (((long)1) << zoom);
            return new GSize(max - 1, max - 1);
        }

        /// <summary>
        /// 获得地图尺寸
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns>尺寸</returns>
        private static GSize GetTileMatrixSizePixel(int zoom)
        {
            GSize ret = GetTileMatrixSizeXY(zoom);
            // Tiles are 256 pixels square, so zoom 16 gives 65,536 × 256 = 16,777,216 pixels per
            // side.
            return new GSize(ret.Width * 256, ret.Height * 256);
        }

        /// <summary>
        /// 获取横纵格数
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns>格数</returns>
        private static GSize GetTileMatrixSizeXY(int zoom)
        {
            GSize a = GetTileMatrixMinXY(zoom);
            GSize b = GetTileMatrixMaxXY(zoom);
            // The count per axis is max − min + 1, with min always 0 from GetTileMatrixMinXY.
            return new GSize(b.Width - a.Width + 1, b.Height - a.Height + 1);
        }
        #endregion
    }
}
