using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using log4net;

namespace UAV.Log
{
    /// <summary>
    /// DataFlash binary log (.bin) to text log (.log). Records are 0xA3 0x95 type payload; the
    /// FMT records (type 0x80) describe every other type.
    /// </summary>
    public static class BinaryLog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const byte HEAD_BYTE1 = 0xA3;
        public const byte HEAD_BYTE2 = 0x95;
        const byte FMT_TYPE = 0x80;

        /// <summary>
        /// Pack = 1 makes the size 1+1+4+16+64 = 86 bytes. That is the FMT payload that follows the
        /// three header bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct log_Format
        {
            public byte type;
            /// <summary>whole record length including the three header bytes</summary>
            public byte length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] format;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] labels;
        }

        /// <summary>
        /// Writes one text line per record to outLog (replacing it). showUi is accepted for the
        /// caller; progress goes to the log.
        /// </summary>
        public static void ConvertBin(string inBin, string outLog, bool showUi)
        {
            // A later FMT for the same type replaces the earlier one.
            var formats = new Dictionary<byte, log_Format>();
            int fmtsize = Marshal.SizeOf(typeof(log_Format));
            long lines = 0;

            using (var br = new BinaryReader(new BufferedStream(File.OpenRead(inBin), 1 << 16)))
            using (var sw = new StreamWriter(outLog, false, Encoding.ASCII))
            {
                long total = br.BaseStream.Length;
                // prev holds the previous byte and is reset after a header. Each record therefore
                // needs its own 0xA3 0x95, and any bytes between records are skipped.
                int prev = -1;
                while (br.BaseStream.Position < total)
                {
                    int b = br.ReadByte();
                    if (prev != HEAD_BYTE1 || b != HEAD_BYTE2)
                    {
                        prev = b;
                        continue;
                    }
                    prev = -1;
                    // A header at the end of the file with no type byte ends the loop.
                    if (br.BaseStream.Position >= total)
                        break;
                    byte type = br.ReadByte();

                    if (type == FMT_TYPE)
                    {
                        byte[] raw = br.ReadBytes(fmtsize);
                        // A truncated FMT record ends the conversion.
                        if (raw.Length < fmtsize)
                            break;
                        log_Format fmt = ToFormat(raw);
                        formats[fmt.type] = fmt;
                        sw.WriteLine("FMT, " + fmt.type + ", " + fmt.length + ", " + Text(fmt.name) + ", " + Text(fmt.format) + ", " + Text(fmt.labels));
                        lines++;
                        continue;
                    }

                    log_Format f;
                    // For an unknown type only the header and type bytes are consumed. The scan
                    // then resyncs on the next 0xA3 0x95, which may lie inside the skipped
                    // payload.
                    if (!formats.TryGetValue(type, out f) || f.length < 3)
                        continue;
                    // The length counts the three header bytes. For example, length 20 leaves 17
                    // payload bytes.
                    byte[] payload = br.ReadBytes(f.length - 3);
                    if (payload.Length < f.length - 3)
                        break;
                    // A record that cannot be decoded is dropped, but its bytes are still
                    // consumed.
                    string line = Decode(Text(f.name), Text(f.format), payload);
                    if (line != null)
                    {
                        sw.WriteLine(line);
                        lines++;
                    }
                }
            }
            log.Info("ConvertBin " + inBin + " -> " + outLog + " " + lines + " lines");
        }

        static log_Format ToFormat(byte[] raw)
        {
            // PtrToStructure reads from unmanaged memory, so the bytes are copied there first. The
            // finally block frees them even if marshalling throws.
            IntPtr buff = Marshal.AllocHGlobal(raw.Length);
            try
            {
                Marshal.Copy(raw, 0, buff, raw.Length);
                return (log_Format)Marshal.PtrToStructure(buff, typeof(log_Format));
            }
            finally
            {
                Marshal.FreeHGlobal(buff);
            }
        }

        static string Text(byte[] b)
        {
            // ASCII is read, trailing NULs are cut, then spaces are trimmed.
            return b == null ? "" : Encoding.ASCII.GetString(b).TrimEnd('\0').Trim();
        }

        /// <summary>
        /// One "NAME, v1, v2, ..." line; null if the format has a letter this decoder does not know
        /// or needs more bytes than the record holds.
        /// </summary>
        public static string Decode(string name, string format, byte[] p)
        {
            var ci = CultureInfo.InvariantCulture;
            var line = new StringBuilder(name);
            int o = 0;
            try
            {
                foreach (char c in format)
                {
                    line.Append(", ");
                    switch (c)
                    {
                        case 'b': line.Append((sbyte)p[o]); o += 1; break;
                        case 'B':
                        // 'M' is printed like 'B', as one unsigned byte.
                        case 'M': line.Append(p[o]); o += 1; break;
                        case 'h': line.Append(BitConverter.ToInt16(p, o)); o += 2; break;
                        case 'H': line.Append(BitConverter.ToUInt16(p, o)); o += 2; break;
                        case 'i': line.Append(BitConverter.ToInt32(p, o)); o += 4; break;
                        case 'I': line.Append(BitConverter.ToUInt32(p, o)); o += 4; break;
                        case 'q': line.Append(BitConverter.ToInt64(p, o)); o += 8; break;
                        case 'Q': line.Append(BitConverter.ToUInt64(p, o)); o += 8; break;
                        case 'f': line.Append(BitConverter.ToSingle(p, o).ToString(ci)); o += 4; break;
                        case 'd': line.Append(BitConverter.ToDouble(p, o).ToString(ci)); o += 8; break;
                        case 'c': line.Append((BitConverter.ToInt16(p, o) / 100.0).ToString(ci)); o += 2; break;
                        case 'C': line.Append((BitConverter.ToUInt16(p, o) / 100.0).ToString(ci)); o += 2; break;
                        case 'e': line.Append((BitConverter.ToInt32(p, o) / 100.0).ToString(ci)); o += 4; break;
                        case 'E': line.Append((BitConverter.ToUInt32(p, o) / 100.0).ToString(ci)); o += 4; break;
                        case 'L': line.Append((BitConverter.ToInt32(p, o) / 1e7).ToString(ci)); o += 4; break;
                        // Sub throws instead of reading past the payload, so a short record
                        // reaches the catch below.
                        case 'n': line.Append(Text(Sub(p, o, 4))); o += 4; break;
                        case 'N': line.Append(Text(Sub(p, o, 16))); o += 16; break;
                        case 'Z': line.Append(Text(Sub(p, o, 64))); o += 64; break;
                        // 32 int16 values over 64 bytes, separated by spaces inside one field.
                        case 'a':
                            for (int i = 0; i < 32; i++)
                                line.Append(i == 0 ? "" : " ").Append(BitConverter.ToInt16(p, o + i * 2));
                            o += 64;
                            break;
                        default:
                            return null;
                    }
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException)
            {
                return null;
            }
            return line.ToString();
        }

        static byte[] Sub(byte[] p, int o, int len)
        {
            if (o + len > p.Length)
                throw new ArgumentException("record too short");
            byte[] ans = new byte[len];
            Array.Copy(p, o, ans, 0, len);
            return ans;
        }
    }
}
