// Stand-in for the drawing library's Arc shape (Microsoft.Expression.Drawing, not served by NuGet),
// which the map markers reach through xmlns:ed="http://schemas.microsoft.com/expression/2010/drawing".
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// 圆弧（地图标记用）：角度以度计，0 度在正上方、顺时针增加；椭圆铺满布局区域。
    /// ArcThickness 为 0 时是一条弧线（用 Stroke 绘制），大于 0 时是向内这么厚的弧环（用 Fill 填充）。
    /// </summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = Register("StartAngle", 0d);
        public static readonly DependencyProperty EndAngleProperty = Register("EndAngle", 90d);
        public static readonly DependencyProperty ArcThicknessProperty = Register("ArcThickness", 0d);

        private Size size;

        private static DependencyProperty Register(string name, double defaultValue)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(StrokeThickness, StrokeThickness);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The geometry follows the arranged size; the base call drops the cached geometry.
            size = finalSize;
            return base.ArrangeOverride(finalSize);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double half = Stroke == null ? 0 : StrokeThickness / 2;
                double rx = Math.Max(0, size.Width / 2 - half), ry = Math.Max(0, size.Height / 2 - half);
                Point center = new Point(size.Width / 2, size.Height / 2);
                // In this stub the thickness is always in pixels, clamped to the smaller radius,
                // whereas the library's Arc can also take it as a percentage through
                // ArcThicknessUnit.
                double thickness = Math.Max(0, Math.Min(ArcThickness, Math.Min(rx, ry)));
                double sweep = EndAngle - StartAngle;
                if (Math.Abs(sweep) >= 360)
                {
                    if (thickness == 0)
                    {
                        return new EllipseGeometry(center, rx, ry);
                    }
                    GeometryGroup ring = new GeometryGroup { FillRule = FillRule.EvenOdd };
                    ring.Children.Add(new EllipseGeometry(center, rx, ry));
                    ring.Children.Add(new EllipseGeometry(center, rx - thickness, ry - thickness));
                    return ring;
                }
                bool large = Math.Abs(sweep) > 180;
                SweepDirection direction = sweep >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    ctx.BeginFigure(PointAt(center, rx, ry, StartAngle), thickness > 0, thickness > 0);
                    ctx.ArcTo(PointAt(center, rx, ry, EndAngle), new Size(rx, ry), 0, large, direction, true, false);
                    if (thickness > 0)
                    {
                        double irx = rx - thickness, iry = ry - thickness;
                        ctx.LineTo(PointAt(center, irx, iry, EndAngle), true, false);
                        ctx.ArcTo(PointAt(center, irx, iry, StartAngle), new Size(irx, iry), 0, large,
                            direction == SweepDirection.Clockwise ? SweepDirection.Counterclockwise : SweepDirection.Clockwise, true, false);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point PointAt(Point center, double rx, double ry, double angle)
        {
            double rad = angle * Math.PI / 180;
            return new Point(center.X + rx * Math.Sin(rad), center.Y - ry * Math.Cos(rad));
        }
    }
}
