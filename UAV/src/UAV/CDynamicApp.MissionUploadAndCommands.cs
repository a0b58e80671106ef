/*
 * Uploads a flight plan to the vehicle and sends related settings and one-off commands over the
 * shared MAVLink connection in CStaticApp.comPort. BUT_write shows a progress dialog that runs
 * saveWPs. saveWPs writes four fixed mission items (home, takeoff, takeoff direction, landing),
 * then the route points from LineList from sequence 4 onward, then the camera, safety, parachute,
 * approach-speed and loiter-distance settings. Most senders share one guard: a closed port counts
 * as success, and a ground link quality of 0 shows a signal-lost box and fails. Settings travel as
 * 16-byte data16 packets whose type value selects their meaning, and commands travel as
 * COMMAND_LONG. Failures inside saveWPs come back through e.Message with an "error" prefix, which
 * BUT_write uses to offer a retry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using static MAVLink;
using UAV.Controls;
using UAV.Utilities;
using UAV.Comms;

namespace UAV
{
    public partial class CDynamicApp
    {
        /// <summary>
        /// Sends a type 3 data16 packet of sixteen zero bytes. A closed port returns true without
        /// sending, so it reads as success to callers. A link quality of 0 shows a signal-lost box
        /// and returns false. Otherwise the method returns send_data16's result.
        /// </summary>
        public bool send_del_all_waypoint()
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            packet.type = 3;
            packet.data = new byte[16];

            return CStaticApp.comPort.send_data16(packet);
        }

        /// <summary>
        /// Runs the whole upload in a ProgressReporterDialogue and returns whether the app is still
        /// connected afterwards. A cancel ends at once. A Message that is null or lacks the "error"
        /// prefix counts as done. An "error" Message asks whether to retry, and answering Yes
        /// repeats the entire upload from the home point.
        /// </summary>
        public bool BUT_write()
        {
            ProgressReporterDialogue frmProgressReporter;
            DialogResult result;
            do
            {
                // A fresh dialog is built on each pass, so saveWPs is attached to a new dialog
                // rather than added again to the previous one.
                frmProgressReporter = new ProgressReporterDialogue() { StartPosition = FormStartPosition.CenterScreen };
                frmProgressReporter.Text = Properties.Resources.TextStartUpload;

                frmProgressReporter.DoWork += saveWPs;
                frmProgressReporter.UpdateProgressAndStatus(-1, Properties.Resources.TextStartUpload);
                ThemeManager.ApplyThemeTo(frmProgressReporter);

                frmProgressReporter.RunBackgroundOperationAsync();

                if (frmProgressReporter.doWorkArgs.CancelRequested)
                {
                    CustomMessageBox.Show(Properties.Resources.TextUploadCancel, CStaticApp.ProductName);
                    // On cancel, ConnectCOM is called only while connected, and the connection
                    // state read after that call is what the method returns.
                    if (CStaticApp.IsConnected)
                        this.ConnectCOM(null, null);
                    return CStaticApp.IsConnected;
                }
                if (frmProgressReporter.doWorkArgs.Message == null || !((string)frmProgressReporter.doWorkArgs.Message).StartsWith("error"))
                    return CStaticApp.IsConnected;

                // The failure text is attached to DebugException before the Yes/No prompt is
                // shown.
                CustomMessageBox.DebugException = new Exception((string)frmProgressReporter.doWorkArgs.Message);
                result = CustomMessageBox.Show(Properties.Resources.TextAskUploadFail, Properties.Resources.TextError, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
            }
            while (result == DialogResult.Yes);

            // Reached only when the user declines a retry, with the same ConnectCOM handling as
            // the cancel branch.
            if (CStaticApp.IsConnected)
                this.ConnectCOM(null, null);
            return CStaticApp.IsConnected;
        }

        /// <summary>
        /// Worker body for the upload dialog. sender must be the ProgressReporterDialogue, because
        /// it is cast for progress updates. Each failure sets e.Message to "error:..." and throws,
        /// and the catch turns any other exception into a generic error. A closed port returns
        /// before anything is sent and leaves Message unset, which BUT_write treats as success.
        /// </summary>
        public void saveWPs(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                MAVLinkInterface port = CStaticApp.comPort;
                if (!port.BaseStream.IsOpen)
                    return;
                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                {
                    throw new Exception(Properties.Resources.TextProphetSignalLost);
                }

                // Once set here, giveComport is cleared both in the catch and after the try, so an
                // exception does not leave it set.
                CStaticApp.comPort.giveComport = true;

                log.Info("wps values " + CStaticApp.comPort.MAV.wps.Values.Count);

                MAV_MISSION_RESULT ans;

                // Home 0
                Locationwp home = new Locationwp();
                // Home takes its coordinates from landLine, the same source as the landing item.
                // Its altitude is divided by multiplierdist, while the takeoff, start and landing
                // altitudes below are sent unscaled.
                home.id = (byte)MAV_CMD.WAYPOINT;
                home.lat = double.Parse(landLine.lat);
                home.lng = double.Parse(landLine.lng);
                home.alt = (landLine.hight) / CurrentState.multiplierdist;
                home.p1 = 0;
                home.p2 = 0;
                // p3 packs the line flags into bits: autoNext at bit 0, altitude from bit 1,
                // hightType at bit 3, action from bit 4, lineType at bit 7, task from bit 8 and
                // altcontrol from bit 10. For example, altcontrol 1, task 0, lineType 1, action 2,
                // hightType 1, altitude 1 and autoNext 1 give 1024+128+32+8+2+1 = 1195.
                home.p3 = (landLine.altcontrol << 10) | (landLine.task << 8) | (landLine.lineType << 7) | (landLine.action << 4) | (landLine.autoNext) |
                    (landLine.hightType << 3) | (landLine.altitude << 1);
                // The sign of p4 carries the turn direction: direction 1 keeps the radius positive
                // and any other value negates it, so radius 200 becomes -200.
                home.p4 = landLine.direction == 1 ? landLine.radius : -landLine.radius;

                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextUploadingPoints);
                // Each fixed item goes to its own KnownWpNumber slot, with the frame cast from the
                // height type. Any answer other than ACCEPTED stops the upload.
                ans = port.setWP(home, (ushort)KnownWpNumber.wp_home, (MAV_FRAME)landLine.hightType, 0, 1);
                if (ans != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                {
                    // The result's enum name is appended both to the dialog message and to the
                    // exception text.
                    e.Message = "error:Upload home failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString();
                    throw new Exception("Upload home failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString());
                }

                // 起飞点1
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextUploadingPoints);
                Locationwp Takeoff = new Locationwp();
                // The takeoff item carries no coordinates, only the takeoff height, the takeoff
                // angle and the minimum waypoint radius from the flight settings.
                Takeoff.alt = startLine.takeoffHeight;
                Takeoff.id = (byte)MAV_CMD.TAKEOFF;
                Takeoff.p1 = startLine.takeoffAngle;
                Takeoff.p2 = FlightSetOthers.MinWaypointRadius;
                ans = port.setWP(Takeoff, (ushort)KnownWpNumber.wp_takeoff, (MAV_FRAME)landLine.hightType, 0, 1);

                if (ans != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                {
                    e.Message = "error:Upload takeoff failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString();
                    throw new Exception("Upload takeoff failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString());
                }

                // 起飞点2
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextUploadingPoints); ;
                Locationwp Start = new Locationwp();
                Start.id = (byte)MAV_CMD.WAYPOINT;
                Start.alt = startLine.hight;
                Start.lat = double.Parse(startLine.lat.ToString());
                Start.lng = double.Parse(startLine.lng.ToString());
                // Unlike the takeoff item, p1 here holds the takeoff angle times 100, and p2
                // repeats the takeoff height.
                Start.p1 = startLine.takeoffAngle * 100;
                Start.p2 = startLine.takeoffHeight;
                Start.p3 = (startLine.altcontrol << 10) | (startLine.task << 8) | (startLine.lineType << 7) |
                           (startLine.action << 4) | (startLine.autoNext) | (startLine.hightType << 3) | (startLine.altitude << 1);
                Start.p4 = startLine.direction == 1 ? startLine.radius : -startLine.radius;

                ans = port.setWP(Start, (ushort)KnownWpNumber.wp_takeoff_direction, (MAV_FRAME)startLine.hightType, 0, 1);
                if (ans != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                {
                    e.Message = "error:Upload start failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString();
                    throw new Exception("Upload start failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString());
                }

                // 降落点
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextUploadingPoints);

                Locationwp land = new Locationwp();
                // The landing item reuses p1 and p2 for the loiter point latitude and longitude,
                // parsed as float, while p4 carries the loiter point height.
                land.id = (byte)MAV_CMD.LAND;
                land.alt = landLine.hight;
                land.p1 = float.Parse(landLine.landingLoiterPointLat); //loite_point lat
                land.p2 = float.Parse(landLine.landingLoiterPointLng);//loite_point lng
                int othersparams = 0;

                // othersparams packs the landing flags: bit 0 is 1 when direction is not 1, loiter
                // height type from bit 1, hightType at bit 3, altitude from bit 4 and parachute
                // height type from bit 6.
                othersparams = (landLine.parachuteeheightType << 6) | (landLine.altitude << 4) | landLine.hightType << 3 | landLine.landingLoiterPointHeightType << 1 | (landLine.direction == 1 ? 0 : 1);
                // The flags go into the upper 16 bits and the loiter radius into the lower 16,
                // masked to 0xFFFF. For example, direction 0 and hightType 1 with all other flags
                // 0 give othersparams 9, and radius 300 then gives 9*65536+300 = 590124.
                land.p3 = (othersparams << 16) | ((landLine.landingLoiterPointRadius) & 0xFFFF);

                land.p4 = landLine.landingLoiterPointHeight;
                land.lat = double.Parse(landLine.lat);
                land.lng = double.Parse(landLine.lng);
                Console.WriteLine("setWP(3) saveWPs");

                ans = port.setWP(land, (ushort)KnownWpNumber.wp_landing, (MAV_FRAME)landLine.hightType, 0, 1);
                if (ans != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                {
                    e.Message = "error:Upload land failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString();
                    throw new Exception("Upload land failed  " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString());
                }

                // Camera parameters are sent after the four fixed items and before the route
                // points.
                if (!send_camera_params())// send camera params
                {
                    e.Message = "error:Upload camera_params";
                    throw new Exception("Upload camera_params");
                }

                // Route points follow the fixed items at sequence i + 4. Progress is i*100/Count
                // in integer math, so 10 points give 0, 10, …, 90. An empty LineList skips the
                // loop and its division.
                for (int i = 0; i < LineList.Count; i++) // starting at 0
                {
                    ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(i * 100 / (LineList.Count), Properties.Resources.TextUploadingPoints);

                    Locationwp temp = new Locationwp();
                    // commandID is parsed as a MAV_CMD name or number and narrowed to a byte for
                    // the item id. An unknown name throws and ends in the generic error.
                    temp.id = (byte)(int)Enum.Parse(typeof(MAV_CMD), LineList[i].commandID.ToString(), false);
                    // When param1, param2 or param3 is not null, it overrides the value derived
                    // from the line: photoDist for p1, minAngular for p2 and the packed flags for
                    // p3.
                    if (LineList[i].param1 == null)
                    {
                        temp.p1 = LineList[i].photoDist;
                    }
                    else
                    {
                        temp.p1 = (float)double.Parse((LineList[i].param1).ToString());
                    }
                    // Route altitude is divided by multiplierdist, the same as home.
                    temp.alt = (float)(double.Parse((LineList[i].hight).ToString()) / CurrentState.multiplierdist);  // altitude
                    temp.lat = double.Parse((LineList[i].lat).ToString());
                    temp.lng = double.Parse(LineList[i].lng.ToString());

                    if (LineList[i].param2 == null)
                    {
                        temp.p2 = LineList[i].minAngular;
                    }
                    else
                    {
                        temp.p2 = (float)double.Parse((LineList[i].param2).ToString());
                    }
                    if (LineList[i].param3 == null)
                    {
                        temp.p3 = (LineList[i].altcontrol << 10) | (LineList[i].task << 8) | (LineList[i].lineType << 7) | (LineList[i].action << 4) | (LineList[i].autoNext) |
                        (LineList[i].hightType << 3) | (LineList[i].altitude << 1);
                    }
                    else
                    {
                        temp.p3 = (float)double.Parse((LineList[i].param3).ToString());
                    }

                    string radius = "";
                    // Direction 0 puts a minus sign in front before parsing, so radius 150 becomes
                    // -150, and any other direction keeps it positive. For directions 0 and 1 this
                    // gives the same sign as the home and start rule.
                    if (LineList[i].direction == 0)
                        radius = "-" + LineList[i].radius.ToString();
                    else
                        radius = LineList[i].radius.ToString();
                    temp.p4 = (float)double.Parse((radius).ToString());

                    log.Info("setWP:" + (i + 4));
                    ans = port.setWP(temp, (ushort)(i + 4), (MAV_FRAME)LineList[i].hightType, 0, 1);
                    log.Info("setWP " + (i + 4) + "ack:" + ans);

                    if (ans != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                    {
                        e.Message = "error:Upload wps failed " + LineList[i].id + " " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString();
                        throw new Exception("Upload wps failed " + LineList[i].id + " " + Enum.Parse(typeof(MAV_MISSION_RESULT), ans.ToString())?.ToString());
                    }

                }

                // setWPACK runs only after every route point was accepted, since any earlier
                // failure throws past it.
                port.setWPACK();

                // The follow-up settings are sent in this order, and the first failure stops the
                // rest.
                if (!send_safe()) //change safe settings
                {
                    e.Message = "error:send safe failed";
                    throw new Exception("send safe failed");
                }
                if (!send_parachutee_height(landLine.parachuteeHeight))
                {
                    e.Message = "error:update parachutee height failed";
                    throw new Exception("update parachutee height failed");
                }
                if (!send_land_approch_speed(landLine.landApprochSpeed))
                {
                    e.Message = "error:update land approch speed failed";
                    throw new Exception("update land approch speed failed");
                }
                if (!send_landing_loiter_point_distance(landLine.landingLoiterPointDistance))
                {
                    e.Message = "error:update landing loiter point distance failed";
                    throw new Exception("update update landing loiter point distance failed");
                }

                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(100, Properties.Resources.TextComplete);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                CStaticApp.comPort.giveComport = false;
                log.Info(ex.Message + ex.StackTrace);
                // A specific "error:" message set before the throw is kept. Anything else, such as
                // the signal-lost exception or a parse failure, falls back to a generic message so
                // BUT_write still sees the error prefix.
                if (e.Message == null || !((string)e.Message).StartsWith("error"))
                {
                    e.Message = "error:time out or others";
                }
            }
            CStaticApp.comPort.giveComport = false;
        }

        /// <summary>
        /// Sends a type 5 data16 packet with the survey photo distance in bytes 0-3 and overshoot1
        /// in bytes 4-7, zero-padded to 16 bytes by Array.Resize. It uses the same closed-port and
        /// link-quality guard as the other senders.
        /// </summary>
        public bool send_camera_params()
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            MemoryStream mstr = new MemoryStream();
            mstr.Write(BitConverter.GetBytes(surveyUI.Photo_Distance), 0, 4);
            mstr.Write(BitConverter.GetBytes(surveyUI.overshoot1), 0, 4);
            byte[] b = mstr.ToArray();
            Array.Resize(ref b, 16);
            packet.type = 5;
            packet.data = b;

            return CStaticApp.comPort.send_data16(packet);
        }



        /// <summary>
        /// Sends DO_MOUNT_CONTROL as COMMAND_LONG, with the three angles or coordinates in param1
        /// to param3 and the mount mode in param7. param4 to param6 keep their defaults. The
        /// outcome is shown in a message box rather than returned.
        /// </summary>
        public void send_mount_control(double pitch_or_lat, double roll_or_lon, double yaw_or_alt, MAV_MOUNT_MODE mount_mode)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }

            var mount_control = new mavlink_command_long_t();
            mount_control.command = (ushort)MAV_CMD.DO_MOUNT_CONTROL;
            mount_control.param1 = (float)pitch_or_lat;
            mount_control.param2 = (float)roll_or_lon;
            mount_control.param3 = (float)yaw_or_alt;
            mount_control.param7 = (float)mount_mode;
            var ans = CStaticApp.comPort.send_command_long(mount_control);
            if (ans)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdSucc);
                return;
            }
            CustomMessageBox.Show(Properties.Resources.TextExecmdFailed);
            return;
        }
        /// <summary>
        /// Sends DO_ENGINE_CONTROL with the three values in param1 to param3 and reports the
        /// outcome in a message box.
        /// </summary>
        public void send_engine_control(float start_control, float cold_start, float height_delay)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }

            var engine_control = new mavlink_command_long_t();
            engine_control.command = (ushort)MAV_CMD.DO_ENGINE_CONTROL;
            engine_control.param1 = start_control;
            engine_control.param2 = cold_start;
            engine_control.param3 = height_delay;
            var ans = CStaticApp.comPort.send_command_long(engine_control);
            if (ans)
            {
                CustomMessageBox.Show(Properties.Resources.TextExecmdSucc);
                return;
            }
            CustomMessageBox.Show(Properties.Resources.TextExecmdFailed);
            return;
        }
        /// <summary>
        /// Sends a type 1 data16 packet with id + 3 as a 16-bit value in bytes 0-1 and zeros after.
        /// Since saveWPs puts LineList[i] at sequence i + 4, an id of 1 maps to sequence 4, the
        /// first route point's slot.
        /// </summary>
        public bool send_del_waypoint(int id)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            packet.type = 1;
            packet.data = new byte[16];
            // Both bytes come from the same GetBytes result, in BitConverter's byte order.
            packet.data[0] = BitConverter.GetBytes((short)(id + 3))[0];
            packet.data[1] = BitConverter.GetBytes((short)(id + 3))[1];
            return CStaticApp.comPort.send_data16(packet);
        }
        /// <summary>
        /// Sends a type 9 data16 packet built from the safety controls and sets
        /// FlightSetOthers.SentSettings when the send succeeds. When winWPF is null, all 16 bytes
        /// stay zero.
        /// </summary>
        public bool send_safe()
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            packet.type = 9;
            byte[] bytearray = new byte[16];
            bytearray[0] = 0;
            // Dispatcher.Invoke runs the lambda on the window's UI thread and waits for it to
            // finish. This lets the WPF controls be read from the upload worker and ensures
            // bytearray is filled before it is sent.
            if (winWPF != null)
            {
                winWPF.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Byte 0 holds the three enable flags: EnSafeLinkDown in bit 0, EnWindHight in
                    // bit 1 and EnFence in bit 2. With all three checked the byte is 7.
                    bytearray[0] |= (byte)(FlightSetOthers.GetCheckboxEnSafeLinkDown.IsChecked == true ? 1 : 0 << 0);
                    bytearray[0] |= (byte)(FlightSetOthers.GetCheckboxEnWindHight.IsChecked == true ? 2 : 0 << 1);
                    bytearray[0] |= (byte)(FlightSetOthers.GetCheckboxEnFence.IsChecked == true ? 4 : 0 << 2);
                    // Byte 1 holds the after-takeoff index in its low bits and the after-mission
                    // index shifted left by 2, so indices 1 and 2 give 1 + 8 = 9.
                    bytearray[1] = (byte)(lookAfterTakeoff.SelectedIndex + (LookAfterMission.SelectedIndex << 2));
                    // Bytes 2-5 take the resume count as an int, bytes 6-9 the fence radius as a
                    // float and bytes 10-13 the RTL altitude, leaving bytes 14 and 15 zero.
                    byte[] bytecount = BitConverter.GetBytes((int)FlightSetOthers.GetResumeCount.Value);
                    for (int i = 0; i < bytecount.Length; i++)
                    {
                        bytearray[i + 2] = bytecount[i];
                    }
                    float fence_radius = (float)FlightSetOthers.GetFenceRadius.Value;
                    byte[] bytefenceradius = BitConverter.GetBytes(fence_radius);
                    for (int i = 0; i < bytefenceradius.Length; i++)
                    {
                        bytearray[i + 2 + bytecount.Length] = bytefenceradius[i];
                    }
                    // The cast binds before the multiplication, so the value is cut to a whole
                    // number and then scaled: 120.7 becomes 120 and is sent as 12000.
                    int rtl_alt = (int)FlightSetOthers.GetRtlAlt.Value * 100;
                    byte[] bytertlalt = BitConverter.GetBytes(rtl_alt);
                    for (int i = 0; i < bytertlalt.Length; i++)
                    {
                        bytearray[i + 2 + bytecount.Length + bytefenceradius.Length] = bytertlalt[i];
                    }
            }));
            }
            packet.data = bytearray;
            Console.WriteLine("send_safe:0x{0:X}", packet.data[0]);
            var ans = CStaticApp.comPort.send_data16(packet);
            if (ans)
            {
                FlightSetOthers.SentSettings = true;
            }
            return ans;
        }

        /// <summary>
        /// Sends resume_point as a 16-bit value in bytes 0-1 of a type 8 data16 packet, zero-padded
        /// to 16 bytes, and returns the send result.
        /// </summary>
        public bool set_and_send_resume_point()
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            packet.type = 8;
            byte[] b = BitConverter.GetBytes((short)resume_point);
            log.Info("resume_point:" + resume_point);
            Array.Resize(ref b, 16);
            packet.data = b;
            var ans = CStaticApp.comPort.send_data16(packet);
            if (!ans)
                return false;
            return true;
        }


        /// <summary>
        /// Sends the radius as a 4-byte int in bytes 0-3 of a type 13 data16 packet, padded to 16
        /// bytes.
        /// </summary>
        public bool send_minWaypointRadius(int radius)
        {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            var packet = new mavlink_data16_t();
            MemoryStream mstr = new MemoryStream();
            mstr.Write(BitConverter.GetBytes(radius), 0, 4);
            byte[] b = mstr.ToArray();
            Array.Resize(ref b, 16);
            packet.type = 13;
            packet.data = b;

            return CStaticApp.comPort.send_data16(packet);
        }

        /// <summary>
        /// When the WPF checkbox is checked, shows the fence marker on the map and copies the
        /// current fence radius to it; otherwise it hides the marker. A sender that is not a WPF
        /// CheckBox is ignored.
        /// </summary>
        private void EnSafeFence_CheckedChanged(object sender, EventArgs e)
        {
            var sd = sender as System.Windows.Controls.CheckBox;
            if (sd != null)
            {
                if (sd.IsChecked == true)
                {
                    Map.Mission.homeInfo.Fencepm.Visibility = System.Windows.Visibility.Visible;
                    Map.Mission.homeInfo.FenceRadius = FlightSetOthers.GetFenceRadius.Value;
                }
                else
                {
                    Map.Mission.homeInfo.Fencepm.Visibility = System.Windows.Visibility.Hidden;
                }

            }
        }

        /// <summary>
        /// Updates the map's fence radius whether or not the marker is visible.
        /// </summary>
        private void FenceRadius_Changed(object sender, EventArgs e)
        {
            Map.Mission.homeInfo.FenceRadius = FlightSetOthers.GetFenceRadius.Value;
        }

        #region RemoveControl

        /// <summary>
        /// Removes every child of ctrl. The children are copied to a list first, because removing
        /// from ctrl.Controls while foreach walks it would change the collection under the
        /// enumerator.
        /// </summary>
        private void RemoveControl(System.Windows.Forms.Control ctrl)
        {
            List<System.Windows.Forms.Control> ls = new List<System.Windows.Forms.Control> { };
            foreach (System.Windows.Forms.Control c in ctrl.Controls)
            {
                ls.Add(c);
            }
            foreach (System.Windows.Forms.Control c in ls)
            {
                ctrl.Controls.Remove(c);
            }
        }

        #endregion

        #region window close

        /// <summary>
        /// Closes the WPF window when one exists.
        /// </summary>
        public void WinClose()
        {
            if (winWPF != null)
                winWPF.Close();
        }
        #endregion

        #region LoadLogroute
        /// <summary>
        /// Lets the user pick a route file, starting next to the executable. A .shp name goes to
        /// LoadSHPFile. Any other file resets resume_point to -1, records wpfilename, is read by
        /// readQGC110wpfile and redrawn, and while connected starts an upload through
        /// BUT_write_Click. A cancelled dialog or missing file does nothing, and exceptions are
        /// only logged.
        /// </summary>
        public void LoadLogroute()
        {
            OpenFileDialog desDlg = new OpenFileDialog();
            desDlg.Filter = "logroute file (*.txt)|*.txt";
            desDlg.InitialDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar;
            desDlg.FileName = "logroute.txt";
            DialogResult result = desDlg.ShowDialog();
            var Filename = desDlg.FileName;
            try
            {
                if (result == DialogResult.OK && File.Exists(Filename))
                {
                    if (Filename.ToLower().EndsWith(".shp"))
                    {
                        LoadSHPFile(Filename);
                    }
                    else
                    {
                        resume_point = -1;
                        wpfilename = Filename;
                        readQGC110wpfile(Filename, true);
                        // The home-set tip appears only when connected and the vehicle already
                        // reports a home set over MAVLink.
                        if (CStaticApp.IsConnected && CStaticApp.comPort.MAV.cs.home_set_mavlink)
                        {
                            CustomMessageBox.Show(Properties.Resources.TextHomeSetTip);
                        }
                        Map.Mission.redrawPath();
                        if (CStaticApp.IsConnected)
                        {
                            this.BUT_write_Click(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("LoadLogroute1:" + ex.Message + ex.StackTrace);
            }
        }
        #endregion


    }

}
