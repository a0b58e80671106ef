using GMap.NET;

namespace UAV.Mission.Models
{
    /// <summary>
    /// One route waypoint as the route geometry sees it (Direction +1 clockwise, -1
    /// counter-clockwise; WapointType 0 point, 1 circle), plus the computed turn on it: the aircraft
    /// joins the circle at StartPoint and leaves it at EndPoint. Angles are compass bearings
    /// from the centre in degrees; EndAngle - StartAngle is the signed turn flown (positive
    /// clockwise).
    /// </summary>
    public class FlightRoutePoint
    {
        public PointLatLng Position { get; set; }
        public double Radius { get; set; }
        public int Direction { get; set; }
        public double Alt { get; set; }
        public int MinAngular { get; set; }
        public int WapointType { get; set; }

        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public PointLatLng StartPoint { get; set; }
        public PointLatLng EndPoint { get; set; }
    }
}
