// Stand-in for the flight controller (the vehicle) that the ground station talks to. It speaks the
// product's MAVLink 1 dialect (UAV/src/UAV/Mavlink/MAVLink.cs) over TCP (and optionally UDP):
// heartbeat and a few telemetry frames each second, a parameter table, a mission, mode and armed
// state, commands, data16/data32 with their reports, the FMU id (SECRET_* parameters), serial code,
// authorisation code, firmware version, and log folders/lists/downloads. It stores what it is
// sent. It is a plain stand-in, not a flight simulator: the vehicle sits still at one position.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FlightController
{
    public class FlightControllerServer : IDisposable
    {
        public const byte SysId = 1;
        public const byte CompId = 1;

        readonly TcpListener listener;
        readonly UdpClient udp;
        IPEndPoint udpRemote;
        readonly List<NetworkStream> clients = new List<NetworkStream>();
        readonly object sendlock = new object();
        volatile bool running = true;
        byte seq;

        /// <summary>name -> value, in list order</summary>
        public readonly List<KeyValuePair<string, float>> Params = new List<KeyValuePair<string, float>>();
        /// <summary>names written with the save-to-configuration flag</summary>
        public readonly HashSet<string> SavedParams = new HashSet<string>();
        public readonly List<MAVLink.mavlink_mission_item_t> Mission = new List<MAVLink.mavlink_mission_item_t>();
        /// <summary>every frame received from the station</summary>
        public readonly List<byte[]> Received = new List<byte[]>();
        /// <summary>log folder -> logs (id = index + 1)</summary>
        public readonly SortedDictionary<string, List<byte[]>> LogFolders = new SortedDictionary<string, List<byte[]>>();
        public string CurrentLogFolder;
        public uint Mode = 16;
        public bool Armed;
        public ushort CurrentWP;
        public MAVLink.mavlink_mission_item_t? LoiterPoint;
        public int CameraFeedback;
        public double Lat = 30.5, Lng = 114.3, RelAlt = 0, AltMsl = 35;
        public float Voltage = 24.6f;
        public float Airspeed = 0;
        /// <summary>while true the vehicle answers nothing (it still sends telemetry)</summary>
        public bool Silent;

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public int UdpPort { get { return udp == null ? 0 : ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

        public FlightControllerServer(IPAddress address, int tcpPort, int udpPort = -1)
        {
            foreach (var p in DefaultParams())
                Params.Add(p);
            var rnd = new Random(7);
            foreach (var folder in new[] { "2024-05-01", "2024-05-02" })
            {
                var logs = new List<byte[]>();
                foreach (int size in new[] { 1000, 270 })
                {
                    byte[] b = new byte[size];
                    rnd.NextBytes(b);
                    logs.Add(b);
                }
                LogFolders[folder] = logs;
            }
            CurrentLogFolder = LogFolders.Keys.Last();

            listener = new TcpListener(address, tcpPort);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "fc accept" }.Start();
            if (udpPort >= 0)
            {
                udp = new UdpClient(new IPEndPoint(address, udpPort));
                new Thread(UdpLoop) { IsBackground = true, Name = "fc udp" }.Start();
            }
            new Thread(TelemetryLoop) { IsBackground = true, Name = "fc telemetry" }.Start();
        }

        static IEnumerable<KeyValuePair<string, float>> DefaultParams()
        {
            var p = new Dictionary<string, float>
            {
                { "ACE_TELEM_BAUD", 57 }, { "ARMING_REQUIRE", 1 }, { "BATT_VOLT_MULT", 10.1f }, { "BATT2_VOLT_MULT", 10.1f },
                { "CAM_FEEDBACK_PIN", -1 }, { "CAM_FEEDBACK_POL", 1 }, { "CAM_PIN0", 54 }, { "CAM_RELAY_ON", 1 },
                { "CAM_TRIGG_DIST", 0 }, { "CAM_TRIG_TYPE", 0 }, { "CHUTE_CHAN", 0 }, { "CHUTE_ENABLED", 0 },
                { "CHUTE_SERVO_ON", 1300 }, { "CHUTE_SERVO_OFF", 1100 }, { "EK2_DUAL_YAW_EN", 0 }, { "FINAL_MILE", 0 },
                { "FLY_DISTANCE", 0 }, { "GPS_AUTO_CONFIG", 1 }, { "GPS_AUTO_SWITCH", 1 }, { "GPS_GNSS_MODE", 0 },
                { "GPS_GNSS_MODE2", 0 }, { "ICE_ENABLE", 0 }, { "ICE_IDLE_PCT", 0 }, { "ICE_PWM_IGN_ON", 2000 },
                { "ICE_PWM_IGN_OFF", 1000 }, { "ICE_PWM_STRT_ON", 2000 }, { "ICE_PWM_STRT_OFF", 1000 }, { "ICE_RPM_THRESH", 100 },
                { "ICE_STARTER_TIME", 3 }, { "ICE_START_DELAY", 2 }, { "ICE_START_PCT", 5 }, { "LAND_NUM", 0 },
                { "POD_BAUD", 115 }, { "POD_TYPE", 0 }, { "Q_ENABLE", 1 }, { "Q_ESC_CAL", 0 }, { "RENT_EN", 0 },
                { "RPM_PIN", -1 }, { "RPM_SCALING", 1 }, { "RPM_TYPE", 0 },
                { "SECRET_BL_VER", 3 }, { "SECRET_LINE_DIST", 200 }, { "SECRET_MONTHS", 5 }, { "SECRET_PART_CODE", 'Q' },
                { "SECRET_PART_VER", 'C' }, { "SECRET_PROPHET", 'A' }, { "SECRET_PRO_VERN", 2 }, { "SECRET_PR_ALT", 60 },
                { "SECRET_RADIO_EN", 1 }, { "SECRET_S_NUM", 45 }, { "SECRET_TKOFF_P", 12 }, { "SECRET_YEARS", 24 },
                { "SIM_TRACK_VELX", 0 }, { "SIM_TRACK_VELY", 0 }, { "SIM_TRACK_VELZ", 0 }, { "SIM_WIND_DIR", 180 },
                { "SIM_WIND_SPD", 0 }, { "SIM_WIND_TURB", 0 }, { "TECS_LAND_ARSPD", 16 }, { "THR_MAX", 100 },
                { "THR_SLEWRATE", 100 }, { "TRIM_ARSPD_CM", 1800 }, { "TRIM_THROTTLE", 45 },
                { "AHRS_ORIENTATION", 0 }, { "ARSPD_TYPE", 0 }, { "BATT_CELLS", 6 }, { "BATT_FS_LOW_ACT", 0 },
                { "BATT_LOW_VOLT", 21 }, { "BATT_TYPE", 0 }, { "CAM_DELAY", 0 }, { "CAM_MAX_ROLL", 30 },
                { "CAM_MAX_ROLLRATE", 30 }, { "FLTMODE1", 10 }, { "FLTMODE4", 11 }, { "FLTMODE6", 0 },
                { "GPS_TYPE", 1 }, { "GPS_TYPE2", 0 }, { "MNT_DEFLT_MODE", 3 }, { "MNT_TYPE", 0 },
                // parameter pages (ParamsViews)
                { "ARSPD_FBW_MAX", 22 }, { "ARSPD_FBW_MIN", 9 }, { "ARSPD_RATIO", 2 }, { "ACE_MAX_GSPD_CM", 3000 },
                { "MIN_GNDSPD_CM", 0 }, { "LIM_PITCH_MAX", 2000 }, { "LIM_PITCH_MIN", -2500 }, { "LIM_ROLL_CD", 4500 },
                { "TECS_CLMB_MAX", 5 }, { "TECS_SINK_MAX", 5 }, { "TECS_TIME_CONST", 5 }, { "TECS_HGT_THR", 0 },
                { "NAVVF_LTIME", 0 }, { "NAVVF_LROLL", 0 }, { "KFF_RDDRMIX", 0.5f }, { "MIXING_GAIN", 0.5f },
                { "PTCH2SRV_P", 1 }, { "PTCH2SRV_I", 0.3f }, { "PTCH2SRV_D", 0.04f }, { "RLL2SRV_P", 1 }, { "RLL2SRV_I", 0.3f },
                { "RLL2SRV_D", 0.08f }, { "RLL2SRV_RMAX", 0 }, { "YAW2SRV_DAMP", 0 }, { "NAVVF_HEADGAINS", 1 },
                { "NAVVF_LINE_TAU", 1 }, { "NAVVF_XTRACK_I", 0.02f }, { "TECS_GACT_THR", -1 }, { "SECRET_GACK_ALT", 50 },
                { "TECS_GACK_FPTCH", 0 }, { "Q_M_SPIN_ARM", 0.1f }, { "Q_M_SPIN_MIN", 0.15f }, { "Q_M_SPIN_MAX", 0.95f },
                { "Q_THR_MIN_PWM", 1000 }, { "Q_THR_MAX_PWM", 2000 }, { "Q_A_SLEW_YAW", 6000 }, { "Q_M_THST_HOVER", 0.35f },
                { "Q_WP_SPEED_DN", 150 }, { "Q_LAND_FINAL_ALT", 6 }, { "Q_LAND_SPEED", 50 }, { "ACE_Q_START_D", 0 },
                { "Q_WP_SPEED_UP", 250 }, { "Q_AZ_P", 0.3f }, { "Q_VXY_P", 1 }, { "Q_LAND_TRIG_SEC", 2 },
                { "Q_ASSIST_SPEED", 0 }, { "Q_TRANS_TIMEOUT", 15000 }, { "Q_TILT_MAX", 45 }, { "Q_TILT_RATE_DN", 0 },
                { "Q_TILT_RATE_UP", 40 }, { "Q_A_ANG_RLL_P", 4.5f }, { "Q_A_ANG_PIT_P", 4.5f }, { "Q_A_ANG_YAW_P", 4.5f },
                { "Q_A_RAT_RLL_P", 0.25f }, { "Q_A_RAT_RLL_I", 0.25f }, { "Q_A_RAT_RLL_D", 0.004f }, { "Q_A_RAT_RLL_FILT", 20 },
                { "Q_A_RAT_PIT_P", 0.25f }, { "Q_A_RAT_PIT_I", 0.25f }, { "Q_A_RAT_PIT_D", 0.004f }, { "Q_A_RAT_PIT_FILT", 20 },
                { "Q_A_RAT_YAW_P", 0.18f }, { "Q_A_RAT_YAW_I", 0.018f }, { "Q_A_RAT_YAW_D", 0 }, { "Q_A_RAT_YAW_FILT", 2.5f },
                { "YAW2SRV_IMAX", 1500 }, { "YAW2SRV_INT", 0 }, { "YAW2SRV_RLL", 1 }, { "YAW2SRV_SLIP", 0 },
                { "TECS_INTEG_GAIN", 0.1f }, { "TECS_PTCH_DAMP", 0 }, { "NAVVF_FAR_DIST", 0 }, { "NAVVF_TRY_AGLE", 0 },
                { "TKOFF_THR_MINACC", 0 }, { "ACE_TKFF_SCALE", 1 }, { "TERRAIN_FOLLOW", 0 }, { "TERRAIN_ENABLE", 1 },
                { "Q_LOW_HOLD_SEC", 0 }, { "Q_ALT_VAR_HOLD", 0 }, { "Q_M_THST_EXPO", 0.65f }, { "Q_VFWD_GAIN", 0 },
                { "Q_WVANE_GAIN", 0 }, { "Q_WP_LOIT_SPEED", 500 }, { "Q_LAND_ICE_CUT", 1 },
            };
            for (int i = 1; i <= 14; i++)
            {
                p["RC" + i + "_MIN"] = 1100;
                p["RC" + i + "_TRIM"] = 1500;
                p["RC" + i + "_MAX"] = 1900;
                p["RC" + i + "_REVERSED"] = 0;
                p["SERVO" + i + "_MIN"] = 1100;
                p["SERVO" + i + "_MAX"] = 1900;
                p["SERVO" + i + "_FUNCTION"] = 0;
            }
            return p;
        }

        public float GetParamValue(string name)
        {
            lock (Params)
                return Params.First(p => p.Key == name).Value;
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
            if (udp != null)
                udp.Close();
            lock (sendlock)
            {
                foreach (var c in clients)
                    c.Close();
                clients.Clear();
            }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient c;
                try
                {
                    c = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var s = c.GetStream();
                lock (sendlock)
                    clients.Add(s);
                new Thread(() => ClientLoop(s)) { IsBackground = true, Name = "fc client" }.Start();
            }
        }

        void ClientLoop(NetworkStream s)
        {
            var buf = new List<byte>();
            byte[] rx = new byte[4096];
            try
            {
                int n;
                while (running && (n = s.Read(rx, 0, rx.Length)) > 0)
                {
                    buf.AddRange(rx.Take(n));
                    Parse(buf);
                }
            }
            catch (Exception)
            {
            }
            lock (sendlock)
                clients.Remove(s);
        }

        void UdpLoop()
        {
            var buf = new List<byte>();
            while (running)
            {
                try
                {
                    IPEndPoint ep = null;
                    byte[] data = udp.Receive(ref ep);
                    udpRemote = ep;
                    buf.AddRange(data);
                    Parse(buf);
                }
                catch (Exception)
                {
                    if (!running)
                        return;
                }
            }
        }

        void Parse(List<byte> buf)
        {
            while (true)
            {
                int stx = buf.IndexOf(MAVLink.MAVLINK_STX);
                if (stx < 0)
                {
                    buf.Clear();
                    return;
                }
                buf.RemoveRange(0, stx);
                if (buf.Count < 2 || buf.Count < buf[1] + MAVLink.MAVLINK_NUM_NON_PAYLOAD_BYTES)
                    return;
                byte[] frame = buf.Take(buf[1] + MAVLink.MAVLINK_NUM_NON_PAYLOAD_BYTES).ToArray();
                if (!MAVLink.CheckFrame(frame))
                {
                    buf.RemoveAt(0);
                    continue;
                }
                buf.RemoveRange(0, frame.Length);
                lock (Received)
                    Received.Add(frame);
                if (!Silent)
                {
                    try
                    {
                        Handle(frame);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("fc: " + ex.Message);
                    }
                }
            }
        }

        public void Send(object msg)
        {
            lock (sendlock)
            {
                byte[] frame = MAVLink.GeneratePacket(msg, seq++, SysId, CompId);
                foreach (var c in clients.ToArray())
                {
                    try
                    {
                        c.Write(frame, 0, frame.Length);
                    }
                    catch (Exception)
                    {
                        clients.Remove(c);
                    }
                }
                if (udp != null && udpRemote != null)
                    udp.Send(frame, frame.Length, udpRemote);
            }
        }

        /// <summary>
        /// Telemetry goes out at a fixed 1 s whatever stream rates the station asks for.
        /// REQUEST_DATA_STREAM has no case in Handle and is ignored, whereas ArduPilot sets its
        /// stream rates from it.
        /// </summary>
        void TelemetryLoop()
        {
            while (running)
            {
                try
                {
                    SendTelemetry();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("fc: " + ex.Message);
                }
                Thread.Sleep(1000);
            }
        }

        public void SendTelemetry()
        {
            Send(new MAVLink.mavlink_heartbeat_t { type = 1, autopilot = 3, base_mode = (byte)(1 | (Armed ? 128 : 0)), custom_mode = Mode, system_status = (byte)(Armed ? 4 : 3), mavlink_version = 3 });
            Send(new MAVLink.mavlink_sys_status_t { voltage_battery = (ushort)(Voltage * 1000), voltage_battery2 = (ushort)(Voltage * 1000), battery_remaining = 87, current_battery = -1 });
            Send(new MAVLink.mavlink_gps_raw_int_t { fix_type = 3, lat = (int)(Lat * 1e7), lon = (int)(Lng * 1e7), alt = (int)(AltMsl * 1000), satellites_visible = 14, eph = 80, epv = 120 });
            Send(new MAVLink.mavlink_attitude_t { roll = 0.05f, pitch = -0.02f, yaw = (float)(Math.PI / 2) });
            Send(new MAVLink.mavlink_global_position_int_t { lat = (int)(Lat * 1e7), lon = (int)(Lng * 1e7), alt = (int)(AltMsl * 1000), relative_alt = (int)(RelAlt * 1000), hdg = 9000 });
            Send(new MAVLink.mavlink_vfr_hud_t { airspeed = Airspeed, groundspeed = Airspeed, heading = 90, throttle = (ushort)(Armed ? 40 : 0), alt = (float)AltMsl, yaw = (float)(Math.PI / 2) });
            Send(new MAVLink.mavlink_mission_current_t { seq = CurrentWP });
            Send(new MAVLink.mavlink_nav_controller_output_t { nav_bearing = 90, target_bearing = 90, cmd_count = (ushort)Mission.Count });
            byte[] ready = new byte[16];
            ready[0] = 1;
            ready[1] = 1;
            Send(new MAVLink.mavlink_data16_t { type = 14, data = ready });
        }

        void Ack(ushort command, MAVLink.MAV_RESULT result)
        {
            Send(new MAVLink.mavlink_command_ack_t { command = command, result = (byte)result });
        }

        void SendParam(int index)
        {
            KeyValuePair<string, float> p;
            int count;
            lock (Params)
            {
                p = Params[index];
                count = Params.Count;
            }
            byte[] id = new byte[16];
            Encoding.ASCII.GetBytes(p.Key).CopyTo(id, 0);
            // Every parameter is reported as type 9 (REAL32). ArduPilot reports each parameter
            // with its own integer or float type.
            Send(new MAVLink.mavlink_param_value_t { param_id = id, param_value = p.Value, param_type = 9, param_count = (ushort)count, param_index = (ushort)index });
        }

        int ParamIndex(byte[] id)
        {
            string name = Encoding.ASCII.GetString(id).TrimEnd('\0');
            lock (Params)
                return Params.FindIndex(p => p.Key == name);
        }

        void StatusText(MAVLink.MAV_SEVERITY severity, string text)
        {
            byte[] t = new byte[50];
            Encoding.ASCII.GetBytes(text).CopyTo(t, 0);
            Send(new MAVLink.mavlink_statustext_t { severity = (byte)severity, text = t });
        }

        void Handle(byte[] f)
        {
            switch ((MAVLink.MAVLINK_MSG_ID)f[5])
            {
                case MAVLink.MAVLINK_MSG_ID.PARAM_REQUEST_LIST:
                    for (int i = 0; i < Params.Count; i++)
                        SendParam(i);
                    break;
                case MAVLink.MAVLINK_MSG_ID.PARAM_REQUEST_READ:
                    {
                        var req = f.ByteArrayToStructure<MAVLink.mavlink_param_request_read_t>();
                        int index = req.param_index >= 0 ? req.param_index : ParamIndex(req.param_id);
                        if (index >= 0 && index < Params.Count)
                            SendParam(index);
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.PARAM_SET:
                    {
                        var set = f.ByteArrayToStructure<MAVLink.mavlink_param_set_t>();
                        int index = ParamIndex(set.param_id);
                        if (index < 0)
                            break;
                        lock (Params)
                        {
                            Params[index] = new KeyValuePair<string, float>(Params[index].Key, set.param_value);
                            if ((set.param_type & 0x80) != 0)
                                SavedParams.Add(Params[index].Key);
                        }
                        SendParam(index);
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.MISSION_REQUEST_LIST:
                    Send(new MAVLink.mavlink_mission_count_t { target_system = 255, count = (ushort)Mission.Count });
                    break;
                case MAVLink.MAVLINK_MSG_ID.MISSION_REQUEST:
                    {
                        var req = f.ByteArrayToStructure<MAVLink.mavlink_mission_request_t>();
                        if (req.seq < Mission.Count)
                        {
                            // items move after an insert or delete: answer with the slot asked for
                            var item = Mission[req.seq];
                            item.seq = req.seq;
                            Send(item);
                        }
                        else
                            Send(new MAVLink.mavlink_mission_ack_t { target_system = 255, type = (byte)MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE });
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.MISSION_ITEM:
                    {
                        var item = f.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>();
                        item.target_system = 255;
                        item.target_component = 0;
                        var result = MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED;
                        lock (Mission)
                        {
                            // current 3 is the loiter point (seq 65532), kept apart from the mission;
                            // any other seq from 0x8000 up inserts before slot 65536 - seq
                            if (item.current == 3)
                                LoiterPoint = item;
                            else if (item.seq >= 0x8000 && 65536 - item.seq <= Mission.Count)
                                Mission.Insert(65536 - item.seq, item);
                            else if (item.seq >= 0x8000)
                                result = MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE;
                            else
                            {
                                while (Mission.Count <= item.seq)
                                    Mission.Add(new MAVLink.mavlink_mission_item_t { seq = (ushort)Mission.Count, command = (ushort)MAVLink.MAV_CMD.WAYPOINT });
                                Mission[item.seq] = item;
                            }
                        }
                        Send(new MAVLink.mavlink_mission_ack_t { target_system = 255, type = (byte)result });
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.MISSION_CLEAR_ALL:
                    lock (Mission)
                        Mission.Clear();
                    Send(new MAVLink.mavlink_mission_ack_t { target_system = 255, type = 0 });
                    break;
                case MAVLink.MAVLINK_MSG_ID.MISSION_SET_CURRENT:
                    CurrentWP = f.ByteArrayToStructure<MAVLink.mavlink_mission_set_current_t>().seq;
                    Send(new MAVLink.mavlink_mission_current_t { seq = CurrentWP });
                    break;
                case MAVLink.MAVLINK_MSG_ID.SET_MODE:
                    Mode = f.ByteArrayToStructure<MAVLink.mavlink_set_mode_t>().custom_mode;
                    Ack((ushort)MAVLink.MAVLINK_MSG_ID.SET_MODE, MAVLink.MAV_RESULT.ACCEPTED);
                    SendTelemetry();
                    break;
                case MAVLink.MAVLINK_MSG_ID.COMMAND_LONG:
                    HandleCommand(f.ByteArrayToStructure<MAVLink.mavlink_command_long_t>());
                    break;
                case MAVLink.MAVLINK_MSG_ID.DATA16:
                    HandleData16(f.ByteArrayToStructure<MAVLink.mavlink_data16_t>());
                    break;
                case MAVLink.MAVLINK_MSG_ID.DATA32:
                    {
                        var d32 = f.ByteArrayToStructure<MAVLink.mavlink_data32_t>();
                        var reply = new MAVLink.mavlink_data32_t { type = (byte)(d32.type | 0x80), data = new byte[32] };
                        // no authorisation code is ever accepted here: type 12 is refused (MAV_RESULT.DENIED)
                        if (d32.type == 12)
                            reply.data[0] = (byte)MAVLink.MAV_RESULT.DENIED;
                        Send(reply);
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.LOG_REQUEST_LIST:
                    {
                        var logs = LogFolders[CurrentLogFolder];
                        if (logs.Count == 0)
                            Send(new MAVLink.mavlink_log_entry_t());
                        for (int i = 0; i < logs.Count; i++)
                            Send(new MAVLink.mavlink_log_entry_t { id = (ushort)(i + 1), num_logs = (ushort)logs.Count, last_log_num = (ushort)logs.Count, size = (uint)logs[i].Length, time_utc = 1714521600u + (uint)i * 3600 });
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.LOG_REQUEST_DATA:
                    {
                        var req = f.ByteArrayToStructure<MAVLink.mavlink_log_request_data_t>();
                        var logs = LogFolders[CurrentLogFolder];
                        if (req.id < 1 || req.id > logs.Count)
                            break;
                        byte[] log = logs[req.id - 1];
                        uint end = (uint)Math.Min((long)log.Length, (long)req.ofs + req.count);
                        for (uint ofs = req.ofs; ; ofs += 90)
                        {
                            int count = (int)Math.Min(90, Math.Max(0, (long)end - ofs));
                            var data = new MAVLink.mavlink_log_data_t { id = req.id, ofs = ofs, count = (byte)count, data = new byte[90] };
                            if (count > 0)
                                Array.Copy(log, ofs, data.data, 0, count);
                            Send(data);
                            if (count < 90)
                                break;
                        }
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.LOG_ERASE:
                    LogFolders[CurrentLogFolder].Clear();
                    break;
                case MAVLink.MAVLINK_MSG_ID.DIGICAM_CONTROL:
                    CameraFeedback++;
                    Send(new MAVLink.mavlink_camera_feedback_t { img_idx = (ushort)CameraFeedback, lat = (int)(Lat * 1e7), lng = (int)(Lng * 1e7), alt_msl = (float)AltMsl, feedback = CameraFeedback });
                    break;
            }
        }

        void HandleCommand(MAVLink.mavlink_command_long_t cmd)
        {
            switch ((MAVLink.MAV_CMD)cmd.command)
            {
                case MAVLink.MAV_CMD.COMPONENT_ARM_DISARM:
                    // The only pre-arm check here is an empty mission, and it is skipped when
                    // param2 is the MAVLink force-arm value 21196. ArduPilot runs its full set of
                    // pre-arm checks unless forced.
                    if (cmd.param1 == 1 && Mission.Count == 0 && cmd.param2 != 21196)
                    {
                        StatusText(MAVLink.MAV_SEVERITY.CRITICAL, "PreArm: no mission loaded");
                        Ack(cmd.command, MAVLink.MAV_RESULT.FAILED);
                        return;
                    }
                    Armed = cmd.param1 == 1;
                    Ack(cmd.command, MAVLink.MAV_RESULT.ACCEPTED);
                    SendTelemetry();
                    return;
                case MAVLink.MAV_CMD.DO_SET_MODE:
                    Mode = (uint)cmd.param2;
                    break;
                case MAVLink.MAV_CMD.REQUEST_AUTOPILOT_CAPABILITIES:
                    Send(new MAVLink.mavlink_autopilot_version_t
                    {
                        flight_sw_version = (4u << 24) | (5u << 16) | (5u << 8) | 0xff,
                        middleware_sw_version = 2,
                        board_version = 0x00320001,
                        uid = 0x0041324243240545,
                        flight_custom_version = new byte[8],
                        middleware_custom_version = new byte[8],
                        os_custom_version = new byte[8],
                    });
                    return;
            }
            // Any COMMAND_LONG without its own case is acknowledged as ACCEPTED and does nothing.
            // A MAVLink autopilot answers a command it does not support with
            // MAV_RESULT.UNSUPPORTED.
            Ack(cmd.command, MAVLink.MAV_RESULT.ACCEPTED);
        }

        void HandleData16(MAVLink.mavlink_data16_t d16)
        {
            byte result = 0;
            switch (d16.type)
            {
                case 1:
                    int index = BitConverter.ToInt16(d16.data, 0);
                    lock (Mission)
                    {
                        if (index < Mission.Count)
                            Mission.RemoveAt(index);
                    }
                    break;
                case 3:
                    lock (Mission)
                        Mission.Clear();
                    break;
                case 11:
                    string folder = Encoding.ASCII.GetString(d16.data).TrimEnd('\0');
                    if (LogFolders.ContainsKey(folder))
                        CurrentLogFolder = folder;
                    else
                        result = (byte)MAVLink.MAV_RESULT.FAILED;
                    break;
            }
            var reply = new MAVLink.mavlink_data16_t { type = (byte)(d16.type | 0x80), data = new byte[16] };
            reply.data[0] = result;
            Send(reply);
            if (d16.type == 10 && d16.data[0] == 1)
            {
                foreach (var name in LogFolders.Keys)
                    StatusText(MAVLink.MAV_SEVERITY.INFO, "log dir " + name);
            }
        }
    }
}
