/*
 * Shows the result of a distance measurement, plus a bearing, in a unit chosen from a combo box.
 * SetDistance keeps the last distance in meters and displays it again in the chosen unit.
 * Switching units therefore converts from that stored value, not from the displayed text. Closing
 * through the close image or a bottom shape hides the map's measure control via
 * CStaticApp.cdapp.Map.measureControl, and the Closed handler hides it as well.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFMeasureDistanceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFMeasureDistanceWindow : Window
    {
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        /// <summary>
        /// 记录距离 (unit = meter)
        /// </summary>
        double last_distance = 0;

        public WPFMeasureDistanceWindow()
        {
            InitializeComponent();
            Owner = System.Windows.Application.Current.MainWindow;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            this.ShowInTaskbar = false;

            // The unit names come from resources, and SetDistance compares against the same
            // resource strings, so the order here only decides the combo-box index. Index 0,
            // meters, is selected first.
            this.cb_unit.Items.Add(UAV.Properties.Resources.TextMeters);
            this.cb_unit.Items.Add(UAV.Properties.Resources.TextCentimeters);
            this.cb_unit.Items.Add(UAV.Properties.Resources.TextKilometers);

            this.cb_unit.Items.Add(UAV.Properties.Resources.TextInches);
            this.cb_unit.Items.Add(UAV.Properties.Resources.TextFeet);

            cb_unit.SelectedIndex = 0;
        }

        /// <summary>
        /// Any bottom shape just closes the window; its name is not checked.
        /// </summary>
        void HandleButtonEvent(Shape shape)
        {
            this.ToClose(false);
        }

        #region 标题栏按钮效果、功能
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ToClose(false);
        }
        #endregion

        /// <summary>
        /// Hides the map's measure control and then closes with Close rather than by setting
        /// DialogResult.
        /// </summary>
        void ToClose(bool bDialogResult)
        {
            CStaticApp.cdapp.Map.measureControl.HideMeasureControl();
            this.Close();
        }



        //底部按钮事件处理
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
            HandleButtonEvent(prr);
        }
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        #region 窗口功能
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        #endregion

        /// <summary>
        /// unit defaults to the combo-box text, and last_distance keeps the value in meters. For
        /// example, 1000 m shows 1000.00 in meters, 100000.00 in centimeters, 1.00 in kilometers,
        /// 39370.08 in inches (100000 / 2.54) and 3280.84 in feet (39370.08 / 12).
        /// </summary>
        internal void SetDistance(double distance, string unit = null)
        {
            if (unit == null)
                unit = cb_unit.Text;

            last_distance = distance;

            // Stays 0 when unit matches none of the five resource names, so such a unit shows
            // 0.00.
            double r = 0;

            if (unit == UAV.Properties.Resources.TextMeters)
                r = distance;

            if (unit == UAV.Properties.Resources.TextCentimeters)
                r = distance * 100;

            if (unit == UAV.Properties.Resources.TextKilometers)
                r = distance / 1000;

            if (unit == UAV.Properties.Resources.TextInches)
                r = (distance * 100) / 2.54;

            if (unit == UAV.Properties.Resources.TextFeet)
                r = ((distance * 100) / 2.54) / 12;

            this.tb_result_distance.Text = r.ToString("0.00");
        }

        /// <summary>
        /// Hides the measure control here too, so closing the window by any route other than
        /// ToClose also hides it.
        /// </summary>
        private void Window_Closed(object sender , EventArgs e)
        {
            CStaticApp.cdapp.Map.measureControl.HideMeasureControl();
        }
        
        /// <summary>
        /// Passes the newly added item because cb_unit.Text may still hold the previous unit during
        /// this event. If AddedItems is empty or is not an object array, the exception is swallowed
        /// and the display keeps its current text.
        /// </summary>
        private void cb_unit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var added_items = e.AddedItems;
                var selected_str = (string)((object[])added_items)[0];
                this.SetDistance(last_distance, unit: selected_str);
            }
            catch (Exception)
            {

                
            }
            


        }

        /// <summary>
        /// Shows the bearing to two decimals; unlike the distance, it is neither stored nor
        /// converted.
        /// </summary>
        public void SetBearing(double bearing)
        {
            this.tb_result_angle.Text = bearing.ToString("0.00");
        }
        /// <summary>
        /// Clips the window to its new size with 5-pixel rounded corners on every resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var rect = new Rect(e.NewSize);
            var rg = new System.Windows.Media.RectangleGeometry(rect, 5, 5);
            (sender as Window).Clip = rg;
        }
    }
}
