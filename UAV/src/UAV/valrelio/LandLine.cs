/*
 * Holds the settings of the landing point as bindable properties, with coordinates as text and the
 * other settings as numbers. Each setter goes through Set, which stores the value and raises
 * PropertyChanged only when it differs. The copy constructor duplicates every value without
 * raising events. CalBearing turns a downloaded loiter-circle centre into the bearing that is
 * stored with it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GMap.NET;
using UAV.Utilities;

namespace UAV.valrelio
{
    /// <summary>
    /// The home/landing point (mission slots 0 and 3) with its landing loiter circle. Properties
    /// raise PropertyChanged with their own name when the value changes.
    /// </summary>
    public class LandLine : INotifyPropertyChanged
    {
        /// <summary>
        /// MAV_CMD name written in the command column of the route file's land row.
        /// </summary>
        public static readonly string default_id = "LAND";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Defaults for a new point: radii of 150, direction 1, command WAYPOINT and autoNext 1.
        /// CalBearing treats direction 1 as one turning sense and any other value as the other.
        /// </summary>
        int _hight, _hightType, _radius = 150, _direction = 1, _altitude = 2, _commandID = (int)MAVLink.MAV_CMD.WAYPOINT, _autoNext = 1;
        int _action, _altcontrol, _task, _lineType = 1, _landpointRadius = 150;
        int _landingLoiterPointRadius = 150, _landingLoiterPointDistance = 400, _landingLoiterPointHeight = 60;
        int _landingLoiterPointHeightType, _parachuteeHeight = 50, _parachuteeheightType;
        /// <summary>
        /// Coordinates are kept as text. CalBearing parses lat and lng with double.Parse and writes
        /// the loiter centre with seven decimals.
        /// </summary>
        string _lat = "0", _lng = "0", _landingLoiterPointLat = "0", _landingLoiterPointLng = "0";
        double _landingLoiterPointBearing;
        float _landApprochSpeed = 18;

        public LandLine()
        {
        }

        /// <summary>
        /// Copies fields directly, not through the properties, so no PropertyChanged fires, and
        /// handlers attached to copy are not carried over.
        /// </summary>
        public LandLine(LandLine copy)
        {
            _hight = copy._hight;
            _hightType = copy._hightType;
            _radius = copy._radius;
            _direction = copy._direction;
            _altitude = copy._altitude;
            _commandID = copy._commandID;
            _autoNext = copy._autoNext;
            _action = copy._action;
            _altcontrol = copy._altcontrol;
            _task = copy._task;
            _lineType = copy._lineType;
            _landpointRadius = copy._landpointRadius;
            _landingLoiterPointRadius = copy._landingLoiterPointRadius;
            _landingLoiterPointDistance = copy._landingLoiterPointDistance;
            _landingLoiterPointHeight = copy._landingLoiterPointHeight;
            _landingLoiterPointHeightType = copy._landingLoiterPointHeightType;
            _parachuteeHeight = copy._parachuteeHeight;
            _parachuteeheightType = copy._parachuteeheightType;
            _lat = copy._lat;
            _lng = copy._lng;
            _landingLoiterPointLat = copy._landingLoiterPointLat;
            _landingLoiterPointLng = copy._landingLoiterPointLng;
            _landingLoiterPointBearing = copy._landingLoiterPointBearing;
            _landApprochSpeed = copy._landApprochSpeed;
        }

        public string lat { get => _lat; set => Set(ref _lat, value); }
        public string lng { get => _lng; set => Set(ref _lng, value); }
        public string landingLoiterPointLat { get => _landingLoiterPointLat; set => Set(ref _landingLoiterPointLat, value); }
        public string landingLoiterPointLng { get => _landingLoiterPointLng; set => Set(ref _landingLoiterPointLng, value); }
        public int hight { get => _hight; set => Set(ref _hight, value); }
        public int hightType { get => _hightType; set => Set(ref _hightType, value); }
        public int radius { get => _radius; set => Set(ref _radius, value); }
        public int direction { get => _direction; set => Set(ref _direction, value); }
        public int altitude { get => _altitude; set => Set(ref _altitude, value); }
        public int commandID { get => _commandID; set => Set(ref _commandID, value); }
        public int autoNext { get => _autoNext; set => Set(ref _autoNext, value); }
        public int action { get => _action; set => Set(ref _action, value); }
        public int altcontrol { get => _altcontrol; set => Set(ref _altcontrol, value); }
        public int task { get => _task; set => Set(ref _task, value); }
        public int lineType { get => _lineType; set => Set(ref _lineType, value); }
        public int landpointRadius { get => _landpointRadius; set => Set(ref _landpointRadius, value); }
        public int landingLoiterPointRadius { get => _landingLoiterPointRadius; set => Set(ref _landingLoiterPointRadius, value); }
        public int landingLoiterPointDistance { get => _landingLoiterPointDistance; set => Set(ref _landingLoiterPointDistance, value); }
        public int landingLoiterPointHeight { get => _landingLoiterPointHeight; set => Set(ref _landingLoiterPointHeight, value); }
        public int landingLoiterPointHeightType { get => _landingLoiterPointHeightType; set => Set(ref _landingLoiterPointHeightType, value); }
        public int parachuteeHeight { get => _parachuteeHeight; set => Set(ref _parachuteeHeight, value); }
        public int parachuteeheightType { get => _parachuteeheightType; set => Set(ref _parachuteeheightType, value); }
        public double landingLoiterPointBearing { get => _landingLoiterPointBearing; set => Set(ref _landingLoiterPointBearing, value); }
        public float landApprochSpeed { get => _landApprochSpeed; set => Set(ref _landApprochSpeed, value); }

        /// <summary>
        /// Takes the loiter circle centre as downloaded and derives the bearing that puts the
        /// centre there: the bearing of the tangent from the land point to the circle (the same
        /// rule as WpfMap.HomeInfo.CalBearing), in [0, 360). The centre is kept as
        /// landingLoiterPointLat/Lng.
        /// </summary>
        public void CalBearing(PointLatLng loiterCentre)
        {
            // Both points are converted to UTM, with element 0 used as easting and element 1 as
            // northing, so dx and dy are metre offsets from the land point to the centre.
            double[] center = new PointLatLngAlt(double.Parse(lat), double.Parse(lng)).ToUTM();
            double[] current = new PointLatLngAlt(loiterCentre).ToUTM();
            double dx = current[0] - center[0];
            double dy = current[1] - center[1];
            // Turns the math angle of (dx, dy) into a compass bearing, with 57.29577 as degrees
            // per radian; a centre due east (dx = 300, dy = 0) gives 90.
            double arch = 90 - Math.Atan2(dy, dx) * 57.29577;
            // asin(radius / distance) is the angle between the line to the centre and the tangent;
            // radius 150 at distance 300 gives 30°. Min caps the ratio at 1, so a land point on or
            // inside the circle gives 90°. A centre on the land point divides to infinity and also
            // gives 90°.
            double angle = Math.Asin(Math.Min(1.0, landingLoiterPointRadius / Math.Sqrt(dx * dx + dy * dy))) * 57.29577;
            // direction 1 adds the angle and any other value subtracts it, so the east example
            // gives 120 or 60.
            double bearing = arch + (direction == 1 ? 1 : -1) * angle;
            // Wraps into [0, 360): a centre to the north-west (arch -45) with 30° subtracted gives
            // -75, stored as 285.
            while (bearing < 0)
                bearing += 360;
            while (bearing >= 360)
                bearing -= 360;

            // The centre itself is stored as given and is not recomputed from the bearing.
            landingLoiterPointLat = loiterCentre.Lat.ToString("0.0000000");
            landingLoiterPointLng = loiterCentre.Lng.ToString("0.0000000");
            landingLoiterPointBearing = bearing;
        }

        /// <summary>
        /// Equals compares boxed values, so a setter given the value it already holds raises
        /// nothing; name defaults to the calling property's name.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
