/*
 * Handles the landing loiter point marker of a HomeInfo on the map, including mouse handling and
 * reversing the landing loiter direction. The constructor places a GMapMarker at the parent's
 * landing loiter position with ZIndex 2 and binds the control to itself. Entering and leaving the
 * marker switches map dragging off and on, and a left press and release capture and free the
 * mouse. StartAngle and EndAngle notify bindings when set. Reversing the direction flips the
 * parent's Direction, redraws the affected paths, and pushes the result to the app-level landing
 * line before updating home.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using System.Windows.Media.Animation;

namespace WpfMap.Marker
{
    public partial class LandingLoiterPointMarker : UserControl, INotifyPropertyChanged
    {
        private GMapMarker gMarker;
        public MapControl map;
        private HomeInfo parent;
        /// <summary>
        /// Both angles raise PropertyChanged, so XAML bound to them refreshes whenever they are
        /// set.
        /// </summary>
        private Int32 startAngle;
        private Int32 endAngle;
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public GMapMarker GMarker
        {
            get { return gMarker; }
            set
            {
                gMarker = value;
            }
        }
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        public HomeInfo Parent
        {
            get
            {
                return parent;
            }
            set { parent = value; }
        }

        public Int32 StartAngle
        {
            get { return startAngle; }
            set
            {
                startAngle = value;
                this.OnPropertyChanged("StartAngle");
            }
        }

        public Int32 EndAngle
        {
            get { return endAngle; }
            set
            {
                endAngle = value;
                this.OnPropertyChanged("EndAngle");
            }
        }
        private Boolean isMouseLeftButtonDown;

        public LandingLoiterPointMarker(HomeInfo hi)
        {
            InitializeComponent();

            // Parent must be assigned first, because the next line reads the parent field to get
            // the landing loiter position.
            this.Parent = hi;

            this.GMarker = new GMapMarker(parent.getLandingLoiterPointPosition());
            this.GMarker.Shape = this;
            this.GMarker.ZIndex = 2;
            // The map comes from the HomeInfo; the mouse and wheel handlers all go through it.
            this.map = hi.Map;
            this.DataContext = this;
        }

        private void landingPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the button is held, capture keeps mouse events coming to this control even if
            // the pointer leaves it. The button-up handler releases the capture.
            this.CaptureMouse();
        }

        private void landingPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }
        private void landingPointMarker_MouseEnter(object sender, MouseEventArgs e)
        {
            // This stops the map from panning while the pointer is over the marker; leaving the
            // marker turns panning back on.
            this.map.mapControlBase.CanDragMap = false;
        }

        /// <summary>
        /// 鼠标离开航点时启用地图拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void landingPointMarker_MouseLeave(object sender, MouseEventArgs e)
        {
            this.map.mapControlBase.CanDragMap = true;
        }

        private void landingPointMarker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event changes zoom by exactly one level, whatever its size, so a delta of
            // 120 or 240 both add 1. A delta of zero does nothing.
            if (e.Delta > 0)
            {
                this.Map.Zoom++;
            }
            else if (e.Delta < 0)
            {
                this.Map.Zoom--;
            }
        }

        private void reverseDirection(object sender, RoutedEventArgs e)
        {
            // Negating swaps 1 and -1.
            this.parent.Direction = -this.parent.Direction;
            // If the mission has waypoints, the parent's path is redrawn. If it has none, the
            // start point's path is redrawn instead.
            if (UAV.CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
                this.parent.reDrawPath();
            else
                UAV.CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();  //当没有任务点时，将起飞点认为起始点，更新起飞点的图元显示。2017-10-13
            this.parent.reDrawLandingPath(false);
            // Only a Direction of 1 maps to 1; -1 or any other value is stored as 0.
            UAV.CStaticApp.cdapp.landLine.direction = this.parent.Direction == 1 ? 1 : 0;
            UAV.CStaticApp.cdapp.reverseLandPointDirection(UAV.CStaticApp.cdapp.landLine.direction);
            // Home is updated last, after the landing line has its new direction.
            UAV.CStaticApp.cdapp.updateHome();
        }
    }
}
