/*
 *
 * Title: WPF版RTK选择框
 * Description: 用于显示RTK选择的主窗口
 * DateTime: 2020/11/15
 *
 */

using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using UAV.Comms;
using UAV.Utilities;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// RTK 连接选择窗口
    /// </summary>
    public partial class WPFSelectRTKComWindow : Window
    {
        /// <summary>
        /// Fires once a second on the UI thread. Each tick refreshes the rate and message labels,
        /// pushes the link state to the map, and flushes the base observation log. It is started in
        /// the constructor, and this class never stops it.
        /// </summary>
        private DispatcherTimer CheckRTKStateTimer;

        /// <summary>
        /// These parsers are fed one byte at a time by the reader thread. Each keeps its
        /// partial-frame state between calls, so a frame split across two reads is still assembled.
        /// A completed frame of one kind resets the other parsers.
        /// </summary>
        rtcm3 rtcm3 = new rtcm3();
        sbp sbp = new sbp();
        nmea nmea = new nmea();

        /// <summary>
        /// These byte counters are updated by the reader thread. bytes is a running total. bps and
        /// bpsusefull count the bytes received and the RTCM bytes forwarded since the last timer
        /// tick, and the tick zeroes them, so each shown value covers about one second.
        /// </summary>
        int bytes = 0;
        int bps = 0;
        int bpsusefull = 0;
        /// <summary>
        /// Set to true after the first complete RTCM3 frame and never cleared in this class. From
        /// then on, mainloop reads in larger chunks, and the flag is passed along with every
        /// InjectGpsData call.
        /// </summary>
        bool rtcm_msg = false;
        /// <summary>
        /// Text for the last base position decoded from a 1005 or 1006 message. The reader thread
        /// writes it, the timer displays it, and it is cleared at construction and at each connect.
        /// </summary>
        string status_line3;
        /// <summary>
        /// Latest satellite count from the observation event. An empty list leaves the previous
        /// value in place.
        /// </summary>
        int sats = 0;

        /// <summary>
        /// Count of decoded frames per name, such as "Rtcm1005" or "NMEA". It is a concurrent
        /// dictionary because the reader thread adds and updates keys while the UI timer enumerates
        /// them.
        /// </summary>
        ConcurrentDictionary<string, int> msgseen = new ConcurrentDictionary<string, int>();


        #region 颜色设置
        // 底部按钮颜色设置
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        /// <summary>
        /// Fills for the bottom shapes: normal on leave, hover on enter and again after release,
        /// active while the left button is held.
        /// </summary>
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);

        // 底部文字颜色设置
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);
        #endregion

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public WPFSelectRTKComWindow()
        {
            InitializeComponent();
            // The close image starts in its normal state, and the mouse handlers below swap it.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Owning the main window keeps this dialog in front of it. With ShowInTaskbar off, the
            // dialog gets no taskbar entry of its own.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            status_line3 = null;
            // Subscribing here, before any link exists, means the satellite count is captured from
            // the first decoded observation.
            rtcm3.ObsMessage += Rtcm3_ObsMessage;

            CheckRTKStateTimer = new DispatcherTimer();
            // TimeSpan(0, 0, 1) is one second, which is the window the bps counters are measured
            // over.
            CheckRTKStateTimer.Interval = new TimeSpan(0, 0,1);
            CheckRTKStateTimer.Tick +=RTKStateTimer_Tick;
            CheckRTKStateTimer.Start();
        }

        /// <summary>
        /// 观察消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rtcm3_ObsMessage(object sender, EventArgs e)
        {
            // The rtcm3 parser hands the decoded observation list over as the sender. An empty
            // list returns early, so the last non-zero count stays on screen.
            var sats2 = (sender as System.Collections.Generic.List<rtcm3.ob>);

            if (sats2.Count == 0)
                return;

            sats = sats2.Count;
        }

        private void RTKStateTimer_Tick(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // Builds a space-separated summary such as "Rtcm1005=3 NMEA=12 ". An exception
                // keeps whatever text was built before it, and the labels are still updated.
                foreach (var item in msgseen.Keys)
                {
                    sb.Append(item + "=" + msgseen[item].ToString() + " ");
                }
            }
            catch { }

            // "{0,10}" right-aligns the number in ten characters. For example, 1234 becomes six
            // spaces followed by "1234 bps input". The values are bytes counted since the previous
            // tick.
            updateLabel(string.Format("{0,10} bps input", bps), string.Format("{0,10} bps sent", bpsusefull), status_line3, sb.ToString(), sats.ToString());
            // The map receives the link's open state plus an "input/sent" string, for example
            // "1234/980bps".
            CStaticApp.cdapp.Map.SetRTKState(CStaticApp.cdapp.rtkportkk.IsOpen, bps.ToString() + "/" + bpsusefull.ToString() + "bps");

            // Zeroed right after display, so the next tick shows only bytes counted during the
            // following second.
            bps = 0;
            bpsusefull = 0;

            try
            {
                // Flushing each second moves buffered log bytes to disk. If the flush throws, the
                // writer is set to null, and the reader thread's null check then stops all further
                // log writes.
                if (CStaticApp.cdapp.basedata != null)
                    CStaticApp.cdapp.basedata.Flush();
            }
            catch { CStaticApp.cdapp.basedata = null; }


        }
        private void updateLabel(string line1, string line2, string line3, string line4, string line5)
        {
            // Joins the input rate, sent rate and satellite count into one line. Each field is
            // right-aligned to ten characters.
            tb_inputdatarate.Text = line1 + line2 + string.Format("{0,10} sats", line5);
            tb_rtcmBase.Text = line3;
            tb_messageSeen.Text = line4;
        }


        #region 额外事件绑定

        /// <summary>
        /// 底部按钮点击事件
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            // Any bottom shape closes the window; the shape passed in is not examined.
            ToClose(true);
        }

        /// <summary>
        /// 标题关闭按钮MouseEnter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover image for the title close button.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        /// <summary>
        /// 标题关闭按钮MouseLeave事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        /// <summary>
        /// 标题关闭按钮MouseLeftButtonDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressed image, shown while the left button is held over the close button.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// 标题关闭按钮MouseLeftButtonUp事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The button returns to its normal image before the window closes.
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        /// <summary>
        /// 关闭按钮的实现处理函数
        /// </summary>
        /// <param name="bDialogResult"></param>
        private void ToClose(bool bDialogResult)
        {
            // Close raises the Closing event. When Window_Closing handles it, the close is
            // cancelled and the window is only hidden, so this instance, its timer and its link
            // keep running.
            this.Close();
        }

        /// <summary>
        /// 下部三个按钮MouseEnter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // The cast assumes these handlers are attached only to Shape elements.
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        /// <summary>
        /// 下部三个按钮MouseLeave事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        /// <summary>
        /// 下部三个按钮MouseLeftButtonDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        /// <summary>
        /// 下部三个按钮MouseLeftButtonUp事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // After release the pointer is still over the shape, so it goes back to the hover
            // colour before the click action runs.
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }

        #endregion

        #region 具体实现函数

        /// <summary>
        /// 设置底部按钮颜色
        /// </summary>
        private void SetBottomColor(Shape shape, Color color)
        {
            // A new brush is created on each call, so shapes never share one fill object.
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }


        #endregion

        /// <summary>
        /// 连接按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_connect_ClickEvent(object sender, RoutedEventArgs e)
        {
            // 停止线程
            CStaticApp.cdapp.rtkSerialThread = false;
            // The reader-loop flag was cleared just above, so a running mainloop leaves its loop
            // at its next check in both branches. A new mainloop sets the flag back to true. For
            // an open link, the port is closed, the base log is closed and dropped, and the GGA
            // checkbox becomes editable again. If no log exists, the null access is swallowed.
            if (CStaticApp.cdapp.rtkportkk.IsOpen)//已经打开则关闭
            {
                CStaticApp.cdapp.rtkportkk.Close();
                this.btn_connect.UserText = Properties.Resources.TextConnect;
                chk_sendgga.IsEnabled = true;
                try
                {
                    CStaticApp.cdapp.basedata.Close();
                    CStaticApp.cdapp.basedata = null;
                }
                catch { }
            }
            else//如果串口没有打开
            {

                //操作前检查
                switch (cb_coms.Text)
                {
                    // Each network mode needs its own fields filled in before connecting; the
                    // empty string is tested before null. Serial port names fall through to
                    // default with no check here, and their baud text is validated later in
                    // DoConnect.
                    case "NTRIP":
                        if (tb_user.Text == "" || tb_user.Text == null || tb_pwd.Text == "" || tb_pwd.Text == null || tb_address.Text == "" || tb_address.Text == null || tb_ntripport.Text == "" || tb_ntripport.Text == null || tb_mount.Text == "" || tb_mount.Text == null)
                        {
                            System.CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                            return;
                        }
                        break;
                    case "TCP Client":
                        if (tb_ip.Text == "" || tb_ip.Text == null || tb_port.Text == "" || tb_port.Text == null)
                        {
                            System.CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                            return;
                        }
                        break;
                    case "UDP Host":
                        if (tb_port.Text == "" || tb_port.Text == null)
                        {
                            System.CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                            return;
                        }
                        break;
                    case "UDP Client":
                        if (tb_ip.Text == "" || tb_ip.Text == null || tb_port.Text == "" || tb_port.Text == null)
                        {
                            System.CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                            return;
                        }
                        break;
                    default:

                        break;
                }

                // Reached only when every required field for the chosen mode is non-empty.
                this.DoConnect();
            }
            // Runs after both branches, so the map's RTK status is visible only if the link is
            // open after this click. A failed connect leaves it hidden.
            CStaticApp.cdapp.Map.SetRTKStatusVisible(CStaticApp.cdapp.rtkportkk.IsOpen);
        }
        /// <summary>
        /// RTK连接功能
        /// </summary>
        public void DoConnect()
        {
            // The old base position text is cleared so a previous link's position is not shown for
            // the new one.
            status_line3 = null;

            try
            {
                // A new transport is built only when the current one is closed. An open one is
                // kept, and the open step below then skips it.
                if (!CStaticApp.cdapp.rtkportkk.IsOpen)
                {
                    string selectCom = cb_coms.Text;

                    switch (selectCom)
                    {
                        case "NTRIP":
                            CStaticApp.cdapp.rtkportkk = new UAV.Comms.CommsNTRIP();
                            // Network modes select the first baud entry, which the int.Parse below
                            // then reads even though the baud panel is hidden for these modes.
                            cb_buadrate.SelectedIndex = 0;
                            ((CommsNTRIP)CStaticApp.cdapp.rtkportkk).RemoteUri = new Uri(string.Format("http://{0}:{1}@{2}:{3}/{4}",
                                tb_user.Text, tb_pwd.Text, tb_address.Text, tb_ntripport.Text, tb_mount.Text));

                            // When GGA sending is ticked, the home latitude, longitude and
                            // altitude from the vehicle state are copied into the NTRIP client.
                            // The checkbox stays disabled until disconnect.
                            if (chk_sendgga.IsChecked == true)
                            {
                                ((CommsNTRIP)CStaticApp.cdapp.rtkportkk).lat = CStaticApp.comPort.MAV.cs.HomeLocation.Lat;
                                ((CommsNTRIP)CStaticApp.cdapp.rtkportkk).lng = CStaticApp.comPort.MAV.cs.HomeLocation.Lng;
                                ((CommsNTRIP)CStaticApp.cdapp.rtkportkk).alt = CStaticApp.comPort.MAV.cs.HomeAlt;
                            }
                            chk_sendgga.IsEnabled = false;
                            break;
                        case "TCP Client":
                            // Host and port are passed over as the raw text box strings.
                            CStaticApp.cdapp.rtkportkk = new UAV.Comms.TcpSerial(null, null);
                            ((TcpSerial)CStaticApp.cdapp.rtkportkk).Port = tb_port.Text;
                            ((TcpSerial)CStaticApp.cdapp.rtkportkk).Host = tb_ip.Text;
                            cb_buadrate.SelectedIndex = 0;
                            break;
                        case "UDP Host":
                            CStaticApp.cdapp.rtkportkk = new UAV.Comms.UdpSerial();
                            ((UdpSerial)CStaticApp.cdapp.rtkportkk).Port = tb_port.Text;
                            cb_buadrate.SelectedIndex = 0;
                            break;
                        case "UDP Client":
                            CStaticApp.cdapp.rtkportkk = new UAV.Comms.UdpSerialConnect();
                            ((UdpSerialConnect)CStaticApp.cdapp.rtkportkk).Port = tb_port.Text;
                            ((UdpSerialConnect)CStaticApp.cdapp.rtkportkk).Host = tb_ip.Text;
                            cb_buadrate.SelectedIndex = 0;
                            break;
                        default:
                            // Any other selection is treated as a serial port name, as listed by
                            // GetPortNames when the combo box is filled.
                            CStaticApp.cdapp.rtkportkk = new UAV.Comms.SerialPort();
                            CStaticApp.cdapp.rtkportkk.PortName = cb_coms.Text;//选择为选择框的名字
                            break;
                    }

                    // The port and baud choice are saved before opening, so they are kept even if
                    // the open fails.
                    CStaticApp.config["SerialInjectGPS_port"] = cb_coms.Text;
                    CStaticApp.config["SerialInjectGPS_baud"] = cb_buadrate.Text;
                }
            }
            catch
            {
                // Any failure while building the transport, such as text that new Uri cannot
                // parse, shows an error and returns before the reader thread starts.
                System.CustomMessageBox.Show(Properties.Resources.TextErrCheck);
                return;
            }

            try
            {
                // A non-numeric baud text aborts the connect with a validation message.
                CStaticApp.cdapp.rtkportkk.BaudRate = int.Parse(cb_buadrate.Text);
            }
            catch
            {
                System.CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                return;
            }

            try
            {

                // 1024 * 64 sets a read buffer of 65536 bytes.
                CStaticApp.cdapp.rtkportkk.ReadBufferSize = 1024 * 64;
                try
                {
                    // An open can fail in two ways: by throwing, or by returning with IsOpen still
                    // false. Both abort before the reader thread is created.
                    if (!CStaticApp.cdapp.rtkportkk.IsOpen)
                        CStaticApp.cdapp.rtkportkk.Open();
                }
                catch (Exception)
                {
                    System.CustomMessageBox.Show(Properties.Resources.TextErrCheck);
                    return;
                }

                if (!CStaticApp.cdapp.rtkportkk.IsOpen)
                {
                    System.CustomMessageBox.Show(Properties.Resources.TextErrCheck);
                    return;
                }

                // Connection fields are saved only after a successful open, and only the ones the
                // chosen transport uses. UDP Host saves just the port.
                if (CStaticApp.cdapp.rtkportkk.IsOpen && CStaticApp.cdapp.rtkportkk is CommsNTRIP)
                {
                    CStaticApp.config["SerialInjectGPS_ntripuser"] = tb_user.Text;
                    CStaticApp.config["SerialInjectGPS_ntrippwd"] = tb_pwd.Text;
                    CStaticApp.config["SerialInjectGPS_ntripaddress"] = tb_address.Text;
                    CStaticApp.config["SerialInjectGPS_ntripport"] = tb_ntripport.Text;
                    CStaticApp.config["SerialInjectGPS_ntripmount"] = tb_mount.Text;
                }
                else if (CStaticApp.cdapp.rtkportkk.IsOpen && (CStaticApp.cdapp.rtkportkk is UdpSerialConnect || CStaticApp.cdapp.rtkportkk is TcpSerial))
                {
                    CStaticApp.config["SerialInjectGPS_ip"] = tb_ip.Text;
                    CStaticApp.config["SerialInjectGPS_ipport"] = tb_port.Text;
                }
                else if (CStaticApp.cdapp.rtkportkk.IsOpen && CStaticApp.cdapp.rtkportkk is UdpSerial)
                {
                    CStaticApp.config["SerialInjectGPS_ipport"] = tb_port.Text;
                }

                try
                {
                    // The log is written to LogDir plus "yyyy-MM-dd HH-mm-ss.baseobs".
                    // FileMode.CreateNew throws if that name already exists, for example after two
                    // connects in the same second. That failure only shows a message: the link
                    // stays open and received data goes unlogged.
                    CStaticApp.cdapp.basedata = new BinaryWriter(new BufferedStream(File.Open(
                        CStaticApp.LogDir + System.IO.Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".baseobs", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None)));
                }
                catch (Exception)
                {
                    System.CustomMessageBox.Show(Properties.Resources.TextBaseFileErrCheck);
                }


            }
            catch (Exception)
            {
                System.CustomMessageBox.Show(Properties.Resources.TextConnectFail);
                return;
            }

            // The reader is a background thread, so it does not keep the process alive. It works
            // on the shared rtkportkk and runs until rtkSerialThread is cleared.
            CStaticApp.cdapp.rtkreadthread = new Thread(mainloop)
            {
                IsBackground = true,
                Name = "RTK Serial reader",
                Priority = ThreadPriority.AboveNormal
            };
            CStaticApp.cdapp.rtkreadthread.Start();

            // The button switches to its stop text only once the link is open and the reader has
            // started.
            this.btn_connect.UserText = Properties.Resources.TextStop;
        }

        void mainloop()
        {
            // Time of the last received data or the last reconnect check. It acts as the watchdog
            // reference.
            DateTime rtksocketting = DateTime.Now;
            // Set here at start, which is why btn_connect must clear it to end this loop.
            CStaticApp.cdapp.rtkSerialThread = true;
            DateTime start = DateTime.MinValue;
            bool isrtcm = false;
            bool issbp = false;
            bool iscan = false;

            while (CStaticApp.cdapp.rtkSerialThread)
            {
                try
                {
                    try
                    {
                        // Watchdog: after more than 10 s without data, or when the link reports
                        // closed, serial and TCP links are closed and reopened. NTRIP and UDP
                        // links are not touched; only the timestamp restarts. Example: last data
                        // at 12:00:00 and a check at 12:00:11 triggers a reopen.
                        if (((DateTime.Now - rtksocketting).TotalSeconds > 10 || !CStaticApp.cdapp.rtkportkk.IsOpen))
                        {
                            if (!(CStaticApp.cdapp.rtkportkk is CommsNTRIP || CStaticApp.cdapp.rtkportkk is UdpSerialConnect
                                || CStaticApp.cdapp.rtkportkk is UdpSerial))
                            {
                                CStaticApp.cdapp.rtkportkk.Close();
                                CStaticApp.cdapp.rtkportkk.Open();
                            }
                            rtksocketting = DateTime.Now;
                        }
                    }
                    catch
                    {
                        // A failed reopen pauses this thread for 10 s before it tries to read
                        // again.
                        System.Threading.Thread.Sleep(10000);
                    }

                    // Reads use 110-byte chunks until the first RTCM frame is decoded, and
                    // 180-byte chunks after that.
                    byte[] buffer = new byte[110];
                    if (rtcm_msg)
                        buffer = new byte[180];

                    // Drains everything currently available. Each read is capped by both the
                    // buffer length and the number of bytes waiting.
                    while (CStaticApp.cdapp.rtkportkk.BytesToRead > 0)
                    {
                        int len = CStaticApp.cdapp.rtkportkk.Read(buffer, 0, Math.Min(buffer.Length, CStaticApp.cdapp.rtkportkk.BytesToRead));

                        if (len > 0)
                        {
                            // Any received data resets the watchdog.
                            rtksocketting = DateTime.Now;
                        }

                        bytes += len;
                        bps += len;

                        try
                        {
                            // Raw bytes are logged before parsing, so the log holds the full input
                            // stream, not just decoded frames.
                            if (CStaticApp.cdapp.basedata != null)
                                CStaticApp.cdapp.basedata.Write(buffer, 0, len);
                        }
                        catch { }

                        // Invoke blocks the reader until the UI thread has run the lambda, so the
                        // buffer is not overwritten while it is forwarded. Raw chunks are
                        // forwarded only when the transmit box is ticked and no protocol has been
                        // recognised. After the first RTCM frame, only whole frames are sent.
                        this.Dispatcher.Invoke(new Action(() =>
                        {

                            if (!(isrtcm || issbp || iscan))
                            {
                                if (cb_trans_rtcm.IsChecked == true)
                                {
                                    this.sendData(buffer, (ushort)len);
                                }
                            }
                        }));

                        for (int i = 0; i < len; i++)
                        {
                            int seen = -1;
                            if (!iscan)
                            {
                                // rtcm3.Read returns the message number once a byte completes a
                                // frame. The other parsers are then reset, the frame is forwarded
                                // from this thread, and its length is added to the sent rate.
                                if ((seen = rtcm3.Read(buffer[i])) > 0)
                                {
                                    sbp.resetParser();
                                    nmea.resetParser();

                                    isrtcm = true;
                                    rtcm_msg = true;
                                    if (rtcm_msg)
                                        this.sendData(rtcm3.packet, (ushort)rtcm3.length);
                                    bpsusefull += rtcm3.length;

                                    string msgname = "Rtcm" + seen.ToString();
                                    // A first sighting stores 0 and then increments it. For
                                    // example, the third 1005 frame leaves "Rtcm1005" at 3.
                                    if (!msgseen.ContainsKey(msgname))
                                        msgseen[msgname] = 0;
                                    msgseen[msgname] = msgseen[msgname] + 1;

                                    // Only 1005 and 1006 messages change the base position; other
                                    // numbers fall through ExtractBasePos untouched.
                                    this.ExtractBasePos(seen);
                                    seenRTCM(seen);
                                }
                            }

                            // The NMEA parser sees every byte, even while RTCM is being decoded. A
                            // complete sentence resets the other two parsers and is counted as
                            // "NMEA", but it is not forwarded.
                            if ((seen = nmea.Read(buffer[i])) > 0)
                            {
                                rtcm3.resetParser();
                                sbp.resetParser();

                                string nmeaname = "NMEA";
                                if (!msgseen.ContainsKey(nmeaname))
                                    msgseen[nmeaname] = 0;
                                msgseen[nmeaname] = msgseen[nmeaname] + 1;
                            }
                        }
                    }

                    // A 10 ms pause between drains. Exceptions in the loop body are swallowed, so
                    // the loop keeps running while the flag is set.
                    System.Threading.Thread.Sleep(10);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void seenRTCM(int seenmsg)
        {
        }

        /// <summary>
        /// Passes the same bytes, length and current rtcm_msg flag to InjectGpsData on each port in
        /// CStaticApp.Comports. It is called from the UI thread for raw chunks and from the reader
        /// thread for RTCM frames.
        /// </summary>
        private void sendData(byte[] data, ushort length)
        {
            foreach (var port in CStaticApp.Comports)
            {
                port.InjectGpsData(data, length, rtcm_msg);
            }

        }




        private void ExtractBasePos(int seen)
        {
            try
            {
                // Messages 1005 and 1006 carry an ECEF base position. ecef2pos turns it into
                // latitude and longitude in radians, with height in the third slot.
                if (seen == 1005)
                {
                    rtcm3.type1005 message = new rtcm3.type1005();

                    message.Read(rtcm3.packet);

                    double[] ecefpos = message.ecefposition;
                    double[] wgs = new double[3];

                    rtcm3.ecef2pos(ecefpos, ref wgs);

                    // The decoded base becomes the vehicle state's MovingBase, in degrees.
                    CStaticApp.comPort.MAV.cs.MovingBase = new PointLatLngAlt(wgs[0] * rad2deg, wgs[1] * rad2deg, wgs[2]);

                    // The distance from the base to home is scaled by 0.001 for the km label, so
                    // 2534 becomes "2.534 km".
                    double dist = CStaticApp.comPort.MAV.cs.MovingBase.GetDistance(CStaticApp.comPort.MAV.cs.HomeLocation);

                    status_line3 = (wgs[0] * rad2deg).ToString("f6") + " " + (wgs[1] * rad2deg).ToString("f6") + " " + wgs[2].ToString("f3") + " - "
                        + DateTime.Now.ToString("HH:mm:ss") + " - 距起飞点距离" + (dist * 0.001).ToString("f3") + " km";
                }
                else if (seen == 1006)
                {
                    // Message 1006 is handled like 1005 but reports no distance to home.
                    rtcm3.type1006 message = new rtcm3.type1006();

                    message.Read(rtcm3.packet);

                    double[] ecefpos = message.ecefposition;
                    double[] wgs = new double[3];

                    rtcm3.ecef2pos(ecefpos, ref wgs);

                    CStaticApp.comPort.MAV.cs.MovingBase = new PointLatLngAlt(wgs[0] * rad2deg, wgs[1] * rad2deg, wgs[2]);

                    status_line3 = (wgs[0] * rad2deg).ToString("f6") + " " + (wgs[1] * rad2deg).ToString("f6") + " " + wgs[2].ToString("f3") + " - " + DateTime.Now.ToString("HH:mm:ss");

                }
            }
            catch (Exception)
            {
            }
        }

       
        #region Old

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        private void btn_get_position_ClickEvent(object sender, RoutedEventArgs e)
        {
            
        }


        /// <summary>
        /// 获取位置
        /// </summary>
        private void GetPositionBg()
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is cancelled and the window is hidden instead, so the same instance can be
            // shown again with its timer and link still running.
            e.Cancel = true; //取消关闭窗体，和Forms不一样的是，需要将Cancel属性设为true
            this.Visibility = Visibility.Hidden;//将对话框隐藏，和Forms不一样的是，需要将Hide()方法改为Visibility属性
        }

        

        private void btn_set_position_ClickEvent(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 设定位置
        /// </summary>
        /// <param name="obj"></param>
        private void SetPositionBg(object obj)
        {
           
        }

        #endregion

        private void cb_coms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Panels are shown or hidden according to the selected link type.
            ComboBoxItem item = (ComboBoxItem)cb_coms.SelectedItem;

            if (item == null)
                return;

            // NTRIP shows only the URI panel.
            if (item.Content.ToString() == "NTRIP") //选择的是网路RTK
            {
                this.ipportpanel.Visibility = Visibility.Collapsed;
                this.uripanel.Visibility = Visibility.Visible;
                this.buadpanel.Visibility = Visibility.Collapsed;
            }
            else if (item.Content.ToString() == "TCP Client" || item.Content.ToString() == "UDP Client") //选择的是网路RTK
            {
                // The client modes need both a remote address and a port.
                this.ipportpanel.Visibility = Visibility.Visible;
                this.tb_textip.Visibility = Visibility.Visible;
                this.tb_ip.Visibility = Visibility.Visible;
                this.tb_textipport.Visibility = Visibility.Visible;
                this.tb_port.Visibility = Visibility.Visible;
                this.uripanel.Visibility = Visibility.Collapsed;
                this.buadpanel.Visibility = Visibility.Collapsed;
            }

            else if (item.Content.ToString() == "UDP Host") //选择的是网路RTK
            {
                // UDP Host needs only a port, so the address box and its label are hidden.
                this.ipportpanel.Visibility = Visibility.Visible;
                this.tb_textip.Visibility = Visibility.Collapsed;
                this.tb_ip.Visibility = Visibility.Collapsed;
                this.tb_textipport.Visibility = Visibility.Visible;
                this.tb_port.Visibility = Visibility.Visible;
                this.uripanel.Visibility = Visibility.Collapsed;
                this.buadpanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Anything else is a serial port name, so only the baud panel is shown.
                this.ipportpanel.Visibility = Visibility.Collapsed;
                this.tb_textip.Visibility = Visibility.Collapsed;
                this.tb_ip.Visibility = Visibility.Collapsed;
                this.tb_textipport.Visibility = Visibility.Collapsed;
                this.tb_port.Visibility = Visibility.Collapsed;
                this.uripanel.Visibility = Visibility.Collapsed;
                this.buadpanel.Visibility = Visibility.Visible;
            }
        }

        private void cb_trans_rtcm_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void chk_sendgga_Checked(object sender, RoutedEventArgs e)
        {

        }


        private void cb_coms_DropDownOpened(object sender, EventArgs e)
        {
            // The list is rebuilt each time it opens so newly attached serial ports appear. The
            // four names added after the ports must match the case labels in btn_connect and
            // DoConnect.
            this.cb_coms.Items.Clear();
            //获取可用的设备号列表
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();

            foreach (string s in ports)
            {
                this.cb_coms.Items.Add(new ComboBoxItem() { Content = s });
            }
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "UDP Host" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "UDP Client" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "TCP Client" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "NTRIP" });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Default baud, which is overwritten below when a saved value exists.
            this.cb_buadrate.Text = "115200";

            // The button text reflects whether a link is already open, because the link outlives
            // this window.
            if (CStaticApp.cdapp.rtkportkk.IsOpen)
            {
                this.btn_connect.UserText = Properties.Resources.TextDisConnectProphet;
            }
            else
            {
                this.btn_connect.UserText = Properties.Resources.TextConnect;
            }


            // Fills the same list the dropdown handler builds, so the saved port can be selected
            // below.
            this.cb_coms.Items.Clear();

            //获取可用的设备号列表
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();

            foreach (string s in ports)
            {
                this.cb_coms.Items.Add(new ComboBoxItem() { Content = s });
            }
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "UDP Host" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "UDP Client" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "TCP Client" });
            this.cb_coms.Items.Add(new ComboBoxItem() { Content = "NTRIP" });

            // Each saved setting is restored independently; a missing key leaves that field as it
            // is.
            if (CStaticApp.config["SerialInjectGPS_port"] != null)
            {
                this.cb_coms.Text = CStaticApp.config["SerialInjectGPS_port"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_baud"] != null)
            {
                this.cb_buadrate.Text = CStaticApp.config["SerialInjectGPS_baud"].ToString();
            }
            else
            {
                // Falls back to 115200 when no baud has been saved.
                this.cb_buadrate.Text = "115200";
            }
            
            if (CStaticApp.config["SerialInjectGPS_ntripuser"] != null)
            {
                this.tb_user.Text = CStaticApp.config["SerialInjectGPS_ntripuser"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ntrippwd"] != null)
            {
                this.tb_pwd.Text = CStaticApp.config["SerialInjectGPS_ntrippwd"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ntripaddress"] != null)
            {
                this.tb_address.Text = CStaticApp.config["SerialInjectGPS_ntripaddress"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ntripport"] != null)
            {
                this.tb_ntripport.Text = CStaticApp.config["SerialInjectGPS_ntripport"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ntripmount"] != null)
            {
                this.tb_mount.Text = CStaticApp.config["SerialInjectGPS_ntripmount"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ip"] != null)
            {
                this.tb_ip.Text = CStaticApp.config["SerialInjectGPS_ip"].ToString();
            }

            if (CStaticApp.config["SerialInjectGPS_ipport"] != null)
            {
                this.tb_port.Text = CStaticApp.config["SerialInjectGPS_ipport"].ToString();
            }
          
        }

        /// <summary>
        /// Converts radians to degrees; for example, π/4 rad × 180/π gives 45°.
        /// </summary>
        const double rad2deg = 180.0 / Math.PI;
    }
}
