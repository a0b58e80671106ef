/*
 * Code-behind for a borderless dialog whose one action sends an EEPROM reset command to the flight
 * controller through the MAVLink link in CStaticApp.comPort. The close image and the bottom
 * rectangles change their image or fill color on enter, leave, press and release. Releasing on the
 * close image, or on the shape named prrClose, sets DialogResult to false, which closes the window
 * when it was opened with ShowDialog. A left-button drag anywhere moves the window, and every
 * resize clips it to a rectangle with 8-pixel rounded corners.
 */
namespace UAV.UAV_Ctrl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Markup;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;

    /// <summary>
    /// WPFEepromHeaderReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFEepromHeaderReportWindow : Window
    {
        //渐变底色
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        /// <summary>
        /// The rectangles take the actived color while pressed, the hover color on enter and after
        /// release, and the normal color on leave.
        /// </summary>
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFEepromHeaderReportWindow()
        {
            InitializeComponent();
            //初始选项
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // With the main window as Owner, the dialog stays above that window.
            this.Owner = Application.Current.MainWindow;
        }

        #region Top
        /// <summary>
        /// Top Close Button
        /// </summary>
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
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Closing runs on release rather than on press, so the pressed image shows while the
            // button is held.
            ToClose(false);
        }

        private void ToClose(bool bDialogResult)
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and hands this
            // value back to the caller.
            DialogResult = bDialogResult;
        }
        #endregion

        #region Button
        /// <summary>
        /// Bottom Button click
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // sender is cast to Shape, so these handlers only fit events raised by Shape elements;
            // any other sender throws InvalidCastException.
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
            // After release the pointer is still over the shape, so it goes back to the hover
            // color rather than the normal one.
            SetBottomColor(shape, colorBottomHover);

            HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void HandleButtonEvent(Shape shape)
        {
            //判断标识(对应每个Button的Name)
            if (shape.Name == "prrClose")
            {
                ToClose(false);
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//无标题栏是移动窗体
        {
            // DragMove needs the left button still down and throws InvalidOperationException
            // otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 对飞控的eeprom进行重置处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_reset_Click(object sender, RoutedEventArgs e)
        {
            // Without an open stream there is nothing to send to, so the click does nothing and
            // shows nothing.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }
            // A GCS link quality of zero counts as a lost signal: the user is warned and no
            // command is sent.
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {

                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost, double.NaN, System.Windows.Forms.DialogResult.None);
                return;
            }
            // Only the type field is set; every other field keeps its default value.
            MAVLink.mavlink_data32_t d32 = new MAVLink.mavlink_data32_t();
            d32.type = 11;//重置eeprom
            bool result = CStaticApp.comPort.send_data32_report(d32);
            // The success message appears only when send_data32_report returns true; a false
            // result shows nothing.
            if (result)
            {
                CustomMessageBox.Show("重置成功，请重启飞控!", double.NaN, System.Windows.Forms.DialogResult.None);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is rebuilt from the new size each time, so the 8-pixel rounded corners
            // follow the window's edges.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry g1 = new RectangleGeometry(rect, 8.0, 8.0);
            (sender as UIElement).Clip = g1;
        }
    }
}
