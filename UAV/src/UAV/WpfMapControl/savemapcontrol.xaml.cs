/*
 * Lets the user drag a rectangle over the map to choose an area for saving map tiles, dimming
 * everything outside it. A left-button drag records the pixel corners. The release converts them
 * to latitude and longitude, centres the map on the area and opens a dialog whose start level is
 * the current zoom. Confirming hides the overlay and starts the save from the start level to the
 * chosen end level; cancelling clears the selection, and a right-click hides the overlay. While no
 * drag is in progress the stored coordinates are reprojected on every render, so the rectangle
 * follows the map.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using GMap.NET;
using GMap.NET.WindowsPresentation;
namespace UAV.WpfMapControl
{
    /// <summary>
    /// SaveMapControl.xaml 的交互逻辑
    /// </summary>
    public partial class SaveMapControl : UserControl
    {
        /// <summary>
        /// True between press and release; while it is set, OnRender uses the raw drag pixels
        /// instead of reprojecting the stored coordinates.
        /// </summary>
        private Boolean isMouseLeftButtonDown;
        private Point mouseDownPosition;

        /// <summary>
        /// Selection corners in control pixels, not necessarily top-left first; (-1, -1) means no
        /// selection.
        /// </summary>
        public Point BeginPosition = new Point();
        public Point EndPosition = new Point();
        public PointLatLng BeginLatLng;
        public PointLatLng EndLatLng;
        public SaveMapControl()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                if (!this.isMouseLeftButtonDown)
                {
                    // Recomputes the corners from the stored coordinates so the selection follows
                    // map movement and zoom after the drag ends.
                    if (BeginPosition.X != -1 && BeginPosition.Y != -1 && EndPosition.X != -1 && EndPosition.Y != -1)
                    {
                        GPoint Begin = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(this.BeginLatLng);
                        GPoint End = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(this.EndLatLng);
                        BeginPosition = new Point(Begin.X, Begin.Y);
                        EndPosition = new Point(End.X, End.Y);
                    }
                }

                try
                {
                    if (BeginPosition.X != -1)
                    {
                        // Sorts each axis so that begin is the top-left corner: a drag from (300,
                        // 200) to (100, 50) gives x from 100 to 300 and y from 50 to 200.
                        double begin_x = this.BeginPosition.X;
                        double end_x = this.EndPosition.X;
                        if (begin_x > end_x)
                        {
                            double t = begin_x;
                            begin_x = end_x;
                            end_x = t;
                        }
                        double begin_y = this.BeginPosition.Y;
                        double end_y = this.EndPosition.Y;
                        if (begin_y > end_y)
                        {
                            double t = begin_y;
                            begin_y = end_y;
                            end_y = t;
                        }
                        // Four half-transparent black strips (alpha 128) cover the left side at
                        // full height, then the areas above, right of and below the selection,
                        // leaving only the selected area undimmed.
                        drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(0, 0, begin_x, this.ActualHeight));
                        drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(begin_x, 0, end_x - begin_x, begin_y));
                        // The right and bottom strips are skipped when the selection touches or
                        // passes that edge, since Rect rejects a negative width or height.
                        if (this.ActualWidth - end_x > 0)
                        {
                            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(end_x, 0, this.ActualWidth - end_x, this.ActualHeight));
                        }
                        if (this.ActualHeight - end_y > 0)
                        {
                            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(begin_x, end_y, end_x - begin_x, this.ActualHeight - end_y));
                        }
                        drawingContext.DrawRectangle(null, new Pen(Brushes.Red, 3), new Rect(this.BeginPosition, this.EndPosition));
                    }
                    else
                    {
                        // With no selection the whole control is dimmed.
                        drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                    }
                }
                catch (Exception ex)
                { }
            }
        }

        #region
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseLeftButtonDown = true;
            this.mouseDownPosition = e.GetPosition(this);
            this.CaptureMouse();
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.isMouseLeftButtonDown = false;
            this.ReleaseMouseCapture();
            e.Handled = true;
            // A release at the press point counts as a click and starts nothing.
            if (mouseDownPosition != e.GetPosition(this))
            {
                this.BeginLatLng = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng((int)this.BeginPosition.X, (int)this.BeginPosition.Y);
                this.EndLatLng = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng((int)this.EndPosition.X, (int)this.EndPosition.Y);
                int startLevel = CStaticApp.cdapp.Map.Zoom;
                UAV.UAV_Ctrl.WPFSaveMapWindow winSaveMap = new UAV_Ctrl.WPFSaveMapWindow();
                winSaveMap.StartLevel = startLevel;
                winSaveMap.SaveMapControl = this;
                // Centres the map on the midpoint of the two corners (latitudes 30 and 31 give
                // 30.5), then redraws so the rectangle is reprojected to its new place on screen.
                CStaticApp.cdapp.Map.mapControlBase.Position = new PointLatLng((this.BeginLatLng.Lat + this.EndLatLng.Lat) / 2, (this.BeginLatLng.Lng + this.EndLatLng.Lng) / 2);
                this.Invalidate();
                if (winSaveMap.ShowDialog() == true)
                {
                    int endLevel = winSaveMap.EndLevel;

                    this.Visibility = System.Windows.Visibility.Hidden;
                    // The overlay is hidden before the save starts, with the corners as
                    // latitude/longitude and the zoom range running from startLevel to the
                    // dialog's EndLevel.
                    CStaticApp.cdapp.Map.StartSaveMap(this.BeginLatLng, this.EndLatLng, startLevel, endLevel);
                }
                else
                { 
                    // Cancelling clears the selection and hides the overlay.
                    this.BeginPosition = new Point(-1, -1);
                    this.EndPosition = new Point(-1, -1);
                    this.BeginLatLng = PointLatLng.Empty;
                    this.EndLatLng = PointLatLng.Empty;
                    this.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isMouseLeftButtonDown)
            {
                Point Point1 = e.GetPosition(this);
                // Nothing is updated while the cursor is still at the press point or while the
                // press point is negative.
                if (Point1 == mouseDownPosition || mouseDownPosition.X < 0 || mouseDownPosition.Y < 0)
                {
                    return;
                }
                this.BeginPosition = this.mouseDownPosition;
                this.EndPosition = Point1;
                // Clamps the moving corner into the control, so a cursor at x 850 on an 800-wide
                // control gives 800; the fixed corner is the press point.
                if (EndPosition.X > this.ActualWidth) EndPosition.X = this.ActualWidth;
                if (EndPosition.Y > this.ActualHeight) EndPosition.Y = this.ActualHeight;
                if (EndPosition.X < 0) EndPosition.X = 0;
                if (EndPosition.Y < 0) EndPosition.Y = 0;

                this.InvalidateVisual();
                e.Handled = true;
            }
        }

        #endregion


        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Becoming visible clears any earlier selection, so the whole map is shown dimmed.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                this.BeginPosition = new Point(-1, -1);
                this.EndPosition = new Point(-1, -1);
                this.BeginLatLng = PointLatLng.Empty;
                this.EndLatLng = PointLatLng.Empty;
                this.InvalidateVisual();
            }
        }
        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-click closes the selection overlay without saving.
            this.Visibility = System.Windows.Visibility.Hidden;
            e.Handled = true;
        }

        public void Invalidate()
        {
            this.InvalidateVisual();
        }
    }
}
