/*
 * Map shape for a temporary point. The constructor wraps it in a GMap.NET marker at the point's
 * position with ZIndex -1, below the other point markers. While the pointer moves over the
 * arc_draw element, the cursor switches to the resize arrow matching the direction from the
 * point's screen position to the pointer. The delete command removes the point by Id from both the
 * map's mission and CStaticApp.cdapp, and mouse handlers block map dragging while hovering and
 * capture the mouse during a left press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV;
using System.ComponentModel;
using Microsoft.Expression.Shapes;

namespace WpfMap.Marker
{
    /// <summary>
    /// TemporaryPointMarker.xaml 的交互逻辑
    /// </summary>
    public partial class TemporaryPointMarker : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private GMapMarker gMarker;
        public GMapMarker GMarker
        {
            get { return gMarker; }
            set { gMarker = value; }
        }

        public MapControl map;
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        private TemporaryPointInfo parent;
        public TemporaryPointInfo Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private bool isMouseLeftButtonDown;

        public TemporaryPointMarker(TemporaryPointInfo wp)
        {
            InitializeComponent();
            Parent = wp;
            GMarker = new GMapMarker(wp.Position);
            GMarker.Shape = this;
            GMarker.ZIndex = -1;
            map = wp.Map;
            this.DataContext = this;
        }

        private void temporaryPointMarker_MouseEnter(object sender, MouseEventArgs e)
        {
            map.mapControlBase.CanDragMap = false;
        }

        private void temporaryPointMarker_MouseLeave(object sender, MouseEventArgs e)
        {
            map.mapControlBase.CanDragMap = true;
        }

        /// <summary>
        /// Both positions are in pixels; screen Y grows downward, so the angle runs clockwise from
        /// the positive X axis.
        /// </summary>
        private void arc_draw_MouseMove(object sender, MouseEventArgs e)
        {
            GMap.NET.GPoint pop = map.mapControlBase.FromLatLngToLocal(parent.Position);
            Point wp = e.GetPosition(map);//获取鼠标指针在控件内的相对位置
            // A pointer straight above or below the point (equal X) gets the vertical arrow
            // without any angle being computed.
            if (pop.X == wp.X)
                arc_draw.Cursor = Cursors.SizeNS;
            else
            {
                // 57.29578 is about 180/π. Example: a pointer 10 px right of and 10 px below the
                // point gives Atan2(10, 10) = 45 degrees, which falls in the 22.5–67.5 band and
                // picks SizeNWSE.
                double t = 57.29578 * Math.Atan2((wp.Y - pop.Y), (wp.X - pop.X));
                if (t < 0)//把计算结果（弧度转角度）放在0-360角度之内。
                {
                    t = t + 360;
                }
                // The circle is split into 45-degree bands centred on 0, 45, 90 and so on up to
                // 315. Opposite bands share one cursor, and the bands left over (112.5–157.5 and
                // 292.5–337.5) fall through to SizeNESW.
                if ((t >= 0 && t <= 22.5) || (t > 337.5 && t <= 360) || (t > 157.5 && t <= 202.5))
                {
                    arc_draw.Cursor = Cursors.SizeWE;
                }
                else if ((t > 67.5 && t <= 112.5) || (t > 247.5 && t <= 292.5))
                {
                    arc_draw.Cursor = Cursors.SizeNS;
                }
                else if ((t > 22.5 && t <= 67.5) || (t > 202.5 && t <= 247.5))
                {
                    arc_draw.Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    arc_draw.Cursor = Cursors.SizeNESW;
                }
            }
        }

        private void deleteWayPoint(object sender, RoutedEventArgs e)
        {
            // The point is removed from the map mission first and then from the application data,
            // using the same Id.
            map.Mission.removeWayPoint(parent.Id);

            CStaticApp.cdapp.DelPoint(parent.Id);
        }

        private void temporaryPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
        }

        private void temporaryPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }
    }
}
