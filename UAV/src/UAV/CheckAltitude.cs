/*
 * Checks a planned mission route against SRTM terrain elevation on a background thread.
 * StartCheckAlt stores a waypoint list and starts a single BelowNormal thread running
 * CheckAltitudeForPath, which loops forever. When the list reference changes, the loop waits until
 * the reference stays the same for 200 ms, then rebuilds check points with CalCheckPoint:
 * waypoints keyed "1".."n", "S" for the start point, "H" for the landing loiter point and "L" for
 * home. It then tests each leg and each point, retrying every 500 ms wherever a terrain tile is
 * unavailable. Circle-to-circle leg endpoints are computed on a zoom-16 Web Mercator pixel grid.
 * Finished results replace ResultPath and ResultPoint, Complete is set, and the mission is redrawn
 * on the WPF dispatcher. erroCode records the last step reached, or -1 after an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GMap.NET;
using WpfMap;
using UAV.Utilities;

using ModelsM;
using UAV.Controls;
using System.Drawing;

namespace UAV
{
    public class CheckAltitude
    {
        // 海拔提醒值
        public static int warningAltitude = 80; 

        // 检查结果路线
        public static Dictionary<string, bool> ResultPath = new Dictionary<string, bool>();
        // 检查结果点
        public static Dictionary<string, bool> ResultPoint = new Dictionary<string, bool>();

        // 检测线程
        private static System.Threading.Thread ThreadCheckAltitude = null;
        // 路线更新
        private static List<WayPoint> WayPointList = new List<WayPoint>();
        // 线程运转
        private static bool threadrun = false;

        // 错误代码
        public static int erroCode = 0;
        // 是否检测成功
        public static bool Complete = false;


        /// <summary>
        /// Degree/radian conversion factors.
        /// </summary>
        private const float rad2deg = (float)(180 / Math.PI);
        private const float deg2rad = (float)(1.0 / rad2deg);

        /// <summary>
        /// Latitude limits of the Web Mercator projection. FromLatLngToPixel clamps to them so the
        /// logarithm in its y formula stays finite.
        /// </summary>
        private static readonly double MinLatitude = -85.05112878;
        private static readonly double MaxLatitude = 85.05112878;
        private static readonly double MinLongitude = -180;
        private static readonly double MaxLongitude = 180;

        /// <summary>
        /// 启动线程监查
        /// </summary>
        /// <param name="list"></param>
        public static void StartCheckAlt(List<WayPoint> list)
        {
            // 获取地图
            lock (CheckAltitude.WayPointList)
            {
                // Only the reference is stored. The worker detects a new route by comparing
                // references, so editing this same list in place and passing it again does not
                // trigger a recheck.
                CheckAltitude.WayPointList = list;
            }
            // 启动检测
            if (CheckAltitude.ThreadCheckAltitude == null)
            {
                // The thread is created on the first call only. Later calls just swap WayPointList
                // and let the running loop notice the change.
                CheckAltitude.ThreadCheckAltitude = new Thread(CheckAltitude.CheckAltitudeForPath);
                CheckAltitude.ThreadCheckAltitude.Priority = ThreadPriority.BelowNormal;
                CheckAltitude.ThreadCheckAltitude.Start();
            }
        }

        /// <summary>
        /// When true, the settle loop below skips its 200 ms wait, so it exits as soon as two
        /// consecutive reads of WayPointList match.
        /// </summary>
        public static bool SkipSleep = false; 

        /// <summary>
        /// 注入路线数据并开始检查
        /// </summary>
        public static void CheckAltitudeForPath()
        {
            // 启动
            CheckAltitude.threadrun = true;
            // 检测点
            Dictionary<string, CheckPoint> CheckPointList = null;
            // 检测路线的每一段
            Dictionary<string, bool> ResultPathLocaly = null;
            // 检测点海拔大小
            Dictionary<string, bool> ResultPointLocaly = null;
            // 路线
            List<WayPoint> WayPointListLocaly = null;
            // 重置错误
            erroCode = 0;
            // 标准
            while (CheckAltitude.threadrun)
            {
                try
                {
                    // erroCode is overwritten at each stage so another thread can see how far the
                    // current pass got.
                    CheckAltitude.erroCode = 1;
                    // 如果航线长度不符合检测点长度
                    Boolean mapchanged = false;
                    // A built check-point set holds n waypoints plus "S", "H" and "L", so n + 3
                    // entries; for example, 4 waypoints give 7. A null or mismatched set means the
                    // last build failed or is stale, which forces a rebuild on this pass.
                    if (WayPointListLocaly != null && (CheckPointList == null || WayPointListLocaly.Count != CheckPointList.Count - 3))
                    {
                        mapchanged = true;
                    }

                    // 如果没有传入过数据  检测航线未完成
                    if (WayPointList != WayPointListLocaly || mapchanged)
                    {
                        // The first pass always reaches this branch, because the local copy starts
                        // null while WayPointList starts as an empty list.
                        CheckAltitude.erroCode = 2;
                        // 标准1
                        while (true)
                        {
                            // Settle loop: take a snapshot, wait, and stop only when the reference
                            // has not moved. A burst of StartCheckAlt calls therefore produces one
                            // rebuild.
                            WayPointListLocaly = CheckAltitude.WayPointList;
                            if (!SkipSleep)
                            {
                                Thread.Sleep(200);
                            }
                            CheckAltitude.erroCode = 3;

                            if (CheckAltitude.WayPointList == WayPointListLocaly)
                            {
                                break;
                            }
                        }

                        CheckAltitude.erroCode = 4;
                        // 标准2
                        ResultPathLocaly = new Dictionary<string, bool>();
                        ResultPointLocaly = new Dictionary<string, bool>();
                        // Fresh result dictionaries are started here. CalCheckPoint reads the
                        // mission through CStaticApp.cdapp, not from the snapshot, so the count
                        // check below confirms both describe the same route. A null result falls
                        // through to the next outer pass, where the check above forces another
                        // rebuild.
                        CheckPointList = CheckAltitude.CalCheckPoint();
                        Complete = false;

                        // 如果航线长度不符合检测点长度
                        mapchanged = false;
                        if (CheckPointList != null && WayPointListLocaly.Count != CheckPointList.Count - 3)
                        {
                            mapchanged = true;
                        }
                        // The continue skips the 500 ms sleep at the end of the try, so a route
                        // that changed during the build is handled at once.
                        if (CheckAltitude.WayPointList != WayPointListLocaly || mapchanged)
                        {
                            continue;
                        }

                        CheckAltitude.erroCode = 5;
                    }

                    CheckAltitude.erroCode = 6;
                    // 开始检查
                    if (CheckPointList != null)
                    {
                        CheckAltitude.erroCode = 7;

                        // 检查航线
                        if (Complete == false)
                        {
                            // There are n-1 legs between consecutive waypoints, with leg i running
                            // from key i to key i+1. With no waypoints the count is -1 and this
                            // loop is skipped.
                            CheckAltitude.erroCode = 8;
                            // 每段小路线
                            Int32 pathNum = WayPointListLocaly.Count - 1;
                            // Results accumulate across rounds. A leg whose terrain was missing
                            // stays absent and is retried after 500 ms, while legs already decided
                            // are not recomputed.
                            while (ResultPathLocaly.Count < pathNum)
                            {
                                CheckAltitude.erroCode = 9;
                                Int32 i;
                                for (i = 1; i < WayPointListLocaly.Count; i++)
                                {
                                    CheckAltitude.erroCode = 10;

                                    if (!ResultPathLocaly.ContainsKey(i.ToString()))
                                    {
                                        Boolean? checkPath = CheckAltitude.CheckAltitudeForSinglePath(
                                            CheckPointList[i.ToString()],
                                            CheckPointList[(i + 1).ToString()]);

                                        // A null result means some sample tile was neither valid
                                        // nor ocean. Leaving the key absent keeps the enclosing
                                        // while loop running.
                                        if (checkPath != null)
                                            ResultPathLocaly[i.ToString()] = (Boolean)checkPath;
                                    }


                                    // Each loop below exits once the route reference changes. The
                                    // check at erroCode 17 then stops these partial results from
                                    // being published.
                                    if (CheckAltitude.WayPointList != WayPointListLocaly)
                                    {
                                        break;
                                    }
                                }

                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (ResultPathLocaly.Count < pathNum)
                                    Thread.Sleep(500);
                            }

                            // 大路线
                            while (!ResultPathLocaly.ContainsKey("S"))
                            {
                                CheckAltitude.erroCode = 11;
                                // The "S" leg ends at the waypoint named by the start point's
                                // NextWPId. An id with no matching key throws
                                // KeyNotFoundException, which the outer catch turns into erroCode
                                // -1 followed by a retry.
                                if (WayPointListLocaly.Count > 0)
                                {
                                    Boolean? checkPath = CheckAltitude.CheckAltitudeForSinglePath(
                                    CheckPointList["S"],
                                    CheckPointList[CStaticApp.cdapp.Map.Mission.startPointInfo.NextWPId.ToString()]);

                                    if (checkPath != null)
                                        ResultPathLocaly["S"] = (Boolean)checkPath;
                                }
                                else
                                {
                                    // With no waypoints, the start point connects straight to the
                                    // landing loiter point.
                                    Boolean? checkPath = CheckAltitude.CheckAltitudeForSinglePath(
                                    CheckPointList["S"],
                                    CheckPointList["H"]);

                                    if (checkPath != null)
                                        ResultPathLocaly["S"] = (Boolean)checkPath;
                                }

                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (!ResultPathLocaly.ContainsKey("S"))
                                    Thread.Sleep(500);
                            }

                            // 大路线
                            while (WayPointListLocaly.Count > 0 && !ResultPathLocaly.ContainsKey("H"))
                            {
                                // The "H" leg runs from the last waypoint, key n, to the landing
                                // loiter point. It is not tested when there are no waypoints, so
                                // ResultPath then has no "H" key.
                                CheckAltitude.erroCode = 12;
                                Boolean? checkPath = CheckAltitude.CheckAltitudeForSinglePath(
                                CheckPointList[(WayPointListLocaly.Count).ToString()],
                                CheckPointList["H"]);

                                if (checkPath != null)
                                    ResultPathLocaly["H"] = (Boolean)checkPath;


                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (!ResultPathLocaly.ContainsKey("H"))
                                    Thread.Sleep(500);
                            }

                            // 检查每个航点
                            while (ResultPointLocaly.Count < WayPointListLocaly.Count)
                            {
                                CheckAltitude.erroCode = 13;
                                // A point passes when its absolute altitude is at least terrain
                                // plus warningAltitude. For example, with terrain 300 and a margin
                                // of 80, a waypoint at 350 fails because 350 < 380. Ocean tiles
                                // pass without comparison, and any other tile state leaves the key
                                // absent so it is retried.
                                for (Int32 i = 1; i <= WayPointListLocaly.Count; i++)
                                {
                                    CheckAltitude.erroCode = 14;
                                    if (!ResultPointLocaly.ContainsKey(i.ToString()))
                                    {
                                        PointLatLng p1 = WayPointListLocaly[i - 1].WayPointPosition;
                                        //这里全局使用最高分辨率的海拔数据
                                        double altitude;
                                        var tiletype = srtm.tiletype.valid;
                                        tiletype = srtm.getAltitude(out altitude, p1.Lat, p1.Lng, 1);
                                        if (tiletype == srtm.tiletype.valid)
                                        {
                                            if (CheckPointList[i.ToString()].Alt < altitude + warningAltitude)
                                            {
                                                ResultPointLocaly[i.ToString()] = false;
                                            }
                                            else
                                            {
                                                ResultPointLocaly[i.ToString()] = true;
                                            }
                                        }
                                        else if (tiletype == srtm.tiletype.ocean)
                                        {
                                            ResultPointLocaly[i.ToString()] = true;
                                        }
                                    }

                                    if (CheckAltitude.WayPointList != WayPointListLocaly)
                                    {
                                        break;
                                    }
                                }

                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (ResultPointLocaly.Count < WayPointListLocaly.Count)
                                    Thread.Sleep(500);
                            }

                            while (!ResultPointLocaly.ContainsKey("S"))
                            {
                                // The start point uses the same rule as the waypoints, at its own
                                // position and absolute altitude.
                                CheckAltitude.erroCode = 15;
                                // 当前航点
                                PointLatLng p1 = (PointLatLng)CheckPointList["S"].Point;

                                //这里全局使用最高分辨率的海拔数据
                                double altitude;
                                var tiletype = srtm.tiletype.valid;
                                tiletype = srtm.getAltitude(out altitude, p1.Lat, p1.Lng, 1);
                                if (tiletype == srtm.tiletype.valid)
                                {
                                    if (CheckPointList["S"].Alt < altitude + warningAltitude)
                                    {
                                        ResultPointLocaly["S"] = false;
                                    }
                                    else
                                    {
                                        ResultPointLocaly["S"] = true;
                                    }
                                }
                                else if (tiletype == srtm.tiletype.ocean)
                                {
                                    ResultPointLocaly["S"] = true;
                                }

                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (!ResultPointLocaly.ContainsKey("S"))
                                    Thread.Sleep(500);
                            }

                            while (!ResultPointLocaly.ContainsKey("H"))
                            {
                                // "H" is tested at the landing loiter position. The home entry "L"
                                // is never tested here.
                                CheckAltitude.erroCode = 16;
                                // 当前航点
                                PointLatLng p1 = (PointLatLng)CheckPointList["H"].Point;

                                //这里全局使用最高分辨率的海拔数据
                                double altitude;
                                var tiletype = srtm.tiletype.valid;
                                tiletype = srtm.getAltitude(out altitude, p1.Lat, p1.Lng, 1);
                                if (tiletype == srtm.tiletype.valid)
                                {
                                    if (CheckPointList["H"].Alt < altitude + warningAltitude)
                                    {
                                        ResultPointLocaly["H"] = false;
                                    }
                                    else
                                    {
                                        ResultPointLocaly["H"] = true;
                                    }
                                }
                                else if (tiletype == srtm.tiletype.ocean)
                                {
                                    ResultPointLocaly["H"] = true;
                                }

                                if (CheckAltitude.WayPointList != WayPointListLocaly)
                                {
                                    break;
                                }

                                if (!ResultPointLocaly.ContainsKey("H"))
                                    Thread.Sleep(500);
                            }

                            // 查看检测期间是否需要刷新
                            CheckAltitude.erroCode = 17;
                            // If the route changed during the checks, the loop restarts without
                            // publishing, so results for an old route never replace results for
                            // the current one.
                            if (CheckAltitude.WayPointList != WayPointListLocaly)
                            {
                                CheckAltitude.erroCode = 18;
                                continue;
                            }

                            // 最后填进去
                            if (Complete == false)
                            {
                                // Results are published by swapping references. Fresh dictionaries
                                // are only created on the next rebuild, so the published ones are
                                // not written to again.
                                CheckAltitude.erroCode = 19;
                                // 航线交点
                                ResultPath = ResultPathLocaly;
                                // 航点
                                ResultPoint = ResultPointLocaly;
                                // 检测完成
                                Complete = true;
                                // Invoke blocks this worker until the UI thread has cleared the
                                // mission flag and redrawn the path with the new results.
                                System.Windows.Application.Current.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                                {
                                    CStaticApp.cdapp.Map.Mission.checkAltitude = false;
                                    CStaticApp.cdapp.Map.Mission.redrawPath();
                                }));
                                CheckAltitude.erroCode = 20;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception keeps the state already built. The next pass continues from
                    // the partially filled dictionaries after the usual 500 ms wait.
                    CheckAltitude.erroCode = -1;
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 检查单段路线
        /// </summary>
        /// <param name="cp1"></param>
        /// <param name="cp2"></param>
        /// <returns></returns>
        private static Boolean? CheckAltitudeForSinglePath(CheckPoint cp1, CheckPoint cp2)
        {
            // Returns true without sampling when the first circle was marked Overlap by
            // CalBetweenTwoPoints. Returns null when terrain is unavailable, otherwise the
            // clearance verdict.
            if (cp1.Overlap == true)
            {
                return true;
            }

            // 分段计算检查海拔
            List<RequestPoint> Req = new List<RequestPoint>();

            double distance = PointLatLngAlt.GetDistance((PointLatLngAlt)cp1.EndPoint, (PointLatLngAlt)cp2.StartPoint);

            // 每隔45米取一个点
            double total = distance / 45 + 1;

            var latdiff = cp2.StartPoint.Lat - cp1.EndPoint.Lat;
            var lngdiff = cp2.StartPoint.Lng - cp1.EndPoint.Lng;

            // Samples are linearly interpolated in lat/lng from cp1.EndPoint toward
            // cp2.StartPoint, with total = distance/45 + 1. For a 100 m leg, total is 3.22, so i
            // runs 0..3 and gives fractions 0, 0.31, 0.62 and 0.93.
            for (int i = 0; i <= total; i++)
            {
                Req.Add(new RequestPoint(cp1.EndPoint.Lat + latdiff * i / total, cp1.EndPoint.Lng + lngdiff * i / total));
            }

            foreach (RequestPoint p in Req)
            {
                {
                    //这里全局使用最高分辨率的海拔数据
                    double altitude;
                    var tiletype = srtm.tiletype.valid;
					tiletype = srtm.getAltitude(out altitude, p.Point.Lat, p.Point.Lng, 1);
                    if (tiletype == srtm.tiletype.valid)
                    {
                        p.IsGetAlt = true;
                        p.Alt = altitude;
                    }
                    else if (tiletype == srtm.tiletype.ocean)
                    {
                        // Ocean samples keep the altitude returned by the lookup. Only the valid
                        // and ocean tile states let sampling continue.
                        p.IsGetAlt = true;
                        p.Alt = altitude;
                    }
                    else
                    {
                        // A single unavailable tile aborts the whole leg, so the caller retries it
                        // later.
                        return null;
                    }
                }
            }

            double cp2Alt = 0;
            // The leg's target altitude depends on the destination's mode: 0 takes the lower of
            // the two altitudes, 1 takes the destination's own, 2 takes the higher. Any other mode
            // leaves it at 0.
            if (cp2.ChangeAltitudeMode == 0)
            {
                cp2Alt = Math.Min(cp1.Alt, cp2.Alt);
            }
            else if (cp2.ChangeAltitudeMode == 1)
            {
                cp2Alt = cp2.Alt;
            }
            else if (cp2.ChangeAltitudeMode == 2)
            {
                if (cp1.Alt > cp2.Alt)
                {
                    cp2Alt = cp1.Alt;
                }
                else
                {
                    cp2Alt = cp2.Alt;
                }
            }

            double reqMax = double.MinValue;
            foreach (RequestPoint p in Req)
            {
                if (p.Alt > reqMax)
                {
                    reqMax = p.Alt;
                }
            }

            // For example, with a terrain maximum of 260 and a margin of 80, the threshold is 340.
            // Endpoints at 500 and 300 fail under mode 0 (300) and pass under mode 2 (500).
            if (cp2Alt < reqMax + CheckAltitude.warningAltitude)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 计算检测所需要的数据
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, CheckPoint> CalCheckPoint()
        {
            // 保存检查点坐标
            Dictionary<string, CheckPoint> CheckPoint_p = new Dictionary<string, CheckPoint>();
            // 所有检查点计算
            Double homeAlt;
            // Home terrain elevation turns relative heights into absolute ones. Any non-valid
            // tile, ocean included, makes the method return null, and the worker retries the
            // build.
            var tiletype = srtm.tiletype.valid;
			tiletype = srtm.getAltitude(out homeAlt, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lat, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lng, 1);

            if (tiletype != srtm.tiletype.valid)
            {
                return null;// 返回错误
            }

            // 数据完整与否
            if (CStaticApp.cdapp.LineList.Count != CStaticApp.cdapp.Map.Mission.wayPointList.Count)
            {
                // Returns null while the line list and waypoint list differ in length.
                return null;// 返回错误
            }


            // 航点处理
            foreach (Line l in CStaticApp.cdapp.LineList)
            {
                // CS 航点
                CheckPoint cp = new CheckPoint();
                // The waypoint's mode comes from the line's altitude field, and the leg test reads
                // it whenever this waypoint is a leg's destination.
                cp.ChangeAltitudeMode = l.altitude;
                cp.Radius = l.radius;
                // A direction of 1 stays 1 and every other value becomes -1. Only the sign matters
                // for the overlap test.
                cp.Direction = (l.direction == 1) ? 1 : -1;
                // A hightType of 0 means relative to home, so the home elevation is added; for
                // example, 120 + 50 gives 170. Any other hightType is taken as already absolute.
                cp.Alt = (l.hightType == 0) ? l.hight + homeAlt : l.hight;
                // Line ids are treated as 1-based positions in wayPointList, and each id also
                // becomes that check point's key.
                cp.Point = CStaticApp.cdapp.Map.Mission.wayPointList[l.id - 1].WayPointPosition;
                // 保存
                CheckPoint_p[l.id.ToString()] = cp;
            }
            // 处理起始点和降落点以及Home点
            // CS 起始点
            CheckPoint cspS = new CheckPoint();
            // The start point always uses mode 0. In the shown code, "S" is only ever a leg's
            // origin, and the leg test reads the destination's mode.
            cspS.ChangeAltitudeMode = 0;
            cspS.Radius = CStaticApp.cdapp.Map.Mission.startPointInfo.Radius;
            cspS.Direction = CStaticApp.cdapp.Map.Mission.startPointInfo.Direction;
            cspS.Alt = (CStaticApp.cdapp.startLine.hightType == 0) ? CStaticApp.cdapp.Map.Mission.startPointInfo.Alt + homeAlt : CStaticApp.cdapp.Map.Mission.startPointInfo.Alt;
            cspS.Point = CStaticApp.cdapp.Map.Mission.startPointInfo.Position;
            // CS 降落点
            CheckPoint cspH = new CheckPoint();
            // Mode 2 means legs ending here are judged at the higher of the previous waypoint's
            // altitude and the landing loiter altitude.
            cspH.ChangeAltitudeMode = 2;// 比较高度
            cspH.Radius = CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius;
            cspH.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
            cspH.Alt = (CStaticApp.cdapp.landLine.hightType == 0) ? CStaticApp.cdapp.landLine.landingLoiterPointHeight + homeAlt : CStaticApp.cdapp.landLine.landingLoiterPointHeight;
            cspH.Point = CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition;

            // CS Home点
            CheckPoint cspHomePoint = new CheckPoint();
            // Home sits at ground elevation with radius 1. It is used only as the origin for
            // CalLandingPath.
            cspHomePoint.ChangeAltitudeMode = 0;
            cspHomePoint.Radius = 1;
            cspHomePoint.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
            cspHomePoint.Alt = homeAlt;
            cspHomePoint.Point = CStaticApp.cdapp.Map.Mission.homeInfo.Position;

            // 保存
            CheckPoint_p["S"] = cspS; // 起始点
            // The fixed keys "S", "H" and "L" cannot collide with numeric waypoint keys.
            CheckPoint_p["H"] = cspH; // 降落点
            CheckPoint_p["L"] = cspHomePoint; // Home点

            // Pairs are S→1, i→i+1 and n→H, or S→H when there are no waypoints. Each call sets
            // EndPoint and Overlap on the first point and StartPoint on the second.
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
            {
                // 起始点和第一个点
                CalBetweenTwoPoints(
                CStaticApp.cdapp.Map.Mission.startPointInfo.Position,
                CStaticApp.cdapp.Map.Mission.wayPointList[0].WayPointPosition,
                CStaticApp.cdapp.Map.Mission.startPointInfo.Radius,
                CStaticApp.cdapp.Map.Mission.wayPointList[0].WayPointRadius,
                CStaticApp.cdapp.Map.Mission.startPointInfo.Direction,
                CStaticApp.cdapp.Map.Mission.wayPointList[0].Direction,
                CheckPoint_p["S"],
                CheckPoint_p["1"]
                );

                // 计算中间点
                for (Int32 i = 1; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    // 两个定点之间计算入点与出点
                    CalBetweenTwoPoints(
                    CStaticApp.cdapp.Map.Mission.wayPointList[i - 1].WayPointPosition,
                    CStaticApp.cdapp.Map.Mission.wayPointList[i].WayPointPosition,
                    CStaticApp.cdapp.Map.Mission.wayPointList[i - 1].WayPointRadius,
                    CStaticApp.cdapp.Map.Mission.wayPointList[i].WayPointRadius,
                    CStaticApp.cdapp.Map.Mission.wayPointList[i - 1].Direction,
                    CStaticApp.cdapp.Map.Mission.wayPointList[i].Direction,
                    CheckPoint_p[i.ToString()],
                    CheckPoint_p[(i + 1).ToString()]
                    );
                }

                // 最后一个点和降落点（也就是HomePoint）
                CalBetweenTwoPoints(
                CStaticApp.cdapp.Map.Mission.wayPointList[CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1].WayPointPosition,// 最后一定点的坐标
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition,// 降落点
                CStaticApp.cdapp.Map.Mission.wayPointList[CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1].WayPointRadius,// 定点半径
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius,// 降落点半径
                // 定点的转向
                CStaticApp.cdapp.Map.Mission.wayPointList[CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1].Direction,
                CStaticApp.cdapp.Map.Mission.homeInfo.Direction,
                CheckPoint_p[CStaticApp.cdapp.Map.Mission.wayPointList.Count.ToString()],
                CheckPoint_p["H"]
                );
            }
            else
            {
                // 起始点和降落点（如果无航点的情况下）
                CalBetweenTwoPoints(
                CStaticApp.cdapp.Map.Mission.startPointInfo.Position,// 起始点坐标 
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition,// 降落点
                CStaticApp.cdapp.Map.Mission.startPointInfo.Radius,// 起始点半径
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius,// 降落点半径
                // 起始点的转向
                CStaticApp.cdapp.Map.Mission.startPointInfo.Direction,
                CStaticApp.cdapp.Map.Mission.homeInfo.Direction,
                CheckPoint_p["S"],
                CheckPoint_p["H"]
                );
            }

            // Home在地面的起点图，本身就是一个有一定高度的点
            CalLandingPath(
            CStaticApp.cdapp.Map.Mission.homeInfo.Position,
            CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition,
            CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius,
            CStaticApp.cdapp.Map.Mission.homeInfo.Direction,
            CheckPoint_p["L"],
            CheckPoint_p["H"]);

            return CheckPoint_p;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="locW"></param>
        /// <param name="locQ"></param>
        /// <param name="locWr"></param>
        /// <param name="locQr"></param>
        /// <param name="locWd"></param>
        /// <param name="locQd"></param>
        /// <param name="kmlW"></param>
        /// <param name="kmlQ"></param>
        private static void CalBetweenTwoPoints(PointLatLng locW, PointLatLng locQ, Double locWr, Double locQr, Int32 locWd, Int32 locQd, CheckPoint kmlW, CheckPoint kmlQ)
        {
            // 相交与否
            bool overlap = true;

            // Calculate entry exit point
            Location point1_entry = new Location();//同心圆入点
            // Projects both circle centres to zoom-16 pixels and converts their radii from metres
            // to pixels. The entry/exit geometry is then solved in that flat plane and the results
            // are projected back.
            Location point2_exit = new Location();//同心圆出点
            GPoint PointW = FromLatLngToPixel(locW);
            GPoint PointQ = FromLatLngToPixel(locQ);

            // Dividing by the ground resolution in metres per pixel at each centre's own latitude
            // converts metres to pixels.
            Double radiusW = locWr / GetGroundResolution(locW.Lat);
            Double radiusQ = locQr / GetGroundResolution(locQ.Lat);

            // 判定是否相交
            if (locWd * locQd < 0 && Math.Sqrt((PointW.X - PointQ.X) * (PointW.X - PointQ.X) + (PointW.Y - PointQ.Y) * (PointW.Y - PointQ.Y)) < radiusW + radiusQ ||
                locWd * locQd > 0 && Math.Sqrt((PointW.X - PointQ.X) * (PointW.X - PointQ.X) + (PointW.Y - PointQ.Y) * (PointW.Y - PointQ.Y)) < Math.Abs(radiusW - radiusQ))
            {
                // Overlap holds when the directions are opposite and the centres are closer than
                // the sum of the radii. It also holds when the directions are the same and the
                // distance is below the radius difference. For example, same direction, radii of
                // 100 and 60 px and a distance of 30 gives 30 < 40, so the result is overlap.
                overlap = true;
            }
            else
            {
                overlap = false;
            }

            // Pixel Y is passed in Location.lat and pixel X in Location.lng. The results come back
            // in the same layout.
            Draw.calc_entry_exit_point(
                new Location(PointW.Y, PointW.X),
                new Location(PointQ.Y, PointQ.X),
                radiusW,
                radiusQ,
                locWd, locQd, ref point1_entry, ref point2_exit);

            // 计算入点与出点的坐标
            PointLatLng _entry = FromPixelToLatLng((int)point1_entry.lng, (int)point1_entry.lat);
            // The casts truncate each result to a whole pixel before converting back to lat/lng.
            PointLatLng _exit = FromPixelToLatLng((int)point2_exit.lng, (int)point2_exit.lat);
            // 计算方向
            double beginAngle = (int)(57.29578 * Math.Atan2((point1_entry.lat - PointW.Y), (point1_entry.lng - PointW.X)) + 90.0);
            double endAngle = (int)(57.29578 * Math.Atan2((point2_exit.lat - PointQ.Y), (point2_exit.lng - PointQ.X)) + 90.0);

            // The first circle's Overlap flag is what makes CheckAltitudeForSinglePath skip this
            // leg.
            kmlW.Overlap = overlap;
            kmlW.EndPoint = _entry;
            kmlQ.StartPoint = _exit;
        }

        /// <summary>
        /// 计算降落点
        /// </summary>
        /// <param name="locW">Home点坐标</param>
        /// <param name="locQ">Landing默认点</param>
        /// <param name="locQr">Landing默认点的半径</param>
        /// <param name="locQd">Landing的转向</param>
        /// <param name="kmlW">Home点结果</param>
        /// <param name="kmlQ">降落点结果</param>
        private static void CalLandingPath(PointLatLng locW, PointLatLng locQ, Double locQr, Int32 locQd, CheckPoint kmlW, CheckPoint kmlQ)
        {
            // Computes one point on the landing circle relative to home, in the same pixel space
            // as CalBetweenTwoPoints. The result is stored as the landing point's EndPoint.
            Location point1_entry = new Location();

            GPoint PointW = FromLatLngToPixel(locW);
            GPoint PointQ = FromLatLngToPixel(locQ);

            Double radiusQ = locQr / GetGroundResolution(locQ.Lat);

            Draw.calc_point_circlepoint(
                new Location(PointW.Y, PointW.X),
                new Location(PointQ.Y, PointQ.X),
                radiusQ,
                locQd, ref point1_entry);

            // 计算入点的坐标
            PointLatLng _entry = FromPixelToLatLng((int)point1_entry.lng, (int)point1_entry.lat);
            // 计算方向
            double beginAngle = (int)(57.29578 * Math.Atan2((point1_entry.lat - PointQ.Y), (point1_entry.lng - PointQ.X)) + 90.0);


            kmlQ.EndPoint = _entry;

        }

        #region 私有方法

        /// <summary>
        /// 获取当前纬度下的分辨率长度
        /// </summary>
        /// <param name="latitude">纬度</param>
        /// <returns></returns>
        private static Double GetGroundResolution(Double latitude)
        {
            // The map width at zoom 16 is 65536 × 256 = 16,777,216 px. Equatorial circumference /
            // width ≈ 2.389 m/px at the equator, scaled by cos(latitude), so about 1.194 m/px at
            // 60°.
            return Math.Cos(latitude * (Math.PI / 180)) * 2 * Math.PI * 6378137 / GetTileMatrixSizePixel(16).Width;
        }

        /// <summary>
        /// 根据点的经纬度获取地图上的像素位置
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        static GPoint FromLatLngToPixel(PointLatLng p)
        {
            // Forward Web Mercator: x and y are fractions of the map in 0..1, then scaled to
            // pixels.
            GPoint ret = GPoint.Empty;

            Double latitude = p.Lat;
            Double longitude = p.Lng;

            latitude = Clip(latitude, MinLatitude, MaxLatitude);
            longitude = Clip(longitude, MinLongitude, MaxLongitude);

            // For latitude 0 and longitude 0, x and y are both 0.5, giving pixel 8,388,608 on each
            // axis after the +0.5 rounding.
            Double x = (longitude + 180) / 360;
            Double sinLatitude = Math.Sin(latitude * Math.PI / 180);
            Double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            // magic number: 16 level
            GSize mapSize = GetTileMatrixSizePixel(16);
            Int64 mapSizeX = mapSize.Width;
            Int64 mapSizeY = mapSize.Height;

            // Adding 0.5 and truncating rounds to the nearest pixel. Clamping keeps the result
            // inside 0..size-1.
            ret.X = (Int64)Clip(x * mapSizeX + 0.5, 0, mapSizeX - 1);
            ret.Y = (Int64)Clip(y * mapSizeY + 0.5, 0, mapSizeY - 1);

            return ret;
        }

        /// <summary>
        /// 根据地图上的像素位置获取点的经纬度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static PointLatLng FromPixelToLatLng(Int64 x, Int64 y)
        {
            // Inverse of FromLatLngToPixel at the same zoom. Pixel 8,388,608 on both axes gives xx
            // = yy = 0, hence latitude 0 and longitude 0.
            PointLatLng ret = PointLatLng.Empty;

            GSize mapSize = GetTileMatrixSizePixel(16);
            Double mapSizeX = mapSize.Width;
            Double mapSizeY = mapSize.Height;

            Double xx = (Clip(x, 0, mapSizeX - 1) / mapSizeX) - 0.5;
            Double yy = 0.5 - (Clip(y, 0, mapSizeY - 1) / mapSizeY);

            // atan(exp(0)) = π/4, so yy = 0 gives 90 - 90 = 0°. Positive yy gives northern
            // latitudes.
            ret.Lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            ret.Lng = 360 * xx;

            return ret;
        }

        private static Double Clip(Double n, Double minValue, Double maxValue)
        {
            // Clamps n into the range. If minValue exceeds maxValue, maxValue is returned.
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        private static GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0, 0);
        }

        private static GSize GetTileMatrixMaxXY(int zoom)
        {
            // At zoom z there are 2^z tiles per axis, so the largest tile index is 2^z - 1.
            long xy = (1 << zoom);

            return new GSize(xy - 1, xy - 1);
        }

        private static GSize GetTileMatrixSizePixel(int zoom)
        {
            GSize tileMatrixSizeXY = GetTileMatrixSizeXY(zoom);
            // Tiles are 256 px square, so the pixel size is the tile count × 256.
            return new GSize(tileMatrixSizeXY.Width * 256, tileMatrixSizeXY.Height * 256);
        }

        private static GSize GetTileMatrixSizeXY(int zoom)
        {
            GSize tileMatrixMinXY = GetTileMatrixMinXY(zoom);
            GSize tileMatrixMaxXY = GetTileMatrixMaxXY(zoom);

            // Max - min + 1 = 2^z tiles, because the minimum index is always 0.
            return new GSize(tileMatrixMaxXY.Width - tileMatrixMinXY.Width + 1, tileMatrixMaxXY.Height - tileMatrixMinXY.Height + 1);
        }
        #endregion 私有方法

    }
}
