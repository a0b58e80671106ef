using System;
using System.IO;
using System.Linq;
using System.Net;
using FlightController;
using UAV.Comms;
using UAV.Utilities;
using Xunit;

namespace UAV.Tests
{
    public class LinkFixture : IDisposable
    {
        public readonly FlightControllerServer Fc = new FlightControllerServer(IPAddress.Loopback, 0);
        public readonly MAVLinkInterface Link = new MAVLinkInterface();

        public LinkFixture()
        {
            Link.BaseStream = new TcpSerial("127.0.0.1", Fc.Port.ToString());
            Link.Open(true);
        }

        /// <summary>reads frames for a while, as the station's reader thread does</summary>
        public void ReadFor(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
                Link.readPacket();
        }

        public void Dispose()
        {
            Link.Close();
            Fc.Dispose();
        }
    }

    public class LinkTests : IClassFixture<LinkFixture>
    {
        readonly LinkFixture f;

        public LinkTests(LinkFixture fixture)
        {
            f = fixture;
        }

        static ushort X25(byte[] data, int from, int to, byte extra)
        {
            ushort crc = 0xffff;
            foreach (byte b in data.Skip(from).Take(to - from).Concat(new[] { extra }))
            {
                byte t = (byte)(b ^ (crc & 0xff));
                t ^= (byte)(t << 4);
                crc = (ushort)((crc >> 8) ^ (t << 8) ^ (t << 3) ^ (t >> 4));
            }
            return crc;
        }

        [Fact]
        public void HeartbeatAndMissionItemPackAndParseBack()
        {
            var hb = new MAVLink.mavlink_heartbeat_t { type = 1, autopilot = 3, base_mode = 129, custom_mode = 10, system_status = 4, mavlink_version = 3 };
            byte[] frame = MAVLink.GeneratePacket(hb, 7, 1, 1);
            Assert.True(MAVLink.CheckFrame(frame));
            Assert.Equal(hb, frame.ByteArrayToStructure<MAVLink.mavlink_heartbeat_t>());

            var item = new MAVLink.mavlink_mission_item_t { seq = 4, command = 16, frame = 3, param1 = 100, param4 = -80, x = 30.5f, y = 114.25f, z = 120 };
            frame = MAVLink.GeneratePacket(item, 8, 255, 190);
            Assert.Equal(38, frame[5]);
            Assert.Equal(item.x, frame.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>().x);
            Assert.Equal(item.seq, frame.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>().seq);
        }

        [Fact]
        public void HeartbeatChecksumMatchesFrameBuiltByHand()
        {
            // public definition: custom_mode uint32 first (sorted by size), then type, autopilot,
            // base_mode, system_status, mavlink_version; CRC extra 50
            byte[] hand = { 0xFE, 9, 0, 1, 1, 0, 10, 0, 0, 0, 1, 3, 129, 4, 3, 0, 0 };
            ushort crc = X25(hand, 1, 15, 50);
            hand[15] = (byte)crc;
            hand[16] = (byte)(crc >> 8);
            var hb = new MAVLink.mavlink_heartbeat_t { type = 1, autopilot = 3, base_mode = 129, custom_mode = 10, system_status = 4, mavlink_version = 3 };
            Assert.Equal(hand, MAVLink.GeneratePacket(hb, 0, 1, 1));
        }

        [Fact]
        public void FrameWithWrongChecksumIsSkipped()
        {
            byte[] bad = MAVLink.GeneratePacket(new MAVLink.mavlink_vfr_hud_t { airspeed = 99 }, 0, 1, 1);
            bad[bad.Length - 1] ^= 0xff;
            Assert.False(MAVLink.CheckFrame(bad));
            byte[] good = MAVLink.GeneratePacket(new MAVLink.mavlink_vfr_hud_t { airspeed = 12 }, 1, 1, 1);
            var ms = new MemoryStream();
            foreach (var fr in new[] { bad, good })
            {
                ms.Write(new byte[8], 0, 8);
                ms.Write(fr, 0, fr.Length);
            }
            ms.Position = 0;
            var port = new MAVLinkInterface { logreadmode = true, logplaybackfile = new BinaryReader(ms) };
            Assert.Equal(good, port.readPacket());
            Assert.Equal(12, port.MAV.cs.airspeed);
            Assert.Empty(port.readPacket());
        }

