using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace UAV
{
    /// <summary>
    /// A reviewed flight as a line through its timed positions; only the part between StartTime
    /// and EndTime is drawn.
    /// </summary>
    public class RoutePointsMarker : WpfMap.RouteLineMarker
    {
        private List<RoutePoint> routePoints;

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// With no colour given the line is drawn in red. The time window starts as the whole route.
        /// </summary>
        public RoutePointsMarker(List<RoutePoint> points, System.Drawing.Color? color = null)
            : base(points.Select(x => x.Point).ToList(), false)
        {
            routePoints = new List<RoutePoint>(points);
            System.Drawing.Color c = color ?? System.Drawing.Color.Red;
            Stroke = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            Stroke.Freeze();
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
            Points.Clear();
            Points.AddRange(routePoints.Where(x => x.Time >= StartTime && x.Time <= EndTime).Select(x => x.Point));
            base.RegenerateShape(map);
        }
    }
}
