using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UAV.Comms
{
    /// <summary>
    /// UDP link that listens on Host:Port (any address when Host is empty) and answers the last
    /// sender; before anything has arrived it sends to RemoteHost:RemotePort when they are set.
    /// </summary>
    public class UdpSerial : CommsBase
    {
        UdpClient client;
        IPEndPoint lastSender;

        public string Host { get; set; }
        public string Port { get; set; }
        public string RemoteHost { get; set; }
        public string RemotePort { get; set; }

        public override bool IsOpen
        {
            get { return client != null; }
        }

        public override void Open()
        {
            Close();
            IPAddress local = string.IsNullOrEmpty(Host) ? IPAddress.Any : IPAddress.Parse(Host);
            int port = string.IsNullOrEmpty(Port) ? 0 : int.Parse(Port);
            lastSender = null;
            if (!string.IsNullOrEmpty(RemoteHost) && !string.IsNullOrEmpty(RemotePort))
                lastSender = new IPEndPoint(Dns.GetHostAddresses(RemoteHost)[0], int.Parse(RemotePort));
            client = new UdpClient(new IPEndPoint(local, port));
            DiscardInBuffer();
            UdpClient c = client;
            new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "UdpSerial reader" }.Start();
        }

        void ReadLoop(UdpClient c)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data;
                    try
                    {
                        data = c.Receive(ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        // Windows reports an earlier datagram the peer refused; the socket stays usable.
                        continue;
                    }
                    lastSender = from;
                    Received(data, data.Length);
                }
            }
            catch (Exception)
            {
                // Close disposed the socket.
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            IPEndPoint to = lastSender;
            if (to == null)
                return;
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            client.Send(data, count, to);
        }

        public override void Close()
        {
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }
    }
}
