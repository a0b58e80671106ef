/*
 * Draws a filled rectangle with rounded corners that takes whatever size it is arranged to.
 * MeasureOverride asks only for the stroke width, ArrangeOverride records the final size, and
 * DefiningGeometry builds a frozen RectangleGeometry from that size and the two radius properties.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 圆角矩形（按钮底色）：RadiusX/RadiusY 作用于四个角，铺满布局区域
    /// </summary>
    public class PartiallyRoundedRectangle : Shape
    {
        public static readonly DependencyProperty RadiusXProperty = Register("RadiusX");
        public static readonly DependencyProperty RadiusYProperty = Register("RadiusY");

        private Size size;

        /// <summary>
        /// Both radii are doubles with a default of 0. Their metadata affects arrange and render,
        /// so a new radius re-arranges the shape and rebuilds its geometry.
        /// </summary>
        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(PartiallyRoundedRectangle),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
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

        protected override Size MeasureOverride(Size constraint)
        {
            // Asks only for room for the stroke; the drawn size comes from the arranged size.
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
                // Insets by half the stroke so the stroke stays inside the arranged area, with no
                // inset when there is no Stroke brush. Example: 100x40 with thickness 2 gives the
                // rect (1,1,98,38).
                double half = Stroke == null ? 0 : StrokeThickness / 2;
                double w = Math.Max(0, size.Width - 2 * half), h = Math.Max(0, size.Height - 2 * half);
                // Each radius is clamped to between 0 and half the side: RadiusX 80 on a 98-wide
                // rect becomes 49.
                RectangleGeometry geometry = new RectangleGeometry(new Rect(half, half, w, h), Math.Max(0, Math.Min(RadiusX, w / 2)), Math.Max(0, Math.Min(RadiusY, h / 2)));
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
