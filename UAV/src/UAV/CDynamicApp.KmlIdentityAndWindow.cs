/*
 * Reads polygon and line geometry and line colour from KML or KMZ files onto the mission map,
 * reads, encodes and writes the flight controller's identity fields over the shared comPort link,
 * and wires the main WPF window and its embedded user control to this object's handlers. KML text
 * comes from a file dialog or a string and goes through a SharpKml parser whose ElementAdded event
 * feeds processKML, which turns polygons and line strings into point lists for AddRouteToMap. The
 * identity methods share one guard sequence: an open port, the connected flag and nonzero link
 * quality, and they return null or -1 when any check fails. Assigning WinWPF starts window setup,
 * which makes sure the WPF_Main control exists before its child controls are cached and the
 * keyboard handlers that drive the pod control window are hooked.
 */
using System;
using System.IO;
using System.Reflection;
using UAV.Comms;
using UAV.Controls;
using UAV.Helpers;
using BSE.Windows.Forms;
using UAV.UAV_Ctrl;
using UAV.Utilities;
using log4net;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Media;

namespace UAV
{
    public partial class CDynamicApp
    {

        /// <summary>
        /// 日志操作器
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static UDP client connected to a local loopback endpoint when the type is first used, so
        /// every instance shares this one socket.
        /// </summary>
        internal static System.Net.Sockets.UdpClient SITLSEND = new System.Net.Sockets.UdpClient("127.0.0.1", 5501);
        public delegate void dageUpdateBindingSource();
        public delegate void dageUpdateConnect();

        /// <summary>
        /// The dialog's FileName is empty when the user cancels, so nothing past the check runs. A
        /// KMZ archive is unpacked into a randomly named temp folder and the first .kml file found
        /// there is read instead.
        /// </summary>
        private void LoadDataFromKml()
        {
            using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openFileDialog.Filter = "Google Earth KML |*.kml;*.kmz";

                var result = openFileDialog.ShowDialog();
                string file = openFileDialog.FileName;

                if (file != "")
                {
                    try
                    {
                        string text = "";
                        string dir = "";
                        // The extension test is case-insensitive, so "ZONE.KMZ" and "zone.kmz" are
                        // both unpacked.
                        if (file.ToLower().EndsWith("kmz"))
                        {
                            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(file);
                            dir = Path.GetTempPath() + Path.DirectorySeparatorChar + Path.GetRandomFileName();
                            zip.ExtractAll(dir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                            var dirs = Directory.GetFiles(dir, "*.kml");

                            // An archive with no .kml inside ends the load silently, without any
                            // message.
                            if (dirs.Length > 0)
                            {
                                file = dirs[0];
                                zip.Dispose();
                            }
                            else
                            {
                                zip.Dispose();
                                return;
                            }
                        }

                        StreamReader sr = new StreamReader(File.OpenRead(file));

                        text = sr.ReadToEnd();
                        sr.Close();

                        //if a folder delete folder

                        if (dir != "")
                            Directory.Delete(dir, true);

                        // Text containing "flight_route" is refused with the invalid-zone error,
                        // so files with that marker cannot be loaded through this path.
                        if (text.Contains("flight_route"))
                        {
                            CustomMessageBox.ShowError(Properties.Resources.TextInvalidZoneKml);
                            return;
                        }

                        // Empty Snippet elements are removed from the text before parsing.
                        text = text.Replace("<Snippet/>", "");

                        SharpKml.Base.Parser parser = new SharpKml.Base.Parser();
                        // Each element the parser builds is handed to processKML through this
                        // event, so map updates happen while ParseString runs and not after it.
                        parser.ElementAdded += parser_ElementAdded;

                        parser.ParseString(text, false);
                    }
                    catch (Exception) { CustomMessageBox.Show(Properties.Resources.TextOpenKmlFail); }
                }
            }
        }

