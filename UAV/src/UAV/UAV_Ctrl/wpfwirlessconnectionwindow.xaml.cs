/*
 * A modal dialog for the wireless link settings: remote host and port, local address and port, and
 * TCP or UDP. The constructor fills the boxes from saved configuration values, and the protocol
 * selector shows the local fields only for UDP. Confirming with a rounded button checks that host
 * and port are not empty, copies all four texts and the protocol name into static fields of
 * CommsSerialScan, and ends the dialog. The close icon ends the dialog without writing those
 * fields. The remaining handlers swap images and colors, drag the window and clip it to rounded
 * corners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using UAV;
using System.Media;
using UAV.Controls;
using System.Windows.Input;
using System.Timers;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using UAV.Comms;
/***
 * 无线连接配置窗体
 * 
 * */
namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFWirlessConnectionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFWirlessConnectionWindow : Window
    {
        /// <summary>
        /// Fill colors for the rounded button shapes in their normal, pressed and hover states.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);
        public WPFWirlessConnectionWindow()
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // A saved setting replaces the XAML default only when it is non-empty, so a missing or
            // blank key leaves that box unchanged.
            if (CStaticApp.getConfig("UDP_localhost") != null && CStaticApp.getConfig("UDP_localhost") != "")
            {
                this.tb_localIP.Text = CStaticApp.getConfig("UDP_localhost");
            }

            if (CStaticApp.getConfig("UDP_localport") != null && CStaticApp.getConfig("UDP_localport") != "")
                {
                this.tb_localport.Text = CStaticApp.getConfig("UDP_localport");
            }

            if (CStaticApp.getConfig("TCPUDP_host") != null && CStaticApp.getConfig("TCPUDP_host") != "")
                {
                this.tb_hostIP.Text = CStaticApp.getConfig("TCPUDP_host");
            }

            if (CStaticApp.getConfig("TCPUDP_port") != null && CStaticApp.getConfig("TCPUDP_port") != "")
                {
                this.tb_port.Text = CStaticApp.getConfig("TCPUDP_port");
            }
        }
        /// <summary>
        /// Runs when a rounded button is released. An empty host or port shows an error and returns
        /// with the dialog still open and nothing written.
        /// </summary>
        private void HandleEvent(Shape shape)
        {
            if (string.IsNullOrEmpty(tb_hostIP.Text))
            {
                CustomMessageBox.Show(Properties.Resources.TextWirlessIPMsg, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (string.IsNullOrEmpty(tb_port.Text))
            {
                CustomMessageBox.Show(Properties.Resources.TextWirlessPortMsg, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Values are stored as raw text; only host and port are checked, and only for
            // emptiness, so an invalid address or a non-numeric port passes through. The local
            // address and port are copied even when TCP is chosen and their boxes are hidden.
            CommsSerialScan.remoteHostIP = tb_hostIP.Text;
            CommsSerialScan.remotePort = tb_port.Text;

            CommsSerialScan.localHostIP = tb_localIP.Text;
            CommsSerialScan.localPort = tb_localport.Text;

            // Index 0 means TCP; any other index, including -1 when nothing is selected, is taken
            // as UDP.
            if (tb_protocol.SelectedIndex == 0)
            {
                CommsSerialScan.wirlessProtocol = "TCP";
            }
            else {
                CommsSerialScan.wirlessProtocol = "UDP";
            }
            
            // Confirming also sets DialogResult to false, the same as the close icon. The
            // difference is that CommsSerialScan now holds the entered values.
            this.ToClose(false);
        }
        #region "关闭按钮"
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
            ToClose(false);
        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes the window. WPF allows this only on a window opened with
        /// ShowDialog; otherwise it throws InvalidOperationException.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }
        #region 控件


        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomNormal);

        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomActived);

        }
        /// <summary>
        /// Puts back the hover color and then hands the click to HandleEvent, which may close the
        /// dialog or show a validation error.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomHover);

            this.HandleEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);

        }
        #endregion

        #region 窗体事件
        /// <summary>
        /// DragMove throws unless the left button is down, so the button state is checked before
        /// the window is moved.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        #endregion

        /// <summary>
        /// The local address and port apply only to UDP (index 1), so both are collapsed for TCP
        /// and when nothing is selected.
        /// </summary>
        private void tb_protocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.sp_localip.Visibility= tb_protocol.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;

            this.sp_localport.Visibility= tb_protocol.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The window is clipped on every resize, so the rounded outline follows the new size; a
        /// 300×200 window gets a 0,0,300,200 rectangle with corners of radius 8.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Rect rectA = new Rect(e.NewSize);
            RectangleGeometry rg = new RectangleGeometry(rectA, 8, 8);//设置窗体圆角8
            ((Window)sender).Clip = rg;
        }
    }
}
