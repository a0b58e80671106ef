using System;
using System.Text;
using System.Threading;

namespace UAV.Comms
{
    /// <summary>
    /// Shared part of the network links: a receive thread of the derived class hands its bytes to
    /// Received, and Read takes them from the loop buffer, waiting up to ReadTimeout.
    /// </summary>
    public abstract class CommsBase : ICommsSerial
    {
        readonly object sync = new object();
        LoopBuffer rbuf = new LoopBuffer(64 * 1024 + 1);

        public abstract bool IsOpen { get; }
        public abstract void Open();
        public abstract void Close();
        public abstract void Write(byte[] buffer, int offset, int count);

        // Baud rate and DTR mean nothing on a network link; they are kept only for the callers.
        public int BaudRate { get; set; }
        public virtual string PortName { get; set; }
        public bool DtrEnable { get; set; }
        public int ReadTimeout { get; set; } = 500;
        public int WriteTimeout { get; set; } = 500;

        public int BytesToWrite
        {
            get { return 0; }
        }

        public int BytesToRead
        {
            get { lock (sync) { return rbuf.Used; } }
        }

        public int ReadBufferSize
        {
            get { lock (sync) { return rbuf.Capacity; } }
            set
            {
                lock (sync)
                {
                    // Unread bytes move over to the new buffer.
                    byte[] old = new byte[rbuf.Used];
                    int n = rbuf.Read(old, 0, old.Length);
                    rbuf = new LoopBuffer(value + 1);
                    rbuf.Write(old, 0, n);
                }
            }
        }

        protected void Received(byte[] data, int count)
        {
            lock (sync)
            {
                rbuf.Write(data, 0, count);
                Monitor.PulseAll(sync);
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ReadTimeout);
            lock (sync)
            {
                while (rbuf.Used == 0)
                {
                    if (!IsOpen)
                        throw new InvalidOperationException("The port is closed.");
                    int wait = ReadTimeout < 0 ? 100 : (int)(end - DateTime.Now).TotalMilliseconds;
                    if (wait <= 0)
                        throw new TimeoutException("The operation has timed out.");
                    Monitor.Wait(sync, Math.Min(wait, 100));
                }
                return rbuf.Read(buffer, offset, count);
            }
        }

        public int ReadByte()
        {
            byte[] b = new byte[1];
            Read(b, 0, 1);
            return b[0];
        }

        public void Write(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            Write(data, 0, data.Length);
        }

        public void DiscardInBuffer()
        {
            lock (sync)
            {
                rbuf.Clear();
            }
        }
    }
}
