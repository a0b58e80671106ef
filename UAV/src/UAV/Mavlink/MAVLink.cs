// The product's MAVLink 1 dialect: the public common message set (wire order and CRC extras of the
// public definition) plus the product's own messages and fields. Product fields on standard
// messages are appended after the standard payload and are not part of the CRC extra, so a plain
// MAVLink 1 reader still decodes the standard part. NAV_CONTROLLER_OUTPUT is 61 and MISSION_ITEM 38
// in this dialect (the station's log import reads those ids).
//
// Product messages:
//   DATA16 / DATA32 (169/170) {type, data[16|32]}: both ways. The vehicle answers each one with the
//     same message, type | 0x80, data[0] = MAV_RESULT (0 accepted). data16 type 9 from the vehicle
//     reports the safety settings in the layout the station sends them; data16 type 10 data[0]=1
//     asks for the log folders, answered by STATUSTEXTs holding yyyy-MM-dd names; type 11 selects a
//     log folder (ASCII name); type 2 carries a MAV_SHORT_CMD (ushort in data[0..1]); data32 type
//     12 sets the authorisation code (data[0] = length, data[1..] = ASCII code). data16 type 14 from
//     the vehicle reports its take-off readiness: data[0] = take-off mode (1 normal, 2 forced),
//     data[1] = 1 when its self-check is done.
//   RTK_INFO (210): GNSS satellite info, 4 bytes per satellite in info (id, elevation, azimuth/2, snr).
//   RAW_BARO (211), RAW_AIRSPEED (212): raw sensor values for the flight log.
//   LOG_REQUEST_LIST / LOG_REQUEST_DATA carry the station's MAV_LOG_REQUEST_CMD in a trailing cmd byte.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public static partial class MAVLink
{
    /// <summary>
    /// First byte of every v1 frame; CheckFrame requires it, and ByteArrayToStructure uses it to
    /// tell a whole frame from a bare payload.
    /// </summary>
    public const byte MAVLINK_STX = 0xFE;
    /// <summary>
    /// Six header bytes plus two checksum bytes, so a frame is the payload length + 8, e.g. a
    /// 9-byte HEARTBEAT payload gives 17 bytes.
    /// </summary>
    public const int MAVLINK_NUM_NON_PAYLOAD_BYTES = 8;

    /// <summary>
    /// Byte-sized so an id can be cast straight from frame[5]; the switch in
    /// CurrentState.ProcessPacket uses these names.
    /// </summary>
    public enum MAVLINK_MSG_ID : byte
    {
        HEARTBEAT = 0,
        SYS_STATUS = 1,
        SET_MODE = 11,
        PARAM_REQUEST_READ = 20,
        PARAM_REQUEST_LIST = 21,
        PARAM_VALUE = 22,
        PARAM_SET = 23,
        GPS_RAW_INT = 24,
        RAW_IMU = 27,
        ATTITUDE = 30,
        GLOBAL_POSITION_INT = 33,
        RC_CHANNELS_RAW = 35,
        SERVO_OUTPUT_RAW = 36,
        MISSION_ITEM = 38,
        MISSION_REQUEST = 40,
        MISSION_SET_CURRENT = 41,
        MISSION_CURRENT = 42,
        MISSION_REQUEST_LIST = 43,
        MISSION_COUNT = 44,
        MISSION_CLEAR_ALL = 45,
        MISSION_ITEM_REACHED = 46,
        MISSION_ACK = 47,
        NAV_CONTROLLER_OUTPUT = 61,
        RC_CHANNELS_OVERRIDE = 70,
        VFR_HUD = 74,
        COMMAND_LONG = 76,
        COMMAND_ACK = 77,
        LOG_REQUEST_LIST = 117,
        LOG_ENTRY = 118,
        LOG_REQUEST_DATA = 119,
        LOG_DATA = 120,
        LOG_ERASE = 121,
        LOG_REQUEST_END = 122,
        GPS_INJECT_DATA = 123,
        GPS2_RAW = 124,
        AUTOPILOT_VERSION = 148,
        DIGICAM_CONTROL = 155,
        MOUNT_STATUS = 158,
        WIND = 168,
        DATA16 = 169,
        DATA32 = 170,
        CAMERA_STATUS = 179,
        CAMERA_FEEDBACK = 180,
        RTK_INFO = 210,
        RAW_BARO = 211,
        RAW_AIRSPEED = 212,
        RPM = 226,
        GPS_RTCM_DATA = 233,
        VIBRATION = 241,
        HOME_POSITION = 242,
        STATUSTEXT = 253,
    }

    /// <summary>
    /// Struct type per message id; an entry left null marks an id this dialect does not know, which
    /// CheckFrame rejects and GetMessageId cannot produce.
    /// </summary>
    public static readonly Type[] MAVLINK_MESSAGE_INFO = new Type[256];

    /// <summary>
    /// CRC extra per message id, mixed in as the last checksum byte so that sender and receiver
    /// must agree on the message layout; unknown ids keep 0.
    /// </summary>
    public static readonly byte[] MAVLINK_MESSAGE_CRCS = new byte[256];

    /// <summary>
    /// Fills both tables side by side and then builds msgids from them; msgids is declared further
    /// down, but as a static field initializer it runs before this body.
    /// </summary>
    static MAVLink()
    {
        // Each entry sets the decoding struct and the CRC extra for one id; a new message needs
        // both here and its enum name above.
        MAVLINK_MESSAGE_INFO[0] = typeof(mavlink_heartbeat_t); MAVLINK_MESSAGE_CRCS[0] = 50;
        MAVLINK_MESSAGE_INFO[1] = typeof(mavlink_sys_status_t); MAVLINK_MESSAGE_CRCS[1] = 124;
        MAVLINK_MESSAGE_INFO[11] = typeof(mavlink_set_mode_t); MAVLINK_MESSAGE_CRCS[11] = 89;
        MAVLINK_MESSAGE_INFO[20] = typeof(mavlink_param_request_read_t); MAVLINK_MESSAGE_CRCS[20] = 214;
        MAVLINK_MESSAGE_INFO[21] = typeof(mavlink_param_request_list_t); MAVLINK_MESSAGE_CRCS[21] = 159;
        MAVLINK_MESSAGE_INFO[22] = typeof(mavlink_param_value_t); MAVLINK_MESSAGE_CRCS[22] = 220;
        MAVLINK_MESSAGE_INFO[23] = typeof(mavlink_param_set_t); MAVLINK_MESSAGE_CRCS[23] = 168;
        MAVLINK_MESSAGE_INFO[24] = typeof(mavlink_gps_raw_int_t); MAVLINK_MESSAGE_CRCS[24] = 24;
        MAVLINK_MESSAGE_INFO[27] = typeof(mavlink_raw_imu_t); MAVLINK_MESSAGE_CRCS[27] = 144;
        MAVLINK_MESSAGE_INFO[30] = typeof(mavlink_attitude_t); MAVLINK_MESSAGE_CRCS[30] = 39;
        MAVLINK_MESSAGE_INFO[33] = typeof(mavlink_global_position_int_t); MAVLINK_MESSAGE_CRCS[33] = 104;
        MAVLINK_MESSAGE_INFO[35] = typeof(mavlink_rc_channels_raw_t); MAVLINK_MESSAGE_CRCS[35] = 244;
        MAVLINK_MESSAGE_INFO[36] = typeof(mavlink_servo_output_raw_t); MAVLINK_MESSAGE_CRCS[36] = 29;
        MAVLINK_MESSAGE_INFO[38] = typeof(mavlink_mission_item_t); MAVLINK_MESSAGE_CRCS[38] = 254;
        MAVLINK_MESSAGE_INFO[40] = typeof(mavlink_mission_request_t); MAVLINK_MESSAGE_CRCS[40] = 230;
        MAVLINK_MESSAGE_INFO[41] = typeof(mavlink_mission_set_current_t); MAVLINK_MESSAGE_CRCS[41] = 28;
        MAVLINK_MESSAGE_INFO[42] = typeof(mavlink_mission_current_t); MAVLINK_MESSAGE_CRCS[42] = 28;
        MAVLINK_MESSAGE_INFO[43] = typeof(mavlink_mission_request_list_t); MAVLINK_MESSAGE_CRCS[43] = 132;
        MAVLINK_MESSAGE_INFO[44] = typeof(mavlink_mission_count_t); MAVLINK_MESSAGE_CRCS[44] = 221;
        MAVLINK_MESSAGE_INFO[45] = typeof(mavlink_mission_clear_all_t); MAVLINK_MESSAGE_CRCS[45] = 232;
        MAVLINK_MESSAGE_INFO[46] = typeof(mavlink_mission_item_reached_t); MAVLINK_MESSAGE_CRCS[46] = 11;
        MAVLINK_MESSAGE_INFO[47] = typeof(mavlink_mission_ack_t); MAVLINK_MESSAGE_CRCS[47] = 153;
        MAVLINK_MESSAGE_INFO[61] = typeof(mavlink_nav_controller_output_t); MAVLINK_MESSAGE_CRCS[61] = 183;
        MAVLINK_MESSAGE_INFO[70] = typeof(mavlink_rc_channels_override_t); MAVLINK_MESSAGE_CRCS[70] = 124;
        MAVLINK_MESSAGE_INFO[74] = typeof(mavlink_vfr_hud_t); MAVLINK_MESSAGE_CRCS[74] = 20;
        MAVLINK_MESSAGE_INFO[76] = typeof(mavlink_command_long_t); MAVLINK_MESSAGE_CRCS[76] = 152;
        MAVLINK_MESSAGE_INFO[77] = typeof(mavlink_command_ack_t); MAVLINK_MESSAGE_CRCS[77] = 143;
        MAVLINK_MESSAGE_INFO[117] = typeof(mavlink_log_request_list_t); MAVLINK_MESSAGE_CRCS[117] = 128;
        MAVLINK_MESSAGE_INFO[118] = typeof(mavlink_log_entry_t); MAVLINK_MESSAGE_CRCS[118] = 56;
        MAVLINK_MESSAGE_INFO[119] = typeof(mavlink_log_request_data_t); MAVLINK_MESSAGE_CRCS[119] = 116;
        MAVLINK_MESSAGE_INFO[120] = typeof(mavlink_log_data_t); MAVLINK_MESSAGE_CRCS[120] = 134;
        MAVLINK_MESSAGE_INFO[121] = typeof(mavlink_log_erase_t); MAVLINK_MESSAGE_CRCS[121] = 237;
        MAVLINK_MESSAGE_INFO[122] = typeof(mavlink_log_request_end_t); MAVLINK_MESSAGE_CRCS[122] = 203;
        MAVLINK_MESSAGE_INFO[123] = typeof(mavlink_gps_inject_data_t); MAVLINK_MESSAGE_CRCS[123] = 250;
        MAVLINK_MESSAGE_INFO[124] = typeof(mavlink_gps2_raw_t); MAVLINK_MESSAGE_CRCS[124] = 87;
        MAVLINK_MESSAGE_INFO[148] = typeof(mavlink_autopilot_version_t); MAVLINK_MESSAGE_CRCS[148] = 178;
        MAVLINK_MESSAGE_INFO[155] = typeof(mavlink_digicam_control_t); MAVLINK_MESSAGE_CRCS[155] = 22;
        MAVLINK_MESSAGE_INFO[158] = typeof(mavlink_mount_status_t); MAVLINK_MESSAGE_CRCS[158] = 134;
        MAVLINK_MESSAGE_INFO[168] = typeof(mavlink_wind_t); MAVLINK_MESSAGE_CRCS[168] = 1;
        MAVLINK_MESSAGE_INFO[169] = typeof(mavlink_data16_t); MAVLINK_MESSAGE_CRCS[169] = 112;
        MAVLINK_MESSAGE_INFO[170] = typeof(mavlink_data32_t); MAVLINK_MESSAGE_CRCS[170] = 110;
        MAVLINK_MESSAGE_INFO[179] = typeof(mavlink_camera_status_t); MAVLINK_MESSAGE_CRCS[179] = 189;
        MAVLINK_MESSAGE_INFO[180] = typeof(mavlink_camera_feedback_t); MAVLINK_MESSAGE_CRCS[180] = 52;
        MAVLINK_MESSAGE_INFO[210] = typeof(mavlink_rtk_info_t); MAVLINK_MESSAGE_CRCS[210] = 121;
        MAVLINK_MESSAGE_INFO[211] = typeof(mavlink_raw_baro_t); MAVLINK_MESSAGE_CRCS[211] = 127;
        MAVLINK_MESSAGE_INFO[212] = typeof(mavlink_raw_airspeed_t); MAVLINK_MESSAGE_CRCS[212] = 70;
        MAVLINK_MESSAGE_INFO[226] = typeof(mavlink_rpm_t); MAVLINK_MESSAGE_CRCS[226] = 207;
        MAVLINK_MESSAGE_INFO[233] = typeof(mavlink_gps_rtcm_data_t); MAVLINK_MESSAGE_CRCS[233] = 35;
        MAVLINK_MESSAGE_INFO[241] = typeof(mavlink_vibration_t); MAVLINK_MESSAGE_CRCS[241] = 90;
        MAVLINK_MESSAGE_INFO[242] = typeof(mavlink_home_position_t); MAVLINK_MESSAGE_CRCS[242] = 104;
        MAVLINK_MESSAGE_INFO[253] = typeof(mavlink_statustext_t); MAVLINK_MESSAGE_CRCS[253] = 83;
        // Reverse map from struct type to id for GeneratePacket; each type appears once in the
        // table, so each maps to a single id.
        for (int i = 0; i < 256; i++)
            if (MAVLINK_MESSAGE_INFO[i] != null)
                msgids[MAVLINK_MESSAGE_INFO[i]] = (byte)i;
    }

    /// <summary>
    /// Sequential with Pack = 1, so the managed fields line up with the wire bytes without padding
    /// and Marshal.SizeOf gives the payload length: 4 + 5 × 1 = 9 bytes here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_heartbeat_t
    {
        /// <summary>
        /// Fields follow the MAVLink wire order, larger types first, not the order of the message
        /// definition.
        /// </summary>
        public uint custom_mode;
        public byte type;
        public byte autopilot;
        public byte base_mode;
        public byte system_status;
        public byte mavlink_version;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_sys_status_t
    {
        public uint onboard_control_sensors_present;
        public uint onboard_control_sensors_enabled;
        public uint onboard_control_sensors_health;
        public ushort load;
        public ushort voltage_battery;
        public short current_battery;
        public ushort drop_rate_comm;
        public ushort errors_comm;
        public ushort errors_count1;
        public ushort errors_count2;
        public ushort errors_count3;
        public ushort errors_count4;
        public sbyte battery_remaining;
        /// <summary>
        /// Product field after the standard 31 bytes; from a 31-byte payload it decodes as 0,
        /// because ByteArrayToStructure zero-fills the tail.
        /// </summary>
        public ushort voltage_battery2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_set_mode_t
    {
        public uint custom_mode;
        public byte target_system;
        public byte base_mode;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_request_read_t
    {
        public short param_index;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// A fixed 16 bytes in line, with no terminator required; StructureToByteArray pads a
        /// shorter name with zeros.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_request_list_t
    {
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_value_t
    {
        public float param_value;
        public ushort param_count;
        public ushort param_index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        public byte param_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_set_t
    {
        public float param_value;
        public byte target_system;
        public byte target_component;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        public byte param_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps_raw_int_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
        /// <summary>
        /// The fields up to satellites_visible make 30 bytes; this one and the two after it are
        /// filled only when the payload is longer, and are 0 otherwise.
        /// </summary>
        public float gps_yaw_deg;
        public byte primary_instance;
        public byte is_configured;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_raw_imu_t
    {
        public ulong time_usec;
        public short xacc;
        public short yacc;
        public short zacc;
        public short xgyro;
        public short ygyro;
        public short zgyro;
        public short xmag;
        public short ymag;
        public short zmag;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_attitude_t
    {
        /// <summary>
        /// Angles in radians, which CurrentState turns into degrees.
        /// </summary>
        public uint time_boot_ms;
        public float roll;
        public float pitch;
        public float yaw;
        public float rollspeed;
        public float pitchspeed;
        public float yawspeed;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_global_position_int_t
    {
        public uint time_boot_ms;
        /// <summary>
        /// lat and lon in degrees * 1e7; alt and relative_alt in millimetres.
        /// </summary>
        public int lat;
        public int lon;
        public int alt;
        public int relative_alt;
        public short vx;
        public short vy;
        public short vz;
        public ushort hdg;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_raw_t
    {
        public uint time_boot_ms;
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public byte port;
        public byte rssi;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_servo_output_raw_t
    {
        public uint time_usec;
        public ushort radio1_raw;
        public ushort radio2_raw;
        public ushort radio3_raw;
        public ushort radio4_raw;
        public ushort radio5_raw;
        public ushort radio6_raw;
        public ushort radio7_raw;
        public ushort radio8_raw;
        public ushort radio9_raw;
        public ushort radio10_raw;
        public ushort radio11_raw;
        public ushort radio12_raw;
        public ushort radio13_raw;
        public ushort radio14_raw;
        public byte port;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_item_t
    {
        /// <summary>
        /// Four floats, then x, y and z: x and y carry latitude and longitude as float degrees, not
        /// the * 1e7 integers of the _int messages.
        /// </summary>
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        public float x;
        public float y;
        public float z;
        public ushort seq;
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte frame;
        public byte current;
        public byte autocontinue;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_set_current_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_current_t
    {
        /// <summary>
        /// A two-byte payload; CurrentState takes this seq as the current waypoint.
        /// </summary>
        public ushort seq;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_list_t
    {
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_count_t
    {
        public ushort count;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_clear_all_t
    {
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_item_reached_t
    {
        public ushort seq;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_ack_t
    {
        public byte target_system;
        public byte target_component;
        public byte type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_nav_controller_output_t
    {
        /// <summary>
        /// The first 26 bytes, through wp_dist, are the standard layout; parachute_delta_alt and
        /// cmd_count come after them and decode as 0 from a shorter payload, a 0 that
        /// CurrentState's cmd_count &gt; 0 test passes over.
        /// </summary>
        public float nav_roll;
        public float nav_pitch;
        public float alt_error;
        public float aspd_error;
        public float xtrack_error;
        public short nav_bearing;
        public short target_bearing;
        public ushort wp_dist;
        public float parachute_delta_alt;
        public ushort cmd_count;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_override_t
    {
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vfr_hud_t
    {
        /// <summary>
        /// The first 20 bytes, through throttle, are the standard layout; the trailing attitude,
        /// relative_alt and target fields are 0 when absent.
        /// </summary>
        public float airspeed;
        public float groundspeed;
        public float alt;
        public float climb;
        public short heading;
        /// <summary>
        /// Percent in the standard message; CurrentState copies it unscaled.
        /// </summary>
        public ushort throttle;
        public float roll;
        public float pitch;
        public float yaw;
        public float relative_alt;
        public float target_alt;
        public float target_aspd;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_long_t
    {
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        public float param5;
        public float param6;
        public float param7;
        /// <summary>
        /// Seven float parameters and then the command id, giving a 33-byte payload.
        /// </summary>
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte confirmation;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_ack_t
    {
        public ushort command;
        /// <summary>
        /// A MAV_RESULT value.
        /// </summary>
        public byte result;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_list_t
    {
        public ushort start;
        public ushort end;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// Comes after the standard 6 bytes, so a request without it decodes as 0, which is
        /// SEND_ONLY.
        /// </summary>
        public byte cmd;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_entry_t
    {
        public uint time_utc;
        public uint size;
        public ushort id;
        public ushort num_logs;
        public ushort last_log_num;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_data_t
    {
        public uint ofs;
        public uint count;
        public ushort id;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// Comes after the standard 12 bytes, so a request without it decodes as SEND_ONLY.
        /// </summary>
        public byte cmd;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_data_t
    {
        public uint ofs;
        public ushort id;
        /// <summary>
        /// Number of valid bytes in data; the 90-byte array is always full length in the struct.
        /// </summary>
        public byte count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_erase_t
    {
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_end_t
    {
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps_inject_data_t
    {
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// Number of valid bytes in data; the rest of the 110 bytes is padding.
        /// </summary>
        public byte len;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 110)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps2_raw_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public uint dgps_age;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
        public byte dgps_numch;
        public float gps_yaw_deg;
        public byte is_configured;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_autopilot_version_t
    {
        public ulong capabilities;
        public ulong uid;
        public uint flight_sw_version;
        public uint middleware_sw_version;
        public uint os_sw_version;
        public uint board_version;
        public ushort vendor_id;
        public ushort product_id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] flight_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] middleware_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] os_custom_version;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_digicam_control_t
    {
        public float extra_value;
        public byte target_system;
        public byte target_component;
        public byte session;
        public byte zoom_pos;
        public sbyte zoom_step;
        public byte focus_lock;
        public byte shot;
        public byte command_id;
        public byte extra_param;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mount_status_t
    {
        /// <summary>
        /// Hundredths of a degree; CurrentState divides by 100.
        /// </summary>
        public int pointing_a;
        public int pointing_b;
        public int pointing_c;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_wind_t
    {
        public float direction;
        public float speed;
        public float speed_z;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_data16_t
    {
        /// <summary>
        /// type picks the meaning of the 16 data bytes, and a reply carries type | 0x80, so a reply
        /// to type 9 is 0x89.
        /// </summary>
        public byte type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_data32_t
    {
        /// <summary>
        /// Same scheme with 32 data bytes, giving a 33-byte payload.
        /// </summary>
        public byte type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_camera_status_t
    {
        public ulong time_usec;
        public float p1;
        public float p2;
        public float p3;
        public float p4;
        public ushort img_idx;
        public byte target_system;
        public byte cam_idx;
        public byte event_id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_camera_feedback_t
    {
        public ulong time_usec;
        public int lat;
        public int lng;
        public float alt_msl;
        public float alt_rel;
        public float roll;
        public float pitch;
        public float yaw;
        public float foc_len;
        public ushort img_idx;
        public byte target_system;
        public byte cam_idx;
        public byte flags;
        public int feedback;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rtk_info_t
    {
        /// <summary>
        /// Six header bytes and then info, whose 40 bytes hold at most 10 four-byte satellite
        /// entries.
        /// </summary>
        public byte type;
        public byte message_num;
        public byte total_message;
        public byte new_satellite_count;
        public byte SVs_total;
        public byte count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] info;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_raw_baro_t
    {
        public uint time_boot_ms;
        /// <summary>
        /// Pressures and temperature as floats; CurrentState keeps only press_abs.
        /// </summary>
        public float press_abs;
        public float press_diff;
        public float temperature;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_raw_airspeed_t
    {
        public uint time_boot_ms;
        /// <summary>
        /// CurrentState copies all three values unchanged.
        /// </summary>
        public float raw_pressure;
        public float offset;
        public float temperature;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rpm_t
    {
        /// <summary>
        /// CurrentState keeps only rpm1.
        /// </summary>
        public float rpm1;
        public float rpm2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps_rtcm_data_t
    {
        public byte flags;
        /// <summary>
        /// Number of valid bytes in the 180-byte data.
        /// </summary>
        public byte len;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 180)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vibration_t
    {
        public ulong time_usec;
        public float vibration_x;
        public float vibration_y;
        /// <summary>
        /// CurrentState keeps only vibration_z.
        /// </summary>
        public float vibration_z;
        public uint clipping_0;
        public uint clipping_1;
        public uint clipping_2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_home_position_t
    {
        /// <summary>
        /// Degrees * 1e7 and millimetres, as in GLOBAL_POSITION_INT.
        /// </summary>
        public int latitude;
        public int longitude;
        public int altitude;
        public float x;
        public float y;
        public float z;
        /// <summary>
        /// Four floats in line, 16 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q;
        public float approach_x;
        public float approach_y;
        public float approach_z;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_statustext_t
    {
        public byte severity;
        /// <summary>
        /// 50 bytes with no byte reserved for a terminator: a full text has no NUL, and shorter
        /// ones are NUL-padded, which CurrentState trims.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] text;
    }

    /// <summary>
    /// A subset of the standard command numbers, as used in COMMAND_LONG.command and in mission
    /// items.
    /// </summary>
    public enum MAV_CMD : ushort
    {
        WAYPOINT = 16,
        LOITER_UNLIM = 17,
        RETURN_TO_LAUNCH = 20,
        LAND = 21,
        TAKEOFF = 22,
        DO_SET_MODE = 176,
        DO_DIGICAM_CONTROL = 203,
        DO_MOUNT_CONTROL = 205,
        DO_MOTOR_TEST = 209,
        DO_ENGINE_CONTROL = 223,
        PREFLIGHT_REBOOT_SHUTDOWN = 246,
        COMPONENT_ARM_DISARM = 400,
        REQUEST_AUTOPILOT_CAPABILITIES = 520,
    }

    public enum MAV_FRAME : byte
    {
        GLOBAL = 0,
        LOCAL_NED = 1,
        MISSION = 2,
        GLOBAL_RELATIVE_ALT = 3,
        LOCAL_ENU = 4,
        GLOBAL_INT = 5,
        GLOBAL_RELATIVE_ALT_INT = 6,
        GLOBAL_TERRAIN_ALT = 10,
    }

    /// <summary>
    /// Result carried in MISSION_ACK.type; 0 means accepted.
    /// </summary>
    public enum MAV_MISSION_RESULT : byte
    {
        MAV_MISSION_ACCEPTED = 0,
        MAV_MISSION_ERROR = 1,
        MAV_MISSION_UNSUPPORTED_FRAME = 2,
        MAV_MISSION_UNSUPPORTED = 3,
        MAV_MISSION_NO_SPACE = 4,
        MAV_MISSION_INVALID = 5,
        MAV_MISSION_INVALID_PARAM1 = 6,
        MAV_MISSION_INVALID_PARAM2 = 7,
        MAV_MISSION_INVALID_PARAM3 = 8,
        MAV_MISSION_INVALID_PARAM4 = 9,
        MAV_MISSION_INVALID_PARAM5_X = 10,
        MAV_MISSION_INVALID_PARAM6_Y = 11,
        MAV_MISSION_INVALID_PARAM7 = 12,
        MAV_MISSION_INVALID_SEQUENCE = 13,
        MAV_MISSION_DENIED = 14,
    }

    /// <summary>
    /// Result carried in COMMAND_ACK.result.
    /// </summary>
    public enum MAV_RESULT : byte
    {
        ACCEPTED = 0,
        TEMPORARILY_REJECTED = 1,
        DENIED = 2,
        UNSUPPORTED = 3,
        FAILED = 4,
    }

    /// <summary>
    /// Bit masks on HEARTBEAT base_mode; 128 is the armed bit.
    /// </summary>
    public enum MAV_MODE_FLAG : byte
    {
        CUSTOM_MODE_ENABLED = 1,
        SAFETY_ARMED = 128,
    }

    /// <summary>
    /// A lower value is more severe, so CurrentState tests with &lt;= against a threshold.
    /// </summary>
    public enum MAV_SEVERITY : byte
    {
        EMERGENCY = 0,
        ALERT = 1,
        CRITICAL = 2,
        ERROR = 3,
        WARNING = 4,
        NOTICE = 5,
        INFO = 6,
        DEBUG = 7,
    }

    public enum MAV_MOUNT_MODE
    {
        RETRACT = 0,
        NEUTRAL = 1,
        MAVLINK_TARGETING = 2,
        RC_TARGETING = 3,
        GPS_POINT = 4,
    }

    public enum MOTOR_TEST_THROTTLE_TYPE
    {
        PERCENT = 0,
        PWM = 1,
        PILOT = 2,
    }

    /// <summary>product one-key commands, sent as data16 type 2</summary>
    public enum MAV_SHORT_CMD : ushort
    {
        LANDING_ADD_1M = 1,
        LANDING_SUB_1M = 2,
        PLANE_VERT_LEFT = 3,
        PLANE_VERT_RIGHT = 4,
        PLANE_VERT_RETURN = 5,
        PLANE_VERT_DESCEND_10 = 6,
        PLANE_VERT_DESCEND_5 = 7,
        PLANE_VERT_DESCEND_2_5 = 8,
        PLANE_VERT_DESCEND_1_5 = 9,
        VERTICAL_UP = 10,
        VERTICAL_DOWN = 11,
        VERTICAL_LEFT = 12,
        VERTICAL_RIGHT = 13,
    }

    /// <summary>product log request kinds (trailing cmd byte of LOG_REQUEST_LIST / LOG_REQUEST_DATA)</summary>
    public enum MAV_LOG_REQUEST_CMD : byte
    {
        /// <summary>
        /// 0 is also what a missing trailing cmd byte decodes to.
        /// </summary>
        SEND_ONLY = 0,
        List_Logs = 1,
        MAV_LOG_REQUEST_DATA = 2,
        MAV_REMOTE_LOG_DATA_BLOCK_STOP = 3,
    }

    /// <summary>
    /// Filled only by the static constructor and read by GetMessageId.
    /// </summary>
    static readonly Dictionary<Type, byte> msgids = new Dictionary<Type, byte>();

    /// <summary>X.25 CRC as MAVLink uses it</summary>
    public static ushort crc_accumulate(byte b, ushort crc)
    {
        // One CRC-16 step over a byte: fold the byte into the low half of crc, mix it with itself,
        // then combine it with the high half shifted down.
        byte ch = (byte)(b ^ (byte)(crc & 0xff));
        ch = (byte)(ch ^ (ch << 4));
        return (ushort)((crc >> 8) ^ (ch << 8) ^ (ch << 3) ^ (ch >> 4));
    }

    /// <summary>checksum of a v1 frame: header and payload after the STX, then the message's CRC extra</summary>
    public static ushort crc_frame(byte[] frame)
    {
        // Starts at 0xFFFF and covers bytes 1 to 5 + len (length, seq, system, component, id and
        // payload) but not STX; e.g. len 9 runs i from 1 to 14.
        ushort crc = 0xffff;
        int len = frame[1];
        for (int i = 1; i < 6 + len; i++)
            crc = crc_accumulate(frame[i], crc);
        // The id's CRC extra is accumulated last; for an id with no entry it is 0.
        return crc_accumulate(MAVLINK_MESSAGE_CRCS[frame[5]], crc);
    }

    /// <summary>true when the frame is complete, of a known message and its checksum matches</summary>
    public static bool CheckFrame(byte[] frame)
    {
        // A frame that is null, shorter than a header plus checksum, or not starting with STX is
        // rejected before frame[5] is read.
        if (frame == null || frame.Length < MAVLINK_NUM_NON_PAYLOAD_BYTES || frame[0] != MAVLINK_STX)
            return false;
        int len = frame[1];
        // The len byte must fit within the array and the id must have a struct; only then is the
        // checksum computed.
        if (frame.Length < len + MAVLINK_NUM_NON_PAYLOAD_BYTES || MAVLINK_MESSAGE_INFO[frame[5]] == null)
            return false;
        ushort crc = crc_frame(frame);
        // The checksum is stored low byte first right after the payload, at 6 + len and 7 + len.
        return frame[6 + len] == (byte)(crc & 0xff) && frame[7 + len] == (byte)(crc >> 8);
    }

    public static byte GetMessageId(Type t)
    {
        byte id;
        // Any struct not registered in the static constructor throws here, so GeneratePacket fails
        // before it builds a frame.
        if (!msgids.TryGetValue(t, out id))
            throw new ArgumentException("not a message of this dialect: " + t.Name);
        return id;
    }

    /// <summary>builds a v1 frame: STX, len, seq, sysid, compid, msgid, payload, crc</summary>
    public static byte[] GeneratePacket(object msg, byte seq, byte sysid, byte compid)
    {
        // The payload length is the full struct size, product fields included, e.g. 33 bytes for
        // SYS_STATUS.
        byte[] payload = MavlinkUtil.StructureToByteArray(msg);
        byte[] frame = new byte[payload.Length + MAVLINK_NUM_NON_PAYLOAD_BYTES];
        frame[0] = MAVLINK_STX;
        frame[1] = (byte)payload.Length;
        // seq, sysid and compid are taken from the caller unchanged.
        frame[2] = seq;
        frame[3] = sysid;
        frame[4] = compid;
        frame[5] = GetMessageId(msg.GetType());
        Array.Copy(payload, 0, frame, 6, payload.Length);
        // The checksum covers the header just written, so it is computed last.
        ushort crc = crc_frame(frame);
        frame[6 + payload.Length] = (byte)(crc & 0xff);
        frame[7 + payload.Length] = (byte)(crc >> 8);
        return frame;
    }
}

/// <summary>GNSS sentence kinds carried in RTK_INFO.type</summary>
public enum gnss_type : byte
{
    GPGSV = 1,
    GLGSV = 2,
    GBGSV = 3,
}

public static class MavlinkUtil
{
    /// <summary>payload (from startoffset, 6 = after the v1 header) to message struct; a short payload is zero-filled</summary>
    public static T ByteArrayToStructure<T>(this byte[] data, int startoffset = 6) where T : struct
    {
        // Boxed so that the ref overload can swap in the decoded value, then unboxed.
        object obj = new T();
        ByteArrayToStructure(data, ref obj, startoffset);
        return (T)obj;
    }

    public static void ByteArrayToStructure(byte[] data, ref object obj, int startoffset)
    {
        // len is the smaller of the struct size and the bytes left after startoffset.
        int size = Marshal.SizeOf(obj);
        int len = Math.Min(size, data.Length - startoffset);
        // For a whole frame the len byte also caps the copy, so checksum bytes never land in
        // trailing fields: a 31-byte SYS_STATUS payload makes a 39-byte frame with struct size 33,
        // min(33, 33) = 33, then min(33, 31) = 31, leaving voltage_battery2 at 0.
        if (startoffset == 6 && data.Length > 6 && data[0] == MAVLink.MAVLINK_STX)
            len = Math.Min(len, data[1]);
        // A zeroed buffer of full size, so anything not copied decodes as 0.
        byte[] buf = new byte[size];
        // len can be 0 or negative when startoffset is at or past the end; then nothing is copied
        // and the struct is all zeros.
        if (len > 0)
            Array.Copy(data, startoffset, buf, 0, len);
        // Unmanaged copy for PtrToStructure, freed in finally even when marshalling throws.
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.Copy(buf, 0, ptr, size);
            // Makes a new boxed struct of obj's runtime type, replacing what obj held.
            obj = Marshal.PtrToStructure(ptr, obj.GetType());
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    /// <summary>message struct to payload bytes; missing or short fixed arrays are zero-padded</summary>
    public static byte[] StructureToByteArray(object obj)
    {
        // Fixed arrays are brought to exactly SizeConst elements before marshalling: a 5-byte
        // param_id becomes those 5 bytes and 11 zeros, a 20-byte one keeps its first 16, and a
        // null one becomes all zeros.
        foreach (FieldInfo fi in obj.GetType().GetFields())
        {
            var ma = (MarshalAsAttribute)Attribute.GetCustomAttribute(fi, typeof(MarshalAsAttribute));
            // Fields without MarshalAs are plain values and need no adjustment.
            if (ma == null)
                continue;
            Array arr = (Array)fi.GetValue(obj);
            if (arr == null || arr.Length != ma.SizeConst)
            {
                // A new array of the field's element type, e.g. float for the home_position q.
                Array fixedarr = Array.CreateInstance(fi.FieldType.GetElementType(), ma.SizeConst);
                if (arr != null)
                    Array.Copy(arr, fixedarr, Math.Min(arr.Length, ma.SizeConst));
                fi.SetValue(obj, fixedarr);
            }
        }
        // With every array at its declared length, this size matches the payload length.
        int size = Marshal.SizeOf(obj);
        byte[] bytes = new byte[size];
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            // fDeleteOld is false because the buffer is freshly allocated and holds nothing to
            // release.
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return bytes;
    }
}
