using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV
{
    /// <summary>
    /// Photo centres of a reviewed flight as small dots.
    /// </summary>
    public class ImagePointsMarker : GMapPolygon
    {
        /// <summary>
        /// The radius is in WPF units. The shape is rebuilt on every regeneration, so the dots keep
        /// their size at any zoom.
        /// </summary>
        private const double DotRadius = 3;
        private Brush fill;

        /// <summary>
        /// With no colour given the dots are drawn in blue.
        /// </summary>
        public ImagePointsMarker(List<PointLatLng> points, System.Drawing.Color? color = null)
            : base(new List<PointLatLng>(points))
        {
            System.Drawing.Color c = color ?? System.Drawing.Color.Blue;
            fill = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            // The frozen brush is shared by every Path built in RegenerateShape.
            fill.Freeze();
            ZIndex = 0;
            if (points.Count > 0)
            {
                Position = points[0];
            }
        }

        public override void RegenerateShape(GMapControl map)
        {
            if (map == null || Points.Count == 0)
            {
                Shape = null;
                return;
            }
            Position = Points[0];
            // Dot centres are offsets from Points[0], which is also Position, because the shape is
            // drawn with Position as its origin.
            GPoint origin = map.FromLatLngToLocal(Points[0]);
            GeometryGroup group = new GeometryGroup();
            foreach (PointLatLng pll in Points)
            {
                GPoint p = map.FromLatLngToLocal(pll);
                group.Children.Add(new EllipseGeometry(new Point(p.X - origin.X, p.Y - origin.Y), DotRadius, DotRadius));
            }
            group.Freeze();
            Path path = new Path();
            path.Data = group;
            path.Fill = fill;
            path.IsHitTestVisible = false;
            Shape = path;
        }
    }
}