        /// <summary>
        /// Runs the same reject, strip and parse steps as LoadDataFromKml on KML text the caller
        /// already holds, with no file or archive handling and no exception handling of its own.
        /// </summary>
        public void decodekml(string content)
        {
            if (content.Contains("flight_route"))
            {
                CustomMessageBox.ShowError(Properties.Resources.TextInvalidZoneKml);
                return;
            }

            content = content.Replace("<Snippet/>", "");

            SharpKml.Base.Parser parser = new SharpKml.Base.Parser();
            parser.ElementAdded += parser_ElementAdded;

            parser.ParseString(content, false);

        }

        void parser_ElementAdded(object sender, SharpKml.Base.ElementEventArgs e)
        {
            processKML(e.Element);
        }

        /// <summary>
        /// Classifies one parsed element with as-casts, so at most one of doc, pm, style and folder
        /// is non-null. Polygon and line string come from the placemark's geometry when the element
        /// is a placemark, otherwise from the element itself.
        /// </summary>
        void processKML(SharpKml.Dom.Element Element)
        {
            SharpKml.Dom.Document doc = Element as SharpKml.Dom.Document;
            SharpKml.Dom.Placemark pm = Element as SharpKml.Dom.Placemark;
            SharpKml.Dom.Style style = Element as SharpKml.Dom.Style;
            SharpKml.Dom.Folder folder = Element as SharpKml.Dom.Folder;
            SharpKml.Dom.Polygon polygon = pm == null ? Element as SharpKml.Dom.Polygon : pm.Geometry as SharpKml.Dom.Polygon;
            SharpKml.Dom.LineString ls = pm == null ? Element as SharpKml.Dom.LineString : pm.Geometry as SharpKml.Dom.LineString;

            if (doc != null)
            {
                foreach (var feat in doc.Features)
                { //Iterate through each feature/placemark.
                }
            }
            else if (folder != null)
            {
                foreach (var feat in folder.Features)
                { //Iterate through each feature/placemark.
                }
            }
            else if (pm == null)
            { //If it is not a placemark. Might be uneccesary.
                if (style != null)
                {
                    if (style.Line != null)
                    {
                        // A line colour is only applied when the style actually sets one; the four
                        // channels are copied into a WPF colour and become the KML manager's
                        // colour for routes drawn after this point.
                        if (style.Line.Color.HasValue)
                        {
                            var cl = System.Windows.Media.Color.FromArgb(style.Line.Color.Value.Alpha, style.Line.Color.Value.Red, style.Line.Color.Value.Green, style.Line.Color.Value.Blue);
                            CStaticApp.cdapp.Map.Mission.kmlManager.LineColor = cl;
                        }
                    }
                }
                else
                {
                    if (polygon != null)
                    { // Just to be safe.
                        List<GMap.NET.PointLatLng> list = new List<GMap.NET.PointLatLng>();
                        // Only the outer boundary ring is read; any inner boundaries of the
                        // polygon are ignored.
                        foreach (var loc in polygon.OuterBoundary.LinearRing.Coordinates)
                        { //Iterrate through each loc in the placemark.
                            list.Add(new GMap.NET.PointLatLng(loc.Latitude, loc.Longitude));
                        }

                        // A polygon is passed as closed, while a line string below is passed as
                        // open.
                        AddRouteToMap(list, true);
                    }
                    else if (ls != null)
                    {  // Just to be safe.
                        List<GMap.NET.PointLatLng> list = new List<GMap.NET.PointLatLng>();
                        foreach (var loc in ls.Coordinates)
                        { //Iterrate through each loc in the placemark.
                            list.Add(new GMap.NET.PointLatLng(loc.Latitude, loc.Longitude));
                        }

                        AddRouteToMap(list, false);
                    }
                }
            }
        }

