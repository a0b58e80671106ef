/*
 * Flashes a UAV firmware file to the vehicle, and can ask an update server whether a newer file
 * exists and download it into the firmware folder first. The file to flash lives in txtFirmware:
 * it is picked from the local firmware folder on load, or set from autoupdatepath, the browse
 * dialog or a finished download. The server check and the download run on a background thread, and
 * the flash runs on its own STA thread; these threads touch controls only through BeginInvoke, and
 * only while the form still has a live handle. The downloadSuccess flag gates flashing, and the
 * text of lbl_action records which step of check, download or cancel comes next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using UAV.Controls;
using UAV.Utilities;
using UAVuploader;

namespace UAV
{
    public partial class UpdateFirmwareDialog : Form
    {
        /// <summary>
        /// Set from the UI thread by the cancel label, or by lbl_action while it reads "取消";
        /// DownloadFile checks it before each chunk and clears it once it has stopped.
        /// </summary>
        public bool cancelRecieved = false;
        public const string UPDATER_EXE_NAME = "AutoUpdate.exe";
        public const string ReleaseConfigFileName = "ReleaseList.xml";
        public const string REMOTE_UPDATER_VERSION_FILE = "UpdaterVerson.txt";
        /// <summary>
        /// Server base address from the UpdateUrl app setting; paths such as "UAV_firmware/..." are
        /// appended to it directly, so it has to end with a slash.
        /// </summary>
        public static readonly string UPDATE_URL = System.Configuration.ConfigurationManager.AppSettings["UpdateUrl"] ?? "http://203.0.113.10:8081/";
        /// <summary>
        /// When true, CheckUpdate goes on to flash after a download, after finding no newer
        /// version, and also when the server cannot be reached.
        /// </summary>
        public bool updateAfterDownload;
        /// <summary>
        /// Gate for startUpdateThread, which returns at once unless this is true and clears it
        /// before flashing, so each flash needs it to be set again.
        /// </summary>
        public bool downloadSuccess = false;
        public UAV.Utilities.Firmware fw = new UAV.Utilities.Firmware();
        public bool ForceConnect = true;
        /// <summary>
        /// With a non-blank autoupdatepath that exists on disk, Load puts that path in txtFirmware
        /// and starts the update button's handler at once, which still includes the parameter
        /// backup when that box is ticked.
        /// </summary>
        public bool autoupdate = false;
        public string autoupdatepath = "";
        /// <summary>
        /// Start folder for the browse dialog, used only when it exists.
        /// </summary>
        string firmwareDir;
        public UpdateFirmwareDialog()
        {
            firmwareDir = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "Firmware";
            // One Ping instance, created here and reused by every CheckUpdate run.
            ping = new Ping();
            InitializeComponent();
            SetLanguage();
        }
        void SetLanguage()
        {
            this.Text = Properties.Resources.TextFirmUpdate;
            myLabel1.Text = Properties.Resources.TextUpFrimMsg;
            btn_browseFimware.Text = Properties.Resources.TextBrowse;
            btn_close.Text = Properties.Resources.TextClose;
            btn_updateFirmware.Text = Properties.Resources.TextUpdate;
            cb_autoBackupParam.Text = Properties.Resources.TextAutomaticBackupParameterFiles;
        }
        /// <summary>
        /// Forwarded to fw; while true, setFirmwarePath() leaves txtFirmware unchanged instead of
        /// choosing a local file.
        /// </summary>
        public bool CheckRTKVersion
        {
            get
            {
                return fw.CheckRTKVersion;
            }
            set
            {
                fw.CheckRTKVersion = value;
            }
        }
        private void UpdateFirmwareDialog_Load(object sender, EventArgs e)
        {
            if (autoupdate && !string.IsNullOrWhiteSpace(autoupdatepath) && File.Exists(autoupdatepath))
            {
                setFirmwarePath(autoupdatepath);
                btn_updateFirmware_Click(null, null);
            }
            else {
                setFirmwarePath();
            }
            
        }
        /// <summary>
        /// Chooses the UAV_*.bin file that sorts last under CDynamicApp.MyDateSorter. The label
        /// shows the version as the name without its four-character "UAV_" prefix and
        /// four-character ".bin" suffix: "UAV_1.2.3.bin" has 13 characters, so Substring(4, 5)
        /// gives "1.2.3". With no folder or no matching file nothing changes.
        /// </summary>
        void setFirmwarePath()
        {
            string fwDir = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "firmware";
            if (Directory.Exists(fwDir)&&!CheckRTKVersion)
            {
                DirectoryInfo root = new DirectoryInfo(fwDir);
                FileInfo[] files = root.GetFiles("UAV_*.bin");
                if (files.Length != 0)
                {
                    Array.Sort(files, new CDynamicApp.MyDateSorter());
                    String n = files[files.Length - 1].Name;
                    label2.Text = "文件名：" + n + "\n固件版本：" + n.Substring(4, n.Length - 8);
                    txtFirmware.Text = files[files.Length - 1].FullName;
                }
            }
        }
        void setFirmwarePath(string path)
        {
            txtFirmware.Text = path;
        }
        Thread CheckUpdateThread;
        /// <summary>
        /// The download flag travels to CheckUpdate boxed as the thread's start object; background
        /// status means the thread will not keep the process alive on exit.
        /// </summary>
        void checkUpdate(bool download = false)
        {
            CheckUpdateThread = new Thread(CheckUpdate);
            CheckUpdateThread.IsBackground = true;
            CheckUpdateThread.Start(download);
        }
        /// <summary>
        /// newVersion is a name such as "UAV_2.1" from checkIsHaveNewVersion. DownloadFile saves
        /// the data to firmware.tmp; only after that succeeds is the first listed UAV_*.bin deleted
        /// and the temporary file renamed to newVersion + ".bin". If the delete or the rename
        /// throws, for example because the target name already exists, the failure message is shown
        /// and downloadSuccess stays unchanged.
        /// </summary>
        void downloadNewVersionFirmware(string newVersion) {
            if (newVersion != null)
            {
                if (DownloadFile(UPDATE_URL + "UAV_firmware/" + newVersion + ".bin"))
                {
                    if (!IsDisposed && IsHandleCreated)
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            lbl_msg.Text = "下载完成，正在更新本地文件";
                            lbl_action.Text = "";
                        }));
                    }
                    try
                    {
                        //删除旧版本
                        string[] files = Directory.GetFiles(Application.StartupPath + Path.DirectorySeparatorChar + "firmware", "UAV_*.bin");
                        if (files.Length != 0)
                            File.Delete(files[0]);
                        //重命名和改后缀
                        string fwFileTmp = Application.StartupPath + Path.DirectorySeparatorChar + "firmware"+Path.DirectorySeparatorChar+ "firmware.tmp";
                        File.Move(fwFileTmp, Application.StartupPath + Path.DirectorySeparatorChar + "firmware" + Path.DirectorySeparatorChar + newVersion + ".bin");
                        downloadSuccess = true;
                        if (!IsDisposed && IsHandleCreated)
                        {
                            BeginInvoke(new MethodInvoker(() =>
                            {
                                setFirmwarePath();
                                lbl_msg.Text = "固件更新成功";
                                lbl_action.Text = "检查更新";
                            }));
                        }
                    }
                    catch (Exception) {
                        if (!IsDisposed && IsHandleCreated)
                        {
                            BeginInvoke(new MethodInvoker(() =>
                            {
                                lbl_msg.Text = "更新本地文件失败";
                                lbl_action.Text = "检查更新";
                            }));
                        }
                    }
                }
                else
                {
                    if (!IsDisposed && IsHandleCreated)
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            lbl_msg.Text = "更新固件失败";
                            lbl_action.Text = "检查更新";
                        }));
                    }
                }
            }
        }
        Ping ping;
        /// <summary>
        /// Pings the host from the UpdatePingHost setting, waiting up to 1000 ms each time and at
        /// most timeout times, 100 ms apart. For example, two failed pings show "1/3" and then
        /// "2/3", and a third failure gives up. The first successful ping leads to a single version
        /// check and then the loop ends.
        /// </summary>
        void CheckUpdate(object download)
        {
            int timeout = 3;
            int count = 0;
            if (!IsDisposed && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    // lbl_action stays hidden while the check runs and is shown again in the
                    // finally block, so it cannot be clicked a second time in the middle of a run.
                    lbl_action.Hide();
                    lbl_msg.Text = "正在连接服务器...";
                }));
            }
            try
            {
                while (true)
                {
                    if (ping.Send(System.Configuration.ConfigurationManager.AppSettings["UpdatePingHost"] ?? "203.0.113.10", 1000).Status == IPStatus.Success)
                    {
                        // A network error here goes to the catch blocks below, which show the
                        // error text.
                        string newVersion = checkIsHaveNewVersion();
                        if (newVersion != null)
                        {
                            if ((bool)download)
                            {
                                downloadNewVersionFirmware(newVersion);
                                // The flash only proceeds if the download set downloadSuccess,
                                // because startUpdateThread checks that flag first.
                                if (updateAfterDownload && !IsDisposed && IsHandleCreated)
                                    BeginInvoke(new MethodInvoker(() =>
                                    {
                                        startUpdateThread();
                                    }));
                            }
                            else
                            {
                                if (!IsDisposed && IsHandleCreated)
                                {
                                    BeginInvoke(new MethodInvoker(() =>
                                    {
                                        lbl_msg.Text = "检测到新固件,版本号：" + newVersion;
                                        lbl_action.Text = "更新固件";
                                    }));
                                }
                            }

                        }
                        else
                        {
                            if (!IsDisposed && IsHandleCreated)
                            {
                                BeginInvoke(new MethodInvoker(() =>
                                    {
                                        // With nothing newer on the server, the local file counts
                                        // as ready, so a pending flash can go ahead with it.
                                        downloadSuccess = true;
                                        lbl_msg.Text = "固件已是最新";
                                        lbl_action.Text = "检查更新";
                                        setFirmwarePath();
                                        if (updateAfterDownload)
                                            startUpdateThread();
                                    }));
                            }
                        }
                        break;
                    }
                    else
                    {
                        if (++count >= timeout)
                        {
                            if (!IsDisposed && IsHandleCreated)
                            {
                                BeginInvoke(new MethodInvoker(() =>
                                {
                                    lbl_msg.Text = "无法连接到服务器";
                                    lbl_action.Text = "检查更新";
                                    // An unreachable server does not block an update that was
                                    // asked for: the local file is flashed anyway.
                                    if (updateAfterDownload)
                                    {
                                        downloadSuccess = true;
                                        startUpdateThread();
                                    }
                                }));
                            }
                            break;
                        }
                        else
                        {
                            if (!IsDisposed && IsHandleCreated)
                            {
                                BeginInvoke(new MethodInvoker(() =>
                                {
                                    lbl_msg.Text = "连接失败，重新连接：" + count.ToString() + "/" + timeout.ToString();
                                    lbl_action.Text = "检查更新";
                                }));
                            }
                        }
                    }
                    Thread.Sleep(100);
                }
            }
            catch (InvalidOperationException)
            {
                if (!IsDisposed && IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        lbl_msg.Text = "检查更新时出错";
                        lbl_action.Text = "检查更新";
                    }));
                }
            }
            catch (Exception)
            {
                if (!IsDisposed && IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        lbl_msg.Text = "检查更新时出错";
                        lbl_action.Text = "检查更新";
                    }));
                }
            }
            finally
            {
                if (!IsDisposed && IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        lbl_action.Show();
                    }));
                }
            }
        }
        void newFirmwareChecked()
        {
        }
        /// <summary>
        /// Reads only the first line of the remote firmware_version.txt, which must read
        /// "lastest_version:&lt;v&gt;"; a value that contains another ':' fails the two-part check.
        /// For example, "lastest_version: 2.1" trims to "2.1", and a local UAV_2.0.bin gives old
        /// "2.0", so the result is "UAV_2.1". It returns null on an empty response, on a malformed
        /// line, or when v matches the first local file's version.
        /// </summary>
        private string checkIsHaveNewVersion()
        {
            string REMOTE_FIRMWARE_VERSION_FILE = UPDATE_URL + "UAV_firmware/firmware_version.txt";
            string firmwarePath = System.Windows.Forms.Application.StartupPath + "\\firmware";
            // GetDirectoryName drops the last part of the path, so this path is the startup folder
            // itself, not the firmware folder.
            string path = Path.GetDirectoryName(firmwarePath);
            //如果目录不存在
            if (!Directory.Exists(path))
            {
                //创建目录
                Directory.CreateDirectory(path);
            }
            string version;
            WebRequest myHttpWebRequest = WebRequest.Create(REMOTE_FIRMWARE_VERSION_FILE);
            myHttpWebRequest.Proxy = null;   // Not usefull in Intranet, see http://www.google.fr/search?hl=en&q=httpwebrequest+url+https+timeout

            System.Net.WebResponse myWebResponse = myHttpWebRequest.GetResponse();
            // Only a length of exactly zero stops here; an unknown length (-1) still goes on to
            // read the line.
            if (myWebResponse.ContentLength == 0)
            {
                return null;
            }
            long fileSize = myWebResponse.ContentLength;
            using (Stream responseStream = myWebResponse.GetResponseStream())
            {
                StreamReader sr = new StreamReader(responseStream);
                version = sr.ReadLine();
                responseStream.Close();
                sr.Close();
            }

            if (version != null)
            {
                string[] find = version.Split(':');
                if (find[0] == "lastest_version" && find.Length == 2)
                {
                    string v = find[1];
                    v = v.Trim(new char[] { ' ', '\t', '\n' });
                    if (!Directory.Exists(Application.StartupPath + Path.DirectorySeparatorChar + "firmware"))
                        Directory.CreateDirectory(Application.StartupPath + Path.DirectorySeparatorChar + "firmware");
                    DirectoryInfo root = new DirectoryInfo(Application.StartupPath + Path.DirectorySeparatorChar + "firmware");
                    FileInfo[] files = root.GetFiles("UAV_*.bin");
                    if (files.Length != 0)
                    {
                        string old = files[0].Name.Replace("UAV_", "").Replace(".bin", "");
                        if (v != old)
                            return "UAV_" + v;
                    }
                    else
                        return "UAV_" + v;
                }
            }
            return null;
        }
        /// <summary>
        /// Streams url into firmware\firmware.tmp in 1024-byte chunks, overwriting any earlier
        /// temporary file, and switches lbl_action to "取消" so that clicking it cancels. It returns
        /// true when the stream ends, false when cancelled, when the length is zero or on any
        /// exception. Progress is startByte / allByte, so 512000 of 1024000 bytes shows "50.00%".
        /// </summary>
        public bool DownloadFile(string url)
        {
            if (!IsDisposed && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    
                    lbl_action.Show();
                    lbl_action.Text = "取消";
                }));
            }
            DateTime lastDate = DateTime.MinValue;
            try
            {
                string firmwarePath = Application.StartupPath + Path.DirectorySeparatorChar + "firmware" + Path.DirectorySeparatorChar+ "firmware.tmp";
                string path = Path.GetDirectoryName(firmwarePath);
                //如果目录不存在
                if (!Directory.Exists(path))
                {
                    //创建目录
                    Directory.CreateDirectory(path);
                }
                WebRequest myHttpWebRequest = WebRequest.Create(url);
                myHttpWebRequest.Proxy = null;   // Not usefull in Intranet, see http://www.google.fr/search?hl=en&q=httpwebrequest+url+https+timeout
                System.Net.WebResponse myWebResponse = myHttpWebRequest.GetResponse();
                if (myWebResponse.ContentLength == 0)
                {
                    return false;
                }
                long fileSize = myWebResponse.ContentLength;
                using (Stream responseStream = myWebResponse.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(responseStream);
                    byte[] bytes = new byte[1024];
                    long allByte = fileSize;
                    int startByte = 0;
                    FileStream fileStream = new FileStream(firmwarePath, FileMode.Create, FileAccess.Write);
                    while (fileSize > 0)
                    {
                        if (cancelRecieved)
                            break;
                        int size = responseStream.Read(bytes, 0, 1024);
                        if (size == 0)
                        {
                            break;
                        }
                        fileStream.Write(bytes, 0, size);
                        startByte += size;
                        // Only the seconds field is compared, so the label is updated at most once
                        // per change of the wall-clock second, not once per chunk.
                        if (DateTime.Now.Second != lastDate.Second)
                        {
                            if (!IsDisposed && IsHandleCreated)
                            {
                                BeginInvoke(new MethodInvoker(() => { lbl_msg.Text = "正在下载" + (100.0 * startByte / allByte).ToString("0.00") + "%"; }));
                            }
                            lastDate = DateTime.Now;
                        }
                    }
                    responseStream.Close();
                    sr.Close();
                    fileStream.Close();
                    // The flag is cleared here so that the next download does not stop at once.
                    if (cancelRecieved)
                    {
                        cancelRecieved = false;
                        return false;
                    }
                    else
                        return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
      
        private void btn_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// GetKeyState is negative while Ctrl is held down, so holding Ctrl while clicking skips
        /// the parameter backup. If the backup is cancelled or fails, nothing is flashed; otherwise
        /// downloadSuccess is set so that startUpdateThread passes its gate.
        /// </summary>
        private void btn_updateFirmware_Click(object sender, EventArgs e)
        {
            bool startUpDate = true;
            if ((CStaticApp.GetKeyState(CStaticApp.VK_CONTROL) >= 0)&&cb_autoBackupParam.Checked) {
                startUpDate = backupParams();
            }
                if (startUpDate)
                {
                    downloadSuccess = true;
                    startUpdateThread();
                }
        }
        /// <summary>
        /// Flashes the file named in txtFirmware through fw.UploadFlash on the port in
        /// CStaticApp.comPortName, with the board type fixed to UAV. The progress handler is
        /// attached only for this run and removed in finally, so repeated flashes do not stack
        /// handlers. A success message appears only when UploadFlash returns true; a false result
        /// shows nothing.
        /// </summary>
        public void startUpdateThread()
        {
            if (!downloadSuccess)
                return;
            downloadSuccess = false;
            Thread t = new Thread(() =>
            {
                try
                {
                    String file = txtFirmware.Text;
                    if (File.Exists(file))
                    {
                        fw.Progress += fw_Progress;
                        BoardDetect.boards det = BoardDetect.boards.UAV;
                        if (fw.UploadFlash(CStaticApp.comPortName, file, det))
                        {
                            CustomMessageBox.Show(Properties.Resources.TextUpSucceed, Properties.Resources.TextWarning, MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        // Missing-file errors are shown through Invoke on the form's thread.
                        Invoke(new MethodInvoker(() =>
                        {
                            CustomMessageBox.Show(Properties.Resources.TextNoFirm, Properties.Resources.TextError, MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Keeps the exception on CustomMessageBox before the failure message is shown.
                    CustomMessageBox.DebugException = ex;
                    CustomMessageBox.Show(Properties.Resources.TextUpFai, Properties.Resources.TextError, double.NaN, DialogResult.None);
                }
                finally
                {
                    fw.Progress -= fw_Progress;
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Called from the flashing thread; the work is marshalled to the UI, and the bar is
        /// redrawn only when the percentage actually changes.
        /// </summary>
        void fw_Progress(int progress, string status)
        {
            if (!IsDisposed && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    txt_download.Text = status;
                    if (pb_download.Value != progress)
                    {
                        pb_download.Value = progress;
                        pb_download.Invalidate();
                    }
                }));
            }
        }

        private void btn_browseFimware_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog() { Filter = "Firmware (*.bin)|*.bin|All Files|*.*" };
            if (Directory.Exists(firmwareDir))
                ofd.InitialDirectory = firmwareDir;
            ofd.ShowDialog();
            // If the dialog is cancelled, FileName is empty, so the path box is cleared.
            txtFirmware.Text = ofd.FileName;
        }
        /// <summary>
        /// The label's current text selects the action: "检查更新" only checks, "更新固件" checks and
        /// downloads, and "取消" stops a download in progress.
        /// </summary>
        private void lbl_action_Click(object sender, EventArgs e)
        {
            if (lbl_action.Text == "检查更新")
            {
                checkUpdate(false);
            }
            else if (lbl_action.Text == "更新固件")
            {
                 checkUpdate(true);    
            }
            else if (lbl_action.Text == "取消")
            {
                cancelRecieved = true;
            }
        }

        private void lbl_cancel_Click(object sender, EventArgs e)
        {
            cancelRecieved = true;
            // Also raises the uploader's static cancel flag, so this label reaches the flashing
            // code as well as DownloadFile.
            UAVuploader.Firmware.CancelRecieve = true;
        }

        /// <summary>
        /// Asks for confirmation and a target folder, then makes sure the parameter list is filled
        /// in before writing it. When disconnected, it connects at 115200 with port "AUTO" without
        /// validation to load the parameters, then marks the link as disconnected and closes it; an
        /// empty list counts as failure. When connected, it refuses on the simulator and reloads
        /// the list from the vehicle. It returns false on any cancel or failure.
        /// </summary>
        private bool backupParams()
        {
            if (CustomMessageBox.Show(Properties.Resources.TextBackupParamsPath, Properties.Resources.TextWarning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning) != DialogResult.OK) {
                return false;
            }
            FolderBrowserDialog folder = new FolderBrowserDialog();
            if (DialogResult.OK == folder.ShowDialog())
            {
                if (!CStaticApp.IsConnected)
                {
                    try
                    {
                        // Cleared first so that the count check below reflects only what this
                        // connection loaded.
                        CStaticApp.comPort.MAV.param.Clear();
                        CStaticApp.cdapp.ConnectCOMWithoutValidate("115200","AUTO");
                        CStaticApp.IsConnected = false;
                        CStaticApp.comPort.Close();
                        if (CStaticApp.comPort.MAV.param.Count <= 0)
                        {
                            CustomMessageBox.Show(Properties.Resources.TextBackupParamsError, Properties.Resources.TextError, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    catch 
                    {
                        CustomMessageBox.Show(Properties.Resources.TextBackupParamsError, Properties.Resources.TextError, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return false;
                    }
                    CStaticApp.cdapp.OnConnecting = false;
                    
                    return writeMavParams2File(folder.SelectedPath);
                    
                }
                else
                {
                    if (CStaticApp.cdapp.isSimulator)
                    {
                        CustomMessageBox.Show(Properties.Resources.TextDisconnectEmulator, Properties.Resources.TextError, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return false;
                    }
                    try
                    {
                        CStaticApp.comPort.getParamList();
                    }
                    catch (Exception)
                    {
                        CustomMessageBox.ShowError(Properties.Resources.TextGetParamFail);
                        return false;
                    }
                    return writeMavParams2File(folder.SelectedPath);
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Writes every named parameter as a "name,value" line, sorts the lines, and saves the
        /// bytes returned by UAV.MD5.MD5.EncryptString for that text and key as the whole .acp
        /// file. It returns true only after the file is written; any exception shows an error and
        /// returns false.
        /// </summary>
        private bool writeMavParams2File(string outputPath) {
            try
            {
                string acpFileName="";
                try
                {
                    float SECRET_PROPHET   = (float)CStaticApp.comPort.MAV.param["SECRET_PROPHET"];
                    float SECRET_PRO_VERN  = (float)CStaticApp.comPort.MAV.param["SECRET_PRO_VERN"];
                    float SECRET_PART_CODE = (float)CStaticApp.comPort.MAV.param["SECRET_PART_CODE"];
                    float SECRET_PART_VER  = (float)CStaticApp.comPort.MAV.param["SECRET_PART_VER"];
                    float YEARS            = (float)CStaticApp.comPort.MAV.param["SECRET_YEARS"];
                    float MONTHS           = (float)CStaticApp.comPort.MAV.param["SECRET_MONTHS"];
                    float S_NUM            = (float)CStaticApp.comPort.MAV.param["SECRET_S_NUM"];
                    // Builds an ID prefix from seven SECRET_* parameters: three are written as
                    // characters and four as numbers. For example, the values 65, 3, 66, 67, 24, 5
                    // and 12 give "A3BC24050012". If any of them is missing, the prefix stays
                    // empty and a warning is shown.
                    acpFileName = string.Format("{0}{1}{2}{3}{4:00}{5:00}{6:0000}", (char)SECRET_PROPHET,
                                                                                                (sbyte)SECRET_PRO_VERN,
                                                                                                (char)SECRET_PART_CODE,
                                                                                                (char)SECRET_PART_VER,
                                                                                                (sbyte)YEARS,
                                                                                                (sbyte)MONTHS,
                                                                                                (short)S_NUM);
                }
                catch (Exception)
                {
                    CustomMessageBox.ShowWarning("无飞控ID,配置文件名将以日期时间命名");
                }
                
                // The date is padded but hour, minute and second are not: 9:05:03 gives
                // "...-9-5-3.acp", and with an empty prefix the name starts with "-".
                string paramFilePath = outputPath + Path.DirectorySeparatorChar + acpFileName + "-" + DateTime.Now.ToString("yyyy-MM-dd") + "-" + DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString() + ".acp";
                using (BinaryWriter bw = new BinaryWriter(new FileStream(paramFilePath, FileMode.Create, FileAccess.Write)))
                {
                    MemoryStream ms = new MemoryStream();
                    List<string> paramList = new List<string>();

                    // The writer must be disposed, which flushes it, before ms.ToArray is read;
                    // MemoryStream.ToArray still returns the data after the stream has been
                    // closed.
                    using (StreamWriter sw = new StreamWriter(ms))
                    {
                         foreach (string str in CStaticApp.comPort.MAV.param.Keys)
                         {
                             if (str == null || str == "")
                                 continue;

                             // Empty or null names are skipped, and sorting the lines makes the
                             // file order independent of the order in which the parameter keys are
                             // listed.
                             paramList.Add(string.Format("{0},{1}", str, (float)CStaticApp.comPort.MAV.param[str]));
                         }
                         paramList.Sort();
                         foreach (string str in paramList)
                         {
                             sw.WriteLine(str);
                         }
                    }
                    
                    byte[] m_MD5 = UAV.MD5.MD5.EncryptString(ms.ToArray(), "PARAM_FILE_KEY");
                    bw.Write(m_MD5, 0, m_MD5.Length);
                    return true;
                }
            }
            catch (Exception)
            {
                CustomMessageBox.ShowError(Properties.Resources.TextWriteConfiguratioFile);
                return false;
            }
        }
        
    }

}
