using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 部分圆角矩形（按钮底色）：RadiusX/RadiusY 只作用于 RoundTopLeft 等标志为 true 的角，铺满布局区域
    /// </summary>
    public class PartiallyRoundedRectangle : Shape
    {
        public static readonly DependencyProperty RadiusXProperty = Register("RadiusX", 0d);
        public static readonly DependencyProperty RadiusYProperty = Register("RadiusY", 0d);
        public static readonly DependencyProperty RoundTopLeftProperty = Register("RoundTopLeft", true);
        public static readonly DependencyProperty RoundTopRightProperty = Register("RoundTopRight", true);
        public static readonly DependencyProperty RoundBottomLeftProperty = Register("RoundBottomLeft", true);
        public static readonly DependencyProperty RoundBottomRightProperty = Register("RoundBottomRight", true);

        private Size size;

        private static DependencyProperty Register(string name, object defaultValue)
        {
            return DependencyProperty.Register(name, defaultValue.GetType(), typeof(PartiallyRoundedRectangle),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double RadiusX
        {
            get { return (double)GetValue(RadiusXProperty); }
            set { SetValue(RadiusXProperty, value); }
        }

        public double RadiusY
        {
            get { return (double)GetValue(RadiusYProperty); }
            set { SetValue(RadiusYProperty, value); }
        }

        public bool RoundTopLeft
        {
            get { return (bool)GetValue(RoundTopLeftProperty); }
            set { SetValue(RoundTopLeftProperty, value); }
        }

        public bool RoundTopRight
        {
            get { return (bool)GetValue(RoundTopRightProperty); }
            set { SetValue(RoundTopRightProperty, value); }
        }

        public bool RoundBottomLeft
        {
            get { return (bool)GetValue(RoundBottomLeftProperty); }
            set { SetValue(RoundBottomLeftProperty, value); }
        }

        public bool RoundBottomRight
        {
            get { return (bool)GetValue(RoundBottomRightProperty); }
            set { SetValue(RoundBottomRightProperty, value); }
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
                double l = half, t = half;
                double r = Math.Max(l, size.Width - half), b = Math.Max(t, size.Height - half);
                double rx = Math.Max(0, Math.Min(RadiusX, (r - l) / 2)), ry = Math.Max(0, Math.Min(RadiusY, (b - t) / 2));
                double tl = RoundTopLeft ? 1 : 0, tr = RoundTopRight ? 1 : 0, br = RoundBottomRight ? 1 : 0, bl = RoundBottomLeft ? 1 : 0;
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    ctx.BeginFigure(new Point(l + rx * tl, t), true, true);
                    ctx.LineTo(new Point(r - rx * tr, t), true, false);
                    ctx.ArcTo(new Point(r, t + ry * tr), new Size(rx * tr, ry * tr), 0, false, SweepDirection.Clockwise, true, false);
                    ctx.LineTo(new Point(r, b - ry * br), true, false);
                    ctx.ArcTo(new Point(r - rx * br, b), new Size(rx * br, ry * br), 0, false, SweepDirection.Clockwise, true, false);
                    ctx.LineTo(new Point(l + rx * bl, b), true, false);
                    ctx.ArcTo(new Point(l, b - ry * bl), new Size(rx * bl, ry * bl), 0, false, SweepDirection.Clockwise, true, false);
                    ctx.LineTo(new Point(l, t + ry * tl), true, false);
                    ctx.ArcTo(new Point(l + rx * tl, t), new Size(rx * tl, ry * tl), 0, false, SweepDirection.Clockwise, true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
