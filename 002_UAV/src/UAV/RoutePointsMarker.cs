using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV
{
    /// <summary>
    /// A reviewed flight as a line through its timed positions; only the part between StartTime
    /// and EndTime is drawn.
    /// </summary>
    public class RoutePointsMarker : GMapPolygon
    {
        private List<RoutePoint> routePoints;
        private Brush stroke;

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// With no colour given the line is drawn in red. The time window starts as the whole route.
        /// </summary>
        public RoutePointsMarker(List<RoutePoint> points, System.Drawing.Color? color = null)
            : base(points.Select(x => x.Point).ToList())
        {
            routePoints = new List<RoutePoint>(points);
            System.Drawing.Color c = color ?? System.Drawing.Color.Red;
            stroke = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            stroke.Freeze();
            StartTime = routePoints.Count > 0 ? routePoints.Min(x => x.Time) : DateTime.MinValue;
            EndTime = routePoints.Count > 0 ? routePoints.Max(x => x.Time) : DateTime.MaxValue;
            ZIndex = -1;
            if (routePoints.Count > 0)
            {
                Position = routePoints[0].Point;
            }
        }

        public override void RegenerateShape(GMapControl map)
        {
            List<PointLatLng> shown = routePoints.Where(x => x.Time >= StartTime && x.Time <= EndTime).Select(x => x.Point).ToList();
            Points.Clear();
            Points.AddRange(shown);
            if (map == null || shown.Count == 0)
            {
                Shape = null;
                return;
            }
            Position = shown[0];
            GPoint origin = map.FromLatLngToLocal(shown[0]);
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(0, 0), false, false);
                foreach (PointLatLng pll in shown.Skip(1))
                {
                    GPoint p = map.FromLatLngToLocal(pll);
                    ctx.LineTo(new Point(p.X - origin.X, p.Y - origin.Y), true, true);
                }
            }
            geometry.Freeze();
            Path path = new Path();
            path.Data = geometry;
            path.Stroke = stroke;
            path.StrokeThickness = 2;
            path.IsHitTestVisible = false;
            Shape = path;
        }
    }
}
