// Stand-in for GMap.NET (GMap.NET.Core): geographic point in degrees.
using System.Globalization;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public static bool operator ==(PointLatLng a, PointLatLng b)
        {
            return a.Lat == b.Lat && a.Lng == b.Lng;
        }

        public static bool operator !=(PointLatLng a, PointLatLng b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is PointLatLng && this == (PointLatLng)obj;
        }

        public override int GetHashCode()
        {
            return Lat.GetHashCode() ^ (Lng.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
        }
    }
}
