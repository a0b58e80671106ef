using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace WpfMap
{
    /// <summary>
    /// The flown track: the aircraft positions as one line, kept to the last MaxPoints points.
    /// It is on the map only while WayPointMission.showTrack(true) or log playback has added gmp.
    /// </summary>
    public class Track
    {
        public const int MaxPoints = 5000;

        public MapControl Map { get; set; }

        public RouteLineMarker gmp { get; set; }

        public Track(MapControl m)
        {
            Map = m;
            gmp = new RouteLineMarker(new List<PointLatLng>(), false);
            gmp.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            gmp.ZIndex = -1;
        }

        /// <summary>
        /// Appends a position unless it repeats the last one, dropping the oldest past MaxPoints.
        /// </summary>
        public void addWP(PointLatLng pll)
        {
            if (gmp.Points.Count > 0 && gmp.Points[gmp.Points.Count - 1] == pll)
            {
                return;
            }
            gmp.Points.Add(pll);
            if (gmp.Points.Count > MaxPoints)
            {
                gmp.Points.RemoveAt(0);
            }
            if (Map.mapControlBase.Markers.Contains(gmp))
            {
                gmp.RegenerateShape(Map.mapControlBase);
            }
        }
    }

    /// <summary>
    /// A polyline (or, closed, a ring) through Points, drawn relative to its first point.
    /// </summary>
    public class RouteLineMarker : GMapPolygon
    {
        public bool Closed { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public RouteLineMarker(List<PointLatLng> points, bool closed) : base(points)
        {
            Closed = closed;
            Stroke = Brushes.Yellow;
            StrokeThickness = 2;
        }

        public override void RegenerateShape(GMapControl map)
        {
            if (map == null || Points.Count == 0)
            {
                Shape = null;
                return;
            }
            Position = Points[0];
            GPoint origin = map.FromLatLngToLocal(Points[0]);
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(0, 0), false, Closed);
                for (int i = 1; i < Points.Count; i++)
                {
                    GPoint p = map.FromLatLngToLocal(Points[i]);
                    ctx.LineTo(new Point(p.X - origin.X, p.Y - origin.Y), true, true);
                }
            }
            geometry.Freeze();
            Path path = new Path();
            path.Data = geometry;
            path.Stroke = Stroke;
            path.StrokeThickness = StrokeThickness;
            path.StrokeLineJoin = PenLineJoin.Round;
            path.IsHitTestVisible = false;
            Shape = path;
        }
    }
}
