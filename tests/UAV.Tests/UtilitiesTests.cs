/*
 * Exercises the utility code one piece at a time: SRTM height lookup, distance, bearing and offset
 * on PointLatLngAlt, a straight-down camera footprint, the NMEA and RTCM3 byte parsers with their
 * checksums, degree-minute-second conversion, binary-log to text conversion and sorting log files
 * into folders. Tests that need files build them in temporary paths and delete them at the end.
 * The class is in the "srtm" collection because it sets the same static srtm directory as the
 * survey tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UAV.Log;
using UAV.Utilities;
using Xunit;

namespace UAV.Tests
{
    [Collection("srtm")]
    public class UtilitiesTests
    {
        [Fact]
        public void SrtmInterpolatesTileAndReportsMissingTile()
        {
            // 11x11 samples over N34W118, height = 10 * row + col (row 0 at the north edge)
            string dir = Path.Combine(Path.GetTempPath(), "srtmtest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The tile is 242 bytes, 11 x 11 samples 0.1° apart, so the lookup has to take the
            // grid size from the file length.
            var raw = new byte[11 * 11 * 2];
            for (int i = 0; i < 121; i++)
            {
                // -32768 is the SRTM void value.
                short h = (short)(i == 120 ? -32768 : 10 * (i / 11) + i % 11);
                raw[i * 2] = (byte)(h >> 8);
                raw[i * 2 + 1] = (byte)h;
            }
            File.WriteAllBytes(Path.Combine(dir, "N34W118.hgt"), raw);
            srtm.datadirectory = dir;

            double alt;
            Assert.Equal(srtm.tiletype.valid, srtm.getAltitude(out alt, 34.75, -117.75));
            // 34.75 is 0.25° below the north edge (row 2.5) and -117.75 is 0.25° east of the west
            // edge (column 2.5), so interpolation gives 10 × 2.5 + 2.5 = 27.5.
            Assert.Equal(27.5, alt, 6);
            // the south-east corner sample is void
            Assert.Equal(srtm.tiletype.invalid, srtm.getAltitude(out alt, 34.01, -117.01));
            // The directory holds no tile for 10.5, 10.5.
            Assert.Equal(srtm.tiletype.missing, srtm.getAltitude(out alt, 10.5, 10.5));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PointLatLngAltDistanceBearingNewpos()
        {
            var origin = new PointLatLngAlt(0, 0, 10);
            var east = new PointLatLngAlt(0, 1);
            // One degree of longitude at the equator on a 6371 km sphere: 6371000 × π / 180 ≈
            // 111194.93 m.
            Assert.Equal(111194.93, origin.GetDistance(east), 1);
            // Bearings are degrees clockwise from north: due east is 90 and due north is 0.
            Assert.Equal(90, PointLatLngAlt.GetBearing(origin, east), 6);
            Assert.Equal(0, PointLatLngAlt.GetBearing(origin, new PointLatLngAlt(1, 0)), 6);

            // The moved point must lie 10 km away on bearing 45 and keep the origin's altitude of
            // 10.
            var moved = origin.newpos(45, 10000);
            Assert.Equal(10000, PointLatLngAlt.GetDistance(origin, moved), 3);
            Assert.Equal(45, PointLatLngAlt.GetBearing(origin, moved), 3);
            Assert.Equal(10, moved.Alt);
        }

        [Fact]
        public void NadirCameraFootprintIsSquareAroundPoint()
        {
            var p = new PointLatLngAlt(30, 120, 100);
            // The expected corners follow from a 90° view at 100 m: 100 × tan 45° = 100 m each
            // way, so each corner is 100√2 ≈ 141.42 m from the point.
            var corners = ImageProjection.calc(p, 0, 0, 0, 90, 90);

            Assert.Equal(4, corners.Count);
            // Corners come back north-west, north-east, south-east, south-west.
            double[] bearings = { 315, 45, 135, 225 };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(100 * Math.Sqrt(2), PointLatLngAlt.GetDistance(p, corners[i]), 2);
                Assert.Equal(bearings[i], PointLatLngAlt.GetBearing(p, corners[i]), 1);
            }
        }

        [Fact]
        public void NmeaAcceptsOnlyValidChecksum()
        {
            var parser = new nmea();
            // A positive result on the final byte means the sentence was accepted; the text after
            // * is the checksum.
            Assert.True(Feed(parser.Read, "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47") > 0);
            // last holds the sentence without its leading $.
            Assert.StartsWith("GPGGA,123519", parser.last);
            // Only the checksum digit differs, and the final byte now returns a negative value.
            Assert.True(Feed(parser.Read, "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*48") < 0);
        }

        [Fact]
        public void Rtcm3FrameGivesBasePosition()
        {
            // crc24q is checked against a known value for the nine ASCII digits before it is used
            // to seal the frame below.
            Assert.Equal(0xCDE703u, rtcm3.crc24q(Encoding.ASCII.GetBytes("123456789"), 9));

            // 1005: station 1, ECEF (0, -6378237, 0) m in 0.1 mm units: 100 m above 0°N 90°W
            var bits = new StringBuilder();
            // Appends the low n bits of v, most significant first, so a negative value becomes its
            // two's-complement field.
            Action<long, int> put = (v, n) => bits.Append(Convert.ToString(v & ((1L << n) - 1), 2).PadLeft(n, '0'));
            put(1005, 12); put(1, 12); put(0, 6); put(0, 4);
            put(0, 38); put(0, 2);
            // 6378237 m is the WGS84 equatorial radius of 6378137 m plus 100, which gives the 100
            // m height.
            put(-63782370000L, 38); put(0, 2);
            put(0, 38);
            // The fields total 152 bits, exactly 19 bytes, so bits.Length / 8 drops nothing.
            byte[] payload = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.ToString(i * 8, 8), 2)).ToArray();
            // Layout: 0xD3, two bytes holding the length (here it fits in the second), the
            // payload, then a 3-byte CRC.
            byte[] frame = new byte[payload.Length + 6];
            frame[0] = 0xD3;
            frame[2] = (byte)payload.Length;
            payload.CopyTo(frame, 3);
            // The CRC covers header and payload and is stored high byte first.
            uint crc = rtcm3.crc24q(frame, payload.Length + 3);
            frame[frame.Length - 3] = (byte)(crc >> 16);
            frame[frame.Length - 2] = (byte)(crc >> 8);
            frame[frame.Length - 1] = (byte)crc;

            var parser = new rtcm3();
            int seen = -1;
            // The junk bytes and the stray 0xD3 make the parser find the real frame start; the
            // value after the last byte is the message number.
            foreach (var b in new byte[] { 1, 2, 0xD3 }.Concat(frame))
                seen = parser.Read(b);
            Assert.Equal(1005, seen);
            Assert.Equal(frame.Length, parser.length);

            var msg = new rtcm3.type1005();
            msg.Read(parser.packet);
            var llh = new double[3];
            // Latitude and longitude come back in radians and height in metres.
            rtcm3.ecef2pos(msg.ecefposition, ref llh);
            Assert.Equal(0, llh[0], 9);
            Assert.Equal(-90, llh[1] * 180 / Math.PI, 6);
            Assert.Equal(100, llh[2], 3);

            // Flipping one payload bit breaks the CRC, so the last byte returns -1.
            frame[5] ^= 1;
            foreach (var b in frame)
                seen = parser.Read(b);
            Assert.Equal(-1, seen);
        }

        [Fact]
        public void DegreesMinutesSecondsRoundTrip()
        {
            // 15′ = 0.25° and 36″ = 0.01°, so 30°15′36″ is 30.26°.
            Assert.Equal(30.26, GeometricAlgorithm.GeometricAlgorithm.ConvertDegreesToDigital("30°15′36″"), 9);
            Assert.Equal("30°15′36″", GeometricAlgorithm.GeometricAlgorithm.ConvertDigitalToDegrees("30.26"));
        }

        [Fact]
        public void ConvertBinWritesFormatAndRecordLines()
        {
            string bin = Path.GetTempFileName();
            string txt = bin + ".log";
            var ms = new MemoryStream();
            // Each record starts with 0xA3 0x95 and a type byte; this format record declares type
            // 0x81 (129) with length 13: three header bytes, two int32 and one int16.
            ms.Write(new byte[] { 0xA3, 0x95, 0x80, 0x81, 3 + 4 + 4 + 2 }, 0, 5);
            // The name, format and column fields are zero padded to 4, 16 and 64 bytes.
            WriteFixed(ms, "GPS", 4);
            WriteFixed(ms, "LLh", 16);
            WriteFixed(ms, "Lat,Lng,Alt", 64);
            ms.Write(new byte[] { 0xA3, 0x95, 0x81 }, 0, 3);
            // The L fields are expected scaled by 1e-7 (481173000 gives 48.1173, -1159000000 gives
            // -115.9) and h as a plain int16.
            ms.Write(BitConverter.GetBytes(481173000), 0, 4);
            ms.Write(BitConverter.GetBytes(-1159000000), 0, 4);
            ms.Write(BitConverter.GetBytes((short)545), 0, 2);
            File.WriteAllBytes(bin, ms.ToArray());

            BinaryLog.ConvertBin(bin, txt, false);

            string[] lines = File.ReadAllLines(txt);
            Assert.Equal(new[] { "FMT, 129, 13, GPS, LLh, Lat,Lng,Alt", "GPS, 48.1173, -115.9, 545" }, lines);
            File.Delete(bin);
            File.Delete(txt);
        }

        [Fact]
        public void SortLogsFilesByFmuAndDate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "logsort" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A name with an id and a date goes under id/date; a date-only name gets the id passed
            // to SortDirectoryWithoutFmuId; a name with neither stays put.
            File.WriteAllText(Path.Combine(dir, "A1B2 2024-05-06 14-05-30.gcslog"), "x");
            File.WriteAllText(Path.Combine(dir, "2024-05-07 09-00-00.gcslog"), "x");
            File.WriteAllText(Path.Combine(dir, "other.gcslog"), "x");

            LogSort.SortLogs(Directory.GetFiles(dir, "*.gcslog"));
            LogSort.SortDirectoryWithoutFmuId(dir, "C3D4");

            Assert.True(File.Exists(Path.Combine(dir, "A1B2", "2024-05-06", "A1B2 2024-05-06 14-05-30.gcslog")));
            Assert.True(File.Exists(Path.Combine(dir, "C3D4", "2024-05-07", "2024-05-07 09-00-00.gcslog")));
            Assert.True(File.Exists(Path.Combine(dir, "other.gcslog")));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the reader's result for the final byte only; earlier results are discarded.
        /// </summary>
        static int Feed(Func<byte, int> read, string text)
        {
            int ans = -1;
            foreach (char c in text)
                ans = read((byte)c);
            return ans;
        }

        static void WriteFixed(Stream s, string text, int len)
        {
            var b = new byte[len];
            // The text is written over a zeroed buffer, so shorter text is padded with zero bytes
            // to len.
            Encoding.ASCII.GetBytes(text).CopyTo(b, 0);
            s.Write(b, 0, len);
        }
    }
}
