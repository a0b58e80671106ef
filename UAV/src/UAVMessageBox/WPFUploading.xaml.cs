/*
 * Runs a caller's DoWork handler on a background STA thread while this frameless window is shown
 * modally, and RunBackgroundOperationAsync returns only once the window closes. The worker reports
 * through UpdateProgressAndStatus, which stores progress and status under locker; timer1 copies
 * them onto the bar every 200 ms on the UI thread. The marquee timer sweeps a block while progress
 * is -1 or a cancel is pending. doWorkArgs is shared by both threads: the UI sets CancelRequested,
 * and DoWork sets CancelAcknowledged and ErrorMessage. When DoWork returns, the worker marshals
 * Finish or ShowDoneWithError onto the UI thread, and Window_Closing turns any close attempt made
 * while running into a cancel request.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using log4net;
using UAV;
using UAV.Controls;

namespace UAVMessageBox
{
    /// <summary>
    /// 进度条窗口：DoWork 在后台线程运行，窗口以模态显示直到 DoWork 结束
    /// </summary>
    public partial class WPFUploading : Window
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public delegate void DoWorkEventHandler(object sender, ProgressWorkerEventArgs e, object passdata = null);

        /// <summary>
        /// Handlers run on the worker thread, so they have to go through this window's Dispatcher
        /// to touch its controls.
        /// </summary>
        public event DoWorkEventHandler DoWork;

        /// <summary>
        /// Created in the constructor, so it exists before the worker starts and can still be read
        /// after RunBackgroundOperationAsync returns.
        /// </summary>
        public ProgressWorkerEventArgs doWorkArgs;

        //跨线程锁
        internal object locker = new object();
        //进度值，-1 为滚动样式
        internal int _progress = -1;
        //状态文本
        internal string _status = "";
        /// <summary>
        /// DoWork 运行中，窗口不能关闭
        /// </summary>
        private volatile bool running;
        /// <summary>
        /// When false, RequestCancel ignores both the Cancel button and close attempts, so the
        /// window can only close once DoWork ends.
        /// </summary>
        private bool cancelEnabled = true;
        private bool marqueeStyle;
        private int _percentage;
        /// <summary>
        /// 滚动样式下进度块的宽度
        /// </summary>
        private const int BarSize = 40;

        private DispatcherTimer timer1 = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        /// <summary>
        /// Each tick moves the block 2%, so a sweep from 0 to 100 takes 50 ticks, about 2.5 s.
        /// </summary>
        private DispatcherTimer marquee = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };

        /// <summary>
        /// Fill colours of the bottom buttons for the normal, pressed and hover states. In
        /// SetBottomColor, the pressed colour also selects the grey font.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(0x17, 0x31, 0x4E);
        private Color colorBottomActived = Color.FromRgb(0x0F, 0x22, 0x37);
        private Color colorBottomHover = Color.FromRgb(0x31, 0x58, 0x84);
        private Color colorFontNormal = Color.FromRgb(0xFF, 0xFF, 0xFF);
        private Color colorFontActived = Color.FromRgb(0xAB, 0xAB, 0xAB);

        public WPFUploading()
        {
            this.InitializeComponent();
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            Window main = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.MainWindow;
            // WPF refuses an Owner that is this window itself or that has not been shown yet. The
            // main window is therefore used only once it exists and is loaded; otherwise the
            // dialog has no owner.
            if (main != null && main != this && main.IsLoaded)
            {
                this.Owner = main;
            }
            this.ShowInTaskbar = false;
            this.Title = CStaticApp.ProductName;
            doWorkArgs = new ProgressWorkerEventArgs();
            timer1.Tick += timer1_Tick;
            marquee.Tick += marquee_Tick;
        }

        /// <summary>
        /// 窗口启动位置；没有拥有者时 CenterOwner 按屏幕居中
        /// </summary>
        public WindowStartupLocation StartPosition
        {
            get { return this.WindowStartupLocation; }
            // For example, CenterOwner with no owner becomes CenterScreen. The Owner test sees the
            // owner set by the constructor.
            set { this.WindowStartupLocation = value == WindowStartupLocation.CenterOwner && this.Owner == null ? WindowStartupLocation.CenterScreen : value; }
        }

        /// <summary>
        /// 描述进度信息
        /// </summary>
        public string Text
        {
            // _status is written under locker so that the next timer tick shows this text instead
            // of an older status. txtContent is set directly, so this setter must run on the UI
            // thread.
            set
            {
                lock (locker)
                {
                    _status = value;
                }
                this.txtContent.Text = value;
            }
        }

        public bool CancelEnabled
        {
            // Turning hit testing off keeps clicks from reaching the Cancel shape. The flag also
            // makes RequestCancel ignore the window's close attempts.
            set
            {
                cancelEnabled = value;
                prrCancel.IsHitTestVisible = value;
                txtCancel.Foreground = value ? Brushes.White : Brushes.LightGray;
            }
        }

        /// <summary>
        /// 启动后台工作并模态显示窗口，DoWork 结束后返回
        /// </summary>
        public void RunBackgroundOperationAsync()
        {
            //首次显示进度条
            timer1_Tick(null, null);
            // The tick above draws the initial state right away. The timer then refreshes every
            // 200 ms until Finish, ShowDoneWithError or the dialog's return stops it.
            timer1.Start();
            // Set before the thread starts and before ShowDialog, so Window_Closing blocks closing
            // from the first moment.
            running = true;
            Thread bw = new Thread(RunBackgroundOperation) { IsBackground = true, Name = "ProgressReporterDialogue Background thread" };
            // An STA thread lets DoWork create objects that need one, such as WPF windows.
            // IsBackground keeps the thread from holding the process open.
            bw.SetApartmentState(ApartmentState.STA);
            bw.Start();
            // The worker's Dispatcher.Invoke calls are served by this dialog's message loop.
            this.ShowDialog();
            // ShowDialog returns after Finish closes the window or after the user closes the error
            // view; both timers are stopped here in case they still run.
            timer1.Stop();
            marquee.Stop();
        }

        /// <summary>
        /// 后台线程：完成工作后按结果关闭窗口或显示错误
        /// </summary>
        private void RunBackgroundOperation()
        {
            try
            {
                log.Info("DoWork");
                if (this.DoWork != null)
                {
                    this.DoWork(this, doWorkArgs);
                }
                log.Info("DoWork Done");
            }
            catch (Exception exc)
            {
                log.Error(exc);
                // If DoWork set an ErrorMessage before throwing, that message is shown; otherwise
                // the generic error text is shown. In that case exc.Message is stored for the
                // caller to read.
                string message = doWorkArgs.ErrorMessage ?? UAV.Properties.Resources.TextWPFUploadingError;
                if (string.IsNullOrEmpty(doWorkArgs.ErrorMessage))
                {
                    doWorkArgs.ErrorMessage = exc.Message;
                }
                ShowDoneWithError(message);
                return;
            }
            // An acknowledged cancel closes quietly, an error message wins over an unacknowledged
            // cancel, and a bare cancel closes too.
            if (doWorkArgs.CancelRequested && doWorkArgs.CancelAcknowledged)
            {
                Finish(false);
            }
            else if (!string.IsNullOrEmpty(doWorkArgs.ErrorMessage))
            {
                ShowDoneWithError(doWorkArgs.ErrorMessage);
            }
            else
            {
                // Reached only when there is no error message. A plain success passes true and
                // shows 100%; a cancel that DoWork never acknowledged passes false and closes at
                // once.
                Finish(!doWorkArgs.CancelRequested);
            }
        }

        /// <summary>
        /// 完成工作：成功时先显示 100% 一秒
        /// </summary>
        private void Finish(bool done)
        {
            // Runs on the UI thread. running is cleared first so the Close below passes
            // Window_Closing, and the extra tick picks up the last status text before the bar is
            // set to 100.
            this.Dispatcher.Invoke(new Action(() =>
            {
                running = false;
                timer1.Stop();
                marquee.Stop();
                if (done)
                {
                    timer1_Tick(null, null);
                    SetStyle(false);
                    SetProgressBar(100);
                }
            }));
            if (done)
            {
                // The one-second pause runs on the worker thread, so the UI keeps painting the
                // full bar in the meantime.
                Thread.Sleep(1000);
            }
            this.Dispatcher.Invoke(new Action(() => this.Close()));
        }

        private void ShowDoneWithError(string errMessage)
        {
            // running is cleared so the user can close the window, and ShowDialog keeps
            // RunBackgroundOperationAsync waiting until then.
            this.Dispatcher.Invoke(new Action(() =>
            {
                running = false;
                timer1.Stop();
                marquee.Stop();
                this.caption.Text = UAV.Properties.Resources.TextError;
                this.txtContent.Text = errMessage;
                // In the error state the bar and Cancel give way to Close.
                this.rectPro1.Visibility = Visibility.Hidden;
                this.rectPro2.Visibility = Visibility.Hidden;
                this.txtProgressBar.Visibility = Visibility.Hidden;
                this.txtCancel.Visibility = Visibility.Hidden;
                this.prrCancel.Visibility = Visibility.Hidden;
                this.txtClose.Visibility = Visibility.Visible;
                this.prrClose.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 用户更新进度和描述的方法，可在任意线程调用；取消后未确认前的更新被忽略
        /// </summary>
        public void UpdateProgressAndStatus(int progress, string status)
        {
            // While a cancel waits for acknowledgement, updates are dropped, so the status shown
            // when cancel was requested stays in place.
            if (doWorkArgs.CancelRequested && !doWorkArgs.CancelAcknowledged)
            {
                return;
            }
            // Progress and status are written together under the lock, so a tick never reads a new
            // progress paired with an old status.
            lock (locker)
            {
                _progress = progress;
                _status = status;
            }
        }

        /// <summary>
        /// 使用计时器监视进度条刷新进度
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread. For example, a stored progress of -1 selects the marquee, and
            // 45 with no cancel pending draws the bar at 45%.
            int progress;
            lock (locker)
            {
                progress = _progress;
                this.txtContent.Text = _status;
            }
            //进度为-1或正在取消时使用滚动样式
            SetStyle(progress == -1 || doWorkArgs.CancelRequested);
            if (!marqueeStyle)
            {
                SetProgressBar(progress);
            }
        }

        private void SetStyle(bool marqueeOn)
        {
            marqueeStyle = marqueeOn;
            if (marqueeOn)
            {
                marquee.Start();
            }
            else
            {
                marquee.Stop();
            }
        }

        /// <summary>
        /// 滚动样式下推进进度块，每次 2%
        /// </summary>
        private void marquee_Tick(object sender, EventArgs e)
        {
            // The block wraps: from _percentage 100 the next value, 102, is past 100, so the sweep
            // restarts at 0.
            int i = _percentage + 2;
            SetProgressBar(i > 100 || i < 0 ? 0 : i);
        }

        /// <summary>
        /// 设置进度条的值
        /// </summary>
        private void SetProgressBar(int percentage)
        {
            // Clamped to 0..100, so -1 draws 0 and 130 draws 100.
            percentage = Math.Max(0, Math.Min(100, percentage));
            _percentage = percentage;
            double width = this.rectPro1.ActualWidth;
            if (!marqueeStyle)
            {
                // With a 300 px track, 50% gives a 150 px bar and a label 145 px wide. At 5% the
                // bar is 15 px and the label keeps a 20 px minimum.
                double result = width * percentage / 100;
                this.txtProgressBar.Visibility = Visibility.Visible;
                this.txtProgressBar.Width = result < 25 ? 20 : result - 5;
                this.txtProgressBar.Text = string.Format("{0}%", percentage);
                this.txtProgressBar.TextAlignment = TextAlignment.Right;
                this.raProgressBar.Margin = new Thickness(0);
                this.raProgressBar.Width = result;
            }
            else
            {
                // The block sweeps in from the left of the track and out at its right end.
                this.txtProgressBar.Visibility = Visibility.Hidden;
                this.raProgressBar.Width = BarSize;
                // With a 300 px track and BarSize 40, 0% gives a left margin of -40, placing the
                // block just off the left end. 50% gives 130 and 100% gives 300.
                this.raProgressBar.Margin = new Thickness((width + BarSize) * percentage / 100 - BarSize, 0, 0, 0);
            }
        }

        /// <summary>
        /// 取消：DoWork 需检查 CancelRequested 并置 CancelAcknowledged
        /// </summary>
        private void RequestCancel()
        {
            // Ignored when cancel is disabled or already requested, so repeated clicks and close
            // attempts change nothing.
            if (!cancelEnabled || doWorkArgs.CancelRequested)
            {
                return;
            }
            prrCancel.IsHitTestVisible = false;
            txtCancel.Foreground = Brushes.LightGray;
            txtCancel.Text = UAV.Properties.Resources.TextCanceling;
            // DoWork is expected to poll this flag. The UI changes above show the pending cancel
            // right away.
            doWorkArgs.CancelRequested = true;
            SetStyle(true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The dialog stays until DoWork has returned, so callers read finished results.
            if (running)
            {
                // Closes issued by Finish and ShowDoneWithError pass because they clear running
                // first.
                e.Cancel = true;
                RequestCancel();
            }
        }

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
            // The close goes through Window_Closing, so while DoWork runs it turns into a cancel
            // request.
            this.Close();
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            SetBottomColor((Shape)sender, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            SetBottomColor((Shape)sender, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetBottomColor((Shape)sender, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            // The Cancel shape asks for a cancel. The other shape is Close, which is visible only
            // in the error view.
            if (shape == prrCancel)
            {
                RequestCancel();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// 设置底色；按下时文字变灰，禁用的按钮文字不变
        /// </summary>
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
            // Text colour changes only on hit-testable shapes, so a disabled or pending Cancel
            // keeps its light grey text.
            if (shape.IsHitTestVisible)
            {
                (shape == prrCancel ? txtCancel : txtClose).Foreground = new SolidColorBrush(color == colorBottomActived ? colorFontActived : colorFontNormal);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The window has no frame, so the content is clipped to rounded corners.
            ((UIElement)sender).Clip = new RectangleGeometry(new Rect(e.NewSize), 8, 8);
        }
    }
}
