using System;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV.Comms
{
    /// <summary>
    /// TCP client link to Host:Port.
    /// </summary>
    public class TcpSerial : CommsBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        TcpClient client;
        NetworkStream stream;
        volatile bool open;

        public string Host { get; set; }
        public string Port { get; set; }

        public TcpSerial(string host, string port)
        {
            Host = host;
            Port = port;
        }

        public override bool IsOpen
        {
            get { return open && client != null && client.Connected; }
        }

        public void Open(string host, int port)
        {
            Host = host;
            Port = port.ToString();
            Open();
        }

        public override void Open()
        {
            if (string.IsNullOrEmpty(Host) || string.IsNullOrEmpty(Port))
                throw new ArgumentException("TCP host or port not set");

            Close();
            TcpClient c = new TcpClient();
            c.Connect(Host, int.Parse(Port));
            c.NoDelay = true;
            c.SendTimeout = WriteTimeout;
            client = c;
            stream = c.GetStream();
            DiscardInBuffer();
            open = true;
            log.Info("TCP open " + Host + ":" + Port);

            NetworkStream s = stream;
            new Thread(() => ReadLoop(c, s)) { IsBackground = true, Name = "TcpSerial reader" }.Start();
        }

        void ReadLoop(TcpClient c, NetworkStream s)
        {
            byte[] buf = new byte[4096];
            try
            {
                int n;
                while ((n = s.Read(buf, 0, buf.Length)) > 0)
                    Received(buf, n);
            }
            catch (Exception)
            {
            }
            // The peer closed the connection, or Close disposed it.
            if (c == client)
                open = false;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            stream.Write(buffer, offset, count);
        }

        public override void Close()
        {
            open = false;
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }
    }
}
