/*
 * Dialog that shows and edits the simulator's wind and tracking-velocity parameters on the vehicle
 * reached through CStaticApp.comPort. When it loads, it requests six SIM_ parameters and copies
 * their entries from comPort.MAV.param into six controls. Each of six buttons writes one control's
 * value back with setParam and shows a message box if the write throws. The rest is window chrome:
 * a close image that swaps pictures with mouse state, bottom shapes recoloured the same way,
 * dragging, and a rounded clip that follows the window size.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFSimSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFSimSetupWindow : Window
    {
        public WPFSimSetupWindow()
        {
            
            InitializeComponent();
      
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Owning the window by the application's main window keeps it above that window and
            // minimised with it, which is why it can be left out of the taskbar.
            this.Owner = System.Windows.Application.Current.MainWindow;
            ShowInTaskbar = false;
        }
        #region WindowButton

        /// <summary>
        /// The close image uses three pictures: hover on enter, pressed on left-button down, and
        /// normal on leave or release; only release closes the window.
        /// </summary>
        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        /// <summary>
        /// Closes with Close, so this works whether the window was opened with Show or ShowDialog.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            Close();
        }
        #endregion


        #region ButtonsEvent



        /// <summary>
        /// The four PartiallyRoundedRectangle handlers are shared by the bottom shapes and cast
        /// sender to Shape, so they must only be attached to Shape elements; the colour is normal
        /// at rest, hover on enter, pressed on button down, and back to hover on release.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape ptrRect = (Shape)sender;

            // Release restores the hover colour before acting, since the pointer is still over the
            // shape.
            SetBottomColor(ptrRect, colorBottomHover);
            HandleButtonEvent(ptrRect);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        #endregion

        /// <summary>
        /// Bottom-shape colours for the three mouse states; pressed (15,34,55) is darker and hover
        /// (49,88,132) lighter than normal (23,49,78).
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);//底边按钮
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);//底边按钮
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);//底边按钮
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);//字体
        private Color colorFontActived = Color.FromRgb(171, 171, 171);//字体

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // All six requests come before any control is set, so an exception from a request
                // leaves every control unchanged, while one in the reads below leaves only the
                // later controls unchanged.
                CStaticApp.comPort.GetParam("SIM_WIND_SPD");
                CStaticApp.comPort.GetParam("SIM_WIND_DIR");
                CStaticApp.comPort.GetParam("SIM_WIND_TURB");
                CStaticApp.comPort.GetParam("SIM_TRACK_VELX");
                CStaticApp.comPort.GetParam("SIM_TRACK_VELY");
                CStaticApp.comPort.GetParam("SIM_TRACK_VELZ");
                // Each control takes the entry of the same name from comPort.MAV.param, cast to
                // float.
                this.wind_spd.Value = (float)CStaticApp.comPort.MAV.param["SIM_WIND_SPD"];
                this.wind_dir.Value = (float)CStaticApp.comPort.MAV.param["SIM_WIND_DIR"];
                this.wind_tur.Value = (float)CStaticApp.comPort.MAV.param["SIM_WIND_TURB"];
                this.track_velx.Value = (float)CStaticApp.comPort.MAV.param["SIM_TRACK_VELX"];
                this.track_vely.Value = (float)CStaticApp.comPort.MAV.param["SIM_TRACK_VELY"];
                this.track_velz.Value = (float)CStaticApp.comPort.MAV.param["SIM_TRACK_VELZ"];
            }
            catch (Exception)
            {
                // If the vehicle does not answer, the remaining fields keep their current values.
            }
        }





        private void Window_Closed(object sender, EventArgs e)
        {

        }





        /// <summary>
        /// Every bottom shape closes the window, whichever one was released.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            ToClose(true);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so the check guards the call.
            if (e.LeftButton == MouseButtonState.Pressed) { DragMove(); }
        }

        /// <summary>
        /// Each of the six button handlers writes one control's value, cast to float, to the
        /// matching SIM_ parameter; on any exception it shows the failure message and the control
        /// keeps what the user entered.
        /// </summary>
        private void BUT_wind_spd_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_WIND_SPD", (float)this.wind_spd.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void BUT_wind_dir_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_WIND_DIR", (float)this.wind_dir.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void BUT_wind_tur_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_WIND_TURB", (float)this.wind_tur.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void BUT_track_velx_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_TRACK_VELX", (float)this.track_velx.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void BUT_track_vely_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_TRACK_VELY", (float)this.track_vely.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void BUT_track_velz_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                CStaticApp.comPort.setParam("SIM_TRACK_VELZ", (float)this.track_velz.Value);
            }
            catch (Exception)
            {
                CustomMessageBox.Show("设置失败!");
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is rebuilt on every resize, so a 400 by 300 window is clipped to a 400 by
            // 300 rectangle with corner radii of 8 in both directions.
            Rect newRect = new Rect(e.NewSize);
            RectangleGeometry newRectangleGeometry = new RectangleGeometry(newRect,8,8);
            ((Window)sender).Clip = newRectangleGeometry;
        }
    }
}
