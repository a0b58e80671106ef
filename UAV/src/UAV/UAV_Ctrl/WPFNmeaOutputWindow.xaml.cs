/*
 * Sends the current vehicle position to a serial port as NMEA text once a second. The start button
 * toggles. With no open port it opens the selected port at the selected baud and starts the timer;
 * otherwise it stops. Each tick builds a GGA and an RMC sentence that share one UTC time and
 * writes both in a single call. StopOutput is shared by the button, write failures and closing the
 * window, and it leaves port null and the timer stopped.
 */
using log4net;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// NMEA 输出: while the dialog is open and started, writes the aircraft position once a second
    /// to the chosen serial port as GGA and RMC sentences.
    /// </summary>
    public partial class WPFNmeaOutputWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        UAV.Comms.SerialPort port;
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so timer_Tick can update tb_status directly.
        /// </summary>
        readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public WPFNmeaOutputWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            timer.Tick += timer_Tick;
            // The port list is filled here and refreshed each time the drop-down opens.
            cb_port.ItemsSource = UAV.Comms.SerialPort.GetPortNames();
        }

        private void cb_port_DropDownOpened(object sender, EventArgs e)
        {
            cb_port.ItemsSource = UAV.Comms.SerialPort.GetPortNames();
        }

        private void btn_start_ClickEvent(object sender, RoutedEventArgs e)
        {
            // A non-null port means output is running, so the button acts as stop.
            if (port != null)
            {
                StopOutput();
                return;
            }
            if (cb_port.SelectedItem == null)
            {
                CustomMessageBox.Show(Properties.Resources.TextPlsSelPort);
                return;
            }
            try
            {
                port = new UAV.Comms.SerialPort();
                port.PortName = cb_port.SelectedItem.ToString();
                // The baud is parsed from the content of the selected ComboBoxItem. A missing
                // selection or a non-numeric value throws and is handled by the catch below.
                port.BaudRate = int.Parse(((ComboBoxItem)cb_baud.SelectedItem).Content.ToString());
                port.Open();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                // port is reset so that the next click tries to open again rather than stopping.
                port = null;
                tb_status.Text = ex.Message;
                return;
            }
            // The timer starts only after Open has succeeded.
            timer.Start();
            btn_start.UserText = Properties.Resources.TextStop;
            tb_status.Text = port.PortName;
        }

        private void StopOutput()
        {
            timer.Stop();
            if (port != null)
            {
                try
                {
                    // A failure while closing is logged, and the port is dropped anyway.
                    port.Close();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                port = null;
            }
            btn_start.UserText = Properties.Resources.TextConnect;
            tb_status.Text = Properties.Resources.TextDisconnected;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            var cs = CStaticApp.comPort.MAV.cs;
            DateTime utc = DateTime.UtcNow;
            // A gpsstatus of 2 or more counts as a fix, giving GGA quality 1 and RMC status A.
            // Below that, quality is 0 and status is V.
            string text = BuildGGA(cs.lat, cs.lng, cs.altasl, (int)cs.gpssatcount, cs.gpsstatus >= 2 ? 1 : 0, utc)
                + BuildRMC(cs.lat, cs.lng, cs.groundspeed, cs.yaw, cs.gpsstatus >= 2, utc);
            try
            {
                // Any failure on this write stops output and shows the error text in the status
                // line.
                port.Write(text);
                tb_status.Text = text;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                StopOutput();
                tb_status.Text = ex.Message;
            }
        }

        /// <summary>
        /// $GPGGA with time, position (ddmm.mmmm), fix quality, satellites and altitude.
        /// </summary>
        static string BuildGGA(double lat, double lng, double alt, int sats, int quality, DateTime utc)
        {
            // HDOP 1.0 and geoid separation 0.0 are fixed. Satellites are padded to two digits,
            // and the invariant culture keeps '.' as the decimal separator.
            return Sentence(string.Format(CultureInfo.InvariantCulture, "GPGGA,{0:HHmmss.ff},{1},{2},{3},{4:00},1.0,{5:0.0},M,0.0,M,,",
                utc, ToNmea(lat, false), ToNmea(lng, true), quality, sats, alt));
        }

        /// <summary>
        /// $GPRMC with time, status, position, speed in knots, course and date.
        /// </summary>
        static string BuildRMC(double lat, double lng, double speed, double course, bool valid, DateTime utc)
        {
            // The factor converts metres per second to knots, so 10 becomes 19.4. Adding 360
            // before the modulo maps a course of −90 to 270.
            return Sentence(string.Format(CultureInfo.InvariantCulture, "GPRMC,{0:HHmmss.ff},{1},{2},{3},{4:0.0},{5:0.0},{6:ddMMyy},,",
                utc, valid ? "A" : "V", ToNmea(lat, false), ToNmea(lng, true), speed * 1.943844, (course + 360) % 360, utc));
        }

        /// <summary>
        /// Degrees as "ddmm.mmmm,N" (longitude "dddmm.mmmm,E").
        /// </summary>
        static string ToNmea(double deg, bool isLng)
        {
            // Example: −33.5 gives d = 33 and 30.0000 minutes, written "3330.0000,S". Longitude
            // 151.25 becomes "15115.0000,E".
            double a = Math.Abs(deg);
            int d = (int)a;
            string hemi = isLng ? (deg < 0 ? "W" : "E") : (deg < 0 ? "S" : "N");
            return string.Format(CultureInfo.InvariantCulture, isLng ? "{0:000}{1:00.0000},{2}" : "{0:00}{1:00.0000},{2}", d, (a - d) * 60, hemi);
        }

        static string Sentence(string body)
        {
            // The checksum is the XOR of every character between '$' and '*', taking the low byte
            // of each char. It is written as two uppercase hex digits, and each sentence ends with
            // CR LF.
            byte sum = 0;
            foreach (char c in body)
                sum ^= (byte)c;
            return "$" + body + "*" + sum.ToString("X2") + "\r\n";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing the window stops the timer and releases the port.
            StopOutput();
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
