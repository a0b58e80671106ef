using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UAV.Comms
{
    /// <summary>
    /// UDP client link: sends to Host:Port from a local ephemeral port and reads what comes back.
    /// </summary>
    public class UdpSerialConnect : CommsBase
    {
        UdpClient client;

        public string Host { get; set; }
        public string Port { get; set; }

        public override bool IsOpen
        {
            get { return client != null; }
        }

        public override void Open()
        {
            Close();
            UdpClient c = new UdpClient();
            c.Connect(Host, int.Parse(Port));
            client = c;
            DiscardInBuffer();
            new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "UdpSerialConnect reader" }.Start();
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
                    Received(data, data.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            client.Send(data, count);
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
