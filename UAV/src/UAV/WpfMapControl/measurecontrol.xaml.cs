/*
 * Lets the user draw a yellow measuring line over the map and reports its ground length and
 * bearing to a measuring window. Pixel positions are taken relative to the shared map control.
 * Each mouse move while measuring converts both ends to latitude and longitude, computes the
 * distance in metres and the bearing, and passes them to the window given in ShowMeasureControl,
 * which must be supplied before the first drag. On zoom the stored coordinates are projected back
 * to pixels, so the line stays on the same ground points.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV.Utilities;

namespace UAV.WpfMapControl
{
    /// <summary>
    /// MeasureControl.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureControl : UserControl
    {
        public MeasureControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Line ends in map pixels; (-1, -1), set when the control becomes visible, marks that no
        /// line exists yet.
        /// </summary>
        public Point BeginPosition = new Point();
        public Point EndPosition = new Point();
        /// <summary>
        /// True while a line is being stretched: set by the first press and cleared by a release
        /// away from the start point.
        /// </summary>
        private bool firstClick = false;
        private PointLatLng BeginLatLng;
        private PointLatLng EndLatLng;

        UAV.UAV_Ctrl.WPFMeasureDistanceWindow _WPFMeasureDistanceWindow;
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawLine(new Pen(Brushes.Yellow, 2), BeginPosition, EndPosition);
        }

        #region

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!firstClick)
            {
                // The first press fixes both ends at the cursor, so the line starts with zero
                // length.
                BeginPosition = EndPosition = e.GetPosition(CStaticApp.cdapp.Map);
                firstClick = true;
            }
            this.CaptureMouse();
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release exactly at the start point (a click without a drag) keeps firstClick true,
            // so later moves still stretch the line from that point without the button held.
            if (e.GetPosition(CStaticApp.cdapp.Map) != BeginPosition)
            {
                firstClick = false;
            }

            this.ReleaseMouseCapture();

        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (firstClick)
            {
                EndPosition = e.GetPosition(CStaticApp.cdapp.Map);
                this.showPos();
                this.InvalidateVisual();
            }
        }
        #endregion
        public void ShowMeasureControl(UAV.UAV_Ctrl.WPFMeasureDistanceWindow wmdw)
        {
            this._WPFMeasureDistanceWindow = wmdw;
            Visibility = System.Windows.Visibility.Visible;
        }



        public void HideMeasureControl()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void showPos()
        {
            // Pixel coordinates are truncated to whole numbers before conversion, so 120.7 becomes
            // 120.
            BeginLatLng = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng((int)this.BeginPosition.X, (int)this.BeginPosition.Y);
            EndLatLng = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng((int)this.EndPosition.X, (int)this.EndPosition.Y);
            double distance1 = PointLatLngAlt.GetDistance(BeginLatLng, EndLatLng);          //单位米
            double Bearing = PointLatLngAlt.GetBearing(BeginLatLng, EndLatLng);             //方位角度
            this.ShowResult(distance1, Bearing);
        }
        private void ShowResult(double dist, double bearing)
        {
            // Results are sent only while the window is loaded.
            if (this._WPFMeasureDistanceWindow.IsLoaded)
            {
                this._WPFMeasureDistanceWindow.SetDistance(dist, null);
                this._WPFMeasureDistanceWindow.SetBearing(bearing);
            }
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                this.BeginPosition = new Point(-1, -1);
                this.EndPosition = new Point(-1, -1);
                this.firstClick = false;
                this.InvalidateVisual();
            }
        }

        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the release handled keeps it from reaching elements beneath.
            e.Handled = true;
        }

        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event changes the zoom by exactly one level, whatever the size of Delta;
            // a Delta of 0 leaves the zoom unchanged.
            if (e.Delta > 0)
            {
                CStaticApp.cdapp.Map.Zoom += 1;
            }
            else if (e.Delta < 0)
            {
                CStaticApp.cdapp.Map.Zoom -= 1;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.Map.mapControlBase.OnMapZoomChanged += new MapZoomChanged(Invalidate_OnMapZoomChanged);
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Re-projects the stored ends at the new zoom so the drawn line keeps marking the same
        /// ground points.
        /// </summary>
        private void Invalidate_OnMapZoomChanged()
        {
            GPoint Begin = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(this.BeginLatLng);
            GPoint End = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(this.EndLatLng);
            BeginPosition = new Point(Begin.X, Begin.Y);
            EndPosition = new Point(End.X, End.Y);
            this.InvalidateVisual();
        }
    }
}
