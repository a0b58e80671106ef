using System;
using GMap.NET;

namespace UAV
{
    public struct coordTransformPoint
    {
        public static readonly coordTransformPoint Empty = new coordTransformPoint();

        public double X;
        public double Y;
    }

    /// <summary>
    /// Web-Mercator pixel space at the fixed zoom 16 (2^24 pixels round the equator); the
    /// projection itself is ExportKml's.
    /// </summary>
    static class CoordTransform
    {
        public static coordTransformPoint FromLatLngToPixelDouble(PointLatLng p)
        {
            return ExportKml.FromLatLngToPixelDouble(p);
        }

        public static PointLatLng FromPixelToLatLng(double x, double y)
        {
            return ExportKml.FromPixelToLatLngDouble(x, y);
        }

        public static GPoint FromLatLngToPixel(PointLatLng p)
        {
            coordTransformPoint pt = ExportKml.FromLatLngToPixelDouble(p);
            return new GPoint((long)pt.X, (long)pt.Y);
        }

        /// <summary>
        /// Metres at latitude lat as pixels.
        /// </summary>
        public static double FromMeterToPixel(double meters, double lat)
        {
            return meters / ExportKml.GetGroundResolution(lat);
        }
    }
}
