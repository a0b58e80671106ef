using System;
using System.Reflection;
using System.Threading;
using log4net;
using UAV.Controls;
using UAV.UAV_Ctrl;

namespace UAV.Comms
{
    /// <summary>
    /// Finds the aircraft link before connecting. ScanUI looks on every serial port for a
    /// MAVLink heartbeat while WPFScanCommsWindow shows progress; from that window the user can
    /// instead choose a port (WPFSelectComWindow) or a network link
    /// (WPFWirlessConnectionWindow). The choice is left in the statics.
    /// </summary>
    public class CommsSerialScan
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static bool foundport = false;
        public static bool wirlessConnect = false;
        public static string wirlessProtocol = "TCP";
        public static string remoteHostIP = "";
        public static string remotePort = "";
        public static string localHostIP = "";
        public static string localPort = "";
        public static string SearchPortName = "";
        public static string PortRate = "115200";

        public void ScanUI()
        {
            foundport = false;
            wirlessConnect = false;

            WPFScanCommsWindow scan = new WPFScanCommsWindow();
            scan.DoWork += ScanPorts;
            scan.RunBackgroundOperationAsync();
            // Closing the window while scanning stops the scan without a result.
            scan.doWorkArgs.CancelRequested = true;

            if ("SelectComByUser".Equals(scan.doWorkArgs.Message))
            {
                foundport = false;
                SearchPortName = "";
                new WPFSelectComWindow().ShowDialog();
                foundport = !string.IsNullOrEmpty(SearchPortName);
            }
            else if ("WirelessConnection".Equals(scan.doWorkArgs.Message))
            {
                foundport = false;
                // The window only fills the host when the user accepts.
                remoteHostIP = "";
                new WPFWirlessConnectionWindow().ShowDialog();
                wirlessConnect = !string.IsNullOrEmpty(remoteHostIP);
            }
        }

        void ScanPorts(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            WPFScanCommsWindow scan = (WPFScanCommsWindow)sender;
            string baud = CStaticApp.config["CONNECTION_BAUD"] as string;
            string[] rates = string.IsNullOrEmpty(baud) ? new[] { "115200", "57600" } : new[] { baud, "115200", "57600" };
            string[] ports = SerialPort.GetPortNames();

            for (int i = 0; i < ports.Length; i++)
            {
                foreach (string rate in rates)
                {
                    if (e.CancelRequested)
                    {
                        e.CancelAcknowledged = true;
                        return;
                    }
                    scan.UpdateProgressAndStatus(i * 100 / ports.Length, ports[i] + " " + rate);
                    if (ProbePort(ports[i], int.Parse(rate), e) && !e.CancelRequested)
                    {
                        SearchPortName = ports[i];
                        PortRate = rate;
                        foundport = true;
                        return;
                    }
                }
            }
            // Nothing answered: the window stays until the user picks a port or a network link,
            // or cancels (with no serial port at all it would otherwise close at once).
            scan.UpdateProgressAndStatus(100, UAV.Properties.Resources.TextNotDectectProphet);
            while (!e.CancelRequested)
                Thread.Sleep(100);
            e.CancelAcknowledged = true;
        }

        /// <summary>Listens up to 2 s for a MAVLink heartbeat on the port.</summary>
        static bool ProbePort(string name, int baud, ProgressWorkerEventArgs e)
        {
            SerialPort port = new SerialPort() { PortName = name, BaudRate = baud, ReadTimeout = 200 };
            try
            {
                port.Open();
                byte[] buf = new byte[1024];
                int len = 0;
                DateTime end = DateTime.Now.AddSeconds(2);
                while (DateTime.Now < end && !e.CancelRequested)
                {
                    if (len == buf.Length)
                        len = 0;
                    try
                    {
                        len += port.Read(buf, len, buf.Length - len);
                    }
                    catch (TimeoutException)
                    {
                    }
                    if (FindHeartbeat(buf, len))
                        return true;
                }
            }
            catch (Exception ex)
            {
                log.Info(name + ": " + ex.Message);
            }
            finally
            {
                try
                {
                    port.Close();
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// True when buf holds a MAVLink 1 (0xFE, len 9, ..., msgid 0) or MAVLink 2 (0xFD, len up
        /// to 9, ..., msgid 0,0,0) heartbeat header.
        /// </summary>
        internal static bool FindHeartbeat(byte[] buf, int len)
        {
            for (int i = 0; i < len; i++)
            {
                if (buf[i] == MAVLink.MAVLINK_STX && i + 5 < len && buf[i + 1] == 9 && buf[i + 5] == (byte)MAVLink.MAVLINK_MSG_ID.HEARTBEAT)
                    return true;
                if (buf[i] == 0xFD && i + 9 < len && buf[i + 1] <= 9 && buf[i + 7] == 0 && buf[i + 8] == 0 && buf[i + 9] == 0)
                    return true;
            }
            return false;
        }
    }
}
