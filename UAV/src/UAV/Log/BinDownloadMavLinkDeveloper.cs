/*
 * Windows Forms dialog that pulls flight logs from a vehicle over MAVLink, saves each as a .bin
 * file and, unless isBinFile is set, turns its camera-trigger (CAM) records into a POS text file
 * and renames the matching photos. Background threads first fetch the log directory names, then a
 * chosen directory's log list, which fills the grid and the checked list. Download buttons start
 * worker threads that call GetLog for each log. GetLog hands the bytes to ConvertBinRelative,
 * which decodes records through ReadMessage, logEntry and ProcessMessage using the shared
 * logformat table and utcTimeFormat flag, then matches trigger intervals to photo time intervals.
 */
using BSE.Windows.Forms;
using UAV.Controls;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using UAV.Utilities;
using Process = System.Diagnostics.Process;

namespace UAV.Log
{
    /// <summary>
    /// Form state is shared by the UI thread and the worker threads started from Log_Load, listBox1
    /// and the download buttons. t11 holds the selection download thread, so the same button can
    /// start that thread and abort it.
    /// </summary>
    public class BinDownloadMavLinkDeveloper:Form
    {
        /// <summary>
        /// Logger named after this class; it records skipped zero-size logs and errors in the
        /// tb_pos conversion path.
        /// </summary>
        private static readonly ILog log =
             LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Size in bytes of the log being downloaded; comPort_Progress divides by it to get a
        /// percentage. It starts at uint.MaxValue and is reset to it for each log, so when no size
        /// is found the percentage stays near 0 and there is no division by zero.
        /// </summary>
        private uint currentlogsize = uint.MaxValue;
        /// <summary>
        /// Path of the last file GetLog wrote: first the .bin copy, then, when converting, the .txt
        /// POS file.
        /// </summary>
        private string logfile = "";
        /// <summary>
        /// BUT_DLall_Click starts only when this is Done. GetLog sets Reading while it fetches
        /// bytes and Done afterwards.
        /// </summary>
        private serialstatus status = serialstatus.Connecting;
        /// <summary>
        /// In downloadthread this is the log id itself, in downloadsinglethread the 1-based
        /// position in the selection. totallog is the number of logs in the run, and both feed the
        /// "n/m" progress strings.
        /// </summary>
        private int currentlog;
        private int totallog;
        /// <summary>
        /// Record layouts keyed by record name. logEntry fills it from each FMT record and looks up
        /// every other record by type id. It is never cleared, so layouts read from one log stay
        /// for the next, and the CAM entry is rewritten each time a CAM record is seen.
        /// </summary>
        private Dictionary<string, BinaryLog.log_Format> logformat =
            new Dictionary<string, BinaryLog.log_Format>();        
        /// <summary>
        /// Entries from the last log list request; GetLog and downloadthread search it by id for
        /// start time and size. It stays null until GetLogList runs.
        /// </summary>
        private List<MAVLink.mavlink_log_entry_t> log_list;
        private int receivedbytes = 0;
        private object thisLock = new object();
        /// <summary>
        /// Time of the last status update. updateDisplay compares only its seconds field with the
        /// clock's, so messages pass at most once per change of the second unless forced.
        /// </summary>
        private DateTime start = DateTime.Now;
        /// <summary>
        /// Writes the status name and received byte count; any exception from touching the control
        /// is swallowed.
        /// </summary>
        private void ShowStatus() {
            try
            {
                TXT_status.Text = (status.ToString() + " " + receivedbytes.ToString());
            }
            catch { }
        }
        /// <summary>
        /// Set true in the constructor. When true, GetLog returns after saving the .bin copy and
        /// skips the POS conversion and photo handling.
        /// </summary>
        public bool isBinFile;
        /// <summary>
        /// Chosen by GetTimeFormat for each converted log. False selects the 39-byte CAM layout
        /// with a GPS week; true selects the 41-byte layout with packed date and time fields.
        /// logEntry reads it when decoding CAM records and ConvertBinRelative when turning them
        /// into times.
        /// </summary>
        private bool utcTimeFormat;
        private bool verifydata;

        /// <summary>
        /// One checked grid row, holding its log id and size in bytes. downloadsinglethread
        /// collects these before any download starts, so the grid is not read again during the
        /// loop.
        /// </summary>
        public class CDownload
        {
            public int IndexValue { set; get; }
            public uint SizeValue { set; get; }
            public CDownload() { }
        }
        /// <summary>
        /// Order matters here. InitializeComponent creates the controls, SetLanguage then replaces
        /// texts and the format combo items, and only after that can cb_format.SelectedIndex be set
        /// to the first entry.
        /// </summary>
        public BinDownloadMavLinkDeveloper() {
            isBinFile = true;
            InitializeComponent();
            this.SetLanguage();
            ThemeManager.ApplyThemeTo(this);
            UAV.Utilities.Tracking.AddPage(this.GetType().ToString(),
                this.Text);
            cb_format.SelectedIndex = 0;
        }
        /// <summary>
        /// Applies resource strings. The designer's cb_format items are cleared and replaced by
        /// three entries; the chosen index later picks a row of the formats table in
        /// ConvertBinRelative.
        /// </summary>
        private void SetLanguage() {
            this.Text = Properties.Resources.TextExportBin;
            this.btn_selectOutputDirectory.Text = Properties.Resources.TextExportTo;
            label8.Text = Properties.Resources.TextObtainning;
            BUT_DLthese.Text = Properties.Resources.TextExport;
            this.dataGridView1.Columns[1].HeaderText = Properties.Resources.TextSelect;
            this.dataGridView1.Columns[2].HeaderText = Properties.Resources.TextTime;
            this.dataGridView1.Columns[3].HeaderText = Properties.Resources.TextSize;

            this.cb_format.Items.Clear();
            this.cb_format.Items.Add(Properties.Resources.TextPosFormat1);
            this.cb_format.Items.Add(Properties.Resources.TextPosFormat2);
            this.cb_format.Items.Add(Properties.Resources.TextPosFormat3);
        }

        /// <summary>
        /// Without an open port the dialog stays empty. Otherwise the directory request runs on a
        /// background thread, so the two-second waits in getLogDirectory do not block the form.
        /// status becomes Done at once, not when the thread ends.
        /// </summary>
        private void Log_Load(object sender, EventArgs e) {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show("Please Connect");
                return;
            }