        /// <summary>
        /// Works like LoadDataFromKml: the same dialog, KMZ unpacking and snippet stripping, but it
        /// has no "flight_route" check, sends elements to processKMLMission, and shows the full
        /// exception text when something fails.
        /// </summary>
        private void LoadMissionFromKml()
        {
            using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openFileDialog.Filter = "Google Earth KML |*.kml;*.kmz";

                var result = openFileDialog.ShowDialog();
                string file = openFileDialog.FileName;

                if (file != "")
                {
                    try
                    {
                        string text = "";
                        string dir = "";
                        if (file.ToLower().EndsWith("kmz"))
                        {
                            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(file);
                            dir = Path.GetTempPath() + Path.DirectorySeparatorChar + Path.GetRandomFileName();
                            zip.ExtractAll(dir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                            var dirs = Directory.GetFiles(dir, "*.kml");

                            if (dirs.Length > 0)
                            {
                                file = dirs[0];
                                zip.Dispose();
                            }
                            else
                            {
                                zip.Dispose();
                                return;
                            }
                        }

                        StreamReader sr = new StreamReader(File.OpenRead(file));

                        text = sr.ReadToEnd();
                        sr.Close();
                        //if a foler delete folder

                        if (dir != "")
                            Directory.Delete(dir, true);

                        text = text.Replace("<Snippet/>", "");

                        SharpKml.Base.Parser parser = new SharpKml.Base.Parser();
                        parser.ElementAdded += processKMLMission;

                        parser.ParseString(text, false);
                    }
                    catch (Exception ex) { CustomMessageBox.Show("Bad KML File :" + ex.ToString()); } // let the user know what went wrong
                }
            }
        }

        /// <summary>
        /// Receives each element the parser reports during LoadMissionFromKml and sorts it by type
        /// with the same casts processKML uses.
        /// </summary>
        void processKMLMission(object sender, SharpKml.Base.ElementEventArgs e)
        {
            var element = e.Element;

            SharpKml.Dom.Document doc = element as SharpKml.Dom.Document;
            SharpKml.Dom.Placemark pm = element as SharpKml.Dom.Placemark;
            SharpKml.Dom.Folder folder = element as SharpKml.Dom.Folder;
            SharpKml.Dom.Polygon polygon = pm == null ? element as SharpKml.Dom.Polygon : pm.Geometry as SharpKml.Dom.Polygon;
            SharpKml.Dom.LineString ls = pm == null ? element as SharpKml.Dom.LineString : pm.Geometry as SharpKml.Dom.LineString;

            if (doc != null)
            {
                foreach (var feat in doc.Features)
                { //Iterate through each feature/placemark on the document.
                }
            }
            else if (folder != null)
            {
                foreach (var feat in folder.Features)
                {  //Iterate through each feature/placemark in the folder.
                }
            }
        }

        /// <summary>
        /// Add a route (line) to the map, given points, and whether its closed
        /// </summary>
        /// <param name="list"></param>
        /// <param name="closed"></param>
        private void AddRouteToMap(List<GMap.NET.PointLatLng> list, bool closed)
        {
            // A route needs at least two points, so null, empty and single-point lists are dropped
            // without touching the map.
            if (list != null && list.Count > 1)
            {
                // The map is recentred only when the KML manager reports that it accepted the
                // route.
                if (CStaticApp.cdapp.Map.Mission.kmlManager.AddRouteToMap(list, closed))
                {
                    //for centering
                    CStaticApp.cdapp.Map.mapControlBase.Position = getPolyCenter(list);
                }
            }
        }

        /// <summary>
        /// Get a center point from a Polygon
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static GMap.NET.PointLatLng getPolyCenter(List<GMap.NET.PointLatLng> list)
        {
            // An empty list gives a default PointLatLng instead of reading list[0].
            if (list.Count == 0)
                return new GMap.NET.PointLatLng();

            double ax, ay, bx, by;

            // Here ax and ay track the smallest and largest latitude, and bx and by the smallest
            // and largest longitude. All four start from the first point, so the loop can take
            // plain minimums and maximums.
            ax = ay = list[0].Lat;
            bx = by = list[0].Lng;

            foreach (var pll in list)
            {
                ax = Math.Min(ax, pll.Lat);
                ay = Math.Max(ay, pll.Lat);

                bx = Math.Min(bx, pll.Lng);
                by = Math.Max(by, pll.Lng);
            }

            // Returns the middle of the bounding box, not the average of the points. For (10,20),
            // (12,26) and (11,21) the box spans latitudes 10 to 12 and longitudes 20 to 26, giving
            // (11,23).
            return new GMap.NET.PointLatLng((ay + ax) / 2, (by + bx) / 2);
        }

