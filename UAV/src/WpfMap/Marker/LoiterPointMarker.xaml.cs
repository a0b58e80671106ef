/*
 * Draws a loiter point marker for a LoiterPointInfo on the map. It sits at ZIndex -1, so it is
 * drawn beneath markers with a higher ZIndex. Entering and leaving the marker switches map
 * dragging off and on, and a left press and release capture and free the mouse. Moving over the
 * arc sets a resize cursor that matches the pointer's direction from the loiter centre. Deleting
 * removes the point by Id from the map's mission and then from the app.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using Microsoft.Expression.Shapes;

namespace WpfMap.Marker
{
    public partial class LoiterPointMarker : UserControl, INotifyPropertyChanged
    {
        private GMapMarker gMarker;
        public MapControl map;
        private LoiterPointInfo parent;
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

        public LoiterPointInfo Parent
        {
            get
            {
                return parent;
            }
            set { parent = value; }
        }

        public LoiterPointMarker(LoiterPointInfo wp)
        {
            InitializeComponent();

            this.Parent = wp;

            this.GMarker = new GMapMarker(wp.Position);
            this.GMarker.Shape = this;
            this.GMarker.ZIndex = -1;
            // The map is taken from the LoiterPointInfo; the cursor and delete handlers depend on
            // it.
            this.map = wp.Map;
            this.DataContext = this;
        }

        /// <summary>
        /// 鼠标在航点上时取消地图拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wayPointMarker_MouseEnter(object sender, MouseEventArgs e)
        {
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
            // This is the loiter centre in local map pixels. The mouse position is taken relative
            // to the same map, so the two can be subtracted.
            GPoint gp = this.map.mapControlBase.FromLatLngToLocal(this.parent.Position);
            Point p = e.GetPosition((IInputElement)map);
            // When the pointer is straight above or below the centre, the vertical cursor is
            // chosen without computing an angle.
            if (gp.X == p.X)
                this.arc_draw.Cursor = Cursors.SizeNS;
            else
            {
                // Screen Y grows downward, so 90° means below the centre. Negative angles are
                // shifted into the 0–360 range.
                Double degrees = (Math.Atan2(p.Y - gp.Y, p.X - gp.X) * 180 / Math.PI);
                if (degrees < 0)
                    degrees = degrees + 360;
                // The circle is split into 45° sectors. Within 22.5° of horizontal gives SizeWE,
                // and within 22.5° of vertical gives SizeNS. The down-right and up-left diagonals
                // give SizeNWSE, and everything else gives SizeNESW. For example, 10 px right and
                // 10 px below gives atan2(10,10) = 45°, so the cursor is SizeNWSE.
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
            // The map's mission is updated first, then the app, both using the same Id.
            this.map.Mission.removeWayPoint(this.parent.Id);
            UAV.CStaticApp.cdapp.DelPoint(this.parent.Id);
        }

        private void sartPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps mouse events routed here until the button-up handler releases them.
            this.CaptureMouse();
        }

        private void sartPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }
    }
}
