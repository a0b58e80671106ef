/*
 * Keeps bytes in a fixed array used as a ring. Write appends at widx and Read consumes from ridx,
 * and both wrap at the array end. When new data doesn't fit, Write drops the oldest unread bytes
 * instead of rejecting input. Every member that moves the indices takes the same lock. Resize
 * holds that lock while it calls Read and Write, which works because C# locks are re-entrant.
 */
using System;

namespace UAV.Comms
{
    internal class LoopBuffer
    {
        Byte[] loopbuffer;
        object locker = new object();

        int ridx = 0;
        int widx = 0;

        /// <summary>
        /// Usable space is one less than buffersize, so the default of 4096 holds 4095 bytes.
        /// </summary>
        public LoopBuffer(int buffersize)
        {
            loopbuffer = new byte[buffersize];
        }

        public LoopBuffer() : this(4096)
        {
        }

        public void Resize(int newsize)
        {
            lock (locker)
            {
                // Unread bytes move, unwrapped, to the start of the new array; a smaller array keeps
                // the newest of them.
                byte[] data = new byte[Used];
                Read(data, 0, data.Length);
                loopbuffer = new byte[newsize];
                ridx = 0;
                widx = 0;
                Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Only resets the indices; the old bytes stay in the array but no longer count as unread.
        /// </summary>
        public void Clear()
        {
            lock (locker)
            {
                ridx = 0;
                widx = 0;
            }
        }

        public int Capacity
        {
            // One slot always stays empty, so widx equal to ridx means empty and never full.
            get { return loopbuffer.Length - 1; }
        }

        public int Used
        {
            get
            {
                lock (locker)
                {
                    // With an 8-byte array, ridx 6 and widx 2 give 8 - 6 + 2 = 4 unread bytes.
                    if (widx >= ridx)
                        return widx - ridx;
                    else
                        return (loopbuffer.Length - ridx) + widx;
                }

            }
        }

        public int Space
        {
            get { return Capacity - Used; }
        }

        public void Write(Byte[] write,int offset, int length)
        {
            lock (locker)
            {
                // Input longer than the whole capacity keeps only its last Capacity bytes: with
                // 4095, a 5000-byte write skips its first 905 and restarts both indices at 0.
                if (length > Capacity)
                {
                    offset += length - Capacity;
                    length = Capacity;

                    widx = 0;
                    ridx = 0;
                }
                else if (Space < length)  // Оновлюємо read pointer вільного простору
                    ridx = (ridx + (length - Space))% loopbuffer.Length;

                // Either earlier step leaves Space at least length; with Space 2 and length 4,
                // ridx first advances by 2, dropping the two oldest bytes.
                if (length <= Space)
                {
                    // With an 8-byte array, widx 6 and length 4, two bytes go to indices 6–7 and
                    // two to 0–1, leaving widx at 2.
                    if (loopbuffer.Length - widx < length)
                    {// Розбиття запису
                        Array.Copy(write, offset,
                                        loopbuffer, widx, loopbuffer.Length - widx);
                        offset += (loopbuffer.Length - widx);
                        length -= loopbuffer.Length - widx;
                        widx = 0;
                        Array.Copy(write, offset,
                                        loopbuffer, widx, length);
                        widx += length;
                    }
                    else
                    {// Запис букви в кільцевий буфер
                        Array.Copy(write, offset,
                                        loopbuffer, widx, length);
                        widx += length;
                        if (widx == loopbuffer.Length)
                            widx = 0;
                    }
                }
                else
                    Console.WriteLine("loop buffer error");


            }
        }

        public int Read(Byte[] read, int offset, int length)
        {
            lock (locker)
            {
                // An empty buffer returns 0 and copies nothing.
                if (length > this.Used)
                    length = this.Used;

                int retlength = length;

                if (loopbuffer.Length - ridx < length)
                {// Розбиття читання
                    Array.Copy(loopbuffer, ridx, read, offset,
                                loopbuffer.Length - ridx);

                    offset += loopbuffer.Length - ridx;
                    length -= loopbuffer.Length - ridx;
                    ridx = 0;
                    Array.Copy(loopbuffer, ridx, read, offset, length);
                    ridx += length;
                }
                else
                {
                    Array.Copy(loopbuffer, ridx, read, offset, length);
                    ridx += length;
                    if (ridx == loopbuffer.Length)
                        ridx = 0;
                }


                return retlength;
            }
        }

        public void Print()
        {
            // Each byte prints as two digits and a space, so index times three puts the arrow over
            // that column.
            Console.WriteLine("↓".PadLeft(widx * 3 + 1));
            for (int i = 0; i < loopbuffer.Length; i++)
            {
                Console.Write(loopbuffer[i].ToString("00") + " ");
            }

            Console.WriteLine();
            Console.WriteLine("↑".PadLeft(ridx * 3 + 1));
            Console.WriteLine();
        }
    }
}
