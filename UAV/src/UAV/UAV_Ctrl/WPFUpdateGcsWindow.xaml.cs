/*
 * Downloads a ground-station installer over HTTP into a chosen folder and offers to run it, inside
 * a borderless WPF dialog. Clicking the action rectangle calls HandleButtonEvent, which starts a
 * background STA thread; that thread raises DoWork, wired in the constructor to
 * DownloadUAVGCS_DoWork, which fetches the file through DownloadFile. The worker reports through
 * UpdateProgressAndStatus into _progress and _status under locker, and a 200 ms WinForms timer
 * copies them into the UI, while a 50 ms marquee timer animates the bar whenever Style is Marquee.
 * Cancelling sets doWorkArgs.CancelRequested, which the download loop polls; Running and
 * CloseRequest let a close click wait for the worker to finish.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using UAV.Controls;
using UAV.Properties;
using System.Windows.Forms;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for WPFUpdateGcsWindow.xaml
    /// </summary>
    public partial class WPFUpdateGcsWindow : Window
    {
        /// <summary>
        /// Base URL for installers, read from the ReleaseServer app setting with a fallback;
        /// "download/" is appended directly, so the setting must end with a slash.
        /// </summary>
        private static readonly string UPDATE_PATH = (System.Configuration.ConfigurationManager.AppSettings["ReleaseServer"] ?? "http://203.0.113.10:8080/") + "download/";
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); // Used to log messages

        #region win32
        [DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        // Import the SetWindowPos API
        [DllImport("User32.dll", EntryPoint = "SetWindowPos")]
        public static extern int SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);


        /// <summary>
        /// Window-long index that changes a window's owner; SetOwner uses it with SetWindowLong.
        /// The SWP values below are flags for SetWindowPos.
        /// </summary>
        private const int GWL_HWNDPARENT = -8;
        private const int SWP_ASYNCWINDOWPOS = 0x4000;
        private const int SWP_NOSIZE = 1;
        private const int SWP_NOZORDER = 0x4;
        private const int SWP_NOMOVE = 0x2;
        private const int SWP_SHOWWINDOW = 0x0040;
        #endregion

        /// <summary>
        /// The worker thread raises this with two arguments, so passdata keeps its null default.
        /// </summary>
        public delegate void DoWorkEventHandler(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null);

        /// <summary>
        /// Set to null for main window as owner
        /// </summary>
        public Window CustomOwner { get; set; }

        public event DoWorkEventHandler DoWork;
        /// <summary>
        /// Shared by the worker, the download loop and the UI handlers as the cancellation channel.
        /// RunBackgroundOperationAsync replaces it with a fresh instance on each run, which clears
        /// any earlier cancel flag.
        /// </summary>
        public UAV.Controls.ProgressWorkerEventArgs doWorkArgs;

        public string Version { get; set; }
        public string ProductType { get; set; }

        /// <summary>
        /// Last progress posted by the worker and read by timer1_Tick; guarded by locker, and -1
        /// makes the timer switch the bar to marquee.
        /// </summary>
        internal int _progress = 0;
        /// <summary>
        /// True while the worker thread runs; it decides whether the action button and the close
        /// image start, cancel or close.
        /// </summary>
        private bool Running = false;
        private string outputPath = null;
        /// <summary>
        /// Set when the close image is clicked mid-download, so the worker closes the dialog once
        /// DoWork returns.
        /// </summary>
        private bool CloseRequest = false;
        /// <summary>
        /// Last value passed to SetProgressBar; marquee_Tick advances the sweep from it.
        /// </summary>
        private int _percentage;

        protected WindowStartupLocation StartPosition
        {
            get { return this.WindowStartupLocation; }
            set { this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen; }
        }

        /// <summary>
        /// Refreshes the UI once right away instead of waiting for the first 200 ms tick, then
        /// starts polling and the worker thread.
        /// </summary>
        public void RunBackgroundOperationAsync()
        {
            timer1_Tick(null, null);
            timer1.Start();
            doWorkArgs = new UAV.Controls.ProgressWorkerEventArgs();

            // An STA thread is used so the handler can open dialogs; it runs in parallel with the
            // UI thread, which keeps updating progress.
            Thread bw = new Thread(RunBackgroundOperation);

            bw.SetApartmentState(ApartmentState.STA);
            bw.Start(); // run it in parallel

            // Under the Mono runtime the window is made 25 units taller.
            Type mono = Type.GetType("Mono.Runtime");
            if (mono != null)
            {
                this.Height = this.Height + 25;
            }
        }

        /// <summary>
        /// Guards _progress and _status, which the worker writes and the UI timer reads.
        /// </summary>
        internal object locker = new object();
        internal string _status = "";

        // background process
        private void RunBackgroundOperation(Object o)
        {
            Running = true;
            log.Info("RunBackgroundOperation");

            try
            {
                Thread.CurrentThread.Name = "ProgressReporterDialogue Background thread";
            }
            catch (Exception)
            {
            }// unable to name the thread
            try
            {
                log.Info("DoWork");

                // Any exception from the handler is swallowed below, so the UI reset after it
                // always runs.
                if (DoWork != null) DoWork(this, doWorkArgs); //开始执行文件下载

                log.Info("DoWork Done");
            }
            catch (Exception ex)
            {
            }

            marquee.Stop();
            // Marshalled to the UI thread because this code runs on the worker; it re-enables the
            // action rectangle and restores its label for another attempt.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                prrCancel.IsHitTestVisible = true;
                btn.Foreground = Brushes.White;
                btn.Text = "立即下载";
            }));

            Running = false;

            // Honours a close click made while the download ran; ToClose must run on the UI
            // thread.
            if (CloseRequest)
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    ToClose(false);
                }));
            }
        }

        private System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer marquee = new System.Windows.Forms.Timer();

        /// <summary>
        /// Width of the moving block drawn in marquee mode.
        /// </summary>
        int BarSize = 40;

        /// <summary>
        /// Fill colours for the action rectangle in its normal, pressed and hover states, followed
        /// by label colours; SetBottomColor compares against these.
        /// </summary>
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        ProgressBarStyle _style = ProgressBarStyle.Continuous;


       
        /// <summary>
        /// The folder in tb_output is the default download target until the user browses for
        /// another. timer1 is enabled here, so status polling runs as soon as the dialog opens,
        /// while the marquee timer starts only through the Style setter.
        /// </summary>
        public WPFUpdateGcsWindow(string ver,string producttype)
        {
            InitializeComponent();
            Version = ver;
            ProductType = producttype;


            Style = ProgressBarStyle.Continuous;
            this.ImgClose.Source =
                CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ShowInTaskbar = false;
            doWorkArgs = new UAV.Controls.ProgressWorkerEventArgs();
            this.DoWork += new DoWorkEventHandler(DownloadUAVGCS_DoWork);
            outputPath = this.tb_output.Text;
            this.txtTip.Text = UAV.Properties.Resources.TextAskGCSUpdate + UAV.Properties.Resources.TextNewVerNum + this.Version;

            this.timer1.Enabled = true;
            this.timer1.Tick += new EventHandler(timer1_Tick);
            this.timer1.Interval = 200;
            this.marquee.Interval = 50;
            this.marquee.Tick += new EventHandler(marquee_Tick);
        }

        /// <summary>
        /// Runs on the worker thread. The file name is ProductType_Version_CH.exe both on disk and
        /// on the server; for example, type X and version 1.2 are fetched from UPDATE_PATH +
        /// "X/X_1.2_CH.exe".
        /// </summary>
        private void DownloadUAVGCS_DoWork(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {

                string gcsfile = outputPath + Path.DirectorySeparatorChar + ProductType + "_" + this.Version + "_CH.exe";
  

                DownloadFile(UPDATE_PATH+ProductType +"/"+ ProductType + "_" + this.Version + "_CH.exe", gcsfile);
                                 

                // A cancelled download leaves a partial file, so it is deleted. force is set
                // because UpdateProgressAndStatus drops unacknowledged updates once cancel has
                // been requested.
                if (e.CancelRequested)
                {
                    if (File.Exists(gcsfile))
                        File.Delete(gcsfile);
                    UpdateProgressAndStatus(0, "", true);
                    return;
                }

                if (!File.Exists(gcsfile))
                    throw new Exception("安装文件不存在");

                // The question is asked on the main window's dispatcher and waits for the answer.
                // Yes launches the installer and ends this process.
                CStaticApp.cdapp.WinWPF.Dispatcher.Invoke(new System.Action(() =>
                {

                    if (System.Windows.Forms.DialogResult.Yes == System.CustomMessageBox.Show("安装文件已下载，是否关闭程序并更新？", UAV.Properties.Resources.TextProductName, System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        System.Diagnostics.Process.Start(gcsfile);
                        System.Environment.Exit(0);
                    }
                }));

            }
            catch (Exception ex)
            {
                // Download, file or network failures end up here; the message is shown and the
                // status is reset to zero with a failure text.
                System.CustomMessageBox.Show("下载地面站失败:\n" + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                UpdateProgressAndStatus(0, "下载地面站失败", false);
            }
        }

        /// <summary>
        /// Reads the whole response into one in-memory buffer sized from Content-Length, then
        /// writes it to localFile in one call. A missing target folder is created first.
        /// </summary>
        private void DownloadFile(string remoteFile, string localFile)
        {
            var remoteUri = remoteFile;
            var fileName = localFile;
            string Path = System.IO.Path.GetDirectoryName(fileName);
            if(!Directory.Exists(Path))
                Directory.CreateDirectory(Path);

            System.Net.WebRequest request = System.Net.WebRequest.Create(remoteUri);
            // The request and each stream read or write time out after 10 seconds.
            request.Timeout = 10000;
            request.Proxy = null;  //设为NULL的时候下载速度更快
            System.Net.WebResponse response = request.GetResponse();
            // An empty response creates an empty file and skips the read loop.
            if (response.ContentLength == 0)
            {
                File.Create(fileName);
                return;
            }

            long ContentLength = response.ContentLength;
            using (Stream InputStream = response.GetResponseStream())
            {
                InputStream.ReadTimeout = 10000;
                InputStream.WriteTimeout = 10000;
                StreamReader mStreamReader = new StreamReader(InputStream);
                byte[] totalBytes = new byte[ContentLength];
                int noOfBytesToRead = totalBytes.Length;
                int bytesDownloaded = 0;
                DateTime lastupdate = DateTime.MinValue;

                // Reads until the buffer is full, the server closes the stream (Read returns 0) or
                // cancel is requested. On cancel the whole buffer is still written, and the caller
                // then deletes the file.
                while (noOfBytesToRead > 0)
                {
                    if (doWorkArgs.CancelRequested)
                    {
                        break;
                    }
                    int n = InputStream.Read(totalBytes, bytesDownloaded, noOfBytesToRead);
                    if (n == 0)
                    {
                        break;
                    }
                    bytesDownloaded += n;
                    noOfBytesToRead -= n;
                    // Progress is reported at most every 100 ms; lastupdate starts at MinValue so
                    // the first chunk reports immediately.
                    if (lastupdate.AddMilliseconds(100) < DateTime.Now)
                    {
                        UpdateDownloadProgressAndStatus(bytesDownloaded, (int)ContentLength);
                        lastupdate = DateTime.Now;
                    }


                }
                // The write covers the full buffer length even if fewer bytes arrived.
                FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
                fs.Write(totalBytes, 0, totalBytes.Length);
                InputStream.Close();
                mStreamReader.Close();
                fs.Close();
            }

        }

        /// <summary>
        /// Turns byte counts into a percentage and a "done/total" text. The multiply uses long
        /// because 50 MB × 100 is 5,242,880,000, which is past int.MaxValue.
        /// </summary>
        private void UpdateDownloadProgressAndStatus(int down, int all)
        {
            UpdateProgressAndStatus(Convert.ToInt32(down * 100L / all),
                string.Format("{0}/{1}", FormatFileSizeDescription(down),
                FormatFileSizeDescription(all)), false);
        }

        /// <summary>
        /// Values above 1 MB show in M and values above 1 KB in K, both to two decimals; for
        /// example 1536 gives "1.5K", 5242880 gives "5M", and exactly 1024 gives "1024B".
        /// </summary>
        private static string FormatFileSizeDescription(int bytes)
        {
            if (bytes > 1048576)
            {
                return string.Format("{0}M", Math.Round(bytes / (1.0 * 1024 * 1024), 2, MidpointRounding.AwayFromZero));
            }
            else if (bytes > 1024)
            {
                return string.Format("{0}K", Math.Round(bytes / 1024.0, 2, MidpointRounding.AwayFromZero));
            }
            else
            {
                return string.Format("{0}B", bytes);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetOwner();
        }

        /// <summary>
        /// Makes the application's main window the native owner of this dialog through
        /// GWL_HWNDPARENT, keeping the dialog above it. The handle is read on the main window's
        /// dispatcher, and nothing changes if either handle is zero or both are the same.
        /// </summary>
        private void SetOwner()
        {
            System.IntPtr hWnd = new WindowInteropHelper(this).Handle;
            IntPtr hParent = IntPtr.Zero;

            if (CustomOwner == null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke((MethodInvoker)(() =>
                {
                    hParent = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                }));
            }
            else
            {
                CustomOwner.Dispatcher.Invoke((MethodInvoker)(() =>
                {
                    hParent = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                }));
            }

            if (hWnd != System.IntPtr.Zero &&
                hParent != System.IntPtr.Zero && hWnd != hParent)
            {
                SetWindowLong(hWnd, GWL_HWNDPARENT, hParent.ToInt32());
                this.Activate();
            }
        }

        /// <summary>
        /// While in marquee mode, each 50 ms tick moves the block by 100 / 50 = 2 percent and wraps
        /// to 0 after 100, so one sweep takes about 51 ticks, roughly 2.5 seconds.
        /// </summary>
        void marquee_Tick(object sender, EventArgs e)
        {
            // only handle marquee
            if (Style == System.Windows.Forms.ProgressBarStyle.Marquee)
            {
                var width = 100;
                var movement = width / (50);

                var percent = _percentage + movement;

                if (percent > 100)
                    percent = 0;
                if (percent < 0)
                    percent = 0;

                this.SetProgressBar(percent);
            }
        }

        /// <summary>
        /// Runs on the UI thread every 200 ms and copies the worker's progress and status under the
        /// lock. A progress of -1 means the size is unknown and switches the bar to marquee;
        /// otherwise the bar shows the value as a percentage.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            // update our parent window as needed

            var localprogress = -1;

            lock (locker)
            {
                localprogress = _progress;
                txtContent.Text = _status;
            }


            if (localprogress == -1)
            {
                Style = System.Windows.Forms.ProgressBarStyle.Marquee;
                return;
            }

            Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            try
            {
                SetProgressBar(localprogress);
            }
            catch { }
        }
        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// If no download is running this closes the dialog; otherwise it cancels the download and
        /// asks the worker to close the dialog when it finishes.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            if (!Running)
            {
                //退出
                ToClose(false);
                return;
            }
            else
            {
                CloseRequest = true;
                prrCancel.IsHitTestVisible = false;
                btn.Foreground = Brushes.LightGray;
                btn.Text = UAV.Properties.Resources.TextCanceling;
                Style = ProgressBarStyle.Marquee;
                doWorkArgs.CancelRequested = true;
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and gives that value to the
        /// caller.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            DialogResult = bDialogResult;

        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);

        }
        private void TextBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var textblock = (System.Windows.Controls.TextBlock)sender;
            SetBottomColor(textblock.Name, colorBottomHover);
        }

        /// <summary>
        /// The pressed colour also greys the label, while every other state uses the normal label
        /// colour.
        /// </summary>
        private void SetBottomColor(System.Windows.Shapes.Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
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
        /// Only the action rectangle has a label, and it is recoloured only while the rectangle is
        /// hit-testable, so the grey "cancelling" label is kept during cancellation.
        /// </summary>
        private void SetTextBlockColor(System.Windows.Shapes.Shape shape, Color color)
        {
            System.Windows.Controls.TextBlock textblock = null;
            var rectName = shape.Name;
            if (rectName == "prrCancel" && prrCancel.IsHitTestVisible == true) textblock = btn;
            if (textblock != null)
            {
                textblock.Foreground = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// Lets hovering over the txtCancel label highlight the action rectangle behind it.
        /// </summary>
        private void SetBottomColor(string name, Color color)
        {
            System.Windows.Shapes.Shape shape = null;
            if (name == "txtCancel") shape = prrCancel;
            if (shape != null)
            {
                SetBottomColor(shape, color);
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToClose(false);
        }

        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {           
            ToClose(true);
        }

        /// <summary>
        /// The action rectangle either cancels a running download or starts a new one. A start
        /// needs a non-empty output folder, and the label changes to the cancel text before the
        /// worker starts.
        /// </summary>
        private void HandleButtonEvent(System.Windows.Shapes.Shape shape)
        {
            System.Console.WriteLine(shape.Name);
            string name = shape.Name;
            switch (name)
            {
                case "prrCancel":
                    //取消按钮
                    if (Running)
                    {
                        prrCancel.IsHitTestVisible = false;
                        btn.Foreground = Brushes.LightGray;
                        btn.Text = UAV.Properties.Resources.TextCanceling;
                        Style = ProgressBarStyle.Marquee;
                        doWorkArgs.CancelRequested = true;
                    }
                    else
                    {
                        if (outputPath == null || outputPath == "")
                        {
                            System.CustomMessageBox.Show(UAV.Properties.Resources.TextDirecteryToStoreInstallPackage, UAV.Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return;
                        }
                        btn.Text = UAV.Properties.Resources.TextCancel;

                        RunBackgroundOperationAsync();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Values above 100 are clamped. In continuous mode the bar is percent × track width; with
        /// a 300-wide track, 50% gives 150, and the percent label is 145 wide and right-aligned so
        /// it ends just inside the bar, with a minimum width of 20 below a 25-wide bar.
        /// </summary>
        private void SetProgressBar(int Percentage)
        {
            if (Percentage > 100)
                Percentage = 100;

            _percentage = Percentage;
            if (Style != ProgressBarStyle.Marquee)
            {
                double totalWidth = rectPro1.ActualWidth;
                double barWidth = totalWidth * Percentage / 100;
                if (barWidth < 25)
                    txtProgressBar.Width = 20;
                else
                    txtProgressBar.Width = barWidth - 5;

                txtProgressBar.Text = string.Format("{0}%", Percentage);
                txtProgressBar.TextAlignment = System.Windows.TextAlignment.Right;
                txtProgressBar.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                raProgressBar.Margin = new Thickness(0, 0, 0, 0);
                raProgressBar.Width = barWidth;

            }
            else
            {
                double totalWidth = rectPro1.ActualWidth;             
                // In marquee mode a 40-wide block slides across the track. With a 300-wide track,
                // 0% puts it at -40 (out of view on the left), 50% at 130, and 100% at 300 (out of
                // view on the right).
                double barLeft = (totalWidth + BarSize) * Percentage / 100 - BarSize;

                raProgressBar.Width = BarSize;
                raProgressBar.Margin = new Thickness(barLeft, 0, 0, 0);
            }
        }

        /// <summary>
        /// Starts or stops the marquee timer to match the style, then redraws the bar from
        /// _progress, which also resets the marquee sweep position.
        /// </summary>
        private ProgressBarStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                if (_style == ProgressBarStyle.Marquee)
                {
                    if (!marquee.Enabled)
                        marquee.Start();
                }
                else
                {
                    if (marquee.Enabled)
                        marquee.Stop();
                }
                SetProgressBar(_progress);
                this.InvalidateVisual();
            }
        }

        public string Text
        {
            get { return txtContent.Text; }
            set { txtContent.Text = value; }
        }


        /// <summary>
        /// Updates the progress bar, and the status coming from the DoWork thread. After cancel has been pressed, updates are ignored unless the cancel was acknowledged or force is set
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="status"></param>
        /// <param name="force"></param>
        public void UpdateProgressAndStatus(int progress, string status, bool force = false)
        {
          

            if (doWorkArgs.CancelRequested)
            {
                if (!doWorkArgs.CancelAcknowledged && !force)
                {
                    return;
                }
            }

            lock (locker)
            {
                _progress = progress;
                _status = status;
            }
        }

        /// <summary>
        /// Fills the bar to 100%, leaves it visible for one second on the calling thread, then
        /// closes the dialog on the UI thread.
        /// </summary>
        private void ShowDone()
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                Style = ProgressBarStyle.Continuous;
                SetProgressBar(100);
            }));
            System.Threading.Thread.Sleep(1000);
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.Close();
            }));
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btn_browse_ClickEvent(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog DirDlg = new System.Windows.Forms.FolderBrowserDialog();
            DirDlg.Description = UAV.Properties.Resources.TextFileDirectery;

            if (DirDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Updates both the text box and the folder the download will use.
                outputPath = tb_output.Text = DirDlg.SelectedPath;
            }

        }

        /// <summary>
        /// Clips the window to a rectangle with 8-unit rounded corners at its new size.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            System.Windows.Rect rect = new System.Windows.Rect(e.NewSize); //奇怪的是正常无自定义边框的窗体的	e.NewSize 不包含边框的
            System.Windows.Media.RectangleGeometry geometry = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            ((UIElement)sender).Clip = geometry;
        }
    }
}
