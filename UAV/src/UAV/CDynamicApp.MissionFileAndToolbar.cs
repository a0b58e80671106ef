/*
 * Loads a text mission file into the planner and holds the toolbar handlers for mission files,
 * waypoints, flight mode and firmware. The loader checks the header and version lines. It clears
 * existing waypoints on the aircraft and locally when asked to, then reads the file line by line.
 * Lines starting with "#" set a section number, and that number decides how each following data
 * row is parsed. Waypoint rows fill the start point, home, landing loiter point and ordinary
 * waypoints in both LineList and the map. Survey rows fill the current aerial survey area, and one
 * row can fill the strategic planning info. The survey, inspection and strategic planning views
 * reload once the file has been read.
 */
using GMap.NET;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using UAV.Comms;
using UAV.Controls;
using UAV.Utilities;
using UAV.valrelio;

namespace UAV
{
    public partial class CDynamicApp
    {
        /// <summary>
        /// 打开航线文件
        /// </summary>
        public void readQGC110wpfile(string file, bool quest = false)
        {
            // Logs the path and the quest flag. The map mask shown next is hidden on every exit:
            // before each early return, and once after the try/catch for the normal and failing
            // paths.
            log.Info("readQGC110wpfile-" + file + "-" + quest);
            ShowMapMask(Properties.Resources.TextResumingMission);
            int linecount = 0;
            // The section starts at int.MinValue so that data rows before the first "#" marker
            // match no branch below and are skipped.
            int section = int.MinValue;
            int version = -1;
            bool stopReading = false;
            PointLatLng point;
            List<Utilities.Locationwp> templist = new List<Utilities.Locationwp>();
            List<PointLatLng> temppih = new List<PointLatLng>();
            // These locals are reused for every row, and their meaning changes by branch. For
            // example, p2 is a bit field in the home row but a column value in the start row.
            int command, p1, p2, p3, p4, p5, p6, p7, p8, p9,b1,b2,p1_th,p1_h,p1_fh,speed_type;
            float float_p1;
            int param;
            try
            {
                // The reader is closed near the end of the try block, which is reached only when
                // no early return or exception happens first.
                var srw = new StreamReader(file);
                string header = srw.ReadLine();
                // The first line must contain "UAV Mission" or "UAV Waypoint List". A header
                // containing "AIRace Mission" gets its own incompatibility message, and any other
                // first line, including an empty file, is reported as invalid.
                if (header != null && header.Contains("AIRace Mission"))
                {
                    CustomMessageBox.Show(Properties.Resources.TextIncompMission);
                    HideMapMask();
                    return;
                }
                else if (header != null && (header.Contains("UAV Mission") || header.Contains("UAV Waypoint List")))
                {
                }
                else
                {
                    CustomMessageBox.Show(Properties.Resources.TextInvalidMission);
                    HideMapMask();
                    return;
                }
                // The second line must be a "#" line containing "Version", and the third line
                // holds the version number. For example, "7" passes, while "5" or an empty line is
                // rejected.
                string headInfo = srw.ReadLine();
                if (headInfo != null && headInfo.StartsWith("#") && headInfo.Contains("Version"))
                {
                    string headVerion = srw.ReadLine();
                    if (headVerion != null && headVerion != "")
                    {
                        // A version line that is not a number throws here. The catch then logs it,
                        // reports the file as invalid and the mask is hidden.
                        version = int.Parse(headVerion);
                        if (version < 6)
                        {
                            CustomMessageBox.Show(Properties.Resources.TextInvalidMission);
                            HideMapMask();
                            return;
                        }
                    }
                    else
                    {
                        CustomMessageBox.Show(Properties.Resources.TextInvalidMission);
                        HideMapMask();
                        return;
                    }
                }
                else
                {
                    CustomMessageBox.Show(Properties.Resources.TextInvalidMission);
                    HideMapMask();
                    return;
                }
                // failed is set only when deleting the waypoints on the aircraft fails. In that
                // case the local lists stay as they were and the load stops.
                bool failed = false;
                if (LineList.Count > 0)
                {
                    // With quest set, the user decides. Answering No keeps the current points, and
                    // the file's waypoints are added after them. Without quest, existing points
                    // are always cleared first.
                    if (quest)
                    {
                        if (System.Windows.Forms.DialogResult.Yes == CustomMessageBox.Show(Properties.Resources.TextAskClearPoints, Properties.Resources.TextLoadPoints, System.Windows.Forms.MessageBoxButtons.YesNo))
                        {
                            if (!send_del_all_waypoint()) failed = true;
                            else RemoveAllWayPointinLineListAndWayPointList();
                        }
                    }
                    else
                    {
                        if (!send_del_all_waypoint()) failed = true;
                        else RemoveAllWayPointinLineListAndWayPointList();
                    }
                }

                if (failed)
                {
                    CustomMessageBox.Show(Properties.Resources.TextRmWpOnPlaneFail, Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    HideMapMask();
                    return;
                }
                ShowMapMask(Properties.Resources.TextLoadingMission);
                // Stores the line count from before the load. Lines whose id is above this count
                // are treated as loaded from this file by the photo-distance step after the loop.
                int listcount = LineList.Count;
                float currentDistance = 0;
                // Survey rows that come before any area-name section go into the default area,
                // which is reset first.
                AerialSurveyAreaInfo area = AerialSurveyAreas.DefaultArea();
                area.Reset();
                StrategicPlanningInfo spi = strategicPlanningUI.spinfo;
                // The strategic planning center starts at the current home position before any
                // section 6 row is read.
                spi.center = mapControl1.Mission.homeInfo.Position;

                // stopReading is never set to true in this method, so the loop only ends at end of
                // file or at the 1000-row limit.
                while (stopReading == false && !srw.EndOfStream)
                {
                    string temp = srw.ReadLine();
                    // Blank lines are skipped in every section, and they do not count as waypoint
                    // rows.
                    if (String.IsNullOrEmpty(temp)) { continue; }
                    if (temp.StartsWith("#"))
                    {
                        // Markers are matched by substring in this order, so a "#" line containing
                        // "Version" wins over the other markers. A "#" line that matches no marker
                        // keeps the current section and is skipped.
                        if (temp.Contains("Version"))
                            section = -1;
                        else if (temp.Contains("WayPonitList"))
                            section = 0;
                        else if (temp.Contains("ResumePoint"))
                            section = 1;
                        else if (temp.Contains("AerialSurveyPointList"))
                            section = 2;
                        else if (temp.Contains("AerialSurveyParams"))
                            section = 3;
                        else if (temp.Contains("AerialSurveyAreaInfo"))
                            section = 4;
                        else if (temp.Contains("AerialSurveyCameraName"))
                            section = 5;
                        else if (temp.Contains("StrategicPlanningInfo"))
                            section = 6;
                        continue;
                    }
                    // Each row in a Version section replaces version. A later block can therefore
                    // change the parsing rules for the sections after it, including to values
                    // below 6 that the header check would reject.
                    if (section == -1)
                    {
                        version = int.Parse(temp);
                        continue;
                    }
                    char[] delimiterChars = { '\t', ' ', ',' };
                    // Waypoint rows are told apart only by their position in this section. Row 0
                    // is the start point, row 1 is home, row 2 is the landing loiter point and
                    // every later row is a waypoint.
                    if (section == 0) //waypoint mode
                    {
                        // Columns are split on tab, space or comma. Column 4 holds bit-packed
                        // flags, column 5 a signed command, columns 6 and 7 latitude and
                        // longitude, and column 8 and column 9 further integers.
                        String[] words = temp.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        if (linecount == 0)
                        {
                            point = new PointLatLng(double.Parse(words[6]), double.Parse(words[7]));
                            command = (int)double.Parse(words[5]);
                            p1 = (int)double.Parse(words[8]);
                            param = (int)double.Parse(words[4]);
                            // The start row unpacks bit 0, bits 1–2, bits 4–6, bit 7, bits 8–9 and
                            // bit 10. For example, param 1234 gives b1 0, b2 1, p1_h 5, p1_fh 1,
                            // alt_P 0 and speed_type 1.
                            b1 = param & 1;
                            b2 = (param & 6) >> 1;
                            p1_th = int.Parse(words[9]);
                            p1_h = (param & 112) >> 4;
                            p1_fh = (param & 128) >> 7;
                            var alt_P = (param & 768) >> 8;
      
                            speed_type = (param & 1024) >> 10;
                            // The sign of the command becomes a flag, and its magnitude becomes
                            // the value. For example, -120 gives p4 0 and p5 120. The map call
                            // below takes the flag as -1 or 1 instead.
                            p4 = command < 0 ? 0 : 1;
                            p5 = command < 0 ? -command : command;
                            // Columns 10 and 11 are used only when there are at least 12 columns.
                            // Otherwise the start line gets fixed defaults for those fields and
                            // the ones after them.
                            if (version >= 2 && words.Length >= 12)
                            {
                                p2 = (int)double.Parse(words[10]);
                                p3 = (int)double.Parse(words[11]);
                                changeStartLine(point.Lat.ToString(), point.Lng.ToString(), p1, 16, p5, p4, p1_th, b2, b1, p1_h,p2,p3,alt_P, speed_type, 0, p1_fh);
                            }
                            else
                            {
                                changeStartLine(point.Lat.ToString(), point.Lng.ToString(), p1, 16, p5, p4, p1_th, b2, b1, p1_h, 30, 30, 0, 1, 0, 1);
                            }
                            Map.changeStartPointInfo(point.Lat, point.Lng, p5, p4 == 1 ? 1 : -1, p1);
                            updateStart();
                        }
                        else if (linecount == 1) // Home coords
                        {
                            // The home row uses a different bit layout from the start row: bit 0,
                            // bits 1–2, bits 4–6, bits 8–9, bits 11–12 and bits 13–14. For
                            // example, param 24576 sets only bits 13 and 14, which gives p2 3.
                            point = new PointLatLng(double.Parse(words[6]), double.Parse(words[7]));
                            command = (int)double.Parse(words[5]);
                            p1 = (int)double.Parse(words[8]);
                            param = (int)double.Parse(words[4]);
                            p2 = (param & 24576) >> 13;
                            b2 = param & 1;
                            p3 = (param & 6) >> 1;
                            p4 = int.Parse(words[9]);
                            p5 = (param & 112) >> 4;
                            p6 = (param & 768) >> 8;
                            p7 = (param & 6144) >> 11;
                            p8 = command < 0 ? 0 : 1;
                            p9 = command < 0 ? -command : command;
                            // The landing loiter values passed here still come from landLine as it
                            // was before the load, because row 2 has not been read yet. Row 2 then
                            // overwrites them.
                            changeLandLine(point.Lat.ToString(), point.Lng.ToString(), p1, 16, p9, p8, p4, p3, b2, p5,landLine.landingLoiterPointBearing,landLine.landingLoiterPointRadius, landLine.landingLoiterPointHeight, landLine.landingLoiterPointDistance,landLine.parachuteeHeight,landLine.landApprochSpeed,p2,p7);
                            Map.changeHomeInfo(point.Lat, point.Lng, p9, p8 == 1 ? 1 : -1, p1);
                            updateHome();
                        }

                        else if (linecount == 2)
                        {
                            // 处理降落悬停点的信息
                            double bearing = double.Parse(words[2]);
                            // Column 2 is the loiter bearing. The other loiter fields are read
                            // only when the row has more than 6 columns, and with 6 or fewer they
                            // keep their current values.
                            Map.changeLandingLoiterPoint(bearing);
                            landLine.landingLoiterPointBearing = bearing;
                            if (words.Length > 6)
                            {
                                // The radius is stored as an absolute value, so -300 becomes 300
                                // in both landLine and the home info.
                                int radius = Math.Abs((int)double.Parse(words[3]));
                                landLine.landingLoiterPointRadius = radius;
                                Map.Mission.homeInfo.LandingLoiterPointRadius = radius;
                                int height = (int)double.Parse(words[4]);
                                landLine.landingLoiterPointHeight = height;
                                Map.Mission.homeInfo.LandingLoiterPointHeight = height;
                                int distance = (int)double.Parse(words[5]);
                                landLine.landingLoiterPointDistance = distance;
                                Map.Mission.homeInfo.LandingLoiterPointDistance = distance;
                                int parachuteeH = (int)double.Parse(words[6]);
                                landLine.parachuteeHeight = parachuteeH;
                                Map.Mission.homeInfo.ParachuteeHeight = parachuteeH;
                                float landApprochSpeed = 18f;
                                // The approach speed is read from column 7 only when there are
                                // more than 8 columns. A row with 7 or 8 columns gets 18.
                                if (words.Length > 8)
                                    landApprochSpeed = float.Parse(words[7]);
                                landLine.landApprochSpeed = landApprochSpeed;
                            }
                            // Pushes the updated landLine through the shared application instance
                            // and then redraws the home and landing paths. The start point path is
                            // redrawn only while no waypoints are loaded yet.
                            CStaticApp.cdapp.changeLandLine(CStaticApp.cdapp.landLine);
                            Map.Mission.homeInfo.reDrawPath();
                            Map.Mission.homeInfo.reDrawLandingPath(false);
                            if (Map.Mission.wayPointList.Count == 0)
                                Map.Mission.startPointInfo.reDrawPath();
                            Map.Mission.homeInfo.reDrawPath();
                        }
                        else
                        {
                            // An ordinary waypoint also reads column 2 as a float. Column 3 is
                            // read from version 3 on, and column 1 from version 7 on; before that,
                            // 16 is passed in its place.
                            point = new PointLatLng(double.Parse(words[6]), double.Parse(words[7]));
                            command = (int)double.Parse(words[5]);
                            p1 = (int)double.Parse(words[8]);
                            float_p1 = float.Parse(words[2]);
                            param = (int)double.Parse(words[4]);
                            b1 = param & 1;
                            p2 = (param & 6) >> 1;
                            p3 = int.Parse(words[9]);
                            p4 = (param & 112) >> 4;
                            p5 = (param & 128) >> 7;
                            p6 = (param & 768) >> 8;
                            p7 = (param & 1024) >> 10;
                            p8 = command < 0 ? 0 : 1;
                            p9 = command < 0 ? -command : command;
                            if (version >= 3)
                            {
                               p1_th = (int)double.Parse(words[3]);
                            }
                            else
                            {
                                p1_th=0;
                            }
                            // The line model is created first, and its hightType is passed to the
                            // map waypoint. This keeps the list entry and the map marker built
                            // from the same row.
                            ModelsM.Line l = AddLineList(point.Lat.ToString(), point.Lng.ToString(), p1, version >= 7 ? (int)double.Parse(words[1]) : 16, p9, p8, p3, p2, b1, p4, float_p1, p1_th, p5, p6, p7);
                            mapControl1.addWayPoint(point, l, command < 0 ? -command : command, command < 0 ? -1 : 1, p1, float_p1,p1_th,p5,l.hightType,p6,p7);
                            // Pumps the message loop after each waypoint so the UI can update
                            // during a long file.
                            System.Windows.Forms.Application.DoEvents();
                        }
                        linecount++;
                        // The limit counts every row in the section, including the start, home and
                        // loiter rows. The break leaves the whole read loop, so later sections
                        // such as survey data are not read, but the views still reload afterwards.
                        if (linecount == 1000)
                        {
                            CustomMessageBox.Show(Properties.Resources.TextTooPoints);
                            break;
                        }
                    }
                    else if (section == 1)
                    {
                        temp.Trim();
                        // int.Parse accepts surrounding whitespace. Each row in this section
                        // overwrites resume_point, so the last row wins.
                        int point_no = int.Parse(temp);
                        resume_point = point_no;
                    }
                    else if (section == 2)
                    {
                        var tempStr = temp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Each survey point row is "latitude longitude" separated by spaces, and
                        // it is added to the area that is current at that point in the file.
                        area.Points.Add(new PointLatLng(double.Parse(tempStr[0]), double.Parse(tempStr[1])));
                    }
                    else if (section == 3)
                    {
                        var tmp = temp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        
                        // Which layout is used depends on both the version and the column count. A
                        // count that matches no branch leaves the area's parameters unchanged.
                        if (version < 0)
                        {
                            // Layouts for negative versions are chosen by column count. The first
                            // four columns are always integers, a fifth column is read as a float
                            // when the branch uses it, and missing fields get the fixed defaults
                            // shown.
                            if (tmp.Length == 4)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), 0,50,0,0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK,80,80,false,0,false,false,false,0,0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                            else if (tmp.Length == 6)
                            {
                                bool reverse;
                                if (bool.TryParse(tmp[5], out reverse))
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                                else
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                            }
                            else if (tmp.Length == 5 || tmp.Length == 8)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                            else if (tmp.Length == 10)
                            {
                                bool reverse;
                                AerialSurveyAreaInfo.SurveyAreaType surveyType;
                                if (bool.TryParse(tmp[5], out reverse) && Enum.TryParse<AerialSurveyAreaInfo.SurveyAreaType>(tmp[9], out surveyType))
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[6]), int.Parse(tmp[7]), int.Parse(tmp[8]), surveyType, 80, 80, reverse, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                                else
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                            }
                            else if (tmp.Length == 12)
                            {
                                bool reverse;
                                AerialSurveyAreaInfo.SurveyAreaType surveyType;
                                if (bool.TryParse(tmp[5], out reverse) && Enum.TryParse<AerialSurveyAreaInfo.SurveyAreaType>(tmp[9], out surveyType))
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[6]), int.Parse(tmp[7]), int.Parse(tmp[8]), surveyType, int.Parse(tmp[10]), int.Parse(tmp[11]), reverse, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                                else
                                {
                                    area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                                }
                            }
                            else if (tmp.Length > 4)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), 0, 50, 0, 0, AerialSurveyAreaInfo.SurveyAreaType.BLOCK, 80, 80, false, 0, false, false, false, 0, 0, 65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                            // currentDistance takes column 4 whenever there are at least 5
                            // columns, even in the catch-all branch above that passes 0 to the
                            // area. The last such row wins.
                            if (tmp.Length >= 5)
                            {
                                currentDistance = float.Parse(tmp[4]);
                            }
                        
                        }
                        else if (version == 1)
                        {
                            // Non-negative versions need an exact column count: 15 or 16 for
                            // version 1, 18 for version 2, 21 for versions 3 and 4, and 22 for
                            // version 5 and above. Each later layout adds trailing columns that
                            // the earlier ones fill with defaults, and any bad value throws into
                            // the catch.
                            if (tmp.Length == 15)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[5]), int.Parse(tmp[6]), int.Parse(tmp[7]), (AerialSurveyAreaInfo.SurveyAreaType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyAreaType), tmp[8]), int.Parse(tmp[9]), int.Parse(tmp[10]), bool.Parse(tmp[11]), int.Parse(tmp[12]), bool.Parse(tmp[13]), bool.Parse(tmp[14]),false,0,0,65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                            else if (tmp.Length == 16)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[5]), int.Parse(tmp[6]), int.Parse(tmp[7]), (AerialSurveyAreaInfo.SurveyAreaType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyAreaType), tmp[8]), int.Parse(tmp[9]), int.Parse(tmp[10]), bool.Parse(tmp[11]), int.Parse(tmp[12]), bool.Parse(tmp[13]), bool.Parse(tmp[14]), bool.Parse(tmp[15]),0,0,65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                        }
                        else if (version == 2)
                        {
                            if (tmp.Length == 18)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[5]), int.Parse(tmp[6]), int.Parse(tmp[7]), (AerialSurveyAreaInfo.SurveyAreaType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyAreaType), tmp[8]), int.Parse(tmp[9]), int.Parse(tmp[10]), bool.Parse(tmp[11]), int.Parse(tmp[12]), bool.Parse(tmp[13]), bool.Parse(tmp[14]), bool.Parse(tmp[15]), int.Parse(tmp[16]), int.Parse(tmp[17]),65, AerialSurveyAreaInfo.SurveyImageType.ORTHO, WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE, 10);
                            }
                        }
                        else if (version == 3 || version == 4)
                        {
                            if (tmp.Length == 21)
                            {
                                area.SetParms(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), float.Parse(tmp[4]), int.Parse(tmp[5]), int.Parse(tmp[6]), int.Parse(tmp[7]), (AerialSurveyAreaInfo.SurveyAreaType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyAreaType), tmp[8]), int.Parse(tmp[9]), int.Parse(tmp[10]), bool.Parse(tmp[11]), int.Parse(tmp[12]), bool.Parse(tmp[13]), bool.Parse(tmp[14]), bool.Parse(tmp[15]), int.Parse(tmp[16]), int.Parse(tmp[17]), int.Parse(tmp[18]), (AerialSurveyAreaInfo.SurveyImageType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyImageType), tmp[19]), (WpfMap.WayPoint.WAYPOINTTYPE)Enum.Parse(typeof(WpfMap.WayPoint.WAYPOINTTYPE), tmp[20]), 10);
                            }
                        }
                        else if (version >= 5)
                        {
                            if (tmp.Length == 22)
                            {
                                area.SetParms(int.Parse(tmp[0]),
                                    int.Parse(tmp[1]), 
                                    int.Parse(tmp[2]), 
                                    int.Parse(tmp[3]), 
                                    float.Parse(tmp[4]), 
                                    int.Parse(tmp[5]), 
                                    int.Parse(tmp[6]), 
                                    int.Parse(tmp[7]), 
                                    (AerialSurveyAreaInfo.SurveyAreaType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyAreaType), tmp[8]), 
                                    int.Parse(tmp[9]), 
                                    int.Parse(tmp[10]), 
                                    bool.Parse(tmp[11]), 
                                    int.Parse(tmp[12]), 
                                    bool.Parse(tmp[13]), 
                                    bool.Parse(tmp[14]),
                                    bool.Parse(tmp[15]), 
                                    int.Parse(tmp[16]), 
                                    int.Parse(tmp[17]), 
                                    int.Parse(tmp[18]), 
                                    (AerialSurveyAreaInfo.SurveyImageType)Enum.Parse(typeof(AerialSurveyAreaInfo.SurveyImageType), tmp[19]),
                                    (WpfMap.WayPoint.WAYPOINTTYPE)Enum.Parse(typeof(WpfMap.WayPoint.WAYPOINTTYPE), tmp[20]),
                                    int.Parse(tmp[21])
                                    );
                            }
                        }
                    }
                    else if (section == 4)
                    {
                        // The row is an area name. The area is looked up, or created and
                        // registered, then reset and given camera "1". Point and parameter
                        // sections that follow go into this area, so this section has to come
                        // before them.
                        area = AerialSurveyAreas.Find(temp);
                        if (area == null)
                        {
                            area = new AerialSurveyAreaInfo(temp);
                            AerialSurveyAreas.Add(area);
                        }

                        area.Reset();
                        area.Camera = AerialCameras.Find("1");
                    }
                    else if (section == 5)
                    {
                        // A camera-name row replaces the camera set for the current area.
                        area.Camera = AerialCameras.Find(temp);
                    }
                    else if (section == 6)
                    {
                        var tmp = temp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Only rows with exactly 18 columns are applied. Other rows leave the
                        // strategic planning info unchanged.
                        if (tmp.Length == 18)
                        {
                            spi.SetParms(new PointLatLng(double.Parse(tmp[0]), double.Parse(tmp[1])), int.Parse(tmp[2]), double.Parse(tmp[3]), double.Parse(tmp[4]), double.Parse(tmp[5]), int.Parse(tmp[6]), int.Parse(tmp[7]), double.Parse(tmp[8]), double.Parse(tmp[9]), double.Parse(tmp[10]), double.Parse(tmp[11]), int.Parse(tmp[12]), int.Parse(tmp[13]), int.Parse(tmp[14]), int.Parse(tmp[15]), int.Parse(tmp[16]), int.Parse(tmp[17]));    
                        }
                    }
                }
                // The views reload only after the whole file is read, so they see the final areas
                // and planning info.
                surveyUI.ReloadCurrentArea();
                inspectionUI.ReloadCurrentArea();
                strategicPlanningUI.ReloadCurrentArea();
                // For negative versions, each line and map waypoint added by this load gets the
                // last survey distance read, or 0 if no parameter row had a fifth column.
                if (stopReading == false && version < 0)
                {
                    foreach (ModelsM.Line l in LineList)
                    {
                        if (l.id > listcount)
                        {
                            l.photoDist = currentDistance;
                            ChangeLinePoint(l);
                        }
                    }
                    foreach (WpfMap.WayPoint wp in Map.Mission.wayPointList)
                    {
                        if (wp.Id > listcount)
                        {
                            wp.PhotoDist = currentDistance;
                        }
                    }
                }

                // This warning can only show when a Version section lowered the version, because
                // the header check rejects anything below 6.
                if (version < 5)
                    CustomMessageBox.Show(Properties.Resources.TextIncompMission2);

                srw.Close();


            }
            catch (Exception ex)
            {
                // Any parse or index error ends the load here. Points already added before the
                // failing row stay on the map and in the list.
                CustomMessageBox.DebugException = ex;
                log.Error(ex.Message + ex.StackTrace);
                Console.WriteLine("LoadLogroute:" + ex.Message + "\n" + ex.StackTrace);
                CustomMessageBox.Show(Properties.Resources.TextInvalidMission);
            }
            HideMapMask();
        }

        void LoadSHPFile(string file)
        {
        }

        //导出航线
        void ExportLogroute()
        {
            // The default file name adds the current date and time with hyphens, since a colon is
            // not allowed in Windows file names.
            System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
            fd.Filter = "logroute file (*.txt)|*.txt";
            fd.DefaultExt = ".txt";
            fd.FileName = "logroute" + DateTime.Now.ToString("yyyy-MM-dd HH-mm") + ".txt";
            System.Windows.Forms.DialogResult result = fd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string file = fd.FileName;
                // The route is written only when a path was chosen. Cancelling the dialog writes
                // nothing.
                if (file != "")
                    logroute(true, file);
            }
        }

        //写航线
        public void BUT_write_Click(object sender, EventArgs e)
        {
            BUT_write();
        }
        //添加航点
        private void btn_addWayPoint_Click(object sender, EventArgs e)
        {
            Map.locate_point(LineList.Count + 4);
        }
        //移出所有航点
        public void btn_delAllWayPoint_Click(object sender, EventArgs e)
        {
            log.Info("btn_delAllWayPoint_Click");
            // Local points are removed, and a delete-all history entry is recorded, only after the
            // aircraft confirms the delete. On failure nothing changes locally.
            if (send_del_all_waypoint())
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.DELETEALL, null,null);
                RemoveAllWayPointinLineListAndWayPointList();
            }
        }
        /// <summary>
        /// 设置飞行模式 UI
        /// </summary>
        public void btn_setMode_Click(string modein)
        {
            try
            {
                // Any exception from sending the mode is stored for debugging and shown as a
                // generic send-command error.
                CStaticApp.comPort.setMode(modein);
            }
            catch (Exception ex) { CustomMessageBox.DebugException = ex; CustomMessageBox.Show(Properties.Resources.TextSendCmdErr); }
        }
        /// <summary>
        /// Repeats the waypoint download while the user chooses to retry after an error. The
        /// connection is checked again on each attempt.
        /// </summary>
        public void BUT_read_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult result;
            do
            {
                if (!CStaticApp.IsConnected)
                {
                    CustomMessageBox.Show(Properties.Resources.TextPleaseConnectFirst, Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                ProgressReporterDialogue prd = new ProgressReporterDialogue
                {
                    StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
                    Text = Properties.Resources.TextRecceivingWaypoints
                };
                prd.DoWork += new UAVMessageBox.WPFUploading.DoWorkEventHandler(getWPs);
                prd.UpdateProgressAndStatus(-1, Properties.Resources.TextRecceivingWaypoints);
                // The outcome is read from doWorkArgs after this call returns: a cancel request, a
                // message starting with "error", or otherwise success.
                prd.RunBackgroundOperationAsync();

                if (prd.doWorkArgs.CancelRequested)
                {
                    CustomMessageBox.Show(Properties.Resources.TextReadCancel, CStaticApp.ProductName,System.Windows.Forms.MessageBoxButtons.OK);
                    // On cancel, ConnectCOM is called if still connected, and the method returns
                    // without retrying.
                    if (CStaticApp.IsConnected)
                        ConnectCOM(null, null);
                    return;
                }
                else if (prd.doWorkArgs.Message != null && ((String)prd.doWorkArgs.Message).StartsWith("error"))
                {
                    CustomMessageBox.DebugException = new Exception((String)prd.doWorkArgs.Message);
                    // result is assigned only in this branch, and it is the only branch that
                    // reaches the loop condition. Yes retries, and No leaves the loop and calls
                    // ConnectCOM if still connected.
                    result = CustomMessageBox.Show(Properties.Resources.TextReadFailed + "？", Properties.Resources.TextError, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Error);
                    // 继续读

                }
                else
                    return;

            } while (result == System.Windows.Forms.DialogResult.Yes);
            if (CStaticApp.IsConnected)
                ConnectCOM(null, null);

        }
        /// <summary>
        /// 升级固件弹出框
        /// </summary>
        public void UpdateFirmware()
        {
            // Opens the firmware update dialog modally with the RTK version check turned off and
            // the current theme applied.
            UpdateFirmwareDialog UF = new UpdateFirmwareDialog();
            UF.CheckRTKVersion = false;
            Utilities.ThemeManager.ApplyThemeTo(UF);
            UF.ShowDialog();
        }

        
    }
}
