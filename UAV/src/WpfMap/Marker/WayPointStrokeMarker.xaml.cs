/*
 * The same drag-to-resize waypoint circle as the fill variant. Notifying position, radius and arc
 * angle properties are bound from XAML to the control itself, and dragging on the arc sets the
 * radius to the projected distance between the waypoint and the pointer. It does not capture the
 * mouse during a drag; instead each move checks the button state, so a release that happens
 * elsewhere still ends the drag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV;
using System.ComponentModel;
using Microsoft.Expression.Shapes;

namespace WpfMap.Marker
{
    /// <summary>
    /// WayPointStrokeMarker.xaml 的交互逻辑
    /// </summary>
    public partial class WayPointStrokeMarker : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private double wayPointRadius=0;
        public double WayPointRadius
        {
            get { return wayPointRadius; }
            set
            {
                wayPointRadius = value;
                this.OnPropertyChanged("WayPointRadius");
            }
        }

        PointLatLng wayPointPosition=new PointLatLng();
        public PointLatLng WayPointPosition
        {
            get { return wayPointPosition; }
            set
            {
                wayPointPosition = value;
                this.OnPropertyChanged("WayPointPosition");
            }
        }

        int startAngle=0;
        public int StartAngle
        {
            get { return startAngle; }
            set {
                startAngle = value;
                this.OnPropertyChanged("StartAngle");
            }
        }

        int endAngel = 0;
        public int EndAngel
        { 
            get { return endAngel; }
            set {
                endAngel = value;
                this.OnPropertyChanged("EndAngel");
            }
            
        }

        public MapControlBase map;
        public MapControlBase Map
        {
            get { return map; }
            set { map = value; }
        }

        private bool isMouseLeftButtonDown;

        /// <summary>
        /// The arc angles are set through their fields without notification, while position and
        /// radius go through notifying setters; the radius defaults to 30.
        /// </summary>
        public WayPointStrokeMarker(MapControlBase m, PointLatLng pll, double r = 30)
        {
            InitializeComponent();
            map = m;
            this.DataContext = this;

            startAngle = 0;
            endAngel = 90;

            WayPointPosition = pll;
            WayPointRadius = r;
        }
        
        private void Arc_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
            // Any mouse press routed here enlarges the radius by 1.
            WayPointRadius += 1;
        }

        /// <summary>
        /// Only a flag is set; without mouse capture, moves are seen only while the pointer is over
        /// the element.
        /// </summary>
        private void Arc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftButtonDown = true;

        }

        private void Arc_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftButtonDown = false;
        }

        private void Arc_MouseMove(object sender, MouseEventArgs e)
        {

            // If the left button was released outside the element, MouseLeftButtonUp never reached
            // it, so the flag is cleared here on the next move.
            if (e.LeftButton != MouseButtonState.Pressed)
                isMouseLeftButtonDown = false;

            if (isMouseLeftButtonDown)
            {

                Point p = e.GetPosition(map);//获取鼠标指针在控件内的相对位置
                // Pixel coordinates are truncated to int and mapped to latitude/longitude; the
                // distance from the waypoint centre through the map projection becomes the new
                // radius.
                PointLatLng pll = map.FromLocalToLatLng((int)p.X, (int)p.Y);
                WayPointRadius = map.MapProvider.Projection.GetDistance(WayPointPosition, pll);
            }
        }

        /// <summary>
        /// Hovering the fill turns off map panning, so a drag resizes the circle instead of moving
        /// the map.
        /// </summary>
        private void fill_MouseEnter(object sender, MouseEventArgs e)
        {
            map.CanDragMap = false;
        }

        private void fill_MouseLeave(object sender, MouseEventArgs e)
        {
            map.CanDragMap = true;
        }
    }
}
