/*
 * A user control drawing a waypoint circle whose radius the user changes by dragging. Position,
 * radius, pixel radius and the arc's start and end angles are change-notifying properties bound
 * from XAML, with the control as its own DataContext. A left press on the arc sets a flag and
 * captures the mouse; each move then converts the pointer to latitude/longitude and sets the
 * radius to the projection distance from the waypoint, until release clears the flag and the
 * capture. Hovering the fill turns off map dragging.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV;
using System.ComponentModel;

namespace WpfMap.Marker
{
    /// <summary>
    /// WayPointFillMarker.xaml 的交互逻辑
    /// </summary>
    public partial class WayPointFillMarker : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

		#region 成员及其属性
		/// <summary>
		/// WayPointPxRadius is only a notifying store here; nothing in this class sets it.
		/// </summary>
		double wayPointPxRadius = 0;
		public double WayPointPxRadius
        {
            get { return wayPointPxRadius; }
            set
            {
                wayPointPxRadius = value; 
                this.OnPropertyChanged("WayPointPxRadius");
            }
        }

        double wayPointRadius = 0;
        public double WayPointRadius
        {
            get { return wayPointRadius; }
            set
            {
                wayPointRadius = value;
                this.OnPropertyChanged("WayPointRadius");
            }
        }

        PointLatLng wayPointPosition = new PointLatLng();
        public PointLatLng WayPointPosition
        {
            get { return wayPointPosition; }
            set
            {
                wayPointPosition = value;
                this.OnPropertyChanged("WayPointPosition");
            }
        }

        int startAngle = 0;
        public int StartAngle
        {
            get { return startAngle; }
            set
            {
                startAngle = value;
                this.OnPropertyChanged("StartAngle");
            }
        }

        int endAngel = 0;
        public int EndAngel
        {
            get { return endAngel; }
            set
            {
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
		#endregion

		#region 构造与虚构
		/// <summary>
		/// startAngle and endAngel are assigned through their fields, so they raise no
		/// PropertyChanged, while WayPointPosition and WayPointRadius go through their notifying
		/// setters. The radius defaults to 30 when not given.
		/// </summary>
		public WayPointFillMarker(MapControlBase m, PointLatLng pll, double r = 30) {
			InitializeComponent();
			map = m;
			this.DataContext = this;

			startAngle = 0;
			endAngel = 90;

			WayPointPosition = pll;
			WayPointRadius = r;
		}
		#endregion

		#region 事件注册与释放
		private void Arc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each mouse press that reaches this handler adds 1 to the radius, notifying bindings
            // through the setter.
            WayPointRadius += 1;
        }

        private void Arc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftButtonDown = true;
            // Capturing to the arc keeps MouseMove arriving while the pointer is outside it, so
            // the drag continues until the button is released.
            Mouse.Capture(sender as IInputElement);
        }

        private void Arc_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftButtonDown = false;
            Mouse.Capture(null);
        }

        private void Arc_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftButtonDown)
            {
                Point p = e.GetPosition(map);//获取鼠标指针在控件内的相对位置
                // Pixel coordinates are truncated to int before conversion, so the pointer
                // position moves in whole-pixel steps.
                PointLatLng pll = map.FromLocalToLatLng((int)p.X, (int)p.Y);
                // The radius becomes the distance between the waypoint centre and the pointer's
                // map position, using the current map provider's projection.
                WayPointRadius = map.MapProvider.Projection.GetDistance(WayPointPosition, pll);
            }
        }

        private void fill_MouseEnter(object sender, MouseEventArgs e)
        {
            map.CanDragMap = false;
        }

        private void fill_MouseLeave(object sender, MouseEventArgs e)
        {
            map.CanDragMap = true;
        }
		#endregion
	}
}