        [Fact]
        public void ConnectReadsParamsAndSetParamReadsBack()
        {
            Assert.Equal(f.Fc.Params.Count, f.Link.MAV.param.Count);
            Assert.Equal(1800f, (float)f.Link.MAV.param["TRIM_ARSPD_CM"]);
            Assert.True(f.Link.setParam("THR_MAX", 80, false, true));
            Assert.Equal(80f, f.Link.GetParam("THR_MAX"));
            Assert.Equal(80f, f.Fc.GetParamValue("THR_MAX"));
            Assert.Contains("THR_MAX", f.Fc.SavedParams);
            Assert.False(f.Link.setParam("NO_SUCH_PARAM", 1));
        }

        [Fact]
        public void GetParamOfUnknownNameThrows()
        {
            Assert.Throws<TimeoutException>(() => f.Link.GetParam("NO_SUCH_PARAM"));
        }

        [Fact]
        public void ParamsSettingPagesNameOnlyParametersTheVehicleHas()
        {
            var names = UAV.UAV_Ctrl.ParamsViews.Plane(true).SelectMany(v => v.Item).Select(d => d.ParamName);
            Assert.DoesNotContain(names, n => n.Length > 16 || !f.Link.MAV.param.ContainsKey(n));
        }

        [Fact]
        public void ThreePointMissionWrittenAndReadBack()
        {
            Assert.True(f.Link.send_data16(new MAVLink.mavlink_data16_t { type = 3, data = new byte[16] }));
            for (ushort i = 0; i < 3; i++)
            {
                var wp = new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, lat = 30.5 + i * 0.001, lng = 114.3, alt = 100 + i, p4 = 80 };
                Assert.Equal(MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, f.Link.setWP(wp, i, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT));
            }
            f.Link.setWPACK();
            Assert.Equal(3, f.Link.getWPCount());
            Locationwp back = f.Link.getWP(2);
            Assert.Equal(102f, back.alt);
            Assert.Equal(30.502, back.lat, 4);
            Assert.Equal((byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT, back.options);
        }

