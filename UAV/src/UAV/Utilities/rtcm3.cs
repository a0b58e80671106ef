/*
 * Scans a byte stream for RTCM 3 frames. step counts the bytes stored in buffer, and payloadlen is
 * read once the three header bytes are in. A frame whose CRC-24Q matches is copied to packet, and
 * its message number is returned. DecodeObs then lists the satellites of observation messages for
 * ObsMessage handlers. Static helpers decode station positions, convert ECEF coordinates and read
 * bit fields.
 */
using System;
using System.Collections.Generic;

namespace UAV.Utilities
{
    /// <summary>
    /// RTCM 3 framing: 0xD3, 6 reserved bits, 10-bit payload length, payload, CRC-24Q.
    /// </summary>
    public class rtcm3
    {
        const int HeaderLen = 3;
        const int CrcLen = 3;

        /// <summary>raised for observation messages (legacy GPS/GLONASS and MSM); sender is List&lt;ob&gt;</summary>
        public event EventHandler ObsMessage;

        byte[] buffer = new byte[HeaderLen + 1023 + CrcLen];
        int step;
        int payloadlen;

        /// <summary>the last complete frame</summary>
        public byte[] packet = new byte[0];

        /// <summary>length of packet (whole frame)</summary>
        public int length;

        public class ob
        {
            /// <summary>G GPS, R GLONASS, E Galileo, S SBAS, J QZSS, C BeiDou</summary>
            public char sys;
            public byte prn;
        }

        public void resetParser()
        {
            step = 0;
        }

        /// <summary>
        /// Feeds one byte; returns the message number when it completes a frame with a good CRC,
        /// otherwise -1.
        /// </summary>
        public int Read(byte data)
        {
            if (step == 0 && data != 0xD3)
                return -1;
            if (step == 1 && (data & 0xFC) != 0)
            {
                // not a header after all; this byte may start the real one
                step = data == 0xD3 ? 1 : 0;
                return -1;
            }

            buffer[step++] = data;
            // Example: header D3 00 13 gives payloadlen 19, so the frame ends after 3 + 19 + 3 =
            // 25 bytes.
            if (step == HeaderLen)
                payloadlen = ((buffer[1] & 0x3) << 8) | buffer[2];
            // The step < HeaderLen test comes first because payloadlen still holds the previous
            // frame's length until the third byte arrives.
            if (step < HeaderLen || step < HeaderLen + payloadlen + CrcLen)
                return -1;

            step = 0;
            int crclen = HeaderLen + payloadlen;
            uint crc = crc24q(buffer, crclen);
            // The CRC covers header and payload and is compared with the 24 bits that follow them;
            // on a mismatch the consumed bytes are dropped and the search for 0xD3 resumes with
            // the next byte.
            if (crc != getbitu(buffer, crclen * 8, 24))
                return -1;

            length = crclen + CrcLen;
            packet = new byte[length];
            Array.Copy(buffer, packet, length);

            int msgno = (int)getbitu(packet, 24, 12);
            DecodeObs(msgno);
            return msgno;
        }

        void DecodeObs(int msgno)
        {
            var handler = ObsMessage;
            if (handler == null)
                return;

            var obs = new List<ob>();
            int head = HeaderLen * 8;
            if (msgno >= 1001 && msgno <= 1004 || msgno >= 1009 && msgno <= 1012)
            {
                bool gps = msgno <= 1004;
                int[] blocks = gps ? new[] { 58, 74, 101, 125 } : new[] { 64, 79, 107, 130 };
                // The 5-bit satellite count sits 55 bits (GPS) or 52 bits (GLONASS) into the
                // payload, and the first satellite block starts 9 bits after it. Each block opens
                // with a 6-bit satellite number, and its size comes from blocks.
                int nsatpos = head + (gps ? 55 : 52);
                int nsat = (int)getbitu(packet, nsatpos, 5);
                int pos = head + (gps ? 64 : 61);
                int block = blocks[msgno - (gps ? 1001 : 1009)];
                for (int i = 0; i < nsat && pos + 6 <= (length - CrcLen) * 8; i++, pos += block)
                    obs.Add(new ob { sys = gps ? 'G' : 'R', prn = (byte)getbitu(packet, pos, 6) });
            }
            else if (msgno >= 1071 && msgno <= 1127 && msgno % 10 >= 1 && msgno % 10 <= 7)
            {
                // Each system owns a decade of message numbers, so 1127 gives index (1127 - 1071)
                // / 10 = 5, 'C'. Bit i of the 64-bit mask, 73 bits into the payload, marks
                // satellite i + 1.
                char sys = "GRESJC"[(msgno - 1071) / 10];
                int maskpos = head + 73;
                for (int i = 0; i < 64; i++)
                {
                    if (getbitu(packet, maskpos + i, 1) == 1)
                        obs.Add(new ob { sys = sys, prn = (byte)(i + 1) });
                }
            }
            else
            {
                return;
            }
            handler(obs, EventArgs.Empty);
        }

