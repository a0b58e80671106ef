/*
 * Builds a KML flight-route file from the mission held in CStaticApp.cdapp: the start circle,
 * numbered waypoints, landing loiter circle, parachute point and land point. CalKmlCirclePoint
 * turns each into a KmlCirclePoint keyed "S", "1".."n", "H", "P" and "L", with absolute altitudes
 * based on SRTM terrain height at home. It then walks S→1→…→n→H with CalBetweenTwoPoints, and
 * calls CalLandingPath, to fill each point's entry and exit bearings. CreateCirclePlacemark and
 * CreateLinePlacemark read those bearings to sample loiter arcs and spirals (CalCircleRoute) and
 * the legs between them (CalLineRoute), so they must run after the dictionary is filled. Tangent
 * geometry is worked out in zoom-16 Web Mercator pixel space, using the projection helpers at the
 * end.
 */
using System;
using System.Collections.Generic;
using GMap.NET;

namespace UAV
{
    /// <summary>
    /// Holds no state: every member is static and the fields are constants, so each export reads
    /// the mission afresh from CStaticApp.cdapp.
    /// </summary>
    class ExportKml
    {
        /// <summary>
        /// Web Mercator latitude limit; clipping to it keeps the log in the y formula finite and
        /// the projected map square.
        /// </summary>
        static readonly double MinLatitude = -85.05112878;
        static readonly double MaxLatitude = 85.05112878;
        static readonly double MinLongitude = -180;
        static readonly double MaxLongitude = 180;
        /// <summary>
        /// Degrees per radian as a float; deg2rad is its reciprocal. CalCircleRoute uses both,
        /// while other code spells the factors out as literals.
        /// </summary>
        private const float rad2deg = 57.29578F;
        private const float deg2rad = (float)(1.0 / rad2deg);

        /// <summary>
        /// Writes the export in three layers, all sharing the "flight_route" style: the circle
        /// tracks, then the straight legs, then one labelled point per dictionary entry. Everything
        /// is written with absolute altitude mode, which matches the sea-level altitudes built in
        /// CalKmlCirclePoint.
        /// </summary>
        public static void ExportKmlFile(String saveFilePath)
        {
            Dictionary<string, KmlCirclePoint> dic = CalKmlCirclePoint();
            // A null dictionary means terrain altitude at home could not be read; the user has
            // already seen a message box and no file is written.
            if(dic == null)
            {
                return;
            }
            // Both builders read StartBearing and EndBearing, which CalKmlCirclePoint has already
            // set, and both index dic by "S", "H", "P" and "1".."n". A missing key throws here,
            // not inside a try.
            List<List<UAV.Utilities.PointLatLngAlt>> circlePlacemark = CreateCirclePlacemark(dic);
            List<List<UAV.Utilities.PointLatLngAlt>> linePlacemark = CreateLinePlacemark(dic);
            KmlDocument doc = new UAV.KmlDocument("flight_route");
            doc.CreateStyleNode("flight_route");

            // The style line width is passed as the string "3"; the icon style gets an empty
            // string.
            doc.AddLineStyle("flight_route", "#ff0000ff", "3");
            doc.AddIconStyle("flight_route", "");

            foreach (List<UAV.Utilities.PointLatLngAlt> list in circlePlacemark)
            {
                doc.AddLine(list, "name", "flight_route", altitudeMode.absolute);
            }

            foreach (List<UAV.Utilities.PointLatLngAlt> list in linePlacemark)
            {
                doc.AddLine(list, "name", "flight_route", altitudeMode.absolute);
            }

            // The four fixed keys get localized labels from resources; every waypoint is labelled
            // by its numeric key, e.g. "3".
            foreach (string str in dic.Keys)
            {
                KmlCirclePoint kcp = dic[str];
                if (str == "S")
                {
                    doc.AddPoint(new UAV.Utilities.PointLatLngAlt(kcp.Point, kcp.Alt), Properties.Resources.TextStartPoint, "flight_route", altitudeMode.absolute);
                }
                else if (str == "H")
                {
                    doc.AddPoint(new UAV.Utilities.PointLatLngAlt(kcp.Point, kcp.Alt), Properties.Resources.TextLandLoiterPoint, "flight_route", altitudeMode.absolute);
                }
                else if (str == "P")
                {
                    doc.AddPoint(new UAV.Utilities.PointLatLngAlt(kcp.Point, kcp.Alt), Properties.Resources.TextParachutePoint, "flight_route", altitudeMode.absolute);
                }
                else if (str == "L")
                {
                    doc.AddPoint(new UAV.Utilities.PointLatLngAlt(kcp.Point, kcp.Alt), Properties.Resources.TextLandPoint, "flight_route", altitudeMode.absolute);
                }
                else
                {
                    doc.AddPoint(new UAV.Utilities.PointLatLngAlt(kcp.Point, kcp.Alt), str, "flight_route", altitudeMode.absolute);
                }
            }
            doc.Save(saveFilePath);
        }

