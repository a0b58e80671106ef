// Stand-in for GMap.NET (GMap.NET.Core): base of the map projections, with the fork's map-offset
// correction (a bearing and distance by which displayed positions are shifted onto the tiles).
using System;

namespace GMap.NET
{
    public abstract class PureProjection
    {
        /// <summary>
        /// Earth radius in metres used for ground resolution and distances.
        /// </summary>
        protected const double EarthRadius = 6378137.0;

        public abstract GSize TileSize { get; }

        /// <summary>
        /// Bearing in degrees of the map-offset correction.
        /// </summary>
        public double CorrectOffsetBearing { get; set; }

        /// <summary>
        /// Distance in metres of the map-offset correction; 0 turns the correction off.
        /// </summary>
        public double CorrectOffsetDistance { get; set; }

        /// <summary>
        /// Pixel of an already corrected point.
        /// </summary>
        protected abstract GPoint ToPixel(double lat, double lng, int zoom);

        /// <summary>
        /// Point of a pixel, before the correction is undone.
        /// </summary>
        protected abstract PointLatLng ToLatLng(long x, long y, int zoom);

        public GPoint FromLatLngToPixel(PointLatLng p, int zoom)
        {
            PointLatLng c = Shift(p, CorrectOffsetBearing);
            return ToPixel(c.Lat, c.Lng, zoom);
        }

        public PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            return Shift(ToLatLng(x, y, zoom), CorrectOffsetBearing + 180.0);
        }

        /// <summary>
        /// Metres per pixel at the latitude.
        /// </summary>
        public virtual double GetGroundResolution(int zoom, double latitude)
        {
            return Math.Cos(latitude * Math.PI / 180.0) * 2 * Math.PI * EarthRadius / (TileSize.Width * Math.Pow(2, zoom));
        }

        /// <summary>
        /// Great-circle distance in kilometres (haversine).
        /// </summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double lat1 = p1.Lat * Math.PI / 180.0;
            double lat2 = p2.Lat * Math.PI / 180.0;
            double dLat = lat2 - lat1;
            double dLng = (p2.Lng - p1.Lng) * Math.PI / 180.0;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadius / 1000.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// Moves the point CorrectOffsetDistance metres along the bearing (great circle).
        /// </summary>
        PointLatLng Shift(PointLatLng p, double bearing)
        {
            if (CorrectOffsetDistance == 0)
            {
                return p;
            }
            double d = CorrectOffsetDistance / EarthRadius;
            double b = bearing * Math.PI / 180.0;
            double lat1 = p.Lat * Math.PI / 180.0;
            double lng1 = p.Lng * Math.PI / 180.0;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(b));
            double lng2 = lng1 + Math.Atan2(Math.Sin(b) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            return new PointLatLng(lat2 * 180.0 / Math.PI, lng2 * 180.0 / Math.PI);
        }
    }
}
