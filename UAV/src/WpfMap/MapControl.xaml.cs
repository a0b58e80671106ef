/*
 * Hosts the GMap surface and turns mouse input into mission edits. A left press finds the marker
 * under the pointer and snapshots its data. Once the pointer moves past ClickTolerance, the drag
 * updates only the drawn Mission objects. The release commits to cdapp's lines, records one
 * history entry and uploads, calling Undo(false) when the upload is refused. Locate-mode clicks,
 * double clicks on empty map and right clicks on route segments reuse the same append, insert and
 * commit helpers. The rest drives overlays: quick buttons that forward to cdapp while active,
 * per-provider offset correction, tile prefetching, status lines and planning entries placed on
 * the shared context menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using log4net;
using UAV;
using UAV.Utilities;
using WpfMap.Marker;

namespace WpfMap
{
    /// <summary>
    /// The map view: the GMap surface with the mission drawn on it, the quick-command buttons, the
    /// side tool column and the overlays (measure, save map, offset correction, log playback,
    /// loiter point, landing helpers, warning line). Waypoints, home, start and loiter point are
    /// dragged here; a click in locate mode places the object chosen by locate_point.
    /// </summary>
    public partial class MapControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pixels the pointer may move between press and release and still count as a click.
        /// </summary>
        const double ClickTolerance = 3;

        /// <summary>
        /// Codes of locate_point: home, start, loiter point; 4 and up are waypoint id + 3.
        /// </summary>
        const int LocateHome = 0;
        /// <summary>
        /// Codes 1 and 3 match no branch in placeLocated, so they only clear the placement.
        /// </summary>
        const int LocateStart = 2;
        /// <summary>
        /// This code is tested before the waypoint branch, so it never moves waypoint 65529 even
        /// though it is 4 or more.
        /// </summary>
        const int LocateLoiter = 65532;
        /// <summary>
        /// Marks that no placement is armed. The only caller of placeLocated tests for it first, so
        /// it never reaches the negative insert branch there.
        /// </summary>
        const int LocateNone = int.MinValue;

        public WayPointMission Mission { get; set; }

        public ObservableCollection<ModelsM.Line> LineList { get; set; }

        /// <summary>
        /// Offset correction per map provider name: X bearing (deg), Y distance (m).
        /// </summary>
        public Dictionary<string, Point> mapOffset = new Dictionary<string, Point>();

        public int Zoom
        {
            // Reads round a fractional zoom; for example, 14.6 gives 15.
            get { return (int)Math.Round(mapControlBase.Zoom); }
            set
            {
                // Writes are kept at 1 or more and capped by MaxZoom when that is positive: 0
                // becomes 1, and 25 becomes 19 when MaxZoom is 19.
                int z = Math.Max(1, value);
                if (mapControlBase.MaxZoom > 0)
                {
                    z = Math.Min(z, mapControlBase.MaxZoom);
                }
                mapControlBase.Zoom = z;
            }
        }

        /// <summary>
        /// Set by locate_point and cleared by placeLocated or a right click. While armed, a left
        /// click places the object and a double click adds nothing.
        /// </summary>
        int locateCode = LocateNone;
        /// <summary>
        /// Applied to each new waypoint in createWayPoint, so additions match the last
        /// setWayPointMarkerVisible call.
        /// </summary>
        bool wayPointMarkerVisible = true;

        // drag of a marker
        object dragTarget;
        /// <summary>
        /// True when the press landed on a marker's ring, so moves change its radius in metres
        /// instead of its position.
        /// </summary>
        bool dragRadius;
        /// <summary>
        /// Set once the pointer passes ClickTolerance. A release without it commits nothing, so a
        /// plain click on a marker leaves lines and history untouched and uploads nothing.
        /// </summary>
        bool dragMoved;
        Point dragStart;

        /// <summary>
        /// Left-press position, also used to tell a locate click from a map drag.
        /// </summary>
        Point leftDownPoint;
        /// <summary>
        /// Right-press position. A release more than ClickTolerance away counts as a map drag and
        /// opens no menu.
        /// </summary>
        Point rightDownPoint;
        /// <summary>
        /// Geographic point of the last right click; the planning and place-marker entries build at
        /// this spot.
        /// </summary>
        PointLatLng contextMenuPosition;

        /// <summary>
        /// Created the first time the menu opens, and reinserted whenever the shared menu has lost
        /// them.
        /// </summary>
        MenuItem itemCreatePolygon;
        MenuItem itemStrategicPlanningPolygon;
        MenuItem itemInspectionPolygon;
        MenuItem itemAddPlaceMarker;
        /// <summary>
        /// Visibility choices set by the planning tabs, applied each time the menu opens.
        /// </summary>
        bool showCreatePolygon;
        bool showStrategicPlanningPolygon;
        bool showInspectionPolygon;

        DispatcherTimer statusTimer;

        public MapControl()
        {
            InitializeComponent();

            // EmptyProvider stays when the provider list is empty or absent, or when reading it
            // throws; the error is only logged.
            GMapProvider provider = GMapProviders.EmptyProvider;
            try
            {
                if (UAV.MapProviders.List != null && UAV.MapProviders.List.Count > 0)
                {
                    provider = UAV.MapProviders.List[0];
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            mapControlBase.MapProvider = provider;
            mapControlBase.CanDragMap = true;
            // Zoom is set before the zoom handler is attached and before Mission is created. The
            // handler dereferences Mission, so running it at this point would fail.
            Zoom = 15;
            mapControlBase.OnMapZoomChanged += mapControlBase_OnMapZoomChanged;
            mapControlBase.Markers.CollectionChanged += Markers_CollectionChanged;

            Mission = new WayPointMission(this);

            InitQuickButtons();
            tb_correctMapTip.Text = UAV.Properties.Resources.TextClickPlaneLoc;

            // The timer starts only through SetTcpUdpMqttStatusVisible.
            statusTimer = new DispatcherTimer();
            statusTimer.Interval = TimeSpan.FromSeconds(1);
            statusTimer.Tick += statusTimer_Tick;
        }

        #region 快捷按钮

        /// <summary>
        /// Gives the six quick buttons their looks; they start inactive until the first state
        /// update.
        /// </summary>
        private void InitQuickButtons()
        {
            // All six buttons share the same four styles and all start inactive, so their handlers
            // ignore clicks until something sets IsActive.
            UAV.WpfMapControl.StyledButtonCanvas[] buttons = { cmd_button1_resumeMission, cmd_button2_start_restart_mission, cmd_button3_gotoStartPoint,
                                                   cmd_button5_loiter_resumeMission, cmd_button6_check_arm_disarm, cmd_button7_land };
            foreach (UAV.WpfMapControl.StyledButtonCanvas b in buttons)
            {
                b.setNormalStyle(new SolidColorBrush(Color.FromArgb(0xB4, 0x20, 0x30, 0x40)), new Pen(new SolidColorBrush(Color.FromArgb(0xe6, 72, 96, 115)), 2), 2, 2);
                b.setHoverStyle(new SolidColorBrush(Color.FromArgb(0xE6, 0x30, 0x60, 0x90)), new Pen(new SolidColorBrush(Color.FromArgb(0xe6, 120, 160, 200)), 2), 2, 2);
                b.setClickStyle(new SolidColorBrush(Color.FromArgb(0xFF, 0x20, 0x80, 0x40)), new Pen(new SolidColorBrush(Color.FromArgb(0xe6, 120, 200, 140)), 2), 3, 3);
                b.setInactiveStyle(new SolidColorBrush(Color.FromArgb(0x66, 0x00, 0x00, 0x00)), new Pen(new SolidColorBrush(Color.FromArgb(0xe6, 72, 96, 115)), 2), 2, 2);
                b.IsActive = false;
            }
            cmd_button1_resumeMission.UserText = UAV.Properties.Resources.TextResumeMission;
            cmd_button2_start_restart_mission.UserText = UAV.Properties.Resources.TextStartMissin;
            cmd_button3_gotoStartPoint.UserText = UAV.Properties.Resources.TextGoToStart;
            cmd_button5_loiter_resumeMission.UserText = UAV.Properties.Resources.TextLoiterAtCurrentPoint;
            cmd_button6_check_arm_disarm.UserText = UAV.Properties.Resources.TextCheck;
            cmd_button7_land.UserText = UAV.Properties.Resources.TextReturnLand;
        }

        /// <summary>
        /// Each quick-button handler forwards to cdapp only while its button is active; an inactive
        /// button swallows the click.
        /// </summary>
        private void cmd_button1_resumeMission_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button1_resumeMission.IsActive)
            {
                CStaticApp.cdapp.cmd_resume_mission_Click(sender, e);
            }
        }

        private void cmd_button2_start_restart_mission_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button2_start_restart_mission.IsActive)
            {
                CStaticApp.cdapp.cmd_mission_Click(sender, e);
            }
        }

        private void cmd_button3_gotoStartPoint_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button3_gotoStartPoint.IsActive)
            {
                CStaticApp.cdapp.cmd_go_start_Click(sender, e);
            }
        }

        private void cmd_button5_loiter_resumeMission_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button5_loiter_resumeMission.IsActive)
            {
                CStaticApp.cdapp.cmd_hold_position_Click(sender, e);
            }
        }

        private void cmd_button6_check_arm_disarm_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button6_check_arm_disarm.IsActive)
            {
                CStaticApp.cdapp.BUT_armdisarm_Click(sender, e);
            }
        }

        private void cmd_button7_land_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cmd_button7_land.IsActive)
            {
                CStaticApp.cdapp.cmd_land_Click(sender, e);
            }
        }

        #endregion

        #region 叠加层

        public void showSaveMapControl()
        {
            saveMapControl.Visibility = Visibility.Visible;
        }

        public void QLANDDescendRateControlView(Visibility visibility)
        {
            grid_QLANDDescendRate.Visibility = visibility;
        }

        public void LandingParachuteAltView(Visibility visibility)
        {
            grid_LandingParachuteAlt.Visibility = visibility;
        }

        public void ShowMessageBox(string text)
        {
            tb_message.Text = text;
            border_message.Visibility = Visibility.Visible;
        }

        public void CloseMessageBox()
        {
            border_message.Visibility = Visibility.Collapsed;
        }

        public void SetRTKState(bool open, string rateText)
        {
            // Open shows the given rate text in green; closed shows "RTK --" in red.
            tb_rtkState.Text = "RTK " + (open ? rateText : "--");
            tb_rtkState.Foreground = open ? new SolidColorBrush(Color.FromRgb(0x66, 0xFF, 0x66)) : Brushes.Red;
        }

        public void SetRTKStatusVisible(bool visible)
        {
            tb_rtkState.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the link and MQTT state line, refreshed once a second while shown.
        /// </summary>
        public void SetTcpUdpMqttStatusVisible(bool visible)
        {
            tb_tcpUdpMqtt.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            // One immediate tick fills the line instead of leaving old text until the first second
            // passes.
            if (visible)
            {
                statusTimer_Tick(null, null);
                statusTimer.Start();
            }
            else
            {
                statusTimer.Stop();
            }
        }

        private void statusTimer_Tick(object sender, EventArgs e)
        {
            // Any failure, such as a null comPort raising NullReferenceException, is logged and
            // the previous text stays.
            try
            {
                // The link part is the stream's class name plus ON or OFF. MQTT counts as ON only
                // when there is a client that reports IsConnected.
                string link = CStaticApp.comPort.BaseStream.GetType().Name + (CStaticApp.comPort.BaseStream.IsOpen ? " ON" : " OFF");
                bool mqtt = CStaticApp.cdapp != null && CStaticApp.cdapp.mqttClient != null && CStaticApp.cdapp.mqttClient.IsConnected;
                tb_tcpUdpMqtt.Text = link + "   MQTT " + (mqtt ? "ON" : "OFF");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        #endregion

        #region 地图纠偏

        public Point GetMapOffset(string mapName)
        {
            Point pt;
            // A null or unknown map name gives (0, 0), which means no correction.
            if (mapName != null && mapOffset.TryGetValue(mapName, out pt))
            {
                return pt;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Stores the offset of one map; when that map is shown the projection takes it at once.
        /// </summary>
        public void SetMapOffset(string mapName, Point offset)
        {
            // The value is stored for any name. Only when it names the map on screen is it pushed
            // into the projection, with the tiles reloaded and the route redrawn so everything
            // shifts together.
            mapOffset[mapName] = offset;
            if (mapControlBase.MapProvider != null && mapControlBase.MapProvider.Name == mapName)
            {
                mapControlBase.MapProvider.Projection.CorrectOffsetBearing = offset.X;
                mapControlBase.MapProvider.Projection.CorrectOffsetDistance = offset.Y;
                SetCorrectOffsetStatus(offset.X, offset.Y);
                mapControlBase.ReloadMap();
                Mission.redrawPath();
            }
        }

        public void SetCorrectOffsetStatus(double bearing, double dist)
        {
            // A zero distance hides the label whatever the bearing. Otherwise the label reads, for
            // example, 12.5 m / 45.0° after the resource text.
            if (dist == 0)
            {
                tb_mapOffset.Visibility = Visibility.Collapsed;
                return;
            }
            tb_mapOffset.Text = string.Format("{0}: {1:0.0} m / {2:0.0}°", UAV.Properties.Resources.TextMapOffset, dist, bearing);
            tb_mapOffset.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Waits for a click on the spot of the map image where the aircraft really is.
        /// </summary>
        public void showCorrectMapControl()
        {
            grid_correctMap.Visibility = Visibility.Visible;
        }

        public void ResetMapCorrection()
        {
            // Zeroes the offset of the map on screen, then calls xmlmapoffset(true) just as a
            // manual correction does.
            SetMapOffset(mapControlBase.MapProvider.Name, new Point(0, 0));
            CStaticApp.cdapp.xmlmapoffset(true);
        }

        /// <summary>
        /// The aircraft is drawn at GPS + offset; the click shows where it should be, so the
        /// shift from the GPS position to the clicked point is added to the offset as a vector.
        /// </summary>
        private void grid_correctMap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Hidden first, so the overlay takes a single click per showCorrectMapControl call.
            grid_correctMap.Visibility = Visibility.Hidden;
            Point p = e.GetPosition(mapControlBase);
            PointLatLng clicked = mapControlBase.FromLocalToLatLng((int)p.X, (int)p.Y);
            PointLatLng plane = Mission.planeInfo.Position;
            // The bearing and distance from the aircraft's drawn position to the clicked point
            // form the new shift.
            double bearing = PointLatLngAlt.GetBearing(plane, clicked);
            double dist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(plane), new PointLatLngAlt(clicked));

            Point old = GetMapOffset(mapControlBase.MapProvider.Name);
            // Both offsets are split into north and east components and added. Example: an old
            // offset of 10 m at 90° (north 0, east 10) plus a click 10 m at 0° (north 10) gives
            // north 10 and east 10, so about 14.14 m at 45°.
            double north = old.Y * Math.Cos(old.X * Math.PI / 180) + dist * Math.Cos(bearing * Math.PI / 180);
            double east = old.Y * Math.Sin(old.X * Math.PI / 180) + dist * Math.Sin(bearing * Math.PI / 180);
            double newDist = Math.Sqrt(north * north + east * east);
            // Atan2 yields -180..180; adding 360 and taking the remainder maps this to 0..360, so
            // -90 becomes 270.
            double newBearing = (Math.Atan2(east, north) * 180 / Math.PI + 360) % 360;

            // SetMapOffset applies the new value at once because it is for the current provider.
            SetMapOffset(mapControlBase.MapProvider.Name, new Point(newBearing, newDist));
            CStaticApp.cdapp.xmlmapoffset(true);
        }

        private void grid_correctMap_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            grid_correctMap.Visibility = Visibility.Hidden;
            // A right click leaves the offset unchanged, and marking it handled stops the event
            // from routing further.
            e.Handled = true;
        }

        #endregion

        #region 离线地图

        /// <summary>
        /// Fetches the tiles of the area for every level from startLevel to endLevel.
        /// </summary>
        public void StartSaveMap(PointLatLng topLeft, PointLatLng bottomRight, int startLevel, int endLevel)
        {
            // Any two opposite corners work: corners (30, 120) and (31, 119) give top 31, bottom
            // 30, left 119 and right 120.
            double top = Math.Max(topLeft.Lat, bottomRight.Lat);
            double bottom = Math.Min(topLeft.Lat, bottomRight.Lat);
            double left = Math.Min(topLeft.Lng, bottomRight.Lng);
            double right = Math.Max(topLeft.Lng, bottomRight.Lng);
            // RectLatLng takes the top-left corner, then the width in longitude and the height in
            // latitude.
            RectLatLng area = new RectLatLng(top, left, right - left, top - bottom);
            // An empty area shows a message and prefetches nothing.
            if (area.IsEmpty)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPlsSelCorrArea);
                return;
            }
            // Levels run from low to high even when given in reverse. Each level gets its own
            // prefetcher, and only the highest one shows the completion message; levels 14 to 12
            // start three prefetchers, with the message on 14.
            for (int i = Math.Min(startLevel, endLevel); i <= Math.Max(startLevel, endLevel); i++)
            {
                TilePrefetcher prefetcher = new TilePrefetcher();
                prefetcher.ShowCompleteMessage = i == Math.Max(startLevel, endLevel);
                prefetcher.Start(area, i, mapControlBase.MapProvider, 100);
            }
        }

        #endregion

        #region 航点

        public WayPoint getWayPointById(int id)
        {
            // Linear search by Id. Ids are 1-based here, since appendWayPoint numbers a new line
            // Count + 1. Returns null when no waypoint has the id.
            foreach (WayPoint wp in Mission.wayPointList)
            {
                if (wp.Id == id)
                {
                    return wp;
                }
            }
            return null;
        }

        private WayPoint createWayPoint(PointLatLng p, ModelsM.Line line)
        {
            // A direction of 1 stays 1, and any other stored value, such as 0 or 2, draws as -1.
            return createWayPoint(p, line.radius, line.direction == 1 ? 1 : -1, line.hight, line.photoDist, line.minAngular, line.lineType, line.hightType);
        }

        private WayPoint createWayPoint(PointLatLng p, int radius, int dir, int alt, float photoDist, int minAngular, int lineType, int hightType)
        {
            WayPoint wp = new WayPoint(this, p, radius, dir, alt, photoDist, minAngular, lineType, hightType);
            // Both marker parts follow the visibility toggle.
            Visibility v = wayPointMarkerVisible ? Visibility.Visible : Visibility.Hidden;
            wp.Wpm.Visibility = v;
            wp.Wpim.Visibility = v;
            return wp;
        }

        /// <summary>
        /// Draws a waypoint for a line already in LineList (file, aircraft download).
        /// </summary>
        public void addWayPoint(PointLatLng p, ModelsM.Line line, int radius, int dir, int alt, float photoDist, int minAngular, int lineType, int hightType, int task, int altcontrol)
        {
            // Only draws; LineList and history are not touched here.
            Mission.addWayPoint(createWayPoint(p, radius, dir, alt, photoDist, minAngular, lineType, hightType));
        }

        /// <summary>
        /// Draws a waypoint for a line already in LineList.
        /// </summary>
        public void addWayPoint(ModelsM.Line line)
        {
            PointLatLng p = new PointLatLng(double.Parse(line.lat), double.Parse(line.lng));
            Mission.addWayPoint(createWayPoint(p, line));
        }

        /// <summary>
        /// Puts a line back at its id, in LineList, the list panel and the map (undo of a delete,
        /// redo of an add or insert).
        /// </summary>
        public void insertMission(ModelsM.Line line)
        {
            // cdapp inserts the line and returns it, and the map then draws the returned line.
            ModelsM.Line newLine = CStaticApp.cdapp.InsertLineList(line);
            PointLatLng p = new PointLatLng(double.Parse(newLine.lat), double.Parse(newLine.lng));
            WayPoint wp = createWayPoint(p, newLine);
            // An id beyond the drawn waypoints is appended; any other id is inserted at that
            // position. With five drawn, id 6 appends and id 3 inserts as the third.
            if (newLine.id > Mission.wayPointList.Count)
            {
                Mission.addWayPoint(wp);
            }
            else
            {
                Mission.insertWayPoint(newLine.id, wp);
            }
        }

        public void changeWayPointInfo(int id, double lat, double lng, int radius, int dir, int alt, float photoDist)
        {
            WayPoint wp = getWayPointById(id);
            // An id with no drawn waypoint changes nothing.
            if (wp == null)
            {
                return;
            }
            wp.WayPointPosition = new PointLatLng(lat, lng);
            wp.WayPointRadius = radius;
            wp.Direction = dir;
            wp.Alt = alt;
            wp.PhotoDist = photoDist;
            // Undo/redo of a row edit: the other drawn fields follow the line just restored.
            ModelsM.Line line = CStaticApp.cdapp.getLineById(id);
            if (line != null)
            {
                wp.WayPointType = line.lineType;
                wp.MinAngular = line.minAngular;
                wp.HeightType = line.hightType;
            }
        }

        public void changeStartPointInfo(double lat, double lng, int radius, int dir, int alt)
        {
            // Changes only the drawn start point; lines, history and uploads are left alone.
            StartPointInfo sp = Mission.startPointInfo;
            sp.Position = new PointLatLng(lat, lng);
            sp.Radius = radius;
            sp.Direction = dir;
            sp.Alt = alt;
        }

        public void changeHomeInfo(double lat, double lng, int radius, int dir, int alt)
        {
            HomeInfo hi = Mission.homeInfo;
            hi.Position = new PointLatLng(lat, lng);
            hi.HomeRadius = radius;
            hi.Direction = dir;
            hi.Alt = alt;
        }

        /// <summary>
        /// Takes home and its landing loiter circle from the land line and redraws both legs.
        /// </summary>
        public void changeHomeInfo(UAV.valrelio.LandLine landLine)
        {
            HomeInfo hi = Mission.homeInfo;
            // Direction maps as it does for waypoints: 1 stays 1, and anything else becomes -1.
            changeHomeInfo(double.Parse(landLine.lat), double.Parse(landLine.lng), landLine.radius, landLine.direction == 1 ? 1 : -1, landLine.hight);
            hi.LandingLoiterPointRadius = landLine.landingLoiterPointRadius;
            hi.LandingLoiterPointDistance = landLine.landingLoiterPointDistance;
            hi.LandingLoiterPointHeight = landLine.landingLoiterPointHeight;
            hi.ParachuteeHeight = landLine.parachuteeHeight;
            hi.Bearing = landLine.landingLoiterPointBearing;
            // Both paths are redrawn after every landing field is set, so the drawing uses the
            // complete new values.
            hi.reDrawPath();
            hi.reDrawLandingPath(false);
            // With no waypoints the start point's path is redrawn as well, matching redrawHome.
            if (Mission.wayPointList.Count == 0)
            {
                Mission.startPointInfo.reDrawPath();
            }
        }

        public void changeLandingLoiterPoint(double bearing)
        {
            Mission.homeInfo.Bearing = bearing;
        }

        public void setSelected(int id)
        {
            foreach (WayPoint wp in Mission.wayPointList)
            {
                // Only the waypoint with the given id is selected, or none when no id matches; the
                // path redraw then shows the change.
                wp.IsSelected = wp.Id == id;
            }
            Mission.redrawPath();
        }

        public void setWayPointMarkerVisible(bool visible)
        {
            // Stored so that waypoints created later follow the same setting.
            wayPointMarkerVisible = visible;
            Visibility v = visible ? Visibility.Visible : Visibility.Hidden;
            foreach (WayPoint wp in Mission.wayPointList)
            {
                wp.Wpm.Visibility = v;
                wp.Wpim.Visibility = v;
            }
        }

        /// <summary>
        /// A new line copies the settings of template, or of the last line, or the start height
        /// with a 110 m clockwise circle when the route is empty.
        /// </summary>
        private ModelsM.Line newLine(PointLatLng p, ModelsM.Line template, int id)
        {
            ModelsM.Line l;
            // Without a template the last line is used, so a new point copies the previous point's
            // settings.
            if (template == null && CStaticApp.cdapp.LineList.Count > 0)
            {
                template = CStaticApp.cdapp.LineList[CStaticApp.cdapp.LineList.Count - 1];
            }
            if (template != null)
            {
                l = new ModelsM.Line(template);
            }
            else
            {
                l = new ModelsM.Line();
                // For an empty route the height comes from the start line: 150 stays 150, while 0
                // or less becomes 100.
                l.hight = CStaticApp.cdapp.startLine.hight > 0 ? CStaticApp.cdapp.startLine.hight : 100;
                l.hightType = CStaticApp.cdapp.startLine.hightType;
                l.radius = 110;
                l.direction = 1;
                l.commandID = (int)MAVLink.MAV_CMD.WAYPOINT;
                l.autoNext = 1;
                l.lineType = 1;
            }
            // The id and coordinates always override the copied values. Coordinates are written
            // with seven decimals, so 30.5 becomes "30.5000000".
            l.id = id;
            l.lat = p.Lat.ToString("0.0000000");
            l.lng = p.Lng.ToString("0.0000000");
            return l;
        }

        /// <summary>
        /// Appends a waypoint at p, records it and uploads it; a refused upload is undone.
        /// </summary>
        private void appendWayPoint(PointLatLng p, ModelsM.Line template)
        {
            // A new line gets the next id, for example 5 when four lines exist.
            ModelsM.Line l = newLine(p, template, CStaticApp.cdapp.LineList.Count + 1);
            ModelsM.Line added = CStaticApp.cdapp.AddLineList(l.lat, l.lng, l.hight, l.commandID, l.radius, l.direction, l.hightType, l.altitude, l.autoNext,
                l.action, l.photoDist, l.minAngular, l.lineType, l.task, l.altcontrol);
            // The waypoint is drawn from the line cdapp returns, which keeps the map and the list
            // in step.
            Mission.addWayPoint(createWayPoint(p, added));
            // The history entry is recorded before the upload, so Undo(false) on a refused upload
            // removes exactly this addition.
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.ADD, new ModelsM.Line(added), null);
            if (!CStaticApp.cdapp.updateWP(added.id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        /// <summary>
        /// Inserts a waypoint at p so that it gets id (the old id and later move up one).
        /// </summary>
        private void insertWayPoint(int id, PointLatLng p, ModelsM.Line template)
        {
            // An id past the end appends instead: with five lines, id 6 goes to appendWayPoint.
            if (id > CStaticApp.cdapp.LineList.Count)
            {
                appendWayPoint(p, template);
                return;
            }
            // cdapp moves the later lines up one while the map inserts the waypoint at the same
            // id.
            ModelsM.Line inserted = CStaticApp.cdapp.InsertLineList(newLine(p, template, id));
            Mission.insertWayPoint(id, createWayPoint(p, inserted));
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.INSERT, new ModelsM.Line(inserted), null);
            // An insert uploads with the negated id and an append with the id itself. A refused
            // upload is rolled back through the history entry just added.
            if (!CStaticApp.cdapp.updateWP(-id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        /// <summary>
        /// Adds a waypoint bearingDeg/distM from waypoint wpIndex + 1 (from home when there is
        /// none); appended at the end or inserted right after that waypoint. wpType 0 point, 1
        /// circle.
        /// </summary>
        public void addWaypointByRelCoords(double bearingDeg, double distM, int wpType, int wpIndex, bool append)
        {
            // wpIndex is 0-based, so 2 refers to waypoint 3. A negative index, or an id with no
            // drawn waypoint, measures from home and appends.
            WayPoint reference = wpIndex >= 0 ? getWayPointById(wpIndex + 1) : null;
            PointLatLng origin = reference != null ? reference.WayPointPosition : Mission.homeInfo.Position;
            PointLatLng p = new PointLatLngAlt(origin).newpos(bearingDeg, distM);
            ModelsM.Line template = reference != null ? CStaticApp.cdapp.getLineById(reference.Id) : null;
            // newLine fills in defaults and coordinates; its id of 0 is replaced later by the
            // append or insert.
            template = newLine(p, template, 0);
            // Only types 0 and 1 override; any other value keeps the template's line type.
            if (wpType == 0 || wpType == 1)
            {
                template.lineType = wpType;
            }
            // Example: wpIndex 2, 90° and 100 m put a point 100 m east of waypoint 3. Unless
            // append is set, the point is inserted as waypoint 4.
            if (append || reference == null)
            {
                appendWayPoint(p, template);
            }
            else
            {
                insertWayPoint(reference.Id + 1, p, template);
            }
            // The map recentres on the new point.
            mapControlBase.Position = p;
        }

        /// <summary>
        /// Arms a one-shot placement: the next click on the map moves home (0), the start point
        /// (2) or the loiter point (65532), inserts a waypoint before -code, or, for code id + 3,
        /// moves waypoint id (appends one when id is past the end).
        /// </summary>
        public void locate_point(int code)
        {
            locateCode = code;
            // The cross cursor marks the armed state until a click places the object or a right
            // click cancels.
            mapControlBase.Cursor = Cursors.Cross;
            this.Focus();
        }

        private void placeLocated(PointLatLng p)
        {
            int code = locateCode;
            // The code is cleared before acting, so placement is one-shot even if an action below
            // throws.
            locateCode = LocateNone;
            mapControlBase.Cursor = null;
            if (code == LocateHome)
            {
                moveHome(p);
                commitHome();
            }
            else if (code == LocateStart)
            {
                moveStart(p);
                commitStart();
            }
            else if (code == LocateLoiter)
            {
                Mission.loiterPointInfo.Position = p;
                // The loiter marker is added only once; later placements just move it.
                if (!mapControlBase.Markers.Contains(Mission.loiterPointInfo.Lpm.GMarker))
                {
                    mapControlBase.Markers.Add(Mission.loiterPointInfo.Lpm.GMarker);
                }
                grid_LoiterPointControl.Visibility = Visibility.Visible;
            }
            else if (code < 0)
            {
                // Negative codes insert: -3 places a new waypoint 3 and pushes the old one to 4.
                insertWayPoint(-code, p, null);
            }
            else if (code >= 4)
            {
                // Example: code 7 moves waypoint 4. If that waypoint doesn't exist, a new waypoint
                // is appended with the next id instead.
                int id = code - 3;
                WayPoint wp = getWayPointById(id);
                if (wp == null)
                {
                    appendWayPoint(p, null);
                }
                else
                {
                    // The old line is copied before the move because commitWayPoint records it as
                    // the history's previous value.
                    ModelsM.Line old = new ModelsM.Line(CStaticApp.cdapp.getLineById(id));
                    moveWayPoint(wp, p);
                    commitWayPoint(wp, old);
                }
            }
        }

        #endregion

        #region 拖动

        private void moveWayPoint(WayPoint wp, PointLatLng p)
        {
            // Only the drawing changes here. Drags call this on every move, and the line data is
            // written later in commitWayPoint.
            wp.WayPointPosition = p;
            Mission.changeWayPoint(wp.Id);
        }

        private void commitWayPoint(WayPoint wp, ModelsM.Line old)
        {
            // The radius is truncated to whole metres; for example, 110.6 becomes 110.
            CStaticApp.cdapp.ChangeLinePoint(wp.Id, wp.WayPointPosition.Lat, wp.WayPointPosition.Lng, (int)wp.WayPointRadius);
            ModelsM.Line line = CStaticApp.cdapp.getLineById(wp.Id);
            // Without both lines, no history entry or upload follows, although the line was
            // already changed above.
            if (line == null || old == null)
            {
                return;
            }
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.CHANGE, old, new ModelsM.Line(line));
            // A refused upload undoes the history entry just recorded.
            if (!CStaticApp.cdapp.updateWP(wp.Id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        private void moveStart(PointLatLng p)
        {
            Mission.startPointInfo.Position = p;
            Mission.startPointInfo.reDrawPath();
        }

        /// <summary>
        /// Start line state taken at the left press of a start-point drag, used as the history's
        /// old value.
        /// </summary>
        private UAV.valrelio.StartLine startBeforeDrag;

        private void commitStart()
        {
            // A locate placement has no press snapshot. The current startLine still holds the old
            // value then, because moveStart changes only the drawing.
            UAV.valrelio.StartLine old = startBeforeDrag ?? new UAV.valrelio.StartLine(CStaticApp.cdapp.startLine);
            startBeforeDrag = null;
            StartPointInfo sp = Mission.startPointInfo;
            CStaticApp.cdapp.changeStartPoint(sp.Position.Lat, sp.Position.Lng, (int)sp.Radius);
            // The new value is stored as a copy, so later edits to startLine don't alter the
            // history entry.
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.StartPoint, OperationHistory.OperationType.CHANGE, old, new UAV.valrelio.StartLine(CStaticApp.cdapp.startLine));
            if (!CStaticApp.cdapp.updateStart())
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        private void moveHome(PointLatLng p)
        {
            Mission.homeInfo.Position = p;
            redrawHome();
        }

        /// <summary>
        /// Redraws home's own path and its landing path together.
        /// </summary>
        private void redrawHome()
        {
            Mission.homeInfo.reDrawPath();
            Mission.homeInfo.reDrawLandingPath(false);
            if (Mission.wayPointList.Count == 0)
            {
                Mission.startPointInfo.reDrawPath();
            }
        }

        /// <summary>
        /// Land line state taken at the press on home or on the landing circle, used as the
        /// history's old value.
        /// </summary>
        private UAV.valrelio.LandLine homeBeforeDrag;

        /// <summary>
        /// Home and its landing loiter circle are both in the land line; one history entry and
        /// one upload cover the change.
        /// </summary>
        private void commitHome()
        {
            UAV.valrelio.LandLine old = homeBeforeDrag ?? new UAV.valrelio.LandLine(CStaticApp.cdapp.landLine);
            homeBeforeDrag = null;
            HomeInfo hi = Mission.homeInfo;
            UAV.valrelio.LandLine ll = CStaticApp.cdapp.landLine;
            // The bearing and radius come from the drawn circle; the radius is truncated to whole
            // metres.
            ll.landingLoiterPointBearing = hi.Bearing;
            ll.landingLoiterPointRadius = (int)hi.LandingLoiterPointRadius;
            // updateLand sends the circle centre, which moved with home or the bearing.
            ll.landingLoiterPointLat = hi.LandingLoiterPointPosition.Lat.ToString("0.0000000");
            ll.landingLoiterPointLng = hi.LandingLoiterPointPosition.Lng.ToString("0.0000000");
            // The home radius passed is the land line's own, so a home drag never changes it.
            CStaticApp.cdapp.changeHomePoint(hi.Position.Lat, hi.Position.Lng, ll.radius);
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.HomePoint, OperationHistory.OperationType.CHANGE, old, new UAV.valrelio.LandLine(ll));
            if (!CStaticApp.cdapp.updateHome())
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        /// <summary>
        /// Finds the marker (if any) under the pressed element; a press on a marker's ring
        /// ("arc_draw") drags its radius instead of its position.
        /// </summary>
        private object findDragTarget(DependencyObject source, out bool radius)
        {
            // The walk starts at the pressed element and climbs up to the map. Passing an element
            // named arc_draw marks a ring press, and the first marker found decides the target.
            radius = false;
            while (source != null && source != mapControlBase)
            {
                FrameworkElement fe = source as FrameworkElement;
                if (fe != null && fe.Name == "arc_draw")
                {
                    radius = true;
                }
                if (source is WayPointMarker)
                {
                    // A waypoint marker yields its owning WayPoint, home and start yield their
                    // Mission objects, and the landing circle yields the marker itself.
                    return ((WayPointMarker)source).Parent;
                }
                if (source is HomeMarker)
                {
                    return Mission.homeInfo;
                }
                if (source is LandingLoiterPointMarker)
                {
                    return source;
                }
                if (source is StartPointMarker)
                {
                    return Mission.startPointInfo;
                }
                if (source is LoiterPointMarker)
                {
                    return Mission.loiterPointInfo;
                }
                // Visual and Visual3D parents come from the visual tree; other elements, such as
                // text content, fall back to the logical tree.
                source = (source is Visual || source is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            // A ring seen with no marker above it doesn't count.
            radius = false;
            return null;
        }

        private void MapControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview handlers run before the map's own, so the target and snapshots exist before
            // any drag move.
            leftDownPoint = e.GetPosition(mapControlBase);
            dragMoved = false;
            dragTarget = findDragTarget(e.OriginalSource as DependencyObject, out dragRadius);
            dragStart = leftDownPoint;
            // Each target type keeps a snapshot of its data for the history entry written on
            // release. The landing circle shares home's snapshot because both live in the land
            // line.
            if (dragTarget is WayPoint)
            {
                ModelsM.Line line = CStaticApp.cdapp.getLineById(((WayPoint)dragTarget).Id);
                wayPointBeforeDrag = line != null ? new ModelsM.Line(line) : null;
            }
            else if (dragTarget is StartPointInfo)
            {
                startBeforeDrag = new UAV.valrelio.StartLine(CStaticApp.cdapp.startLine);
            }
            else if (dragTarget is HomeInfo || dragTarget is LandingLoiterPointMarker)
            {
                homeBeforeDrag = new UAV.valrelio.LandLine(CStaticApp.cdapp.landLine);
            }
        }

        private ModelsM.Line wayPointBeforeDrag;

        private void MapControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Nothing happens unless a marker was pressed and the left button is still down.
            if (dragTarget == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point pos = e.GetPosition(mapControlBase);
            // Example: after a press at (100, 100), a move to (102, 101) is ignored. Reaching
            // (104, 100) starts the drag, and after that every move counts.
            if (!dragMoved && Math.Abs(pos.X - dragStart.X) < ClickTolerance && Math.Abs(pos.Y - dragStart.Y) < ClickTolerance)
            {
                return;
            }
            dragMoved = true;
            PointLatLng p = mapControlBase.FromLocalToLatLng((int)pos.X, (int)pos.Y);

            if (dragTarget is WayPoint)
            {
                WayPoint wp = (WayPoint)dragTarget;
                if (dragRadius)
                {
                    // Ring drags set the radius to the rounded distance in metres from centre to
                    // pointer, never below 1.
                    wp.WayPointRadius = Math.Max(1, Math.Round(PointLatLngAlt.GetDistance2(new PointLatLngAlt(wp.WayPointPosition), new PointLatLngAlt(p))));
                    Mission.changeWayPoint(wp.Id);
                }
                else
                {
                    moveWayPoint(wp, p);
                }
            }
            else if (dragTarget is StartPointInfo)
            {
                if (dragRadius)
                {
                    Mission.startPointInfo.Radius = Math.Max(1, Math.Round(PointLatLngAlt.GetDistance2(new PointLatLngAlt(Mission.startPointInfo.Position), new PointLatLngAlt(p))));
                    Mission.startPointInfo.reDrawPath();
                }
                else
                {
                    moveStart(p);
                }
            }
            else if (dragTarget is HomeInfo)
            {
                moveHome(p);
            }
            else if (dragTarget is LandingLoiterPointMarker)
            {
                HomeInfo hi = Mission.homeInfo;
                if (dragRadius)
                {
                    hi.LandingLoiterPointRadius = Math.Max(1, Math.Round(PointLatLngAlt.GetDistance2(new PointLatLngAlt(hi.LandingLoiterPointPosition), new PointLatLngAlt(p))));
                }
                else
                {
                    // Dragging the circle body changes the landing bearing through CalBearing
                    // rather than moving home.
                    hi.CalBearing(p);
                }
                redrawHome();
            }
            else if (dragTarget is LoiterPointInfo)
            {
                if (dragRadius)
                {
                    Mission.loiterPointInfo.Radius = Math.Max(1, Math.Round(PointLatLngAlt.GetDistance2(new PointLatLngAlt(Mission.loiterPointInfo.Position), new PointLatLngAlt(p))));
                }
                else
                {
                    Mission.loiterPointInfo.Position = p;
                }
            }
            // Marking the move handled keeps the map from panning under a dragged marker.
            e.Handled = true;
        }

        private void MapControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // dragTarget is cleared first so the next press starts fresh even if a commit throws.
            object target = dragTarget;
            dragTarget = null;
            if (target == null || !dragMoved)
            {
                return;
            }
            dragMoved = false;
            // Commit errors are logged instead of escaping the mouse handler.
            try
            {
                if (target is WayPoint)
                {
                    commitWayPoint((WayPoint)target, wayPointBeforeDrag);
                }
                else if (target is StartPointInfo)
                {
                    commitStart();
                }
                else if (target is HomeInfo || target is LandingLoiterPointMarker)
                {
                    commitHome();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            wayPointBeforeDrag = null;
        }

        #endregion

        #region 地图鼠标

        private void mapControlBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A second press within the system double-click time arrives with ClickCount 2 and is
            // passed to the double-click handler.
            this.Focus();
            // The map is a Canvas, which has no MouseDoubleClick event.
            if (e.ClickCount == 2)
            {
                mapControlBase_MouseDoubleClick(sender, e);
            }
        }

        private void mapControlBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Left releases are used only while a placement is armed.
            if (locateCode == LocateNone)
            {
                return;
            }
            Point p = e.GetPosition(mapControlBase);
            // A drag of the map is not a click.
            if (Math.Abs(p.X - leftDownPoint.X) > ClickTolerance || Math.Abs(p.Y - leftDownPoint.Y) > ClickTolerance)
            {
                return;
            }
            placeLocated(mapControlBase.FromLocalToLatLng((int)p.X, (int)p.Y));
            e.Handled = true;
        }

        /// <summary>
        /// A double click on empty map appends a waypoint there.
        /// </summary>
        private void mapControlBase_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only left double clicks with no placement armed add points.
            if (e.ChangedButton != MouseButton.Left || locateCode != LocateNone)
            {
                return;
            }
            bool radius;
            // A double click on a marker adds nothing.
            if (findDragTarget(e.OriginalSource as DependencyObject, out radius) != null)
            {
                return;
            }
            Point p = e.GetPosition(mapControlBase);
            appendWayPoint(mapControlBase.FromLocalToLatLng((int)p.X, (int)p.Y), null);
            e.Handled = true;
        }

        /// <summary>
        /// The map's own command buttons run the menu command named by their Tag.
        /// </summary>
        private void MapCommand_ClickEvent(object sender, RoutedEventArgs e)
        {
            // The Tag must hold a command name string; the cast throws for any other non-null Tag.
            CStaticApp.CallFunc((string)((FrameworkElement)sender).Tag);
        }

        private void mapControlBase_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel zoom redraws the route right away.
            Mission.redrawPath();
        }

        private void mapControlBase_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            rightDownPoint = e.GetPosition(mapControlBase);
        }

        /// <summary>
        /// Opens the application menu (CDynamicApp.cMenuWpf) unless the click was on an element
        /// with its own menu, or the right button dragged the map; Escape-like cancel of locate
        /// mode is a right click too.
        /// </summary>
        private void mapControlBase_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right click while a placement is armed only cancels it.
            if (locateCode != LocateNone)
            {
                locateCode = LocateNone;
                mapControlBase.Cursor = null;
                e.Handled = true;
                return;
            }
            Point p = e.GetPosition(mapControlBase);
            if (Math.Abs(p.X - rightDownPoint.X) > ClickTolerance || Math.Abs(p.Y - rightDownPoint.Y) > ClickTolerance)
            {
                return;
            }
            DependencyObject source = e.OriginalSource as DependencyObject;
            // If an element on the way up has its own ContextMenu, the application menu stays
            // closed so that element's menu can show.
            while (source != null && source != mapControlBase)
            {
                FrameworkElement fe = source as FrameworkElement;
                if (fe != null && fe.ContextMenu != null)
                {
                    return;
                }
                source = (source is Visual) ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            // With no cdapp or no application menu, no menu opens.
            if (CStaticApp.cdapp == null || CStaticApp.cdapp.cMenuWpf == null)
            {
                return;
            }
            // Stored before opening, so the menu handlers create areas and markers at the clicked
            // spot.
            contextMenuPosition = mapControlBase.FromLocalToLatLng((int)p.X, (int)p.Y);
            ContextMenu menu = CStaticApp.cdapp.cMenuWpf;
            updatePlanningMenuItems(menu);
            menu.PlacementTarget = mapControlBase;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            menu.IsOpen = true;
            e.Handled = true;
        }

        private void mapControlBase_OnMapZoomChanged()
        {
            // Route lines and image dot sets are rebuilt for the new zoom.
            foreach (GMapMarker m in mapControlBase.Markers)
            {
                if (m is RouteLineMarker || m is ImagePointsMarker)
                {
                    ((GMapPolygon)m).RegenerateShape(mapControlBase);
                }
            }
            // The plane's redraw gets true when its marker is off the map or not visible.
            Mission.planeInfo.reDrawPath(!mapControlBase.Markers.Contains(Mission.planeInfo.Pm.GMarker) || Mission.planeInfo.Pm.Visibility != Visibility.Visible);
            Mission.redrawPath();
            Mission.InvalidatePhotoViewArea();
        }

        /// <summary>
        /// Lines and dot sets are drawn when they are put on the map.
        /// </summary>
        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions matter; removals and resets are ignored.
            if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems == null)
            {
                return;
            }
            foreach (object item in e.NewItems)
            {
                // Route lines that already have a shape are skipped. For example, a line from
                // KmlManager.AddRouteToMap is skipped because that method builds the shape before
                // adding it.
                if (item is RoutePointsMarker || item is ImagePointsMarker || (item is RouteLineMarker && ((RouteLineMarker)item).Shape == null))
                {
                    ((GMapPolygon)item).RegenerateShape(mapControlBase);
                }
            }
        }

        private void MapControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Nothing is redrawn while Mission is null.
            if (Mission != null)
            {
                Mission.redrawPath();
                Mission.InvalidatePhotoViewArea();
            }
        }

        #endregion

        #region 航线图形事件

        private PathMarker findPath(object shape)
        {
            // Matched by reference to the WPF shape that raised the event.
            foreach (PathMarker pm in Mission.pathList)
            {
                if (pm.Shape == shape)
                {
                    return pm;
                }
            }
            return null;
        }

        /// <summary>
        /// A right click on a route segment inserts a waypoint there, between its two ends.
        /// </summary>
        public void Shape_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            PathMarker pm = findPath(sender);
            // Segments without a locQ end insert nothing.
            if (pm == null || pm.locQ == null)
            {
                return;
            }
            Point p = e.GetPosition(mapControlBase);
            // The new waypoint takes locQ's id, so it lands before that end and copies the
            // settings of locW's line.
            insertWayPoint(pm.locQ.Id, mapControlBase.FromLocalToLatLng((int)p.X, (int)p.Y), CStaticApp.cdapp.getLineById(pm.locW.Id));
            e.Handled = true;
        }

        public void Shape_MouseEnter(object sender, MouseEventArgs e)
        {
            UIElement shape = sender as UIElement;
            if (shape != null)
            {
                shape.Opacity = 0.4;
            }
            // While the pointer is over a segment the map doesn't pan, so a press there stays on
            // the segment; an opacity of 0.4 shows the hover.
            mapControlBase.CanDragMap = false;
        }

        public void Shape_MouseLeave(object sender, MouseEventArgs e)
        {
            UIElement shape = sender as UIElement;
            if (shape != null)
            {
                shape.Opacity = 0;
            }
            // Leaving restores panning and makes the segment invisible again.
            mapControlBase.CanDragMap = true;
        }

        #endregion

        #region 规划菜单

        public void setItemMenuCreatePolygon(bool show)
        {
            // These flags take effect the next time the menu opens.
            showCreatePolygon = show;
        }

        public void setItemMenuStrategicPlanningPolygon(bool show)
        {
            showStrategicPlanningPolygon = show;
        }

        public void setItemMenuInspectionPolygon(bool show)
        {
            showInspectionPolygon = show;
        }

        /// <summary>
        /// The three planning entries go on top of the application menu; each is shown only while
        /// its planning tab is active and creates an area around the clicked point.
        /// </summary>
        private void updatePlanningMenuItems(ContextMenu menu)
        {
            if (itemCreatePolygon == null)
            {
                Style style = null;
                // The first MenuItem's style is copied so the new entries match the menu's look.
                foreach (object item in menu.Items)
                {
                    if (item is MenuItem)
                    {
                        style = ((MenuItem)item).Style;
                        break;
                    }
                }
                itemCreatePolygon = new MenuItem();
                itemCreatePolygon.Header = UAV.Properties.Resources.TextCreateSurveyArea;
                itemCreatePolygon.Click += itemCreatePolygon_Click;
                itemStrategicPlanningPolygon = new MenuItem();
                itemStrategicPlanningPolygon.Header = UAV.Properties.Resources.TextStrategic;
                itemStrategicPlanningPolygon.Click += itemStrategicPlanningPolygon_Click;
                itemInspectionPolygon = new MenuItem();
                itemInspectionPolygon.Header = UAV.Properties.Resources.TextInspection;
                itemInspectionPolygon.Click += itemInspectionPolygon_Click;
                itemAddPlaceMarker = new MenuItem();
                itemAddPlaceMarker.Header = "Add place marker";
                itemAddPlaceMarker.Click += itemAddPlaceMarker_Click;
                // Each insert goes to position 0, so the final top order is survey area,
                // strategic, inspection, then place marker.
                foreach (MenuItem mi in new MenuItem[] { itemAddPlaceMarker, itemInspectionPolygon, itemStrategicPlanningPolygon, itemCreatePolygon })
                {
                    mi.Style = style;
                    menu.Items.Insert(0, mi);
                }
            }
            // Checking one entry is enough because all four are always inserted together.
            if (!menu.Items.Contains(itemCreatePolygon))
            {
                // The menu was rebuilt (ItemTexts); the entries are put back on top.
                menu.Items.Insert(0, itemAddPlaceMarker);
                menu.Items.Insert(0, itemInspectionPolygon);
                menu.Items.Insert(0, itemStrategicPlanningPolygon);
                menu.Items.Insert(0, itemCreatePolygon);
            }
            // Add place marker has no flag and always stays visible.
            itemCreatePolygon.Visibility = showCreatePolygon ? Visibility.Visible : Visibility.Collapsed;
            itemStrategicPlanningPolygon.Visibility = showStrategicPlanningPolygon ? Visibility.Visible : Visibility.Collapsed;
            itemInspectionPolygon.Visibility = showInspectionPolygon ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Names a place marker at the clicked point; PlaceMarkerManager keeps it and draws it.
        /// </summary>
        private void itemAddPlaceMarker_Click(object sender, RoutedEventArgs e)
        {
            UAV.UAV_Ctrl.WPFAddPlaceMarkerWindow win = new UAV.UAV_Ctrl.WPFAddPlaceMarkerWindow();
            // Only a confirmed dialog adds the marker.
            if (win.ShowDialog() == true)
            {
                UAV.PlaceMarkerManager.AddPlaceMarker(win.PlaceMarkerName, contextMenuPosition);
                UAV.PlaceMarkerManager.UpdateForce();
            }
        }

        private void itemCreatePolygon_Click(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.surveyUI.crateDefaultArea(contextMenuPosition, 500, 500);
        }

        private void itemStrategicPlanningPolygon_Click(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.strategicPlanningUI.Center = contextMenuPosition;
            CStaticApp.cdapp.strategicPlanningUI.createArea(16);
        }

        /// <summary>
        /// Inspection works on the survey areas, so the new area is a survey area.
        /// </summary>
        private void itemInspectionPolygon_Click(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.surveyUI.crateDefaultArea(contextMenuPosition, 500, 500);
            CStaticApp.cdapp.inspectionUI.ReloadCurrentArea();
        }

        #endregion
    }

    /// <summary>
    /// The side column of tool buttons; CDynamicApp shows a row by giving it a height (45) and
    /// hides it with 0.
    /// </summary>
    public class UserCmdPanel : Grid
    {
        /// <summary>
        /// Each row holds one button. Rows start at 0 height, so every button stays hidden until
        /// CDynamicApp gives its row a height.
        /// </summary>
        public RowDefinition undo_row = new RowDefinition();
        public RowDefinition redo_row = new RowDefinition();
        public RowDefinition row_calculator = new RowDefinition();
        public RowDefinition row_engine = new RowDefinition();
        public RowDefinition row_pod = new RowDefinition();
        public RowDefinition row_coordTrans = new RowDefinition();
        public RowDefinition row_relCoordsModify = new RowDefinition();

        public UserCmdPanel()
        {
            // The four arrays are matched by index, so a row's text, tooltip and action share its
            // position.
            RowDefinition[] rows = { undo_row, redo_row, row_calculator, row_engine, row_pod, row_coordTrans, row_relCoordsModify };
            string[] texts = { "↶", "↷", "+-×÷", "ICE", "POD", "°′″", "∠ m" };
            string[] tips = { "Undo", "Redo", "Calculator", UAV.Properties.Resources.TextFuelEngine, UAV.Properties.Resources.TextPod,
                              UAV.Properties.Resources.TextCoordinateTransformation, UAV.Properties.Resources.TextDisplayRelativeCoordinateEditorButton };
            Action[] actions = {
                () => CStaticApp.cdapp.Undo(true),
                () => CStaticApp.cdapp.Redo(true),
                () => CStaticApp.cdapp.Calculator(),
                () => CStaticApp.cdapp.ICEControl(),
                () => CStaticApp.cdapp.PodControl(),
                () => CStaticApp.cdapp.CoordTrans(),
                () => CStaticApp.cdapp.addWaypointByRelCoords() };
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].Height = new GridLength(0, GridUnitType.Pixel);
                RowDefinitions.Add(rows[i]);
                Button b = new Button();
                b.Content = texts[i];
                b.ToolTip = tips[i];
                b.Margin = new Thickness(0, 2, 0, 3);
                b.Foreground = Brushes.White;
                b.Background = new SolidColorBrush(Color.FromArgb(0xB4, 0x20, 0x30, 0x40));
                b.BorderBrush = new SolidColorBrush(Color.FromArgb(0xe6, 72, 96, 115));
                // The action is copied into a loop-local variable. Otherwise the lambda would
                // capture i, which is 7 by the time clicks arrive and would index past the array.
                Action action = actions[i];
                b.Click += (s, e) => action();
                Grid.SetRow(b, i);
                Children.Add(b);
            }
        }
    }
}
