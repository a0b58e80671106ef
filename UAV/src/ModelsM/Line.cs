using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ModelsM
{
    /// <summary>
    /// One route waypoint (mission slot id + 3). Every property raises PropertyChanged with its own
    /// name when its value changes, which is what refreshes the mission preview.
    /// direction 1 is clockwise, 0 counter-clockwise; lineType 0 is a point, 1 a circle; a null
    /// param1..param3 means the uploader computes that parameter from the other fields.
    /// </summary>
    public class Line : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        int _id, _hight, _radius = 110, _direction = 1, _hightType, _altitude, _autoNext = 1, _action;
        int _minAngular, _lineType = 1, _task, _altcontrol, _commandID = (int)MAVLink.MAV_CMD.WAYPOINT;
        string _lat = "0", _lng = "0", _param1, _param2, _param3;
        float _photoDist;

        public Line()
        {
        }

        /// <summary>
        /// Copies every value; handlers attached to the source are not copied.
        /// </summary>
        public Line(Line copy)
        {
            _id = copy._id;
            _hight = copy._hight;
            _radius = copy._radius;
            _direction = copy._direction;
            _hightType = copy._hightType;
            _altitude = copy._altitude;
            _autoNext = copy._autoNext;
            _action = copy._action;
            _minAngular = copy._minAngular;
            _lineType = copy._lineType;
            _task = copy._task;
            _altcontrol = copy._altcontrol;
            _commandID = copy._commandID;
            _lat = copy._lat;
            _lng = copy._lng;
            _photoDist = copy._photoDist;
            _param1 = copy._param1;
            _param2 = copy._param2;
            _param3 = copy._param3;
        }

        public int id { get => _id; set => Set(ref _id, value); }
        public int hight { get => _hight; set => Set(ref _hight, value); }
        public int radius { get => _radius; set => Set(ref _radius, value); }
        public int direction { get => _direction; set => Set(ref _direction, value); }
        public int hightType { get => _hightType; set => Set(ref _hightType, value); }
        public int altitude { get => _altitude; set => Set(ref _altitude, value); }
        public int autoNext { get => _autoNext; set => Set(ref _autoNext, value); }
        public int action { get => _action; set => Set(ref _action, value); }
        public int minAngular { get => _minAngular; set => Set(ref _minAngular, value); }
        public int lineType { get => _lineType; set => Set(ref _lineType, value); }
        public int task { get => _task; set => Set(ref _task, value); }
        public int altcontrol { get => _altcontrol; set => Set(ref _altcontrol, value); }
        public int commandID { get => _commandID; set => Set(ref _commandID, value); }
        public string lat { get => _lat; set => Set(ref _lat, value); }
        public string lng { get => _lng; set => Set(ref _lng, value); }
        public float photoDist { get => _photoDist; set => Set(ref _photoDist, value); }
        public string param1 { get => _param1; set => Set(ref _param1, value); }
        public string param2 { get => _param2; set => Set(ref _param2, value); }
        public string param3 { get => _param3; set => Set(ref _param3, value); }

        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
