using GMap.NET;
using System.ComponentModel;
using WpfMap.Marker;

namespace WpfMap
{
    /// <summary>
    /// One mission waypoint on the map (Id is 1-based and matches ModelsM.Line.id). Type 0 is a
    /// plain point, type 1 a loiter circle of WayPointRadius metres flown in Direction (1 cw, -1
    /// ccw). The markers and the map are kept in object fields so the class loads without WPF.
    /// </summary>
    public class WayPoint : INotifyPropertyChanged
    {
        public enum WAYPOINTTYPE
        {
            POINT = 0,
            CIRCLE = 1
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        int id;
        public int Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }

        int wayPointType;
        public int WayPointType { get { return wayPointType; } set { wayPointType = value; OnPropertyChanged("WayPointType"); } }

        PointLatLng wayPointPosition;
        public PointLatLng WayPointPosition
        {
            get { return wayPointPosition; }
            set
            {
                wayPointPosition = value;
                // The markers follow the point; a bare WayPoint (no markers) just stores it.
                if (wpm != null)
                {
                    Wpm.GMarker.Position = value;
                    Wpim.GMarker.Position = value;
                }
                OnPropertyChanged("WayPointPosition");
            }
        }

        double wayPointRadius;
        public double WayPointRadius { get { return wayPointRadius; } set { wayPointRadius = value; OnPropertyChanged("WayPointRadius"); } }

        int direction = 1;
        public int Direction { get { return direction; } set { direction = value; OnPropertyChanged("Direction"); } }

        public int StartAngle { get; set; }

        public int EndAngle { get; set; }

        public int MinAngular { get; set; }

        public double RelDist { get; set; }

        public double TotalDist { get; set; }

        public double RelBearing { get; set; }

        /// <summary>
        /// Screen points where the route enters (1) and leaves (2) the circle, set on every render.
        /// </summary>
        public System.Windows.Point pos_local1 { get; set; }

        public System.Windows.Point pos_local2 { get; set; }

        public bool IsPass { get; set; }

        bool isSelected;
        public bool IsSelected { get { return isSelected; } set { isSelected = value; OnPropertyChanged("IsSelected"); } }

        int alt;
        public int Alt { get { return alt; } set { alt = value; OnPropertyChanged("Alt"); } }

        public int HeightType { get; set; }

        public float PhotoDist { get; set; }

        object wpm;
        object wpim;
        object map;

        public WayPointMarker Wpm { get { return (WayPointMarker)wpm; } }

        public WayPointInfoMarker Wpim { get { return (WayPointInfoMarker)wpim; } }

        public MapControl Map { get { return (MapControl)map; } }

        public WayPoint()
        {
        }

        /// <summary>
        /// Builds the waypoint and its two markers; the mission adds the markers to the map.
        /// </summary>
        public WayPoint(MapControl m, PointLatLng pll, double radius, int dir, int alt, float photoDist, int minAngular, int type, int heightType)
        {
            map = m;
            wayPointPosition = pll;
            wayPointRadius = radius;
            direction = dir == -1 ? -1 : 1;
            this.alt = alt;
            PhotoDist = photoDist;
            MinAngular = minAngular;
            wayPointType = type;
            HeightType = heightType;
            StartAngle = 0;
            EndAngle = 360;
            wpm = new WayPointMarker(this);
            wpim = new WayPointInfoMarker(this);
        }
    }
}
