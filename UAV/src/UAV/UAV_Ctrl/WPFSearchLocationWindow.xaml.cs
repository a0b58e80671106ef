/*
 * A small borderless dialog, owned by the main window, where the user types a place name that is
 * geocoded on a background thread; the found latitude and longitude appear in editable boxes, and
 * a Go To button moves the application's shared map to whatever the boxes hold. A search starts
 * from the button or the Enter key, and a new search aborts any search still running. The worker
 * thread reads and writes controls only through Dispatcher.Invoke, because WPF controls belong to
 * the UI thread. The close image swaps pictures on hover, press and release, and it closes the
 * window on release.
 */
using GMap.NET;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using UAV.Properties;
using static UAV.Ctrl.Ctrl_RegionMap;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 询问位置程序段
    /// </summary>
    public partial class WPFSearchLocationWindow : Window
    {
        /// <summary>
        /// Last point from a successful search or a Go To parse; a failed search sets it back to
        /// null. Both the worker thread and the UI thread write it.
        /// </summary>
        PointLatLng? result = null;
        /// <summary>
        /// The running search thread, or null when no search is running.
        /// </summary>
        Thread queryThread = null;
        /// <summary>
        /// 构造一个询问位置窗口
        /// </summary>
        public WPFSearchLocationWindow()
        {
            InitializeComponent();
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png") as ImageSource;
            // With the main window as owner, the dialog stays above it, and the next line keeps it
            // out of the taskbar.
            this.Owner = Application.Current.MainWindow;
            ShowInTaskbar = false;
            tb_location.Focus();
        }
        /// <summary>
        /// 标题栏的鼠标左键按下，拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //判断是否按左键
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        
        /// <summary>
        /// 图片部分的鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseEnter(object sender,
           MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png") as ImageSource;
        }
        /// <summary>
        /// 图片部分的鼠标没有在此图片中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeave(object sender,
           MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png") as ImageSource;
        }
        
        /// <summary>
        /// 图片部分的鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonDown(object sender,
           MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png") as ImageSource;
        }
        /// <summary>
        /// 图片部分的鼠标左键离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonUp(object sender,
           MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png") as ImageSource;
            ToClose(false);
        }
        private void ToClose(bool bDialogResult)
        {
            this.Close();
        }
        private void MyButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Empty or whitespace input shows a message and starts no thread.
            if (string.IsNullOrWhiteSpace(tb_location.Text))
            {
                System.CustomMessageBox.Show(UAV.Properties.Resources.TextEnterLoc);
                return;
            }
            // Only the latest query may write to the result boxes, so any earlier search is
            // aborted first.
            if(queryThread != null)
            {
                queryThread.Abort();
            }
            queryThread = new Thread(() =>
            {
                // An aborted thread ends silently; any other error puts its message in tb_result
                // and clears result. The finally block clears queryThread only if it still points
                // to this thread, so an aborted older thread cannot wipe a newer one.
                try
                {
                    string queryLocation = "";
                    // 获得坐标信息
                    this.Dispatcher.Invoke(() =>
                    {
                        queryLocation = tb_location.Text;
                        tb_result.Text = UAV.Properties.Resources.TextSearchLocation;
                    });
                    // This call blocks the worker thread, not the UI.
                    PointLatLng p = BaiduGeoCoding.GeoCoding(queryLocation, "xml");
                    result = p;
                    this.Dispatcher.Invoke(() =>
                    {
                        tb_result.Text = UAV.Properties.Resources.TextSerLocJumpTip;
                        tb_lat.Text = p.Lat.ToString();
                        tb_lng.Text = p.Lng.ToString();
                    });
                }
                catch (ThreadAbortException) { }
                catch (System.Net.WebException ean) { this.Dispatcher.Invoke(() => { tb_result.Text = ean.Message; }); result = null; }
                catch (Exception ean) { this.Dispatcher.Invoke(() => { tb_result.Text = ean.Message; }); result = null; }
                finally { if (queryThread == Thread.CurrentThread) queryThread = null; }
            });
            queryThread.Start();
        }
        private void btn_GoTo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The coordinates come from the text boxes, not from result, so values the user has
            // edited are used. Parsing uses the current culture, and a failure shows a hint and
            // leaves the map unchanged.
            double lat = 0, lng = 0;
            try
            {
                lat = double.Parse(tb_lat.Text);
                lng = double.Parse(tb_lng.Text);
            }
            catch (Exception)
            {
                tb_result.Text = UAV.Properties.Resources.TextEnterCorrectLoc;
                return;
            }
            result = new PointLatLng(lat, lng);
            if (result.HasValue)
                CStaticApp.cdapp.Map.mapControlBase.Position = result.Value;
        }

        private void tb_location_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter reuses the search handler with null arguments, which that handler never reads.
            if (e.Key == Key.Return)
                MyButton_MouseLeftButtonUp(null, null);
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A 300×200 window gets a 300×200 clip with 8-pixel corner radii. The clip is rebuilt
            // on each resize so the rounded corners follow the new size.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rectg = new RectangleGeometry(rect, 8, 8);
            ((UIElement)sender).Clip = rectg;
        }
    }
}
