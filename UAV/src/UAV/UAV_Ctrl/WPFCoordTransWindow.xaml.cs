/*
 * Lets the user convert a latitude and longitude between separate degree, minute and second fields
 * and single decimal values, in both directions, through the ConvertDegreesToDigital and
 * ConvertDigitalToDegrees routines of GeometricAlgorithm. The close image and the rectangle
 * buttons each change their look on hover, press and release. On release, both end in ToClose,
 * which hides the window. The window is moved by dragging anywhere with the left button, and on
 * every resize it is clipped to a rounded rectangle.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

using UAV.GeometricAlgorithm;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFCoordTransWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFCoordTransWindow : Window
    {
        /// <summary>
        /// 常规状态下面板颜色
        /// </summary>
        System.Windows.Media.Color colorBottomNormal =System.Windows.Media.Color.FromRgb(23,49,78);
        /// <summary>
        /// 鼠标激活状态下面板颜色
        /// </summary>
        System.Windows.Media.Color colorBottomActived =System.Windows.Media.Color.FromRgb(15,34,55);
        ///<summary>
        /// 鼠标悬停状态下面板颜色
        ///</summary>
        System.Windows.Media.Color colorBottomHover =System.Windows.Media.Color.FromRgb(49,88,132);
        System.Windows.Media.Color colorFontNormal =System.Windows.Media.Color.FromRgb(255,255,255);
        System.Windows.Media.Color colorFontActived =System.Windows.Media.Color.FromRgb(171,171,171);

        public WPFCoordTransWindow()
        {
            InitializeComponent();
             // Owning the main window keeps this window above it and minimizes it along with it.
             this.Owner = Application.Current.MainWindow;


            // Starts in the normal image; the hover, press and release handlers below switch among
            // three images.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor",".png");

            ShowInTaskbar = false;
        }

        /// <summary>
        /// 根据窗口上不同控件的相应处理
        /// </summary>
        /// <param name="shape"></param>
        private void HandleButtonEvent(Shape shape)
        {
            // The shape is ignored, so every rectangle button does the same thing: hide the
            // window.
            ToClose(true);
        }

        #region ImgClose事件处理
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover",".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor",".png");

        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived",".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor",".png");

            // The argument has no effect here; ToClose ignores it.
            ToClose(false);
        }

        #endregion 


        /// <summary>
        /// 隐藏窗口，参数不使用。
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            // Hiding instead of closing keeps this instance and its field values, so it can be
            // shown again; WPF does not allow Show on a window after Close.
            this.Hide();
        }

        #region 按钮事件处理
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape sp = (Shape)sender;
            // On release the pointer is still over the shape, so it goes back to the hover color
            // rather than the normal one.
            SetBottomColor(sp, colorBottomHover);
            HandleButtonEvent(sp);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btn_todegree_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                    // Builds a degree-minute-second string from the three fields; for example 30,
                    // 15 and 36 give "30°15′36″".
                    string sLat = tb_lat_du.Value.ToString() + @"°" + tb_lat_fen.Value.ToString() + @"′" + tb_lat_miao.Value.ToString() + @"″";
                    tb_lat.Value = GeometricAlgorithm.GeometricAlgorithm.ConvertDegreesToDigital(sLat);

                    string sLng = tb_lng_du.Value.ToString() + @"°" + tb_lng_fen.Value.ToString() + @"′" + tb_lng_miao.Value.ToString() + @"″";
                    // Latitude is already written before longitude is converted, so an exception
                    // here leaves latitude updated and longitude unchanged.
                    tb_lng.Value = GeometricAlgorithm.GeometricAlgorithm.ConvertDegreesToDigital(sLng);
            }
            catch (Exception)
            {
                // Any conversion error is swallowed, and the fields keep whatever they held at
                // that point.
                return;
            }
        }

        private void btn_todufenmiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                    // Turns the decimal value into a marked string and then splits it at the °, ′
                    // and ″ signs.
                    string sLat = GeometricAlgorithm.GeometricAlgorithm.ConvertDigitalToDegrees(tb_lat.Value.ToString());

                    int nPos = sLat.IndexOf('°');
                    // If a sign is missing the method returns at once, and every field after this
                    // point keeps its old value.
                    if (nPos < 0)
                        return;
                    tb_lat_du.Value = Double.Parse(sLat.Substring(0, nPos));
                    int nPos1 = sLat.IndexOf('′');
                    if (nPos1 < 0)
                        return;
                    // Takes the text between the two signs; for "30°15′36″", nPos is 2 and nPos1
                    // is 5, so Substring(3, 2) gives "15".
                    tb_lat_fen.Value = Double.Parse(sLat.Substring(nPos + 1, nPos1 - nPos - 1));
                    int nPos2 = sLat.IndexOf('″');
                    if (nPos2 < 0)
                        return;
                    tb_lat_miao.Value = Double.Parse(sLat.Substring(nPos1 + 1, nPos2 - nPos1 - 1));

                    // Longitude is parsed in the same way as latitude, so a failure here leaves
                    // the latitude fields already filled in.
                    string sLng = GeometricAlgorithm.GeometricAlgorithm.ConvertDigitalToDegrees(tb_lng.Value.ToString());
                    int nPos3 = sLng.IndexOf('°');
                    if (nPos3 < 0)
                        return;
                    tb_lng_du.Value = Double.Parse(sLng.Substring(0, nPos3));
                    int nPos4 = sLng.IndexOf('′');
                    if (nPos4 < 0)
                        return;
                    tb_lng_fen.Value = Double.Parse(sLng.Substring(nPos3 + 1, nPos4 - nPos3 - 1));
                    int nPos5 = sLng.IndexOf('″');
                    if (nPos5 < 0)
                        return;
                    tb_lng_miao.Value = Double.Parse(sLng.Substring(nPos4 + 1, nPos5 - nPos4 - 1));   
            }
            catch (Exception)
            {
                // A parse error also leaves a partial update behind and shows no message.
                return;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A radius of 8 rounds the corners, and the clip is rebuilt at each new size so the
            // rounding follows the edge.
            System.Windows.Rect newRect = new System.Windows.Rect(e.NewSize);
            RectangleGeometry myRectangleGeometry = new RectangleGeometry(newRect, 8, 8);
            ((System.Windows.Window)sender).Clip = myRectangleGeometry;
        }
    }
}
