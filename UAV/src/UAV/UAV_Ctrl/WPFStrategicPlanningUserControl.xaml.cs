/*
 * Keeps one StrategicPlanningInfo, spinfo, in step with the input boxes and the map.
 * UpdateInfoParams copies the boxes into spinfo, ShowInfo copies spinfo back into the boxes, and
 * DrawArea redraws the corner markers and outline from GetPolygon. The loading flag stops the box
 * change handler from writing back while ShowInfo fills the boxes. Nothing is drawn or routed
 * until both a map and a centre are set. The route is either the polygon's corners or strips from
 * WPF_AerialSurvey.CreateStrips, and it is handed to WPF_AerialSurvey.AddRoute.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV.Utilities;
using WpfMap;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Strategic planning tab: a regular polygon around a centre (spinfo) and the route along its
    /// outline or in strips inside it.
    /// </summary>
    public partial class WPFStrategicPlanningUserControl : UserControl
    {
        private MapControl m_map;
        private Visibility isView = Visibility.Hidden;
        /// <summary>
        /// True during construction and inside ShowInfo, so that Shape_ValueChanged ignores the box
        /// changes they cause.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// The outline currently on the map. It is removed before each redraw.
        /// </summary>
        private GMapPolygon outline;

        public StrategicPlanningInfo spinfo = new StrategicPlanningInfo();

        /// <summary>
        /// Corner markers of the drawn polygon.
        /// </summary>
        public List<PolygonPoint> polygonList = new List<PolygonPoint>();

        public WPFStrategicPlanningUserControl()
        {
            InitializeComponent();
            ShowInfo();
            loading = false;
        }

        public MapControl map
        {
            set { m_map = value; }
        }

        public PointLatLng Center
        {
            set { spinfo.center = value; }
        }

        public Visibility IsView
        {
            get { return isView; }
            set
            {
                isView = value;
                foreach (PolygonPoint pp in polygonList)
                    pp.IsVisible = value;
                if (outline != null && outline.Shape != null)
                    outline.Shape.Visibility = value;
            }
        }

        /// <summary>
        /// Draws an n-sided polygon (0 = right isosceles triangle) around Center.
        /// </summary>
        public void createArea(int n)
        {
            // The boxes are read first so that the ShowInfo in the reload keeps their values. Only
            // Sides is then overridden by n.
            UpdateInfoParams();
            spinfo.Sides = n;
            ReloadCurrentArea();
        }

        /// <summary>
        /// Boxes to spinfo.
        /// </summary>
        public void UpdateInfoParams()
        {
            ComboBoxItem shape = cbb_shape.SelectedItem as ComboBoxItem;
            // Each shape item's Tag holds its side count as text, and with no selection the
            // current Sides is kept. ud_angle feeds both the polygon angle and the scan angle. The
            // last five values pass through from spinfo unchanged.
            spinfo.SetParms(spinfo.center, shape == null ? spinfo.Sides : int.Parse((string)shape.Tag), ud_radius.Value, ud_angle.Value,
                ud_altitude.Value, cbb_closed.SelectedIndex, cbb_waypoint_type.SelectedIndex, ud_waypoint_radius.Value,
                ud_photo_dist.Value, ud_scan_spacing.Value, ud_angle.Value, cb_scan_route.IsChecked == true ? 1 : 0,
                spinfo.Direction, spinfo.HeightType, spinfo.Action, spinfo.AutoNext, spinfo.AltControl);
        }

        /// <summary>
        /// spinfo to the boxes and the map (after a route file was read).
        /// </summary>
        public void ReloadCurrentArea()
        {
            ShowInfo();
            DrawArea();
        }

        private void ShowInfo()
        {
            // The old value is restored rather than set to false, because the constructor calls
            // this while loading must stay true.
            bool old = loading;
            loading = true;
            // If no Tag matches Sides, the shape selection stays as it was.
            foreach (ComboBoxItem item in cbb_shape.Items)
                if ((string)item.Tag == spinfo.Sides.ToString())
                    cbb_shape.SelectedItem = item;
            ud_radius.Value = spinfo.Radius;
            ud_angle.Value = spinfo.Angle;
            ud_altitude.Value = spinfo.Altitude;
            cbb_closed.SelectedIndex = spinfo.Closed;
            cbb_waypoint_type.SelectedIndex = spinfo.WaypointType;
            ud_waypoint_radius.Value = spinfo.WaypointRadius;
            ud_photo_dist.Value = spinfo.PhotoDist;
            ud_scan_spacing.Value = spinfo.ScanSpacing;
            cb_scan_route.IsChecked = spinfo.ScanRoute == 1;
            loading = old;
        }

        private List<PointLatLng> GetPolygon()
        {
            PointLatLngAlt c = new PointLatLngAlt(spinfo.center);
            List<PointLatLng> points = new List<PointLatLng>();
            // Example: Angle 0 and Radius 500 give the centre, a point 500 m away at bearing 0 and
            // one 500 m away at bearing 90, with the right angle at the centre.
            if (spinfo.Sides < 3)
            {
                points.Add(spinfo.center);
                points.Add(c.newpos(spinfo.Angle, spinfo.Radius));
                points.Add(c.newpos(spinfo.Angle + 90, spinfo.Radius));
            }
            else
            {
                // Radius is the distance from centre to corner. Example: Sides 4 with Angle 0 puts
                // the corners at bearings 0, 90, 180 and 270.
                for (int i = 0; i < spinfo.Sides; i++)
                    points.Add(c.newpos(spinfo.Angle + i * 360.0 / spinfo.Sides, spinfo.Radius));
            }
            return points;
        }

        private void DrawArea()
        {
            // A centre equal to the default PointLatLng counts as not yet set.
            if (m_map == null || spinfo.center == new PointLatLng())
                return;
            // The old markers and outline are removed first so that repeated redraws do not pile
            // up on the map.
            foreach (PolygonPoint pp in polygonList)
                m_map.mapControlBase.Markers.Remove(pp.ppm.GMarker);
            polygonList.Clear();
            if (outline != null)
                m_map.mapControlBase.Markers.Remove(outline);

            List<PointLatLng> points = GetPolygon();
            foreach (PointLatLng p in points)
            {
                PolygonPoint pp = new PolygonPoint(m_map, p.Lat, p.Lng);
                pp.IsVisible = isView;
                polygonList.Add(pp);
                m_map.mapControlBase.Markers.Add(pp.ppm.GMarker);
            }
            outline = new GMapPolygon(points);
            m_map.mapControlBase.Markers.Add(outline);
            // The outline's shape exists only after RegenerateShape, so hit testing and visibility
            // are set after this call.
            outline.RegenerateShape(m_map.mapControlBase);
            if (outline.Shape != null)
            {
                // Lets clicks pass through the outline to the map and the corner markers.
                outline.Shape.IsHitTestVisible = false;
                outline.Shape.Visibility = isView;
            }
        }

        private void Shape_ValueChanged(object sender, EventArgs e)
        {
            if (loading)
                return;
            UpdateInfoParams();
            DrawArea();
        }

        /// <summary>
        /// Replaces the route with the polygon's corners (back to the first when closed) or with
        /// strips across it.
        /// </summary>
        private void btn_generate_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (m_map == null || spinfo.center == new PointLatLng())
                return;
            UpdateInfoParams();
            DrawArea();
            List<PointLatLng> route = GetPolygon();
            if (spinfo.ScanRoute == 1)
            {
                // Overshoot 0 keeps the strips inside the polygon. In this mode the Closed setting
                // is not used.
                route = WPF_AerialSurvey.CreateStrips(route, spinfo.ScanAngle, spinfo.ScanSpacing, 0);
                if (route == null)
                {
                    CustomMessageBox.Show(Properties.Resources.TextTooManyPointsToGenerate);
                    return;
                }
            }
            else if (spinfo.Closed == 1)
            {
                // Repeating the first corner flies the route back to its start.
                route.Add(route[0]);
            }
            // Altitude and waypoint radius are truncated to whole metres.
            WPF_AerialSurvey.AddRoute(m_map, route, (int)spinfo.Altitude, (int)spinfo.WaypointRadius, spinfo.WaypointType, (float)spinfo.PhotoDist);
        }
    }
}
