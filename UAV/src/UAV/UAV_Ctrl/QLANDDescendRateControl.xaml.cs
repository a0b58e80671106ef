/*
 * Panel for vertical landing control. A one-second DispatcherTimer refreshes the displayed descend
 * rate from comPort.MAV.cs, and each button sends one MAV_SHORT_CMD through cdapp.doShortCmd.
 * Three rounded-rectangle shapes act as buttons: mouse handlers recolour them for hover and press,
 * and mouse-up picks a command by the shape's Name. Descend-rate presets, up, down, left and right
 * buttons, and a continue-mission button that calls setAuto complete the command set. Closing only
 * hides the panel.
 */
using static MAVLink;
using MessageBox = System.CustomMessageBox;
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// QLANDDescendRateControl.xaml 的交互逻辑
    /// </summary>
    public partial class QLANDDescendRateControl : UserControl
    {
        private System.Windows.Media.Color colorBottomNormal = System.Windows.Media.Color.FromRgb(23, 49, 78);
        private System.Windows.Media.Color colorBottomActived = System.Windows.Media.Color.FromRgb(15, 34, 55);
        private System.Windows.Media.Color colorBottomHover = System.Windows.Media.Color.FromRgb(49, 88, 132);
        private System.Windows.Media.Color colorFontNormal = System.Windows.Media.Color.FromRgb(255, 255, 255);
        private System.Windows.Media.Color colorFontActived = System.Windows.Media.Color.FromRgb(171, 171, 171);
        /// <summary>
        /// Ticks are raised on the dispatcher thread, so updateState can write text boxes directly;
        /// the timer is started in the constructor, before the control is loaded.
        /// </summary>
        DispatcherTimer showTimer = new DispatcherTimer();
        public QLANDDescendRateControl()
        {
            InitializeComponent();
            showTimer.Tick += new EventHandler(updateState);
            // TimeSpan(days, hours, minutes, seconds) gives one second between refreshes.
            showTimer.Interval = new TimeSpan(0, 0, 0, 1);
            showTimer.Start();
        }
        private void HandleButtonEvent(Shape shape)
        {
            // Names must match the x:Name values in the XAML exactly; a shape with any other name
            // is recoloured but sends nothing. A shape has only one name, so at most one of these
            // commands goes out per click.
            if (shape.Name == "prrleft")
            {
                CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_LEFT, false);
            }
            if (shape.Name == "prrright")
            {
                CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_RIGHT, false);
            }
            if (shape.Name == "prrmid")
            {
                CStaticApp.cdapp.doShortCmd( MAV_SHORT_CMD.PLANE_VERT_RETURN,false);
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

            // Mouse-up restores the normal icon and then hides the panel, so closing happens on
            // release.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="bDialogResult"></param>
        private void ToClose(bool bDialogResult)
        {
            // Only hides the panel; the refresh timer keeps ticking while it is hidden.
            this.Visibility = System.Windows.Visibility.Hidden;
        }
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = sender as Shape;
            // The pointer is still over the shape on release, so the hover colour comes back
            // before the command is dispatched.
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }
        /// <summary>
        /// 设置底部颜色
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="color"></param>
        private void SetBottomColor(Shape shape, System.Windows.Media.Color color)
        {
            shape.Fill = new System.Windows.Media.SolidColorBrush(color);
        }

        private void updateState(object sender, EventArgs e)
        {
            // descend_rate is scaled by 0.01 and shown with two decimals; for example, 250
            // displays "2.50".
            tb_descend_rete.Text = (CStaticApp.comPort.MAV.cs.descend_rate*0.01).ToString("0.00");
        }

        private void btn_descend10_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Each preset click sends exactly one command with false as the second argument; the
            // displayed rate changes only when the next timer tick reads the updated descend_rate.
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_DESCEND_10, false);
        }

        private void btn_descend5_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_DESCEND_5, false);
        }

        private void btn_descend2_5_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_DESCEND_2_5, false);
        }

        private void btn_descend1_5_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.PLANE_VERT_DESCEND_1_5, false);
        }

        /// <summary>
        /// Directional buttons send one command per click, in the same way as the presets.
        /// </summary>
        private void Btn_vertical_up_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.VERTICAL_UP, false);
        }

        private void Btn_vertical_down_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.VERTICAL_DOWN, false);
        }

        private void Btn_vertical_left_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.VERTICAL_LEFT, false);
        }

        private void Btn_vertical_right_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.VERTICAL_RIGHT, false);
        }

        private void btn_continueMission_ClickEvent(object sender, RoutedEventArgs e)
        {
            // If setAuto throws, the exception is stored on MessageBox.DebugException before the
            // localized TextSendCmdErr message is shown.
            try
            {
                CStaticApp.cdapp.setAuto();
            }
            catch (Exception ex)
            {
                MessageBox.DebugException = ex;
                MessageBox.Show(Properties.Resources.TextSendCmdErr);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rebuilds the 8-pixel rounded clip for each new size; a 400×250 control is clipped to
            // Rect(0,0,400,250).
            Rect rect = new Rect(e.NewSize);
            System.Windows.Media.RectangleGeometry rectGeo = new System.Windows.Media.RectangleGeometry(rect, 8,8);
            (sender as UserControl).Clip = rectGeo;
        }
    }
}
