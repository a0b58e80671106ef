using GMap.NET;

namespace UAV
{
    /// <summary>
    /// Strategic planning: a regular polygon (Sides 3..16, 0 = right isosceles triangle) of Radius
    /// metres around center, flown along its outline or, with ScanRoute = 1, in strips inside it.
    /// The route file's #StrategicPlanningInfo row holds "lat lng" and the other 16 SetParms
    /// arguments in order, separated by spaces (numbers in the current culture).
    /// </summary>
    public class StrategicPlanningInfo
    {
        public PointLatLng center;
        public int Sides = 16;
        public double Radius = 500;
        public double Angle;
        public double Altitude = 100;
        public int Closed = 1;
        public int WaypointType = 1;
        public double WaypointRadius = 50;
        public double PhotoDist;
        public double ScanSpacing = 100;
        public double ScanAngle;
        public int ScanRoute;
        public int Direction = 1;
        public int HeightType;
        public int Action;
        public int AutoNext = 1;
        public int AltControl;

        public void SetParms(PointLatLng center, int sides, double radius, double angle, double altitude,
            int closed, int waypointType, double waypointRadius, double photoDist, double scanSpacing,
            double scanAngle, int scanRoute, int direction, int heightType, int action, int autoNext, int altControl)
        {
            this.center = center;
            Sides = sides;
            Radius = radius;
            Angle = angle;
            Altitude = altitude;
            Closed = closed;
            WaypointType = waypointType;
            WaypointRadius = waypointRadius;
            PhotoDist = photoDist;
            ScanSpacing = scanSpacing;
            ScanAngle = scanAngle;
            ScanRoute = scanRoute;
            Direction = direction;
            HeightType = heightType;
            Action = action;
            AutoNext = autoNext;
            AltControl = altControl;
        }

        public string GetParamsAsString()
        {
            return string.Join(" ", new object[] { center.Lat, center.Lng, Sides, Radius, Angle, Altitude, Closed,
                WaypointType, WaypointRadius, PhotoDist, ScanSpacing, ScanAngle, ScanRoute, Direction, HeightType,
                Action, AutoNext, AltControl });
        }
    }
}