        /// <summary>
        /// Returns null only when terrain height is unavailable. Otherwise it returns the
        /// dictionary even if bearing calculation failed part way, since that failure is caught and
        /// only logged.
        /// </summary>
        static Dictionary<string, KmlCirclePoint> CalKmlCirclePoint()
        {
            Dictionary<string, KmlCirclePoint> dic = new Dictionary<string, KmlCirclePoint>();
            double altitude;
            var altsourcea = srtm.tiletype.invalid;
            // altitude receives the SRTM ground height at the home position. Every height typed as
            // relative (hightType == 0) is shifted by this one value, including waypoints far from
            // home.
            altsourcea = srtm.getAltitude(out altitude, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lat, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lng);
            // outside and socket both mean no height could be fetched. Any other status except
            // valid or ocean gets a different message; both paths abort the export.
            if (altsourcea == srtm.tiletype.outside || altsourcea == srtm.tiletype.socket)
            {
                System.CustomMessageBox.Show(Properties.Resources.TextGetLandPointAltFailed);
                return null;
            }
            else if (altsourcea != srtm.tiletype.valid && altsourcea != srtm.tiletype.ocean)
            {
                System.CustomMessageBox.Show(Properties.Resources.TextLandPointNoAltKml);
                return null;
            }
            foreach (ModelsM.Line line in CStaticApp.cdapp.LineList)
            {
                KmlCirclePoint kc = new KmlCirclePoint();
                // ChangeAltitudeMode decides where a height change is flown. 0 means along the
                // leg, 1 means on the source circle before leaving, and 2 means on the source
                // circle when climbing or on the target circle when descending. See CalLineRoute
                // and CreateCirclePlacemark.
                kc.ChangeAltitudeMode = line.altitude;
                kc.Radius = line.radius;
                // Direction is forced to 1 (clockwise) or -1. Any line.direction other than 1,
                // including 0, becomes counter-clockwise.
                kc.Direction = line.direction == 1 ? 1 : -1;
                // Example: hight 120, hightType 0, terrain 350 gives Alt 470; any other hightType
                // keeps 120 as an absolute value.
                kc.Alt = line.hight + (line.hightType == 0 ? altitude : 0);
                // line.id is 1-based, so id 1 reads wayPointList[0]. An id of 0 or above the list
                // size throws, and this is outside the try.
                kc.Point = (UAV.Utilities.PointLatLngAlt)CStaticApp.cdapp.Map.Mission.wayPointList[line.id - 1].WayPointPosition;
                // MinAngular is stored in degrees: a line value of 1 becomes 360, so one extra
                // full turn.
                kc.MinAngular = line.minAngular * 360;
                kc.WaypointType = line.lineType;
                // Keyed by id text. A duplicate id overwrites the earlier entry, which would break
                // the "1".."n" numbering that the later loops rely on.
                dic[line.id.ToString()] = kc;
            }
            // The start circle always uses mode 0 and WaypointType 1, and CreateCirclePlacemark
            // draws it as a full 360° loop.
            KmlCirclePoint kcStart = new KmlCirclePoint();
            kcStart.ChangeAltitudeMode = 0;
            kcStart.Radius = CStaticApp.cdapp.Map.Mission.startPointInfo.Radius;
            kcStart.Direction = CStaticApp.cdapp.Map.Mission.startPointInfo.Direction;
            kcStart.Alt = CStaticApp.cdapp.Map.Mission.startPointInfo.Alt + (CStaticApp.cdapp.startLine.hightType == 0 ? altitude : 0);
            kcStart.Point = (UAV.Utilities.PointLatLngAlt)CStaticApp.cdapp.Map.Mission.startPointInfo.Position;
            kcStart.MinAngular = 0;
            kcStart.WaypointType = 1;

            // The landing loiter circle uses mode 2, so it is climbed to on the previous circle or
            // descended to on its own circle.
            KmlCirclePoint kcLanding = new KmlCirclePoint();
            kcLanding.ChangeAltitudeMode = 2;
            kcLanding.Radius = CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius;
            kcLanding.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
            kcLanding.Alt = CStaticApp.cdapp.landLine.landingLoiterPointHeight + (CStaticApp.cdapp.landLine.hightType == 0 ? altitude : 0);
            kcLanding.Point = (UAV.Utilities.PointLatLngAlt)CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition;
            kcLanding.MinAngular = 0;
            kcLanding.WaypointType = 1;

            // The parachute point always adds terrain height, whatever landLine.hightType is.
            // Radius 1 keeps the ground-resolution division in CalLandingPath meaningful.
            // WaypointType is left at its default.
            KmlCirclePoint kcParachute = new KmlCirclePoint();
            kcParachute.ChangeAltitudeMode = 0;
            kcParachute.Radius = 1;
            kcParachute.Direction = CStaticApp.cdapp.Map.Mission.homeInfo.Direction;
            kcParachute.Alt = altitude + CStaticApp.cdapp.landLine.parachuteeHeight;
            kcParachute.Point = (UAV.Utilities.PointLatLngAlt)CStaticApp.cdapp.Map.Mission.homeInfo.Position;
            kcParachute.MinAngular = 0;

            // Only Point, Alt and MinAngular are set; Alt is the bare terrain height at home.
            // Radius, Direction and WaypointType keep their defaults.
            KmlCirclePoint kcLand = new KmlCirclePoint();
            kcLand.Point = (UAV.Utilities.PointLatLngAlt)CStaticApp.cdapp.Map.Mission.homeInfo.Position;
            kcLand.Alt = altitude;
            kcLand.MinAngular = 0;

            // Letter keys cannot collide with waypoint keys, which are always numeric text.
            dic["S"] = kcStart;
            dic["H"] = kcLanding;
            dic["P"] = kcParachute;
            dic["L"] = kcLand;

            try
            {
                // More than four entries means waypoints exist. maxid = Count − 4 is then the last
                // waypoint number, assuming keys run 1..maxid with no gaps. For example, 7 entries
                // gives maxid 3 and the legs S→1, 1→2, 2→3, 3→H.
                if (dic.Count > 4)
                {
                    var maxid = dic.Count - 4;

                    // Each call sets the first point's EndBearing and the second point's
                    // StartBearing, so the order along the route does not change the results, but
                    // every pair must be visited.
                    CalBetweenTwoPoints(dic["S"].Point, dic["1"].Point
                     , dic["S"].Radius, dic["1"].Radius, dic["S"].Direction, dic["1"].Direction
                         , dic["S"], dic["1"]);
                    for (int i = 1; i < maxid; i++)
                    {

                        CalBetweenTwoPoints(dic[i.ToString()].Point, dic[(i + 1).ToString()].Point, dic[i.ToString()].Radius, dic[(i + 1).ToString()].Radius
                            , dic[i.ToString()].Direction, dic[(i + 1).ToString()].Direction, dic[i.ToString()], dic[(i + 1).ToString()]);
                    }
                    CalBetweenTwoPoints(dic[maxid.ToString()].Point, dic["H"].Point, dic[maxid.ToString()].Radius, dic["H"].Radius
                        , dic[maxid.ToString()].Direction, dic["H"].Direction, dic[maxid.ToString()], dic["H"]);
                }
                else
                {
                    CalBetweenTwoPoints(dic["S"].Point, dic["H"].Point
                    , dic["S"].Radius, dic["H"].Radius, dic["S"].Direction, dic["H"].Direction
                    , dic["S"], dic["H"]);
                }
                // Only sets H.EndBearing: the point where the aircraft leaves the loiter circle
                // towards the parachute point.
                CalLandingPath(dic["P"].Point, dic["H"].Point
                    , dic["H"].Radius, dic["H"].Direction
                    , dic["P"], dic["H"]);
            }
            catch (Exception ex)
            {
                // A missing key or a failure in the drawing helpers lands here. Bearings not yet
                // computed keep their default values, and the file is still written.
                Console.WriteLine("CalKmlCirclePoint:" + ex);
            }




            return dic;
        }

