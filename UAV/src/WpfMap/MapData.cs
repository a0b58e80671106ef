/*
 * View-model objects for points drawn on a GMap.NET map control: loiter, safe start, temporary,
 * place, image and polygon points. Each one holds its MapControl and builds its own marker in its
 * constructor, passing itself in. Most raise PropertyChanged from their setters so WPF bindings
 * refresh. The loiter, start and temporary points also keep a ModelsM.Line record whose fields
 * their setters mirror, converting on the way: radius to Int32, direction 1 to 1 and any other
 * value to 0, and position to coordinate strings. Setters that move a marker need that marker to
 * exist, so constructors that set a position write the backing field directly and create the
 * marker afterward.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using log4net;
using System.Reflection;
using System;
using System.Windows.Shapes;
using System.Windows;
using System.Xml.Serialization;
using System.ComponentModel;
using WpfMap.Marker;
using UAV.Utilities;

namespace WpfMap
{
    /// <summary>
    /// Loiter point settings. Radius, Position, Direction, Alt, AltType and AltTransMode copy the
    /// new value into loiterPointLine as well as raising PropertyChanged, while Id, StartAngle,
    /// EndAngle and IsSelected stay local.
    /// </summary>
    public class LoiterPointInfo : INotifyPropertyChanged
    {
        private ModelsM.Line loiterPointLine;
        private Int32 id;
        private double radius;
        private PointLatLng position;
        private Int32 startAngle;
        private Int32 endAngle;
        private Int32 direction = 1;
        private Int32 alt;
        private Int32 altType;
        private Int32 altTransMode;
        private bool isSelected = false;
        private LoiterPointMarker lpm;
        private MapControl map;

        public event PropertyChangedEventHandler PropertyChanged;
        // NOTE: The attribute [CallerMemberName] requires .NET 4.5.
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ModelsM.Line LoiterPointLine { get => loiterPointLine; set => loiterPointLine = value; }
        /// <summary>
        /// ID
        /// </summary>
        public Int32 Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                // Id is kept only here and is not written to the Line.
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                // The Line stores whole units: a radius of 120.7 is kept here as 120.7 but written
                // to the Line as 120.
                this.loiterPointLine.radius = (Int32)radius;
                OnPropertyChanged("Radius");
            }
        }
        /// <summary>
        /// 坐标
        /// </summary>
        public PointLatLng Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
                // This also moves the on-map marker, so this setter needs Lpm to be set. The
                // constructor writes the position field, not this property, before Lpm exists.
                this.Lpm.GMarker.Position = value;
                // Coordinates are stored in the Line as strings in the current culture's ToString
                // format.
                this.loiterPointLine.lat = position.Lat.ToString();
                this.loiterPointLine.lng= position.Lng.ToString();
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// 起始角度
        /// </summary>
        public Int32 StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                startAngle = value;
                OnPropertyChanged("StartAngle");
            }
        }
        /// <summary>
        /// 结束角度
        /// </summary>
        public Int32 EndAngle
        {
            get
            {
                return endAngle;
            }
            set
            {
                endAngle = value;
                OnPropertyChanged("EndAngle");
            }
        }
        /// <summary>
        /// 转向
        /// </summary>
        public Int32 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                // Direction 1 is written as 1 and any other value, such as -1, as 0. The
                // constructor maps back, turning 0 into -1.
                this.loiterPointLine.direction = direction == 1 ? 1 : 0;
                OnPropertyChanged("Direction");
            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public Int32 Alt
        {
            get
            {
                return alt;
            }
            set
            {
                alt = value;
                this.loiterPointLine.hight = alt;
                OnPropertyChanged("Alt");
            }
        }
        public Int32 AltType
        {
            get
            {
                return altType;
            }
            set
            {
                // Setting the same value does nothing: neither the Line nor any listener is
                // updated.
                if (value != altType)
                {
                    altType = value;
                    this.loiterPointLine.hightType = altType;
                    OnPropertyChanged("AltType");
                }
            }
        }
        public int AltTransMode {
            get
            {
                return altTransMode;
            }
            set
            {
                if (value != altTransMode)
                {
                    altTransMode = value;
                    // The Line field named altitude receives AltTransMode; the height itself goes
                    // to the Line's hight field.
                    this.loiterPointLine.altitude = altTransMode;
                    OnPropertyChanged("AltTransMode");
                }
            }
        }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Selection state is view-only. It raises PropertyChanged without touching the
                // Line.
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public LoiterPointMarker Lpm
        {
            get
            {
                return lpm;
            }
            set
            {
                lpm = value;
            }
        }

        public MapControl Map { get => map; set => map = value; }

        public LoiterPointInfo(MapControl m)
        {
            this.loiterPointLine = new ModelsM.Line();
            // Starts with radius and height 100 in both this object and the Line, placed at the
            // map control's current Position.
            this.radius = this.loiterPointLine.radius =100;
            this.position = m.mapControlBase.Position;
            this.loiterPointLine.lat = m.mapControlBase.Position.Lat.ToString();
            this.loiterPointLine.lng = m.mapControlBase.Position.Lng.ToString();
            // Direction, AltType and AltTransMode are read back from whatever a fresh Line holds,
            // so their starting values come from that class.
            this.direction = this.loiterPointLine.direction == 0 ? -1 : 1;
            this.alt = this.loiterPointLine.hight = 100;
            this.altType = this.loiterPointLine.hightType;
            this.altTransMode = this.loiterPointLine.altitude;
            // Fixed Line settings for a loiter point are lineType 1 and minAngular 0. The angles 0
            // to 360 set below span a full circle.
            this.loiterPointLine.lineType = 1;
            this.loiterPointLine.minAngular = 0;
            this.map = m;
            this.startAngle = 0;
            this.endAngle = 360;
            // The marker is created last, once all fields are set. Unlike StartPointInfo, this
            // constructor does not add the marker to mapControlBase.Markers.
            this.Lpm = new LoiterPointMarker(this);
        }

    }
    /// <summary>
    /// Safe start point with two markers, Spm and Spim, and a PathMarker to the next waypoint or to
    /// home. Unlike the loiter point, Alt and MinAngular are not copied into startLine.
    /// </summary>
    public class StartPointInfo : INotifyPropertyChanged
    {
        private ModelsM.Line startLine;
        private Int32 id;
        private double radius;
        private PointLatLng position;
        private Int32 startAngle;
        private Int32 endAngle;
        private Int32 direction = 1;
        private double minAngular;
        private Int32 alt;
        private WayPoint nextWPPosition;
        private Int32 nextWPId;
        private PathMarker startpath;
        private bool isSelected = false;
        private StartPointMarker spm;
        private StartPointInfoMarker spim;
        private MapControl map;

        public event PropertyChangedEventHandler PropertyChanged;
        // NOTE: The attribute [CallerMemberName] requires .NET 4.5.
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ModelsM.Line StartLine { get => startLine; set => startLine = value; }
        /// <summary>
        /// ID
        /// </summary>
        public Int32 Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                // Radius is written through the StartLine property, so replacing StartLine
                // redirects later writes to the new Line.
                StartLine.radius = (Int32)radius;
                OnPropertyChanged("Radius");
            }
        }
        /// <summary>
        /// 坐标
        /// </summary>
        public PointLatLng Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                // This needs Spm, which the constructor creates after writing the position field
                // directly.
                this.Spm.GMarker.Position = value;
                this.StartLine.lat= position.Lng.ToString();//兼容旧代码
                this.StartLine.lng= position.Lat.ToString();//兼容旧代码
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// 起始角度
        /// </summary>
        public Int32 StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                startAngle = value;
                OnPropertyChanged("StartAngle");
            }
        }
        /// <summary>
        /// 结束角度
        /// </summary>
        public Int32 EndAngle
        {
            get
            {
                return endAngle;
            }
            set
            {
                endAngle = value;
                OnPropertyChanged("EndAngle");
            }
        }
        public double MinAngular
        {
            get
            {
                return minAngular;
            }

            set
            {
                minAngular = value;
                // MinAngular only raises the event; the constructor leaves it at 0.
                OnPropertyChanged("MinAngular");
            }
        }
        /// <summary>
        /// 转向
        /// </summary>
        public Int32 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                // Stored in the Line as 1 for Direction 1 and as 0 for anything else.
                this.startLine.direction= direction == 1 ? 1 : 0;
                OnPropertyChanged("Direction");
            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public Int32 Alt
        {
            get
            {
                return alt;
            }
            set
            {
                // Height stays local; startLine gets no copy of it.
                alt = value;
                OnPropertyChanged("Alt");
            }
        }
        /// <summary>
        /// 下一个航点
        /// </summary>
        public WayPoint NextWPPosition
        {
            get
            {
                return nextWPPosition;
            }
            set
            {
                
                nextWPPosition = value;
                // A null waypoint keeps the previous nextWPId but still triggers a redraw, and
                // that redraw then routes the path to home.
                if (nextWPPosition != null)
                {
                    nextWPId = value.Id;
                }
                reDrawPath();

            }
        }

        public Int32 NextWPId
        {
            get
            {
                return nextWPId;
            }
            set
            {
                // Sets only the id; it neither changes NextWPPosition nor redraws.
                nextWPId = value;
            }
        }
        public PathMarker Startpath
        {
            get
            {
                return startpath;
            }
            set
            {
                startpath = value;
            }
        }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public StartPointMarker Spm
        {
            get
            {
                return spm;
            }
            set
            {
                spm = value;
            }
        }
        public StartPointInfoMarker Spim
        {
            get
            {
                return spim;
            }
            set
            {
                spim = value;
            }
        }
        public MapControl Map { get => map; set => map = value; }

        /// <summary>
        /// Logger keyed by this class's type and shared by all instances.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 安全起始点
        /// </summary>
        /// <param name="m"></param>
        /// <param name="pll"></param>
        /// <param name="r"></param>
        /// <param name="dir"></param>
        /// <param name="al"></param>
        public StartPointInfo(MapControl m, PointLatLng pll, double r=70, Int32 dir = 1,Int32 al=100)
        {
            // Only a fresh Line is created here. Radius, position, direction and height are
            // written to fields and are not mirrored into it until their setters run.
            this.startLine = new ModelsM.Line();
            map = m;
            position = pll;
            radius = r;
            direction = dir;
            alt = al;
            this.startAngle = 0;
            this.endAngle = 360;

            Spm = new StartPointMarker(this);
            // Both markers are added to the map control's marker list here, so they show as soon
            // as the point is built.
            m.mapControlBase.Markers.Add(Spm.GMarker);
            Spim = new StartPointInfoMarker(this);
            m.mapControlBase.Markers.Add(Spim.GMarker);
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void reDrawPath()
        {
            // Drops the reference to the old path marker; this method does not remove anything
            // from the map.
            if (startpath != null)
            {
                startpath = null;
            }

            if (NextWPPosition != null)
            {
                // With a next waypoint, the path targets it, using the PathMarker constructor that
                // takes the extra 0 argument. Otherwise the path targets the mission's home point.
                startpath = new PathMarker(this, this.NextWPPosition, Map.mapControlBase, 0);
            }
            else
            {
                startpath = new PathMarker(this, this.Map.Mission.homeInfo, this.Map.mapControlBase);
            }
            // After this point's path is replaced, the whole mission path is redrawn, so
            // Map.Mission must exist.
            map.Mission.redrawPath();
        }
    }

    /// <summary>
    /// Temporary point with the same Line mirroring as the loiter point. NextWPPosition is only
    /// stored, with no redraw.
    /// </summary>
    public class TemporaryPointInfo : INotifyPropertyChanged
    {
        private ModelsM.Line temporaryPointLine;
        private Int32 id;
        private double radius;
        private PointLatLng position;
        private Int32 startAngle;
        private Int32 endAngle;
        private Int32 direction=1;
        private Int32 alt;
        private Int32 altType;
        private Int32 altTransMode;
        private WayPoint nextWPPosition;
        private bool isSelected = false;
        private TemporaryPointMarker lpm;
        private MapControl map;

        public event PropertyChangedEventHandler PropertyChanged;
        // NOTE: The attribute [CallerMemberName] requires .NET 4.5.
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ModelsM.Line TemporaryPointLine { get => temporaryPointLine; set => temporaryPointLine = value; }
        /// <summary>
        /// ID
        /// </summary>
        public Int32 Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                temporaryPointLine.radius = (Int32)radius;
                OnPropertyChanged("Radius");
            }

        }
        /// <summary>
        /// 坐标
        /// </summary>
        public PointLatLng Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                // This needs Lpm, which is created at the end of the constructor.
                this.Lpm.GMarker.Position = value;
                temporaryPointLine.lat= position.Lat.ToString();
                temporaryPointLine.lng = position.Lng.ToString();
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// 起始角度
        /// </summary>
        public Int32 StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                startAngle = value;
                OnPropertyChanged("StartAngle");
            }
        }
        /// <summary>
        /// 结束角度
        /// </summary>
        public Int32 EndAngle
        {
            get
            {
                return endAngle;
            }
            set
            {
                endAngle = value;
                OnPropertyChanged("EndAngle");
            }
        }
        /// <summary>
        /// 转向
        /// </summary>
        public Int32 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                this.temporaryPointLine.direction = direction == 1 ? 1 : 0;
                OnPropertyChanged("Direction");

            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public Int32 Alt
        {
            get
            {
                return alt;
            }
            set
            {
                alt = value;
                this.temporaryPointLine.hight = alt;
                OnPropertyChanged("Alt");
            }
        }
        public Int32 AltType
        {
            get
            {
                return altType;
            }
            set
            {
                if (value != altType)
                {
                    altType = value;
                    this.temporaryPointLine.hightType = altType;
                    OnPropertyChanged("AltType");
                }
            }
        }
        public int AltTransMode
        {
            get
            {
                return altTransMode;
            }
            set
            {
                if (value != altTransMode)
                {
                    altTransMode = value;
                    this.temporaryPointLine.altitude = altTransMode;
                    OnPropertyChanged("AltTransMode");
                }
            }
        }
        /// <summary>
        /// 下一个航点
        /// </summary>
        public WayPoint NextWPPosition
        {
            get
            {
                return nextWPPosition;
            }
            set
            {
                // Unlike StartPointInfo, setting the next waypoint triggers no path redraw and
                // raises no event.
                nextWPPosition = value;
            }
        }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public TemporaryPointMarker Lpm
        {
            get
            {
                return lpm;
            }
            set
            {
                lpm = value;
            }
        }

        public MapControl Map { get => map; set => map = value; }

        /// <summary>
        /// 临时点
        /// </summary>
        /// <param name="m">Mapcontrol</param>
        public TemporaryPointInfo(MapControl m)
        {
            // Only the Line, the map and the full-circle angles are set. Radius, position and
            // height keep their default values (0 and a default PointLatLng), and nothing is
            // copied into the Line.
            this.temporaryPointLine = new ModelsM.Line();
            map = m;
            this.startAngle = 0;
            this.endAngle = 360;
            this.Lpm = new TemporaryPointMarker(this);
        }
    }
    /// <summary>
    /// A named map label. Location and map are plain properties, and only Name raises
    /// PropertyChanged.
    /// </summary>
    public class PlaceMarkerInfo : INotifyPropertyChanged
    {
        private string name;
        public PlaceMarker pm;

        public event PropertyChangedEventHandler PropertyChanged;
        // NOTE: The attribute [CallerMemberName] requires .NET 4.5.
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private MapControl m_map;
        public MapControl map { get => m_map; set => m_map = value; }
        private PointLatLng m_pos;
        /// <summary>
        /// Changing Location later does not move pm.
        /// </summary>
        public PointLatLng Location { get => m_pos; set => m_pos = value; }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public PlaceMarkerInfo(MapControl m, PointLatLng loc,string text)
        {
            map = m;
            this.Location = loc;
            // pm is built after map and Location are set but before Name, so Name is still null
            // while the PlaceMarker constructor runs. Name then raises PropertyChanged.
            pm = new PlaceMarker(this);
            Name = text;
        }
    }
    /// <summary>
    /// Holds the camfeedback position and its marker. id is a public field that the constructor
    /// leaves at 0.
    /// </summary>
    public class ImagePoint2
    {
        public Int32 id;
        private MapControl m_map;
        public ImagePointMarker2 ipm;
        public MapControl map { get => m_map; set => m_map = value; }
        public PointLatLng camfeedback { get; set; }
        public ImagePoint2(MapControl m, PointLatLng cam)
        {
            map = m;
            camfeedback = cam;
            ipm = new ImagePointMarker2(this);
        }
    }
    /// <summary>
    /// Same shape as ImagePoint2, but keyed by imgposition and drawn with ImagePointMarker.
    /// Changing the position later does not move the marker.
    /// </summary>
    public class ImagePoint
    {
        public Int32 id;
        private MapControl m_map;
        public ImagePointMarker ipm;
        public MapControl map { get => m_map; set => m_map = value; }
        public PointLatLng imgposition { get; set; }
        public ImagePoint(MapControl m, PointLatLng loc)
        {
            map = m;
            imgposition = loc;
            ipm = new ImagePointMarker(this);
        }
    }
    /// <summary>
    /// A polygon vertex whose marker follows Plla. IsVisible starts as Hidden and raises
    /// PropertyChanged when changed.
    /// </summary>
    public class PolygonPoint: INotifyPropertyChanged
    {
        public Int32 id;
        private MapControl m_map;
        PointLatLngAlt plla;
        public PolygonPointMarker ppm;
        public event PropertyChangedEventHandler PropertyChanged;
        // NOTE: The attribute [CallerMemberName] requires .NET 4.5.
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public MapControl map { get => m_map; set => m_map = value; }
        /// <summary>
        /// Assigning Plla also repositions ppm's marker, so ppm must exist. The constructor writes
        /// the plla field directly, before ppm is created.
        /// </summary>
        public PointLatLngAlt Plla { get => plla;set { plla = value; ppm.GMarker.Position = value; } }

        Visibility isVisible = Visibility.Hidden;
        public Visibility IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public PolygonPoint(MapControl m, double lat,double lng)
        {
            map = m;
            // No altitude is passed here.
            plla = new PointLatLngAlt(lat,lng);
            ppm = new PolygonPointMarker(this);
        }
    }
}
