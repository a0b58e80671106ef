/*
 * Keeps the start row's route fields as properties that raise PropertyChanged through Set, so
 * views bound to them refresh when a value changes. The copy constructor takes a field-by-field
 * snapshot, and the map control stores such snapshots as the old and new values of start-point
 * history entries.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UAV.valrelio
{
    /// <summary>
    /// The takeoff/start point (mission slots 1 and 2). Properties raise PropertyChanged with their
    /// own name when the value changes.
    /// </summary>
    public class StartLine : INotifyPropertyChanged
    {
        /// <summary>
        /// MAV_CMD name written in the command column of the route file's start row.
        /// </summary>
        public static readonly string default_id = "TAKEOFF";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Defaults for a new start row are radius 200, direction 1 and autoNext 1. commandID
        /// starts as the numeric WAYPOINT command, while default_id is a separate text value. The
        /// other fields on this line start at 0.
        /// </summary>
        int _id, _hight, _hightType, _radius = 200, _direction = 1, _altitude, _commandID = (int)MAVLink.MAV_CMD.WAYPOINT, _autoNext = 1;
        /// <summary>
        /// altcontrol and lineType start at 1, and takeoffHeight and takeoffAngle at 30. lat and
        /// lng are kept as text and start as "0".
        /// </summary>
        int _action, _altcontrol = 1, _task, _lineType = 1, _takeoffHeight = 30, _takeoffAngle = 30;
        string _lat = "0", _lng = "0";

        public StartLine()
        {
        }

        /// <summary>
        /// Copies the fields directly and bypasses Set, so building a copy raises no
        /// PropertyChanged and the copy starts with no subscribers of its own. Sharing the lat and
        /// lng strings is harmless because strings are immutable.
        /// </summary>
        public StartLine(StartLine copy)
        {
            _id = copy._id;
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
            _takeoffHeight = copy._takeoffHeight;
            _takeoffAngle = copy._takeoffAngle;
            _lat = copy._lat;
            _lng = copy._lng;
        }

        public string lat { get => _lat; set => Set(ref _lat, value); }
        public string lng { get => _lng; set => Set(ref _lng, value); }
        public int id { get => _id; set => Set(ref _id, value); }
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
        public int takeoffHeight { get => _takeoffHeight; set => Set(ref _takeoffHeight, value); }
        public int takeoffAngle { get => _takeoffAngle; set => Set(ref _takeoffAngle, value); }

        /// <summary>
        /// CallerMemberName supplies the calling property's name. Setting radius from 200 to 150
        /// raises PropertyChanged("radius"), while setting 200 again returns at the Equals check
        /// and raises nothing.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            // The null-conditional call skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