        /// <summary>
        /// Returns one polyline per leg: S→first waypoint, consecutive waypoints, last→H, H→P, then
        /// a straight P→L drop. Legs are chained by wayPointList.Count, so dic must contain keys
        /// "1" to that count.
        /// </summary>
        static List<List<UAV.Utilities.PointLatLngAlt>> CreateLinePlacemark(Dictionary<string, KmlCirclePoint> dic)
        {
            List<List<UAV.Utilities.PointLatLngAlt>> LinePlacemark = new List<List<UAV.Utilities.PointLatLngAlt>>();

            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
            {
                LinePlacemark.Add(CalLineRoute(dic["S"], dic["1"]));
                for (int i = 1; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    LinePlacemark.Add(CalLineRoute(dic[i.ToString()], dic[(i + 1).ToString()]));
                }
                LinePlacemark.Add(CalLineRoute(dic[CStaticApp.cdapp.Map.Mission.wayPointList.Count.ToString()], dic["H"]));
            }
            else
            {
                LinePlacemark.Add(CalLineRoute(dic["S"], dic["H"]));
            }
            // H's EndBearing comes from CalLandingPath, so this leg starts on the loiter circle
            // and heads to the parachute point.
            LinePlacemark.Add(CalLineRoute(dic["H"], dic["P"]));
            // The final leg is a plain two-point line from the parachute point at its release
            // height down to the land point at ground height.
            List<UAV.Utilities.PointLatLngAlt> list2 = new List<UAV.Utilities.PointLatLngAlt>();
            list2.Add(new UAV.Utilities.PointLatLngAlt(dic["P"].Point, dic["P"].Alt));
            list2.Add(new UAV.Utilities.PointLatLngAlt(dic["L"].Point, dic["L"].Alt));
            LinePlacemark.Add(list2);
            return LinePlacemark;
        }
        /// <summary>
        /// Returns the sampled circle tracks in flight order. These are level loops at a point's
        /// altitude, and spirals that carry the height change between consecutive points as their
        /// ChangeAltitudeMode requires.
        /// </summary>
        static List<List<UAV.Utilities.PointLatLngAlt>> CreateCirclePlacemark(Dictionary<string, KmlCirclePoint> dic)
        {
            List<List<UAV.Utilities.PointLatLngAlt>> CirclePlacemark = new List<List<UAV.Utilities.PointLatLngAlt>>();

            KmlCirclePoint kc = null;
            KmlCirclePoint kc2 = null;
            KmlCirclePoint kc3 = null;

            kc = dic["S"];
            // Passing bearings 0 and 360 with equal altitudes gives one complete level turn around
            // the start point.
            CirclePlacemark.Add(CalCircleRoute(kc.Point, kc.Radius, kc.Alt, kc.Alt, 0, 360, kc.Direction, kc.WaypointType, kc.MinAngular));

            // The first target is waypoint "1", or the landing loiter circle when there are no
            // waypoints.
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count == 0)
            {
                kc2 = dic["H"];
            }
            else
            {
                kc2 = dic["1"];
            }

            // A descent is flown on the target's circle and a climb on the start circle. Either
            // way the spiral runs from S.Alt to the target's altitude.
            if (kc.Alt > kc2.Alt)
            {
                CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
            }
            else
            {
                CirclePlacemark.Add(CalCircleRoute(kc.Point, kc.Radius, kc.Alt, kc2.Alt, kc.StartBearing, kc.EndBearing, kc.Direction, kc.WaypointType, kc.MinAngular));
            }
             



