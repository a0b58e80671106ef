/*
 * Decodes vehicle frames into the values the station shows. ProcessPacket picks a case by the
 * message id at packet[5], turns the payload into its struct and writes the matching properties,
 * scaling distances and speeds by the static multipliers as they stand at that moment. Some cases
 * depend on values left by other frames: GLOBAL_POSITION_INT uses armed from HEARTBEAT and
 * groundspeed from VFR_HUD, so its flight distance, time in air and is_flying follow whatever
 * those frames last set. The isNew* flags are only ever set to true here, and ResetInternals
 * clears the live values before a new stretch of frames.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GMap.NET;
using UAV.Utilities;

namespace UAV
{
    /// <summary>
    /// The vehicle's state as the station shows it, filled from the frames the link reads (live or
    /// from a played-back log). Distances are in the display unit (multiplierdist), speeds in
    /// multiplierspeed units.
    /// </summary>
    public class CurrentState
    {
        /// <summary>
        /// Static, so every instance shares them; they are applied when a frame is decoded, so a
        /// change affects only later values, e.g. relative_alt 12000 with multiplierdist 2 gives
        /// alt 24.
        /// </summary>
        public static float multiplierdist = 1;
        public static float multiplierspeed = 1;
        /// <summary>
        /// Labels only; nothing here keeps them in step with the multipliers.
        /// </summary>
        public static string DistanceUnit = "m";
        public static string SpeedUnit = "m/s";

        /// <summary>flight modes by custom_mode, names "中文|English"</summary>
        internal static readonly Dictionary<int, string> modeNames = new Dictionary<int, string>
        {
            { 0, "手动|Manual" }, { 1, "盘旋|Circle" }, { 2, "增稳|Stabilize" }, { 3, "训练|Training" },
            { 4, "特技|Acro" }, { 5, "辅助A|FBWA" }, { 6, "辅助B|FBWB" }, { 7, "巡航|Cruise" },
            { 8, "自动调参|Autotune" }, { 10, "自动|Auto" }, { 11, "返航|RTL" }, { 12, "留待|Loiter" },
            { 13, "起飞|Takeoff" }, { 15, "引导|Guided" }, { 16, "初始化|Initialising" },
            { 17, "垂直增稳|QStabilize" }, { 18, "垂直悬停|QHover" }, { 19, "垂直留待|QLoiter" },
            { 20, "定点降落|QLand" }, { 21, "垂直返航|QRTL" },
        };

        /// <summary>
        /// Reads the authorisation bit out of a sensors-enabled mask, e.g. 0x40000001 gives
        /// auth_status true and 0x00000001 gives false.
        /// </summary>
        public class Mavlink_System_Status
        {
            /// <summary>onboard_control_sensors_enabled bit the product uses for "authorised"</summary>
            public const uint AUTH_BIT = 0x40000000;

            public Mavlink_System_Status(uint onboard_control_sensors_enabled)
            {
                auth_status = (onboard_control_sensors_enabled & AUTH_BIT) != 0;
            }

            public bool auth_status { get; private set; }
        }

        /// <summary>
        /// is_flying is written by GLOBAL_POSITION_INT and Error by HEARTBEAT.
        /// </summary>
        public class SystemState
        {
            public bool is_flying { get; set; }
            public bool Error { get; set; }
        }

        /// <summary>
        /// Error is written by SYS_STATUS.
        /// </summary>
        public class SensorsState
        {
            public bool Error { get; set; }
        }

        /// <summary>
        /// The setters are private and ResetInternals clears the flags in place, so a reference
        /// taken to these objects stays current.
        /// </summary>
        public SystemState SystemStatus { get; private set; } = new SystemState();
        public SensorsState SensorsHealth { get; private set; } = new SensorsState();

        // position and attitude
        public double lat { get; set; }
        public double lng { get; set; }
        /// <summary>
        /// Height above home from relative_alt in the display distance unit; altasl is the same
        /// conversion from the absolute alt.
        /// </summary>
        public float alt { get; set; }
        public float altasl { get; set; }
        public float alt_error { get; set; }
        public float roll { get; set; }
        public float pitch { get; set; }
        /// <summary>
        /// Degrees; roll and pitch keep their sign, and yaw is kept in 0 to 360.
        /// </summary>
        public float yaw { get; set; }
        public float airspeed { get; set; }
        public float targetairspeed { get; set; }
        public float groundspeed { get; set; }
        public float climbrate { get; set; }
        /// <summary>
        /// Raw climb times 100 with the sign turned, not scaled by multiplierspeed: a climb of -1.5
        /// gives 150, and climbing gives a negative value.
        /// </summary>
        public float descend_rate { get; set; }
        public float targetalt { get; set; }
        public float wind_dir { get; set; }
        public float wind_vel { get; set; }
        public float press_abs { get; set; }
        public float arsp_press { get; set; }
        public float arsp_offset { get; set; }
        public float arsp_temp { get; set; }
        public float vibez { get; set; }
        public float rpm1 { get; set; }

        // navigation
        public float wp_dist { get; set; }
        public float nav_bearing { get; set; }
        public float target_bearing { get; set; }
        public float nav_roll { get; set; }
        public float nav_pitch { get; set; }
        /// <summary>
        /// MISSION_CURRENT writes the same seq into nextWP and currentWPIndex.
        /// </summary>
        public int nextWP { get; set; }
        public int currentWPIndex { get; set; }
        /// <summary>
        /// Only a nonzero cmd_count updates it, so a frame carrying 0 keeps the last count.
        /// </summary>
        public int total_wps { get; set; }
        public int navWPCurrentStatus { get; set; }
        public float MissionDistanceLeft { get; set; }

        // power and engine
        public float battery_voltage { get; set; }
        public float battery_voltage2 { get; set; }
        /// <summary>
        /// Copied from the signed byte, so the -1 that MAVLink uses for an unknown charge passes
        /// through as -1.
        /// </summary>
        public float battery_remaining { get; set; }
        public float backup_batt_volt { get; set; }
        public float backup_batt_temp { get; set; }
        /// <summary>
        /// throttle and mthrottle both take the VFR_HUD throttle unchanged.
        /// </summary>
        public float throttle { get; set; }
        public float mthrottle { get; set; }

        // gps
        public float gpsstatus { get; set; }
        public float gpsstatus1 { get; set; }
        public float gpsstatus2 { get; set; }
        public float gpssatcount { get; set; }
        public float gpssatcount1 { get; set; }
        public float gpssatcount2 { get; set; }
        public int gps_primary_instance { get; set; }

        // mode and status
        public bool armed { get; set; }
        /// <summary>
        /// custom_mode from HEARTBEAT; mode holds its name from GetModeName.
        /// </summary>
        public int modeNum { get; set; }
        public string mode { get; set; } = "";
        /// <summary>
        /// linkupdated starts at MinValue, so linkqualitygcs reads 0 until the first set.
        /// </summary>
        float linkquality;
        DateTime linkupdated = DateTime.MinValue;
        /// <summary>percent of the vehicle's frames received; 0 when nothing came for 3 s</summary>
        public float linkqualitygcs
        {
            // A value set at time t reads back unchanged until t + 3 s and as 0 after that, e.g. 0
            // at t + 4 s; each new set restarts the window.
            get { return linkupdated.AddSeconds(3) < DateTime.Now ? 0 : linkquality; }
            set { linkquality = value; linkupdated = DateTime.Now; }
        }
        /// <summary>
        /// Seconds while is_flying, summed from the gaps between position frames.
        /// </summary>
        public float timeInAir { get; set; }
        /// <summary>
        /// flight_distance / 1000, recomputed with each added step.
        /// </summary>
        public float CurrentFlightVoyage { get; set; }
        /// <summary>
        /// Sum of the PointLatLngAlt.GetDistance steps between consecutive positions while armed.
        /// </summary>
        public float flight_distance { get; set; }
        public string firmware_version { get; set; }
        public string firmware_info { get { return firmware_version; } }
        public byte mqttConnectState { get; set; }

        private int firmwareConnYY;
        /// <summary>
        /// Stored as an int and cast both ways, so any value, named in the enum or not,
        /// round-trips.
        /// </summary>
        public CStaticApp.Firmwares FirmwareConnYY
        {
            get { return (CStaticApp.Firmwares)firmwareConnYY; }
            set { firmwareConnYY = (int)value; }
        }

        // camera and pod
        public int img_idx { get; set; }
        public float photo_distance { get; set; }
        /// <summary>
        /// Set from CAMERA_FEEDBACK together with isNewPhotoPosition.
        /// </summary>
        public PointLatLng photo_position { get; set; }
        public bool isNewPhotoPosition { get; set; }
        public float campointa_pitch { get; set; }
        public float campointb_roll { get; set; }
        public float campointc_yaw { get; set; }
        public float pod_dir { get; set; }
        public bool pod_enable { get; set; }
        public PointLatLng track_position { get; set; }
        public bool isNewTrackPosition { get; set; }
        public bool shouldRemoveTrackPosition { get; set; }

        // home, base, loiter point
        public PointLatLngAlt HomeLocation { get; set; } = new PointLatLngAlt();
        public PointLatLngAlt MovingBase { get; set; } = new PointLatLngAlt();
        public float HomeAlt { get; set; }
        /// <summary>
        /// Set by the first HOME_POSITION; ResetInternals does not clear it.
        /// </summary>
        public bool home_set_mavlink { get; set; }
        /// <summary>loiter point, Lat/Lng in degrees * 1e7</summary>
        public PointLatLng? loiter_point { get; set; }
        public float loiter_point_radius { get; set; }
        public int loiter_point_direction { get; set; }
        public int loiter_point_alt { get; set; }
        public int loiter_point_relative_alt { get; set; }
        public int loiter_point_alt_trans_way { get; set; }
        public bool isloiter { get; set; }
        public bool isNewloiterPoint { get; set; }
        public bool isNewloiterPointLatLng { get; set; }
        public bool isNewloiterPointOther { get; set; }

        // safety settings reported by the vehicle (data16 type 9)
        public int safeFlag { get; set; }
        /// <summary>
        /// Set true by each data16 type 9 report, together with safeFlag and the three values
        /// below.
        /// </summary>
        public bool isNewSafeFlag { get; set; }
        /// <summary>
        /// Int from data bytes 2 to 5 of the type 9 report.
        /// </summary>
        public int missionresunecount { get; set; }
        /// <summary>
        /// Float from data bytes 6 to 9 of the type 9 report.
        /// </summary>
        public float fenceb_radius { get; set; }
        /// <summary>
        /// Int from data bytes 10 to 13 of the type 9 report.
        /// </summary>
        public int rtl_alt_cm { get; set; }

        // mission state flags
        public bool isNewWP { get; set; }
        public bool vertical_landing { get; set; }
        public bool lineCircling { get; set; }
        public bool parachuteEnable { get; set; }
        public bool hold_position_flag { get; set; }
        public bool resume_mission_flag { get; set; }
        public bool replace_flag { get; set; }
        public bool resume_cmd_active { get; set; }
        public bool pos_download_prompt { get; set; }
        public bool IsNewPosDownloadPrompt { get; set; }
        public bool isNewEstimateOverdist { get; set; }
        public bool send_init_waypoint { get; set; }
        public bool checklistdone { get; set; }
        /// <summary>
        /// data[0] of a data16 type 14 report; checklistdone is data[1] != 0 of the same report.
        /// </summary>
        public int takeoffmode { get; set; }

        // messages
        public string warningMessage { get; set; }
        /// <summary>
        /// Latest STATUSTEXT of WARNING severity or worse; warningMessage keeps only CRITICAL or
        /// worse.
        /// </summary>
        public string messageHightShort { get; set; }
        public bool isNewMessageHigh { get; set; }

        // rc input, rc override, servo output
        public float ch1in { get; set; }
        /// <summary>
        /// ch2in and its neighbours take the RC_CHANNELS_RAW chanN_raw values unchanged.
        /// </summary>
        public float ch2in { get; set; }
        public float ch3in { get; set; }
        public float ch4in { get; set; }
        public float ch5in { get; set; }
        public float ch6in { get; set; }
        public float ch7in { get; set; }
        public float ch8in { get; set; }
        public int rcoverridech1 { get; set; }
        public int rcoverridech2 { get; set; }
        public int rcoverridech3 { get; set; }
        public int rcoverridech4 { get; set; }
        public int rcoverridech5 { get; set; }
        public int rcoverridech6 { get; set; }
        public int rcoverridech7 { get; set; }
        public int rcoverridech8 { get; set; }
        /// <summary>
        /// radio1_raw to radio14_raw take SERVO_OUTPUT_RAW unchanged.
        /// </summary>
        public float radio1_raw { get; set; }
        public float radio2_raw { get; set; }
        public float radio3_raw { get; set; }
        public float radio4_raw { get; set; }
        public float radio5_raw { get; set; }
        public float radio6_raw { get; set; }
        public float radio7_raw { get; set; }
        public float radio8_raw { get; set; }
        public float radio9_raw { get; set; }
        public float radio10_raw { get; set; }
        public float radio11_raw { get; set; }
        public float radio12_raw { get; set; }
        public float radio13_raw { get; set; }
        public float radio14_raw { get; set; }

        /// <summary>
        /// Time of the last position frame; MinValue means none yet, so the first frame after
        /// construction or ResetInternals adds no distance or time.
        /// </summary>
        DateTime lastpostime = DateTime.MinValue;

        /// <summary>clears what the vehicle reported, e.g. before a log is played from a new position</summary>
        public void ResetInternals()
        {
            // Only these live values return to zero; home, loiter, safety, targets, RC, servo and
            // the isNew* flags keep their values.
            lat = lng = 0;
            alt = altasl = alt_error = roll = pitch = yaw = 0;
            airspeed = groundspeed = climbrate = descend_rate = throttle = mthrottle = 0;
            battery_voltage = battery_voltage2 = battery_remaining = 0;
            gpsstatus = gpsstatus1 = gpsstatus2 = gpssatcount = gpssatcount1 = gpssatcount2 = 0;
            wp_dist = nav_bearing = target_bearing = wind_dir = wind_vel = 0;
            armed = false;
            modeNum = 0;
            mode = "";
            nextWP = currentWPIndex = 0;
            timeInAir = CurrentFlightVoyage = flight_distance = 0;
            // Cleared in place, so the SystemStatus and SensorsHealth objects stay the same.
            SystemStatus.is_flying = SystemStatus.Error = SensorsHealth.Error = false;
            lastpostime = DateTime.MinValue;
        }

        internal static string GetModeName(int num)
        {
            string name;
            // Unknown numbers come back in the same two-part form, e.g. 9 gives "9|9".
            return modeNames.TryGetValue(num, out name) ? name : num + "|" + num;
        }

        /// <summary>updates the state from one vehicle frame read at time now</summary>
        internal void ProcessPacket(byte[] packet, DateTime now)
        {
            // Ids without a case here are ignored; each case decodes its struct from payload
            // offset 6.
            switch ((MAVLink.MAVLINK_MSG_ID)packet[5])
            {
                case MAVLink.MAVLINK_MSG_ID.HEARTBEAT:
                    {
                        var hb = packet.ByteArrayToStructure<MAVLink.mavlink_heartbeat_t>();
                        // E.g. base_mode 0x81 has bit 128 set, so the vehicle counts as armed.
                        armed = (hb.base_mode & (byte)MAVLink.MAV_MODE_FLAG.SAFETY_ARMED) != 0;
                        modeNum = (int)hb.custom_mode;
                        mode = GetModeName(modeNum);
                        // MAV_STATE values of 5 and above count as an error.
                        SystemStatus.Error = hb.system_status >= 5;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.SYS_STATUS:
                    {
                        var ss = packet.ByteArrayToStructure<MAVLink.mavlink_sys_status_t>();
                        // Millivolts to volts, e.g. 12600 gives 12.6.
                        battery_voltage = ss.voltage_battery / 1000f;
                        battery_voltage2 = ss.voltage_battery2 / 1000f;
                        battery_remaining = ss.battery_remaining;
                        // A sensor counts as failing only when it is present, enabled and
                        // unhealthy, and AUTH_BIT is ignored: present = enabled = 0x40000003 with
                        // health 0x1 leaves 0x40000002, which is 0x2 once AUTH_BIT is removed, so
                        // Error is true.
                        SensorsHealth.Error = (ss.onboard_control_sensors_present & ss.onboard_control_sensors_enabled & ~ss.onboard_control_sensors_health & ~Mavlink_System_Status.AUTH_BIT) != 0;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.GPS_RAW_INT:
                    {
                        var gps = packet.ByteArrayToStructure<MAVLink.mavlink_gps_raw_int_t>();
                        gpsstatus = gpsstatus1 = gps.fix_type;
                        gpssatcount = gpssatcount1 = gps.satellites_visible;
                        gps_primary_instance = gps.primary_instance;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.GPS2_RAW:
                    {
                        var gps = packet.ByteArrayToStructure<MAVLink.mavlink_gps2_raw_t>();
                        gpsstatus2 = gps.fix_type;
                        gpssatcount2 = gps.satellites_visible;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.ATTITUDE:
                    {
                        var att = packet.ByteArrayToStructure<MAVLink.mavlink_attitude_t>();
                        // Radians to degrees; a yaw of -π/2 gives -90, and adding 360 makes it
                        // 270.
                        roll = (float)(att.roll * 180 / Math.PI);
                        pitch = (float)(att.pitch * 180 / Math.PI);
                        yaw = (float)((att.yaw * 180 / Math.PI + 360) % 360);
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.GLOBAL_POSITION_INT:
                    {
                        var pos = packet.ByteArrayToStructure<MAVLink.mavlink_global_position_int_t>();
                        // Degrees * 1e7 to degrees, e.g. 225000000 gives 22.5.
                        double newlat = pos.lat / 1e7, newlng = pos.lon / 1e7;
                        // Uses the previous lat and lng, so it must run before they are
                        // overwritten below; a first fix, a disarmed vehicle or a previous
                        // position of 0,0 adds nothing.
                        if (lastpostime != DateTime.MinValue && armed && (lat != 0 || lng != 0))
                        {
                            double d = PointLatLngAlt.GetDistance(new PointLatLngAlt(lat, lng), new PointLatLngAlt(newlat, newlng));
                            flight_distance += (float)d;
                            CurrentFlightVoyage = flight_distance / 1000f;
                            // is_flying here is still the value from the previous position frame
                            // because it is updated only below; the now > lastpostime test keeps a
                            // log time that steps back from subtracting.
                            if (SystemStatus.is_flying && now > lastpostime)
                                timeInAir += (float)(now - lastpostime).TotalSeconds;
                        }
                        lastpostime = now;
                        lat = newlat;
                        lng = newlng;
                        // Millimetres to metres, then to the display unit: 12000 gives 12 ×
                        // multiplierdist.
                        alt = pos.relative_alt / 1000f * multiplierdist;
                        altasl = pos.alt / 1000f * multiplierdist;
                        // groundspeed is already in multiplierspeed units, so the 3 is in those
                        // units; 5000 is 5 m of relative_alt in millimetres.
                        SystemStatus.is_flying = armed && (groundspeed > 3 || pos.relative_alt > 5000);
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.RC_CHANNELS_RAW:
                    {
                        var rc = packet.ByteArrayToStructure<MAVLink.mavlink_rc_channels_raw_t>();
                        ch1in = rc.chan1_raw; ch2in = rc.chan2_raw; ch3in = rc.chan3_raw; ch4in = rc.chan4_raw;
                        ch5in = rc.chan5_raw; ch6in = rc.chan6_raw; ch7in = rc.chan7_raw; ch8in = rc.chan8_raw;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.SERVO_OUTPUT_RAW:
                    {
                        var so = packet.ByteArrayToStructure<MAVLink.mavlink_servo_output_raw_t>();
                        radio1_raw = so.radio1_raw; radio2_raw = so.radio2_raw; radio3_raw = so.radio3_raw;
                        radio4_raw = so.radio4_raw; radio5_raw = so.radio5_raw; radio6_raw = so.radio6_raw;
                        radio7_raw = so.radio7_raw; radio8_raw = so.radio8_raw; radio9_raw = so.radio9_raw;
                        radio10_raw = so.radio10_raw; radio11_raw = so.radio11_raw; radio12_raw = so.radio12_raw;
                        radio13_raw = so.radio13_raw; radio14_raw = so.radio14_raw;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT:
                    {
                        var nav = packet.ByteArrayToStructure<MAVLink.mavlink_nav_controller_output_t>();
                        nav_roll = nav.nav_roll;
                        nav_pitch = nav.nav_pitch;
                        nav_bearing = nav.nav_bearing;
                        target_bearing = nav.target_bearing;
                        // wp_dist and alt_error are scaled to the display unit, while the bearings
                        // and nav angles stay as sent.
                        wp_dist = nav.wp_dist * multiplierdist;
                        alt_error = nav.alt_error * multiplierdist;
                        if (nav.cmd_count > 0)
                            total_wps = nav.cmd_count;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.VFR_HUD:
                    {
                        var hud = packet.ByteArrayToStructure<MAVLink.mavlink_vfr_hud_t>();
                        airspeed = hud.airspeed * multiplierspeed;
                        groundspeed = hud.groundspeed * multiplierspeed;
                        throttle = hud.throttle;
                        mthrottle = hud.throttle;
                        climbrate = hud.climb * multiplierspeed;
                        descend_rate = -hud.climb * 100;
                        targetalt = hud.target_alt * multiplierdist;
                        targetairspeed = hud.target_aspd * multiplierspeed;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.MISSION_CURRENT:
                    {
                        var cur = packet.ByteArrayToStructure<MAVLink.mavlink_mission_current_t>();
                        // isNewWP is raised only on a change, so a first seq of 0 after
                        // construction raises nothing.
                        if (cur.seq != currentWPIndex)
                            isNewWP = true;
                        currentWPIndex = cur.seq;
                        nextWP = cur.seq;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.WIND:
                    {
                        var wind = packet.ByteArrayToStructure<MAVLink.mavlink_wind_t>();
                        // Puts a negative direction into 0 to 360, e.g. -30 gives 330.
                        wind_dir = (wind.direction + 360) % 360;
                        wind_vel = wind.speed * multiplierspeed;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.RPM:
                    rpm1 = packet.ByteArrayToStructure<MAVLink.mavlink_rpm_t>().rpm1;
                    break;
                case MAVLink.MAVLINK_MSG_ID.VIBRATION:
                    vibez = packet.ByteArrayToStructure<MAVLink.mavlink_vibration_t>().vibration_z;
                    break;
                case MAVLink.MAVLINK_MSG_ID.RAW_BARO:
                    press_abs = packet.ByteArrayToStructure<MAVLink.mavlink_raw_baro_t>().press_abs;
                    break;
                case MAVLink.MAVLINK_MSG_ID.RAW_AIRSPEED:
                    {
                        var arsp = packet.ByteArrayToStructure<MAVLink.mavlink_raw_airspeed_t>();
                        arsp_press = arsp.raw_pressure;
                        arsp_offset = arsp.offset;
                        arsp_temp = arsp.temperature;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.HOME_POSITION:
                    {
                        var home = packet.ByteArrayToStructure<MAVLink.mavlink_home_position_t>();
                        // Degrees * 1e7 and millimetres to degrees and metres.
                        HomeLocation = new PointLatLngAlt(home.latitude / 1e7, home.longitude / 1e7, home.altitude / 1000.0);
                        HomeAlt = home.altitude / 1000f * multiplierdist;
                        home_set_mavlink = true;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.MOUNT_STATUS:
                    {
                        var mount = packet.ByteArrayToStructure<MAVLink.mavlink_mount_status_t>();
                        // Hundredths of a degree to degrees, e.g. 4500 gives 45.
                        campointa_pitch = mount.pointing_a / 100f;
                        campointb_roll = mount.pointing_b / 100f;
                        campointc_yaw = mount.pointing_c / 100f;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.CAMERA_FEEDBACK:
                    {
                        var cam = packet.ByteArrayToStructure<MAVLink.mavlink_camera_feedback_t>();
                        photo_position = new PointLatLng(cam.lat / 1e7, cam.lng / 1e7);
                        img_idx = cam.img_idx;
                        isNewPhotoPosition = true;
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.STATUSTEXT:
                    {
                        var st = packet.ByteArrayToStructure<MAVLink.mavlink_statustext_t>();
                        // The NUL padding of the 50-byte field is cut off the end.
                        string text = Encoding.UTF8.GetString(st.text).TrimEnd('\0');
                        // Lower severity numbers are more severe: ERROR (3) sets only the high
                        // message, while CRITICAL (2) sets both.
                        if (st.severity <= (byte)MAVLink.MAV_SEVERITY.CRITICAL)
                            warningMessage = text;
                        if (st.severity <= (byte)MAVLink.MAV_SEVERITY.WARNING)
                        {
                            messageHightShort = text;
                            isNewMessageHigh = true;
                        }
                        break;
                    }
                case MAVLink.MAVLINK_MSG_ID.DATA16:
                    {
                        var d16 = packet.ByteArrayToStructure<MAVLink.mavlink_data16_t>();
                        // Type 9 layout: data[0] is the flag, data[1] is not read, then an int, a
                        // float and an int from bytes 2, 6 and 10; types other than 9 and 14 are
                        // ignored.
                        if (d16.type == 9)
                        {
                            safeFlag = d16.data[0];
                            missionresunecount = BitConverter.ToInt32(d16.data, 2);
                            fenceb_radius = BitConverter.ToSingle(d16.data, 6);
                            rtl_alt_cm = BitConverter.ToInt32(d16.data, 10);
                            isNewSafeFlag = true;
                        }
                        else if (d16.type == 14)
                        {
                            takeoffmode = d16.data[0];
                            checklistdone = d16.data[1] != 0;
                        }
                        break;
                    }
            }
        }
    }
}
