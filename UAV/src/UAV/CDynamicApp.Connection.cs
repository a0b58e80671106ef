/*
 * Manages the link between the ground station and the autopilot, and the mission state tied to
 * that link. ConnectSimulator and ConnectUAV choose a baud rate and call ConnectCOM. ConnectCOM
 * disconnects when the shared comport stream is already open. Otherwise it builds a TCP, UDP or
 * serial stream, opens it, checks the FMU id and firmware version, opens a .gcslog file, syncs the
 * mission and then calls MissionContinue to offer a resume at resume_point. logroute saves the
 * start line, land line, route lines, resume point, survey areas and planning parameters to a
 * tab-separated text file. State is shared through CStaticApp.comPort, CStaticApp.IsConnected,
 * OnConnecting and process_plane, the simulator process that the connect, disconnect and failure
 * paths kill.
 */
using GMap.NET.WindowsPresentation;
using ModelsM;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using UAV.Comms;
using UAV.Log;
using UAV.Properties;
using UAV.UAV_Ctrl;
using UAVMessageBox;
using UAVuploader;
using WpfMap;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using CustomMessageBox = System.CustomMessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using UAV.valrelio;

namespace UAV
{
    /// <summary>
    /// 应用程序内容
    /// </summary>
    public partial class CDynamicApp
    {
        /// <summary>
        /// 执行任务
        /// </summary>
        public void MissionContinue()
        {
            // Resume is offered only when the vehicle is disarmed and resume_point runs from 4 up
            // to, but not including, the waypoint count plus 3. With 10 waypoints, values 4 to 12
            // qualify. Outside that range, a lookAfterTakeoff selection of 2 is reset in the last
            // branch.
            if (resume_point < mapControl1.Mission.wayPointList.Count + 3
                     && resume_point >= 4  && !CStaticApp.comPort.MAV.cs.armed)
            {
                if (System.CustomMessageBox.Show(
                     Properties.Resources.TextAskResumeMission, Properties.Resources.TextResumeMission,
                     System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    // The after-takeoff choice changes only when set_and_send_resume_point
                    // succeeds. If that send fails, control falls to the end of the method and
                    // nothing is reset.
                    if (set_and_send_resume_point())
                    {
                        int old_index = lookAfterTakeoff.SelectedIndex;
                        // Index 2 is selected before send_safe so the value it sends reflects the
                        // resume choice. If send_safe fails, the old selection is restored so the
                        // UI matches what the vehicle holds.
                        lookAfterTakeoff.SelectedIndex = 2;
                        if(!send_safe())
                        {
                            lookAfterTakeoff.SelectedIndex = old_index;
                        }
                        else
                        {
                            // The next-waypoint start point moves to resume_point only after a
                            // successful send_safe, but updatePassState below runs in either case.
                            setStartPointNextWP(resume_point);                            
                        }                       
                        updatePassState(resume_point);
                        return;
                    }                 
                }
                else if(lookAfterTakeoff.SelectedIndex==2)
                {
                    // Declining while index 2 is still selected puts the start point back to
                    // waypoint 4 and the selection to 0, so a stale resume choice is not kept.
                    setStartPointNextWP(4);
                    lookAfterTakeoff.SelectedIndex = 0;
                }
            }
            else if(lookAfterTakeoff.SelectedIndex==2)
            {
                setStartPointNextWP(4);
                lookAfterTakeoff.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Writes the mission as text: a header line, the version, tab-separated rows, then tagged
        /// sections. When write is false, the start and land rows are left out and the route rows
        /// follow the list tag directly. Any exception while writing is shown in an error box and
        /// not rethrown, so callers cannot tell that the save failed.
        /// </summary>
        public void logroute(bool write, string file)
        {
            // Version number written under "#Version"; change it together with the row layouts
            // below. Version 7 files carry the waypoint command in column 1.
            int version = 7;
            try
            {

                // StreamWriter opened on a path replaces an existing file's contents rather than
                // appending.
                StreamWriter sw = new StreamWriter(file);
                sw.WriteLine("UAV Mission");

                sw.WriteLine("#Version");
                sw.WriteLine(version.ToString());


                sw.WriteLine("#WayPonitList");
                try
                {
                    if (write)
                    {

                        float param_1 = 0;
                        float param_2 = 0;
                        // Packs the start line's flags into one number: autoNext in bit 0,
                        // altitude from bit 1, hightType at bit 3, action from bit 4, lineType at
                        // bit 7, task from bit 8 and altcontrol at bit 10. For example, altcontrol
                        // 1, task 2, lineType 1, action 3, hightType 1, altitude 1 and autoNext 1
                        // give 1024+512+128+48+8+2+1 = 1723. A field value wider than its gap ORs
                        // into the next field's bits.
                        float param_3 = startLine.altcontrol << 10 | startLine.task << 8
                            | startLine.lineType << 7 | startLine.action << 4
                            | startLine.autoNext | startLine.hightType << 3
                            | startLine.altitude << 1;
                        // Direction 0 is stored as a negative radius and any other direction as
                        // positive, so a radius of 80 with direction 0 writes -80.
                        float param_4 = startLine.direction == 0 ? -startLine.radius : startLine.radius;



                        // The start row uses index 0, as does the land row below; route rows are
                        // numbered from 1.
                        sw.Write("0");
                        // The command column comes from parsing the default_id name as a MAV_CMD
                        // member and narrowing its numeric value to a byte.
                        sw.Write("\t" + (((byte)(int)Enum.Parse(typeof(MAVLink.MAV_CMD), UAV.valrelio.StartLine.default_id.ToString())).ToString()));
                        // The en-US culture keeps the decimal separator a dot on any machine
                        // locale, with seven fixed decimals.
                        sw.Write("\t" + param_1.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_2.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_3.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_4.ToString("0.0000000", new CultureInfo("en-US")));

                        // lat and lng are strings parsed with the current culture. A parse failure
                        // jumps to the empty catch below. The text already written stays, the rest
                        // of the start and land rows is skipped, and writing continues with the
                        // route rows.
                        sw.Write("\t" + double.Parse(startLine.lat).ToString("0.0000000", new CultureInfo("en-US")));

                        sw.Write("\t" + double.Parse(startLine.lng).ToString("0.0000000", new CultureInfo("en-US")));

                        // Heights are divided by multiplierdist, so with a multiplier of 1 (the
                        // metres default set by ChangeUnits) a height of 120 is written as
                        // 120.0000000.
                        sw.Write("\t" + ((double.Parse(startLine.hight.ToString()) / CurrentState.multiplierdist).ToString("0.0000000", new CultureInfo("en-US"))));
                        // altitude_frame 
                        sw.Write("\t" + startLine.hightType.ToString("0", new CultureInfo("en-US")));
                        //alttakeoff
                        sw.Write("\t" + ((double.Parse(startLine.takeoffHeight.ToString()) / CurrentState.multiplierdist).ToString("0.0000000", new CultureInfo("en-US"))));
                        
                        //angle
                        sw.Write("\t" + ((double.Parse(startLine.takeoffAngle.ToString()) / CurrentState.multiplierdist).ToString("0.0000000", new CultureInfo("en-US"))));

                        // Each row ends with a constant column of 1.
                        sw.Write("\t" + (1).ToString());
                        sw.WriteLine("");

                        // -----land
                        param_1 = 0;
                        param_2 = 0;
                        // The land row adds parachuteeheightType at bit 11 and
                        // landingLoiterPointHeightType at bit 13, above the bits the start row uses.
                        param_3 = landLine.landingLoiterPointHeightType << 13 | landLine.parachuteeheightType << 11 | landLine.altcontrol << 10 | landLine.task << 8
                                       | landLine.lineType << 7 | landLine.action << 4
                                       | landLine.autoNext | landLine.hightType << 3
                                       | landLine.altitude << 1;
                        param_4 = landLine.direction == 0 ? -landLine.radius : landLine.radius;

                        // The land row follows with index 0 and the start row's column layout,
                        // minus the takeoff height and angle columns.
                        sw.Write("0");
                        sw.Write("\t" + (((byte)(int)Enum.Parse(typeof(MAVLink.MAV_CMD), UAV.valrelio.LandLine.default_id.ToString())).ToString()));
                        sw.Write("\t" + param_1.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_2.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_3.ToString("0.0000000", new CultureInfo("en-US")));
                        sw.Write("\t" + param_4.ToString("0.0000000", new CultureInfo("en-US")));

                        sw.Write("\t" + double.Parse(landLine.lat).ToString("0.0000000", new CultureInfo("en-US")));

                        sw.Write("\t" + double.Parse(landLine.lng).ToString("0.0000000", new CultureInfo("en-US")));

                        sw.Write("\t" + ((double.Parse(landLine.hight.ToString()) / CurrentState.multiplierdist).ToString("0.0000000", new CultureInfo("en-US"))));
                        // altitude_frame 
                        sw.Write("\t" + landLine.hightType.ToString("0", new CultureInfo("en-US")));

                        sw.Write("\t" + (1).ToString());

                        sw.WriteLine("");

                        // A third row, tagged 'L', carries the landing loiter settings in default
                        // number formatting. Its loiter radius is positive for direction 1 and
                        // negative otherwise.
                        sw.Write("0");
                        sw.Write("\t" + ('L'));
                        sw.Write("\t" + landLine.landingLoiterPointBearing.ToString());
                        sw.Write("\t" + (landLine.direction == 1 ? landLine.landingLoiterPointRadius : -landLine.landingLoiterPointRadius).ToString());
                        sw.Write("\t" + landLine.landingLoiterPointHeight.ToString());
                        sw.Write("\t" + landLine.landingLoiterPointDistance.ToString());
                        sw.Write("\t" + landLine.parachuteeHeight.ToString());
                        sw.Write("\t" + landLine.landApprochSpeed.ToString());
                        sw.Write("\t" + (1).ToString());

                        sw.WriteLine("");

                    }
                }
                catch
                {

                }

                // Route rows are numbered a + 1 and use each line's own commandID. photoDist and
                // minAngular fill the first two parameter columns; flag packing and the radius
                // sign follow the start row's rules.
                for (int a = 0; a < LineList.Count; a++)
                {

                    float param_1 = LineList[a].photoDist;
                    float param_2 = LineList[a].minAngular;
                    float param_3 = LineList[a].altcontrol << 10 | LineList[a].task << 8
                        | LineList[a].lineType << 7 | LineList[a].action << 4
                        | LineList[a].autoNext | LineList[a].hightType << 3
                        | LineList[a].altitude << 1;
                    float param_4 = LineList[a].direction == 0 ? -LineList[a].radius : LineList[a].radius;

                    byte type = (byte)LineList[a].commandID;

                    sw.Write((a + 1));
                    sw.Write("\t" + type.ToString());
                    sw.Write("\t" + param_1.ToString("0.0000000", new CultureInfo("en-US")));
                    sw.Write("\t" + param_2.ToString("0.0000000", new CultureInfo("en-US")));
                    sw.Write("\t" + param_3.ToString("0.0000000", new CultureInfo("en-US")));
                    sw.Write("\t" + param_4.ToString("0.0000000", new CultureInfo("en-US")));

                    sw.Write("\t" + double.Parse(LineList[a].lat).ToString("0.0000000", new CultureInfo("en-US")));

                    sw.Write("\t" + double.Parse(LineList[a].lng).ToString("0.0000000", new CultureInfo("en-US")));

                    sw.Write("\t" + ((double.Parse(LineList[a].hight.ToString()) / CurrentState.multiplierdist).ToString("0.0000000", new CultureInfo("en-US"))));
                    // altitude_frame 
                    sw.Write("\t" + LineList[a].hightType.ToString("0", new CultureInfo("en-US")));

                    sw.Write("\t" + (1).ToString());
                    sw.WriteLine("");
                }

                sw.WriteLine("#ResumePoint");
                sw.WriteLine(resume_point);


                // Each aerial survey area gets its own tagged block: name, camera name, one "lat
                // lng" line per point, then its parameter string.
                foreach (AerialSurveyAreaInfo area in AerialSurveyAreas.Areas)
                {
                    sw.WriteLine("#AerialSurveyAreaInfo");
                    sw.WriteLine(area.Name);
                    sw.WriteLine("#AerialSurveyCameraName");
                    sw.WriteLine(area.Camera.name);
                    sw.WriteLine("#AerialSurveyPointList");
                    foreach (GMap.NET.PointLatLng point in area.Points)
                    {
                        sw.WriteLine(point.Lat.ToString() + " " + point.Lng.ToString());
                    }
                    sw.WriteLine("#AerialSurveyParams");
                    sw.WriteLine(area.GetParamsAsString());
                }

                sw.WriteLine("#StrategicPlanningInfo");

                // UpdateInfoParams runs first so spinfo holds the UI's current values before they
                // are turned into a string.
                strategicPlanningUI.UpdateInfoParams();
                sw.WriteLine(strategicPlanningUI.spinfo.GetParamsAsString());

                // Close flushes the buffered text to the file.
                sw.Close();
            }
            catch (Exception ex1)
            {
                CustomMessageBox.DebugException = ex1;
                CustomMessageBox.Show(Properties.Resources.TextLogrouteError, Properties.Resources.TextError);
            }
        }

        /// <summary>
        /// 信息单位
        /// </summary>
        public void ChangeUnits()
        {
            // Only missing settings are acted on. An absent unit key returns its multiplier to 1
            // and its unit to metres or metres per second. Keys that exist leave the current
            // values untouched, and any exception from reading config is swallowed.
            try
            {
                if (CStaticApp.config["distunits"] == null)
                {
                    CurrentState.multiplierdist = 1;
                    CurrentState.DistanceUnit = "m";
                }
                if (CStaticApp.config["speedunits"] == null)
                {
                    CurrentState.multiplierspeed = 1;
                    CurrentState.SpeedUnit = "m/s";
                }

            }
            catch { } // silent fail on bad string

        }

        /// <summary>
        /// 连接模拟器
        /// </summary>
        public void ConnectSimulator()
        {
            // Falls back to 115200 when no saved CONNECTION_BAUD exists. "SIM" makes ConnectCOM
            // use a loopback TCP stream and launch the simulator.
            string baudRate = "115200";
            if (CStaticApp.config["CONNECTION_BAUD"] != null)
            {
                baudRate = CStaticApp.config["CONNECTION_BAUD"].ToString();
            }

            this.ConnectCOM(baudRate, "SIM");
        }

        /// <summary>
        /// 连接飞行器
        /// </summary>
        public void ConnectUAV()
        {
            // Uses the same baud choice as the simulator path. "AUTO" makes ConnectCOM run the
            // port scan, which picks serial, TCP or UDP.
            string baudRate = "115200";
            if (CStaticApp.config["CONNECTION_BAUD"] != null)
            {
                baudRate = CStaticApp.config["CONNECTION_BAUD"].ToString();
            }

            this.ConnectCOM(baudRate, "AUTO");
        }

        /// <summary>
        /// 显示GCS日志对话框
        /// </summary>
        public void GcsLog()
        {

            // Each call creates and shows a new non-modal window.
            UAV.UAV_Ctrl.WPFGcsLogRetransWindow gcslog = new UAV.UAV_Ctrl.WPFGcsLogRetransWindow();
            gcslog.Show();
        }
        /// <summary>
        /// 连接飞控
        /// </summary>
        /// <param name="CMB_baudrate">串口波特率</param>
        /// <param name="connString">串口名称</param>

        public void ConnectCOM(string CMB_baudrate, string connString)
        {
            // cleanup from any prev sessions
            CStaticApp.comPort.giveComport = false;
         


            // ConnectCOM is a toggle: when the stream is already open it disconnects, otherwise it
            // connects. On connect, SIM, UDP, TCP and AUTO are special values, and any other
            // connString is taken as a serial port name. Log files from the last session are
            // closed first in both cases.
            log.Info("MenuConnect Start");

            try
            {
                log.Info("Cleanup last logfiles");
                // close bin log if it is open
                if (CStaticApp.comPort.logfile != null)
                    CStaticApp.comPort.logfile.Close();
                if (CStaticApp.comPort.rawlogfile != null)
                    CStaticApp.comPort.rawlogfile.Close();
            }
            catch (Exception exp1)
            {
                log.Info("Cleanup logfiles fail:"+Strings.ErrorClosingLogFile + exp1.Message);
                CustomMessageBox.DebugException = exp1;
                CustomMessageBox.Show(Properties.Resources.TextCloseLogError, Properties.Resources.TextError);
            }
            // The fields are cleared even when closing failed, so the next connect creates fresh
            // log files instead of reusing stale streams.
            CStaticApp.comPort.logfile = null;
            CStaticApp.comPort.rawlogfile = null;


            if (CStaticApp.comPort.BaseStream.IsOpen)
            {
               log.Info("We are disconnecting");
                try
                {
                    if (CStaticApp.speechEngine != null)
                    {
                        // Pending speech is cancelled so announcements from the ended session
                        // stop.
                        CStaticApp.speechEngine.SpeakAsyncCancelAll();
                    }

                    CStaticApp.comPort.BaseStream.DtrEnable = false;

                    CStaticApp.comPort.Close();
                    // 如果进程还在运行
                    if (process_plane != null)
                    {
                        // The simulator started by a SIM connect is stopped on disconnect.
                        // HasExited is checked first so Kill is called only on a running process.
                        if (process_plane.HasExited == false)
                        {
                            process_plane.Kill();
                        }
                    }

                    CMB_baudrate = "";
                    connString = "";
                    CStaticApp.IsConnected = false;

                    if (dUpdateConnect!=null&&winWPF!=null)
                    {
                        // dUpdateConnect is queued on the WPF window's dispatcher rather than
                        // called directly, so the connection UI refreshes on its own thread. It is
                        // skipped when either the delegate or the window is null.
                        winWPF.Dispatcher.BeginInvoke(dUpdateConnect);
                    }
                }
                catch (Exception ex) { log.Error("disconnect:" + ex.ToString()); }

                try
                {
                    // Log sorting runs on a thread-pool thread so the disconnect does not wait on
                    // file work; its errors are ignored.
                    System.Threading.ThreadPool.QueueUserWorkItem(delegate (object a)
                    {
                        try
                        {
                            LogSort.SortLogs(Directory.GetFiles(CStaticApp.LogDir, "*.gcslog"));
                        }
                        catch
                        {
                        }
                    });
                }
                catch { }
            }
            else
            {
                log.Info("We are connecting");
                if (connString == "SIM")
                {
                    isSimulator = true;
                    // SIM connects over TCP to the local machine on FlightSetOthers.SimPort, the
                    // same port passed to the simulator as --base-port below.
                    CStaticApp.comPort.BaseStream = new TcpSerial("127.0.0.1", FlightSetOthers.SimPort);

                    try
                    {
                        // 如果进程还在运行
                        if (process_plane != null)
                        {
                            if (process_plane.HasExited == false)
                            {
                                process_plane.Kill();
                            }

                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Any earlier simulator is killed and forgotten before a new one is launched.
                    process_plane = null;

                    if (File.Exists(Application.StartupPath + "\\UAVSim\\UAVSim2.exe"))
                    {
                        process_plane = new Process
                        {
                            StartInfo =
                            {
                                FileName = Application.StartupPath + "\\UAVSim\\UAVSim2.exe",
                            }
                        };

                        //读取经纬度高程
                        double heigh;
                        // Terrain height at the landing line's position becomes the simulator home
                        // altitude. An invalid tile or a returned value of 65535 falls back to 0.
                        srtm.tiletype ret = srtm.getAltitude(out heigh, double.Parse(landLine.lat), double.Parse(landLine.lng), 0);
                        if (ret != srtm.tiletype.valid || heigh == 65535)
                            heigh = 0;

                        string use_ice = "";
                        // " -ice" is appended only when the sim_use_ice setting is exactly the
                        // string "true".
                        if (CStaticApp.config["sim_use_ice"] != null && ((string)CStaticApp.config["sim_use_ice"]) == "true")
                            use_ice = " -ice";

                        //根据目前选择飞机类型而定
                        string modelForamt;
                        // VehicleType 1 selects the plane model with -Q0; 0 and any other value
                        // select quadplane with -Q1.
                        switch (FlightSetOthers.VehicleType)
                        {
                            case 0:
                                
                                modelForamt = "quadplane " + " -Q1";
                                break;
                            case 1:
                                modelForamt = "plane " + "-Q0";
                                break;
                            default:
                                modelForamt= "quadplane " + "-Q1";
                                break;
                        }

                        // The home argument is lat,lng,altitude,90, built from the landing line's
                        // stored lat and lng strings and the terrain height found above.
                        process_plane.StartInfo.Arguments = "-S -I0 --home " + landLine.lat + "," + landLine.lng + "," + heigh + ",90 --model " + modelForamt + use_ice + " --speedup=" + FlightSetOthers.SimSpeed + " --base-port " + FlightSetOthers.SimPort;

                        process_plane.Start();
                    }
                    else
                    {
                        // Without the simulator executable only a message is shown. The connect
                        // still continues and tries the loopback port.
                        CustomMessageBox.Show(Properties.Resources.TextNoSim, Properties.Resources.TextError);
                    }

                }
                else if (connString == "UDP")
                {
                    isSimulator = false;
                    CStaticApp.comPort.BaseStream = new UdpSerial();
                }
                else if (connString == "TCP")
                {
                    isSimulator = false;
                    CStaticApp.comPort.BaseStream = new TcpSerial(null, null);
                }
                else
                {
                    isSimulator = false;
                    // Any connString other than SIM, UDP and TCP gets a serial stream, including
                    // AUTO, whose scan may replace it with a TCP or UDP stream below.
                    CStaticApp.comPort.BaseStream = new SerialPort();
                }

                // failsafe it.
                CStaticApp.comPort.MAV.cs.ResetInternals();
                // Resets the vehicle state and ends any log playback so replayed data does not mix
                // with the live link.
                this.CleanupLogPlaying();

                try
                {
                    // decide if this is a native serial connect or a more complicated one
                    if (connString == "AUTO")
                    {
                        // ScanUI fills static fields on CommsSerialScan that are read next. A
                        // wireless result switches the stream to TCP or UDP with the scanned
                        // addresses and ports. Otherwise the found serial port name and rate
                        // replace connString and CMB_baudrate. If no port is found, the method
                        // returns before OnConnecting is set, with the link unopened.
                        new CommsSerialScan().ScanUI();
                        if (CommsSerialScan.wirlessConnect)
                        {
                            isSimulator = false;
                            if(CommsSerialScan.wirlessProtocol== "TCP")
                            {
                                connString = "TCP";
                                CStaticApp.comPort.BaseStream = null;
                                CStaticApp.comPort.BaseStream = new TcpSerial(CommsSerialScan.remoteHostIP, CommsSerialScan.remotePort);
                            }
                            else
                            {
                                connString = "UDP";
                                CStaticApp.comPort.BaseStream = null;
                                CStaticApp.comPort.BaseStream = new UdpSerial();
                                ((UdpSerial)CStaticApp.comPort.BaseStream).Port = CommsSerialScan.localPort;
                                ((UdpSerial)CStaticApp.comPort.BaseStream).Host = CommsSerialScan.localHostIP;
                                ((UdpSerial)CStaticApp.comPort.BaseStream).RemotePort = CommsSerialScan.remotePort;
                                ((UdpSerial)CStaticApp.comPort.BaseStream).RemoteHost = CommsSerialScan.remoteHostIP;
                            }
                        }
                        else
                        {
                            if (!CommsSerialScan.foundport)
                            {
                                System.CustomMessageBox.Show(Properties.Resources.TextNotDectectProphet, Properties.Resources.TextError);
                                return;
                            }

                            //上位机扫串口，显示界面上
                            connString = CommsSerialScan.SearchPortName;

                            CMB_baudrate = CommsSerialScan.PortRate;
                        }
                    }
                    // PortName receives connString even for TCP and UDP, where it holds the
                    // protocol name. comPortName keeps the same value for the next run.
                    log.Info("Set Portname");
                    // set port, then options
                    CStaticApp.comPort.BaseStream.PortName = connString;

                    // 保存界面上的连接口
                    // save for next run
                    CStaticApp.comPortName = connString;

                    log.Info("Set Baudrate:" + CMB_baudrate.ToString());
                    try
                    {
                        // A baud string that does not parse is only logged, and the stream keeps
                        // its current rate.
                        CStaticApp.comPort.BaseStream.BaudRate = int.Parse(CMB_baudrate);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }

                    CStaticApp.comPort.giveComport = true;

                    log.Info("About to do dtr if needed");
                    {
                        // prevent serialreader from doing anything
                        CStaticApp.comPort.giveComport = false;
                    }

                    // connecttime records when this attempt started.
                    connecttime = DateTime.Now;

                    // Clearing already_send_init_waypoint lets the mission sync below run once for
                    // this connection.
                    already_send_init_waypoint = false;
                    OnConnecting = true;

                    CStaticApp.comPort.Open(false);

                    // If Open leaves the stream closed, the thrown exception reaches the shared
                    // catch at the end. That catch updates the UI, stops the simulator and shows
                    // the connect failure.
                    if (!CStaticApp.comPort.BaseStream.IsOpen)
                    {
                        log.Info("comport is closed. existing connect");
                        // Argh.
                        try
                        {
                            CStaticApp.IsConnected = false;
                            CStaticApp.comPort.Close();
                        }
                        catch
                        {
                        }
                       
                        throw new Exception("Open Port Failed!!!");
                    }
                    // IsConnected becomes true only after the stream is confirmed open, and the UI
                    // refresh is queued the same way as on disconnect.
                    CStaticApp.IsConnected = true;

                    if (dUpdateConnect != null && winWPF != null)
                    {
                        winWPF.Dispatcher.BeginInvoke(dUpdateConnect);
                    }

                    // The baud is written back only when the key already exists in config, so a
                    // run without it keeps the 115200 default.
                    if (CStaticApp.config["CONNECTION_BAUD"] != null)
                    {
                        CStaticApp.config["CONNECTION_BAUD"] = CStaticApp.comPort.BaseStream.BaudRate.ToString();
                    }

                    // The configuration and setup screens are rebuilt for the new link only while
                    // the developer form is alive and has a window handle.
                    if (!developerForm.IsDisposed && developerForm.IsHandleCreated)
                    {
                        ShowScreen(developerForm.GetPanelConfig, new UAV.GCSViews.SoftwareConfig());
                        ShowScreen(developerForm.GetPanelInit, new UAV.GCSViews.InitialSetup());
                    }

                    // Determine fmuid
                    FmuId sl = new FmuId();
                    // A null id means it could not be read and aborts the connect with a message.
                    // An empty or blank id opens the set-id window. After that, a reboot request
                    // or a cancel aborts, and a success re-reads the id, aborting if it is still
                    // blank.
                    string fmuid = getFumIdEncoded(sl, false);
                    if (fmuid != null)
                    {
                        if (string.IsNullOrWhiteSpace(fmuid))
                        {
                            WPFSetFmuIdWindow setFmuIdWindows = new WPFSetFmuIdWindow("");
                            setFmuIdWindows.ShowDialog();
                            if (setFmuIdWindows.reboot == true)
                            {
                                throw new Exception(Properties.Resources.TextAutopilotRestart);
                            }
                            else if (setFmuIdWindows.success == true)
                            {
                                fmuid = getFumIdEncoded(sl, false);
                                if (string.IsNullOrWhiteSpace(fmuid))
                                {
                                    throw new Exception(Properties.Resources.TextGetFmuIdFailReconnect);
                                }
                            }
                            else
                            {
                                fmuid = "P2FZ00000000";
                                throw new Exception(Properties.Resources.TextSetFmuIdFail);
                            }

                        }
                    }
                    else
                    {
                        fmuid = "P2FZ00000000";
                        CustomMessageBox.Show(Properties.Resources.TextGetFmuIdFail, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception(Properties.Resources.TextGetFmuIdFail);
                    }

                    // Feature visibility depends on the id prefix: mount for A3PA and A4AA, fuel
                    // engine only for A4AA, and pod control for A3PA, A4AA and A4PA. The simulator
                    // enables all three.
                    if (fmuid.StartsWith("A3PA") || fmuid.StartsWith("A4AA") || isSimulator)
                    {
                        ShowMount = true;
                    }
                    else
                    {
                        ShowMount = false;
                    }

                    if (fmuid.StartsWith("A4AA") || isSimulator)
                    {
                        ShowFuelEngine = true;
                    }
                    else
                    {
                        ShowFuelEngine = false;
                    }

                    if (fmuid.StartsWith("A3PA") || fmuid.StartsWith("A4AA") || fmuid.StartsWith("A4PA") || isSimulator)
                    {
                        ShowPodControl = true;
                    }
                    else
                    {
                        ShowPodControl = false;
                    }
                    // The version check is skipped for the simulator. A positive result only shows
                    // a GCS-update message and connecting continues. A negative result aborts
                    // unless the user starts a firmware update.
                    int versionMatchInfo = 0;
                    if (!isSimulator)
                    {
                        versionMatchInfo = CheckIsGcsAndFirmwareVersionMatch();
                        if (versionMatchInfo > 0)
                        {
                            CustomMessageBox.Show(string.Format(Properties.Resources.TextVersionNotCompatibleFmt, CStaticApp.UAVGCSVersion, CStaticApp.comPort.MAV.cs.firmware_version) + "," + Properties.Resources.TextUpdateGCS, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);


                        }
                        else if (versionMatchInfo < 0)
                        {
                            //版本不一致就开始准备更新程序

                            string appDir = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "Firmware";
                            if (Directory.Exists(appDir))
                            {
                                DirectoryInfo theFolder = new DirectoryInfo(appDir);
                                FileInfo[] fileInfo = theFolder.GetFiles();
                                if (fileInfo.Length > 0)
                                {
                                    try
                                    {
                                        // Only the first file found in the Firmware folder is
                                        // processed. If ProcessFirmware fails or the user
                                        // declines, the empty catch is reached, and control falls
                                        // through to the incompatible-firmware message and the
                                        // throw below.
                                        Firmware firmware = Firmware.ProcessFirmware(fileInfo[0].FullName, 1);
                                        if (System.Windows.Forms.DialogResult.OK == System.CustomMessageBox.Show(Properties.Resources.TextAskUpFirm, CStaticApp.ProductName))
                                        {
                                            try
                                            {
                                                CStaticApp.IsConnected = false;
                                                CStaticApp.comPort.Close();
                                            }
                                            catch (Exception ex1) { }

                                            // After the link is closed, the update dialog is shown
                                            // modally and the method returns without showing the
                                            // connect-failure message.
                                            var form = new UpdateFirmwareDialog();
                                            form.CheckRTKVersion = false;
                                            // 应用主题
                                            UAV.Utilities.ThemeManager.ApplyThemeTo(form);
                                            form.ShowDialog();
                                            return;
                                        }
                                        else
                                        {
                                            throw new Exception("不更新固件");
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }
                            }
                            System.CustomMessageBox.Show(string.Format(Properties.Resources.TextVersionNotCompatibleFmt, CStaticApp.UAVGCSVersion, CStaticApp.comPort.MAV.cs.firmware_version)+","+ Properties.Resources.TextUpdateFirmware, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Error);

                            throw new Exception(string.Format(Properties.Resources.TextVersionNotCompatibleFmt, CStaticApp.UAVGCSVersion, CStaticApp.comPort.MAV.cs.firmware_version));
                        }


                    }
                    // The log file name combines the FMU id with the local time to the second.
                    // FileMode.CreateNew fails if that name already exists, and any failure here
                    // is only logged, leaving logfile null.
                    try
                    {
                        Directory.CreateDirectory(CStaticApp.LogDir);
                        string orderid = fmuid + "-" + DateTime.Now.ToString("yyyyMMddHHmmss");
                        
                        HttpPostThread.OrderID =orderid ;
                        CStaticApp.comPort.logfile = new BufferedStream(File.Open(
                        CStaticApp.LogDir+ Path.DirectorySeparatorChar
                        + fmuid+" "
                        +DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")
                        + ".gcslog", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None));

                        log.Info("creating logfile " + fmuid + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".gcslog");
                    }
                    catch (Exception exp2)
                    {
                        log.Error(exp2);
                    }
                    try
                    {

                        // Sorting runs in the background with the current fmuid; its errors are
                        // ignored.
                        System.Threading.ThreadPool.QueueUserWorkItem(delegate (object a)
                        {
                            try
                            {
                                // 排序目录下的GCSLog
                                LogSort.SortDirectoryWithoutFmuId(CStaticApp.LogDir, fmuid);
                            }
                            catch
                            {
                            }
                        });
                    }
                    catch { }
                    // Parameter reads and mission sync run only when MainAssistant is unset or is
                    // not "Assistant".
                    if (CStaticApp.config["MainAssistant"] == null || !CStaticApp.config["MainAssistant"].Equals("Assistant"))
                    {
                        IsVtol = false;
                        // Q_ENABLE above 0 marks the vehicle as VTOL, shows the VTOL landing
                        // column and hides the takeoff angle input. Otherwise the column collapses
                        // to zero width and the angle input is shown.
                        float Q_EABLE = CStaticApp.comPort.GetParam("Q_ENABLE");
                        if (Q_EABLE > 0)
                        {
                            Map.VTOL_land.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                            IsVtol = true;
                            startPointUserControlRef.ShowTakeoffAngle(false);
                           
                        }
                        else
                        {
                            Map.VTOL_land.Width = new GridLength(0, GridUnitType.Star);
                            IsVtol = false;
                            startPointUserControlRef.ShowTakeoffAngle(true);
                        }

                        // CHUTE_ENABLED above 0 shows the parachute column; otherwise it collapses
                        // to zero width.
                        float chute_enable = CStaticApp.comPort.GetParam("CHUTE_ENABLED");
                        if(chute_enable>0)
                        {
                            Map.CHUTE.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                        }
                        else
                        {
                            Map.CHUTE.Width = new GridLength(0, GridUnitType.Star);
                        }
                        // TRIM_ARSPD_CM is divided by 100 to give metres per second, so 2200
                        // becomes 22.
                        _criuse_speed_m_s = CStaticApp.comPort.GetParam("TRIM_ARSPD_CM") / 100f;

                        WPF_FlightData.UpdateMissionPreviewView();
                        if (!already_send_init_waypoint)
                        {

                            already_send_init_waypoint = true;


                            // An empty heartbeat buffer aborts the connect after a reconnect
                            // prompt.
                            byte[] receiveBuffer = CStaticApp.comPort.getHeartBeat();

                            if (Enumerable.Count(receiveBuffer) <= 0)
                            {
                                CustomMessageBox.Show(Properties.Resources.TextGetAutopilotStatusFailReconnect);
                                throw new Exception("getHeartBeat fail");
                            }
                                
                            // The heartbeat struct is read starting at offset 6 of the returned
                            // bytes. The SAFETY_ARMED bit of base_mode then decides how the
                            // mission is synced.
                            MAVLink.mavlink_heartbeat_t hb = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_heartbeat_t>(receiveBuffer, 6);


                            //获取是否正在解锁，油机固件在发送心跳包后已经上锁了
                            bool hb_armed = (hb.base_mode & (byte)MAVLink.MAV_MODE_FLAG.SAFETY_ARMED) ==
                            (byte)MAVLink.MAV_MODE_FLAG.SAFETY_ARMED;

                            // When the vehicle is armed, the user chooses. Download reads the
                            // mission from the vehicle; it is also taken when the dialog returns 0
                            // (DialogResult.None). Upload clears the vehicle's waypoints and
                            // writes the local mission.
                            if (hb_armed)
                            {
                                DialogResult dr1 =
                                UAVMessageBox.CBoxs.ShowMessageComWithTwoButtons(
                                        Properties.Resources.TextAskSyncWay,
                                        Properties.Resources.TextSyncMission,
                                        MessageBoxIcon.None,
                                        new string[] { Properties.Resources.TextDownloadFromProphet, Properties.Resources.TextUploadToProphet },
                                        new DialogResult[] { DialogResult.Yes, DialogResult.No });

                                if (dr1 == DialogResult.Yes||dr1==0)
                                {
                                    BUT_read_Click(null, null);
                                }
                                else
                                {
                                    send_del_all_waypoint();
                                    BUT_write();
                                }

                            }
                            else
                            {
                                // When the vehicle is disarmed, the local mission is uploaded
                                // after a one-second wait, replacing the vehicle's waypoints.
                                Thread.Sleep(1000);
                                send_del_all_waypoint();
                                BUT_write();
                            }
                           
                            // MissionContinue runs after the sync, so its resume check uses the
                            // mission that was just synced.
                            MissionContinue();
                            CStaticApp.comPort.MAV.cs.send_init_waypoint = false;

                        }

                    }
                    // OnConnecting is reset here on success and in the catch on failure.
                    OnConnecting = false;
                }
                catch (Exception ex)
                {
                    // Failures above end here, including the deliberate throws for id and version.
                    // The link is closed, the UI refreshed, a started simulator killed, and the
                    // generic connect failure shown with the exception attached.
                    log.Warn(ex);
                    try
                    {
                        CStaticApp.IsConnected = false;
                        if (dUpdateConnect != null && winWPF != null)
                        {
                            winWPF.Dispatcher.BeginInvoke(dUpdateConnect);
                        }
                        CStaticApp.comPort.Close();
                        //如果启动了模拟器
                        if (process_plane != null)
                        {
                            if (process_plane.HasExited == false)
                            {
                                process_plane.Kill();
                            }

                        }
                    }
                    catch
                    {

                    }
                    OnConnecting = false;

                    CustomMessageBox.DebugException = ex;
                    CustomMessageBox.Show(Properties.Resources.TextConnectFail);
                }
            }
        }


        /// <summary>
        /// 断开任务回放
        /// </summary>
        public void CleanupLogPlaying()
        {
            // Leaves log playback mode and closes the playback file. With no playback open, only
            // the flag and the field are cleared.
            CStaticApp.comPort.logreadmode = false;
            if (CStaticApp.comPort.logplaybackfile != null)
            {
                CStaticApp.comPort.logplaybackfile.Close();
            }
            CStaticApp.comPort.logplaybackfile = null;
        }


        /// <summary>
        /// 正常连接串口，或者无校验串口，但是受校验失败影响严重
        /// </summary>
        /// <param name="CMB_baudrate">串口波特率</param>
        /// <param name="connString">串口名称</param>
        public void ConnectCOMWithoutValidate(string CMB_baudrate, string connString)
        {
            // A shorter connect that always uses the serial port found by the scan, with the
            // caller's baud rate, then loads the parameter list. It skips the id, version, log
            // file and mission steps of ConnectCOM and has no disconnect branch.
            CStaticApp.comPort.giveComport = false;
            CStaticApp.comPort.BaseStream = new SerialPort();
            CleanupLogPlaying();
            CStaticApp.comPort.MAV.cs.ResetInternals();

            try
            {
                new CommsSerialScan().ScanUI();
                if (!CommsSerialScan.foundport)
                {
                    System.CustomMessageBox.Show(Properties.Resources.TextNotDectectProphet, Properties.Resources.TextError);
                    return;
                }


                connString = CommsSerialScan.SearchPortName;


                CStaticApp.comPort.BaseStream.PortName = connString;
                CStaticApp.comPortName = connString;
                // A baud string that does not parse throws here and is reported as a connect
                // failure, unlike in ConnectCOM.
                CStaticApp.comPort.BaseStream.BaudRate = int.Parse(CMB_baudrate);

                OnConnecting = true;

                CStaticApp.comPort.Open(false);

                if (!CStaticApp.comPort.BaseStream.IsOpen)
                {
                    // Arg.
                    try
                    {
                        CStaticApp.IsConnected = false;
                        CStaticApp.comPort.Close();
                    }
                    catch
                    {
                    }

                    throw new Exception("Open Port Failed!!!");
                }
                // 获取参数
                CStaticApp.comPort.getParamList();
                // IsConnected becomes true only after the parameter list has been fetched.
                CStaticApp.IsConnected = true;
                OnConnecting = false;
            }
            catch (Exception ex)
            {
                // On any failure the flag is cleared, the port closed, OnConnecting reset and the
                // generic connect failure shown.
                try
                {
                    CStaticApp.IsConnected = false;
                    CStaticApp.comPort.Close();
                }
                catch
                {
                }

                OnConnecting = false;

                CustomMessageBox.DebugException = ex;
                CustomMessageBox.Show(Properties.Resources.TextConnectFail);
            }
        }


    }
}
