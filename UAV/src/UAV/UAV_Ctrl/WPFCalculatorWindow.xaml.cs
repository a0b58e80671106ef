/*
 * A small trigonometry helper window that turns two triangle side lengths into an angle in
 * degrees. A radio choice between arctan mode and arcsin/arccos mode drives set_control, which
 * swaps the inputs, rows and buttons that are shown. The init flag keeps set_control idle until
 * the constructor has finished. Each calculate button reads the numeric inputs, calls the matching
 * Math inverse function and converts radians to degrees; if anything throws, it writes an error
 * message to tb_status instead. The close image and the rounded-rectangle button change their
 * image or fill on hover, press and release, and both of them finish in ToClose, which only hides
 * the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for WPFCalculatorWindow.xaml
    /// </summary>
    public partial class WPFCalculatorWindow : Window
    {
        /// <summary>
        /// Stays false while InitializeComponent runs, because Checked handlers wired in XAML can
        /// fire while the tree is still being built, before later named elements exist; set_control
        /// checks this flag.
        /// </summary>
        private bool init = false;
        public WPFCalculatorWindow()
        {
            InitializeComponent();
            // Owning the main window keeps this one above it and minimizes it along with it; with
            // ShowInTaskbar false it behaves as a tool window.
            this.Owner  = Application.Current.MainWindow;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ShowInTaskbar = false;
            // Only from here on may set_control touch the controls; Window_Loaded then applies the
            // first layout.
            init = true;
        }

        /// <summary>
        /// Fill colors for the rounded-rectangle button in its idle, pressed and hovered states.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);

        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);

        // 按钮事件（Yes）
        private void HandleButtonEvent(Shape shape)
        {
            ToClose(true);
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
            // Resets the image before hiding, so the normal close icon shows when the window is
            // shown again.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        // 关闭页面事件
        private void ToClose(bool bDialogResult)
        {
            // Hiding instead of closing keeps this instance usable, since a WPF window cannot be
            // shown again after Close.
            this.Hide();
        }

        // Yes按钮事件
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // The pointer is still over the shape on release, so the fill goes back to the hover
            // color rather than the idle one before the click is handled.
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }

        // 设置按钮颜色
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        // 整体窗口移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        // 计算
        private void btn_arctan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opposite over adjacent: inputs of 1 and 1 give Atan(1) ≈ 0.7854 rad, and times
                // 180/π that is 45°. A zero adjacent side gives an infinite ratio rather than an
                // exception, so the result is 90°.
                double radian = Math.Atan(tb_opposite.Value / tb_limb.Value);
                tb_result.Value = radian * 180 / Math.PI;
                tb_status.Text = "";
            }
            catch(Exception)
            {
                tb_status.Text = "错误,请检查输入";
            }
        }
        // 计算
        private void btn_arcsin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double opposite = 0;
                // In this mode the checked radio decides which of the two side inputs is divided
                // by the hypotenuse.
                if (rb_opposite.IsChecked == true)
                    opposite = tb_opposite.Value;
                else
                    opposite = tb_limb.Value;
                // Example: a side of 3 over a hypotenuse of 6 gives Asin(0.5) ≈ 0.5236 rad, which
                // converts to 30°.
                double radian = Math.Asin(opposite / tb_hypotenuse.Value);
                tb_result.Value = radian * 180 / Math.PI;
                tb_status.Text = "";
            }
            catch (Exception)
            {
                tb_status.Text = "错误,请检查输入";
            }
        }
        // 计算
        private void btn_arccos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double opposite = 0;
                if (rb_opposite.IsChecked == true)
                    opposite = tb_opposite.Value;
                else
                    opposite = tb_limb.Value;
                // Uses the same side choice as arcsin; a side of 3 over a hypotenuse of 6 gives
                // Acos(0.5) ≈ 1.0472 rad, or 60°.
                double radian = Math.Acos(opposite / tb_hypotenuse.Value);
                tb_result.Value = radian * 180 / Math.PI;
                tb_status.Text = "";
            }
            catch (Exception)
            {
                tb_status.Text = "错误,请检查输入";
            }
        }
        // 设置界面元素
        private void set_control()
        {
            if (!init)
                return;
            // Arcsin/arccos mode shows the 35-pixel hypotenuse row, the two inverse buttons and
            // the side-choice radios, and hides the arctan button and the two side text elements;
            // arctan mode reverses each of these.
            this.row_hypotenuse.Height = new GridLength(rb_arccossin.IsChecked == true ? 35 : 0, GridUnitType.Pixel);
            this.btn_arctan.Visibility = rb_arccossin.IsChecked == true ? Visibility.Collapsed : Visibility.Visible;
            this.btn_arcsin.Visibility = rb_arccossin.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            this.btn_arccos.Visibility = rb_arccossin.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

            this.rb_limb.Visibility = rb_arccossin.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            this.rb_opposite.Visibility = rb_arccossin.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            this.textbox_opposite.Visibility = rb_arccossin.IsChecked == true ? Visibility.Collapsed : Visibility.Visible;
            this.textbox_limb.Visibility = rb_arccossin.IsChecked == true ? Visibility.Collapsed : Visibility.Visible;
        }
        // 加载事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // First real layout pass; any radio handlers that ran during construction were ignored
            // by the init check.
            set_control();
        }
        // 动态圆角
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Window window = (Window)sender;
            Size newSize = e.NewSize;
            Rect rc = new Rect(newSize);
            // Rebuilt on every resize so the 8-pixel rounded clip always matches the window's
            // current width and height.
            RectangleGeometry geo = new RectangleGeometry(rc, 8, 8);
            window.Clip = geo;
        }

        // 变化值
        private void rb_arctan_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions from the layout update are discarded here, so toggling the radio
                // never surfaces an error.
                set_control();
            }
            catch (Exception)
            {
            }
        }
        // 变化值
        private void rb_arccossin_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                set_control();
            }
            catch (Exception)
            {
            }
        }
    }
}
