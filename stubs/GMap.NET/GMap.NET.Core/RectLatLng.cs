// Stand-in for GMap.NET (GMap.NET.Core): geographic rectangle given by its top-left corner and
// its extent in degrees.
namespace GMap.NET
{
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        /// <summary>
        /// Rectangle spanned by two opposite corners in any order.
        /// </summary>
        public static RectLatLng FromCorners(PointLatLng a, PointLatLng b)
        {
            double top = System.Math.Max(a.Lat, b.Lat);
            double left = System.Math.Min(a.Lng, b.Lng);
            return new RectLatLng(top, left, System.Math.Abs(b.Lng - a.Lng), System.Math.Abs(a.Lat - b.Lat));
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public double WidthLng { get; set; }

        public double HeightLat { get; set; }

        public double Top
        {
            get { return Lat; }
        }

        public double Left
        {
            get { return Lng; }
        }

        public double Bottom
        {
            get { return Lat - HeightLat; }
        }

        public double Right
        {
            get { return Lng + WidthLng; }
        }

        public bool IsEmpty
        {
            get { return WidthLng <= 0 || HeightLat <= 0; }
        }
    }
}
