/*
 * Keeps the survey areas in the shared AerialSurveyAreas list and its AreasMarker, with cb_area
 * choosing the current area. ShowArea fills the boxes from that area and adds its corner markers,
 * and SaveParams writes the boxes back on every change. The loading flag keeps SaveParams from
 * running while code fills the boxes. Generating a route passes the area outline through
 * CreateStrips, which works in a flat metre grid turned to the strip angle, and AddRoute then
 * replaces the flight plan. With terrain following on, SurveySrtm checks the strips on its own
 * thread and reports back through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using GMap.NET;
using log4net;
using UAV.Utilities;
using WpfMap;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Survey planning tab: the survey areas (AerialSurveyAreas), the parameters of the selected
    /// one, and the strip route generated over its outline.
    /// </summary>
    public partial class WPF_AerialSurvey : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public delegate void SurveyCompleteEventHandler(List<double> lineMaxTerrain, double minDist, double maxDist, double avgDist, double avgTerrainAlt);

        /// <summary>
        /// Metres per degree. CreateStrips uses it as is for latitude and scales it by the cosine
        /// of the latitude for longitude.
        /// </summary>
        const double MetersPerDegree = 111319.49;
        /// <summary>
        /// Upper limit on the number of strips CreateStrips will produce; past it, CreateStrips
        /// returns null.
        /// </summary>
        const int MaxStrips = 1000;

        private MapControl m_map;
        private Visibility isView = Visibility.Hidden;
        /// <summary>
        /// True while the constructor or ShowArea sets boxes in code, so SaveParams does not copy
        /// half-filled values into the area.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// The value the upload reads. SaveParams keeps it equal to the photo distance box.
        /// </summary>
        private float photo_Distance;
        private readonly SurveySrtm surveySrtm = new SurveySrtm();

        /// <summary>
        /// Corner markers of the selected area.
        /// </summary>
        public List<PolygonPoint> polygonList = new List<PolygonPoint>();

        /// <summary>
        /// Read by the upload worker, so kept apart from the boxes.
        /// </summary>
        public float overshoot1;

        public WPF_AerialSurvey()
        {
            InitializeComponent();
            // These defaults are set while loading is still true, so they are not saved into any
            // area.
            ud_altitude.Value = 100;
            ud_forward_overlap.Value = 80;
            ud_side_overlap.Value = 80;
            ud_turn_radius.Value = 50;
            // Progress is posted to the UI thread before it touches tb_status, since SurveySrtm
            // raises it from its own thread.
            surveySrtm.SurveySrtmProgress += (s, e) => Dispatcher.BeginInvoke(new Action(() => tb_status.Text = s as string));
            surveySrtm.SurveySrtmComplete += SurveySrtm_Complete;
            // Stops the terrain thread when the application shuts down.
            Dispatcher.ShutdownStarted += (s, e) => surveySrtm.StopThread();
            RefreshCameras();
            loading = false;
        }

        public MapControl map
        {
            set
            {
                m_map = value;
                AerialSurveyAreasMarker marker = AerialSurveyAreas.AreasMarker;
                // The shared marker is added and its click handler attached only once, even if the
                // map is set again.
                if (!m_map.mapControlBase.Markers.Contains(marker))
                {
                    marker.Shape.Visibility = Visibility.Hidden;
                    m_map.mapControlBase.Markers.Add(marker);
                    // Selecting the clicked area in the combo box leads through
                    // cb_area_SelectionChanged to ShowArea.
                    marker.SurveyAreaCick += area => cb_area.SelectedItem = area;
                }
            }
        }

        public camerainfo currentCamera { get; private set; }

        /// <summary>
        /// Camera trigger distance (m); set from the aircraft's CAM_TRIGG_DIST on a worker thread.
        /// </summary>
        public float Photo_Distance
        {
            get { return photo_Distance; }
            set
            {
                // The field changes at once for readers on any thread, while the box update is
                // posted to the UI thread.
                photo_Distance = value;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ud_photo_dist.Value = value;
                    // SaveParams then also copies the new distance into the current area.
                    SaveParams();
                }));
            }
        }

        public float survey_altitude
        {
            set
            {
                // This touches the box directly, so it must be called on the UI thread.
                ud_altitude.Value = value;
                SaveParams();
            }
        }

        public Visibility IsView
        {
            get { return isView; }
            set
            {
                // Only the corner markers change here; the area outlines belong to AreasMarker.
                isView = value;
                foreach (PolygonPoint pp in polygonList)
                    pp.IsVisible = value;
            }
        }

        private AerialSurveyAreaInfo CurrentArea
        {
            get { return cb_area.SelectedItem as AerialSurveyAreaInfo; }
        }

        /// <summary>
        /// Adds a w x h metre rectangle around centre; the first empty area takes it, otherwise it
        /// becomes a new area.
        /// </summary>
        public void crateDefaultArea(PointLatLng centre, int w, int h)
        {
            AerialSurveyAreaInfo area = AerialSurveyAreas.DefaultArea();
            // An area that already has points gets a fresh one. The number starts at the area
            // count plus 1 and goes up until the name is unused; for example, with 2 areas and
            // number 3 taken, it uses 4.
            if (area.Points.Count > 0)
            {
                int n = AerialSurveyAreas.Areas.Count + 1;
                while (AerialSurveyAreas.Find(Properties.Resources.TextUnnamedSurveyAreaFmt + " " + n) != null)
                    n++;
                area = new AerialSurveyAreaInfo(Properties.Resources.TextUnnamedSurveyAreaFmt + " " + n);
                area.SetParms((int)ud_altitude.Value, 0, 0, 0, 0, (int)ud_turn_radius.Value, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK,
                    80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                AerialSurveyAreas.Add(area);
            }
            area.Camera = currentCamera;
            PointLatLngAlt c = new PointLatLngAlt(centre);
            // The corners are north-west, north-east, south-east and south-west, in that order.
            // Example: w 400 and h 200 put them 100 m north or south of the centre and 200 m east
            // or west of it.
            PointLatLngAlt north = c.newpos(0, h / 2.0), south = c.newpos(180, h / 2.0);
            area.Points.AddRange(new PointLatLng[] { north.newpos(270, w / 2.0), north.newpos(90, w / 2.0), south.newpos(90, w / 2.0), south.newpos(270, w / 2.0) });
            ReloadCurrentArea();
            // Selecting the area after the reload shows it, because the reload keeps the previous
            // selection.
            cb_area.SelectedItem = area;
        }

        /// <summary>
        /// Shows the areas as they are now (after a route file was read).
        /// </summary>
        public void ReloadCurrentArea()
        {
            AerialSurveyAreaInfo selected = CurrentArea;
            // Setting the source to null first makes the combo box read the same list again.
            cb_area.ItemsSource = null;
            cb_area.ItemsSource = AerialSurveyAreas.Areas;
            if (selected != null && AerialSurveyAreas.Areas.Contains(selected))
                cb_area.SelectedItem = selected;
            else if (AerialSurveyAreas.Areas.Count > 0)
                cb_area.SelectedIndex = 0;
            // Called directly because the selection may not change, and then no SelectionChanged
            // would fire.
            ShowArea(CurrentArea);
        }

        private void ShowArea(AerialSurveyAreaInfo area)
        {
            RemovePolygonMarkers();
            if (area != null)
            {
                loading = true;
                ud_altitude.Value = area.Altitude;
                ud_angle.Value = area.Angle;
                ud_spacing.Value = area.LineSpacing;
                ud_overshoot.Value = area.Overshoot;
                ud_photo_dist.Value = area.PhotoDist;
                ud_turn_radius.Value = area.TurnRadius;
                ud_forward_overlap.Value = area.ForwardOverlap;
                ud_side_overlap.Value = area.SideOverlap;
                cbb_waypoint_type.SelectedIndex = (int)area.WaypointType;
                cb_use_terrain.IsChecked = area.FollowTerrain;
                // If the stored camera's name is not in the list, the selection stays as it was,
                // and the SaveParams below stores that selected camera in the area.
                if (area.Camera.name != null)
                    SelectCamera(area.Camera.name);
                loading = false;
                // Writes the boxes back after loading ends, so photo_Distance and overshoot1 match
                // the shown area.
                SaveParams();
                if (m_map != null)
                {
                    foreach (PointLatLng p in area.Points)
                    {
                        PolygonPoint pp = new PolygonPoint(m_map, p.Lat, p.Lng);
                        pp.IsVisible = isView;
                        polygonList.Add(pp);
                        m_map.mapControlBase.Markers.Add(pp.ppm.GMarker);
                    }
                }
            }
            // Redraws every area outline, so the selected one can be shown differently.
            AerialSurveyAreas.AreasMarker.reDraw();
        }

        private void RemovePolygonMarkers()
        {
            // polygonList only has entries when m_map was set, because ShowArea adds markers only
            // then.
            foreach (PolygonPoint pp in polygonList)
                m_map.mapControlBase.Markers.Remove(pp.ppm.GMarker);
            polygonList.Clear();
        }

        /// <summary>
        /// Boxes to the selected area and to the values the upload reads.
        /// </summary>
        private void SaveParams()
        {
            if (loading)
                return;
            photo_Distance = (float)ud_photo_dist.Value;
            overshoot1 = (float)ud_overshoot.Value;
            AerialSurveyAreaInfo area = CurrentArea;
            if (area == null)
                return;
            area.Altitude = (int)ud_altitude.Value;
            area.Angle = (int)ud_angle.Value;
            area.LineSpacing = (int)ud_spacing.Value;
            area.Overshoot = (int)ud_overshoot.Value;
            area.PhotoDist = (float)ud_photo_dist.Value;
            area.TurnRadius = (int)ud_turn_radius.Value;
            area.ForwardOverlap = (int)ud_forward_overlap.Value;
            area.SideOverlap = (int)ud_side_overlap.Value;
            // SelectedIndex is -1 when nothing is selected, which becomes type 0.
            area.WaypointType = (WayPoint.WAYPOINTTYPE)Math.Max(0, cbb_waypoint_type.SelectedIndex);
            area.FollowTerrain = cb_use_terrain.IsChecked == true;
            area.Camera = currentCamera;
        }

        /// <summary>
        /// Any box, the waypoint type or the terrain option changed.
        /// </summary>
        private void Param_ValueChanged(object sender, EventArgs e)
        {
            SaveParams();
        }

        private void ud_altitude_ValueLostFocus(object sender, EventArgs e)
        {
            // Saves the altitude to the config as text only when the box loses focus, not on every
            // change.
            CStaticApp.config["survey_altitude"] = ((float)ud_altitude.Value).ToString();
        }

        private void cb_area_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips deselection, for example when ReloadCurrentArea clears ItemsSource, so
            // ShowArea runs only for a real selection.
            if (e.AddedItems.Count > 0)
                ShowArea(CurrentArea);
        }

        private void btn_del_area_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CurrentArea == null)
                return;
            // The reload that follows moves the selection to the first remaining area, or to none.
            AerialSurveyAreas.Areas.Remove(CurrentArea);
            RemovePolygonMarkers();
            ReloadCurrentArea();
        }

        private void btn_clear_areas_ClickEvent(object sender, RoutedEventArgs e)
        {
            AerialSurveyAreas.Areas.Clear();
            RemovePolygonMarkers();
            ReloadCurrentArea();
        }

        #region 相机

        /// <summary>
        /// Built-in models first, then the user's cameras.xml (managed by camera_manage).
        /// </summary>
        private void RefreshCameras()
        {
            List<string> names = new List<string>();
            try
            {
                // The built-in names come first, and the user file only adds new names. If either
                // fails to parse, the error is logged and the names read so far are kept.
                ReadCameraNames(XmlContent.XmlCamera, names);
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cameras.xml");
                if (File.Exists(file))
                    ReadCameraNames(File.ReadAllText(file), names);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // The current camera is reselected by name after the list is rebuilt.
            string selected = currentCamera.name;
            cb_camera.ItemsSource = names.ConvertAll(n => AerialCameras.Find(n));
            if (selected != null)
                SelectCamera(selected);
            else if (names.Count > 0)
                cb_camera.SelectedIndex = 0;
        }

        private static void ReadCameraNames(string xml, List<string> names)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Every name element anywhere in the document counts, and repeated names are added
            // only once.
            foreach (XmlElement e in doc.GetElementsByTagName("name"))
                if (!names.Contains(e.InnerText))
                    names.Add(e.InnerText);
        }

        private void SelectCamera(string name)
        {
            foreach (camerainfo c in cb_camera.Items)
            {
                if (c.name == name)
                {
                    cb_camera.SelectedItem = c;
                    return;
                }
            }
        }

        private void cb_camera_DropDownOpened(object sender, EventArgs e)
        {
            // Reread on every open, so that changes to cameras.xml appear without a restart.
            RefreshCameras();
        }

        private void cb_camera_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type test skips a null selection while the list is being replaced.
            if (cb_camera.SelectedItem is camerainfo)
            {
                currentCamera = (camerainfo)cb_camera.SelectedItem;
                SaveParams();
            }
        }

        #endregion

        #region 航线生成

        /// <summary>
        /// Replaces the route with back-and-forth strips over the selected area. Spacing and photo
        /// distance left at 0 come from the camera footprint and the overlaps.
        /// </summary>
        private void btn_generate_ClickEvent(object sender, RoutedEventArgs e)
        {
            AerialSurveyAreaInfo area = CurrentArea;
            // Needs at least three corners to enclose anything.
            if (area == null || area.Points.Count < 3 || m_map == null)
                return;
            SaveParams();
            camerainfo cam = currentCamera;
            double spacing = area.LineSpacing;
            float photoDist = area.PhotoDist;
            if (cam.focallen > 0)
            {
                if (spacing <= 0)
                    spacing = cam.sensorwidth / cam.focallen * area.Altitude * (1 - area.SideOverlap / 100.0);
                if (photoDist <= 0)
                    photoDist = (float)(cam.sensorheight / cam.focallen * area.Altitude * (1 - area.ForwardOverlap / 100.0));
            }
            // Without a camera focal length and with spacing left at 0, no route is made.
            if (spacing <= 0)
                return;
            List<PointLatLng> route = CreateStrips(area.Points, area.Angle, spacing, area.Overshoot);
            if (route == null)
            {
                CustomMessageBox.Show(Properties.Resources.TextTooManyPointsToGenerate);
                return;
            }
            AddRoute(m_map, route, area.Altitude, area.TurnRadius, (int)area.WaypointType, photoDist);

            List<SurveyLine> lines = new List<SurveyLine>();
            // Route points come in pairs of strip ends, so each pair is one survey line.
            for (int i = 0; i + 1 < route.Count; i += 2)
                lines.Add(new SurveyLine { Start = route[i], End = route[i + 1], Alt = area.Altitude });
            tb_terrain.Text = "";
            if (area.FollowTerrain)
            {
                // Terrain following starts a new check on the worker thread; otherwise any running
                // check is stopped.
                surveySrtm.StartUseSrtm(lines, area.Altitude);
                surveySrtm.StartThread();
            }
            else
            {
                surveySrtm.StopUseSrtm();
            }
        }

        private void SurveySrtm_Complete(List<double> lineMaxTerrain, double minDist, double maxDist, double avgDist, double avgTerrainAlt)
        {
            // Raised off the UI thread, so the text update is posted through the Dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
                tb_terrain.Text = string.Format("{0}: {1:0} m\r\nmin {2:0} m  max {3:0} m  avg {4:0} m",
                    Properties.Resources.TextAverageTerrainElevation, avgTerrainAlt, minDist, maxDist, avgDist)));
        }

        /// <summary>
        /// Replaces the route with waypoints at the given points.
        /// </summary>
        internal static void AddRoute(MapControl map, List<PointLatLng> points, int alt, int radius, int lineType, float photoDist)
        {
            // LineList goes too, so the new lines are numbered from 1 like the map and the rows.
            CStaticApp.cdapp.RemoveAllWayPointinLineListAndWayPointList();
            // Every point becomes a waypoint at the same altitude and radius, with action 1 only
            // when photoDist is above 0.
            foreach (PointLatLng p in points)
            {
                // Coordinates are written with seven decimals.
                ModelsM.Line line = CStaticApp.cdapp.AddLineList(p.Lat.ToString("0.0000000"), p.Lng.ToString("0.0000000"), alt, (int)MAVLink.MAV_CMD.WAYPOINT,
                    radius: radius, direction: 1, action: photoDist > 0 ? 1 : 0, photoDist: photoDist, type: lineType);
                map.addWayPoint(line);
            }
        }

        /// <summary>
        /// Strips along bearing angleDeg, spacing metres apart, across the polygon, each extended
        /// by overshoot at both ends; returns the strip ends in flying order, or null past
        /// MaxStrips strips.
        /// </summary>
        internal static List<PointLatLng> CreateStrips(List<PointLatLng> polygon, double angleDeg, double spacing, double overshoot)
        {
            PointLatLng origin = polygon[0];
            // Flat projection around the first corner. Longitude degrees shrink by the cosine of
            // the latitude; at 60 degrees a degree of longitude is half as many metres.
            double mLng = MetersPerDegree * Math.Cos(origin.Lat * Math.PI / 180);
            double a = angleDeg * Math.PI / 180;
            double sin = Math.Sin(a), cos = Math.Cos(a);
            // u along the strips, v across them
            List<double[]> uv = polygon.ConvertAll(p =>
            {
                double east = (p.Lng - origin.Lng) * mLng, north = (p.Lat - origin.Lat) * MetersPerDegree;
                // u runs along bearing angleDeg and v to its right. Example: angle 0 gives u =
                // north and v = east, so strips run north-south and step eastward.
                return new double[] { east * sin + north * cos, east * cos - north * sin };
            });
            double vmin = double.MaxValue, vmax = double.MinValue;
            foreach (double[] q in uv)
            {
                vmin = Math.Min(vmin, q[1]);
                vmax = Math.Max(vmax, q[1]);
            }
            // Example: an area 5000 m across with spacing 4 needs 1250 strips, which is more than
            // 1000, so the result is null.
            if ((vmax - vmin) / spacing > MaxStrips)
                return null;

            List<PointLatLng> route = new List<PointLatLng>();
            // The first strip sits half a spacing inside the edge. Example: 100 m across with
            // spacing 30 gives strips at 15, 45 and 75.
            for (double v = vmin + spacing / 2; v < vmax; v += spacing)
            {
                double umin = double.MaxValue, umax = double.MinValue;
                for (int i = 0; i < uv.Count; i++)
                {
                    double[] p1 = uv[i], p2 = uv[(i + 1) % uv.Count];
                    // The half-open test counts a vertex lying on the line only once. Edges
                    // parallel to the strips never match, so the division below never divides by
                    // zero.
                    if ((p1[1] <= v && v < p2[1]) || (p2[1] <= v && v < p1[1]))
                    {
                        // Linear interpolation along the edge to the point where it crosses the
                        // strip line.
                        double u = p1[0] + (v - p1[1]) / (p2[1] - p1[1]) * (p2[0] - p1[0]);
                        umin = Math.Min(umin, u);
                        umax = Math.Max(umax, u);
                    }
                }
                // No crossing means the line misses the polygon, so no points are added for it.
                if (umin > umax)
                    continue;
                // Strips already made are route.Count / 2. Even ones fly from umin to umax and odd
                // ones fly back, so the route goes back and forth, with overshoot added past both
                // ends.
                double[] ends = route.Count / 2 % 2 == 0 ? new double[] { umin - overshoot, umax + overshoot } : new double[] { umax + overshoot, umin - overshoot };
                foreach (double u in ends)
                {
                    // The inverse of the rotation above turns u, v back into east and north
                    // metres, which are then converted to degrees.
                    double east = u * sin + v * cos, north = u * cos - v * sin;
                    route.Add(new PointLatLng(origin.Lat + north / MetersPerDegree, origin.Lng + east / mLng));
                }
            }
            return route;
        }

        #endregion
    }
}
