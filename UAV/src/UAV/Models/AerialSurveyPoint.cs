using GMap.NET;

namespace UAV
{
    /// <summary>
    /// A survey outline vertex with its Mercator pixel position at zoom 16 worked out once.
    /// </summary>
    public class AerialSurveyPoint
    {
        readonly double x16, y16;

        public AerialSurveyPoint(PointLatLng point)
        {
            PointLatLng = point;
            var pixel = CoordTransform.FromLatLngToPixelDouble(point);
            x16 = pixel.X;
            y16 = pixel.Y;
        }

        public PointLatLng PointLatLng { get; private set; }

        /// <summary>
        /// Pixel position at the given zoom level (zoom 16 scaled by 2^(zoom-16)).
        /// </summary>
        public System.Windows.Point GetPointPixel(int zoom)
        {
            double scale = System.Math.Pow(2, zoom - 16);
            return new System.Windows.Point(x16 * scale, y16 * scale);
        }

        public static explicit operator PointLatLng(AerialSurveyPoint p)
        {
            return p.PointLatLng;
        }
    }
}
