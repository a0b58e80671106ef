/*
 * Dialog, owned by the main window, that shows and edits the rent-mode parameters read and written
 * through CStaticApp.comPort. On load it reads RENT_EN, FLY_DISTANCE and FINAL_MILE and prints a
 * status summary. Rectangles act as buttons: they recolour on hover and press, and on mouse-up
 * they dispatch by element name. The confirm button writes RENT_EN and, when enabled, FINAL_MILE,
 * then re-reads the status. The close image ends the dialog with DialogResult false and the cancel
 * button with true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFRentSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFRentSettingWindow : Window
    {

        private bool threadrun = false;
        private Thread thread;

        /// <summary>
        /// Fills for the rectangle buttons in their normal, pressed and hover states.
        /// </summary>
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);

        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFRentSettingWindow()
        {
            InitializeComponent();
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Owning the main window keeps the dialog above it, and hiding it from the taskbar
            // leaves one taskbar entry for the application.
            this.Owner = App.Current.MainWindow;
            this.ShowInTaskbar = false;
        }

        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ToClose(false);
        }

        /// <summary>
        /// Setting DialogResult closes the window; WPF throws InvalidOperationException here unless
        /// the window was opened with ShowDialog.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        /// <summary>
        /// The pointer is still over the shape on release, so it returns to the hover colour rather
        /// than the normal one.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            this.HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from the parameter reads replaces the status with a failure
                // message instead of escaping the Loaded handler.
                getCurrentMessage();
            }
            catch(Exception ex)
            {
                lb_msg.Content = "当前状态：\n    （获取信息失败）\n";
            }
        
            return;
        }

        private void getCurrentMessage()
        {
            float en_rent = CStaticApp.comPort.GetParam("RENT_EN");
            // Only an exact 1.0 counts as enabled; every other value shows the disabled text.
            if (en_rent == 1.0f)
            {
                float fly_distance = CStaticApp.comPort.GetParam("FLY_DISTANCE");
                float final_mile = CStaticApp.comPort.GetParam("FINAL_MILE");
                // Values are divided by 1000 and shown as km. For example, FLY_DISTANCE 12500 and
                // FINAL_MILE 50000 show 12.50, 50.00 and available 37.50.
                lb_msg.Content = String.Format("当前状态：\n    租赁模式：启用\n    当前里程：{0} km\n    最终里程：{1} km\n    可用里程：{2} km", (fly_distance / 1000f).ToString("0.00"), (final_mile / 1000f).ToString("0.00"), ((final_mile - fly_distance) / 1000f).ToString("0.00"));
                cb_en_rent.IsChecked = true;
                // Prefilling the box with the remaining distance means confirming unchanged
                // rebuilds the same FINAL_MILE from the current FLY_DISTANCE.
                tb_avail_mile.Text = ((final_mile - fly_distance) / 1000f).ToString("0.00");
            }
            else
            {
                lb_msg.Content = "当前状态：\n    租赁模式：禁用\n    可用里程：-";
            }

        }

        private void HandleButtonEvent(Shape shape)
        {
            if(shape.Name == "prrYes")
            {
                // Counting i from 3 to 0 allows four attempts. Success breaks out early, and only
                // the last failure shows the error text. Any exception triggers a retry, including
                // a parse failure of the typed value, and each attempt rewrites RENT_EN before
                // FINAL_MILE.
                for (int i = 3; i >= 0; i--)
                {
                    try
                    {
                        // IsChecked is a nullable bool, so only true enables rent mode; false and
                        // null both write 0.
                        CStaticApp.comPort.setParam("RENT_EN", (float)(cb_en_rent.IsChecked == true ? 1 : 0), false, true);
                        if (cb_en_rent.IsChecked == true)
                        {
                            float fly_distance = CStaticApp.comPort.GetParam("FLY_DISTANCE");
                            // FINAL_MILE is the odometer reading at which the rent ends: the current
                            // FLY_DISTANCE plus the available kilometres entered.
                            CStaticApp.comPort.setParam("FINAL_MILE", fly_distance + float.Parse(tb_avail_mile.Text) * 1000f, false, true);
                        }
                        // Re-reading the status confirms the written values; an exception here
                        // also counts as a failed attempt.
                        getCurrentMessage();
                        tb_error.Visibility = Visibility.Hidden;
                        tb_success.Visibility = Visibility.Visible;
                        break;
                    }catch(Exception ex)
                    {
                        if(i == 0)
                        {
                            tb_error.Visibility = Visibility.Visible;
                            tb_success.Visibility = Visibility.Hidden;
                        } 
                    }
                }
            }
            else if(shape.Name == "prrCancel")
            {
                // Cancel closes with true, while the close image closes with false.
                this.ToClose(true);
            }            
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be dragged by its body and may only be called while the
            // left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            
        }

        private void cb_en_rent_CheckedChanged(object sender, RoutedEventArgs e)
        {
            
        }

    }
}
