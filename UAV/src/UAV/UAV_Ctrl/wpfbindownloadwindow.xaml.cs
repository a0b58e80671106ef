/*
 * Modal WPF dialog that lists log directories and logs stored on the flight controller behind
 * CStaticApp.comPort, then saves the ticked logs as .bin files in a chosen folder. On load it
 * closes unless the link is open and the vehicle is disarmed; otherwise it fills the directory
 * list, and picking a directory fills the data grid. The export button starts downloadThread,
 * which runs downloadsinglethread and GetLog for each ticked row. While that runs,
 * comPort_Progress feeds updateDisplay and SetProgressBar, which push their changes to the UI
 * thread through the Dispatcher. The status field gates new exports, and the close and cancel
 * actions abort the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using log4net;
using System.Windows.Threading;
using System.Threading;

namespace UAV.UAV_Ctrl
{
    public partial class WPFBinDownloadWindow : Window
    {
        /// <summary>
        /// Gates Export_Pos_Button_Click, which starts an export only while this is Done;
        /// Window_Loaded and Button_Cancel_Click set it to Done, and GetLog sets it to Reading for
        /// each transfer.
        /// </summary>
        serialstatus status;
        /// <summary>
        /// Directory picked in lb_direcotory; GetLog passes it with each log request.
        /// </summary>
        string selectedDir;
        string[] log_dir_list;
        /// <summary>
        /// Raw entries from the last GetLogListReport; the grid is bound to bin_list_logstruct,
        /// which is built from them.
        /// </summary>
        List<MAVLink.mavlink_log_entry_t> bin_log_list;
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string outputPath = null;
        /// <summary>
        /// Id of the log being fetched, used in the progress text and in the error caption.
        /// </summary>
        private int currentlog = 0;
        /// <summary>
        /// Number of ticked rows in the current batch, used in the progress text.
        /// </summary>
        private int totallog = 0;
        /// <summary>
        /// Byte size of the log being fetched; comPort_Progress divides by it to get a percentage.
        /// </summary>
        private uint currentlogsize = 0xFFFFFFFF;
        /// <summary>
        /// Last clamped percentage passed to SetProgressBar.
        /// </summary>
        private uint _percentage = 0;
        //存储日志列表选择数据
        private List<logstruct> bin_list_logstruct = new List<logstruct>();
        /// <summary>
        /// Worker for one batch download; a started thread cannot be started again, so a new one is
        /// built whenever the previous one has ended.
        /// </summary>
        private Thread downloadThread;

        public WPFBinDownloadWindow()
        {
            InitializeComponent();

            // Owned by the main window and kept off the taskbar so it behaves as a child dialog of
            // the app.
            this.Owner = Application.Current.MainWindow;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ShowInTaskbar = false;
        }

        #region 读取日志列表并显示
        /// <summary>
        /// 读取飞控日志目录列表
        /// </summary>
        void GetBinLogDirList()
        {
            try
            {
                // Blocking request to the flight controller; any exception here shows an error and
                // closes the window.
                log_dir_list = CStaticApp.comPort.GetBinLogDirectoryReport();

                foreach (var dir in log_dir_list)
                {
                    //向listbox添加文件夹
                    ListBoxItem item = new ListBoxItem();
                    item.Content = dir;
                    // Each directory name is kept both as the shown text and in Tag.
                    item.Tag = dir;
                    this.lb_direcotory.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString() + ex.StackTrace);
                CustomMessageBox.Show(Strings.ErrorLogList, Strings.ERROR);
                this.Close();
            }
        }

        #endregion
        #region 去除父子线程的限制
        /// <summary>
        /// Called from the worker thread: the value is clamped to 100 and scaled to the width of
        /// rectPro1, and the resize is queued to the UI thread with Invoke. Example: ActualWidth
        /// 400 and 50 gives a bar 200 wide and a label 195 wide.
        /// </summary>
        public void SetProgressBar(UInt32 Percentage)
        {
            if (Percentage > 100)
            {
                Percentage = 100;
            }
            _percentage = Percentage;

            //设置当前progress的宽度
            double wRect = this.rectPro1.ActualWidth;
            double wP = wRect * _percentage / 100;

            //在主线程里面跟新UI：
            Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                try
                {
                    // Below 25 the label keeps a fixed width of 20, so the percent text still has
                    // room.
                    if (wP < 25)
                    {
                        txtProgressBar.Width = 20;
                    }
                    else
                    {
                        txtProgressBar.Width = wP - 5;
                    }
                    txtProgressBar.Text = string.Format("{0}%", Percentage);
                    txtProgressBar.TextAlignment = TextAlignment.Right;
                    txtProgressBar.HorizontalAlignment = HorizontalAlignment.Left;
                    raProgressBar.Margin = new Thickness(0, 0, 0, 0);
                    raProgressBar.Width = wP;
                }
                catch { }
            }));
        }
        #endregion
        #region 导出
        /// <summary>
        /// 导出bin点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Export_Pos_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.status == serialstatus.Done)
                {
                    // A running or aborting worker means a batch is still in progress, so a second
                    // click is refused.
                    if (downloadThread.ThreadState == ThreadState.Running ||
                        downloadThread.ThreadState == ThreadState.AbortRequested)
                    {
                        CustomMessageBox.Show(Properties.Resources.TextDownloading);
                        return;
                    }
                    else if(downloadThread.ThreadState == ThreadState.Aborted ||
                        downloadThread.ThreadState == ThreadState.Stopped)
                    {
                        // A thread that has stopped or been aborted cannot be restarted, so a new
                        // one is built; the unstarted thread made in Window_Loaded is used as it
                        // is.
                        downloadThread = new Thread(new ThreadStart(() => downloadsinglethread()));
                        downloadThread.Name = "Log download single thread";
                        downloadThread.SetApartmentState(ApartmentState.STA);
                    }

                    //检测\create导出文件夹
                    try
                    {
                        // The export folder is created on demand; if that fails, the export stops
                        // before the thread starts.
                        if (!Directory.Exists(this.tb_exportFolder.Text))
                            Directory.CreateDirectory(this.tb_exportFolder.Text);
                        outputPath = this.tb_exportFolder.Text;
                    }
                    catch
                    {
                        CustomMessageBox.Show(Properties.Resources.TextExportDirCreaFail);
                        return;
                    }

                    //检测日志列表选中值
                    int nCount = 0;
                    // The loop stops at the first ticked row, since only whether any row is ticked
                    // matters here.
                    for (int i = 0; i < this.bin_list_logstruct.Count; i++)
                    {
                        try
                        {
                            if (nCount > 0)
                                break;
                            if (this.bin_list_logstruct[i].Selected == true)
                                nCount++;
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    if (nCount < 1)
                    {
                        CustomMessageBox.Show(Properties.Resources.TextSelectFileToDownload);
                        return;
                    }


                    // The lists are disabled so that the directory and ticks cannot change while
                    // the worker reads bin_list_logstruct and selectedDir; the worker's finally
                    // block enables them again.
                    this.TXT_status.Text = null;
                    this.lb_direcotory.IsEnabled = false;
                    this.dataGrid1.IsEnabled = false;

                    downloadThread.Start();
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(ex.ToString());
            }
        }
        #endregion
        #region singledown
        /// <summary>
        /// Runs on downloadThread. It copies the ticked rows first, then fetches each log in order. One
        /// failure ends the whole batch.
        /// </summary>
        void downloadsinglethread()//创建新线程委托
        {

            List<CDownload> d_list = new List<CDownload>();
            CDownload d = null;
            for (int i = 0; i < this.bin_list_logstruct.Count; i++)
            {
                try
                {
                    if (this.bin_list_logstruct[i].Selected == true)
                    {
                        d = new CDownload();
                        d.IndexValue = this.bin_list_logstruct[i].Id;
                        // Size is held as text in the grid row; a value that does not parse throws
                        // here, and the catch below leaves that row out of the batch.
                        d.SizeValue = Convert.ToUInt32(this.bin_list_logstruct[i].Size);
                        d.Time = this.bin_list_logstruct[i].Time;
                        d_list.Add(d);
                    }
                }
                catch (Exception ex)
                {
                    //跳过同时导出
                }
            }

            totallog = d_list.Count;

            try
            {
                for (int i = 0; i < d_list.Count; i++)
                {
                    d = d_list[i];
                    int id = d.IndexValue;
                    currentlog = id;
                    currentlogsize = d.SizeValue;//uint32，飞控需要此值

                    // currentlogsize is unsigned, so this catches only a size of 0; such a row is
                    // logged and skipped.
                    if (currentlogsize <= 0)
                    {
                        log.Info("Funtion:downloadsinglethread. currentlogsize不能小于或等于零！！！");
                        continue;
                    }

                    // The bar is reset to 0 before each log and set to 100 once GetLog returns.
                    SetProgressBar(0);
                    GetLog((ushort)id, d.Time);
                    SetProgressBar(100);
                }

                // A forced update, so the completion text appears even within the same second as
                // the last progress message.
                updateDisplay(Properties.Resources.TextComplete, true);
                status = serialstatus.Done;
                Console.Beep();

            }
            catch (Exception ex)
            {
                // On failure the log request is ended through LogReguestEnd if the port is still
                // open, and the error is logged.
                CustomMessageBox.Show(ex.Message, "Obvevia Error in log " + currentlog.ToString());
                //关闭日志下载标志：
                if (CStaticApp.comPort.BaseStream.IsOpen)
                {
                    CStaticApp.comPort.LogReguestEnd();
                }
                log.Error(ex.Message + "\n" + ex.StackTrace);
            }
            finally
            {
                //在主线程里面跟新UI：
                Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    try
                    {
                        this.lb_direcotory.IsEnabled = true;//list dir
                        this.dataGrid1.IsEnabled = true;//list files
                    }
                    catch{}
                }));
            }

        }

        void GetLog(ushort no, string outfilename)
        {
            // The handler is attached only for this transfer, so progress from other requests on
            // the shared port does not drive this window.
            CStaticApp.comPort.Progress += comPort_Progress;

            status = serialstatus.Reading;
            // The call blocks until the whole log has been read into memory.
            MemoryStream ms = CStaticApp.comPort.GetLog(MAVLink.MAV_LOG_REQUEST_CMD.MAV_LOG_REQUEST_DATA, no, selectedDir);

            status = serialstatus.Done;
            CStaticApp.comPort.Progress -= comPort_Progress;

            // The file name comes from the Time text with spaces, '/' and ':' replaced by '-',
            // since file names cannot contain them, followed by the log id. Example: log 3 of
            // 2024/5/1 12:30:05 becomes 2024-5-1-12-30-05_3.
            string fileName = outputPath + Path.DirectorySeparatorChar + (outfilename).Replace(" ", "-").Replace("/", "-").Replace(":", "-") + "_" + no.ToString() + ".bin";
            // FileMode.Create overwrites a file of the same name, so exporting the same log again
            // replaces the earlier copy.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                byte[] data2 = ms.ToArray();
                fs.Write(data2, 0, data2.Length);
                fs.Close();
            }
            ms.Close();
        }


        /// <summary>
        /// Progress callback raised during comPort.GetLog: a positive value is the byte count
        /// received so far, and a negative value only shows the status text.
        /// </summary>
        void comPort_Progress(int progress, string status)
        {
            if (progress > 0)
            {
                //开始时间赋值
                string temp = "";
                string pmodulus = "";
                if (progress < 1024)
                {
                    pmodulus = progress.ToString() + "Bytes"; //单位B
                }
                if (progress < (1024 * 1024))
                {
                    pmodulus = (progress / 1024).ToString() + "KB"; //单位KB
                }
                else
                {
                    pmodulus = (progress / 1024 / 1024).ToString() + "MB";//单位MB
                }

                // The percentage works out as progress * 100 / currentlogsize, since the 0.01
                // factors cancel. Example: 512000 of 1024000 bytes gives 50.
                float pnum = (float)progress * 0.01f;//进度值
                float anum = (float)currentlogsize * 0.01f;//总值
                float fp = (pnum * 100) / anum;//进度百分比
                // The progress text shows the log id, the batch count, the whole percent and the
                // port's status text.
                temp = string.Format(Properties.Resources.TextPosProgFmt, currentlog, totallog, (int)fp, status);

                updateDisplay(temp);
                SetProgressBar((uint)fp);
            }
            else if (progress < 0)
            {
                updateDisplay(status);
            }
        }
        #endregion
        #region 多线程更新控件

        /// <summary>
        /// Time of the last posted status message, used by updateDisplay to throttle updates.
        /// </summary>
        private DateTime start = DateTime.Now;
        /// <summary>
        /// A message is posted only when the clock's seconds value differs from that of the last
        /// posted message, or when updateforce is true. Example: after a post at 12:00:05.2, a call
        /// at 05.9 is dropped and one at 06.1 is shown.
        /// </summary>
        private void updateDisplay(string msg, bool updateforce = false)
        {
            //无强制约束或超时才更新显示
            if (!((start.Second != DateTime.Now.Second) | updateforce))
            {
                return;
            }

            //在主线程里面跟新UI：
            Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                try
                {
                    this.TXT_status.Text = msg;
                }
                catch {}
            }));
            // The timestamp moves only when a message is posted, so dropped messages do not delay
            // the next update.
            start = DateTime.Now;
        }

        #endregion
        #region 关闭窗口
        #region 日志导出关闭按钮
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
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        #endregion
        /// <summary>
        /// 保存bin日志：关闭执行
        /// </summary>
        /// <param name="bDialogResult">结果</param>
        private void ToClose(bool bDialogResult)
        {
            // A running download is aborted before closing; setting DialogResult then closes the
            // window and returns the value to the caller of ShowDialog.
            if (downloadThread != null && downloadThread.ThreadState != ThreadState.Aborted)
            {
                downloadThread.Abort();
            }
            DialogResult = bDialogResult;
        }
        #endregion
        #region 拖动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion
        #region 浏览
        /// <summary>
        /// 浏览导出文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browse_Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            // The browser starts in a BIN folder under the application's startup path.
            fbd.SelectedPath = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "BIN";
            System.Windows.Forms.DialogResult result = fbd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                outputPath = fbd.SelectedPath;
                this.tb_exportFolder.Text = fbd.SelectedPath;
            }
        }
        #endregion
        #region 窗体控件赋值
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //判断连接状态，否则退出
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                // The window closes before the message is shown, and the rest of loading is
                // skipped.
                this.Close();
                CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }

            #region 怠速状态
            // Logs are read only while the vehicle is disarmed; if it is armed the dialog closes.
            if (CStaticApp.comPort.MAV.cs.armed)
            {
                Close();
                CustomMessageBox.Show(Properties.Resources.TextOperateInDisarmed);
                return;
            }

            #endregion 
            // Any earlier worker is aborted and waited for, polling every 100 ms, before a fresh
            // thread is built for the first export.
            if (downloadThread != null && downloadThread.ThreadState != ThreadState.Aborted)
            {
                downloadThread.Abort();
                while (downloadThread.ThreadState != ThreadState.Aborted)
                {
                    Thread.Sleep(100);
                }
            }
            downloadThread = new Thread(new ThreadStart(() => downloadsinglethread()));
            downloadThread.Name = "Log download single thread";
            downloadThread.SetApartmentState(ApartmentState.STA);

            GetBinLogDirList();
            // Setting Done here allows the first export.
            status = serialstatus.Done;
        }
        #endregion
        #region 数据列表动态变更
        private void direcotory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show("连接已断开");
                return;
            }
            // The items were added as ListBoxItem objects and no value path is set, so
            // SelectedValue is the item itself.
            System.Windows.Controls.ListBoxItem item = (System.Windows.Controls.ListBoxItem)this.lb_direcotory.SelectedValue;
            selectedDir = item.Content.ToString();
            //dir列表有选中时才调用
            getDirLogListRunner(item.Content);
        }

        /// <summary>
        /// 获取该文件夹下的日志列表
        /// </summary>
        /// <param name="param"></param>
        private void getDirLogListRunner(object param)
        {
            try
            {
                // Exceptions from GetBinLogList are swallowed here; its own handler shows an error
                // and closes the window.
                GetBinLogList((string)param);

            }
            catch (Exception exception)
            {
            }
        }
        void GetBinLogList(string dir)
        {
            try
            {
                bin_log_list = CStaticApp.comPort.GetLogListReport(MAVLink.MAV_LOG_REQUEST_CMD.MAV_REMOTE_LOG_DATA_BLOCK_STOP, dir);
                this.bin_list_logstruct.Clear();
                for (int i = 0; i < bin_log_list.Count; i++)
                {
                    MAVLink.mavlink_log_entry_t m = bin_log_list[i];

                    // Empty logs are not listed, so they can never be ticked.
                    if (m.size == 0)
                        continue;

                    // Only the entry at index 0 of the report starts ticked, so if that entry has
                    // size 0, no row starts ticked. time_utc is read as seconds since the Unix
                    // epoch, so 86400 gives 2 January 1970 00:00 UTC in current-culture text.
                    // Sizekb uses integer division, so 1500 bytes shows as 1.
                    bin_list_logstruct.Add(new logstruct(m.id, ((i == 0) ? true : false), new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(m.time_utc).ToString(), m.size.ToString(), (m.size / 1024).ToString()));
                }

                // ItemsSource is cleared first so the grid rebuilds its rows, because the same
                // List instance is assigned again and a List raises no change notifications.
                this.dataGrid1.ItemsSource = null;
                this.dataGrid1.ItemsSource = this.bin_list_logstruct;


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString() + ex.StackTrace);
                CustomMessageBox.Show(Strings.ErrorLogList, Strings.ERROR);
                this.Close();
            }
        }

        /// <summary>
        /// Cancel aborts the worker and resets the lists, texts and status so that another export
        /// can be started.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (downloadThread != null && downloadThread.ThreadState != ThreadState.Aborted)
            {
                downloadThread.Abort();
            }

            this.lb_direcotory.IsEnabled = true;
            this.dataGrid1.IsEnabled = true;
            this.TXT_status.Text = null;
            this.txtProgressBar.Text = null;
            this.status = serialstatus.Done;
        }

        /// <summary>
        /// Transfer states; the shown code sets only Reading and Done.
        /// </summary>
        enum serialstatus
        {
            Connecting,
            Createfile,
            Closefile,
            Reading,
            Waiting,
            Done
        };

        /// <summary>
        /// Per-log request data copied from a ticked row: the log id, the byte size and the time
        /// text used in the file name.
        /// </summary>
        public class CDownload
        {
            public int IndexValue { get; set; }
            public uint SizeValue { get; set; }
            public string Time { get; set; }
        }
        /// <summary>
        /// Row bound to dataGrid1: Selected is the tick state read by the export code, and Size
        /// holds the byte count as text.
        /// </summary>
        class logstruct
        {
            public logstruct(int id, bool selected,string time, string size, string sizekb) { Id = id; Selected = selected; Time = time; Size = size; Sizekb = sizekb; }
            public int Id { get; set; }
            public bool Selected { get; set; }
            public string Time { get; set; }
            public string Size { get; set; }
            public string Sizekb { get; set; }
        }
        #endregion
    }
}
