/*
 * Runs a caller-supplied DoWork handler on a separate STA thread while showing a modal progress
 * dialog on the UI thread, and closes or switches to an error layout when the handler returns. The
 * handler reports progress through UpdateProgressAndStatus, which stores a value and a status text
 * under a lock. A 200 ms timer copies them to the screen, and a progress of -1 switches the bar to
 * a sliding marquee block driven by a 50 ms timer. After DoWork returns, the worker checks cancel
 * flags and ErrorMessage in a fixed order. Depending on the result, it closes the window, shows
 * the error layout, or shows 100% for a second and then closes. The Cancel and connection-choice
 * links only set fields on doWorkArgs, so the handler must poll them; DoWork must be attached
 * before RunBackgroundOperationAsync is called.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using System.Windows.Input;
using System.Threading;
using UAV.Properties;
using System.Windows.Shapes;
using UAV.UAV_Ctrl;
using System.Windows.Media.Effects;
using log4net;
using Transitions;
using UAV.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 进度条窗口
    /// </summary>
    public partial class WPFScanCommsWindow : Window
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public enum ComType
        {
            UAV_BOOTLOADER = 0,
            UAV_FIRMWARE = 1,
            OTHERS = 2,
        };

        /// <summary>
        /// 窗口启动位置
        /// </summary>
        public WindowStartupLocation StartPosition
        {
            get { return this.WindowStartupLocation; }
            // Any assignment sets CenterScreen, whatever value is passed, so the getter reports
            // CenterScreen after any set.
            set { this.WindowStartupLocation = WindowStartupLocation.CenterScreen; }
        }

        private Exception workerException = null;
        /// <summary>
        /// Shared by the UI thread and the worker thread; the UI thread sets CancelRequested and
        /// Message, and the worker reads CancelRequested, CancelAcknowledged and ErrorMessage after
        /// DoWork returns.
        /// </summary>
        public UAV.Controls.ProgressWorkerEventArgs doWorkArgs;

        /// <summary>
        /// 跨线程操作
        /// </summary>
        public bool Running;
        /// <summary>
        /// Blocks the caller until the dialog closes. The worker thread starts before ShowDialog,
        /// so its Dispatcher.Invoke calls wait until ShowDialog begins processing the dispatcher
        /// queue.
        /// </summary>
        public void RunBackgroundOperationAsync()
        {
            //首次显示进度条
            timer1_Tick(null, null);
            // The tick just above runs synchronously so the current status and bar style are on
            // screen before the first 200 ms interval.
            timer1.Start();
            //创建新线程
            Thread oBackgroundThread = new Thread(new ParameterizedThreadStart(RunBackgroundOperation));
            //单线程公寓状态============
            oBackgroundThread.SetApartmentState(ApartmentState.STA);
            //开启新线程
            oBackgroundThread.Start();
            // Mono.Runtime is only found when running under Mono, where the window is made 25
            // units taller.
            Type type = Type.GetType("Mono.Runtime");
            if (type != null)
            {
                this.Height += 25;
            }
            // Returns when Close is called or DialogResult is set; both timers are then stopped so
            // no tick runs against a closed window.
            this.ShowDialog();
            timer1.Stop();
            marquee.Stop();
        }

        /// <summary>
        /// 线程1：开启工作
        /// </summary>
        private void RunBackgroundOperation(Object o)
        {
            Running = true;
            log.Info("RunBackgroundOperation");
            // Setting a thread's Name a second time throws, so the failure is swallowed rather
            // than ending the thread.
            try { Thread.CurrentThread.Name = "ProgressReporterDialogue Background thread"; }
            catch { }
            try
            {
                // If marshalling to the UI thread throws, the thread clears Running and exits
                // without ever running DoWork.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //标记一下当前控件的位图缓存失效，控件强制重绘
                    this.InvalidateVisual();
                }));
            }
            catch 
            {
                Running = false;
                return;
            }
            log.Info("Focus ctl ");

            //在UI线程上设置焦点
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    log.Info("in focus invoke");
                    if (!this.IsFocused)
                    {
                        this.Focus();
                    }
                }));
            }
            catch 
            {
                Running = false;
                return;
            }
            //完成工作
            try
            {
                log.Info("DoWork");
                if (this.DoWork != null)
                {
                    // The handler runs on this background thread, so it must reach controls
                    // through the Dispatcher; passdata stays at its default of null here.
                    this.DoWork(this, doWorkArgs);
                }
                log.Info("DoWork Done");
            }
            catch (Exception exc)
            {
                // On an exception, the timers stop first so no later tick overwrites the error
                // layout.
                timer1.Stop();
                marquee.Stop();
                //显示出错处理后程序的动作
                ShowDoneWithError(exc, doWorkArgs.ErrorMessage);
                Running = false;
                return;
            }
            timer1.Stop();
            marquee.Stop();
            try
            {
                // A final tick on the UI thread shows the last progress and status reported before
                // the outcome is chosen.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //动效完毕显示进度完成
                    timer1_Tick(null, null);
                }));
            }
            catch
            {
                Running = false;
                return ;
            }
            // The order matters. For example, with CancelRequested true, CancelAcknowledged false
            // and ErrorMessage set, the error layout wins over the plain-cancel close further
            // down.
            if (doWorkArgs.CancelRequested && doWorkArgs.CancelAcknowledged)
            {
                Running = false;
                // BeginInvoke queues the close without waiting, so this thread can return at once.
                Dispatcher.BeginInvoke(new System.Action(
              () =>
          {
               this.Close();
            }), null);
                return;
            }
            if (!string.IsNullOrEmpty(doWorkArgs.ErrorMessage))
            {
                ShowDoneWithError(null, doWorkArgs.ErrorMessage);
                Running = false;
                return;
            }
            if (doWorkArgs.CancelRequested)
            {
                Dispatcher.BeginInvoke(new System.Action(
              () =>
                {
                   this.Close();
                }), null);
                Running = false;
                return;
            }
            ShowDone();
            Running = false;
        }

        //跨线程锁
        internal object locker = new object();
        //进度值
        internal int _progress = -1;
        //状态文本
        internal string _status = "";
        /// <summary>
        /// 计时器
        /// </summary>
        System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();
        /// <summary>
        /// The intervals are set in the constructor: timer1 polls shared progress every 200 ms, and
        /// marquee moves the sliding block every 50 ms while Style is Marquee.
        /// </summary>
        System.Windows.Forms.Timer marquee = new System.Windows.Forms.Timer();
        /// <summary>
        /// 滚动样式下进度块的宽度
        /// </summary>
        public int BarSize = 40;
        #region 变量
        /// <summary>
        /// 默认背景色（灰蓝）
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(0x17, 0x31, 0x4E);
        /// <summary>
        /// 鼠标点击背景色（暗蓝）
        /// </summary>
        private Color colorBottomActived = Color.FromRgb(0x0F, 0x22, 0x37);
        /// <summary>
        /// 鼠标经过背景色（深蓝）
        /// </summary>
		private Color colorBottomHover = Color.FromRgb(0x31, 0x58, 0x84);
        /// <summary>
        /// 默认字体色（白色）
        /// </summary>
        private Color colorFontNormal = Color.FromRgb(0xFF, 0xFF, 0xFF);
        /// <summary>
        /// 鼠标点击和鼠标经过字体色（灰色）
        /// </summary>
        private Color colorFontActived = Color.FromRgb(0xAB, 0xAB, 0xAB);

        /// <summary>
        /// 进度条执行时间和数值
        /// </summary>
        System.Windows.Threading.DispatcherTimer dTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Used only by TimeInt and dTimer_Tick to call SetProgressBar once per second.
        /// </summary>
        private delegate void deleSetProgressBar(int Percentage);
        private deleSetProgressBar dSetProgressBar;
        #endregion

        /// <summary>
        /// Owning the application's main window keeps the dialog above it; with ShowInTaskbar off,
        /// the window gets no taskbar entry of its own.
        /// </summary>
        public WPFScanCommsWindow()
        {
            this.InitializeComponent();
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // 设置窗口拥有者
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            // Each window gets its own argument object, so cancel flags from one run never carry
            // into another window.
            doWorkArgs = new Controls.ProgressWorkerEventArgs();
            timer1.Tick += timer1_Tick;
            timer1.Interval = 200;
            marquee.Interval = 50;
            marquee.Tick += new EventHandler(marquee_Tick);
        }
        /// <summary>
        /// 滚动样式下推进进度块
        /// </summary>
        void marquee_Tick(object sender, EventArgs e)
        {
            // Advances the block by barSize / 50 = 2 percent per tick. For example, 98 becomes
            // 100, and the next tick computes 102, which wraps to 0; a full sweep therefore takes
            // 51 ticks, about 2.55 s at 50 ms.
            if (this.Style == System.Windows.Forms.ProgressBarStyle.Marquee)
            {
                int barSize = 100;

                int i = this._percentage + barSize / 50;

                if (i > 100)
                {
                    i = 0;
                }

                // A negative stored percentage also restarts the sweep at 0.
                if (i < 0)
                {
                    i = 0;
                }

                SetProgressBar(i);
            }
        }
        /// <summary>
        /// 使用计时器监视进度条刷新进度
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            int progress = -1;
            // Progress and status are read together under the lock, so a value and its status text
            // always come from the same UpdateProgressAndStatus call.
            lock (locker)
            {
                progress = _progress;
                this.txtContent.Text = _status;
            }
            //进度为-1时使用滚动样式
            if (progress == -1)
            {
                // The style is reapplied on every tick, so the bar follows whether the worker
                // currently reports -1 or a real value.
                this.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            }
            //工序持续反应
            else
            {
                this.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                try
                {
                    // Exceptions from resizing the bar are swallowed so a failed redraw does not
                    // stop the timer's later ticks.
                    SetProgressBar(progress);
                }
                catch { }
            }
        }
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
            // Setting DialogResult ends ShowDialog and closes the window; this is only allowed
            // while the window is shown as a dialog.
            ToClose(false);
        }

        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }
        /// <summary>
        /// 设置底色
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The cast assumes these handlers are attached only to Shape elements.
            System.Windows.Shapes.Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);

        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            // The colour is reset to hover before the action runs, so the button does not stay in
            // its pressed shade.
            HandleButtonEvent(shape);
        }

        private void TextBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock textblock = (TextBlock)sender;
            // The TextBlock's name is mapped to its matching shape, so hovering the label
            // highlights the same button.
            SetBottomColor(textblock.Name, colorBottomHover);
        }

        /// <summary>
        /// 设置底色（通过Shape控件）
        /// </summary>
        /// <param name="shape">Shape控件</param>
        /// <param name="color">底色</param>
        private void SetBottomColor(Shape shape, Color color)
		{
			shape.Fill = new SolidColorBrush(color);
			// Text colour follows the background: the pressed shade gets grey text, and every
			// other shade gets white.
			if (color == colorBottomActived)
			{
				SetTextBlockColor(shape, colorFontActived);
			}
			else
			{
				SetTextBlockColor(shape, colorFontNormal);
			}
		}
        /// <summary>
        /// 设置文本框字体颜色
        /// </summary>
        /// <param name="shape">结合Shape,设置对应颜色</param>
        /// <param name="color">颜色</param>
        private void SetTextBlockColor(Shape shape, Color color)
        {
            TextBlock textblock = null;
            switch (shape.Name)
            {
                case "prrCancel":
                    // Once Cancel is disabled (hit testing off), its label is left alone, so the
                    // LightGray set on cancel is not overwritten.
                    if (prrCancel.IsHitTestVisible)
                    {
                        textblock = this.txtCancel;
                    }
                    break;
                case "prrClose":
                    if (prrClose.IsHitTestVisible)
                    {
                        textblock = this.txtClose;
                    }
                    break;
            }
            if (textblock != null)
            {
                textblock.Foreground = new SolidColorBrush(color);
            }
        }

        //同上，通过文本框的Text设置
        private void SetBottomColor(string name, Color color)
        {
            Shape shape = null;
            // Only txtCancel has a mapped shape; any other name changes nothing.
            if (name == "txtCancel")
            {
                shape = prrCancel;
            }
            if (shape != null)
            {
                SetBottomColor(shape, color);
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Pressing sets DialogResult to false, which already ends ShowDialog.
            ToClose(false);
        }
        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToClose(true);
        }

        //按钮事件处理
        private void HandleButtonEvent(Shape shape)
        {
            Console.WriteLine(shape.Name);
            switch (shape.Name)
            {
                case "prrCancel":
                    // Disables Cancel so it cannot be pressed twice, shows the canceling text and
                    // switches to the marquee. Stopping is left to the handler, which must notice
                    // CancelRequested.
                    prrCancel.IsHitTestVisible = false;
                    txtCancel.Foreground = Brushes.LightGray;
                    txtCancel.Text = UAV.Properties.Resources.TextCanceling;
                    this.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
                    doWorkArgs.CancelRequested = true;
                    break;
                case "prrClose":
                    // Reached from the Close button shown by the error layout.
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// The last value passed to SetProgressBar; marquee_Tick also uses it as the block's
        /// current position.
        /// </summary>
        private int _percentage;
        /// <summary>
        /// 设置进度条的值
        /// </summary>
        /// <param name="Percentage">所要设置的百分比</param>
        public void SetProgressBar(int Percentage)
        {
            // Only the upper bound is clamped; negative values pass through unchanged.
            if (Percentage > 100)
            {
                Percentage = 100;
            }

            this._percentage = Percentage;
            double width;
            double result;

            if (this.Style != System.Windows.Forms.ProgressBarStyle.Marquee)
            {
                width = this.rectPro1.ActualWidth;
                // For example, with a 400-wide track at 50%, result is 200, the label is 195 wide
                // and right-aligned, so the text sits just behind the fill's edge.
                result = width * Percentage / 100;

                if (result < 25)
                {
                    // Below 25 units of fill, the label keeps a fixed width of 20 so the
                    // percentage text still fits.
                    this.txtProgressBar.Width = 20;
                }
                else
                {
                    this.txtProgressBar.Width = result - 5;
                }
                this.txtProgressBar.Text = string.Format("{0}%", Percentage);
                this.txtProgressBar.TextAlignment = TextAlignment.Right;
                this.txtProgressBar.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                this.raProgressBar.Margin = new Thickness(0, 0, 0, 0);
                this.raProgressBar.Width = result;
            }
            else
            {
                width = this.rectPro1.ActualWidth;
                // With a 400-wide track and BarSize 40, 0% gives a margin of -40, which puts the
                // block just left of the track, and 100% gives 400, just past its right end; the
                // block slides fully in and out.
                result = (width + BarSize) * Percentage / 100 - BarSize;
                this.raProgressBar.Width = BarSize;
                this.raProgressBar.Margin = new Thickness(result, 0, 0, 0);
            }
        }

        #region code

        /// <summary>
        /// 用计时器每秒推进一次进度条
        /// </summary>
        private void TimeInt()
        {
            // Sets up a one-second DispatcherTimer that feeds increasing values into
            // SetProgressBar.
            this.dSetProgressBar = new deleSetProgressBar(this.SetProgressBar);
            dTimer.Tick += dTimer_Tick;
            dTimer.Interval = new TimeSpan(0, 0, 1);
            dTimer.Start();
        }

        private int nPercentage;
        void dTimer_Tick(object sender, EventArgs e)
        {
            // The value is passed before it is incremented, and the timer stops once the counter
            // reaches 100, right after 99 has been passed.
            dSetProgressBar(nPercentage++);
            if (nPercentage == 100)
            {
                dTimer.Stop();
            }

        }
        #endregion
        /// <summary>
        /// 进度条样式
        /// </summary>
        private System.Windows.Forms.ProgressBarStyle _style = System.Windows.Forms.ProgressBarStyle.Continuous;
        /// <summary>
        /// 进度条样式
        /// </summary>
        public System.Windows.Forms.ProgressBarStyle Style
        {
            get
            {
                return this._style;
            }
            set
            {
                // Choosing Marquee starts the 50 ms marquee timer; any other style stops it, so
                // the block only moves while Marquee is set.
                this._style = value;
                if (this._style == System.Windows.Forms.ProgressBarStyle.Marquee)
                {
                    this.marquee.Enabled = true;
                    this.marquee.Start();
                }
                else
                {
                    this.marquee.Enabled = false;
                    this.marquee.Stop();
                }
                this.InvalidateVisual();
            }
        }
        /// <summary>
        /// 描述进度信息
        /// </summary>
        public string Text
        {
            set
            {
                // Writes the status text directly, so it must be called on the UI thread. The next
                // timer1 tick replaces it with the stored status.
                this.txtContent.Text = value;
            }
            get
            {
                return this.txtContent.Text;
            }
        }
        /// <summary>
        /// 用户更新进度和描述的方法
        /// </summary>
        public void UpdateProgressAndStatus(int progress, string status)
        {
            // Called from the worker thread. While a cancel is requested but not yet acknowledged,
            // updates are dropped, so the last reported status stays on screen.
            if (this.doWorkArgs.CancelRequested &&
                !this.doWorkArgs.CancelAcknowledged)
            {
                return;
            }
            lock (this.locker)
            {
                // Writing both fields under the lock pairs them for timer1_Tick; passing -1 as
                // progress switches the display to the marquee.
                this._progress = progress;
                this._status = status;
            }
        }

        public event DoWorkEventHandler DoWork;
        /// <summary>
        /// The optional passdata parameter lets the invocation in RunBackgroundOperation pass only
        /// the sender and the arguments.
        /// </summary>
        public delegate void DoWorkEventHandler(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null);

        /// <summary>
        /// 完成工作
        /// </summary>
        private void ShowDone()
        {
            // Runs on the worker thread: the bar is forced to a full continuous 100% on the UI
            // thread first.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //进行工序
                this.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                //100%
                SetProgressBar(100);
            }));
            // The sleep runs on the worker thread, so the UI stays responsive while the full bar
            // stays visible for one second before the close.
            System.Threading.Thread.Sleep(1000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Close();
            }));

        }
        private void ShowDoneWithError(Exception exception, string errorMessage)
        {
            // An empty but non-null message is shown as it is; only null falls back to the default
            // error text.
            string errMessage = errorMessage ?? UAV.Properties.Resources.TextWPFUploadingError;
            //跨线程
            try
            {
                // Replaces the bar and Cancel button with the Close button. The window stays open
                // until the user closes it, and a failed Invoke is ignored.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.caption.Text = UAV.Properties.Resources.TextError;
                    this.txtContent.Text = errMessage;
                    this.rectPro1.Visibility = Visibility.Hidden;
                    this.rectPro2.Visibility = Visibility.Hidden;
                    this.txtProgressBar.Visibility = Visibility.Hidden;
                    this.txtCancel.Visibility = Visibility.Hidden;
                    this.prrCancel.Visibility = Visibility.Hidden;
                    this.txtClose.Visibility = Visibility.Visible;
                    this.prrClose.Visibility = Visibility.Visible;
                }));
            }
            catch { };
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which is checked first.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        //有线连接
        private void tb_selecteCom_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Acts like Cancel but also stores "SelectComByUser" in Message, so code that reads
            // doWorkArgs can tell this choice apart from a plain cancel.
            prrCancel.IsHitTestVisible = false;
            txtCancel.Foreground = Brushes.LightGray;
            txtCancel.Text = UAV.Properties.Resources.TextCanceling;
            this.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            doWorkArgs.CancelRequested = true;
            doWorkArgs.Message = "SelectComByUser";
        }

        //无线连接
        private void tb_selecteWireless_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same as the wired choice above, with "WirelessConnection" stored in Message.
            prrCancel.IsHitTestVisible = false;
            txtCancel.Foreground = Brushes.LightGray;
            txtCancel.Text = UAV.Properties.Resources.TextCanceling;
            this.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            doWorkArgs.CancelRequested = true;
            doWorkArgs.Message = "WirelessConnection";
        }

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The clip is rebuilt on every resize so the 8-unit rounded corners fit the window's
			// new size.
			Rect rect = new Rect(e.NewSize);
			RectangleGeometry clip = new RectangleGeometry(rect, 8, 8);
			((UIElement)sender).Clip = (Geometry)clip;
		}
	}
}
