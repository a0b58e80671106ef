using System;
using System.Windows;
using System.Windows.Input;
using UAV.Log;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// POS 下载: hosts the log download form in POS mode (isBinFile false), where the chosen logs
    /// are downloaded, their photo records exported as a POS file to the chosen folder and matched
    /// to the survey pictures.
    /// </summary>
    public partial class WPFPosDownloadWindow : Window
    {
        readonly BinDownloadMavLinkDeveloper form;

        public WPFPosDownloadWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            form = new BinDownloadMavLinkDeveloper();
            form.isBinFile = false;
            form.TopLevel = false;
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            host.Width = form.Width;
            host.Height = form.Height;
            host.Child = form;
        }

        /// <summary>
        /// Showing the hosted form raises its Load, which reads the log list from the vehicle.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            form.Show();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            form.Dispose();
        }

        #region 标题栏

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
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
            Close();
        }

        #endregion
    }
}
