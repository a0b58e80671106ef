/*
 * Builds two height profiles over the distance flown when the window is created, and redraws them
 * each time the canvas is resized. The constructor walks the waypoints once. It adds up leg
 * distances, samples ground heights along each leg into ground, and records one route point and
 * one tag per waypoint. Draw scales both lists into the canvas over a shared vertical range, then
 * labels the waypoints and the two height extremes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using UAV.Utilities;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 高程剖面: route heights at the waypoints against the SRTM ground heights sampled along the
    /// route, both over the distance flown. Waypoint ids come from the points' Tag.
    /// </summary>
    public partial class WPFElevationProfileWindow : Window
    {
        /// <summary>
        /// Ground samples taken on each leg.
        /// </summary>
        const int SamplesPerLeg = 50;

        /// <summary>
        /// X is the distance along the route in metres, Y the height in metres.
        /// </summary>
        readonly List<Point> route = new List<Point>();
        /// <summary>
        /// Samples on tiles that are not valid are skipped, so this list can be shorter than the
        /// number taken and its indices do not line up with route.
        /// </summary>
        readonly List<Point> ground = new List<Point>();
        /// <summary>
        /// Parallel to route, one entry per waypoint, so both lists share indices.
        /// </summary>
        readonly List<string> tags = new List<string>();

        /// <summary>
        /// absolute: Alt is the height above sea level; relativeToGround: Alt is above home;
        /// clampedToGround: the route follows the ground.
        /// </summary>
        public WPFElevationProfileWindow(List<PointLatLngAlt> points, double homeAlt, altitudeMode mode)
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            double dist = 0;
            for (int i = 0; i < points.Count; i++)
            {
                PointLatLngAlt p = points[i];
                if (i == 0)
                {
                    // The first waypoint gets one sample at distance 0. Each later leg starts
                    // sampling at s = 1, because its start point was already sampled as the end of
                    // the previous leg.
                    AddGround(0, p.Lat, p.Lng);
                }
                else
                {
                    PointLatLngAlt a = points[i - 1];
                    double leg = a.GetDistance(p);
                    for (int s = 1; s <= SamplesPerLeg; s++)
                    {
                        // f runs 0.02, 0.04, … 1.0. A 500 m leg therefore adds samples 10 m apart,
                        // ending at its waypoint. Positions are interpolated linearly in latitude
                        // and longitude.
                        double f = s / (double)SamplesPerLeg;
                        AddGround(dist + leg * f, a.Lat + (p.Lat - a.Lat) * f, a.Lng + (p.Lng - a.Lng) * f);
                    }
                    // dist is advanced only after sampling, so the sample offsets inside the loop
                    // are measured from the start of the leg.
                    dist += leg;
                }
                double alt = p.Alt;
                // Example: relativeToGround with Alt 50 and homeAlt 120 plots 170.
                if (mode == altitudeMode.relativeToGround)
                {
                    alt += homeAlt;
                }
                else if (mode == altitudeMode.clampedToGround)
                {
                    // clampedToGround takes the SRTM height at the waypoint as the route height.
                    srtm.getAltitude(out alt, p.Lat, p.Lng);
                }
                route.Add(new Point(dist, alt));
                tags.Add(p.Tag);
            }
            // The total route length is shown in whole metres.
            tb_distance.Text = string.Format("{0}: {1:0} m", Properties.Resources.TextElevationSkywayDistance, dist);
        }

        /// <summary>
        /// Places without height data leave a gap in the ground line.
        /// </summary>
        void AddGround(double dist, double lat, double lng)
        {
            double alt;
            // Only valid tiles add a point.
            if (srtm.getAltitude(out alt, lat, lng) == srtm.tiletype.valid)
            {
                ground.Add(new Point(dist, alt));
            }
        }

        void Draw()
        {
            canvas.Children.Clear();
            // Clearing first means each resize replaces the previous drawing. Nothing is drawn
            // before layout gives the canvas a size, or when there are no waypoints.
            if (route.Count == 0 || canvas.ActualWidth <= 0 || canvas.ActualHeight <= 0)
                return;
            // Both lists share one height range, so the route and ground lines can be compared
            // directly.
            double minY = double.MaxValue, maxY = double.MinValue;
            foreach (Point p in route)
            {
                minY = Math.Min(minY, p.Y);
                maxY = Math.Max(maxY, p.Y);
            }
            foreach (Point p in ground)
            {
                minY = Math.Min(minY, p.Y);
                maxY = Math.Max(maxY, p.Y);
            }
            // A range under 10 m is widened to 10 m so that a flat profile does not divide by
            // zero. Example: if every height is 100, the range becomes 100 to 110.
            if (maxY - minY < 10)
            {
                maxY = minY + 10;
            }
            // The route length is the X of the last waypoint, floored at 1 so that one waypoint or
            // a zero-length route does not divide by zero.
            double maxX = Math.Max(route[route.Count - 1].X, 1);
            double w = canvas.ActualWidth, h = canvas.ActualHeight;
            // Maps metres to pixels and flips Y, because canvas Y grows downward. Example: width
            // 400 and maxX 2000 put X 500 at 100 px; height 200 with a range of 100–110 puts Y 105
            // at 100 px.
            Func<Point, Point> toCanvas = p => new Point(p.X / maxX * w, h - (p.Y - minY) / (maxY - minY) * h);

            // The ground line is added first, so the route line is drawn over it.
            var groundLine = new Polyline { Stroke = new SolidColorBrush(Color.FromRgb(143, 188, 143)), StrokeThickness = 2 };
            foreach (Point p in ground)
                groundLine.Points.Add(toCanvas(p));
            canvas.Children.Add(groundLine);

            var routeLine = new Polyline { Stroke = new SolidColorBrush(Color.FromRgb(255, 215, 0)), StrokeThickness = 2 };
            for (int i = 0; i < route.Count; i++)
            {
                Point c = toCanvas(route[i]);
                routeLine.Points.Add(c);
                // Each waypoint id sits just above and left of its vertex.
                AddText(tags[i], c.X - 4, c.Y - 18);
            }
            canvas.Children.Add(routeLine);

            // The extreme heights are placed at x = −46, to the left of the plotting area.
            AddText(maxY.ToString("0 m"), -46, -8);
            AddText(minY.ToString("0 m"), -46, h - 8);
        }

        void AddText(string text, double x, double y)
        {
            var tb = new TextBlock { Text = text, Foreground = Brushes.White, FontSize = 11 };
            Canvas.SetLeft(tb, x);
            Canvas.SetTop(tb, y);
            canvas.Children.Add(tb);
        }

        private void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Draw();
        }

        #region 标题栏

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The close image switches to its pressed state on button-down, and the window closes
            // on release.
            Close();
        }

        #endregion
    }
}
