/*
 * Drives a compass calibration dialog as a four-step state machine on a single button. The first
 * click starts MagCalib.DoMagCalibA5Bg on a BackgroundWorker, the second only advances the prompt,
 * the third asks the worker to stop, and the fourth closes the window. The worker receives the
 * shared MagCalOpera object as its argument, and the text it reports is shown in caption. Stopping
 * and cancelling both call CancelAsync and differ only in the Cancel flag they leave on that
 * shared object. Closing the window while a worker still exists cancels it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Threading;
using UAV.Comms;
using UAV.Helpers;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFMagCalA5Window.xaml 的交互逻辑
    /// </summary>
    public partial class WPFMagCalA5Window : Window
    {
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        /// <summary>
        /// Passed to the worker as its argument and built from true through the implicit bool
        /// conversion below. Because MagCalOpera is a class, later changes to Cancel act on the
        /// same object the worker holds.
        /// </summary>
        MagCalOpera opera = true;
        /// <summary>
        /// 0 before the start, 1 and 2 while calibrating, 3 after the stop; btn_ClickEvent advances
        /// it and updateBtnText maps it to the button label.
        /// </summary>
        int step = 0;
        BackgroundWorker bw;
        bool threadrun;
        Thread thread;
        float leftvalue;
        float rightvalue;

        public WPFMagCalA5Window()
        {
            InitializeComponent();
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;
        }

        #region 标题栏按钮效果、功能
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ToClose(false);
        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and returns the value from
        /// that call.
        /// </summary>
        void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }

        //底部按钮事件处理
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
            HandleButtonEvent(prr);
        }
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        #region 窗口功能

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Runs however the window is closed; after the third click bw is already null, so only a
        /// calibration still in progress is cancelled here.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            CancelMagCal();
        }
        
        /// <summary>
        /// Every bottom shape confirms, so the dialog ends with true whichever one was released.
        /// </summary>
        void HandleButtonEvent(Shape shape)
        {
            this.ToClose(true);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        #endregion

        private void updateBtnText()
        {
            switch (step)
            {
                case 0:
                    btn.UserText = UAV.Properties.Resources.TextCalibrationStart;
                    break;

                case 1:
                    btn.UserText = UAV.Properties.Resources.TextCompassCalibrationLevelTip;
                    break;

                case 2:
                    btn.UserText = UAV.Properties.Resources.TextCompassCalibrationNoseDownTip;
                    break;

                case 3:
                    btn.UserText = UAV.Properties.Resources.TextCompassCalibrationCompleteTip;
                    break;
            }
        }

        /// <summary>
        /// Each click does the work for the current step and then moves on. For example, from step
        /// 2 a click stops the worker, sets step 3 and relabels the button with the completion tip,
        /// so the next click closes the window.
        /// </summary>
        private void btn_ClickEvent(object sender, RoutedEventArgs e)
        {
            switch (step)
            {
                case 0:
                    StartMagCal();
                    step = 1;
                    updateBtnText();
                    break;

                case 1:
                    step = 2;
                    updateBtnText();
                    break;

                case 2:
                    StopMagCal();
                    step = 3;
                    updateBtnText();
                    break;

                case 3:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// A new worker is made for each start. Cancel is set to true before the worker runs, and
        /// only StopMagCal later sets it to false.
        /// </summary>
        private void StartMagCal()
        {
            bw = new BackgroundWorker();
            opera.Cancel = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(MagCalib.DoMagCalibA5Bg);
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerAsync(opera);
        }

        /// <summary>
        /// ProgressChanged is raised on the thread that called RunWorkerAsync, here the UI thread,
        /// so caption can be set directly; the worker's UserState must be a string for the cast to
        /// succeed.
        /// </summary>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            caption.Text = (string)e.UserState;
        }

        /// <summary>
        /// Clears Cancel before calling CancelAsync, so the worker is asked to end with Cancel
        /// false. Setting bw to null afterwards makes a later CancelMagCal from Window_Closed do
        /// nothing.
        /// </summary>
        private void StopMagCal()
        {
            if (bw != null)
            {
                opera.Cancel = false;
                bw.CancelAsync();
                bw = null;
            }
        }
        /// <summary>
        /// Makes the same request as StopMagCal but with Cancel true; it does nothing if no worker
        /// was started or the worker was already stopped.
        /// </summary>
        private void CancelMagCal()
        {
            if (bw != null)
            {
                opera.Cancel = true;
                bw.CancelAsync();
                bw = null;
            }
        }
        /// <summary>
        /// Re-clips the window to its new size with 8-pixel rounded corners on every resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var rect = new Rect(e.NewSize);
            var rg = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            (sender as Window).Clip = rg;
        }
    }

    /// <summary>
    /// Mutable flag holder passed to the background worker. The implicit conversions let a bool be
    /// assigned where a MagCalOpera is expected, and let the object be tested as a bool by reading
    /// Cancel.
    /// </summary>
    class MagCalOpera
    {
        public bool Cancel { get; set; }

        public MagCalOpera(bool a)
        {
            Cancel = a;
        }

        public static implicit operator MagCalOpera(bool a)
        {
            return new MagCalOpera(a);
        }

        public static implicit operator bool(MagCalOpera a)
        {
            return a.Cancel;
        }
    }
}
