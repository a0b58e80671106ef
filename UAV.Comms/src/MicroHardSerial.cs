using System;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace UAV.Comms
{
    /// <summary>
    /// TCP link through an IP radio modem. RSSI (dBm) is asked from the modem's AT command port
    /// on the same host, at most every 2 s, in the background; reading RSSI never blocks.
    /// </summary>
    public class MicroHardSerial : TcpSerial
    {
        int rssi;
        DateTime lastQuery = DateTime.MinValue;

        public string CommandPort { get; set; } = "23";

        public MicroHardSerial(string host, string port) : base(host, port)
        {
        }

        public int RSSI
        {
            get
            {
                if (IsOpen && (DateTime.Now - lastQuery).TotalSeconds > 2)
                {
                    lastQuery = DateTime.Now;
                    ThreadPool.QueueUserWorkItem(state => QueryRSSI());
                }
                return rssi;
            }
        }

        void QueryRSSI()
        {
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    c.Connect(Host, int.Parse(CommandPort));
                    c.ReceiveTimeout = 1000;
                    NetworkStream s = c.GetStream();
                    byte[] cmd = Encoding.ASCII.GetBytes("AT+MWRSSI\r");
                    s.Write(cmd, 0, cmd.Length);
                    byte[] buf = new byte[256];
                    int n = s.Read(buf, 0, buf.Length);
                    Match m = Regex.Match(Encoding.ASCII.GetString(buf, 0, n), @"-?\d+");
                    if (m.Success)
                        rssi = int.Parse(m.Value);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
