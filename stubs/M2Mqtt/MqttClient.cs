// Stand-in for M2Mqtt (uPLibrary.Networking.M2Mqtt): a small MQTT 3.1.1 client over TCP with
// CONNECT/CONNACK, PUBLISH at QoS 0 and 1 (waiting for PUBACK), keep-alive PINGREQ and DISCONNECT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        const byte CONNECT = 0x10, CONNACK = 0x20, PUBLISH = 0x30, PUBACK = 0x40, PINGREQ = 0xC0, DISCONNECT = 0xE0;
        const ushort KeepAlivePeriod = 60;
        const int Timeout = 10000;
        const int Attempts = 3;

        readonly IPAddress address;
        readonly int port;
        readonly bool secure;
        readonly object sendLock = new object();
        readonly Dictionary<ushort, ManualResetEvent> pending = new Dictionary<ushort, ManualResetEvent>();
        readonly ManualResetEvent connackReceived = new ManualResetEvent(false);
        TcpClient tcp;
        Stream stream;
        Timer keepAlive;
        byte connackCode;
        ushort lastId;

        /// <summary>
        /// The caCert argument is ignored in this stub, and the TLS handshake relies on SslStream's
        /// default certificate check, whereas M2Mqtt passes the CA certificate to its TLS channel.
        /// </summary>
        public MqttClient(IPAddress brokerIpAddress, int brokerPort, bool secure, X509Certificate caCert)
        {
            address = brokerIpAddress;
            port = brokerPort;
            this.secure = secure;
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Opens the connection and returns the broker's CONNACK return code (0 = accepted).
        /// An empty user or password is not sent.
        /// </summary>
        public byte Connect(string clientId, string username, string password)
        {
            tcp = new TcpClient(address.AddressFamily);
            tcp.Connect(address, port);
            stream = tcp.GetStream();
            if (secure)
            {
                SslStream ssl = new SslStream(stream);
                ssl.AuthenticateAsClient(address.ToString());
                stream = ssl;
            }

            bool hasUser = !string.IsNullOrEmpty(username);
            bool hasPwd = hasUser && !string.IsNullOrEmpty(password);
            MemoryStream body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte((byte)((hasUser ? 0x80 : 0) | (hasPwd ? 0x40 : 0) | 0x02));
            body.WriteByte(KeepAlivePeriod >> 8);
            body.WriteByte(KeepAlivePeriod & 0xFF);
            WriteString(body, clientId);
            if (hasUser)
            {
                WriteString(body, username);
            }
            if (hasPwd)
            {
                WriteString(body, password);
            }

            connackReceived.Reset();
            Thread receiver = new Thread(ReceiveLoop);
            receiver.IsBackground = true;
            receiver.Start();
            Send(CONNECT, body);

            if (!connackReceived.WaitOne(Timeout))
            {
                Close();
                throw new IOException("No CONNACK from broker");
            }
            if (connackCode == 0)
            {
                IsConnected = true;
                keepAlive = new Timer(s => Ping(), null, KeepAlivePeriod * 500, KeepAlivePeriod * 500);
            }
            else
            {
                Close();
            }
            return connackCode;
        }

        /// <summary>
        /// Sends a message and returns its packet id. At QoS 1 it waits for the PUBACK, sending
        /// again (DUP) after each timeout, and throws when none comes.
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            // This stub refuses QoS 2, unlike M2Mqtt, which also accepts QOS_LEVEL_EXACTLY_ONCE.
            if (qosLevel > MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE)
            {
                throw new ArgumentException("Only QoS 0 and 1 are supported");
            }
            ushort id;
            ManualResetEvent acked = new ManualResetEvent(false);
            lock (pending)
            {
                lastId = (ushort)(lastId % 65535 + 1);
                id = lastId;
                if (qosLevel > 0)
                {
                    pending[id] = acked;
                }
            }
            MemoryStream body = new MemoryStream();
            WriteString(body, topic);
            if (qosLevel > 0)
            {
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
            }
            body.Write(message, 0, message.Length);
            byte header = (byte)(PUBLISH | (qosLevel << 1) | (retain ? 1 : 0));

            // In this stub the call blocks until the PUBACK arrives or the last attempt times out,
            // and it throws when none comes. M2Mqtt's Publish instead queues the message, returns
            // the id at once and reports delivery later through its MqttMsgPublished event.
            try
            {
                for (int i = 0; i < Attempts; i++)
                {
                    Send((byte)(header | (i > 0 ? 0x08 : 0)), body);
                    if (qosLevel == 0 || acked.WaitOne(Timeout))
                    {
                        return id;
                    }
                    if (!IsConnected)
                    {
                        break;
                    }
                }
            }
            finally
            {
                lock (pending)
                {
                    pending.Remove(id);
                }
            }
            throw new IOException("No PUBACK for message " + id);
        }

        public void Disconnect()
        {
            try
            {
                Send(DISCONNECT, new MemoryStream());
            }
            finally
            {
                Close();
            }
        }

        void Ping()
        {
            try
            {
                Send(PINGREQ, new MemoryStream());
            }
            catch (Exception)
            {
                Close();
            }
        }

        void Send(byte header, MemoryStream body)
        {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte(header);
            long len = body.Length;
            do
            {
                byte b = (byte)(len % 128);
                len /= 128;
                packet.WriteByte((byte)(len > 0 ? b | 0x80 : b));
            } while (len > 0);
            body.WriteTo(packet);
            lock (sendLock)
            {
                if (stream == null)
                {
                    throw new IOException("Not connected");
                }
                packet.WriteTo(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Reads packets until the connection ends: CONNACK and PUBACK wake their waiters; other
        /// packets (PINGRESP) are skipped.
        /// </summary>
        void ReceiveLoop()
        {
            Stream s = stream;
            try
            {
                while (true)
                {
                    int header = s.ReadByte();
                    if (header < 0)
                    {
                        break;
                    }
                    int len = 0, shift = 0, b;
                    do
                    {
                        b = s.ReadByte();
                        if (b < 0)
                        {
                            throw new EndOfStreamException();
                        }
                        len |= (b & 0x7F) << shift;
                        shift += 7;
                    } while ((b & 0x80) != 0);
                    byte[] data = new byte[len];
                    for (int n = 0; n < len;)
                    {
                        int r = s.Read(data, n, len - n);
                        if (r <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                        n += r;
                    }

                    // Any other packet is read and dropped in this stub, including a PUBLISH sent
                    // by the broker, unlike M2Mqtt, which raises MqttMsgPublishReceived for an
                    // incoming PUBLISH.
                    if ((header & 0xF0) == CONNACK && len >= 2)
                    {
                        connackCode = data[1];
                        connackReceived.Set();
                    }
                    else if ((header & 0xF0) == PUBACK && len >= 2)
                    {
                        ManualResetEvent ev;
                        lock (pending)
                        {
                            pending.TryGetValue((ushort)((data[0] << 8) | data[1]), out ev);
                        }
                        if (ev != null)
                        {
                            ev.Set();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            IsConnected = false;
        }

        void Close()
        {
            IsConnected = false;
            if (keepAlive != null)
            {
                keepAlive.Dispose();
                keepAlive = null;
            }
            lock (sendLock)
            {
                if (tcp != null)
                {
                    tcp.Close();
                }
                stream = null;
                tcp = null;
            }
        }

        static void WriteString(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text ?? "");
            s.WriteByte((byte)(b.Length >> 8));
            s.WriteByte((byte)b.Length);
            s.Write(b, 0, b.Length);
        }
    }
}