            Thread t = new Thread(GetLogDirectoryRunner);
            t.IsBackground = true;
            t.Start();
            status = serialstatus.Done;
        }
        /// <summary>
        /// Runs off the UI thread and sends results back through Invoke, but only while the form
        /// handle still exists, because the form may close during the wait. A null or empty result
        /// and any exception both show the failure text in label8.
        /// </summary>
        private void GetLogDirectoryRunner()
        {
            try
            {
                var dir = getLogDirectory();
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        if (dir != null && dir.Length > 0)
                        {
                            listBox1.Items.AddRange(dir);
                            listBox1.Enabled = true;
                            label8.Visible = false;
                        }
                        else
                        {
                            label8.Text = Properties.Resources.TextObtainFail;
                        }
                    }));
                }

            }
            catch (Exception exx)
            {
                if(this.IsHandleCreated && !this.IsDisposed)
                this.Invoke((MethodInvoker)(() =>
                {
                    label8.Text = Properties.Resources.TextObtainFail;
                }));
            }
  
        }
        /// <summary>
        /// Adds a log id to CHK_logs once and skips duplicates. BeginInvoke queues the change to
        /// the UI thread without waiting; errors such as a disposed form are ignored.
        /// </summary>
        private void genchkcombo(int logcount) {
            MethodInvoker kartoffel = delegate 
            {
                if (!CHK_logs.Items.Contains(logcount))
                {
                    CHK_logs.Items.Add(logcount);
                }
            };
            try
            {
                this.BeginInvoke(kartoffel);
            }
            catch { }
        }

        /// <summary>
        /// The overload without arguments does nothing; callers use it after changing status.
        /// </summary>
        private void updateDisplay() {
        }
        /// <summary>
        /// A message that arrives in the same clock second as the previous shown one is dropped,
        /// not queued, unless force is true. Example: two calls within one second: only the first
        /// reaches TXT_status. The text is set through BeginInvoke because callers run on worker
        /// threads.
        /// </summary>
        private void updateDisplay(string msg,bool force = false) {
            if (this.IsDisposed)
                return;
            if ((start.Second != DateTime.Now.Second) || force) {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    try {
                        TXT_status.Text =msg;
                    } catch {
                    }
                }));
                start = DateTime.Now;
            }

            
        }

        /// <summary>
        /// Downloads every log whose id lies between the first and last entries of CHK_logs, on a
        /// new thread. This path requires an existing photo source folder and creates the output
        /// folder when missing; if creating it fails, the click ends with a message.
        /// </summary>
        private void BUT_DLall_Click(object sender, EventArgs e) {
            if (status == serialstatus.Done) {
                try
                {
                    if (!Directory.Exists(tb_outputFolder.Text))
                        Directory.CreateDirectory(tb_outputFolder.Text);
                }
                catch {
                    CustomMessageBox.Show("输出文件夹创建失败");
                    return;
                }
                if (!Directory.Exists(tb_sourseFolder.Text)){
                    CustomMessageBox.Show("照片源文件夹不存在");
                    return;
                }

                if (CHK_logs.Items.Count == 0)
                {
                    CustomMessageBox.Show("没有可导出的数据");
                    return;
                }
                System.Threading.Thread t = new System.Threading.Thread(() =>
                {
                    // The range comes only from the first and last items, so every id in between
                    // is requested, listed or not. Item order is the order GetLogList added the
                    // ids.
                    downloadthread(int.Parse(CHK_logs.Items[0].ToString()), int.Parse(CHK_logs.Items[CHK_logs.Items.Count - 1].ToString()));
                });
                t.Name = "Log Download All thread";
                t.Start();
            }
        }

        /// <summary>
        /// Fetches one log's bytes and writes them to a .bin file in the output folder. Unless
        /// isBinFile is set, it also converts them to a .txt POS file through ConvertBinRelative
        /// and returns that path. With tb_pos filled, the bytes come from that local file and the
        /// vehicle is not asked. Port progress events reach comPort_Progress only while the fetch
        /// runs.
        /// </summary>
        string GetLog(ushort no)
        {
            System.IO.MemoryStream ms;

            CStaticApp.comPort.Progress += comPort_Progress;
            status = serialstatus.Reading;
            if (string.IsNullOrEmpty(tb_pos.Text))
            {
                ms = CStaticApp.comPort.GetLog(MAVLink.MAV_LOG_REQUEST_CMD.SEND_ONLY,no);
            }
            else
            {
                // Reads the whole chosen file into memory, so both sources continue down the same
                // MemoryStream path.
                using (FileStream fs = System.IO.File.OpenRead(tb_pos.Text))
                {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, (int)fs.Length);
                    ms = new MemoryStream(data);
                }
            }
            status = serialstatus.Done;

            updateDisplay();
            CStaticApp.comPort.Progress -= comPort_Progress;

            byte[] vehicledata = CStaticApp.comPort.getHeartBeat();
            MAVLink.mavlink_log_entry_t item = new MAVLink.mavlink_log_entry_t();
            // Looks up this id in log_list for its start time. If several entries share the id,
            // the last one wins; with no match the default entry is used.
            if(log_list!=null)
            log_list.ForEach(delegate(MAVLink.mavlink_log_entry_t x)
            {
                if (x.id == no){
                    item = x;
                }
            });

            // The name is the log's UTC start time in the current culture's format followed by the
            // log id, with '/' and ':' replaced because file names cannot contain them. When
            // log_list has no entry with this id, time_utc stays 0 and the name starts with the
            // Unix epoch. With tb_pos set, this .bin copy still takes its name from the log list,
            // not from the chosen file.
            logfile = tb_outputFolder.Text + Path.DirectorySeparatorChar + new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(item.time_utc).ToString().Replace('/','-').Replace(':','-') + "_" + no.ToString() + ".bin";
            // FileMode.Create overwrites an existing .bin of the same name.
            using (FileStream fs = new FileStream(logfile, System.IO.FileMode.Create))
            {
                byte[] msbytes = ms.ToArray();
                fs.Write(msbytes, 0, msbytes.Length);
            }
            if (isBinFile)
                return logfile;

            // convert 2 log

            if (string.IsNullOrEmpty(tb_pos.Text))
                logfile = tb_outputFolder.Text + Path.DirectorySeparatorChar + new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(item.time_utc).ToString().Replace('/', '-').Replace(':', '-') + "_" + no.ToString() + ".txt";
            else
            {
                // For a local source file the POS name comes from that file. If the name exists,
                // "(2)" is added once, so a later run overwrites the "(2)" file.
                logfile = tb_outputFolder.Text + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(tb_pos.Text) + ".txt";
                if (System.IO.File.Exists(logfile))
                    this.logfile = tb_outputFolder.Text + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(tb_pos.Text) + "(2).txt";
            }

            // 创建文件夹
            string dir_picturess = tb_sourseFolder.Text;
            string dir_pos = tb_outputFolder.Text;
            
            // Photos go into a "pictures" subfolder of the output folder, which is created only
            // when the photo source folder exists.
            string dir_pictures = tb_outputFolder.Text+Path.DirectorySeparatorChar+"pictures";
            if (!Directory.Exists(Path.GetDirectoryName(logfile)))
                Directory.CreateDirectory(Path.GetDirectoryName(logfile));
            if ((!Directory.Exists(dir_pictures)) && Directory.Exists(dir_picturess))
                Directory.CreateDirectory(dir_pictures);

            // The converter seeks ms back to the start itself before reading, so its position
            // after the .bin write does not matter.
            ConvertBinRelative(ms, logfile, true, dir_picturess, dir_pictures);
            return logfile;
        }
        /// <summary>
        /// Shared progress sink with a sign convention. A positive value is a byte count from the
        /// port during download, turned into a percentage of currentlogsize. A negative value is a
        /// percentage already negated by the converter and photo steps, and status is shown as
        /// given. Zero shows nothing. Example: 524288 bytes of a 1048576-byte log gives 50%; -37
        /// sets the bar to 37.
        /// </summary>
        void comPort_Progress(int progress, string status)
        {
            if (progress > 0) 
            {
                string line = "";
                string rate = "";

                if (progress < 1024)
                {
                    rate = progress.ToString() + "Bytes";
                }
                if (progress < (1024 * 1024))
                {
                    rate = (progress / 1024).ToString() + "KB";
                }
                else
                {
                    rate = (progress / 1024 / 1024).ToString() + "MB";
                }

                Console.WriteLine(totallog.ToString() + " " + currentlogsize.ToString());
                // 100L makes the multiplication 64-bit, so large byte counts cannot overflow int
                // before the division.
                line = "正在下载 " + currentlog.ToString() + "/" + totallog.ToString() + " 已下载：" + (((progress * 100L)/currentlogsize)).ToString() + "%,速度：" + status;
                updateDisplay(line);
                down_progress.Value = (int)((progress * 100L / currentlogsize));
                down_progress.Invalidate();
            }
            else
            {
                if (progress < 0)
                {
                    updateDisplay(status);
                    down_progress.Value = -progress;
                    down_progress.Invalidate();
                }
            }
        }

        /// <summary>
        /// Reads a text log line by line into LogOutput and writes KML to the same path with ".kml"
        /// appended. KML errors are ignored, and status returns to Done either way.
        /// </summary>
        void CreateLog(string logfile)
        {
            System.IO.TextReader tr = new System.IO.StreamReader(logfile);
            this.Invoke((MethodInvoker)(() =>
            {
                TXT_seriallog.AppendText("Creating KML for " + logfile + "\n");
            }));
            LogOutput lg = new LogOutput();

            while (tr.Peek() != -1)
            {
                lg.processLine(tr.ReadLine());
            }
            tr.Close();
            try {
                lg.writeKML(logfile + ".kml");
            }
            catch { }
 
            status = serialstatus.Done;
            updateDisplay();
        }

        /// <summary>
        /// Downloads ids startlognum through endlognum inclusive; for example, 3 to 7 gives
        /// totallog 5. For each id it looks up the size in log_list for progress, then GetLog
        /// fetches and converts the log. The first exception ends the whole run and the message
        /// names the id being processed.
        /// </summary>
        void downloadthread(int startlognum,int endlognum)
        {
            totallog = endlognum - startlognum + 1;
            try
            {
                for (int a = startlognum; a <= endlognum; a++)
                {
                    currentlog = a;
                    currentlogsize = uint.MaxValue;
                    log_list.ForEach(delegate(MAVLink.mavlink_log_entry_t x)
                    {
                        if (x.id == a)
                        {
                            currentlogsize = x.size;
                        }
                    });
                    this.down_progress.Value = 0;
                    down_progress.Invalidate();
                    string filename = GetLog((ushort)a);
                    updateDisplay("已完成：" + currentlog.ToString() + "/" + totallog.ToString());
                    down_progress.Value = 100;
                    down_progress.Invalidate();
                }
                status = serialstatus.Done;
                updateDisplay("已全部下载完成");
                System.Console.Beep();
            } catch (Exception ex)
            {
                CustomMessageBox.Show(ex.Message, "Lantevex5 Error in log " + currentlog.ToString());
                Console.WriteLine(ex.ToString() + ex.StackTrace);
            }

        }
        /// <summary>
        /// Body of the start/stop thread from BUT_DLthese. Without tb_pos it snapshots the checked
        /// grid rows and then fetches each in grid order; with tb_pos it converts that one file
        /// under id 0. Zero-size rows are logged and skipped. The finally block clears t11 and
        /// restores the button caption whatever the outcome.
        /// </summary>
        void downloadsinglethread() {
            try
            {
                if (string.IsNullOrEmpty(tb_pos.Text))
                {
                    //取得数据
                    List<CDownload> cDownload = new List<CDownload>();
                    CDownload item = null;
                    for (int i = 0; i < dataGridView1.RowCount; i++)
                    {
                        try
                        {
                            // A row counts only when its select cell holds true. DBNull cells and
                            // cells that fail to convert are skipped through the empty catch.
                            if (!Convert.IsDBNull(dataGridView1.Rows[i].Cells[1].Value) && Convert.ToBoolean(dataGridView1.Rows[i].Cells[1].Value))
                            {
                                item = new CDownload();
                                item.IndexValue = Convert.ToInt32(dataGridView1.Rows[i].Cells["id"].Value);
                                item.SizeValue = Convert.ToUInt32(dataGridView1.Rows[i].Cells["size"].Value);
                                cDownload.Add(item);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    totallog = cDownload.Count;
                    try
                    {
                        for (int i = 0; i < cDownload.Count; i++)
                        {
                            item = cDownload[i];
                            int j = item.IndexValue;
                            currentlog = i + 1;
                            currentlogsize = item.SizeValue;
                            // currentlogsize is unsigned, so this test only catches 0.
                            if (currentlogsize <= 0) {
                                log.Info("Funtion:downloadsinglethread. currentlogsize不能小于或等于零！！！");
                                continue;
                            }
                            this.down_progress.Value = 0;
                            down_progress.Invalidate();
                            string filename = GetLog((ushort)j);
                            down_progress.Value = 100;
                            down_progress.Invalidate();
                        }
                        updateDisplay("已全部下载完成");
                        status = serialstatus.Done;
                        System.Console.Beep();
                    }
                    catch (ThreadAbortException tex)
                    {
                        CStaticApp.comPort.giveComport = false;
                        if(!this.IsDisposed && this.IsHandleCreated)
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            updateDisplay("",true);
                            down_progress.Value = 0;
                            down_progress.Invalidate();
                        }));
                    }
                    catch (Exception ex)
                    {
                        CustomMessageBox.Show(ex.Message, "Error in log " + currentlog.ToString());
                        Console.WriteLine(ex.ToString() + ex.StackTrace);
                    }

                }
                else
                    try
                    {
                        // The local file is saved under id 0; GetLog reads tb_pos instead of
                        // asking the vehicle.
                        string filename = GetLog((ushort)0);

                        down_progress.Value = 100;
                        down_progress.Invalidate();

                        updateDisplay("已全部下载完成");
                        status = serialstatus.Done;
                        System.Console.Beep();
                    }
                    catch (Exception ex)
                    {
                        CustomMessageBox.Show(ex.Message, "Lantevex8 Error in log " + currentlog.ToString());
                        log.Error(ex.ToString() + ex.StackTrace);
                    }
                return;
            }
            catch (Exception) { return; }
            finally {
                // Clearing t11 lets the next button press start a new thread.
                t11 = null;
                if (!this.IsDisposed && this.IsHandleCreated)
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        BUT_DLthese.Text = Properties.Resources.TextExport;
                    }));
            }

        }
        private void getValidData(string file_pos,string directory_picture)
        {
            string directory_pictures_save = Path.GetDirectoryName(file_pos) + Path.DirectorySeparatorChar + "pictures";

            // 获得文件
            DirectoryInfo direcgotry = new DirectoryInfo(directory_picture);
            FileInfo[] files_picture = direcgotry.GetFiles(); //GetFiles()用来获得文件夹中的文件信息

            // 排序
            Array.Sort(files_picture, new CDynamicApp.MyDateSorter());
            using (StreamReader sr = new StreamReader(file_pos))
            {
                foreach (FileInfo fil in files_picture)
                {
                    DateTime dd = fil.CreationTime;
                }
            }
            return;
        }
        /// <summary>
        /// Works as a toggle. With no thread running, it creates the output folder if needed,
        /// starts downloadsinglethread and relabels the button to stop. Pressed again, it aborts
        /// the running thread and clears t11 so a new run can start.
        /// </summary>
        private void BUT_DLthese_Click(object sender, EventArgs e) {
            
            if (t11 == null)
            {
                try
                {
                    if (!Directory.Exists(tb_outputFolder.Text))
                        Directory.CreateDirectory(tb_outputFolder.Text);
                }
                catch
                {
                    CustomMessageBox.Show("输出文件夹创建失败");
                    return;
                }
                t11 = new System.Threading.Thread(() =>
                {
                    downloadsinglethread();
                });
                t11.Name = "Log download single thread";
                // The apartment state must be set before Start.
                t11.SetApartmentState(ApartmentState.STA);
                t11.Start();
                BUT_DLthese.Text = Properties.Resources.TextStop;
                return;
            }
            
            if (t11 != null && t11.IsAlive)
            {
                t11.Abort(); 
            }
            t11 = null;
            
        }

        /// <summary>
        /// Non-null while a selection download runs. The thread's finally block and the stop branch
        /// of BUT_DLthese_Click both clear it.
        /// </summary>
        private Thread t11;

        /// <summary>
        /// After confirmation, asks the vehicle to erase its logs and empties CHK_logs. The log
        /// grid keeps its rows.
        /// </summary>
        private void BUT_clearlogs_Click(object sender, EventArgs e) {
            if (CustomMessageBox.Show("Are you sure?", "sure", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                try {
                    CStaticApp.comPort.EraseLog();
                    TXT_seriallog.AppendText("!!Allow 30-90 seconds for erase\n");
                    status = serialstatus.Done;

                    updateDisplay();
                    CHK_logs.Items.Clear();
                } 
                catch (Exception ex) { CustomMessageBox.Show(ex.Message, Strings.ERROR); }
            }
        }

        /// <summary>
        /// Single-pass converter that writes one POS line per CAM record. When a source folder is
        /// set, it keeps a record only if an unused photo, taken in MyDateSorter order, has a write
        /// time within 10 seconds of the record's time. Kept photos are then copied or moved into
        /// pictureOutput as DSC00001, DSC00002 and so on. It does not call GetTimeFormat, so CAM
        /// records follow whatever utcTimeFormat already holds.
        /// </summary>
        private void ConvertBin(MemoryStream ms,string outputfn,bool showui, string pictureSource,string pictureOutput)
        {
            bool convertAlt = cb_alt.Checked;
            bool convertRelAlt = cb_realt.Checked;
            DateTime writeTimeout = DateTime.MinValue;

            using (FileStream fs = System.IO.File.Open(outputfn, System.IO.FileMode.Create))
            using (BinaryReader br = new BinaryReader(ms))
            {
                ms.Seek(0, System.IO.SeekOrigin.Begin);

                string strerr = "POS PicIndex Lat Lng ";

                if (cb_alt.Checked)
                {
                    strerr += "Alt ";
                }
                if (cb_realt.Checked)
                {
                    strerr += "RelAlt";
                }
                strerr += "Roll Pitch Yaw\r\n";

                int interval = 0;
                int linenum = 1;

                // 这里存储了原始的照片
                DirectoryInfo dirchildren = null;
                FileInfo[] files_pictures = new FileInfo[] { };
                List<FileInfo> post_pictures = null;
                bool bdirectory_exist = Directory.Exists(pictureSource);

                if (bdirectory_exist)
                {
                    post_pictures = new List<FileInfo>();
                    dirchildren = new DirectoryInfo(pictureSource);
                    files_pictures = dirchildren.GetFiles();
                    Array.Sort(files_pictures, new CDynamicApp.MyDateSorter());
                }

                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    // Progress is reported at most once per change of the clock's second, as a
                    // negative percentage of bytes read.
                    if (writeTimeout.Second != DateTime.Now.Second)
                    {
                        comPort_Progress((-(int)((br.BaseStream.Position * 100) / br.BaseStream.Length)), "正在转换 " + currentlog.ToString() + "/" + totallog.ToString() + "：" + (((br.BaseStream.Position) * 100) / br.BaseStream.Length).ToString() + "%");
                        writeTimeout = DateTime.Now;
                    }

                    byte[] datearry = Encoding.ASCII.GetBytes(this.ReadMessage(br.BaseStream));
                    string Tmss = Encoding.Default.GetString(datearry);
                    // CAM lines read "CAM, TimeUS, GPSTime, GPSWeek, Lat, Lng, Alt, RelAlt, Roll,
                    // Pitch, Yaw". Dropping commas and splitting on spaces gives mss[0] = "CAM",
                    // mss[2] = GPSTime in ms, mss[3] = GPSWeek, and so on up to mss[10] = Yaw.
                    if (Tmss.StartsWith("CAM"))
                    {
                        Tmss = Tmss.TrimEnd(new char[] { '\r', '\n' });
                        Tmss = Tmss.Replace(",", "");
                        string[] mss = Tmss.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        // Seconds added to the epoch in the code are GPSTime/1000 (integer
                        // division) plus GPSWeek × 604800, then 28800 more and 17 less. Example:
                        // GPSTime 3600500 in week 0 gives 3600 + 28800 - 17 = 32383 s.
                        DateTime camtime = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc).AddSeconds(int.Parse(mss[2]) / 1000 + int.Parse(mss[3]) * 24 * 7 * 3600 + 28800 - 17);
                        bool verifydataok = false;
                        if (!string.IsNullOrEmpty(tb_sourseFolder.Text))
                        {
                            // interval only moves forward, so each photo is considered once and
                            // pairing follows time order. Photos more than 10 s before the record
                            // are passed over. A photo more than 10 s after it stops the search,
                            // and the record is dropped.
                            for (int i = interval; i < files_pictures.Length; i++)
                            {
                                if (Math.Abs((files_pictures[i].LastWriteTime - camtime).TotalSeconds) < 10)
                                {
                                    post_pictures.Add(files_pictures[i]);
                                    interval++;
                                    verifydataok = true;
                                    break;
                                }
                                else if ((files_pictures[i].LastWriteTime - camtime).TotalSeconds > 10)
                                {
                                    break;
                                }
                                interval++;
                            }
                        }
                        else
                        {
                            verifydataok = true;
                        }
                        if (verifydataok)
                        {
                            StringBuilder strbuilder = new StringBuilder();
                            // Field 2 (GPSTime) is left out, and field 3 becomes the running photo
                            // name, such as "DSC00001.jpg". Alt (6) and RelAlt (7) are written
                            // only when their checkboxes are set, and every other field follows ",
                            // ". linenum grows only for written lines.
                            for (int j = 2; j < mss.Length; j++)
                            {
                                if (j == 2)
                                {
                                    continue;
                                }
                                else if (j == 3)
                                {
                                    // 图片序号
                                    strbuilder.Append("DSC" + linenum.ToString("0000000000".Substring(0, 5)) + ".jpg");
                                    linenum++;
                                }
                                else if (j == 6)
                                {
                                    if (convertAlt)
                                        strbuilder.Append(", " + mss[j]);
                                }
                                else if (j == 7)
                                {
                                    if (convertRelAlt)
                                        strbuilder.Append(", " + mss[j]);
                                }
                                else // other
                                {
                                    strbuilder.Append(", " + mss[j]);
                                }
                            }
                            strbuilder.Append("\r\n");
                            byte[] kml = Encoding.ASCII.GetBytes(strbuilder.ToString());
                            fs.Write(kml, 0, kml.Length);
                            Console.Write(strbuilder.ToString());
                        }
                    }
                    else if (Tmss.Contains("FMT") && Tmss.Contains("CAM"))
                    {
                        // A FMT line naming CAM becomes a column header. Spaces are removed and a
                        // tab follows each comma, so split part 7 is the GPSWeek label, replaced
                        // by "#NAME". The following labels keep their leading tab, Alt and RelAlt
                        // are dropped per the checkboxes, and the last label keeps the FMT line's
                        // own line break.
                        StringBuilder strbuilder = new StringBuilder();
                        Tmss = Tmss.Replace(" ", "");
                        Tmss = Tmss.Replace(",", ",\t");
                        string[] mss = Tmss.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 7; j < mss.Length; j++)
                        {
                            if (j == 7)//name
                            {
                                strbuilder.Append("#NAME");
                            }
                            else if ((j == 10) && (!convertAlt))
                            {
                                continue;
                            }
                            else if ((j == 11) && (!convertRelAlt))
                            {
                                continue;
                            }
                            else
                            {
                                strbuilder.Append(mss[j]);
                            }
                            
                        }
                        byte[] buf = Encoding.ASCII.GetBytes(strbuilder.ToString());

                        fs.Write(buf, 0, buf.Length);
                    }
                }
                // Kept photos are renamed DSC plus a five-digit counter and keep their extension;
                // File.Copy throws if the target already exists.
                if (bdirectory_exist) 
                {
                    int i;
                    if (rd_copy.Checked)
                    {
                        i = 1;
                        foreach (FileInfo info in post_pictures) 
                        {
                            comPort_Progress(-i * 100 / post_pictures.Count, "正在复制文件： " + i + "/" + post_pictures.Count);
                            string dest = pictureOutput + Path.DirectorySeparatorChar + "DSC" + i.ToString().PadLeft(5, '0') + info.Extension;
                            File.Copy(info.FullName, dest);
                            i++;
                        }
                    }
                    else 
                    {
                        i = 1;
                        foreach (FileInfo info in post_pictures)
                        {
                            string dest = pictureOutput + Path.DirectorySeparatorChar + "DSC" + i.ToString().PadLeft(5, '0') + info.Extension;
                            File.Move(info.FullName, dest);
                            i++;
                        }
                    }
                    
                }
            }
        }
        
        /// <summary>
        /// Converter used by GetLog. Pass one decodes every record, collecting CAM fields and
        /// writing the CAM header line. Each CAM record's time is then derived, and the gaps
        /// between consecutive records are matched against gaps between consecutive photo times.
        /// One POS line is written per CAM record whatever the match result; photos are copied or
        /// moved into pictureOutput only after a full match.
        /// </summary>
        private void ConvertBinRelative(MemoryStream ms,string outputfn,bool showui, string pictureSource,string pictureOutput)
        {
            bool convertAlt = cb_alt.Checked;
            bool convertRelAlt = cb_realt.Checked;

            int format = 0;
            string datadirectory = "";

            // This runs on a worker thread, so UI values are read on the UI thread through Invoke.
            // datadirectory stays empty when the path cannot be parsed.
            this.Invoke((MethodInvoker)(() => {
                format = cb_format.SelectedIndex;
                try
                {
                    datadirectory = Path.GetDirectoryName(tb_sourseFolder.Text);
                }catch(Exception ex) { }
            }));

            DateTime writeTimeout = DateTime.MinValue;
                using (FileStream fs = System.IO.File.Open(outputfn, FileMode.Create))
                using (BinaryReader br = new BinaryReader(ms))
                {

                    ms.Seek(0, System.IO.SeekOrigin.Begin);


                    // Must run before decoding: it sets utcTimeFormat, which fixes the CAM layout
                    // logEntry applies, and it rewinds ms.
                    GetTimeFormat(ms);

                    // header
                    if (cb_header.Checked) {
                        string[] strs = new string[] { "Lat", "Lng", "Alt", "ReAlt", "Roll", "Pitch", "Yaw" };
                        StringBuilder strBuilder = new StringBuilder("Name");
                        // Each formats row lists CAM field numbers 4 to 10 in output order and may
                        // end early at -1; subtracting 4 indexes strs. Example: row 1 = {5, 4, 6,
                        // 8, 9, 10, -1} gives "Name Lng Lat Alt Roll Pitch Yaw".
                        for (int i = 0; i < formats.GetLength(1) && ((formats[format, i] != -1)); i++) {
                            strBuilder.Append(" " + strs[(formats[format, i] - 4)]);
                        }
                        strBuilder.Append("\r\n");
                        string strheader = strBuilder.ToString();
                        byte[] strbuffer = Encoding.ASCII.GetBytes(strheader);

                        fs.Write(strbuffer, 0, strheader.Length);

                    }

                    int interval = 0;
                    // Running photo number for the POS lines, starting at DSC00001.
                    int totalCount = 1;

                    // 这里存储了由CAM引起的照片
                    List<string[]> post_photos = new List<string[]>();
                    // Photos to move on the move path; the list is created only when the source
                    // folder exists.
                    List<FileInfo> post_pictures_undefined = null;

                    // 这里存储了原始的照片
                    DirectoryInfo dirchildren = null;
                    FileInfo[] files_pictures = new FileInfo[] { };
                    List<FileInfo> post_pictures = new List<FileInfo>();

                    int correctedLine = 0;
                    bool bdirectory_exist = Directory.Exists(pictureSource);

                    // init pictures
                    if (bdirectory_exist)
                    {
                        post_pictures_undefined = new List<FileInfo>();
                        dirchildren = new DirectoryInfo(pictureSource);


                        // GetPictures appends every file in the folder tree, so photos in
                        // subfolders count too. Hidden files are then dropped, and the rest are
                        // sorted by write time with full path breaking ties.
                        GetPictures(dirchildren, ref files_pictures);

                        //文件按照时间排序
                        foreach (FileInfo colletion in files_pictures)
                        {
                            if ((colletion.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                            {
                                post_pictures.Add(colletion);
                            }
                        }
                        post_pictures.Sort(new Comparison<FileInfo>(CompareFileByDateTime));
                        files_pictures = post_pictures.ToArray();
                    }

                    // Selects the photo ordering the matching loop tries: 0 sorts by write time, 1
                    // by file name, 2 by file name after write times are replaced with EXIF
                    // capture times.
                    int verifydatamode = 0;
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        if (writeTimeout.Second != DateTime.Now.Second)
                        {
                            comPort_Progress((-(int)((br.BaseStream.Position * 100) / br.BaseStream.Length)), "正在转换 " + currentlog.ToString() + "/" + totallog.ToString() + "：" + (((br.BaseStream.Position) * 100) / br.BaseStream.Length).ToString() + "%");
                            writeTimeout = DateTime.Now;
                        }
                        
                        // ReadMessage returns "" at the end of the stream, which matches neither
                        // branch.
                        byte[] datearry = Encoding.ASCII.GetBytes(this.ReadMessage(br.BaseStream));
                        string Tmss = Encoding.Default.GetString(datearry);
                        if (Tmss.StartsWith("CAM"))
                        {
                            Tmss = Tmss.TrimEnd(new char[] { '\r', '\n' });
                            Tmss = Tmss.Replace(",", "");
                            string[] mss = Tmss.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                            // Only the split fields are kept, indexed as in ConvertBin: mss[2]
                            // GPSTime, mss[3] GPSWeek, mss[4] to mss[10] Lat through Yaw.
                            post_photos.Add(mss);
                        }
                        else if (Tmss.Contains("FMT") && Tmss.Contains("CAM"))
                        {
                            // Builds the same CAM header as ConvertBin: "#NAME" replaces split
                            // part 7, and Alt and RelAlt are dropped per the checkboxes.
                            StringBuilder strbuilder = new StringBuilder();
                            Tmss = Tmss.Replace(" ", "");
                            Tmss = Tmss.Replace(",", ",\t");
                            string[] mss = Tmss.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            for (int j1 = 7; j1 < mss.Length; j1++)
                            {
                                if (j1 == 7)//name
                                {
                                    strbuilder.Append("#NAME");
                                }
                                else if ((j1 == 10) && (!convertAlt))
                                {
                                    continue;
                                }
                                else if ((j1 == 11) && (!convertRelAlt))
                                {
                                    continue;
                                }
                                else
                                {
                                    strbuilder.Append(mss[j1]);
                                }
                            }
                            byte[] buf = Encoding.ASCII.GetBytes(strbuilder.ToString());

                            fs.Write(buf, 0, buf.Length);
                        }
                    }

                    // 定位照片
                    bool bdirectory_picture_not_null = false;

                    if (post_photos == null)
                    {
                        return;
                    }
                        // 提取时间
                        List<System.DateTime> list_dt_photo = new List<DateTime>();
                        List<long> list_post_photo_offset = new List<long>();
                        List<long> list_post_pic_offset = new List<long>();
                        foreach (string[] post_photo in post_photos)
                        {
                            if (!bdirectory_picture_not_null)
                            {
                                if (!utcTimeFormat)
                                {
                                    // Same sum as in ConvertBin, but GPSTime/1000 is done in
                                    // double, so milliseconds are kept. Example: GPSTime 1500 in
                                    // week 1 gives 1.5 + 604800 + 28800 - 17 seconds.
                                    list_dt_photo.Add(new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc).AddSeconds(double.Parse(post_photo[2]) / 1000 + int.Parse(post_photo[3]) * 24 * 7 * 3600 + 28800 - 17));
                                }
                                else
                                {
                                    // In the 41-byte layout both fields are packed decimals.
                                    // GPSWeek holds day × 10000 + month × 100 + two-digit year,
                                    // and GPSTime holds HHMMSSmmm. Example: GPSTime 123456789
                                    // gives 789 ms, 56 s, 34 min and 12 h. Then 17 seconds are
                                    // subtracted.
                                    uint GPSWeekMs = uint.Parse(post_photo[3]);
                                    uint GPSMs = uint.Parse(post_photo[2]);
                                    int year = (int)(GPSWeekMs % 100) + 2000;
                                    int month = (int)(GPSWeekMs / 100 % 100);
                                    int day = (int)(GPSWeekMs / 10000);
                                    int ss = (int)(GPSMs % 1000);
                                    GPSMs = GPSMs / 1000;
                                    int sec = (int)(GPSMs % 100);
                                    GPSMs = GPSMs / 100;
                                    int min = (int)(GPSMs % 100);
                                    GPSMs = GPSMs / 100;
                                    int hour = (int)(GPSMs % 100);
                                    GPSMs = GPSMs / 100;

                                    list_dt_photo.Add(new DateTime(year, month, day, hour, min, sec, ss).AddSeconds(-17));
                                }
                            }
                            else
                            {
                                list_dt_photo.Add(System.DateTime.Parse(string.Format("{0} {1}", post_photo[2], post_photo[3])));
                            }
                        }




                        // 计算时间差
                        for (int i = 0; i < list_dt_photo.Count - 1; i++)
                        {
                            // Gap i is the time in ms from CAM record i to record i+1, so n
                            // records give n-1 gaps. With a single record there are no gaps and
                            // the matching below cannot succeed.
                            list_post_photo_offset.Add((int)(list_dt_photo[i + 1] - list_dt_photo[i]).TotalMilliseconds);
                        }
                        for (int i = 0; i < files_pictures.Length - 1; i++)
                        {
                            // Same gaps for photos, taken from their write times; the loop below
                            // recomputes them after each reordering.
                            list_post_pic_offset.Add((int)(files_pictures[i + 1].LastWriteTime - files_pictures[i].LastWriteTime).TotalMilliseconds);
                        }

                        //匹配数据
                        // firm1，匹配连续序列
                        int interval_dt;
                        int j, k;
                        // firm1_switch is set when too few photo gaps remain for the CAM gaps;
                        // firm2_switch is set when every CAM gap was matched.
                        bool firm1_switch, firm2_switch;
                        long tempOffsetItem;
                        List<int> used_pictures, ignorePictures;

                        // Tries up to three photo orderings and leaves as soon as one gives a full
                        // match. The condition verifydatamode++ < 2 runs passes 0, 1 and 2. Each
                        // pass resets the match state.
                        do
                        {
                            firm1_switch = false;
                            firm2_switch = false;
                            k = j = interval_dt = 0;
                            tempOffsetItem = 0;
                            used_pictures = new List<int>();
                            ignorePictures = new List<int>();

                            if (verifydatamode == 1)
                            {
                                //重新排序文件，按文件名
                                post_pictures.Sort(new Comparison<FileInfo>(CompareFileByFileName));
                                files_pictures = post_pictures.ToArray();

                                list_post_pic_offset.Clear();
                                for (int i = 0; i < files_pictures.Length - 1; i++)
                                {
                                    list_post_pic_offset.Add((long)(files_pictures[i + 1].LastWriteTime - files_pictures[i].LastWriteTime).TotalMilliseconds);
                                }
                            }
                            else if (verifydatamode == 2)
                            {
                                // Mode 2 rewrites each photo's write time on disk with its EXIF
                                // capture time and removes photos that have none from
                                // post_pictures before re-sorting.
                                this.GetPicturesTime(post_pictures);
                                //重新排序文件，按文件名
                                post_pictures.Sort(new Comparison<FileInfo>(CompareFileByFileName));
                                files_pictures = post_pictures.ToArray();

                                list_post_pic_offset.Clear();
                                for (int i = 0; i < files_pictures.Length - 1; i++)
                                {
                                    list_post_pic_offset.Add((long)(files_pictures[i + 1].LastWriteTime - files_pictures[i].LastWriteTime).TotalMilliseconds);
                                }

                            }
                            if (list_post_photo_offset.Count > 0)
                            {
                                // interval_dt is the number of leading photos skipped. Once fewer
                                // photo gaps remain than CAM gaps no alignment can fit, so
                                // firm1_switch ends the search.
                                for (interval_dt = 0; interval_dt < list_post_pic_offset.Count; interval_dt++)
                                {
                                    if ((list_post_pic_offset.Count - interval_dt) < list_post_photo_offset.Count)
                                    {
                                        firm1_switch = true;
                                        break;
                                    }
                                    j = 0;
                                    k = 0;
                                    tempOffsetItem = 0;
                                    used_pictures.Clear();
                                    ignorePictures.Clear();
                                    bool flag = true;
                                    int out_dt = 0;
                                    while (j < list_post_photo_offset.Count && (k + interval_dt) < list_post_pic_offset.Count)
                                    {
                                        // A CAM gap matches when it is within 2500 ms of the
                                        // current photo gap plus any gaps carried in
                                        // tempOffsetItem. If the CAM gap is larger, the photo gap
                                        // is added to the carry and the photo ending it is listed
                                        // as extra; if smaller, this start fails. Example: CAM gap
                                        // 6000 against photo gaps 3000 and 3100: 3000 is carried,
                                        // photo 1 is listed, and 6100 matches.
                                        if (Math.Abs(list_post_photo_offset[j] - (list_post_pic_offset[k + interval_dt] + tempOffsetItem)) <= 2500)
                                        {
                                            j++;
                                            k++;
                                            tempOffsetItem = 0;
                                        }
                                        else if (list_post_photo_offset[j] > (list_post_pic_offset[k + interval_dt] + tempOffsetItem))
                                        {
                                            tempOffsetItem += list_post_pic_offset[k + interval_dt];
                                            k += 1;
                                            used_pictures.Add(k + interval_dt);
                                            continue;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    // Success needs every CAM gap consumed. k is then the number
                                    // of photo gaps used, so photos interval_dt through
                                    // interval_dt + k form the matched run.
                                    if (j == list_post_photo_offset.Count)
                                    {
                                        firm2_switch = true;
                                        break;
                                    }
                                }
                            }

                            if (firm2_switch && !firm1_switch)
                            {
                                break;
                            }
                        } while (verifydatamode++ < 2);

                        // finish firm 2 匹配连续序列
                        if (!firm1_switch && firm2_switch)
                        {
                            // Adds the photos before the run, so used_pictures lists every photo
                            // to leave out. Example: CAM gaps 5000, 5000 against photo gaps 10000,
                            // 5000, 5100 match at interval_dt 1 with k 2, so photo 0 is left out
                            // and photos 1 to 3 are exported.
                            for (int i1 = 0; i1 < interval_dt; i1++)
                            {
                                used_pictures.Add(i1);
                            }

                            // Pictures from index interval_dt + k + 1 onward are left out. Here k
                            // is the number of picture gaps consumed by the match.
                            for (int i1 = interval_dt + k + 1; i1 < files_pictures.Length; i1++)
                            {
                                used_pictures.Add(i1);
                            }
                        }

                        // Every CAM record gets a line, matched or not, and photo names are
                        // numbered in record order.
                        foreach (string[] post_photo in post_photos)
                        {
                            StringBuilder strbuilder = new StringBuilder();
                            strbuilder.Append("DSC" + totalCount.ToString("0000000000".Substring(0, 5)) + ".jpg");
                            totalCount++;

                            // Field numbers map to mss indices. Fields 4 and 5 are printed with 7
                            // decimals; fields 6 to 10 get 2 decimals, right-aligned to 8
                            // characters. InvariantCulture matches the dot decimals ProcessMessage
                            // writes. Example: "584.09" becomes "  584.09".
                            for (int i1 = 0; i1 < formats.GetLength(1) && ((formats[format, i1] != -1)); i1++)
                            {
                                string strparam = "";
                                int item = formats[format,i1];
                                switch (item)
                                {
                                    case 4:
                                        strparam = " " + double.Parse(post_photo[4].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.0000000");
                                        break;
                                    case 5:
                                        strparam = " " + double.Parse(post_photo[5].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.0000000");
                                        break;
                                    case 6: //海拔高度 m
                                        strparam = " " 
                                            + double.Parse(post_photo[6].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.00").PadLeft(8);
                                        break;
                                    case 7: //相对高度 m
                                        strparam = " "
                                            + double.Parse(post_photo[7].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.00").PadLeft(8);
                                        break;
                                    case 8: //滚转角 度数
                                        strparam = " "
                                            + double.Parse(post_photo[8].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.00").PadLeft(8);
                                        break;
                                    case 9: //俯仰角 度数
                                        strparam = " " 
                                            + double.Parse(post_photo[9].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.00").PadLeft(8);
                                        break;
                                    case 10: //航向角 度数
                                        strparam = " "
                                            + double.Parse(post_photo[10].Trim(new char[] { ' ' }), CultureInfo.InvariantCulture).ToString("0.00").PadLeft(8);
                                        break;
                                    default:
                                        break;
                                }
                                strbuilder.Append(strparam);
                            }
                            strbuilder.Append("\r\n");
                            byte[] data_PostFile = Encoding.ASCII.GetBytes(strbuilder.ToString());
                            fs.Write(data_PostFile, 0, data_PostFile.Length);
                        }




                        // Files are touched only after a full match. The copy path writes each
                        // photo through CopyPicture, which sets the EXIF orientation in the copy
                        // to 1; the move path renames the original files into pictureOutput.
                        if (firm2_switch && !firm1_switch && bdirectory_exist)
                        {
                            if (rd_copy.Checked)
                            {
                                int i = 1;
                                DateTime rrt = DateTime.Now;
                                for (k = 0; k < files_pictures.Length; k++)
                                {
                                    if (!used_pictures.Contains(k))
                                    {
                                        string dest = pictureOutput + Path.DirectorySeparatorChar + "DSC" + i.ToString().PadLeft(5, '0') + files_pictures[k].Extension;
                                        CopyPicture(files_pictures[k].FullName, dest);
                                        // Remaining time is the average seconds per copied photo
                                        // times the photos still to copy, shown as
                                        // minutes:seconds. Example: 20 s after 10 of 70 photos
                                        // gives 2 × 60 = 120 s, shown as "2:0".
                                        int cost = (int)(((DateTime.Now - rrt).TotalSeconds / i) * (files_pictures.Length - used_pictures.Count - i));
                                        comPort_Progress((-i * 100 / (files_pictures.Length - used_pictures.Count)), string.Format("正在复制图片：{0}/{1}({2}%) 剩余时间：{3}:{4}", i, files_pictures.Length - used_pictures.Count, i * 100 / (files_pictures.Length - used_pictures.Count), cost / 60, cost % 60));
                                        i++;
                                    }
                                }
                            }
                            else
                            {
                                int i = 1;
                                for (k = 0; k < files_pictures.Length; k++)
                                {
                                    if (!used_pictures.Contains(k))
                                        post_pictures_undefined.Add(files_pictures[k]);
                                }
                                foreach (FileInfo info in post_pictures_undefined)
                                {
                                    string dest = pictureOutput + Path.DirectorySeparatorChar + "DSC" + i.ToString().PadLeft(5, '0') + info.Extension;
                                    File.Move(info.FullName, dest);
                                    i++;
                                }
                            }

                        }

                        if (firm2_switch && !firm1_switch)
                        {
                            CustomMessageBox.Show("已成功匹配照片" + post_photos.Count.ToString() + "张");
                        }
                        else
                        {
                            CustomMessageBox.Show("自动匹配失败，请手动匹配原始POS文件，POS文件已导出", "");
                        }
                }
        }
        /// <summary>
        /// Depth-first walk that appends a folder's own files before those of each subfolder.
        /// sortList grows through Array.Resize once per non-empty folder.
        /// </summary>
        private void GetPictures(DirectoryInfo dirinfo,ref FileInfo[] sortList)
        {
            //照片按照时间排序
            //存储变量
            List<FileInfo> tempList;
            FileInfo[] files; //文件
            DirectoryInfo[] dirs; //文件夹

            files = dirinfo.GetFiles();   //GetFiles()用来获得文件夹中的文件信息 
    
            if (files.Length != 0)  //判断文件夹是否为空
            {
                int mtemp_leng = sortList.Length;
                Array.Resize(ref sortList, sortList.Length + files.Length);
                files.CopyTo(sortList, mtemp_leng);   //将文件复制进排序数组
            }

            dirs = dirinfo.GetDirectories();  //得到文件夹里文件夹数量
            foreach (DirectoryInfo subdir in dirs)   //循环文件个数
            {
                //循环文件夹个数，递归调用
                GetPictures(subdir, ref sortList);  
            }
        }
        /// <summary>
        /// Picks the CAM record length from the spacing of record headers. The distance from the
        /// first CAM header (0x45 0xF4 0x8C) to a later 0x45 0xF4 pair is tested against 39 first,
        /// then 41. Example: 78 is
        /// 2*39, so the 39-byte layout; 82 is 2*41, so UTC; 1599 = 39*41 counts as 39. Without two
        /// headers at a fitting distance, utcTimeFormat stays false.
        /// </summary>
        private void GetTimeFormat(MemoryStream ms)
        {
            this.utcTimeFormat = false;
            ms.Seek(0, SeekOrigin.Begin);
            int cont = 0;
            long compae = -1;
            while (ms.Position < ms.Length) 
            {
                // The second byte is read only when the first matches, because && short-circuits.
                if (ms.ReadByte() == 0x45 && ms.ReadByte() == 0xF4) 
                {
                    if (compae == -1)
                    {
                        // compae ends up at the first CAM record's type byte. bd is measured from
                        // there to the byte after a later header pair, which is that record's type
                        // byte.
                        if (ms.ReadByte() == 0x8c)
                            compae = ms.Position - 1;
                    }
                    else { 
                        long bd = ms.Position- compae;
                        if (bd % 39 == 0)
                        {
                            this.utcTimeFormat = false;
                            break;
                        }
                        else if (bd % 41 == 0)
                        {
                            this.utcTimeFormat = true;
                            break;
                        }
                    }
                }
            }
            ms.Seek(0, SeekOrigin.Begin);
        }
        /// <summary>
        /// Reads the whole source into memory, lets CorrectPictureOrientationFromStream reset the
        /// orientation tag in that buffer, and writes the buffer to dst with FileMode.Create. The
        /// source file is not changed, and the returned orientation is not used.
        /// </summary>
        private void CopyPicture(string src, string dst) 
        {
            FileInfo file = new FileInfo(src);
            int corretResult = -1;
            byte[] bytebuffer = null;
            using (FileStream fs_dst = System.IO.File.OpenRead(file.FullName))
            {
                bytebuffer = new byte[fs_dst.Length];
                fs_dst.Read(bytebuffer, 0, (int)fs_dst.Length);
                corretResult = this.CorrectPictureOrientationFromStream(bytebuffer);
            }
            using (FileStream fs = new FileStream(dst, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytebuffer, 0, bytebuffer.Length);
            }
            bytebuffer = null;
        }
        /// <summary>
        /// Replaces each photo's LastWriteTime on disk with its EXIF capture time, so later gap
        /// computations use capture times. Photos without a capture time are removed after the loop
        /// rather than during it, so the indices stay valid while iterating.
        /// </summary>
        private void GetPicturesTime(List<FileInfo> sortList) 
        {
            if (sortList == null)
                return;

            List<FileInfo> postList = new List<FileInfo>();
            DateTime olddt = DateTime.Now;
            for (int i = 0; i < sortList.Count; i++)
            {
                FileInfo collection = sortList[i];
                int time = (int)(((DateTime.Now - olddt).TotalSeconds / i) * (sortList.Count - i));
                comPort_Progress((-i * 100 / sortList.Count), string.Format("正在获取照片时间：{0}/{1}({2}%) 剩余时间：{3}:{4}", i, sortList.Count, i * 100 / sortList.Count, time / 60, time % 60));
                DateTime tempdt = DateTime.MinValue;
                byte[] bytebuffer = null;
                using (FileStream fs_dst = System.IO.File.OpenRead(collection.FullName))
                {
                    bytebuffer = new byte[fs_dst.Length];
                    fs_dst.Read(bytebuffer, 0, (int)fs_dst.Length);
                    tempdt = this.GetPictureTimeFromStream(bytebuffer);
                }
                if (tempdt != DateTime.MinValue)
                {
                    // Setting FileInfo.LastWriteTime changes the file's timestamp on disk, not
                    // just this object.
                    collection.LastWriteTime = tempdt;
                }
                else
                {
                    //这里存储未被设置上属性的
                    postList.Add(collection);
                }
                bytebuffer = null;
            }
            foreach (FileInfo item in postList) 
            {
                sortList.Remove(item);
            }
        }
        /// <summary>
        /// Walks the JPEG's EXIF data for the capture time tag (0x9003) and returns it. It returns
        /// DateTime.MinValue when the file lacks the JPEG start marker, no EXIF segment is found,
        /// the tag is missing or the text does not parse. The scan looks for an APP1 marker with
        /// "Exif" and two zero bytes at offsets 4 to 9; the TIFF header follows those 10 bytes.
        /// </summary>
        private DateTime GetPictureTimeFromStream(byte[] bytearray)
        {//255 216 255 225 --- 69 120 105 102
		    //主要检测pictureArray[i]=255 
            if (!(bytearray[0] == 255 && bytearray[1] == 216))
            {
                return DateTime.MinValue;
            }
            UInt32 i = 0;
            while (i < bytearray.Length)
            {
                if (bytearray[i] == 255 && bytearray[i + 1] == 225)
                    if (bytearray[i + 4] == 69 && bytearray[i + 5] == 120 && bytearray[i + 6] == 105 && bytearray[i + 7] == 102 && bytearray[i + 8] == 0 && bytearray[i + 9] == 0)
                        break;
                i++;
            }

            if (i == bytearray.Length) 
            {
                return DateTime.MinValue;
            }
            // i now points at the TIFF header, and every IFD offset below is relative to it
            // (tiffStart).
            i += 10;
            uint tiffStart = i;
            bool isIntel = false;

            // An "MM" header marks big-endian TIFF data. isIntel is set in that case, and each
            // multi-byte field is byte-reversed before BitConverter reads it, which gives the
            // right value on a little-endian host. "II" data is read as is.
            if (bytearray[i] == 0x4d && bytearray[i + 1] == 0x4d && bytearray[i + 2] == 0 && bytearray[i + 3] == 0x2a)
            {
                isIntel = true;
            }
            else if (bytearray[i] == 0x49 && bytearray[i + 1] == 0x49 && bytearray[i + 2] == 0x2a && bytearray[i + 3] == 0)
            {
                isIntel = false;
            }
            i += 4;
            byte[] bytehex = new byte[] { bytearray[i], bytearray[i + 1], bytearray[i + 2], bytearray[i + 3] };
            if (isIntel)
            {
                Array.Reverse(bytehex);
            }
            uint offset = BitConverter.ToUInt32(bytehex, 0);
            // The IFD0 offset in the TIFF header is relative to tiffStart.
            i = tiffStart + offset;
            
            
            List<uint> stack = new List<uint>();
            stack.Add(i);
            // IFDs are visited through a list used as a queue: IFD0 first, then any Exif IFD found
            // through tag 0x8769. Each entry is 12 bytes: tag (2), type (2), count (4) and value
            // or offset (4).
            while (stack.Count > 0)
             {
                //Scan each ifd
                 i = stack[0];
                 stack.Remove(stack[0]);

                 //number of entries
                 bytehex = new byte[] { bytearray[i], bytearray[i + 1] };
                 if (isIntel)
                 {
                     Array.Reverse(bytehex);
                 }
                 int entryCount = BitConverter.ToUInt16(bytehex, 0);
                 i += 2;
                 for (int j = 0; j < entryCount; j++)
                 {
                     //try find tag
                     bytehex = new byte[] { bytearray[i], bytearray[i + 1] };
                     if (isIntel)
                     {
                         Array.Reverse(bytehex);
                     }
                     int tag = BitConverter.ToUInt16(bytehex, 0);
                     // Only the Exif IFD pointer is followed; its offset is queued relative to
                     // tiffStart.
                     if (tag == 0x8769)            
                       {
                         //ExifIFD
                         //Add idf offset to search stack
                         bytehex = new byte[] { bytearray[i + 8],  bytearray[i + 9],  bytearray[i + 10],  bytearray[i + 11] };
                         if (isIntel)
                         {
                             Array.Reverse(bytehex);
                         }
                         uint exifIfdOffset = BitConverter.ToUInt32(bytehex, 0);
                         stack.Add(tiffStart + exifIfdOffset);
                    } 
                     else if (tag == 0x9291 || tag == 0x9290 || tag == 0x9292)
                     {
                        //Empty processor to ignore Exif:Sub sec acuracy tags
                     }
                    else if (tag == 0x9003)
                     {
                         //Get date taken from exif if present
                         //Check if we have enough bytes to get length
                         bytehex = new byte[] { bytearray[i + 4], bytearray[i + 5], bytearray[i + 6], bytearray[i + 7] };
                         if (isIntel)
                         {
                             Array.Reverse(bytehex);
                         }
                         // For ASCII values the count is the string length. Values of 4 bytes or
                         // fewer sit inline at entry offset 8; longer ones sit at tiffStart plus
                         // the offset stored there. A "yyyy:MM:dd HH:mm:ss" string with its NUL is
                         // 20 bytes, so it is read through the offset.
                         uint valueLength = BitConverter.ToUInt32(bytehex, 0);
                         String dateString;
                        //If length less than 5 data is stored in bytes 8-12 otherwise 
                         //offset is at 8-12                        
                         if (valueLength <= 4)
                         {
                             dateString = Encoding.ASCII.GetString(bytearray, (int)i+8, (int)valueLength);
                         }
                         else
                         {
                             bytehex = new byte[] { bytearray[i + 8], bytearray[i + 9], bytearray[i + 10], bytearray[i + 11] };
                             if (isIntel)
                             {
                                 Array.Reverse(bytehex);
                             }
                             offset = BitConverter.ToUInt32(bytehex, 0);
                             dateString = Encoding.ASCII.GetString(bytearray, (int)tiffStart + (int)offset, (int)valueLength);
                             
                         }
                         // Trailing NULs are trimmed before exact parsing. A string that does not
                         // parse yields MinValue and still ends the search.
                         dateString = dateString.Trim('\0');
                         DateTime dt;
                         try
                         {
                             dt = DateTime.ParseExact(dateString, @"yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                         }
                         catch (Exception ex)
                         {
                             dt = DateTime.MinValue;
                         }
                         return dt;
                     }

                    


                    //idf entry = 12 bytes
                     i += 12;
                 }
             }
             
             //date taken not found.
             return DateTime.MinValue;
        }
        /// <summary>
        /// Same EXIF walk as GetPictureTimeFromStream, but for the orientation tag (0x0112). It
        /// returns the original value after overwriting it with 1 in bytearray, in the file's byte
        /// order, or -1 when not found. The caller writes the changed buffer, so copies carry no
        /// stored rotation.
        /// </summary>
        private int CorrectPictureOrientationFromStream(byte[] bytearray)
        {//255 216 255 225 --- 69 120 105 102
		    //主要检测pictureArray[i]=255 
            if (!(bytearray[0] == 255 && bytearray[1] == 216))
            {
                return -1;
            }
            UInt32 i = 0;
            while (i < bytearray.Length)
            {
                if (bytearray[i] == 255 && bytearray[i + 1] == 225)
                    if (bytearray[i + 4] == 69 && bytearray[i + 5] == 120 && bytearray[i + 6] == 105 && bytearray[i + 7] == 102 && bytearray[i + 8] == 0 && bytearray[i + 9] == 0)
                        break;
                i++;
            }

            if (i == bytearray.Length) 
            {
                return -1;
            }
            i += 10;
            uint tiffStart = i;
            bool isIntel = false;

            if (bytearray[i] == 0x4d && bytearray[i + 1] == 0x4d && bytearray[i + 2] == 0 && bytearray[i + 3] == 0x2a)
            {
                isIntel = true;
            }
            else if (bytearray[i] == 0x49 && bytearray[i + 1] == 0x49 && bytearray[i + 2] == 0x2a && bytearray[i + 3] == 0)
            {
                isIntel = false;
            }
            i += 4;
            byte[] bytehex = new byte[] { bytearray[i], bytearray[i + 1], bytearray[i + 2], bytearray[i + 3] };
            if (isIntel)
            {
                Array.Reverse(bytehex);
            }
            uint offset = BitConverter.ToUInt32(bytehex, 0);
            i = tiffStart + offset;
            //数组列表操作
            
            List<uint> stack = new List<uint>();
            stack.Add(i);
             while (stack.Count > 0)
             {
                //Scan each ifd
                 i = stack[0];
                 stack.Remove(stack[0]);

                 //number of entries
                 bytehex = new byte[] { bytearray[i], bytearray[i + 1] };
                 if (isIntel)
                 {
                     Array.Reverse(bytehex);
                 }
                 int entryCount = BitConverter.ToUInt16(bytehex, 0);
                 i += 2;
                 for (int j = 0; j < entryCount; j++)
                 {
                     //try find tag
                     bytehex = new byte[] { bytearray[i], bytearray[i + 1] };
                     if (isIntel)
                     {
                         Array.Reverse(bytehex);
                     }
                     int tag = BitConverter.ToUInt16(bytehex, 0);
                     //if find orientation return by position
                     if (tag == 0x0112)//274
                     {
                        
                             //set retun val
                         bytehex = new byte[] { bytearray[i + 8], bytearray[i + 9] };
                         if (isIntel)
                         {
                             Array.Reverse(bytehex);
                         }
                         ushort orientation = BitConverter.ToUInt16(bytehex, 0);
                         //set the value to 1
                         bytehex = new byte[] { 1, 0 };
                         if (isIntel)
                         {
                             Array.Reverse(bytehex);
                         }
                         // The value sits inline in the first two bytes of the entry's value field
                         // and is overwritten in place.
                         Array.Copy(bytehex, 0, bytearray, i + 8, 2);

                         return orientation;
                                              
                      }
                      else if (tag == 0x8769)            
                       {
                         //ExifIFD
                         //Add idf offset to search stack
                         bytehex = new byte[] { bytearray[i + 8], bytearray[i + 9], bytearray[i + 10], bytearray[i + 11] };
                         if (isIntel)
                         {
                             Array.Reverse(bytehex);
                         }
                         uint exifIfdOffset = BitConverter.ToUInt32(bytehex, 0);
                         stack.Add(tiffStart + exifIfdOffset);
                       
                    } 
                     else if (tag == 0x9291 || tag == 0x9290 || tag == 0x9292)
                     {
                        //Empty processor to ignore Exif:Sub sec acuracy tags
                     }

                    //idf entry = 12 bytes
                     i += 12;
                 }
             }
             
             //max ifd depth reached and orientation not found.
             return -1;
        }
        /// <summary>
        /// Scans byte by byte for the two header bytes and the type byte after them, decodes one
        /// record through logEntry and returns its text; bytes before a header are skipped. If
        /// decoding throws, that record is dropped and scanning continues from the current stream
        /// position. Returns "" at the end of the stream. As a side effect, lines naming certain
        /// parameters or vehicle names set the connection's firmware type.
        /// </summary>
        public string ReadMessage(Stream br)
        {
            int state = 0;
            while (br.Position < br.Length)
            {
                byte data = (byte)br.ReadByte();

                switch (state)
                {
                    case 0:
                        if (data == 0x45)
                            state++;
                        break;
                    case 1:
                        if (data == 0xf4)
                            state++;
                        else
                            state = 0;
                        break;
                    case 2:
                        byte pkttype = data;
                        state = 0;
                        try
                        {
                            string Tmss = logEntry(pkttype, br);

                            // The checks run in order, so a line containing several of these names
                            // takes the first branch.
                            if (Tmss.Contains("PARM, RATE_RLL_P") || Tmss.Contains("ArduCopter"))
                                CStaticApp.comPort.MAV.cs.FirmwareConnYY =
                                    CStaticApp.Firmwares.ArduCopter2;
                            else if (Tmss.Contains("PARM, H_SWASH_PLATE") || Tmss.Contains("ArduCopter"))
                                CStaticApp.comPort.MAV.cs.FirmwareConnYY =
                                    CStaticApp.Firmwares.ArduCopter2;
                            else if (Tmss.Contains("PARM, PTCH2SRV_P") || Tmss.Contains("ArduPlane"))
                                CStaticApp.comPort.MAV.cs.FirmwareConnYY =
                                    CStaticApp.Firmwares.ArduPlane;
                            else if (Tmss.Contains("PARM, SKID_STEER_OUT") || Tmss.Contains("ArduRover"))
                                CStaticApp.comPort.MAV.cs.FirmwareConnYY =
                                    CStaticApp.Firmwares.ArduRover;

                            return Tmss;
                        }
                        catch
                        {

                        }
                        break;
                }
            }

            return "";
        }
        /// <summary>
        /// Decodes one record after its header. Type 0x80 is a format definition, stored in
        /// logformat and returned as a "FMT, ..." line. Any other type is looked up in logformat,
        /// and its body of length - 3 bytes is read and passed to ProcessMessage. An unknown type
        /// returns "UNKW, type" without reading a body, so ReadMessage picks up again at the next
        /// header pair.
        /// </summary>
        string logEntry(byte packettype, Stream br) //see DFLogger::Write_Parameter for how this is done in the firmware.
        {
            if (packettype == 0x80)
            {
                BinaryLog.log_Format lg = new BinaryLog.log_Format();
                object thisBoxed = lg;
                // Reads exactly the struct's marshalled size, then copies the bytes through
                // unmanaged memory to get a log_Format value.
                int sz = Marshal.SizeOf(thisBoxed);
                byte[] readBuffer = new byte[sz];
                br.Read(readBuffer, 0, readBuffer.Length);
                IntPtr buff = Marshal.AllocHGlobal(sz);


                thisBoxed = Marshal.PtrToStructure(buff, thisBoxed.GetType());

                Marshal.Copy(readBuffer, 0, buff, sz);

                thisBoxed = Marshal.PtrToStructure(buff, thisBoxed.GetType());

                Marshal.FreeHGlobal(buff);

                lg = (BinaryLog.log_Format)thisBoxed;
                string name = System.Text.Encoding.ASCII.GetString(lg.name).Trim('\0');
                string format = System.Text.Encoding.ASCII.GetString(lg.format).Trim('\0');
                string labels = System.Text.Encoding.ASCII.GetString(lg.labels).Trim('\0');

                logformat[name] = lg;
                string ans = "FMT, " + lg.type + ", " + lg.length + ", " + name + ", " + format + ", " + labels + "\r\n";


                return ans;
            }
            else
            {
                string format = "";
                string name = "";
                int length = 0;
                if (packettype == 0x8c)
                {
                    var index = new BinaryLog.log_Format();
                    if (utcTimeFormat)
                    {
                        index.format = Encoding.ASCII.GetBytes("QIILLeeccC");
                    }
                    else
                    {
                        index.format = Encoding.ASCII.GetBytes("QIHLLeeccC");
                    }
                    // Array.Resize pads with zero bytes, to 16 here and to 64 for the labels;
                    // readers trim the zeros off again.
                    Array.Resize(ref index.format, 16);

                    index.labels = Encoding.ASCII.GetBytes("TimeUS,GPSTime,GPSWeek,Lat,Lng,Alt,RelAlt,Roll,Pitch,Yaw");
                    Array.Resize(ref index.labels, 64);

                    index.length = (byte)(utcTimeFormat ? 41 : 39);
                    index.name = new byte[] { (byte)'C', (byte)'A', (byte)'M', 0 };
                    index.type = 0x8c;

                    logformat["CAM"] = index;
                }

                foreach (BinaryLog.log_Format item in logformat.Values)
                {
                    if (item.type == packettype)
                    {
                        name = System.Text.Encoding.ASCII.GetString(item.name).Trim('\0');
                        format = System.Text.Encoding.ASCII.GetString(item.format).Trim('\0');
                        length = item.length;
                        break;
                    }
                }

                // length stays 0 when no layout is known for this type.
                if (length == 0)
                {
                    return "UNKW, " + packettype;
                }


                // The two header bytes and the type byte are already consumed, so 3 is subtracted.
                byte[] message = new byte[length - 3];

                br.Read(message, 0, message.Length);

                return ProcessMessage(message, name, format);
            }
        }
        /// <summary>
        /// Walks the format string one character per field, reads each value with BitConverter at a
        /// running offset, and appends ", value". Scaled types: c, C, e and E are divided by 100,
        /// and L by 1e7. Example: L with raw -353632621 gives "-35.3632621". An unknown character
        /// returns "Bad Conversion" for the whole record.
        /// </summary>
        string ProcessMessage(byte[] message, string name, string format)
        {
            char[] formatc = format.ToCharArray();
            int ofs = 0;

            StringBuilder line = new StringBuilder(name);

            foreach (char ch in formatc)
            {
                switch (ch)
                {
                    case 'b':
                        line.Append(", " + ((sbyte)message[ofs]).ToString());
                        ofs += 1;
                        break;
                    case 'B':
                        line.Append(", " + ((byte)message[ofs]).ToString());
                        ofs += 1;
                        break;
                    case 'h':
                        line.Append(", " + BitConverter.ToInt16(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 2;
                        break;
                    case 'H':
                        line.Append(", " + BitConverter.ToUInt16(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 2;
                        break;
                    case 'i':
                        line.Append(", " + BitConverter.ToInt32(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'I':
                        line.Append(", " + BitConverter.ToUInt32(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'q':
                        line.Append(", " + BitConverter.ToInt64(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 8;
                        break;
                    case 'Q':
                        line.Append(", " + BitConverter.ToUInt64(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 8;
                        break;
                    case 'f':
                        line.Append(", " + BitConverter.ToSingle(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'd':
                        line.Append(", " + BitConverter.ToDouble(message, ofs).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 8;
                        break;
                    case 'c':
                        line.Append(", " + ((double)BitConverter.ToInt16(message, ofs) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 2;
                        break;
                    case 'C':
                        line.Append(", " + ((double)BitConverter.ToUInt16(message, ofs) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 2;
                        break;
                    case 'e':
                        line.Append(", " + ((double)BitConverter.ToInt32(message, ofs) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'E':
                        line.Append(", " + ((double)BitConverter.ToUInt32(message, ofs) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'L':
                        line.Append(", " + ((double)BitConverter.ToInt32(message, ofs) / 1.0e7).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ofs += 4;
                        break;
                    case 'n':
                        line.Append(", " + System.Text.Encoding.ASCII.GetString(message, ofs, 4).Trim('\0'));
                        ofs += 4;
                        break;
                    case 'N':
                        line.Append(", " + System.Text.Encoding.ASCII.GetString(message, ofs, 16).Trim('\0'));
                        ofs += 16;
                        break;
                    // The mode number is looked up in the mode list for the current connection; an
                    // unknown number prints an empty value.
                    case 'M':
                        int modei = message[ofs];
                        var modelist = Common.getModesList(CStaticApp.comPort.MAV.cs);
                        string currentmode = "";
                        foreach (var mode in modelist)
                        {
                            if (mode.Key == modei)
                            {
                                currentmode = mode.Value;
                                break;
                            }
                        }
                        line.Append(", " + currentmode);
                        ofs += 1;
                        break;
                    case 'Z':
                        line.Append(", " + System.Text.Encoding.ASCII.GetString(message, ofs, 64).Trim('\0'));
                        ofs += 64;
                        break;
                    default:
                        return "Bad Conversion";
                }

            }

            line.Append("\r\n");

            return line.ToString();
        }

        private void btn_selectOutputDirectory_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = Application.StartupPath + Path.DirectorySeparatorChar + "POS";
            var ds = dialog.ShowDialog();
            if (ds == DialogResult.OK) {
                this.tb_outputFolder.Text = dialog.SelectedPath;
            }
        }

        private void btn_selectSourceDirectory_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = Application.StartupPath + Path.DirectorySeparatorChar + "POS";
            var ds = dialog.ShowDialog();
            if (ds == DialogResult.OK)
            {
                this.tb_sourseFolder.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Only highlighted rows change; column 1 is the select checkbox.
        /// </summary>
        private void SelectHighlightedRows_Click(object sender, EventArgs e)
        {
            //全选
            int num = this.dataGridView1.SelectedRows.Count;
            for (int i = 0; i < num; i++) {
                this.dataGridView1.SelectedRows[i].Cells[1].Value = true;
            }
        }

        private void UnselectHighlightedRows_Click(object sender, EventArgs e)
        {
            //全不选
            int num = this.dataGridView1.SelectedRows.Count;
            for (int i = 0; i < num; i++)
            {
                this.dataGridView1.SelectedRows[i].Cells[1].Value = false;
            }
        }

        private void SelectAllRows_Click(object sender, EventArgs e)
        {
            //全选all
            int num = this.dataGridView1.Rows.Count;
            for (int i = 0; i < num; i++)
            {
                this.dataGridView1.Rows[i].Cells[1].Value = true;
            }
        }

        /// <summary>
        /// Cells holding DBNull count as unselected and become selected.
        /// </summary>
        private void InvertSelection_Click(object sender, EventArgs e)
        {
            //反选
            int num = this.dataGridView1.Rows.Count;
            for (int i = 0; i < num; i++)
            {
                if (!Convert.IsDBNull(dataGridView1.Rows[i].Cells[1].Value) && Convert.ToBoolean(dataGridView1.Rows[i].Cells[1].Value))
                {
                    this.dataGridView1.Rows[i].Cells[1].Value = false;
                    continue;
                }
                this.dataGridView1.Rows[i].Cells[1].Value = true;
            }
        }

        /// <summary>
        /// Choosing a local log also sets the output folder to that file's folder. A non-empty
        /// tb_pos then makes GetLog read from disk instead of the vehicle.
        /// </summary>
        private void btn_seletepos_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            var ds = dialog.ShowDialog();
            if (ds == DialogResult.OK) {
                this.tb_pos.Text = dialog.FileName;
                this.tb_outputFolder.Text = Path.GetDirectoryName(dialog.FileName);
            }
        }

        /// <summary>
        /// Sends a data16 packet of type 10 with the parameter in its first byte and returns the
        /// send result. With the port closed nothing is sent and true is returned.
        /// </summary>
        bool setPosOrBin(int param)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            var param_ = new MAVLink.mavlink_data16_t();
            param_.type = 10;
            param_.data = new byte[16];
            param_.data[0] = (byte)param;
            var cf = CStaticApp.comPort.send_data16(param_);
            return cf;
        }

        /// <summary>
        /// Requests the vehicle's log list, stores it in log_list and binds a DataTable to the
        /// grid; the grid columns bind through DataPropertyName to "id", "selected", "time" and
        /// "size". The first row is pre-selected, and each id is also added to CHK_logs. Any
        /// failure shows an error and closes the form.
        /// </summary>
        private void GetLogList()
        {
            try
            {
                log_list = CStaticApp.comPort.GetLogListReport(MAVLink.MAV_LOG_REQUEST_CMD.List_Logs, null);
                

                DataTable dt = new DataTable();
                dt.Columns.Add("id", typeof(ushort));
                dt.Columns.Add("selected", typeof(Boolean));
                dt.Columns.Add("time", typeof(string));
                dt.Columns.Add("size", typeof(uint));
                dt.Columns.Add("sizekb", typeof(string));

                double sizekb = 0;
                for (int i=0;i<log_list.Count;i++)
                {
                    MAVLink.mavlink_log_entry_t itemmm = log_list[i];
                    DataRow dr = dt.NewRow();
                    dr["id"] = itemmm.id;
                    if (i == 0)
                    {
                        dr["selected"] = true;
                    }
                    else
                    {
                        dr["selected"] = false;
                    }
                    // The start time is shown as UTC in the current culture's format, with no
                    // local time conversion.
                    dr["time"] =new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(itemmm.time_utc).ToString();
                    // The DataTable converts the string to the column's uint type.
                    dr["size"] = itemmm.size.ToString(); ;
                    sizekb = itemmm.size / 1024.0;
                    dr["sizekb"] = string.Format("{0:0.00}KB", sizekb);
                    dt.Rows.Add(dr);
                    genchkcombo(itemmm.id);
                }
                if (this.IsHandleCreated && !this.IsDisposed)
                    this.Invoke((MethodInvoker)(() =>
                    {
                        dataGridView1.DataSource = dt;
                    }));
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString() + ex.StackTrace);
                CustomMessageBox.Show(Strings.ErrorLogList, Strings.ERROR);
                this.Close();
            }
        }
        /// <summary>
        /// 根据日期与时间方式排列
        /// </summary>
        /// <param name="x">日期排序参数1</param>
        /// <param name="y">日期排序参数2</param>
        /// <returns></returns>
        private int CompareFileByDateTime(FileInfo x, FileInfo y) 
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (y == null)
            {
                return 1;
            }

            // Older write time sorts first; equal times fall back to full path order, and a null
            // sorts before any file.
            int retval = (x.LastWriteTime - y.LastWriteTime).TotalSeconds.CompareTo(0);
            if (retval != 0)
            {
                if (retval > 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return x.FullName.CompareTo(y.FullName);
            }
        }
        /// <summary>
        /// 按照文件名字排序
        /// </summary>
        /// <param name="x">文件名排序参数1</param>
        /// <param name="y">文件名排序参数2</param>
        /// <returns></returns>
        private int CompareFileByFileName(FileInfo x, FileInfo y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (y == null)
            {
                return 1;
            }
            else
            {
                // Sorting by full path groups photos by subfolder before file name.
                return x.FullName.CompareTo(y.FullName);
            }
        }
        /// <summary>
        /// Enables or disables the three offset boxes to match the checkbox.
        /// </summary>
        private void cb_correct_offset_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_correct_offset.Checked) {
                this.tb_offset_x.Enabled = true;
                this.tb_offset_y.Enabled = true;
                this.tb_offset_z.Enabled = true;
            }
            else
            {
                this.tb_offset_x.Enabled = false;
                this.tb_offset_y.Enabled = false;
                this.tb_offset_z.Enabled = false;
            }
        }

        private void tb_offset_y_TextChanged(object sender, EventArgs e)
        {

        }

        private void tb_offset_x_TextChanged(object sender, EventArgs e)
        {

        }

        private void tb_offset_z_TextChanged(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Asks the vehicle for its log directories (data16 type 10, first byte 1) and collects
        /// every yyyy-mm-dd text found in STATUSTEXT replies. Until the first match it resends up
        /// to 3 times, once every 2000 ms. After a match, each new match restarts the 2000 ms
        /// window, and the list is returned once a window passes with none. Any exception returns
        /// null; giveComport is true while this reads packets and is cleared on every exit.
        /// </summary>
        string[] getLogDirectory()
        {
            CStaticApp.comPort.giveComport = true;

            try
            {
                if (!CStaticApp.comPort.BaseStream.IsOpen){
                    return null;
                }

                MAVLink.mavlink_data16_t param = new MAVLink.mavlink_data16_t();
                param.type = 10;
                param.data = new byte[16];
                param.data[0] = (byte)1;

                CStaticApp.comPort.sendPacket(param);
                DateTime tt = DateTime.Now;
                int retry = 3;
                int timeout = 2000;

                bool nce = false;
                List<string> list = new List<string>();
                while (true)
                {
                    if (!(tt.AddMilliseconds((double)timeout) > DateTime.Now))
                    {
                        // nce records whether any directory name has arrived; once it is true no
                        // more requests are sent.
                        if (retry > 0 && !nce) {
                            CStaticApp.comPort.sendPacket(param);
                            tt = DateTime.Now;
                            retry--;
                            continue;
                        }
                        CStaticApp.comPort.giveComport = false;
                        return list.ToArray();
                    }

                    var countbyte = CStaticApp.comPort.readPacket();

                    // In a MAVLink v1 frame byte 5 is the message id and the payload starts at
                    // byte 6; shorter reads are ignored.
                    if (countbyte.Length > 5)
                    {
                        if (countbyte[5] == (byte)MAVLink.MAVLINK_MSG_ID.STATUSTEXT)
                        {
                            var text = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_statustext_t>(countbyte, 6);
                            var textstr = System.Text.Encoding.ASCII.GetString(text.text);
                            Regex FileRegex = new Regex("[0-9]{4}-[0-9]{2}-[0-9]{2}");
                            var mHc = FileRegex.Matches(textstr);
                            if (mHc.Count > 0)
                            {
                                if (!nce)
                                {
                                    nce = true;
                                }

                                foreach (Match item in mHc)
                                {
                                    list.Add(item.Value);
                                }
                                // Each new match restarts the quiet window, so a long list
                                // arriving over several messages is collected whole.
                                tt = DateTime.Now;
                            }
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                return null;
            }
            finally
            {
                CStaticApp.comPort.giveComport = false;
            }
        }

        /// <summary>
        /// Ignores empty selections. The list stays disabled until getLogListRunner finishes, so
        /// only one list request runs at a time.
        /// </summary>
        private void listBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                CustomMessageBox.Show("连接已断开");
                return;
            }

            string strname = listBox1.Text;
            if (!string.IsNullOrWhiteSpace(strname)) 
            {
                listBox1.Enabled = false;
                Thread tt = new Thread(this.getLogListRunner);
                tt.SetApartmentState(ApartmentState.STA);
                tt.IsBackground = true;
                tt.Start(strname);
            }
        }
        /// <summary>
        /// Sends the chosen directory name as ASCII, cut or zero-padded to 16 bytes, in a data16
        /// packet of type 11, then loads that directory's log list. listBox1 is re-enabled in
        /// finally, even after a failure.
        /// </summary>
        private void getLogListRunner(object param) {
            try {
                var strname = ((string)param);

                MAVLink.mavlink_data16_t param_ = new MAVLink.mavlink_data16_t();
                param_.type = 11;
                var c_ = System.Text.Encoding.ASCII.GetBytes(strname);
                Array.Resize(ref c_, 16);
                param_.data = c_;
                var cf = CStaticApp.comPort.send_data16(param_);
                this.GetLogList();
            }
            catch (Exception ex)
            {
                return;
            }
            finally {
                if (this.IsHandleCreated && !this.IsDisposed)
                    this.Invoke((MethodInvoker)(() =>
                    {
                        listBox1.Enabled = true;
                    }));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region dialog

        /// <summary>
        /// Designer layout. SetLanguage replaces the cb_format items set here, and the grid columns
        /// bind to the DataTable columns that GetLogList builds.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BinDownloadMavLinkDeveloper));
            this.TXT_seriallog = new System.Windows.Forms.TextBox();
            this.BUT_DLall = new UAV.Controls.MyButton();
            this.BUT_DLthese = new UAV.Controls.MyButton();
            this.BUT_clearlogs = new UAV.Controls.MyButton();
            this.CHK_logs = new System.Windows.Forms.CheckedListBox();
            this.TXT_status = new System.Windows.Forms.TextBox();
            this.down_progress = new UAV.Controls.MyProgressBar();
            this.tb_outputFolder = new System.Windows.Forms.TextBox();
            this.btn_selectOutputDirectory = new UAV.Controls.MyButton();
            this.btn_selectSourceDirectory = new UAV.Controls.MyButton();
            this.tb_sourseFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cb_alt = new System.Windows.Forms.CheckBox();
            this.cb_realt = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.rd_copy = new System.Windows.Forms.RadioButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.select = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.size = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.myButton1 = new UAV.Controls.MyButton();
            this.myButton2 = new UAV.Controls.MyButton();
            this.myButton3 = new UAV.Controls.MyButton();
            this.myButton4 = new UAV.Controls.MyButton();
            this.btn_seletepos = new UAV.Controls.MyButton();
            this.tb_pos = new System.Windows.Forms.TextBox();
            this.cb_outputpos = new System.Windows.Forms.CheckBox();
            this.cb_header = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cb_format = new System.Windows.Forms.ComboBox();
            this.cb_correct_offset = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_offset_x = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_offset_y = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tb_offset_z = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.TXT_seriallog, "TXT_seriallog");
            this.TXT_seriallog.Name = "TXT_seriallog";
            this.TXT_seriallog.ReadOnly = true;
            this.BUT_DLall.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.BUT_DLall.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            resources.ApplyResources(this.BUT_DLall, "BUT_DLall");
            this.BUT_DLall.Name = "BUT_DLall";
            this.BUT_DLall.UseVisualStyleBackColor = true;
            this.BUT_DLall.Click += new System.EventHandler(this.BUT_DLall_Click);
            resources.ApplyResources(this.BUT_DLthese, "BUT_DLthese");
            this.BUT_DLthese.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.BUT_DLthese.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.BUT_DLthese.Name = "BUT_DLthese";
            this.BUT_DLthese.UseVisualStyleBackColor = true;
            this.BUT_DLthese.Click += new System.EventHandler(this.BUT_DLthese_Click);
            resources.ApplyResources(this.BUT_clearlogs, "BUT_clearlogs");
            this.BUT_clearlogs.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.BUT_clearlogs.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.BUT_clearlogs.Name = "BUT_clearlogs";
            this.BUT_clearlogs.UseVisualStyleBackColor = true;
            this.BUT_clearlogs.Click += new System.EventHandler(this.BUT_clearlogs_Click);
            resources.ApplyResources(this.CHK_logs, "CHK_logs");
            this.CHK_logs.CheckOnClick = true;
            this.CHK_logs.FormattingEnabled = true;
            this.CHK_logs.Name = "CHK_logs";
            resources.ApplyResources(this.TXT_status, "TXT_status");
            this.TXT_status.ForeColor = System.Drawing.Color.Red;
            this.TXT_status.Name = "TXT_status";
            this.TXT_status.ReadOnly = true;
            resources.ApplyResources(this.down_progress, "down_progress");
            this.down_progress.BackColor = System.Drawing.Color.Transparent;
            this.down_progress.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.down_progress.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.down_progress.Name = "down_progress";
            this.down_progress.Outline = System.Drawing.Color.FromArgb(187, 198, 223);
            this.down_progress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.down_progress.TextColor = System.Drawing.Color.FromArgb(64, 87, 4);
            this.down_progress.Value = 52;
            resources.ApplyResources(this.tb_outputFolder, "tb_outputFolder");
            this.tb_outputFolder.Name = "tb_outputFolder";
            resources.ApplyResources(this.btn_selectOutputDirectory, "btn_selectOutputDirectory");
            this.btn_selectOutputDirectory.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.btn_selectOutputDirectory.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.btn_selectOutputDirectory.Name = "btn_selectOutputDirectory";
            this.btn_selectOutputDirectory.UseVisualStyleBackColor = true;
            this.btn_selectOutputDirectory.Click += new System.EventHandler(this.btn_selectOutputDirectory_Click);
            resources.ApplyResources(this.btn_selectSourceDirectory, "btn_selectSourceDirectory");
            this.btn_selectSourceDirectory.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.btn_selectSourceDirectory.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.btn_selectSourceDirectory.Name = "btn_selectSourceDirectory";
            this.btn_selectSourceDirectory.UseVisualStyleBackColor = true;
            this.btn_selectSourceDirectory.Click += new System.EventHandler(this.btn_selectSourceDirectory_Click);
            resources.ApplyResources(this.tb_sourseFolder, "tb_sourseFolder");
            this.tb_sourseFolder.Name = "tb_sourseFolder";
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.panel1.Controls.Add(this.cb_alt);
            this.panel1.Controls.Add(this.cb_realt);
            this.panel1.Controls.Add(this.label2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            resources.ApplyResources(this.cb_alt, "cb_alt");
            this.cb_alt.Checked = true;
            this.cb_alt.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_alt.Name = "cb_alt";
            this.cb_alt.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cb_realt, "cb_realt");
            this.cb_realt.Name = "cb_realt";
            this.cb_realt.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.panel2.Controls.Add(this.radioButton2);
            this.panel2.Controls.Add(this.rd_copy);
            this.panel2.Controls.Add(this.label3);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.rd_copy, "rd_copy");
            this.rd_copy.Checked = true;
            this.rd_copy.Name = "rd_copy";
            this.rd_copy.TabStop = true;
            this.rd_copy.UseVisualStyleBackColor = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.select,
            this.time,
            this.size});
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.id.DataPropertyName = "id";
            resources.ApplyResources(this.id, "id");
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.select.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.select.DataPropertyName = "selected";
            resources.ApplyResources(this.select, "select");
            this.select.Name = "select";
            this.time.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.time.DataPropertyName = "time";
            resources.ApplyResources(this.time, "time");
            this.time.Name = "time";
            this.time.ReadOnly = true;
            this.size.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.size.DataPropertyName = "size";
            resources.ApplyResources(this.size, "size");
            this.size.Name = "size";
            this.size.ReadOnly = true;
            resources.ApplyResources(this.myButton1, "myButton1");
            this.myButton1.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.myButton1.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.myButton1.Name = "myButton1";
            this.myButton1.UseVisualStyleBackColor = true;
            this.myButton1.Click += new System.EventHandler(this.SelectHighlightedRows_Click);
            resources.ApplyResources(this.myButton2, "myButton2");
            this.myButton2.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.myButton2.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.myButton2.Name = "myButton2";
            this.myButton2.UseVisualStyleBackColor = true;
            this.myButton2.Click += new System.EventHandler(this.UnselectHighlightedRows_Click);
            resources.ApplyResources(this.myButton3, "myButton3");
            this.myButton3.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.myButton3.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.myButton3.Name = "myButton3";
            this.myButton3.UseVisualStyleBackColor = true;
            this.myButton3.Click += new System.EventHandler(this.SelectAllRows_Click);
            resources.ApplyResources(this.myButton4, "myButton4");
            this.myButton4.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.myButton4.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.myButton4.Name = "myButton4";
            this.myButton4.UseVisualStyleBackColor = true;
            this.myButton4.Click += new System.EventHandler(this.InvertSelection_Click);
            resources.ApplyResources(this.btn_seletepos, "btn_seletepos");
            this.btn_seletepos.BGGradBot = System.Drawing.Color.FromArgb(226, 223, 249);
            this.btn_seletepos.BGGradTop = System.Drawing.Color.FromArgb(217, 228, 253);
            this.btn_seletepos.Name = "btn_seletepos";
            this.btn_seletepos.UseVisualStyleBackColor = true;
            this.btn_seletepos.Click += new System.EventHandler(this.btn_seletepos_Click);
            resources.ApplyResources(this.tb_pos, "tb_pos");
            this.tb_pos.Name = "tb_pos";
            resources.ApplyResources(this.cb_outputpos, "cb_outputpos");
            this.cb_outputpos.Checked = true;
            this.cb_outputpos.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_outputpos.Name = "cb_outputpos";
            this.cb_outputpos.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cb_header, "cb_header");
            this.cb_header.Name = "cb_header";
            this.cb_header.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            resources.ApplyResources(this.cb_format, "cb_format");
            this.cb_format.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_format.FormattingEnabled = true;
            this.cb_format.Items.AddRange(new object[] {
            resources.GetString("cb_format.Items"),
            resources.GetString("cb_format.Items1"),
            resources.GetString("cb_format.Items2"),
            resources.GetString("cb_format.Items3")});
            this.cb_format.Name = "cb_format";
            resources.ApplyResources(this.cb_correct_offset, "cb_correct_offset");
            this.cb_correct_offset.Name = "cb_correct_offset";
            this.cb_correct_offset.UseVisualStyleBackColor = true;
            this.cb_correct_offset.CheckedChanged += new System.EventHandler(this.cb_correct_offset_CheckedChanged);
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            resources.ApplyResources(this.tb_offset_x, "tb_offset_x");
            this.tb_offset_x.Name = "tb_offset_x";
            this.tb_offset_x.TextChanged += new System.EventHandler(this.tb_offset_x_TextChanged);
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.label6.Click += new System.EventHandler(this.label6_Click);
            resources.ApplyResources(this.tb_offset_y, "tb_offset_y");
            this.tb_offset_y.Name = "tb_offset_y";
            this.tb_offset_y.TextChanged += new System.EventHandler(this.tb_offset_y_TextChanged);
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.label7.Click += new System.EventHandler(this.label7_Click);
            resources.ApplyResources(this.tb_offset_z, "tb_offset_z");
            this.tb_offset_z.Name = "tb_offset_z";
            this.tb_offset_z.TextChanged += new System.EventHandler(this.tb_offset_z_TextChanged);
            this.listBox1.BackColor = System.Drawing.Color.FromArgb(14, 42, 65);
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.ForeColor = System.Drawing.Color.White;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectedValueChanged += new System.EventHandler(this.listBox1_SelectedValueChanged);
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.FromArgb(14, 42, 65);
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Name = "label8";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label8);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cb_format);
            this.Controls.Add(this.cb_header);
            this.Controls.Add(this.cb_outputpos);
            this.Controls.Add(this.myButton4);
            this.Controls.Add(this.myButton3);
            this.Controls.Add(this.myButton2);
            this.Controls.Add(this.myButton1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_sourseFolder);
            this.Controls.Add(this.tb_pos);
            this.Controls.Add(this.tb_outputFolder);
            this.Controls.Add(this.down_progress);
            this.Controls.Add(this.TXT_status);
            this.Controls.Add(this.CHK_logs);
            this.Controls.Add(this.BUT_clearlogs);
            this.Controls.Add(this.BUT_DLthese);
            this.Controls.Add(this.btn_seletepos);
            this.Controls.Add(this.btn_selectSourceDirectory);
            this.Controls.Add(this.btn_selectOutputDirectory);
            this.Controls.Add(this.BUT_DLall);
            this.Controls.Add(this.TXT_seriallog);
            this.Controls.Add(this.tb_offset_x);
            this.Controls.Add(this.tb_offset_z);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cb_correct_offset);
            this.Controls.Add(this.tb_offset_y);
            this.Controls.Add(this.label6);
            this.Name = "BinDownloadMavLinkDeveloper";
            this.Load += new System.EventHandler(this.Log_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;

        private UAV.Controls.MyButton BUT_DLall;
        private UAV.Controls.MyButton BUT_DLthese;
        private UAV.Controls.MyButton BUT_clearlogs;
        private System.Windows.Forms.CheckedListBox CHK_logs;
        private System.Windows.Forms.TextBox TXT_status;
        private System.Windows.Forms.TextBox TXT_seriallog;
        private UAV.Controls.MyProgressBar down_progress;
        private System.Windows.Forms.TextBox tb_outputFolder;
        private UAV.Controls.MyButton btn_selectOutputDirectory;
        private UAV.Controls.MyButton btn_selectSourceDirectory;
        private System.Windows.Forms.TextBox tb_sourseFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox cb_alt;
        private System.Windows.Forms.CheckBox cb_realt;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton rd_copy;
        private System.Windows.Forms.DataGridView dataGridView1;
        private UAV.Controls.MyButton myButton1;
        private UAV.Controls.MyButton myButton2;
        private UAV.Controls.MyButton myButton3;
        private UAV.Controls.MyButton myButton4;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewCheckBoxColumn select;
        private System.Windows.Forms.DataGridViewTextBoxColumn time;
        private System.Windows.Forms.DataGridViewTextBoxColumn size;
        private UAV.Controls.MyButton btn_seletepos;
        private System.Windows.Forms.TextBox tb_pos;
        private System.Windows.Forms.CheckBox cb_outputpos;
        private System.Windows.Forms.CheckBox cb_header;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cb_format;
        private System.Windows.Forms.CheckBox cb_correct_offset;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tb_offset_x;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tb_offset_y;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tb_offset_z;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// This class assigns only Connecting, Reading and Done; BUT_DLall_Click checks for Done.
        /// </summary>
        enum serialstatus
        {
            Connecting,
            Createfile,
            Closefile,
            Reading,
            Waiting,
            Done
        }

        /// <summary>
        /// POS数据格式
        /// </summary>
        private int[,] formats = new int[,]{
            { 0x4, 0x5, 0x6, 0x8, 0x9,0xa,-1 },
            { 0x5, 0x4, 0x6 ,0x8, 0x9,0xa ,-1},
            { 0x4, 0x5, 0x6 ,-1 ,-1,-1 ,-1},
            { 0x4, 0x5, 0x6, 0x7, 0x8 ,0x9,0xa}
        };
        #endregion
    }
}