            // For each waypoint i except the last, kc is the previous point (S for i = 1), kc2 is
            // the current point and kc3 is the next point.
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)//是否有航路点
            {
                for (int i = 1; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    if (i == 1)
                    {
                        kc = dic["S"];
                    }
                    else
                    {
                        kc = dic[(i - 1).ToString()];
                    }

                    kc2 = dic[i.ToString()];
                    // The nested test below adds a level loop at kc2 only when kc2 was reached at
                    // its own height and no climb on kc2 toward kc3 follows. Example: equal
                    // heights, or kc3 in mode 0.
                    kc3 = dic[(i + 1).ToString()];

                    //预备的圆圈
                    if (kc.Alt == kc2.Alt || kc2.ChangeAltitudeMode == 0 || kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc2.Alt > kc.Alt))
                    {
                        if (kc2.Alt == kc3.Alt || kc3.ChangeAltitudeMode == 0 || (kc3.ChangeAltitudeMode == 2 && kc3.Alt < kc2.Alt))
                        {
                            CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
                        }
                    }

                    // A climb toward kc3 (mode 1, or mode 2 going up) is flown as a spiral on
                    // kc2's circle, starting at kc2's altitude.
                    if (kc3.ChangeAltitudeMode == 1 || (kc3.ChangeAltitudeMode == 2 && kc2.Alt < kc3.Alt))
                    {
                        CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc3.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
                    }

                    // A mode-2 descent is flown on kc3's own circle, from kc2's height down to
                    // kc3's height.
                    if (kc3.ChangeAltitudeMode == 2 && kc2.Alt > kc3.Alt)
                    {
                        CirclePlacemark.Add(CalCircleRoute(kc3.Point, kc3.Radius, kc2.Alt, kc3.Alt, kc3.StartBearing, kc3.EndBearing, kc3.Direction, kc3.WaypointType, kc3.MinAngular));
                    }

                    // Extra loiter on kc2 for MinAngular. It uses kc3's direction, while every
                    // other arc of kc2 uses kc2's own direction.
                    if (kc2.MinAngular > 0)
                    {
                        CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc3.Direction, kc2.WaypointType, kc2.MinAngular));
                    }

                }

                // Same rules for the last waypoint, with the landing loiter circle H as the next
                // point.
                if (CStaticApp.cdapp.Map.Mission.wayPointList.Count == 1)
                {
                    kc = dic["S"];
                }
                else
                {
                    kc = dic[(CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1).ToString()];
                }
                kc2 = dic[(CStaticApp.cdapp.Map.Mission.wayPointList.Count).ToString()];
                kc3 = dic["H"];

                if (kc.Alt == kc2.Alt || kc2.ChangeAltitudeMode == 0 || kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc2.Alt > kc.Alt))
                {
                    if (kc2.Alt == kc3.Alt || kc3.ChangeAltitudeMode == 0 || (kc3.ChangeAltitudeMode == 2 && kc3.Alt < kc2.Alt))
                    {
                        CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
                    }
                }

                if (kc3.ChangeAltitudeMode == 1 || (kc3.ChangeAltitudeMode == 2 && kc2.Alt < kc3.Alt))
                {
                    CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc3.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
                }

                if (kc3.ChangeAltitudeMode == 2 && kc2.Alt > kc3.Alt)
                {
                    CirclePlacemark.Add(CalCircleRoute(kc3.Point, kc3.Radius, kc2.Alt, kc3.Alt, kc3.StartBearing, kc3.EndBearing, kc3.Direction, kc3.WaypointType, kc3.MinAngular));
                }
                // The landing loiter circle always gets a level loop from its entry bearing to its
                // exit bearing toward the parachute point.
                CirclePlacemark.Add(CalCircleRoute(kc3.Point, kc3.Radius, kc3.Alt, kc3.Alt, kc3.StartBearing, kc3.EndBearing, kc3.Direction, kc3.WaypointType, kc3.MinAngular));

                if (kc2.MinAngular > 0)
                {
                    CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc3.Direction, kc2.WaypointType, kc2.MinAngular));
                }
            }
            else
            {
                // No waypoints: a spiral on the start circle from S.Alt to H.Alt, then H's level
                // loop.
                kc = dic["S"];
                kc2 = dic["H"];
                CirclePlacemark.Add(CalCircleRoute(kc.Point, kc.Radius, kc.Alt, kc2.Alt, kc.StartBearing, kc.EndBearing, kc.Direction, kc.WaypointType, kc.MinAngular));
                CirclePlacemark.Add(CalCircleRoute(kc2.Point, kc2.Radius, kc2.Alt, kc2.Alt, kc2.StartBearing, kc2.EndBearing, kc2.Direction, kc2.WaypointType, kc2.MinAngular));
            }
            return CirclePlacemark;
        }

        /// <summary>
        /// Returns the straight leg from kc1 to kc2. WaypointType 1 means a circle, so that end is
        /// moved onto the circle at its exit or entry bearing; type 0 uses the centre itself. Any
        /// other type combination gives an empty list.
        /// </summary>
        static List<UAV.Utilities.PointLatLngAlt> CalLineRoute(KmlCirclePoint kc1, KmlCirclePoint kc2)
        {
            List< UAV.Utilities.PointLatLngAlt > newList = new List<UAV.Utilities.PointLatLngAlt>();
            if (kc1.WaypointType == 1 && kc2.WaypointType == 1)
            {
                UAV.Utilities.PointLatLngAlt point01 = new UAV.Utilities.PointLatLngAlt(kc1.Point);
                UAV.Utilities.PointLatLngAlt point02 = new UAV.Utilities.PointLatLngAlt(kc2.Point);

                // newpos offsets the centre by Radius along the bearing computed by
                // CalBetweenTwoPoints, so the leg joins the two sampled arcs.
                point01 = point01.newpos(kc1.EndBearing, kc1.Radius);
                point02 = point02.newpos(kc2.StartBearing, kc2.Radius);
                // Mode 0 slopes the leg between the two altitudes. Mode 1, or mode 2 when
                // climbing, flies it at kc2's height because the climb happened on kc1's circle. A
                // mode-2 descent flies it at kc1's height because the descent happens on kc2's
                // circle.
                if (kc2.ChangeAltitudeMode == 0)
                {
                    point01.Alt = kc1.Alt;
                    point02.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt))
                {
                    point01.Alt = point02.Alt = kc2.Alt;
                }
                else
                {
                    point01.Alt = point02.Alt = kc1.Alt;
                }
                newList.Add(point01);
                newList.Add(point02);
                return newList;
            }
            else if (kc1.WaypointType == 1 && kc2.WaypointType == 0)
            {
                UAV.Utilities.PointLatLngAlt point01 = new UAV.Utilities.PointLatLngAlt(kc1.Point);
                UAV.Utilities.PointLatLngAlt point02 = new UAV.Utilities.PointLatLngAlt(kc2.Point);
                point01 = point01.newpos(kc1.EndBearing, kc1.Radius);
                if (kc2.ChangeAltitudeMode == 0)
                {
                    point01.Alt = kc1.Alt;
                    point02.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt))
                {
                    point01.Alt = point02.Alt = kc2.Alt;
                }
                else
                {
                    point01.Alt = point02.Alt = kc1.Alt;
                }
                newList.Add(point01);
                newList.Add(point02);
                return newList;
            }
            else if (kc1.WaypointType == 0 && kc2.WaypointType == 1)
            {
                UAV.Utilities.PointLatLngAlt point01 = new UAV.Utilities.PointLatLngAlt(kc1.Point);
                UAV.Utilities.PointLatLngAlt point02 = new UAV.Utilities.PointLatLngAlt(kc2.Point);

                point02 = point02.newpos(kc2.StartBearing, kc2.Radius);
                if (kc2.ChangeAltitudeMode == 0)
                {
                    point01.Alt = kc1.Alt;
                    point02.Alt = kc2.Alt;
                    newList.Add(point01);
                    newList.Add(point02);
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt))
                {
                    // A plain point has no circle to climb on, so the climb becomes a vertical
                    // segment above kc1, giving three points: kc1 low, kc1 high, then the entry
                    // point.
                    point01.Alt = kc1.Alt;
                    newList.Add(point01);
                    UAV.Utilities.PointLatLngAlt newpoint01 = new UAV.Utilities.PointLatLngAlt(kc1.Point);
                    newpoint01.Alt = point02.Alt = kc2.Alt;
                    newList.Add(newpoint01);
                    newList.Add(point02);
                }
                else
                {
                    point01.Alt = kc2.Alt;
                    point01.Alt = point02.Alt = kc1.Alt;
                    newList.Add(point01);
                    newList.Add(point02);
                }
                return newList;
            }
            else if (kc1.WaypointType == 0 && kc2.WaypointType == 0)
            {
                UAV.Utilities.PointLatLngAlt point01 = new UAV.Utilities.PointLatLngAlt(kc1.Point);
                UAV.Utilities.PointLatLngAlt point02 = new UAV.Utilities.PointLatLngAlt(kc2.Point);

                if (kc2.ChangeAltitudeMode == 0)
                {
                    point01.Alt = kc1.Alt;
                    point02.Alt = kc2.Alt;
                }
                else if (kc2.ChangeAltitudeMode == 1 || (kc2.ChangeAltitudeMode == 2 && kc1.Alt < kc2.Alt))
                {
                    point01.Alt = point02.Alt = kc2.Alt;
                }
                else
                {
                    point01.Alt = point02.Alt = kc1.Alt;
                }
                newList.Add(point01);
                newList.Add(point02);
                return newList;
            }
            return newList;
        }

        /// <summary>
        /// Samples an arc or spiral of the given radius around center for a circle point
        /// (waypointtype 1). It starts at startBearing and turns clockwise for direction 1,
        /// otherwise counter-clockwise. It ends on endBearing after any extra turns needed to
        /// change altitude, plus minAngular degrees. For any other waypointtype it returns an empty
        /// list.
        /// </summary>
        static List<UAV.Utilities.PointLatLngAlt> CalCircleRoute(PointLatLng center, double radius, double startAlt, double endAlt, double startBearing, double endBearing, int direction, int waypointtype, int minAngular)
        {
            List<UAV.Utilities.PointLatLngAlt> list = new List<UAV.Utilities.PointLatLngAlt>();
            // 100 samples per full turn, i.e. one point every 3.6°.
            var steps = 100.0;
            var heightstep = double.NaN;
            double rangreq;
            if (waypointtype == 1)
            {
                if (endAlt != startAlt)
                {

                    // First estimate of the climb rate: one radius of height per full turn.
                    heightstep = 1.000 * radius;

                    // Turns needed, in radians. Example: radius 100, climb 250 gives 2.5 turns,
                    // i.e. 5π.
                    rangreq = (endAlt - startAlt) / heightstep * 2 * Math.PI;
                    if (rangreq < 0)
                        rangreq = -rangreq;
                    double rangcur;
                    if (direction == 1)//顺时针
                    {
                        rangcur = startBearing * 0.017453292384743690 + rangreq;
                    }
                    else
                    {
                        rangcur = startBearing * 0.017453292384743690 - rangreq;
                    }
                    // Bearing, in radians, reached after those turns, reduced by whole turns. The
                    // int cast truncates toward zero, so a negative value stays negative; the
                    // later normalisation absorbs this.
                    rangcur = rangcur - (int)(rangcur / (2 * Math.PI)) * 2 * Math.PI;


                    double extraAngle = 0;
                    // Extra arc, in the flight direction, still needed to arrive at the exit
                    // bearing.
                    extraAngle = endBearing * 0.017453292384743690 - (rangcur);

                    if (direction == -1)//逆时针
                    {
                        extraAngle = -extraAngle;
                    }

                    // Brings the extra arc into the range 0 to 2π; a value of exactly 2π is kept
                    // as a full extra turn.
                    while (extraAngle > 2 * Math.PI)//防止角度越界
                    {
                        extraAngle -= 2 * Math.PI;
                    }

                    while (extraAngle < 0)
                    {
                        extraAngle += 2 * Math.PI;
                    }

                    rangreq += extraAngle;

                    rangreq = rangreq + minAngular * deg2rad;

                    // Final height change per 3.6° step, spread evenly over the whole arc
                    // including the extra arc. Example: 250 m over 6π radians gives 250 / 300 ≈
                    // 0.83 m per step.
                    heightstep = (endAlt - startAlt) / rangreq * Math.PI * 2 / steps;
                }
                else
                {
                    // Level circle: the arc runs from the entry bearing to the exit bearing in the
                    // flight direction, plus MinAngular, measured in degrees before conversion.
                    rangreq = endBearing - startBearing;
                    if (direction == -1)
                    {
                        rangreq = -rangreq;
                    }
                    // Example: start 30°, end 300° gives 270° clockwise; counter-clockwise −270 is
                    // wrapped to 90°.
                    while (rangreq < 0)
                    {
                        rangreq += 360;
                    }
                    rangreq += minAngular;

                    rangreq = rangreq * 0.017453292384743690;//转化为弧度
                }





                // The step matches the 100 samples per turn, so a 270° level arc gives about 75
                // points.
                var anglestep = Math.PI * 2 / steps;//每次循环应该改变的弧度数
                //Plot the circle
                DateTime start = DateTime.Now;
                int height_count = 0;
                // Bearings are formed in radians from startBearing and converted to degrees for
                // newpos. A level arc keeps startAlt; a spiral adds heightstep per sample.
                for (double rang = 0; rang <= rangreq; rang += anglestep)
                {
                    if (!double.IsNaN(heightstep))
                    {
                        list.Add(new UAV.Utilities.PointLatLngAlt(center, startAlt + heightstep * height_count).newpos((startBearing * 0.017453292384743690 + rang * (direction == 1 ? 1 : -1)) * rad2deg, radius));
                    }
                    else
                    {
                        list.Add(new UAV.Utilities.PointLatLngAlt(center, startAlt).newpos((startBearing * 0.017453292384743690 + rang * (direction == 1 ? 1 : -1)) * rad2deg, radius));
                    }

                    height_count++;

                }
                // Closing point placed exactly at the arc end, because the loop stops at the last
                // whole step and may fall short of rangreq. A spiral's closing point carries
                // endAlt, so the spiral ends at the target height despite rounding.
                if (!double.IsNaN(heightstep))
                {
                    list.Add(new UAV.Utilities.PointLatLngAlt(center, endAlt).newpos((startBearing * 0.017453292384743690 + rangreq * (direction == 1 ? 1 : -1)) * rad2deg, radius));
                }
                else
                {
                    list.Add(new UAV.Utilities.PointLatLngAlt(center, startAlt).newpos((startBearing * 0.017453292384743690 + rangreq * (direction == 1 ? 1 : -1)) * rad2deg, radius));

                }

            }

            return list;
        }


        /// <summary>
        /// 计算两点之间的出入点坐标
        /// </summary>
        /// <param name="locW"></param>
        /// <param name="locQ"></param>
        /// <param name="locWr"></param>
        /// <param name="locQr"></param>
        /// <param name="locWd"></param>
        /// <param name="locQd"></param>
        static void CalBetweenTwoPoints(PointLatLng locW, PointLatLng locQ, double locWr, double locQr, int locWd, int locQd, KmlCirclePoint kmlW, KmlCirclePoint kmlQ)
        {
            // Works in zoom-16 pixel space. It sets kmlW.EndBearing, where the aircraft leaves W,
            // and kmlQ.StartBearing, where it reaches Q, according to whether each end is a circle
            // (WaypointType 1) or a plain point. Types other than 0 or 1 leave both untouched.
            bool overlap;
            if (kmlW.WaypointType == 1 && kmlQ.WaypointType == 1)
            {
                WpfMap.Location p1 = new WpfMap.Location();
                WpfMap.Location p2 = new WpfMap.Location();
                GMap.NET.GPoint point1 = FromLatLngToPixel(locW);
                GMap.NET.GPoint point2 = FromLatLngToPixel(locQ);
                // Radii in metres become pixels by dividing by metres-per-pixel at each centre's
                // latitude.
                double r1 = locWr / GetGroundResolution(locW.Lat);
                double r2 = locQr / GetGroundResolution(locQ.Lat);

                // Overlap is flagged when opposite-direction circles intersect (centre distance <
                // r1 + r2), or when same-direction circles are nested (centre distance < |r1 −
                // r2|). Only kmlW.Overlap records it.
                if ((locWd * locQd < 0 && Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y)) < (r1 + r2)) ||
                    (locWd * locQd > 0 && Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y)) < Math.Abs(r1 - r2)))
                {
                    overlap = true;
                }
                else
                {
                    overlap = false;
                }
                // Location is built as (Y, X), so in the results lat holds the pixel row and lng
                // the column. p1 is read relative to W's centre and p2 relative to Q's centre.
                WpfMap.Draw.calc_entry_exit_point(
                    new WpfMap.Location(point1.Y, point1.X),
                    new WpfMap.Location(point2.Y, point2.X),
                    r1, r2, locWd, locQd, ref p1, ref p2);
                //定义出入点对应的方位所对的角度，单位度
                double f1 = (int)((57.29578) * Math.Atan2(p1.lat - point1.Y, p1.lng - point1.X) + 90);
                // Pixel Y grows downward, so atan2(dy, dx) + 90 turns the angle into a compass
                // bearing. East gives 0 + 90 = 90, north gives −90 + 90 = 0 and west gives 180 +
                // 90 = 270. Results lie in (−90, 270], and CalCircleRoute copes with negative
                // values.
                double f2 = (int)((57.29578) * Math.Atan2(p2.lat - point2.Y, p2.lng - point2.X) + 90);
                kmlW.Overlap = overlap;
                // This branch truncates the bearings with an int cast; the point branches round
                // them.
                kmlW.EndBearing = f1;
                kmlQ.StartBearing = f2;
            }
            else if (kmlW.WaypointType == 1 && kmlQ.WaypointType == 0)
            {
                WpfMap.Location p1 = new WpfMap.Location();
                WpfMap.Location p2 = new WpfMap.Location();
                GMap.NET.GPoint point1 = FromLatLngToPixel(locW);
                GMap.NET.GPoint point2 = FromLatLngToPixel(locQ);
                double r1 = locWr / GetGroundResolution(locW.Lat);
                // Only the point-inside-circle case counts as overlap here.
                if (Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y)) < (r1))
                {
                    overlap = true;
                }
                else
                {
                    overlap = false;
                }
                // The tangent point on W's circle toward plain point Q goes to p2, and its bearing
                // is measured from W's centre.
                WpfMap.Draw.calc_point_circlepoint(new WpfMap.Location(point2.Y, point2.X),
                        new WpfMap.Location(point1.Y, point1.X),
                        r1, locWd, ref p2);
                //定义出入点对应的方位所对的角度，单位度
                double f2 = Math.Round((57.29578) * Math.Atan2(p2.lat - point1.Y, p2.lng - point1.X) + 90);
                kmlW.Overlap = overlap;
                // A plain point has no circle, so Q's StartBearing simply copies W's exit bearing.
                kmlW.EndBearing = f2;
                kmlQ.StartBearing = f2;
            }
            else if (kmlW.WaypointType == 0 && kmlQ.WaypointType == 1)
            {
                WpfMap.Location p1 = new WpfMap.Location();
                WpfMap.Location p2 = new WpfMap.Location();
                GMap.NET.GPoint point1 = FromLatLngToPixel(locW);
                GMap.NET.GPoint point2 = FromLatLngToPixel(locQ);
                // Here r1 is Q's radius, since only Q is a circle.
                double r1 = locQr / GetGroundResolution(locQ.Lat);
                overlap = false;
                // The helper is given Q's direction negated, and the point found on Q's circle is
                // measured from Q's centre.
                WpfMap.Draw.calc_point_circlepoint(
                    new WpfMap.Location(point1.Y, point1.X),
                    new WpfMap.Location(point2.Y, point2.X),
                    r1, -locQd, ref p1);
                //定义出入点对应的方位所对的角度，单位度
                PointLatLng p11 = new PointLatLng(locW.Lat, locW.Lng);
                var p6 = CoordTransform.FromPixelToLatLng(p1.lng, p1.lat);
                double f1 = Math.Round((57.29578) * Math.Atan2(p1.lat - point2.Y, p1.lng - point2.X) + 90);
                kmlW.Overlap = overlap;
                kmlW.EndBearing = f1;
                kmlQ.StartBearing = f1;
            }
            else if (kmlW.WaypointType == 0 && kmlQ.WaypointType == 0)
            {
                WpfMap.Location p1 = new WpfMap.Location();
                WpfMap.Location p2 = new WpfMap.Location();
                GMap.NET.GPoint point1 = FromLatLngToPixel(locW);
                GMap.NET.GPoint point2 = FromLatLngToPixel(locQ);
                overlap = false;
                //计算中心两点连线的角度

                //定义出入点对应的方位所对的角度，单位度
                double f1 = Math.Round((57.29578) * Math.Atan2((point2.Y - point1.Y), (point2.X - point1.X)) + 90);
                double f2 = Math.Round((57.29578) * Math.Atan2((point2.Y - point1.Y), (point2.X - point1.X)) + 90);

                kmlW.Overlap = overlap;
                kmlW.EndBearing = f1;
                kmlQ.StartBearing = f2;
            }
        }

        /// <summary>
        /// Finds where the aircraft leaves circle Q (the landing loiter circle) toward plain point
        /// W (the parachute point) and stores it as kmlQ.EndBearing. kmlW is not changed.
        /// </summary>
        static void CalLandingPath(PointLatLng locW, PointLatLng locQ, double locQr, int locQd, KmlCirclePoint kmlW, KmlCirclePoint kmlQ)
        {
            WpfMap.Location p2 = new WpfMap.Location();
            GMap.NET.GPoint point1 = FromLatLngToPixel(locW);
            GMap.NET.GPoint point2 = FromLatLngToPixel(locQ);
            double r1 = locQr / GetGroundResolution(locQ.Lat);
            WpfMap.Draw.calc_point_circlepoint(
                new WpfMap.Location(point1.Y, point1.X),
                new WpfMap.Location(point2.Y, point2.X),
                r1, locQd, ref p2);
            //定义出入点对应的方位所对的角度，单位度
            PointLatLng latLng2 = FromPixelToLatLng((int)p2.lng, (int)p2.lat);
            // Same bearing conversion as CalBetweenTwoPoints, with the int cast truncating toward
            // zero.
            double f2 = (int)((57.29578) * Math.Atan2(p2.lat - point2.Y, p2.lng - point2.X) + 90);
            kmlQ.EndBearing = f2;
        }

        /// <summary>
        /// Metres per pixel at zoom 16 for this latitude. Equator circumference 2π·6378137 ≈
        /// 40,075,017 m divided by 16,777,216 px ≈ 2.39 m/px at the equator, and about 1.19 at 60°.
        /// </summary>
        internal static double GetGroundResolution(double latitude)
        {
            //规定每一层瓦片的大小是256像素
            //根据层级计算瓦片行列数,z为层级
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * 6378137 / (GetTileMatrixSizePixel(16).Width);
        }

        /// <summary>
        /// Web Mercator projection to zoom-16 pixel coordinates, kept as doubles. It follows the
        /// same steps as FromLatLngToPixel but without truncation.
        /// </summary>
        public static coordTransformPoint FromLatLngToPixelDouble(PointLatLng p)
        {
            coordTransformPoint ret = coordTransformPoint.Empty;

            double lat = p.Lat;
            double lng = p.Lng;

            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            // y runs from 0 at the top to 1 at the bottom. Example: latitude 0 gives sin 0, log 0
            // and y 0.5, i.e. the vertical middle of the map.
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            GSize s = GetTileMatrixSizePixel(16);
            long mapSizeX = s.Width;
            long mapSizeY = s.Height;

            // The +0.5 shift is kept in the double result. Clipping keeps values inside 0 to
            // 16,777,215.
            double a = Clip(x * mapSizeX + 0.5, 0, mapSizeX - 1);
            double b = Clip(y * mapSizeY + 0.5, 0, mapSizeY - 1);
            ret.X = a;
            ret.Y = b;
            return ret;
        }

        /// <summary>
        /// Integer pixel version used for all tangent geometry in this class. Positions are
        /// therefore quantised to one pixel, about 2.4 m at the equator.
        /// </summary>
        private static GPoint FromLatLngToPixel(PointLatLng p)
        {
            GPoint ret = GPoint.Empty;

            double lat = p.Lat;
            double lng = p.Lng;

            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            GSize s = GetTileMatrixSizePixel(16);

            long mapSizeX = s.Width;
            long mapSizeY = s.Height;

            // Adding 0.5 before the long cast rounds to the nearest pixel, because all values are
            // non-negative.
            ret.X = (long)Clip(x * mapSizeX + 0.5, 0, mapSizeX - 1);
            ret.Y = (long)Clip(y * mapSizeY + 0.5, 0, mapSizeY - 1);
            return ret;
        }

        /// <summary>
        /// Inverse Mercator from integer zoom-16 pixels. Example: y = 8,388,608 gives yy 0, atan(1)
        /// = π/4 and latitude 90 − 90 = 0.
        /// </summary>
        private static PointLatLng FromPixelToLatLng(long x, long y)
        {
            PointLatLng ret = PointLatLng.Empty;

            GSize s = GetTileMatrixSizePixel(16);

            double mapSizeX = s.Width;
            double mapSizeY = s.Height;

            double xx = (Clip(x, 0, mapSizeX - 1) / mapSizeX) - 0.5;
            double yy = 0.5 - (Clip(y, 0, mapSizeY - 1) / mapSizeY);

            // Standard inverse of the y formula; yy is positive above the middle, which gives
            // northern latitudes.
            double lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            double lng = 360 * xx;

            ret.Lat = lat;
            ret.Lng = lng;
            return ret;
        }
        /// <summary>
        /// Same inverse with double inputs, so sub-pixel positions are kept.
        /// </summary>
        public static PointLatLng FromPixelToLatLngDouble(double x, double y)
        {
            PointLatLng ret = PointLatLng.Empty;

            GSize s = GetTileMatrixSizePixel(16);

            double mapSizeX = s.Width;
            double mapSizeY = s.Height;

            double xx = (Clip(x, 0, mapSizeX - 1) / mapSizeX) - 0.5;
            double yy = 0.5 - (Clip(y, 0, mapSizeY - 1) / mapSizeY);

            double lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            double lng = 360 * xx;

            ret.Lat = lat;
            ret.Lng = lng;
            return ret;
        }

        /// <summary>
        /// 限制坐标
        /// </summary>
        /// <param name="n"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        private static double Clip(double n, double minValue, double maxValue)
        {
            // Returns maxValue whenever minValue exceeds maxValue.
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        /// <summary>
        /// Tile indices always start at 0 at every zoom.
        /// </summary>
        private static GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0, 0);
        }

        private static GSize GetTileMatrixMaxXY(int zoom)
        {
            // Highest tile index is 2^zoom − 1, e.g. 65535 at zoom 16. The int shift limits zoom
            // to 30.
            long xy = (1 << zoom);

            return new GSize(xy - 1, xy - 1);
        }
        /// <summary>
        /// 规定每一层瓦片的大小是256像素
        /// 根据层级计算瓦片行列数,z为层级
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        private static GSize GetTileMatrixSizePixel(int zoom)
        {
            // 256 pixels per tile, so zoom 16 gives 65,536 × 256 = 16,777,216 pixels per side.
            GSize m = GetTileMatrixSizeXY(zoom);
            return new GSize(m.Width * 256, m.Height * 256);
        }

        /// <summary>
        /// 瓦片行列数
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        private static GSize GetTileMatrixSizeXY(int zoom)
        {
            GSize tileMatrixMinXY = GetTileMatrixMinXY(zoom);
            GSize tileMatrixMaxXY = GetTileMatrixMaxXY(zoom);

            // Tiles per side is max − min + 1, i.e. 2^zoom.
            return new GSize(tileMatrixMaxXY.Width - tileMatrixMinXY.Width + 1,
                             tileMatrixMaxXY.Height - tileMatrixMinXY.Height + 1);
        }
    }
}
