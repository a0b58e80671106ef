/*
 * Geographic point with latitude, longitude, altitude and an optional tag, plus helpers for moving
 * along a bearing, distance, initial bearing and conversion to UTM. Great-circle math uses a
 * sphere of mean earth radius, UTM the WGS84 ellipsoid. Implicit conversions let the helpers take
 * GMap.NET points as well.
 */
using System;
using GMap.NET;

namespace UAV.Utilities
{
    public class PointLatLngAlt
    {
        const double rad2deg = 180 / Math.PI;
        const double deg2rad = Math.PI / 180;
        /// <summary>mean earth radius in metres</summary>
        const double radius_of_earth = 6371000.0;

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double Alt { get; set; }
        public string Tag { get; set; }

        public PointLatLngAlt()
        {
        }

        public PointLatLngAlt(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public PointLatLngAlt(double lat, double lng, double alt)
            : this(lat, lng)
        {
            Alt = alt;
        }

        public PointLatLngAlt(double lat, double lng, double alt, string tag)
            : this(lat, lng, alt)
        {
            Tag = tag;
        }

        public PointLatLngAlt(PointLatLng pll)
            : this(pll.Lat, pll.Lng)
        {
        }

        public PointLatLngAlt(PointLatLng pll, double alt)
            : this(pll.Lat, pll.Lng, alt)
        {
        }

        public PointLatLngAlt(PointLatLngAlt plla)
            : this(plla.Lat, plla.Lng, plla.Alt, plla.Tag)
        {
        }

        /// <summary>
        /// Drops Alt and Tag; the reverse conversion gives Alt 0 and a null Tag.
        /// </summary>
        public static implicit operator PointLatLng(PointLatLngAlt a)
        {
            return new PointLatLng(a.Lat, a.Lng);
        }

        public static implicit operator PointLatLngAlt(PointLatLng a)
        {
            return new PointLatLngAlt(a);
        }

        /// <summary>
        /// Point reached from here along a great circle.
        /// </summary>
        /// <param name="bearing">degrees clockwise from north</param>
        /// <param name="distance">metres</param>
        public PointLatLngAlt newpos(double bearing, double distance)
        {
            double lat1 = Lat * deg2rad;
            double lon1 = Lng * deg2rad;
            double brng = bearing * deg2rad;
            // Distance becomes an angle at the earth's centre; from (0,0), bearing 90 and 111195 m
            // give dr ≈ 0.01745 rad, so lat2 = 0 and lon2 = 1°.
            double dr = distance / radius_of_earth;

            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(dr) + Math.Cos(lat1) * Math.Sin(dr) * Math.Cos(brng));
            double lon2 = lon1 + Math.Atan2(Math.Sin(brng) * Math.Sin(dr) * Math.Cos(lat1), Math.Cos(dr) - Math.Sin(lat1) * Math.Sin(lat2));

            double lng2 = lon2 * rad2deg;
            // Wraps longitude into -180..180 with 180 itself becoming -180: 181 turns into (721 %
            // 360) - 180 = -179; the +540 keeps the operand positive, so the sign-keeping % of C#
            // never sees a negative.
            lng2 = (lng2 + 540) % 360 - 180;

            // Altitude and tag carry over unchanged.
            return new PointLatLngAlt(lat2 * rad2deg, lng2, Alt, Tag);
        }

