/*
 * Floating panel for the parachute landing altitude. On load it shows the planned parachute height
 * from landLine and subscribes to NAV_CONTROLLER_OUTPUT packets, whose parachute_delta_alt fills
 * the offset and final altitude boxes. The up and down buttons send one-metre short commands
 * through cdapp. Closing only hides the panel, and the subscription made in Loaded is released in
 * Unloaded. Mouse handlers swap the close icon and the fill of the rounded-rectangle shapes to
 * show hover and pressed states.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using MessageBox = System.CustomMessageBox;
using static MAVLink;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// LandingParachuteAltContro.xaml 的交互逻辑
    /// </summary>
    public partial class LandingParachuteAltContro : UserControl
    {
        private System.Windows.Media.Color colorBottomNormal = System.Windows.Media.Color.FromRgb(23, 49, 78);
        private System.Windows.Media.Color colorBottomActived = System.Windows.Media.Color.FromRgb(15, 34, 55);
        private System.Windows.Media.Color colorBottomHover = System.Windows.Media.Color.FromRgb(49, 88, 132);
        private System.Windows.Media.Color colorFontNormal = System.Windows.Media.Color.FromRgb(255, 255, 255);
        private System.Windows.Media.Color colorFontActived = System.Windows.Media.Color.FromRgb(171, 171, 171);
        /// <summary>
        /// Handle returned by SubscribeToPacketType in Loaded; Unloaded passes it back so that
        /// exactly this subscription is removed.
        /// </summary>
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        public LandingParachuteAltContro()
        {
            InitializeComponent();
        }

       
       
       
       
        private void HandleButtonEvent(Shape shape)
        {
            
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
        /// <summary>
        /// Releasing the button over the icon restores the normal image and then hides the panel,
        /// so the close happens on mouse-up, not on mouse-down.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="bDialogResult"></param>
        private void ToClose(bool bDialogResult)
        {
            // Hiding does not unload a WPF control, so Unloaded is not raised and the packet
            // subscription stays active; ReceviedPacket checks Visibility to skip work while the
            // panel is hidden.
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
            // The pointer is still over the shape on release, so the hover colour is restored
            // rather than the normal one before the click is dispatched.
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
        //两个按钮
        private void btn_up_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Both buttons pass false as the second argument; tb_targetAlt is not re-read here,
            // because it is filled only in Loaded.
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.LANDING_ADD_1M, false);
        }

        //down
        private void btn_down_ClickEvent(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.doShortCmd(MAV_SHORT_CMD.LANDING_SUB_1M, false);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Seeds the target box once from the stored parachute height, which ReceviedPacket
            // also adds to each incoming delta.
            tb_targetAlt.Text = CStaticApp.cdapp.landLine.parachuteeHeight.ToString();
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT, ReceviedPacket,false);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CStaticApp.comPort.UnSubscribeToPacketType(sub);
        }
        //接收高度信息
        bool ReceviedPacket(byte[] bytearray)
        {
            if (this.Visibility != System.Windows.Visibility.Visible)
                return false;
            // In a MAVLink v1 frame, index 5 is the message-id byte, and the payload struct is
            // read from offset 6, right after the six-byte header.
            if (bytearray[5] == (byte)MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT)
            {
                if (bytearray != null)
                {
                    mavlink_nav_controller_output_t navOutput = bytearray.ByteArrayToStructure<mavlink_nav_controller_output_t>(6);
                    // WPF text boxes may only be changed on their dispatcher thread, so the update
                    // is queued there; BeginInvoke returns without waiting for it to run.
                    this.Dispatcher.BeginInvoke(
                    (System.Windows.Forms.MethodInvoker)delegate ()
                    {
                        tb_offsetAlt.Text = navOutput.parachute_delta_alt.ToString("0.0");
                        // The final altitude is the stored height plus the live delta; for
                        // example, a height of 120 and a delta of -3.5 display "-3.5" and "116.5".
                        tb_finalAlt.Text = (CStaticApp.cdapp.landLine.parachuteeHeight + navOutput.parachute_delta_alt).ToString("0.0");
                    });
                }
            }
            // Returns false only when the panel is not visible; every call made while it is
            // visible returns true, whatever the message id.
            return true;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is rebuilt on every resize so the 8-pixel rounded corners follow the new
            // size; a 300×200 control is clipped to Rect(0,0,300,200).
            Rect rect = new Rect(e.NewSize);
            System.Windows.Media.RectangleGeometry rectGeo = new System.Windows.Media.RectangleGeometry(rect, 8,8);
            (sender as UserControl).Clip = rectGeo;
        }

    }
}
