/*
 * Keeps the route being edited in step across three places: the LineList of numbered route points
 * plus the shared startLine and landLine records, the LineGroupListCtl rows and the start and home
 * point controls, and the vehicle's mission. Route point ids are 1-based positions in LineList, so
 * appends use Count + 1 and inserts and deletes renumber the points that follow. getWPs downloads
 * the mission under a progress dialogue, reads extra parameters through getOtherParams and then
 * calls addWPsfromPlane, which rebuilds the route on the UI thread from mission item 2 (start),
 * item 3 (landing) and items 4 onward (route points). The update methods go the other way, packing
 * each point's settings into p1–p4 and writing it to a mission slot, and each returns true without
 * sending when comPort's base stream is closed.
 */
using System;
using System.Collections.Generic;
using ModelsM;
using WpfMap;
using UAV.valrelio;
using GMap.NET;
using UAV.UAV_Ctrl;
using System.Windows;
using System.Windows.Forms;
using log4net;
using UAV.Controls;
using UAV.Utilities;
using UAV.Properties;
namespace UAV {
    public partial class CDynamicApp {

        #region changeline
        /// <summary>
        /// Finds the point by id and stores its coordinates as strings rounded to seven decimals,
        /// so 30.1234567891 becomes "30.1234568". The list control is updated even when no point
        /// has that id, in which case LineList stays unchanged.
        /// </summary>
        public void ChangeLinePoint(int id, double lat, double lng, int rdius) {
            //改变数组
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == id) {
                    LineList[i].lat = lat.ToString("0.0000000");
                    LineList[i].lng = lng.ToString("0.0000000");
                    LineList[i].radius = rdius;
                    break;
                }
            }
            //改变列表
            LineGroupListCtl.ChangeItem(id, lat, lng, rdius);
        }
        /// <summary>
        /// Changes only the height of the first point with this id and of the matching list row;
        /// every other setting keeps its value.
        /// </summary>
        public void ChangeLinePoint(int id, int alt) {
            //改变数组 
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == id) {
                    LineList[i].hight = alt;
                    break;
                }
            }
            //改变列表
            LineGroupListCtl.ChangeItemAlt(id, alt);
        }
        /// <summary>
        /// Overwrites every editable setting of the point with this id from the arguments, with
        /// defaults such as radius 110 and direction 1 filling anything the caller leaves out, then
        /// pushes the same values to the list row. Coordinates are stored exactly as given, with no
        /// reformatting.
        /// </summary>
        public void ChangeLinePoint(int id, string lat, string lng, int alt, int commandID,
            int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1, int action = 0,
              float photoDist = 0f, int minAngular = 0, int type = 1, int taskVar = 0, int altcontrolVar = 0) {
            //改变数组 
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == id) {
                    LineList[i].id = id;
                    LineList[i].lat = lat;
                    LineList[i].lng = lng;
                    LineList[i].hight = alt;
                    LineList[i].commandID = commandID;
                    LineList[i].radius = radius;
                    LineList[i].direction = direction;
                    LineList[i].hightType = hightType;
                    LineList[i].altitude = altitude;
                    LineList[i].autoNext = autoNext;
                    LineList[i].action = action;
                    LineList[i].photoDist = photoDist;
                    LineList[i].minAngular = minAngular;
                    LineList[i].lineType = type;
                    LineList[i].task = taskVar;
                    LineList[i].altcontrol = altcontrolVar;
                    break;
                }
            }

            //改变列表
            LineGroupListCtl.ChangeItem(id, lat, lng, alt, commandID, radius, direction,
                hightType, altitude, autoNext, action,
                photoDist, minAngular, type, taskVar, altcontrolVar);
        }
        /// <summary>
        /// Copies each setting of line onto the LineList entry with the same id instead of
        /// replacing that entry, so the object already held in LineList keeps its identity and line
        /// itself is never stored.
        /// </summary>
        public void ChangeLinePoint(Line line) {
            //改变数组 
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == line.id) {
                    LineList[i].id = line.id;
                    LineList[i].lat = line.lat;
                    LineList[i].lng = line.lng;
                    LineList[i].hight = line.hight;
                    LineList[i].commandID = line.commandID;
                    LineList[i].radius = line.radius;
                    LineList[i].direction = line.direction;
                    LineList[i].hightType = line.hightType;
                    LineList[i].altitude = line.altitude;
                    LineList[i].autoNext = line.autoNext;
                    LineList[i].action = line.action;
                    LineList[i].photoDist = line.photoDist;
                    LineList[i].minAngular = line.minAngular;
                    LineList[i].lineType = line.lineType;
                    LineList[i].task = line.task;
                    LineList[i].altcontrol = line.altcontrol;
                    break;
                }
            }
            //改变列表
            LineGroupListCtl.ChangeItem(
                line.id, line.lat, line.lng, line.hight, line.commandID,
                 line.radius, line.direction, line.hightType, line.altitude,
                line.autoNext, line.action, line.photoDist, line.minAngular, line.lineType, line.task, line.altcontrol);
        }
        /// <summary>
        /// Linear search that returns the first point whose id matches, or null when none does, so
        /// callers must check for null.
        /// </summary>
        public Line getLineById(int id) {
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == id) {
                    return LineList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Removes only the list row; LineList keeps the point and no ids are renumbered, unlike
        /// DelPoint.
        /// </summary>
        public void DelLineGroupListCtlItem(int id) {
            LineGroupListCtl.RemoveItem(id);
        }
        /// <summary>
        /// Removes the row first and then the point, and moves every later point's id down by one
        /// so that ids keep matching 1-based positions.
        /// </summary>
        public void DelPoint(int id) {       //删除指定行号的地图标记
            //改变列表
            LineGroupListCtl.RemoveItem(id);
            //改变数组 
            for (int i = 0; i < LineList.Count; i++) {
                if (LineList[i].id == id) {
                    LineList.Remove(LineList[i]);
                    // After Remove, index i holds the point that used to follow the deleted one,
                    // so the loop lowers ids from index Count - 1 down to i. Example: with ids
                    // 1,2,3,4, deleting 2 (i = 1) leaves 1,3,4, and the loop turns that into
                    // 1,2,3.
                    for (int j = LineList.Count - 1; j > i - 1; j--) {
                        LineList[j].id = LineList[j].id - 1;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Relies on the last point's id being equal to LineList.Count; with an empty list it asks
        /// to remove id 0, which matches no point in LineList.
        /// </summary>
        public void DelPoint() { //删除最后一个地图标记
            DelPoint(LineList.Count);
        }
        /// <summary>
        /// Writes the takeoff settings into the shared startLine and refreshes the start point
        /// control. The control call receives neither task nor type, so those two are kept only in
        /// startLine.
        /// </summary>
        public void changeStartLine(string lat, string lng, int alt, int commandID,
            int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1,
            int action = 0, int takeoffHeight = 30, int takeoffAngle = 30, int task = 0, int altcontrol = 1,
            int minAngular = 0, int type = 1) {
            startLine.lat = lat;
            startLine.lng = lng;
            startLine.hight = alt;
            startLine.hightType = hightType;
            startLine.radius = radius;
            startLine.direction = direction;
            startLine.altitude = altitude;
            startLine.commandID = commandID;
            startLine.autoNext = autoNext;
            startLine.action = action;

            startLine.takeoffHeight = takeoffHeight;
            startLine.takeoffAngle = takeoffAngle;
            startLine.altcontrol = altcontrol;
            startLine.task = task;
            startLine.lineType = type;
            startPointUserControlRef.changeStartLine(lat, lng, alt, commandID, radius, direction, hightType, altitude, autoNext, action, takeoffHeight, takeoffAngle, altcontrol);
        }

        /// <summary>
        /// Unpacks a StartLine into the overload above and passes 0 for minAngular.
        /// </summary>
        public void changeStartLine(StartLine line) {
            changeStartLine(line.lat, line.lng, line.hight, line.commandID, line.radius, line.direction, line.hightType, line.altitude, line.autoNext, line.action, line.takeoffHeight, line.takeoffAngle, line.task, line.altcontrol, 0, line.lineType);
        }

        /// <summary>
        /// Stores every landing setting, including the loiter point's bearing, radius, height and
        /// distance, in the shared landLine and hands that same object to the home point control.
        /// </summary>
        public void changeLandLine(string lat, string lng, int alt, int commandID,
            int radius, int direction, int hightType, int altitude, int autoNext, int action,
             double landingLoiterPointBearing, int landingLoiterPointRadius, int landingLoiterPointHeight, int landingLoiterPointDistance,
             int parachuteeHeight, float landApprochSpeed, int landingLoiterPointHeightType, int parachuteeheightType) {
            landLine.lat = lat;
            landLine.lng = lng;
            landLine.hight = alt;
            landLine.hightType = hightType;
            landLine.radius = radius;
            landLine.direction = direction;
            landLine.altitude = altitude;
            landLine.commandID = commandID;
            landLine.autoNext = autoNext;
            landLine.action = action;

            landLine.landingLoiterPointBearing = landingLoiterPointBearing;
            landLine.landingLoiterPointRadius = landingLoiterPointRadius;
            landLine.landingLoiterPointHeight = landingLoiterPointHeight;
            landLine.landingLoiterPointDistance = landingLoiterPointDistance;
            landLine.parachuteeHeight = parachuteeHeight;
            landLine.landApprochSpeed = landApprochSpeed;

            landLine.landingLoiterPointHeightType = landingLoiterPointHeightType;
            landLine.parachuteeheightType = parachuteeheightType;

            homePointUserControlRef.changeLandLine(landLine);
        }

        /// <summary>
        /// Copies each field of line into landLine and then refreshes the home control.
        /// addWPsfromPlane passes landLine itself, so there the copies change nothing and the call
        /// only pushes landLine to the control.
        /// </summary>
        public void changeLandLine(LandLine line) {
            landLine.lat = line.lat;
            landLine.lng = line.lng;
            landLine.hight = line.hight;
            landLine.hightType = line.hightType;
            landLine.radius = line.radius;
            landLine.direction = line.direction;
            landLine.altitude = line.altitude;
            landLine.commandID = line.commandID;
            landLine.autoNext = line.autoNext;
            landLine.action = line.action;

            landLine.landingLoiterPointBearing = line.landingLoiterPointBearing;
            landLine.landingLoiterPointRadius = line.landingLoiterPointRadius;
            landLine.landingLoiterPointHeight = line.landingLoiterPointHeight;
            landLine.landingLoiterPointDistance = line.landingLoiterPointDistance;
            landLine.landingLoiterPointHeightType = line.landingLoiterPointHeightType;

            landLine.parachuteeheightType = line.parachuteeheightType;
            landLine.parachuteeHeight = line.parachuteeHeight;
            landLine.landApprochSpeed = line.landApprochSpeed;
            homePointUserControlRef.changeLandLine(landLine);
        }

        #endregion

        #region addline
        /// <summary>
        /// Appends a point that starts from lastLine's settings through the Line(Line) constructor,
        /// then takes the next id and the clicked coordinates. Here the coordinates use default
        /// double formatting, not the seven-decimal format used by the other methods.
        /// </summary>
        public Line AddLineList(PointLatLng point, Line lastLine) {
            Line newLine = new Line(lastLine);
            newLine.id = LineList.Count + 1;
            newLine.lat = point.Lat.ToString();
            newLine.lng = point.Lng.ToString();

            LineList.Add(newLine);
            LineGroupViewModule module = new LineGroupViewModule(newLine);
            LineGroupListCtl.AddItem(module);
            return newLine;
        }

        /// <summary>
        /// Appends a point built entirely from the arguments. Its id is Count + 1, which equals its
        /// position only while the insert and delete methods have kept the ids contiguous.
        /// </summary>
        public Line AddLineList(string lat, string lng, int alt, int commandID,
            int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1,
            int action = 0, float photoDist = 0f, int minAngular = 0, int type = 1, int taskVar = 0, int altcontrolVar = 0) {
            Line newLine = new Line();
            newLine.id = LineList.Count + 1;
            newLine.lat = lat;
            newLine.lng = lng;
            newLine.hight = alt;
            newLine.hightType = hightType;
            newLine.radius = radius;
            newLine.direction = direction;
            newLine.altitude = altitude;
            newLine.commandID = commandID;
            newLine.autoNext = autoNext;
            newLine.action = action;
            newLine.photoDist = photoDist;
            newLine.minAngular = minAngular;
            newLine.lineType = type;
            newLine.task = taskVar;
            newLine.altcontrol = altcontrolVar;
            LineList.Add(newLine);
            LineGroupViewModule module = new LineGroupViewModule(newLine);
            LineGroupListCtl.AddItem(module);
            return newLine;
        }

        /// <summary>
        /// Inserts a copy of line at the 1-based position named by its id. The ids are shifted
        /// before Insert, so the new point is not bumped itself. Example: with ids 1,2,3 and
        /// line.id = 2, the ids become 1,3,4, the copy lands at index 1, and the list reads
        /// 1,2,3,4. line.id must be between 1 and Count + 1, or List.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Line InsertLineList(Line line) {
            Line newLine = new Line(line);
            foreach (var x in LineList) { if (x.id >= newLine.id) x.id += 1; }
            LineList.Insert(newLine.id - 1, newLine);
            LineGroupViewModule module = new LineGroupViewModule(newLine);
            LineGroupListCtl.InsertItem(newLine.id, module);
            return newLine;
        }

        /// <summary>
        /// Same steps as InsertLineList(Line): the copy takes the position named by line.id, and
        /// every point at or after that position moves up by one.
        /// </summary>
        public Line InsertLineListBack(Line line) {
            Line newLine = new Line(line);
            foreach (var x in LineList) { if (x.id >= newLine.id) x.id += 1; }
            LineList.Insert(newLine.id - 1, newLine);
            LineGroupViewModule module = new LineGroupViewModule(newLine);
            LineGroupListCtl.InsertItem(newLine.id, module);
            return newLine;
        }

        /// <summary>
        /// Builds the point from the arguments and inserts it at 1-based position id, renumbering
        /// the points from id onward as InsertLineList(Line) does; the same range of 1 to Count + 1
        /// applies.
        /// </summary>
        public Line InsertLineList(int id, string lat, string lng, int alt, int commandID,
            int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1,
            int action = 0, float photoDist = 0f, int minAngular = 0, int type = 1, int taskVar = 0, int altcontrolVar = 0) {
            Line newLine = new Line();
            newLine.id = id;
            newLine.lat = lat;
            newLine.lng = lng;
            newLine.hight = alt;
            newLine.hightType = hightType;
            newLine.radius = radius;
            newLine.direction = direction;
            newLine.altitude = altitude;
            newLine.commandID = commandID;
            newLine.autoNext = autoNext;
            newLine.action = action;
            newLine.photoDist = photoDist;
            newLine.minAngular = minAngular;
            newLine.lineType = type;
            newLine.task = taskVar;
            newLine.altcontrol = altcontrolVar;
            foreach (var x in LineList) { if (x.id >= id) x.id += 1; }
            LineList.Insert(id - 1, newLine);
            LineGroupViewModule module = new LineGroupViewModule(newLine);
            LineGroupListCtl.InsertItem(id, module);
            return newLine;
        }

        #endregion



        /// <summary>
        /// Runs as a ProgressReporterDialogue worker, so sender must be that dialogue. Any failure,
        /// a cancel included, is logged, sets e.Message to "error" and returns before
        /// addWPsfromPlane, so the current route is left as it was.
        /// </summary>
        public void getWPs(object sender, ProgressWorkerEventArgs e, object passdata = null) {
            List<Locationwp> points = new List<Locationwp>();
            try {
                var port = CStaticApp.comPort;
                CStaticApp.comPort.giveComport = true;
                log.Info("Getting WP #");
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextGettingWaypointCount);
                int cmdcount = port.getWPCount();
                for (ushort a = 0; a < cmdcount; a++) {
                    // Cancel is checked before each item is read, and the throw sends it through
                    // the same catch as a read error.
                    if (((ProgressReporterDialogue)sender).doWorkArgs.CancelRequested) {
                        ((ProgressReporterDialogue)sender).doWorkArgs.CancelAcknowledged = true;
                        throw new Exception("Cancel Requested");
                    }
                    log.Info("Getting WP" + a);
                    ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(a * 100 / cmdcount, Properties.Resources.TextRecceivingWaypoints + a);
                    points.Add(port.getWP(a));
                }
                port.setWPACK();
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(100, Properties.Resources.TextComplete);
                // getOtherParams runs before addWPsfromPlane so that landLine's parachute height
                // and loiter distance from the parameters are already set when the landing item
                // copies them into Map.Mission.homeInfo.
                getOtherParams(sender, e, passdata);
                log.Info("Done");
            } catch (Exception ex) {
                e.Message = "error";
                log.Error(ex.Message + ex.StackTrace);
                return;
            }

            addWPsfromPlane(points, sender, e, passdata);
        }
        /// <summary>
        /// Rebuilds the route from a downloaded mission by position: item 2 becomes the start
        /// point, item 3 the landing point, and every item after 3 a route point, and only these
        /// branches change any state. The body runs synchronously through the WPF dispatcher, so
        /// the map, the controls and LineList are all touched on the UI thread. sender may be null
        /// when no progress dialogue is shown.
        /// </summary>
        public void addWPsfromPlane(List<Locationwp> wp_list, object sender, ProgressWorkerEventArgs e, object passdata = null) => winWPF.Dispatcher.Invoke(() => { //share the same thread for dispatcher access
            if (sender != null) ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextRemovingPoints);
            RemoveAllWayPointinLineListAndWayPointList();

            for (double a = 0; a < wp_list.Count; a++) {
                // Progress uses a + 1, so the last item reports 100. DoEvents lets pending Windows
                // Forms messages run between items.
                if (sender != null) ((ProgressReporterDialogue)sender).UpdateProgressAndStatus((int)(100 * (a + 1) / wp_list.Count), Properties.Resources.TextRemovingPoints);
                System.Windows.Forms.Application.DoEvents();
                var item = wp_list[(int)a];

                //标准MAVLink起飞点
                if (a == 2) {
                    // Decodes the start item that updateStart writes, reversing its packing of p1,
                    // p3 and p4.
                    PointLatLng point = new PointLatLng(item.lat, item.lng);
                    int returnType = (int)item.p4;
                    int altitude = (int)item.alt;

                    // p3 layout: bit 0 autoNext, bits 1–2 altitude mode, bit 3 hightType, bits 4–6
                    // action, bit 7 line type, bits 8–9 task, bit 10 altcontrol. Example: p3 =
                    // 1189 (0x4A5) gives bit 0 = 1, altitude mode 2, action 2, line type 1, task 0
                    // and altcontrol 1.
                    int altoptions = (int)item.p3;//3,5,6
                    int hightType = (altoptions) & 0x1;  //最直角第一位
                    int altitude2 = (altoptions & 0x6) >> 1;  //最直角第2,3位
                    int autoNext = item.options;
                    int action = (altoptions & 0x70) >> 4; //最直角第4,5,6位
                    int task = (altoptions & 0x300) >> 8; //何种类型航线0x80航线 0x180起飞点角度 0x280返航点目标航向角度
                    int altcontrol = (altoptions & 0x400) >> 10;
                    int lineType = (altoptions & 0x80) >> 7; //航线类型

                    // The sign of p4 carries the circling direction and its magnitude the radius:
                    // p4 = -120 gives direction 0 and radius 120, while p4 = 120 gives direction 1
                    // and radius 120.
                    int direction = returnType < 0 ? 0 : 1;    //方向
                    int radius = returnType < 0 ? -returnType : returnType;    //半径
                    int takeoffHeight = (int)item.p2;
                    // Undoes updateStart's scaling by 100: p1 = 3000 gives a takeoff angle of 30,
                    // and the int cast drops any fraction.
                    int takeoffAngle = (int)(item.p1 / 100);

                    // The arguments are positional. The local autoNext (item.options) fills the
                    // hightType parameter and the local hightType (bit 0) fills autoNext. This
                    // matches updateStart, which packs autoNext into bit 0 and sends hightType as
                    // the frame. 16 is the MAVLink waypoint command id.
                    changeStartLine(point.Lat.ToString("0.0000000"), point.Lng.ToString("0.0000000"), altitude, 16, radius, direction, autoNext, altitude2, hightType, action, takeoffHeight, takeoffAngle, task, altcontrol, 0, lineType);
                    // The map takes a signed direction: 1 stays 1 and direction 0 becomes -1.
                    Map.changeStartPointInfo(point.Lat, point.Lng, radius, direction == 1 ? 1 : -1, altitude);
                }
                //home
                else if (a == 0) {
                    PointLatLng point = new PointLatLng(item.lat, item.lng);
                    int returnType = (int)item.p4;
                    int altitude = (int)item.alt;

                    int altoptions = (int)item.p3;//没用上的
                    int hightType = (altoptions) & 0x1;  //航点高度类型最直角第一位
                    int altitude2 = (altoptions & 0x6) >> 1;  //航点高度模式最直角第2,3位
                    int autoNext = item.options;
                    int action = (altoptions & 0x70) >> 4; //最直角第4,5,6位

                    int direction = returnType < 0 ? 0 : 1;    //方向
                    int radius = returnType < 0 ? -returnType : returnType;    //半径
                }//降落点
                else if (a == 3) {
                    // Here p3 is split in two. The low 16 bits hold the loiter radius, and the
                    // high bits hold the flags packed by updateLand: bit 16 direction, bits 17–18
                    // loiter height type, bits 20–21 altitude mode and bits 22–23 parachute height
                    // type. Example: p3 = 65686 gives flags 1, so direction 0, and a radius of
                    // 150.
                    int altoptions = (int)item.p3;//第3位记录 降落小航点方向
                    PointLatLng point = new PointLatLng(item.lat, item.lng);
                    PointLatLng loiterpoint = new PointLatLng(item.p1, item.p2);  //降落点盘旋中心点

                    Map.Mission.homeInfo.Position = point;
                    landLine.lat = point.Lat.ToString();
                    landLine.lng = point.Lng.ToString();
                    landLine.hight = (int)item.alt;
                    // The height type comes from the item's options, not from the packed flags.
                    landLine.hightType = (int)item.options;
                    landLine.altitude = (((altoptions >> 16) >> 4) & 0x3);
                    landLine.commandID = (int)MAVLink.MAV_CMD.WAYPOINT;
                    landLine.direction = ((altoptions >> 16) & 0x1) == 0 ? 1 : 0;  //小航向方向
                    landLine.landingLoiterPointHeight = (int)item.p4;
                    landLine.landingLoiterPointRadius = Math.Abs(altoptions & 0xffff);
                    landLine.landingLoiterPointHeightType = ((altoptions >> 16) >> 1) & 3;
                    landLine.parachuteeheightType = ((altoptions >> 16) >> 6) & 3;

                    landLine.CalBearing(loiterpoint);//计算航向
                    // Pushes the decoded landLine to the home control; at this point
                    // landingLoiterPointDistance and parachuteeHeight still hold the values
                    // getOtherParams read.
                    changeLandLine(landLine);

                    // The map uses 1 and -1 for the two directions, where landLine uses 1 and 0.
                    Map.Mission.homeInfo.Direction = ((altoptions >> 16) & 0x1) == 0 ? 1 : -1;
                    Map.Mission.homeInfo.LandingLoiterPointRadius = Math.Abs(altoptions & 0xffff);      //半径
                    Map.Mission.homeInfo.LandingLoiterPointDistance = landLine.landingLoiterPointDistance;
                    Map.Mission.homeInfo.LandingLoiterPointHeight = landLine.landingLoiterPointHeight;
                    Map.Mission.homeInfo.ParachuteeHeight = landLine.parachuteeHeight;
                    Map.Mission.homeInfo.CalBearing(loiterpoint);
                    Map.Mission.homeInfo.reDrawLandingPath();
                    Map.Mission.homeInfo.reDrawPath();
                    Map.Mission.startPointInfo.reDrawPath();
                } else if (a > 3) {
                    // Route items carry the photo distance in p1 and the minimum angle in p2, the
                    // same fields updateWP fills when param1 and param2 are null.
                    float photoDist = item.p1;
                    PointLatLng point = new PointLatLng(item.lat, item.lng);
                    int returnType = (int)item.p4;
                    int altitude = (int)item.alt;

                    int altoptions = (int)item.p3;//3,5,6
                    int hightType = (altoptions) & 0x1;  //最直角第一位
                    int altitude2 = (altoptions & 0x6) >> 1;  //最直角第2,3位
                    int autoNext = item.options;
                    int action = (altoptions & 0x70) >> 4; //最直角第4,5,6位
                    int task = (altoptions & 0x300) >> 8; //何种类型航线0x80航线 0x180起飞点角度 0x280返航点目标航向角度
                    int altcontrol = (altoptions & 0x400) >> 10;
                    int lineType = (altoptions & 0x80) >> 7; //航线类型

                    int direction = returnType < 0 ? 0 : 1;    //方向
                    int radius = returnType < 0 ? -returnType : returnType;    //半径
                    int minAngular = (int)item.p2;
                    // Same positional mapping as the start item: options fill hightType and bit 0
                    // fills autoNext. AddLineList gives the point id Count + 1, so when the list
                    // starts empty, mission item 4 becomes route point 1.
                    Line line = AddLineList(point.Lat.ToString("0.0000000"), point.Lng.ToString("0.0000000"), altitude, 16, radius, direction, autoNext, altitude2, hightType, action, photoDist, minAngular, lineType, task, altcontrol);
                    // The marker gets the unsigned radius, a direction of 1 or -1 taken from the
                    // sign of p4, and line.hightType, which holds item.options.
                    mapControl1.addWayPoint(point, line, returnType < 0 ? -returnType : returnType, returnType < 0 ? -1 : 1, altitude, photoDist, minAngular, lineType, line.hightType, task, altcontrol);//添加地图标记
                }
            }
        });
        /// <summary>
        /// Requests five parameters and copies each one that is present in MAV.param; a missing
        /// parameter leaves its field unchanged. Integer fields take the value as float and then
        /// truncate it, so 12.9 becomes 12.
        /// </summary>
        void getOtherParams(object sender, ProgressWorkerEventArgs e, object passdata = null) {
            CStaticApp.comPort.GetParam("CAM_TRIGG_DIST");
            if (CStaticApp.comPort.MAV.param.ContainsKey("CAM_TRIGG_DIST")) {
                surveyUI.Photo_Distance = (float)CStaticApp.comPort.MAV.param["CAM_TRIGG_DIST"];
            }
            CStaticApp.comPort.GetParam("SECRET_PR_ALT");
            if (CStaticApp.comPort.MAV.param.ContainsKey("SECRET_PR_ALT")) {
                landLine.parachuteeHeight = (int)(float)CStaticApp.comPort.MAV.param["SECRET_PR_ALT"];
            }
            CStaticApp.comPort.GetParam("TECS_LAND_ARSPD");
            if (CStaticApp.comPort.MAV.param.ContainsKey("TECS_LAND_ARSPD")) {
                landLine.landApprochSpeed = (float)CStaticApp.comPort.MAV.param["TECS_LAND_ARSPD"];
            }
            CStaticApp.comPort.GetParam("SECRET_LINE_DIST");
            if (CStaticApp.comPort.MAV.param.ContainsKey("SECRET_LINE_DIST")) {
                landLine.landingLoiterPointDistance = (int)(float)CStaticApp.comPort.MAV.param["SECRET_LINE_DIST"];
            }
            // The takeoffAngle set here is replaced by p1 / 100 when addWPsfromPlane reaches
            // mission item 2.
            CStaticApp.comPort.GetParam("SECRET_TKOFF_P");
            if (CStaticApp.comPort.MAV.param.ContainsKey("SECRET_TKOFF_P")) {
                startLine.takeoffAngle = (int)(float)CStaticApp.comPort.MAV.param["SECRET_TKOFF_P"];
            }
        }


        #region 上传航点

        /// <summary>
        /// 上传航点到旋翼
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool updateWP(int id) {
            // With the stream closed there is nothing to send, and true lets callers carry on as
            // if the upload worked. A GCS link quality of zero instead shows a message and returns
            // false.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0) {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            int originalId = id;
            // id is 1-based and may be negative; its magnitude chooses the point, so both 3 and -3
            // use LineList[2].
            id = Math.Abs(id) - 1;

            Locationwp temp = new Locationwp();

            // An index past the end of LineList returns false without a message.
            if (id >= LineList.Count)
                return false;
            // commandID is turned into its MAV_CMD value by parsing its decimal text, then
            // narrowed to a byte for the item id.
            temp.id = (byte)(int)Enum.Parse(typeof(MAVLink.MAV_CMD), LineList[id].commandID.ToString());

            // A non-null param1, param2 or param3 string overrides, for that field, the value
            // computed from the point's settings.
            if (LineList[id].param1 == null)
                temp.p1 = LineList[id].photoDist;
            else
                temp.p1 = float.Parse(LineList[id].param1);
            temp.alt = (float)(double.Parse(LineList[id].hight.ToString()) / CurrentState.multiplierdist);

            temp.lat = double.Parse(LineList[id].lat.ToString());
            temp.lng = double.Parse(LineList[id].lng.ToString());

            if (LineList[id].param2 == null)
                temp.p2 = LineList[id].minAngular;
            else
                temp.p2 = (float)(double.Parse(LineList[id].param2.ToString()));

            // Uses the layout addWPsfromPlane decodes. Example: altcontrol 1, task 0, lineType 1,
            // action 2, autoNext 1, hightType 0 and altitude 2 give 0x400 | 0x80 | 0x20 | 0x1 |
            // 0x4 = 0x4A5 = 1189.
            if (LineList[id].param3 == null)
                temp.p3 = (LineList[id].altcontrol << 10) | (LineList[id].task << 8) | (LineList[id].lineType << 7) | ((LineList[id].action << 4) | (LineList[id].autoNext << 0) | (LineList[id].hightType << 3) | (LineList[id].altitude << 1));
            else
                temp.p3 = (float)(double.Parse(LineList[id].param3.ToString()));

            string useRad;
            // Direction 0 is sent as a negative radius, so radius 110 becomes p4 = -110.
            if (LineList[id].direction == 0) {
                useRad = "-" + LineList[id].radius.ToString();
            } else {
                useRad = LineList[id].radius.ToString();
            }
            temp.p4 = (float)(double.Parse(useRad));
            var result = new MAVLink.MAV_MISSION_RESULT();
            try {
                // A positive id writes to mission slot index + 4, so route point 1 goes to slot 4,
                // which addWPsfromPlane reads back as route point 1. A negative id gives -index -
                // 4, which wraps when cast to ushort, so id -1 gives 65532. The frame is the
                // point's hightType.
                result = CStaticApp.comPort.setWP(temp, (ushort)(originalId > 0 ? id + 4 : -id - 4), (MAVLink.MAV_FRAME)LineList[id].hightType);//上传
            } catch (Exception ex) {
                CustomMessageBox.DebugException = ex;
                CustomMessageBox.Show(Properties.Resources.TextUpWpFail);
                return false;
            }
            // Any result other than accepted records the point id and the result name for
            // debugging, shows the failure and returns false.
            if (result != MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED) {
                CustomMessageBox.DebugException = new Exception("Upload wps failed " + LineList[id].id.ToString() + " " + Enum.Parse(typeof(MAVLink.MAV_MISSION_RESULT), result.ToString())?.ToString());
                CustomMessageBox.Show(Properties.Resources.TextUpWpFail);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Home and landing share one upload, so this only forwards to updateLand.
        /// </summary>
        public bool updateHome() {
            return updateLand();
        }

        /// <summary>
        /// 上传起始航点
        /// </summary>
        /// <returns></returns>
        public bool updateStart() {
            // Same link checks as updateWP; unlike updateWP, a rejected item here returns false
            // without a message.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0) {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            Locationwp item = new Locationwp();

            item.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;

            // The height is sent as stored, without the multiplierdist division that updateWP
            // applies.
            item.alt = startLine.hight;
            item.lat = double.Parse(startLine.lat.ToString());
            item.lng = double.Parse(startLine.lng.ToString());
            item.p1 = startLine.takeoffAngle * 100;   //起飞角度
            item.p2 = startLine.takeoffHeight;   //起飞高度 

            // options
            // 0000 0 0 0 0     waymode    hightType     action,      atonext 高度类型 
            item.p3 = (startLine.altcontrol << 10) | (startLine.task << 8) | (startLine.lineType << 7) | ((startLine.action << 4) | (startLine.autoNext << 0) | (startLine.hightType << 3) | (startLine.altitude << 1));
            // Direction 1 sends +radius and any other value -radius, so radius 120 with direction
            // 0 gives -120; addWPsfromPlane reverses this.
            item.p4 = startLine.direction == 1 ? startLine.radius : -startLine.radius;  //半径
            MAVLink.MAV_MISSION_RESULT ans;
            try {
                // The start point is written to its own fixed slot instead of a slot derived from
                // an id.
                ans = CStaticApp.comPort.setWP(item, (ushort)KnownWpNumber.wp_takeoff_direction, (MAVLink.MAV_FRAME)startLine.hightType);
            } catch (Exception ex) {
                CustomMessageBox.DebugException = ex;
                CustomMessageBox.Show(Properties.Resources.TextUpWpFail);
                return false;
            }
            if (ans != MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                return false;
            return true;
        }



        /// <summary>
        /// 上传盘旋航点
        /// </summary>
        /// <returns></returns>
        public bool updateLoiterPoint(bool check = false) {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0) {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            // The vehicle must be armed; when it is not, the method returns false with no message.
            if (!CStaticApp.comPort.MAV.cs.armed) { //判断是否上锁
                return false;
            }
            // With check set, the upload is skipped but reported as success unless the vehicle's
            // current mission index is wp_pos_hold.
            if (check && CStaticApp.comPort.MAV.cs.currentWPIndex != (int)KnownWpNumber.wp_pos_hold) {   //在飞行过程中不允许设置偏离航线航向点
                return true;
            }
            Locationwp item = new Locationwp();

            // Any exception while reading the loiter point, such as latitude text that does not
            // parse, makes the method return false with no message.
            try {
                item.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;
                item.alt = mapControl1.Mission.loiterPointInfo.LoiterPointLine.hight;
                item.lat = double.Parse(mapControl1.Mission.loiterPointInfo.LoiterPointLine.lat.ToString());
                item.lng = double.Parse(mapControl1.Mission.loiterPointInfo.LoiterPointLine.lng.ToString());
                item.p1 = mapControl1.Mission.loiterPointInfo.LoiterPointLine.photoDist;   //拍照距离
                item.p2 = 0;  //中间点设置
                                                                                           // options
                                                                                           // 0000 0 0 0 0     waymode    hightType     action,      atonext 高度类型 
                item.p3 = mapControl1.Mission.loiterPointInfo.LoiterPointLine.altcontrol << 10 | mapControl1.Mission.loiterPointInfo.LoiterPointLine.task << 8 | mapControl1.Mission.loiterPointInfo.LoiterPointLine.lineType << 7 | (mapControl1.Mission.loiterPointInfo.LoiterPointLine.action << 4) | (mapControl1.Mission.loiterPointInfo.LoiterPointLine.autoNext << 0) | (mapControl1.Mission.loiterPointInfo.LoiterPointLine.hightType << 3) | (mapControl1.Mission.loiterPointInfo.LoiterPointLine.altitude << 1);
                // Signed radius as in updateStart: negative for any direction other than 1.
                item.p4 = mapControl1.Mission.loiterPointInfo.LoiterPointLine.direction == 1 ? mapControl1.Mission.loiterPointInfo.LoiterPointLine.radius : -mapControl1.Mission.loiterPointInfo.LoiterPointLine.radius;  //半径
            } catch (Exception) {
                return false;
            }
            MAVLink.MAV_MISSION_RESULT ans;
            try {
                ans = CStaticApp.comPort.setWP(item, (ushort)KnownWpNumber.wp_pos_hold, (MAVLink.MAV_FRAME)mapControl1.Mission.loiterPointInfo.LoiterPointLine.hightType, 3);
            } catch (Exception ex) {
                CustomMessageBox.DebugException = ex;
                CustomMessageBox.Show(Properties.Resources.TextUpWpFail);
                return false;
            }
            if (ans != MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                return false;
            return true;
        }



        /// <summary>
        /// 上传结束航点
        /// </summary>
        /// <returns></returns>
        public bool updateLand() {
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0) {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            Locationwp item = new Locationwp();

            item.id = (ushort)MAVLink.MAV_CMD.LAND;//开始记录 降落点信号信息

            item.alt = landLine.hight;

            // The loiter centre travels as float values in p1 and p2, which addWPsfromPlane reads
            // back as a PointLatLng.
            item.p1 = float.Parse(landLine.landingLoiterPointLat);   //降落点盘旋中心
            item.p2 = float.Parse(landLine.landingLoiterPointLng);
            int altoptions = 0;
            int landrad = landLine.landingLoiterPointRadius & 0xffff;
            // Direction 1 sets flag bit 0 to 0 and any other direction sets it to 1. Example:
            // direction 0, all types 0 and radius 150 give altoptions 1 and p3 = 65536 + 150 =
            // 65686.
            altoptions = (landLine.parachuteeheightType << 6) | (landLine.altitude << 4) | (landLine.hightType << 3) | (landLine.landingLoiterPointHeightType << 1) | (landLine.direction == 1 ? 0 : 1); //降落点盘旋方向
            // With every field inside its bit range, altoptions stays below 256, so p3 is at most
            // 0xFFFFFF, which a float holds exactly.
            item.p3 = (altoptions << 16) + (landLine.landingLoiterPointRadius & 0xffff);
            item.p4 = landLine.landingLoiterPointHeight;

            item.lat = double.Parse(landLine.lat);
            item.lng = double.Parse(landLine.lng);
            MAVLink.MAV_MISSION_RESULT ans;
            try {
                Console.WriteLine("setWP(3) updateLand");
                // Landing uses its own fixed slot and the LAND command id, unlike route points.
                ans = CStaticApp.comPort.setWP(item, (ushort)KnownWpNumber.wp_landing, (MAVLink.MAV_FRAME)landLine.hightType);
            } catch (Exception ex) {
                CustomMessageBox.DebugException = ex;
                CustomMessageBox.Show(Properties.Resources.TextUpWpFail);
                return false;
            }
            if (ans != MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                return false;
            return true;
        }

        /// <summary>
        /// 发送降落伞 高度伺服动作高度
        /// </summary>
        /// <returns></returns>
        public bool updateParachuteeHeight() {
            // Sends landLine.parachuteeHeight through send_parachutee_height and returns that
            // call's result. Any exception from it shows an error box and returns false.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
                return true;
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0) {
                CustomMessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return false;
            }
            try {
                return send_parachutee_height(landLine.parachuteeHeight);
            } catch {
                CustomMessageBox.ShowError(Properties.Resources.TextSetParachuteeHeightError);
                return false;
            }
        }

        #endregion
    }
}