        [Fact]
        public void LoiterPointAndInsertSlotsAndFirmwareVersionAsTheStationUsesThem()
        {
            // the station checks major.minor against CStaticApp.MatchFirmwareVersion 4.5.5.0
            Assert.Equal(0x0405UL, f.Link.get_firmware_version_with_date() >> 48);
            Assert.True(f.Link.send_data16(new MAVLink.mavlink_data16_t { type = 3, data = new byte[16] }));
            for (ushort i = 0; i < 5; i++)
                f.Link.setWP(new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, alt = i }, i, MAVLink.MAV_FRAME.GLOBAL);
            // updateLoiterPoint: seq 65532, current 3; updateWP(-1) inserts before waypoint 1 at (ushort)-4
            Assert.Equal(MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, f.Link.setWP(new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, alt = 77 }, 65532, MAVLink.MAV_FRAME.GLOBAL, 3));
            Assert.Equal(MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, f.Link.setWP(new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, alt = 50 }, 65532, MAVLink.MAV_FRAME.GLOBAL));
            Assert.Equal(6, f.Link.getWPCount());
            Assert.Equal(50f, f.Link.getWP(4).alt);
            Assert.Equal(4f, f.Link.getWP(5).alt);
        }

        [Fact]
        public void ModeChangeAndArmingWithRefusal()
        {
            f.Link.setMode("自动|Auto");
            f.ReadFor(1200);
            Assert.Equal(10, f.Link.MAV.cs.modeNum);
            Assert.Equal("自动|Auto", f.Link.MAV.cs.mode);

            lock (f.Fc.Mission)
                f.Fc.Mission.Clear();
            string err;
            Assert.False(f.Link.doArmDisarm_report(true, out err));
            Assert.Contains("PreArm", err);
            Assert.True(f.Link.doArmDisarm_report(true, out err, 1));
            f.ReadFor(1200);
            Assert.True(f.Link.MAV.cs.armed);
            Assert.True(f.Link.doArmDisarm_report(false, out err));
        }

        [Fact]
        public void UdpLinkConnectsAsTheWirelessWindowDoes()
        {
            using (var fc = new FlightControllerServer(IPAddress.Loopback, 0, 0))
            {
                var link = new MAVLinkInterface();
                link.BaseStream = new UdpSerial { Host = "127.0.0.1", RemoteHost = "127.0.0.1", RemotePort = fc.UdpPort.ToString() };
                try
                {
                    link.Open(false);
                    var end = DateTime.Now.AddMilliseconds(1500);
                    while (DateTime.Now < end)
                        link.readPacket();
                    Assert.Equal(FlightControllerServer.SysId, link.MAV.sysid);
                    Assert.Equal(24.6f, link.MAV.cs.battery_voltage, 2);
                }
                finally
                {
                    link.Close();
                }
            }
        }

        [Fact]
        public void TelemetryFillsCurrentState()
        {
            f.ReadFor(1500);
            var cs = f.Link.MAV.cs;
            Assert.Equal(30.5, cs.lat, 5);
            Assert.Equal(114.3, cs.lng, 5);
            Assert.Equal(24.6f, cs.battery_voltage, 2);
            Assert.Equal(14f, cs.gpssatcount);
            Assert.Equal(90f, cs.yaw, 1);
            Assert.True(cs.linkqualitygcs > 0);
            Assert.Equal(1, cs.takeoffmode);
            Assert.True(cs.checklistdone);
        }

        [Fact]
        public void Data32ReportAndTimeoutWhenSilent()
        {
            Assert.True(f.Link.send_data32_report(new MAVLink.mavlink_data32_t { type = 5 }));
            Assert.Contains(f.Fc.Received.ToArray(), fr => fr[5] == (byte)MAVLink.MAVLINK_MSG_ID.DATA32 && fr[6] == 5);
            // the authorisation code goes the same way; the vehicle's refusal reaches the About window as its error code
            Assert.Equal((int)MAVLink.MAV_RESULT.DENIED, f.Link.setAuthCode("ABCD1234", 8, false));
            f.Fc.Silent = true;
            try
            {
                Assert.Throws<TimeoutException>(() => f.Link.send_data32_report_without_retry(new MAVLink.mavlink_data32_t { type = 6 }));
            }
            finally
            {
                f.Fc.Silent = false;
            }
        }

        [Fact]
        public void FmuIdWrittenAndReadBack()
        {
            f.Link.setFmuId('X', 3, 'Y', 'Z', 25, 6, 123);
            char prophet = '\0', partCode = '\0', partVersion = '\0';
            sbyte version = 0, year = 0, month = 0;
            short serial = 0;
            Assert.True(f.Link.getFmuId(ref prophet, ref version, ref partCode, ref partVersion, ref year, ref month, ref serial, false));
            Assert.Equal("X3YZ256123", "" + prophet + version + partCode + partVersion + year + month + serial);
        }

        [Fact]
        public void LogListAndDownload()
        {
            Assert.Equal(new[] { "2024-05-01", "2024-05-02" }, f.Link.GetBinLogDirectoryReport());
            var list = f.Link.GetLogListReport(MAVLink.MAV_LOG_REQUEST_CMD.MAV_REMOTE_LOG_DATA_BLOCK_STOP, "2024-05-01");
            Assert.Equal(new uint[] { 1000, 270 }, list.Select(e => e.size).ToArray());
            int progress = 0;
            ProgressEventHandler onprogress = (p, s) => progress = p;
            f.Link.Progress += onprogress;
            MemoryStream ms = f.Link.GetLog(MAVLink.MAV_LOG_REQUEST_CMD.MAV_LOG_REQUEST_DATA, 1, "2024-05-01");
            f.Link.Progress -= onprogress;
            Assert.Equal(f.Fc.LogFolders["2024-05-01"][0], ms.ToArray());
            Assert.Equal(1000, progress);
        }

        [Fact]
        public void RecordedGcslogPlaysBackToSameState()
        {
            var rec = new MemoryStream();
            f.Link.logfile = rec;
            f.ReadFor(1500);
            f.Link.logfile = null;
            var live = f.Link.MAV.cs;

            var port = new MAVLinkInterface { logreadmode = true, logplaybackfile = new BinaryReader(new MemoryStream(rec.ToArray())) };
            while (port.readPacket().Length > 0)
            {
            }
            Assert.Equal(live.lat, port.MAV.cs.lat);
            Assert.Equal(live.battery_voltage, port.MAV.cs.battery_voltage);
            Assert.Equal(live.modeNum, port.MAV.cs.modeNum);
            Assert.Equal(live.armed, port.MAV.cs.armed);
            Assert.InRange(port.lastlogread, DateTime.Now.AddSeconds(-5), DateTime.Now);
        }
    }
}