        /// <summary>
        /// 获取飞控的FUM代码并解码
        /// </summary>
        public string getFumIdEncoded(FmuId fmuid = null, bool wait_forever = false)
        {
            // The fields start at zero, so if the link checks in the other overload fail, fmuid
            // receives these zero defaults.
            char prophet = '\0';
            sbyte product_version = 0;
            char part_code = '\0';
            char part_version = '\0';
            sbyte year = 0;
            sbyte month = 0;
            short serial_number = 0;

            string fmu = getFumIdEncoded(ref prophet, ref product_version, ref part_code, ref part_version, ref year, ref month, ref serial_number, wait_forever);
            // fmuid is filled even when the returned string is null or empty, so callers should
            // test the return value before trusting its fields.
            if (fmuid != null)
            {
                fmuid.Prophet = prophet;
                fmuid.ProductVersion = product_version;
                fmuid.PartCode = part_code;
                fmuid.PartVersion = part_version;
                fmuid.Year = year;
                fmuid.Month = month;
                fmuid.SerialNumber = serial_number;
            }

            return fmu;
        }

        /// <summary>
        /// Returns null when the port is closed, the app is not connected, link quality is zero,
        /// the device query fails or anything throws; otherwise it returns the encoded identity
        /// string, which can still be empty (see EncodeFmuId).
        /// </summary>
        public string getFumIdEncoded(ref char prophet, ref
            sbyte product_version, ref char part_code,
            ref char part_version, ref sbyte year,
            ref sbyte month, ref short serial_number, bool wait_forever = false)
        {
            try
            {
                if (!CStaticApp.comPort.BaseStream.IsOpen)
                    return null;

                if (!CStaticApp.IsConnected)
                    return null;

                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                    return null;

                // The ref outputs are reset before the query, so a failed read does not hand back
                // values left in the caller's variables from an earlier call.
                prophet = '\0';
                product_version = 0;
                part_code = '\0';
                part_version = '\0';
                year = 0;
                month = 0;
                serial_number = 0;

                var rt = CStaticApp.comPort.getFmuId(ref prophet, ref product_version, ref part_code, ref part_version, ref year, ref month, ref serial_number, wait_forever);
                if (!rt)
                    return null;

                string code = EncodeFmuId(prophet, product_version, part_code, part_version, year, month, serial_number);

                return code;
            }
            catch (Exception e)
            {
                // Errors are logged with message and stack trace and reported to the caller only
                // as null.
                log.Error(e.Message);
                log.Error(e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 获取飞控的飞控编码
        /// </summary>
        /// <returns></returns>
        public string getSNcode(bool wait_forever = false)
        {
            // Uses the same three link checks as getFumIdEncoded and returns null for any of them,
            // for a failed device read or for an exception; otherwise it returns the text the port
            // wrote into sn.
            try
            {
                if (!CStaticApp.comPort.BaseStream.IsOpen)
                    return null;

                if (!CStaticApp.IsConnected)
                    return null;

                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                    return null;

                string sn = "";
                var rt = CStaticApp.comPort.getSNcode(ref sn, wait_forever);

                if (!rt)
                    return null;

                return sn;
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                log.Error(e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 编码fum
        /// </summary>
        public string EncodeFmuId(char prophet, sbyte product_version,
            char part_code, char part_version,
            sbyte year, sbyte month, short serial_number)
        {
            try
            {
                // The fields are joined with zero padding: year and month to two digits and the
                // serial number to four. For prophet 'A', version 2, part 'B', part version 'C',
                // year 5, month 3 and serial 42 the result is "A2BC05030042".
                var code = string.Format("{0}{1}{2}{3}{4:00}{5:00}{6:0000}"
                        , prophet, product_version
                        , part_code, part_version, year, month, serial_number);
                // A zero year or month counts as no identity, so an empty string is returned even
                // though the code was already built.
                if (year == 0 || month == 0)
                    return "";

                return code;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 设置fum ，写飞控
        /// </summary>
        public bool setFmuId(char prophet, sbyte product_version,
                char part_code, char part_version,
                sbyte years, sbyte months, short serial_number)
        {
            // Writes the identity and then reads it back, accepting the write only when every one
            // of the seven fields matches. Up to three attempts are made, and a mismatch, a failed
            // read or an exception each use up one attempt.
            int retryCount = 3;
            while (retryCount > 0)
            {
                try
                {
                    CStaticApp.comPort.setFmuId(prophet, product_version, part_code, part_version, years, months, serial_number);
                    char prophet1 = '\0';
                    sbyte product_version1 = 0;
                    char part_code1 = '\0';
                    char part_version1 = '\0';
                    sbyte year1 = 0;
                    sbyte month1 = 0;
                    short serial_number1 = 0;
                    // The read-back passes false for waiting, unlike the getters, whose callers
                    // may choose to wait without limit.
                    var rt = CStaticApp.comPort.getFmuId(ref prophet1, ref product_version1, ref part_code1, ref part_version1, ref year1, ref month1, ref serial_number1, false);
                    if (!rt || (!(prophet == prophet1
                                        && product_version == product_version1
                                        && part_code == part_code1
                                        && part_version == part_version1
                                        && years == year1
                                        && months == month1
                                        && serial_number == serial_number1)))
                    {
                        retryCount--;
                        continue;
                    }
                    else
                        return true;
                }
                catch (Exception)
                {
                    retryCount--;
                    if (retryCount <= 0)
                        return false;
                }
            }
            // Reached after three mismatched or failed read-backs.
            return false;
        }

        /// <summary>
        /// 设置机体授权码，-1是错误值
        /// </summary>
        /// <param name="authcode"></param>
        /// <returns></returns>
        public int setAuthCode(string authcode, byte len)
        {
            // Returns -1 when the port is closed, the app is not connected, link quality is zero
            // or the call throws; otherwise it returns whatever comPort.setAuthCode returns for
            // this code and length.
            try
            {
                if (!CStaticApp.comPort.BaseStream.IsOpen)
                    return -1;

                if (!CStaticApp.IsConnected)
                    return -1;

                if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
                    return -1;

                return CStaticApp.comPort.setAuthCode(authcode, len, false);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private void PlaySound(string filename)
        {
            // A missing file is ignored; SoundPlayer.Play returns at once and does not wait for
            // the sound to finish.
            if (File.Exists(filename))
            {
                SoundPlayer player = new SoundPlayer(filename);
                player.Play();
            }
        }


        #region WPF-Control---------------------------------

        public UAV_Ctrl.WPF_Main UsrMain
        {
            get
            {
                // The control is built lazily on first read and has its Loaded handler hooked at
                // that point; an instance assigned through the setter is stored as it is.
                if (usrMain == null)
                {
                    usrMain = new UAV_Ctrl.WPF_Main();
                    usrMain.Loaded += winWPF_Loaded;
                }
                return usrMain;
            }
            set
            {
                usrMain = value;
            }
        }

        public System.Windows.Window WinWPF
        {
            get
            {
                return winWPF;
            }
            // Setting the window runs SetWinIni and then mainWin(false), so the window must be
            // assigned before the cached child controls set up in WinIniControls are used.
            set
            {
                winWPF = value;
                SetWinIni();
                mainWin(false);
            }
        }

        private void SetWinIni()
        {
            if (winWPF == null) return;
            // usrMain must exist before WinIniControls reads its child controls, so it is created
            // here the same way the UsrMain getter creates it.
            if (usrMain == null)
            {
                usrMain = new UAV_Ctrl.WPF_Main();
                usrMain.Loaded += winWPF_Loaded;
            }
            CStaticApp.instanceWPF = winWPF;
            // Makes the window borderless and maximized, with no title bar.
            winWPF.WindowStyle = System.Windows.WindowStyle.None;
            winWPF.WindowState = System.Windows.WindowState.Maximized;
            winWPF.BorderThickness = new System.Windows.Thickness(0);
            SetWinEvent();
            WinIniControls();
        }



        private void SetWinEvent()
        {
            if (winWPF == null) return;
            // 为Windows窗口绑定事件
            winWPF.Loaded += WinWPFLoaded;
            winWPF.Closing += WinWPFClosing;
            winWPF.KeyDown += WinWPFKeyDown;
            winWPF.PreviewKeyUp += WinWPFPreviewKeyUp;
        }
        private void WinWPFClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            WinCloseing();
        }
        private void WinWPFKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+Z and Ctrl+Y are handled before any pod key, and the call names the KeyUndo or
            // KeyRedo method below, passing true as its single argument.
            if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && (e.Key == System.Windows.Input.Key.Z || e.Key == System.Windows.Input.Key.Y))
            {
                CStaticApp.CallFuncParams(e.Key == System.Windows.Input.Key.Z ? "KeyUndo" : "KeyRedo", true);
                return;
            }
            // Pod keys only act while the pod control window exists. The two-key diagonals W/S
            // with A/D are tested before the single keys, so holding W and A sends code 6 rather
            // than a plain move up. Only the first matching branch runs for each key event.
            if (podControlWin != null)
            {
                if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.W)) && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.A)))
                {
                    podControlWin.interface_up_left_right(6);
                }
                else if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.W)) && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.D)))
                {
                    podControlWin.interface_up_left_right(7);
                }
                else if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.S)) && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.A)))
                {
                    podControlWin.interface_up_left_right(8);
                }
                else if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.S)) && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.D)))
                {
                    podControlWin.interface_up_left_right(9);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.F))
                {
                    podControlWin.interface_mode_track_on_off(true);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.E))
                {
                    // Zoom in and out pass the pod window's current view value, truncated to an
                    // integer.
                    podControlWin.interface_view_plus((int)podControlWin.view.Value);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Q))
                {
                    podControlWin.interface_view_sub((int)podControlWin.view.Value);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.W))
                {
                    podControlWin.interface_up();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.S))
                {
                    podControlWin.interface_down();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.A))
                {
                    podControlWin.interface_left();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.D))
                {
                    podControlWin.interface_right();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.J))
                {
                    podControlWin.interface_take_picture();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.G))
                {
                    podControlWin.interface_video_on_off(true);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.H))
                {
                    podControlWin.interface_video_on_off(false);
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.O))
                {
                    podControlWin.interface_laser_measure();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.R))
                {
                    podControlWin.interface_reset();
                }
                else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Space))
                {
                    podControlWin.interface_mode_track_on_off(false);
                }
            }
        }
        private void WinWPFPreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (podControlWin != null)
            {
                // Movement stops only when all four direction keys are released, so letting go of
                // one key of a diagonal keeps the pod moving.
                if (System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.W) &&
                    System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.S) &&
                    System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.A) &&
                    System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.D))
                {
                    podControlWin.interface_stop();
                }
                // The zoom or focus action stops only once both E and Q are up.
                if (System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.E) && System.Windows.Input.Keyboard.IsKeyUp(System.Windows.Input.Key.Q))
                {
                    podControlWin.interface_focus_view_stop();
                }
            }
        }

        private void WinWPFLoaded(object sender, System.Windows.RoutedEventArgs e)
        {    }

        private void WinIniControls()
        {
            // MainMap
            mapControl1 = usrMain.ctlMap;
            WPFTableTab = usrMain.ctlTab;
            //Tab面板中的飞行数据仪表盘
            WPF_FlightData = usrMain.ctlTab.WFlightData;
            WPF_StatusMessage = usrMain.ctlTab.WFlightData.GetWPFStatusMessage;
            //Tab面板中的起飞与降落相关面板
            startPointUserControlRef = usrMain.ctlTab.WFlyAndLand.GetStartPointUserControl;
            homePointUserControlRef = usrMain.ctlTab.WFlyAndLand.GetHomePointUserControl;
            loiterPointUserControlRef = usrMain.ctlMap.LoiterPointControl_control;
            loiterPointUserControlRef.init(mapControl1.Mission.loiterPointInfo.LoiterPointLine);
            // 航点动作--航线点列表
            LineGroupListCtl = usrMain.ctlTab.WLineGroupList;
            // The waypoint list's add and remove-all buttons are routed to this object's handlers.
            LineGroupListCtl.ClickAddWayPoint += btn_addWayPoint_Click;
            LineGroupListCtl.ClickRemvoeAllWaypPoint += btn_delAllWayPoint_Click;
            surveyUI = usrMain.ctlTab.WAerSur;
            strategicPlanningUI = usrMain.ctlTab.WStrategicPlanning;
            inspectionUI = usrMain.ctlTab.WpfInspection;
            //Tab面板的设置界面面板
            FlightSetOthers = usrMain.ctlTab.WSetting;
            // The settings panel reports changes to the safety fence switch and the fence radius
            // through these events.
            FlightSetOthers.EventEnSafeFence += EnSafeFence_CheckedChanged;
            FlightSetOthers.EventFenceRadius += FenceRadius_Changed;
            LookAfterMission = FlightSetOthers.GetLookAfterMission;
            lookAfterTakeoff = FlightSetOthers.GetLookAfterTakeoff;

            // Tab changes on the main tab control and on the planning tab control are both handled
            // by this object.
            WPFTableTab.GetTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(WPTableTabControl_SelectionChanged);
            WPFTableTab.GetPlanningTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(PlanningTabControl_SelectionChanged);
        }
        #endregion WPF-Control---------------------------------


        private bool CheckArgs(params object[] args)
        {
            // Reports true only when at least one argument was passed; a null or empty array makes
            // the caller do nothing.
            if (args == null || args.Length <= 0) return false;
            return true;
        }

        private void KeyUndo(params object[] args)
        {
            if (!CheckArgs(args)) { return; }
            try
            {
                // The first argument must be a bool; a wrong type, or any exception thrown by
                // Undo, is swallowed by the empty catch.
                var iscmd = (bool)args[0];
                Undo(iscmd);
            }
            catch { }
        }

        private void KeyRedo(params object[] args)
        {
            if (!CheckArgs(args)) { return; }
            try
            {
                // Same rule as KeyUndo: args[0] is cast to bool, and failures from the cast or
                // from Redo are swallowed.
                var iscmd = (bool)args[0];
                Redo(iscmd);
            }
            catch { }
        }

        /// <summary>
        /// Orders FileInfo objects by their full path with string CompareTo, not by any date, and
        /// puts null entries before all others. A non-null argument that is not a FileInfo throws
        /// an InvalidCastException.
        /// </summary>
        public class MyDateSorter : System.Collections.IComparer
        {
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x == null)
                {
                    return -1;
                }
                else if (y == null)
                {
                    return 1;
                }

                var first = (FileInfo)x;
                var second = (FileInfo)y;
                // CompareTo on strings uses the current culture, so "a.log" sorts before "B.log"
                // even though an ordinal comparison would put it after.
                return first.FullName.CompareTo(second.FullName);
            }
        }

    }






}
