using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GMap.NET;
using WpfMap.Marker;

namespace WpfMap
{
    /// <summary>
    /// The aircraft on the map: its icon (Pm), its status box (Pim) and the line from the aircraft
    /// to the next waypoint (tangent to it when that waypoint is a circle).
    /// </summary>
    public class PlaneInfo
    {
        PointLatLng position;
        float direction;
        float wind_direction;
        float pod_direction;
        bool markerVisible = true;
        RouteLineMarker nextPath;

        public MapControl Map { get; set; }

        public PlaneMarker Pm { get; set; }

        public PlaneInfoMarker Pim { get; set; }

        /// <summary>
        /// Target the path leads to; CDynamicApp copies the next waypoint's data into it.
        /// </summary>
        public WayPoint NextWPPosition { get; set; }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                Pm.GMarker.Position = value;
                Pim.GMarker.Position = value;
            }
        }

        /// <summary>
        /// Heading in degrees, clockwise from north; turns the aircraft icon.
        /// </summary>
        public float Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                Pm.image_plane.RenderTransformOrigin = new Point(0.5, 0.5);
                Pm.image_plane.RenderTransform = new RotateTransform(value);
            }
        }

        /// <summary>
        /// Direction the wind blows from, in degrees; turns the wind arrow.
        /// </summary>
        public float Wind_direction
        {
            get { return wind_direction; }
            set
            {
                wind_direction = value;
                Pm.angle.Angle = value;
            }
        }

        public float Wind_vel { get; set; }

        /// <summary>
        /// Pod heading in degrees; turns the pod sweep.
        /// </summary>
        public float Pod_direction
        {
            get { return pod_direction; }
            set
            {
                pod_direction = value;
                Pm.pod_sweep.RenderTransformOrigin = new Point(0.5, 0.5);
                Pm.pod_sweep.RenderTransform = new RotateTransform(value);
            }
        }

        public bool MarkerVisible
        {
            get { return markerVisible; }
            set
            {
                if (markerVisible == value)
                {
                    return;
                }
                markerVisible = value;
                Pm.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                if (!value)
                {
                    Pim.Visibility = Visibility.Hidden;
                    reDrawPath(true);
                }
            }
        }

        public PlaneInfo(MapControl m, PointLatLng pll, double dir)
        {
            Map = m;
            position = pll;
            NextWPPosition = new WayPoint();
            Pm = new PlaneMarker(this);
            Pim = new PlaneInfoMarker(this);
            Map.mapControlBase.Markers.Add(Pm.GMarker);
            Map.mapControlBase.Markers.Add(Pim.GMarker);
            nextPath = new RouteLineMarker(new List<PointLatLng>(), false);
            nextPath.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 255, 255));
            nextPath.ZIndex = -1;
            Direction = (float)dir;
        }

        /// <summary>
        /// Redraws the line from the aircraft to NextWPPosition, or removes it when remove is set
        /// or the aircraft is hidden.
        /// </summary>
        public void reDrawPath(bool remove)
        {
            if (remove || !markerVisible || NextWPPosition == null)
            {
                if (Map.mapControlBase.Markers.Contains(nextPath))
                {
                    Map.mapControlBase.Markers.Remove(nextPath);
                }
                return;
            }

            PointLatLng target = NextWPPosition.WayPointPosition;
            if (NextWPPosition.WayPointType == 1 && NextWPPosition.WayPointRadius > 0)
            {
                // The tangent from the aircraft to the circle is found in screen pixels.
                GPoint pp = Map.mapControlBase.FromLatLngToLocal(position);
                GPoint pc = Map.mapControlBase.FromLatLngToLocal(NextWPPosition.WayPointPosition);
                double r = NextWPPosition.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, NextWPPosition.WayPointPosition.Lat);
                double d = Math.Sqrt((double)(pp.X - pc.X) * (pp.X - pc.X) + (double)(pp.Y - pc.Y) * (pp.Y - pc.Y));
                if (d > r)
                {
                    Location entry = new Location();
                    Draw.calc_point_circlepoint(new Location(pp.Y, pp.X), new Location(pc.Y, pc.X), r, -NextWPPosition.Direction, ref entry);
                    target = Map.mapControlBase.FromLocalToLatLng((int)entry.lng, (int)entry.lat);
                }
            }

            nextPath.Points.Clear();
            nextPath.Points.Add(position);
            nextPath.Points.Add(target);
            nextPath.RegenerateShape(Map.mapControlBase);
            if (!Map.mapControlBase.Markers.Contains(nextPath))
            {
                Map.mapControlBase.Markers.Add(nextPath);
            }
        }
    }
}
