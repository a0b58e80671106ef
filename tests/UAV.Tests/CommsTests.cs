using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UAV.Comms;
using UAV.Utilities;
using Xunit;

namespace UAV.Tests
{
    public class CommsTests
    {
        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = s.Read(b, got, n - got);
                if (r <= 0)
                    throw new EndOfStreamException();
                got += r;
            }
            return b;
        }

        static string ReadAvailable(ICommsSerial port, int n)
        {
            byte[] b = new byte[n];
            int got = 0;
            while (got < n)
                got += port.Read(b, got, n - got);
            return Encoding.ASCII.GetString(b, 0, got);
        }

        [Fact]
        public void TcpSerialExchangesBytesWithPeer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var tcp = new TcpSerial("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            tcp.Open();
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                NetworkStream s = peer.GetStream();
                tcp.Write("ping");
                Assert.Equal("ping", Encoding.ASCII.GetString(ReadExactly(s, 4)));
                s.Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
                Assert.Equal("pong", ReadAvailable(tcp, 4));

                tcp.ReadTimeout = 100;
                Assert.Throws<TimeoutException>(() => tcp.ReadByte());
            }
            listener.Stop();
            for (int i = 0; i < 50 && tcp.IsOpen; i++)
                Thread.Sleep(20);
            Assert.False(tcp.IsOpen);
        }

        [Fact]
        public void UdpSerialAnswersLastSender()
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            var host = new UdpSerial { Host = "127.0.0.1", Port = port.ToString() };
            var client = new UdpSerialConnect { Host = "127.0.0.1", Port = port.ToString() };
            host.Open();
            client.Open();
            try
            {
                client.Write("hello");
                Assert.Equal("hello", ReadAvailable(host, 5));
                host.Write("ack");
                Assert.Equal("ack", ReadAvailable(client, 3));
            }
            finally
            {
                host.Close();
                client.Close();
            }
        }

        static string ReadHeaders(Stream s)
        {
            var sb = new StringBuilder();
            while (!sb.ToString().EndsWith("\r\n\r\n"))
                sb.Append((char)ReadExactly(s, 1)[0]);
            return sb.ToString();
        }

        [Fact]
        public void NtripSendsAuthorisedRequestAndGgaThenReadsCorrections()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string request = null;
            string gga = null;
            var caster = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    request = ReadHeaders(s);
                    byte[] reply = Encoding.ASCII.GetBytes("ICY 200 OK\r\n");
                    s.Write(reply, 0, reply.Length);
                    s.Write(new byte[] { 0xD3, 0x00, 0x13 }, 0, 3);
                    var line = new StringBuilder();
                    while (!line.ToString().EndsWith("\n"))
                        line.Append((char)ReadExactly(s, 1)[0]);
                    gga = line.ToString();
                }
            });
            caster.Start();

            var ntrip = new CommsNTRIP
            {
                RemoteUri = new Uri("http://user:pwd@127.0.0.1:" + port + "/MOUNT1"),
                lat = -35.5,
                lng = 149.25,
                alt = 600,
            };
            ntrip.Open();
            byte[] data = new byte[3];
            int got = 0;
            while (got < 3)
                got += ntrip.Read(data, got, 3 - got);
            Assert.Equal(new byte[] { 0xD3, 0x00, 0x13 }, data);
            Assert.True(caster.Join(5000));
            ntrip.Close();
            listener.Stop();

            Assert.StartsWith("GET /MOUNT1 HTTP/1.0\r\n", request);
            Assert.Contains("Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pwd")) + "\r\n", request);
            Assert.Matches(@"^\$GPGGA,\d{6}\.00,3530\.000000,S,14915\.000000,E,1,12,1\.0,600\.0,M,0\.0,M,,\*[0-9A-F]{2}\r\n$", gga);
            byte sum = 0;
            foreach (char ch in gga.Substring(1, gga.IndexOf('*') - 1))
                sum ^= (byte)ch;
            Assert.Equal(sum.ToString("X2"), gga.Substring(gga.IndexOf('*') + 1, 2));
        }

        [Fact]
        public void NtripRefusedByCasterThrowsAndStaysClosed()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var caster = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    ReadHeaders(s);
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 401 Unauthorized\r\n\r\n");
                    s.Write(reply, 0, reply.Length);
                    Thread.Sleep(200);
                }
            });
            caster.Start();

            var ntrip = new CommsNTRIP { RemoteUri = new Uri("http://user:bad@127.0.0.1:" + port + "/MOUNT1") };
            Assert.ThrowsAny<Exception>(() => ntrip.Open());
            Assert.False(ntrip.IsOpen);
            caster.Join(5000);
            listener.Stop();
        }

        /// <summary>
        /// Loopback stand-in for the board's bootloader: answers the serial bootloader commands
        /// over TCP and keeps the programmed flash.
        /// </summary>
        class BootloaderPeer
        {
            public byte[] flash = new byte[4096];
            public bool rebooted;
            public int boardId = (int)BoardDetect.boards.UAV;
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            Thread thread;

            public string Address
            {
                get { return "tcp:127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
            }

            public BootloaderPeer()
            {
                listener.Start();
                thread = new Thread(Run) { IsBackground = true };
                thread.Start();
            }

            static uint Crc(byte[] data)
            {
                uint crc = 0;
                foreach (byte b in data)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                return crc;
            }

            void Run()
            {
                try
                {
                    using (TcpClient c = listener.AcceptTcpClient())
                    {
                        NetworkStream s = c.GetStream();
                        int addr = 0;
                        while (!rebooted)
                        {
                            byte cmd = ReadExactly(s, 1)[0];
                            byte[] value = null;
                            switch (cmd)
                            {
                                case 0x22: // GET_DEVICE
                                    byte info = ReadExactly(s, 1)[0];
                                    value = BitConverter.GetBytes(info == 2 ? boardId : info == 4 ? flash.Length : 5);
                                    break;
                                case 0x23: // CHIP_ERASE
                                    for (int i = 0; i < flash.Length; i++)
                                        flash[i] = 0xff;
                                    addr = 0;
                                    break;
                                case 0x27: // PROG_MULTI
                                    int len = ReadExactly(s, 1)[0];
                                    Array.Copy(ReadExactly(s, len), 0, flash, addr, len);
                                    addr += len;
                                    break;
                                case 0x29: // GET_CRC
                                    value = BitConverter.GetBytes(Crc(flash));
                                    break;
                                case 0x30: // REBOOT
                                    rebooted = true;
                                    break;
                            }
                            if (ReadExactly(s, 1)[0] != 0x20)
                                throw new InvalidDataException("no EOC");
                            if (value != null)
                                s.Write(value, 0, 4);
                            s.Write(new byte[] { 0x12, 0x10 }, 0, 2);
                        }
                    }
                }
                catch (Exception)
                {
                }
                listener.Stop();
            }
        }

        [Fact]
        public void UploaderFlashesImageThroughBootloader()
        {
            var peer = new BootloaderPeer();
            byte[] image = new byte[601];
            new Random(1).NextBytes(image);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, image);
            try
            {
                var fw = new UAV.Utilities.Firmware();
                int last = -2;
                fw.Progress += (p, s) => last = p;
                Assert.True(fw.UploadFlash(peer.Address, path, BoardDetect.boards.UAV));
                Assert.True(peer.rebooted);
                Assert.Equal(100, last);
                for (int i = 0; i < peer.flash.Length; i++)
                    Assert.Equal(i < image.Length ? image[i] : (byte)0xff, peer.flash[i]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void UploaderRefusesImageForOtherBoard()
        {
            var peer = new BootloaderPeer { boardId = 9 };
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[64]);
            try
            {
                var fw = new UAV.Utilities.Firmware();
                Assert.Throws<InvalidDataException>(() => fw.UploadFlash(peer.Address, path, BoardDetect.boards.UAV));
                Assert.False(peer.rebooted);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
