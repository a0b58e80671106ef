using GMap.NET;

namespace WpfMap
{
    /// <summary>
    /// One point of a survey path with its height.
    /// </summary>
    public class SurveyPoint
    {
        public PointLatLng Position { get; set; }

        public double Alt { get; set; }

        public SurveyPoint()
        {
        }

        public SurveyPoint(PointLatLng position, double alt)
        {
            Position = position;
            Alt = alt;
        }
    }
}
