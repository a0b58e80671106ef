// Stand-in for GMap.NET (GMap.NET.Core): spherical (Web) Mercator projection with 256-pixel tiles.
using System;

namespace GMap.NET.Projections
{
    public class MercatorProjection : PureProjection
    {
        const double MinLatitude = -85.05112878;
        const double MaxLatitude = 85.05112878;
        const double MinLongitude = -180;
        const double MaxLongitude = 180;

        public static readonly MercatorProjection Instance = new MercatorProjection();

        readonly GSize tileSize = new GSize(256, 256);

        public override GSize TileSize
        {
            get { return tileSize; }
        }

        protected override GPoint ToPixel(double lat, double lng, int zoom)
        {
            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double x = (lng + 180) / 360;
            double sinLat = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);

            long size = MapSize(zoom);
            return new GPoint((long)Clip(x * size + 0.5, 0, size - 1), (long)Clip(y * size + 0.5, 0, size - 1));
        }

        protected override PointLatLng ToLatLng(long x, long y, int zoom)
        {
            long size = MapSize(zoom);
            double xx = Clip(x, 0, size - 1) / size - 0.5;
            double yy = 0.5 - Clip(y, 0, size - 1) / size;

            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI, 360 * xx);
        }

        long MapSize(int zoom)
        {
            return TileSize.Width << zoom;
        }

        static double Clip(double n, double min, double max)
        {
            return Math.Min(Math.Max(n, min), max);
        }
    }
}
