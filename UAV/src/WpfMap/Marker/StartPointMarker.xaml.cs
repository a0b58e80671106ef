/*
 * Draws the mission start point marker for a StartPointInfo at ZIndex 2 and handles edits to it.
 * Map dragging is switched off while the pointer is over the marker, and a left press and release
 * capture and free the mouse. The wheel zooms the map, and the arc cursor follows the pointer's
 * direction from the start point. Reversing the direction records an undo step and is rolled back
 * if the app rejects it. SetTriangleColor switches the triangle between yellow and red.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Microsoft.Expression.Shapes;


namespace WpfMap.Marker
{
    public partial class StartPointMarker : UserControl, INotifyPropertyChanged
    {
        private GMapMarker gMarker;
        public MapControl map;
        private StartPointInfo parent;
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

        public StartPointInfo Parent
        {
            get
            {
                return parent;
            }
            set { parent = value; }
        }
        private Boolean isMouseLeftButtonDown;

        public StartPointMarker(StartPointInfo wp)
        {
            InitializeComponent();

            this.Parent = wp;

            this.GMarker = new GMapMarker(wp.Position);
            this.GMarker.Shape = this;
            this.GMarker.ZIndex = 2;
            this.map = wp.Map;
            // The control binds to itself, so its own properties serve as the XAML data source.
            this.DataContext = this;
        }

        /// <summary>
        /// 鼠标在航点上时取消地图拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wayPointMarker_MouseEnter(object sender, MouseEventArgs e)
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
        private void wayPointMarker_MouseLeave(object sender, MouseEventArgs e)
        {
            this.map.mapControlBase.CanDragMap = true;
        }

        private void arc_draw_MouseMove(object sender, MouseEventArgs e)
        {
            // This is the start point in local map pixels. The mouse position is taken relative to
            // the same map so the two can be compared.
            GPoint gp = this.map.mapControlBase.FromLatLngToLocal(this.parent.Position);
            Point p = e.GetPosition((IInputElement)map);
            if (gp.X == p.X)
                this.arc_draw.Cursor = Cursors.SizeNS;
            else
            {
                // Uses the same 45° sectors as the loiter marker: 90° is below the point because
                // screen Y grows downward. For example, pointer 10 px left and level gives 180°,
                // so the cursor is SizeWE.
                Double degrees = (Math.Atan2(p.Y - gp.Y, p.X - gp.X) * 180 / Math.PI);
                if (degrees < 0)
                    degrees = degrees + 360;
                if (degrees >= 0 && degrees <= 22.5 || degrees > 337.5 && degrees <= 360 || degrees > 157.5 && degrees <= 202.5)
                    this.arc_draw.Cursor = Cursors.SizeWE;
                else if (degrees > 67.5 && degrees <= 112.5 || degrees > 247.5 && degrees <= 292.5)
                    this.arc_draw.Cursor = Cursors.SizeNS;
                else if (degrees > 22.5 && degrees <= 67.5 || degrees > 202.5 && degrees <= 247.5)
                    this.arc_draw.Cursor = Cursors.SizeNWSE;
                else
                    this.arc_draw.Cursor = Cursors.SizeNESW;
            }
        }

        private void deleteWayPoint(object sender, RoutedEventArgs e)
        {
            // The point is removed from the map's mission first, then from the app, both by the
            // same Id.
            this.map.Mission.removeWayPoint(this.parent.Id);
            UAV.CStaticApp.cdapp.DelPoint(this.parent.Id);
        }

        private void sartPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
        }

        private void sartPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }

        private void reverseDirection(object sender, RoutedEventArgs e)
        {
            // Negating swaps 1 and -1, and the path is redrawn straight away with the new
            // direction.
            this.parent.Direction = -this.parent.Direction;
            this.parent.reDrawPath();
            // A snapshot of the start line is built before the direction changes; the one built
            // after the change becomes the redo side of the history entry.
            UAV.valrelio.StartLine oldOneI = new UAV.valrelio.StartLine(UAV.CStaticApp.cdapp.startLine);//增加起始点设置的撤销2018-11-09
            // Only a Direction of 1 maps to 1; -1 or any other value is stored as 0.
            UAV.CStaticApp.cdapp.startLine.direction = this.parent.Direction == 1 ? 1 : 0;
            UAV.valrelio.StartLine newOneI = new UAV.valrelio.StartLine(UAV.CStaticApp.cdapp.startLine);

            UAV.CStaticApp.cdapp.reverseStartPointDirection(UAV.CStaticApp.cdapp.startLine.direction);
            // The history entry is added before updateStart, so the Undo call below has this
            // change to revert.
            UAV.CStaticApp.cdapp.History.addHistoryItem(UAV.OperationHistory.OperationObject.StartPoint, UAV.OperationHistory.OperationType.CHANGE, oldOneI, newOneI);
            // If updateStart returns false, the change is undone through history. Undo is passed
            // false.
            if (!UAV.CStaticApp.cdapp.updateStart())
            {
                UAV.CStaticApp.cdapp.Undo(false);  //撤销：使起飞点方向与控头方向一致。
            }
        }

        private void sartPointMarker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event changes zoom by one level; a delta of zero leaves the zoom
            // unchanged.
            if (e.Delta > 0)
            {
                this.Map.Zoom++;
            }
            else if (e.Delta < 0)
            {
                this.Map.Zoom--;
            }
        }

        public void SetTriangleColor(bool warning)
        {
            // A value of false gives yellow (255, 246, 0) and true gives red. A new brush is
            // created on every call.
            if (warning == false)
            {
                this.triangle.Fill = new SolidColorBrush(Color.FromRgb(255, 246, 0));
            }
            else
            {
                this.triangle.Fill = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }
        }
    }
}
