/*
 * Lets the user set a UDP retransmission target by host and port and turn it on or off. The target
 * is kept in the shared field CStaticApp.comPort.RetransBaseStream. On load the window shows
 * whether that field holds a client and, if the client has a remote endpoint, copies its host and
 * port into the text boxes. The open button replaces the shared client with a newly connected one,
 * and the close button closes and clears it; each writes its result to the status text. The other
 * handlers swap the close icon images, recolor the rounded buttons, drag the window and clip it to
 * rounded corners.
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
/***
 * 日志转发窗体
 * 
 * */
namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFGcsLogRetransWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFGcsLogRetransWindow : Window
    {
        /// <summary>
        /// Fill colors for the rounded button shapes in their normal, pressed and hover states.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);
        public WPFGcsLogRetransWindow()
        {
            InitializeComponent();
            // With the main window as owner, this window stays above the main window and is
            // minimised with it, and ShowInTaskbar false keeps it out of the taskbar.
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");


        }
        /// <summary>
        /// A click on a rounded button ends here and closes the window. The shape is passed in, but
        /// the result does not depend on it.
        /// </summary>
        private void HandleEvent(Shape shape)
        {
            ToClose(false);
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

        /// <summary>
        /// The pressed image shows only while the button is held down; releasing the button
        /// restores the normal image and closes the window.
        /// </summary>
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
        /// Close ends the window whether it was shown modally or not, and the flag does not change
        /// that.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            Close();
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
        /// Releasing the button puts back the hover color, since the pointer is still over the
        /// shape, and then handles the click.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomHover);

            this.HandleEvent(shape);
        }

        /// <summary>
        /// Each call assigns a new brush, so the shapes never share one brush.
        /// </summary>
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);

        }
        #endregion

        #region 窗体事件
        /// <summary>
        /// DragMove throws unless the left button is down, so the check comes first; it lets the
        /// user drag the window by any point that does not handle the click itself.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        #endregion

        private void btn_open_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The old client is dropped without Close, so any socket it held stays open until
                // collected; the new client is stored only after it has connected.
                CStaticApp.comPort.RetransBaseStream = null;
                var client = new System.Net.Sockets.UdpClient();

                // IPAddress.Parse and int.Parse throw on bad text; the catch then reports failure,
                // and RetransBaseStream stays null, so Window_Loaded will show it as closed.
                var ipep = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(tb_hostIP.Text), int.Parse(tb_port.Text));

                // For UDP, Connect sends nothing; it only sets the default remote endpoint.
                // Success here means the text parsed and the socket was set up, not that anything
                // answers at that address.
                client.Connect(ipep);
                CStaticApp.comPort.RetransBaseStream = client;

                tb_status.Text = "连接已成功!";
            }
            catch (Exception) {
                tb_status.Text = "连接异常!";
            }
        }

        /// <summary>
        /// If Close throws, the line that clears the field is skipped, so the old client stays in
        /// the shared field and the status reports a failed close.
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CStaticApp.comPort.RetransBaseStream != null)
                {
                    CStaticApp.comPort.RetransBaseStream.Close();
                }
                CStaticApp.comPort.RetransBaseStream = null;
                tb_status.Text = "连接已关闭!";
            }
            catch (Exception) {
                tb_status.Text = "关闭异常!";

            }
        }

        /// <summary>
        /// Reads the shared client rather than any state in this window, so reopening the window
        /// shows a target that was opened earlier.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.comPort.RetransBaseStream != null)
            {
                tb_status.Text = "连接已成功!";
            }
            else {
                tb_status.Text = "连接已关闭!";
            }

            if (CStaticApp.comPort.RetransBaseStream != null && CStaticApp.comPort.RetransBaseStream.Client.RemoteEndPoint != null) {
                string ip = CStaticApp.comPort.RetransBaseStream.Client.RemoteEndPoint.ToString();
                string[] readip = ip.Split(':');
                if (readip.Length>1) {
                    tb_hostIP.Text = readip[0];
                    tb_port.Text = readip[1];
                }

            }

        }

        /// <summary>
        /// The window is clipped on every resize, so the rounded outline follows the new size; a
        /// 400×300 window gets a 0,0,400,300 rectangle with corners of radius 8.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Rect rectA = new Rect(e.NewSize);
            RectangleGeometry rg = new RectangleGeometry(rectA, 8, 8);//设置窗体圆角8
            ((Window)sender).Clip = rg;
        }
    }
}