        /// <summary>
        /// WGS84 to UTM in the zone of this point: { easting, northing, zone } (northing offset 10 000 km south of the equator).
        /// </summary>
        public double[] ToUTM()
        {
            const double a = 6378137.0;
            const double f = 1 / 298.257223563;
            const double k0 = 0.9996;
            double e2 = f * (2 - f);
            double ep2 = e2 / (1 - e2);

            // Zone is chosen from longitude alone in 6° bands: Lng 121.5 gives floor(301.5 / 6) +
            // 1 = 51 with central meridian 123°; Lng 180 would give 61 and is clamped to 60.
            int zone = (int)Math.Floor((Lng + 180) / 6) + 1;
            if (zone > 60)
                zone = 60;
            double lon0 = ((zone - 1) * 6 - 180 + 3) * deg2rad;

            double phi = Lat * deg2rad;
            double sin = Math.Sin(phi), cos = Math.Cos(phi), tan = Math.Tan(phi);
            double N = a / Math.Sqrt(1 - e2 * sin * sin);
            double T = tan * tan;
            double C = ep2 * cos * cos;
            double A = cos * (Lng * deg2rad - lon0);
            // M is the meridian arc length from the equator to latitude phi on the ellipsoid.
            double M = a * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * phi
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * phi)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * phi)
                - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * phi));

            // The 500 000 m false easting keeps points west of the central meridian positive; k0
            // scales the central meridian.
            double x = k0 * N * (A + (1 - T + C) * Math.Pow(A, 3) / 6
                + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120) + 500000.0;
            double y = k0 * (M + N * tan * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24
                + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));
            if (Lat < 0)
                y += 10000000.0;

            // The zone comes back as the third element, as a double.
            return new double[] { x, y, zone };
        }

        /// <summary>great-circle distance in metres</summary>
        public double GetDistance(PointLatLngAlt p2)
        {
            return Haversine(Lat, Lng, p2.Lat, p2.Lng);
        }

        public static double GetDistance(PointLatLngAlt p1, PointLatLngAlt p2)
        {
            return Haversine(p1.Lat, p1.Lng, p2.Lat, p2.Lng);
        }

        public static double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            return Haversine(p1.Lat, p1.Lng, p2.Lat, p2.Lng);
        }

        /// <summary>
        /// flat-earth (equirectangular) distance in metres, for short legs
        /// </summary>
        public static double GetDistance2(PointLatLngAlt p1, PointLatLngAlt p2)
        {
            // The longitude difference is shrunk by the cosine of the mean latitude, then both
            // angular differences become metres on the mean-radius sphere.
            double x = (p2.Lng - p1.Lng) * deg2rad * Math.Cos((p1.Lat + p2.Lat) / 2 * deg2rad);
            double y = (p2.Lat - p1.Lat) * deg2rad;
            return Math.Sqrt(x * x + y * y) * radius_of_earth;
        }

        /// <summary>initial great-circle bearing in degrees 0..360</summary>
        public static double GetBearing(PointLatLngAlt p1, PointLatLngAlt p2)
        {
            return Bearing(p1.Lat, p1.Lng, p2.Lat, p2.Lng);
        }

        public static double GetBearing(PointLatLng p1, PointLatLng p2)
        {
            return Bearing(p1.Lat, p1.Lng, p2.Lat, p2.Lng);
        }

        static double Haversine(double lat1, double lng1, double lat2, double lng2)
        {
            double dlat = (lat2 - lat1) * deg2rad;
            double dlng = (lng2 - lng1) * deg2rad;
            double a = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) +
                Math.Cos(lat1 * deg2rad) * Math.Cos(lat2 * deg2rad) * Math.Sin(dlng / 2) * Math.Sin(dlng / 2);
            // The central angle is 2·atan2(√a, √(1−a)), multiplied by the radius to give metres.
            return radius_of_earth * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        static double Bearing(double lat1, double lng1, double lat2, double lng2)
        {
            double phi1 = lat1 * deg2rad, phi2 = lat2 * deg2rad;
            double dlng = (lng2 - lng1) * deg2rad;
            double y = Math.Sin(dlng) * Math.Cos(phi2);
            double x = Math.Cos(phi1) * Math.Sin(phi2) - Math.Sin(phi1) * Math.Cos(phi2) * Math.Cos(dlng);
            // atan2 yields -180..180; adding 360 and taking % 360 maps, for example, -90 to 270.
            return (Math.Atan2(y, x) * rad2deg + 360) % 360;
        }

        public override string ToString()
        {
            return Lat + "," + Lng + "," + Alt;
        }
    }
}