        /// <summary>
        /// Stationary reference station antenna reference point (ECEF, metres).
        /// </summary>
        public class type1005
        {
            public double[] ecefposition = new double[3];

            public void Read(byte[] buffer)
            {
                // Skips the header, the 12-bit message number, the 12-bit station ID and 10 more
                // bits. Each coordinate is a signed 38-bit count of 0.1 mm, with 2 bits between
                // coordinates.
                int i = HeaderLen * 8 + 12 + 12 + 6 + 4;
                ecefposition[0] = getbits(buffer, i, 38) * 0.0001;
                i += 38 + 2;
                ecefposition[1] = getbits(buffer, i, 38) * 0.0001;
                i += 38 + 2;
                ecefposition[2] = getbits(buffer, i, 38) * 0.0001;
            }
        }

        /// <summary>
        /// As 1005 plus the antenna height (metres).
        /// </summary>
        public class type1006 : type1005
        {
            public double height;

            /// <summary>
            /// new hides the base method rather than overriding it, so calling Read through a
            /// type1005 reference leaves height at 0.
            /// </summary>
            public new void Read(byte[] buffer)
            {
                base.Read(buffer);
                height = getbitu(buffer, HeaderLen * 8 + 12 + 12 + 6 + 4 + 3 * 38 + 2 * 2, 16) * 0.0001;
            }
        }

        /// <summary>
        /// WGS84 ECEF (m) → latitude, longitude (radians), ellipsoid height (m).
        /// </summary>
        public static void ecef2pos(double[] r, ref double[] pos)
        {
            const double RE = 6378137.0;
            const double FE = 1.0 / 298.257223563;
            double e2 = FE * (2.0 - FE);
            double r2 = r[0] * r[0] + r[1] * r[1];
            double z, zk, v = RE, sinp;

            // Repeats until z moves by less than 0.1 mm. Example: for r = (6378137, 0, 0), z
            // starts at 0 and the loop is skipped. With v = RE, that gives latitude 0, longitude 0
            // and height 0.
            for (z = r[2], zk = 0.0; Math.Abs(z - zk) >= 1E-4;)
            {
                zk = z;
                sinp = z / Math.Sqrt(r2 + z * z);
                v = RE / Math.Sqrt(1.0 - e2 * sinp * sinp);
                z = r[2] + v * e2 * sinp;
            }
            pos[0] = r2 > 1E-12 ? Math.Atan(z / Math.Sqrt(r2)) : (r[2] > 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0);
            pos[1] = r2 > 1E-12 ? Math.Atan2(r[1], r[0]) : 0.0;
            pos[2] = Math.Sqrt(r2 + z * z) - v;
        }

        /// <summary>
        /// CRC-24Q (polynomial 0x1864CFB, initial 0) of the first len bytes.
        /// </summary>
        public static uint crc24q(byte[] buff, int len)
        {
            uint crc = 0;
            for (int i = 0; i < len; i++)
            {
                // Each byte enters at bits 23..16. A shift that carries into bit 24 is cleared by
                // the polynomial's top bit, and the final mask keeps 24 bits.
                crc ^= (uint)buff[i] << 16;
                for (int b = 0; b < 8; b++)
                {
                    crc <<= 1;
                    if ((crc & 0x1000000) != 0)
                        crc ^= 0x1864CFB;
                }
            }
            return crc & 0xFFFFFF;
        }

        static ulong getbitu(byte[] buff, int pos, int len)
        {
            ulong bits = 0;
            for (int i = pos; i < pos + len; i++)
                bits = (bits << 1) | (((ulong)buff[i / 8] >> (7 - i % 8)) & 1);
            return bits;
        }

        static long getbits(byte[] buff, int pos, int len)
        {
            ulong bits = getbitu(buff, pos, len);
            // Sign-extends: when bit len-1 is set, every higher bit is set too, so 38 one-bits
            // read as -1.
            if ((bits & (1UL << (len - 1))) != 0)
                return (long)(bits | (~0UL << len));
            return (long)bits;
        }
    }
}
