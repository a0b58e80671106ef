/*
 * Keeps a UAV waypoint mission on a GMap.NET map in step with its drawing: the waypoint list, one
 * path marker between each pair of consecutive waypoints, and two overlay canvases that cover the
 * whole map. Add, insert, move and remove calls renumber waypoints so Ids run from 1 to count in
 * list order. They rebuild only the affected path markers, rebind the start point's target
 * waypoint and the home's last waypoint, and then invalidate the path canvas. That canvas calls
 * renderHeightMessage, which recomputes the screen endpoints of each path and draws the takeoff,
 * inter-waypoint, return and landing lines, loiter arcs, arrows, labels and the landing area; it
 * then starts an altitude check whose ResultPath and ResultPoint tables decide what is drawn red.
 * A second canvas draws camera footprints from the photo lists, and static helpers convert GDI
 * bitmaps into WPF images.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV;
using System.Windows.Media.Effects;
using ModelsM;
using System.Runtime.InteropServices;
using WpfMap.Marker;
using System.Globalization;
using UAV.Utilities;
using System.Drawing;
using System.Data.SqlTypes;

namespace WpfMap
{
    /// <summary>
    /// The renderer indexes by two invariants: wayPointList[k].Id == k + 1, and pathList[k].id == k
    /// + 1, where path k + 1 joins waypoints k + 1 and k + 2. count must also match
    /// wayPointList.Count. Edit waypoints through the methods below rather than through the public
    /// lists, or these values drift apart.
    /// </summary>
    public class WayPointMission
    {
        /// <summary>
        /// Number of waypoints. addWayPoint uses it to choose the next Id, and addPath,
        /// changeWayPoint and removeWayPoint compare ids against it, so each method updates it at a
        /// precise point before or after its path calls.
        /// </summary>
        private int count = 0;

        /// <summary>
        /// <para>绘制虚线圆标志位</para>
        /// <para>点击后，除所选外，将绘制所有圆</para>
        /// </summary>
        private bool displayDottedCircle = false;
        /// <summary>
        /// When true, every loiter waypoint gets a dashed outline, and its number is shown even for
        /// arcs under 5 degrees. When false, only the selected loiter gets the dashed outline. The
        /// constructor turns this on.
        /// </summary>
        public bool DisplayDottedCircle { get { return displayDottedCircle; } set { displayDottedCircle = value; } }

        /// <summary>
        /// <para>航点序号显示标志位</para>
        /// </summary>
        private bool displayWaypointNo = false;
        /// <summary>
        /// Gates all waypoint number labels in renderHeightMessage; off by default.
        /// </summary>
        public bool DisplayWaypointNo { get { return displayWaypointNo; } set { displayWaypointNo = value; } }

        /// <summary>
        /// Screen-pixel endpoints rebuilt on every render, two per path marker in pathList order.
        /// localList[2k] is where path k + 1 leaves its start waypoint, and localList[2k + 1] is
        /// where it meets its end waypoint.
        /// </summary>
        public List<System.Windows.Point> localList;

        public PlaneInfo planeInfo { get; set; }

        public HomeInfo homeInfo { get; set; }

        public StartPointInfo startPointInfo { get; set; }

        //标定点
        public LoiterPointInfo loiterPointInfo { get; set; }

        //调试、显示用航点
        public TemporaryPointInfo temporaryPointInfo { get; set; }

        //航点
        public Track track { get; set; }

        /// <summary>
        /// Map control the mission draws on; its mapControlBase supplies the marker collection,
        /// zoom-dependent ground resolution and the lat/lng to pixel conversions used throughout
        /// rendering.
        /// </summary>
        public MapControl Map { get; set; }

        /// <summary>
        /// Ordered by Id, so position k holds the waypoint with Id k + 1.
        /// </summary>
        public List<WayPoint> wayPointList = new List<WayPoint>();
        /// <summary>
        /// Ordered by id, so position k holds the path from waypoint k + 1 to waypoint k + 2.
        /// </summary>
        public List<PathMarker> pathList = new List<PathMarker>();
        /// <summary>
        /// Full-map canvas on which renderHeightMessage draws every mission line. It rides on
        /// pathCanvasMarker, whose position is reset to the map's top-left pixel on each render.
        /// </summary>
        CustomCanvas pathCanvas = new CustomCanvas();
        GMapMarker pathCanvasMarker = new GMapMarker();
        /// <summary>
        /// Full-map canvas for photo footprints, drawn by renderPhotoViewArea and carried by
        /// photoMarker.
        /// </summary>
        CustomCanvas photoCanvas = new CustomCanvas();
        GMapMarker photoMarker = new GMapMarker();


        public KmlManager kmlManager { get; set; }

        public ImagePointsReviewer imagePointsReviewer { get; set; }

        public RoutePointsReviewer routePointsReviewer { get; set; }

        /// <summary>
        /// Parallel to PhotoPositionList by index. Each entry is expected to hold five vectors, of
        /// which elements 1 to 4 are read as corner offsets in metres around the matching photo
        /// position; arrays of any other length are skipped.
        /// </summary>
        public List<YLScsDrawing.Drawing3d.Vector3d[]> PhotoOffsetList = new List<YLScsDrawing.Drawing3d.Vector3d[]>();

        /// <summary>
        /// Ground position of each photo; the footprint corners in PhotoOffsetList are measured
        /// from these points.
        /// </summary>
        public List<PointLatLng> PhotoPositionList = new List<PointLatLng>();

        /// <summary>
        /// Receives errors from label length parsing, label text building and the whole render
        /// pass.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Scale in pixels of the direction arrow; each vertex of the triangle template is a
        /// multiple of it.
        /// </summary>
        private static int triangle_length = 15;
        /// <summary>
        /// When false, redrawPath does nothing, so waypoint edits stop repainting the path canvas;
        /// redrawHeightMessage does not check it.
        /// </summary>
        public bool isDrawPath = true;

        /// <summary>
        /// Read at the end of each render. True starts an altitude check of the waypoints. False
        /// skips the check once and is then set back to true, so a caller can suppress exactly one
        /// check.
        /// </summary>
        public bool checkAltitude = true;

        /// <summary>
        /// 绘制线路上方向标记的点的数组
        /// </summary>
        System.Windows.Point[] triangle = new System.Windows.Point[] {new System.Windows.Point(WayPointMission.triangle_length * 0.48074985676913613, 0),
            new System.Windows.Point(WayPointMission.triangle_length * (-0.24037492838456806), WayPointMission.triangle_length * (-0.4)),new System.Windows.Point(WayPointMission.triangle_length * (-0.24037492838456806), WayPointMission.triangle_length * 0.4)};


        System.Windows.Media.ImageSource photoimage = CStaticApp.WPFImageFromName("image_point", ".png");
        System.Drawing.Image photobitmap = CStaticApp.ImageForm("image_point", ".png");

        System.Windows.Media.SolidColorBrush imageBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 0));
        /// <summary>
        /// Fill for photo footprints: white at alpha 144 of 255, so the map stays visible
        /// underneath.
        /// </summary>
        System.Windows.Media.SolidColorBrush viewareabrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(144, 255, 255, 255));

        System.Windows.Media.Pen viewareapen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(96, 255, 255, 0)), 1);

        /// <summary>
        /// Creates the mission's helper objects around the map's current centre and hooks both
        /// overlay canvases into the map's marker collection. The start point is placed 0.003
        /// degrees of longitude east of the centre, which keeps it apart from the plane and home
        /// markers created at the centre itself.
        /// </summary>
        public WayPointMission(MapControl m)
        {
            Map = m;
            planeInfo = new PlaneInfo(Map, Map.mapControlBase.Position, 0);
            homeInfo = new HomeInfo(Map, Map.mapControlBase.Position, 0, 50);
            startPointInfo = new StartPointInfo(Map, new PointLatLng(Map.mapControlBase.Position.Lat, Map.mapControlBase.Position.Lng + 0.003), 120, 1, 100);
            loiterPointInfo = new LoiterPointInfo(m);
            temporaryPointInfo = new TemporaryPointInfo(m);
            track = new Track(Map);
            kmlManager = new KmlManager(Map);
            imagePointsReviewer = new ImagePointsReviewer();
            routePointsReviewer = new RoutePointsReviewer();
            // renderHeightMessage is registered as the handler the path canvas raises while
            // rendering, which redrawPath and redrawHeightMessage reach through InvalidateVisual.
            pathCanvas.orh += new CustomCanvas.OnRenderingHandler(renderHeightMessage);
            pathCanvasMarker.Shape = pathCanvas;
            Map.mapControlBase.Markers.Add(pathCanvasMarker);
            // Hit testing is off, so mouse input passes through the full-map canvas to the map and
            // the markers under it.
            pathCanvas.IsHitTestVisible = false;
            // Negative z indexes keep the path overlay below markers with higher indexes. The
            // photo canvas uses -3, so footprints lie beneath the paths.
            Panel.SetZIndex(pathCanvas, -2);
            pathCanvasMarker.ZIndex = -2;

            photoCanvas.orh += new CustomCanvas.OnRenderingHandler(renderPhotoViewArea);
            photoCanvas.Opacity = 0.9;
            photoMarker.Shape = photoCanvas;
            Map.mapControlBase.Markers.Add(photoMarker);
            photoCanvas.IsHitTestVisible = false;
            Panel.SetZIndex(photoCanvas, -3);
            photoMarker.ZIndex = -3;

            // Dotted circles start enabled, overriding the field's false initializer.
            displayDottedCircle = true;
        }

        /// <summary>
        /// WinForms control that hands its painting to oph. User painting, double buffering and
        /// transparent back colour support are switched on so repaints go through an off-screen
        /// buffer.
        /// </summary>
        public class GdiCanvas : System.Windows.Forms.UserControl
        {
            public delegate void OnPaintHandler(System.Windows.Forms.PaintEventArgs e);

            public OnPaintHandler oph = null;

            public GdiCanvas()
            {
                DoubleBuffered = true;

                SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
                SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
                SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
                SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
                // Applies the SetStyle flags above to the control.
                UpdateStyles();
            }

            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                base.OnPaint(e);
                // oph is invoked without a null check, so it must be assigned before the control
                // first paints.
                oph(e);
            }
        }
        /// <summary>
        /// 添加航点
        /// </summary>
        /// <param name="wp"></param>
        public void addWayPoint(WayPoint wp)
        {
            // Ids are 1-based, and an appended waypoint takes the next one. For example, with
            // three waypoints the new one gets Id 4 and count becomes 4.
            wp.Id = count + 1;
            count++;
            wayPointList.Add(wp);
            Map.mapControlBase.Markers.Add(wp.Wpm.GMarker);
            Map.mapControlBase.Markers.Add(wp.Wpim.GMarker);
            // From the second waypoint on, the previous last waypoint is joined to this one:
            // addPath(count - 1) builds, for example, path 3 from waypoint 3 to waypoint 4.
            if (count >= 2)
            {
                addPath(count - 1);
            }

            // The first waypoint becomes the start point's target, which gives the takeoff path an
            // end.
            if (count == 1)
            {
                startPointInfo.NextWPPosition = wayPointList[0];
                startPointInfo.reDrawPath();
            }
            // count was just incremented, so this runs on every call: the new waypoint is now
            // last, and the return and landing paths are rebuilt from it.
            if (count > 0)
            {
                homeInfo.LastWPPosition = wp;
                homeInfo.reDrawPath();
                homeInfo.reDrawLandingPath(false);
            }

            redrawPath();
        }

        /// <summary>
        /// 根据ID插入航点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="wp"></param>
        public void insertWayPoint(int id, WayPoint wp)
        {
            // Puts wp at position id (1-based) and shifts later waypoints and path markers up by
            // one, so Ids stay equal to list position plus one. id may range from 1 to the current
            // count + 1, which are the limits of List.Insert. Example with waypoints 1 to 4 and id
            // 3: old waypoints 3 and 4 become 4 and 5, and paths 3 and 4 become 4 and 5.
            wp.Id = id;
            count++;
            wayPointList.ForEach(x =>
            {
                if (x.Id >= id)
                {
                    x.Id += 1;
                }
            });
            // Inserting at index id - 1 after the renumbering keeps the new item and the shifted
            // ones in line with the rule Id == index + 1.
            wayPointList.Insert(id - 1, wp);

            pathList.ForEach(x =>
            {
                if (x.id >= id)
                {
                    x.id += 1;
                }
            });


            Map.mapControlBase.Markers.Add(wp.Wpm.GMarker);
            Map.mapControlBase.Markers.Add(wp.Wpim.GMarker);

            // The path still labelled id - 1 joined waypoint id - 1 to the waypoint that is now id
            // + 1, so it is replaced by two paths through the new waypoint. In the example, path 2
            // is removed, then path 2 (2 to 3) and path 3 (3 to 4) are added. For id 1, the first
            // two calls find no waypoint 0 and do nothing.
            removePath(id - 1);
            addPath(id - 1);
            addPath(id);

            // The start point keeps a target Id rather than an object, so after renumbering it is
            // rebound to whichever waypoint now carries that Id, or to null if none does.
            WayPoint sp = null;
            foreach (WayPoint wpx in wayPointList)
            {
                if (wpx.Id == startPointInfo.NextWPId)
                {
                    sp = wpx;
                    break;
                }
            }
            startPointInfo.NextWPPosition = sp;

            // count equals id only when the new waypoint went to the end, where it becomes the
            // last waypoint for the return and landing paths.
            if (count == id)
            {
                homeInfo.LastWPPosition = wp;
                homeInfo.reDrawPath();
                homeInfo.reDrawLandingPath(false);
            }

            redrawPath();
        }
        /// <summary>
        /// 根据ID插入航点,并放到上一特定航点之前
        /// </summary>
        /// <param name="id"></param>
        /// <param name="wp"></param>
        public void insertWayPointBack(int id, WayPoint wp)
        {
            // Runs the same steps as insertWayPoint. It renumbers waypoints and paths from id
            // upward, inserts at index id - 1, splices the path around the new waypoint and
            // rebinds the start and home references.
            wp.Id = id;
            count++;
            wayPointList.ForEach(x =>
            {
                if (x.Id >= id)
                {
                    x.Id += 1;
                }
            });
            wayPointList.Insert(id - 1, wp);

            pathList.ForEach(x =>
            {
                if (x.id >= id)
                {
                    x.id += 1;
                }
            });


            Map.mapControlBase.Markers.Add(wp.Wpm.GMarker);
            Map.mapControlBase.Markers.Add(wp.Wpim.GMarker);

            removePath(id - 1);
            addPath(id - 1);
            addPath(id);

            WayPoint sp = null;
            foreach (WayPoint wpx in wayPointList)
            {
                if (wpx.Id == startPointInfo.NextWPId)
                {
                    sp = wpx;
                    break;
                }
            }
            startPointInfo.NextWPPosition = sp;

            if (count == id)
            {
                homeInfo.LastWPPosition = wp;
                homeInfo.reDrawPath();
                homeInfo.reDrawLandingPath(false);
            }

            redrawPath();
        }

        /// <summary>
        /// 移动航点到新的位置
        /// </summary>
        /// <param name="i"></param>
        public void changeWayPoint(int i)
        {
            // Called after waypoint i moved. Only the path into it (id i - 1, when i is at least
            // 2) and the path out of it (id i, when i is not last) are rebuilt. Each is rebuilt by
            // removing the marker and adding a new one built from the current waypoint positions.
            if (i >= 2)
            {
                removePath(i - 1);
                addPath(i - 1);
            }
            if (i < count)
            {
                removePath(i);
                addPath(i);
            }

            //第一航点有变动
            if (i == 1)
            {
                // A moved first waypoint changes the end of the takeoff path.
                startPointInfo.reDrawPath();
            }
            //最后航点有变动
            if (i == count && count > 0)
            {
                // The last waypoint is looked up by Id and handed to home again before the return
                // path is redrawn; the landing path is not rebuilt here.
                WayPoint lwp = null;
                foreach (WayPoint wpx in wayPointList)
                {
                    if (wpx.Id == i)
                    {
                        lwp = wpx;
                        break;
                    }
                }
                homeInfo.LastWPPosition = lwp;
                homeInfo.reDrawPath();
            }

            redrawPath();

            planeInfo.reDrawPath(false);

        }

        /// <summary>
        /// 删除特定航点
        /// </summary>
        /// <param name="id"></param>
        public void removeWayPoint(int id)
        {
            // Deletes the waypoint with the given Id; an Id that is not present only triggers a
            // repaint. Example with waypoints 1 to 5 and id 3: waypoints 4 and 5 become 3 and 4,
            // paths 2 and 3 are removed, a new path 2 joins waypoint 2 to the new waypoint 3
            // (formerly 4), and old path 4 is renumbered to 3.
            WayPoint wp = null;
            foreach (WayPoint x in wayPointList)
            {
                if (x.Id == id)
                {
                    wp = x;
                    break;
                }
            }

            if (wp != null)
            {
                wayPointList.Remove(wp);
                Map.mapControlBase.Markers.Remove(wp.Wpm.GMarker);
                Map.mapControlBase.Markers.Remove(wp.Wpim.GMarker);
                // Waypoints are renumbered before the paths are touched, so addPath(id - 1) below
                // finds the former waypoint id + 1 under Id id.
                foreach (WayPoint x in wayPointList)
                {
                    if (x.Id > id)
                    {
                        x.Id -= 1;
                    }
                }

                // count still holds the old length here. id < count means the deleted waypoint had
                // an outgoing path, and only an interior waypoint (neither first nor last) needs
                // its two neighbours joined.
                if (id >= 2)
                {
                    removePath(id - 1);
                }
                if (id < count)
                {
                    removePath(id);
                }
                if (id >= 2 && id < count)
                {
                    addPath(id - 1);
                }

                // Paths are renumbered after the splice. The new path has id id - 1 and is left
                // alone, which keeps pathList ids equal to index + 1.
                foreach (PathMarker pm in pathList)
                {
                    if (pm.id > id)
                    {
                        pm.id -= 1;
                    }
                }

                count--;

                // The start point keeps the same target Id if that Id still exists; otherwise it
                // falls back to waypoint 1, or to null when the list is empty. For example, a
                // target of 5 after deleting down to 4 waypoints becomes waypoint 1.
                if (startPointInfo.NextWPId <= wayPointList.Count)
                {
                    wp = null;
                    foreach (WayPoint x in wayPointList)
                    {
                        if (x.Id == startPointInfo.NextWPId)
                        {
                            wp = x;
                            break;
                        }
                    }
                    startPointInfo.NextWPPosition = wp;
                }
                else
                {
                    if (wayPointList.Count > 0)
                    {
                        wp = null;
                        foreach (WayPoint x in wayPointList)
                        {
                            if (x.Id == 1)
                            {
                                wp = x;
                                break;
                            }
                        }
                        startPointInfo.NextWPPosition = wp;
                    }
                    else
                    {
                        startPointInfo.NextWPPosition = null;
                    }
                }

                //删除的是最后一个航点，则重新画返航线
                if (id == count + 1)
                {
                    // count is already decremented, so id == count + 1 means the deleted waypoint
                    // was last. The new last waypoint, or null for an empty mission, is passed to
                    // home.
                    if (count > 0)
                    {
                        foreach (WayPoint x in wayPointList)
                        {
                            if (x.Id == count)
                            {
                                wp = x;
                                break;
                            }
                        }
                        homeInfo.LastWPPosition = wp;
                        homeInfo.reDrawPath();
                    }
                    else
                    {
                        homeInfo.LastWPPosition = null;
                        homeInfo.reDrawPath();
                    }
                }
            }

            redrawPath();
        }

        /// <summary>
        /// 删除最后一个航点
        /// </summary>
        public void removeWayPointLast()
        {
            // With no waypoints, count is 0 and removeWayPoint(0) finds nothing, so the call only
            // repaints.
            removeWayPoint(count);
        }

        /// <summary>
        /// 添加特定航点航线
        /// </summary>
        /// <param name="i"></param>
        public void addPath(int i)
        {
            // Builds path i from waypoint i to waypoint i + 1. It needs at least two waypoints and
            // i below count, and it returns quietly if either waypoint Id is missing, as for i =
            // 0.
            if (count < 2 || i >= count)
            {
                return;
            }

            WayPoint wpStart = null;
            WayPoint wpEnd = null;
            foreach (WayPoint wp in wayPointList)
            {
                if (wp.Id == i)
                {
                    wpStart = wp;
                }
                else if (wp.Id == i + 1)
                {
                    wpEnd = wp;
                }

                if (wpStart != null && wpEnd != null)
                {
                    break;
                }
            }

            if (wpStart == null || wpEnd == null)
            {
                return;
            }

            PathMarker kml_path = new WpfMap.Marker.PathMarker(wpStart, wpEnd, Map.mapControlBase);

            // Right-click and hover on the path are routed to the map control's shared shape
            // handlers.
            kml_path.Shape.MouseRightButtonDown += Map.Shape_MouseRightButtonDown;
            kml_path.Shape.MouseEnter += Map.Shape_MouseEnter;
            kml_path.Shape.MouseLeave += Map.Shape_MouseLeave;

            kml_path.id = i;
            // Path i belongs at index i - 1, and when the list is shorter than that it is appended
            // instead. The callers above add paths in an order that keeps ids equal to index + 1.
            if (i - 1 < pathList.Count)
            {
                pathList.Insert(i - 1, kml_path);
            }
            else
            {
                pathList.Add(kml_path);
            }
            // The marker is also added to the map so it is shown; removePath takes it out again.
            Map.mapControlBase.Markers.Add(kml_path);
        }

        /// <summary>
        /// 删除特定ID航线
        /// </summary>
        /// <param name="i"></param>
        public void removePath(int i)
        {
            // Removes the first path with id i from both pathList and the map; a missing id does
            // nothing. The break is required because the list is modified inside its own foreach,
            // and continuing the loop would throw InvalidOperationException.
            foreach (PathMarker kml_path in pathList)
            {
                if (kml_path.id == i)
                {
                    pathList.Remove(kml_path);
                    Map.mapControlBase.Markers.Remove(kml_path);
                    break;
                }
            }
        }

        public void redrawPath()
        {
            if (!isDrawPath)
            {
                return;
            }
            // Invalidating makes WPF render the canvas again, which leads into
            // renderHeightMessage.
            pathCanvas.InvalidateVisual();
        }

        /// <summary>
        /// 绘制高度警告信息
        /// </summary>
        public void redrawHeightMessage(bool recalLocallist=false,PointLatLng? pll=null)
        {
            // Forces a repaint of the path canvas even when isDrawPath is false.
            pathCanvas.InvalidateVisual();
        }

        /// <summary>
        /// 绘制逻辑
        /// </summary>
        /// <param name="dc"></param>
        public void renderHeightMessage(System.Windows.Media.DrawingContext dc)
        {
            // The whole pass runs in a try block. Any exception is logged, and drawing for that
            // frame stops without the exception leaving the render call.
            try
            {
                // A map without size has nothing to draw on, and a zero-sized bitmap below would
                // fail.
                if (Map == null || Map.ActualHeight == 0 || Map.ActualWidth == 0)
                {
                    return;
                }

                System.Drawing.Bitmap bmap = null;
                try
                {
                    // This GDI bitmap serves only as a surface for Graphics.MeasureString when
                    // sizing label backgrounds. Creating it can throw for extreme sizes, in which
                    // case the frame is skipped.
                    bmap = new System.Drawing.Bitmap((int)Map.ActualWidth, (int)Map.ActualHeight);
                }
                catch (Exception)
                {
                    return;
                }
                if (bmap == null)
                {
                    return;
                }

                StreamGeometry streamGeometry = new StreamGeometry();
                streamGeometry.FillRule = FillRule.Nonzero;
                StreamGeometry streamGeometry_path;

                // line_green, line_gray, black and their _semi variants all use yellow, ARGB
                // 255,255,255,0, at alpha 255, or at 80 or 112 for the _semi ones. pen_orange
                // outlines loiter circles, and pen_red marks items whose altitude check failed.
                System.Windows.Media.Pen line_green = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 0)), 3);

                System.Windows.Media.Pen line_gray = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 0)), 1);

                System.Windows.Media.Pen line_green_semi = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(80, 255, 255, 0)), 3);

                System.Windows.Media.Pen line_gray_semi = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(80, 255, 255, 0)), 1);

                // line_hyalinegray is left unfrozen because its Thickness is rewritten to the
                // landing band width below, and changing a frozen pen would throw.
                System.Windows.Media.Pen line_hyalinegray = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(77, 254, 255, 0)), 1);

                System.Windows.Media.Pen pen_orange = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 165, 0)), 4);

                System.Windows.Media.Pen pen_red = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 0)), 5);

                System.Windows.Media.SolidColorBrush black = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(255, 255, 255, 0));

                System.Windows.Media.SolidColorBrush black_semi = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(112, 255, 255, 0));

                // black1 is half-transparent black used to shade selected circles; lucency is
                // fully transparent.
                System.Windows.Media.SolidColorBrush black1 = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(128, 0, 0, 0));

                System.Windows.Media.SolidColorBrush lucency = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(0, 0, 0, 0));

                System.Windows.Media.SolidColorBrush red = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(255, 255, 0, 0));

                // The landing-area image is stretched uniformly into whatever rectangle it fills,
                // without tiling.
                System.Windows.Media.ImageBrush airLand = CStaticApp.WPFImageBrush("Obvevia_land_location", ".png");
                airLand.TileMode = TileMode.None;
                airLand.Viewport = new System.Windows.Rect(0, 0, 1, 1);
                airLand.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                airLand.Stretch = Stretch.Uniform;
                airLand.Viewbox = new System.Windows.Rect(0, 0, 1, 1);

                // Dashes 4 long with gaps 2 long, measured in pen widths, for the dashed waypoint
                // circles.
                line_gray.DashStyle = new DashStyle(new double[] { 4, 2 }, 0);

                // Freezing makes these brushes and pens read-only, so WPF does not need to track
                // changes to them.
                line_green.Freeze();
                line_gray.Freeze();
                line_green_semi.Freeze();
                line_gray_semi.Freeze();
                pen_orange.Freeze();
                pen_red.Freeze();
                black.Freeze();
                black_semi.Freeze();
                black1.Freeze();
                lucency.Freeze();
                red.Freeze();
                airLand.Freeze();

                // nextWp is the vehicle's current target index read from the link. When
                // disconnected it is -1, which passes every nextWp comparison below.
                int nextWp = CStaticApp.comPort.MAV.cs.nextWP;
                if (!CStaticApp.IsConnected)
                {
                    nextWp = -1;
                }

                //计算各航线在屏幕上的起止点
                localList = new List<System.Windows.Point>();
                // Each path's two ends are turned into screen pixels. A loiter end (WayPointType
                // 1) lies on its circle: the radius in metres divided by the ground resolution in
                // metres per pixel gives pixels. The bearing in degrees clockwise from north gives
                // x = cx + r sin a and y = cy - r cos a, because screen y grows downward. For
                // example, 100 m at 2 m/px is 50 px, and bearing 90 puts the point 50 px right of
                // centre. A plain end is the centre itself.
                pathList.ForEach(x =>
                {
                    x.RegenerateShape(Map.mapControlBase);

                    if (x.locW.WayPointType == 1 && x.locQ.WayPointType == 1)
                    {
                        GMap.NET.GPoint p1 = Map.mapControlBase.FromLatLngToLocal(x.locW.WayPointPosition);
                        GMap.NET.GPoint p2 = Map.mapControlBase.FromLatLngToLocal(x.locQ.WayPointPosition);
                        double r1 = x.locW.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, x.locW.WayPointPosition.Lat);
                        double r2 = x.locQ.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, x.locQ.WayPointPosition.Lat);
                        System.Windows.Point p_1 = new System.Windows.Point(p1.X + r1 * Math.Sin(x.locW_angle * Math.PI / 180), p1.Y - r1 * Math.Cos(x.locW_angle * Math.PI / 180));
                        System.Windows.Point p_2 = new System.Windows.Point(p2.X + r2 * Math.Sin(x.locQ_angle * Math.PI / 180), p2.Y - r2 * Math.Cos(x.locQ_angle * Math.PI / 180));
                        // Pairs are appended in pathList order, so localList[2k] and localList[2k
                        // + 1] belong to pathList[k].
                        localList.Add(p_1);
                        localList.Add(p_2);
                        // Indexing by x.id - 1 and x.id relies on path ids and waypoint Ids
                        // matching list positions.
                        WayPoint wpStart = wayPointList[x.id - 1];
                        WayPoint wpEnd = wayPointList[x.id];
                        // pos_local1 and pos_local2 are later joined by a clockwise arc from 1 to
                        // 2. For Direction 1 the exit goes into pos_local2 and the entry into
                        // pos_local1. Otherwise the slots swap, so the same clockwise arc traces
                        // the turn the other way round.
                        if (wpStart.Direction == 1)
                        {
                            wpStart.pos_local2 = p_1;
                        }
                        else
                        {
                            wpStart.pos_local1 = p_1;
                        }
                        if (wpEnd.Direction == 1)
                        {
                            wpEnd.pos_local1 = p_2;
                        }
                        else
                        {
                            wpEnd.pos_local2 = p_2;
                        }
                    }
                    else if (x.locW.WayPointType == 1 && x.locQ.WayPointType == 0)
                    {
                        // Loiter start and plain end: only the exit lies on a circle, and the
                        // plain end waypoint gets its centre in both slots.
                        GMap.NET.GPoint p1 = Map.mapControlBase.FromLatLngToLocal(x.locW.WayPointPosition);
                        GMap.NET.GPoint p2 = Map.mapControlBase.FromLatLngToLocal(x.locQ.WayPointPosition);
                        double r1 = x.locW.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, x.locW.WayPointPosition.Lat);
                        System.Windows.Point p_1 = new System.Windows.Point(p1.X + r1 * Math.Sin(x.locW_angle * Math.PI / 180), p1.Y - r1 * Math.Cos(x.locW_angle * Math.PI / 180));
                        System.Windows.Point p_2 = new System.Windows.Point(p2.X, p2.Y);
                        localList.Add(p_1);
                        localList.Add(p_2);
                        WayPoint wpStart = wayPointList[x.id - 1];
                        WayPoint wpEnd = wayPointList[x.id];
                        if (wpStart.Direction == 1)
                        {
                            wpStart.pos_local2 = p_1;
                        }
                        else
                        {
                            wpStart.pos_local1 = p_1;
                        }
                        wpEnd.pos_local1 = p_2;
                        wpEnd.pos_local2 = p_2;
                    }
                    else if (x.locW.WayPointType == 0 && x.locQ.WayPointType == 1)
                    {
                        // Plain start and loiter end, the mirror of the previous case.
                        GMap.NET.GPoint p1 = Map.mapControlBase.FromLatLngToLocal(x.locW.WayPointPosition);
                        GMap.NET.GPoint p2 = Map.mapControlBase.FromLatLngToLocal(x.locQ.WayPointPosition);
                        double r2 = x.locQ.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, x.locQ.WayPointPosition.Lat);
                        System.Windows.Point p_1 = new System.Windows.Point(p1.X, p1.Y);
                        System.Windows.Point p_2 = new System.Windows.Point(p2.X + r2 * Math.Sin(x.locQ_angle * Math.PI / 180), p2.Y - r2 * Math.Cos(x.locQ_angle * Math.PI / 180));
                        localList.Add(p_1);
                        localList.Add(p_2);
                        WayPoint wpStart = wayPointList[x.id - 1];
                        WayPoint wpEnd = wayPointList[x.id];
                        wpStart.pos_local2 = p_1;
                        wpStart.pos_local1 = p_1;
                        if (wpEnd.Direction == 1)
                        {
                            wpEnd.pos_local1 = p_2;
                        }
                        else
                        {
                            wpEnd.pos_local2 = p_2;
                        }
                    }
                    else if (x.locW.WayPointType == 0 && x.locQ.WayPointType == 0)
                    {
                        // Two plain ends: both points are waypoint centres, stored in both slots.
                        GMap.NET.GPoint p1 = Map.mapControlBase.FromLatLngToLocal(x.locW.WayPointPosition);
                        GMap.NET.GPoint p2 = Map.mapControlBase.FromLatLngToLocal(x.locQ.WayPointPosition);
                        System.Windows.Point p_1 = new System.Windows.Point(p1.X, p1.Y);
                        System.Windows.Point p_2 = new System.Windows.Point(p2.X, p2.Y);
                        localList.Add(p_1);
                        localList.Add(p_2);
                        WayPoint wpStart = wayPointList[x.id - 1];
                        WayPoint wpEnd = wayPointList[x.id];
                        wpStart.pos_local2 = p_1;
                        wpStart.pos_local1 = p_1;
                        wpEnd.pos_local1 = p_2;
                        wpEnd.pos_local2 = p_2;
                    }
                });

                if (wayPointList.Count > 0)
                {
                    // The first waypoint's distance and bearing are measured from home, with the
                    // bearing rounded to one decimal place.
                    wayPointList[0].RelDist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(wayPointList[0].WayPointPosition), new PointLatLngAlt(homeInfo.Position));
                    wayPointList[0].RelBearing = Math.Round(PointLatLngAlt.GetBearing(new PointLatLngAlt(homeInfo.Position), new PointLatLngAlt(wayPointList[0].WayPointPosition)), 1);
                }

                //起飞航线终点
                if (startPointInfo.NextWPPosition != null)
                {
                    // With a target waypoint, the takeoff path ends on that waypoint: on its
                    // circle at locQ_angle for a loiter, or at its centre otherwise. This entry
                    // point overwrites the slot that the waypoint's Direction selects.
                    PathMarker pm = startPointInfo.Startpath;
                    if (startPointInfo.Startpath.locQ.WayPointType == 1)
                    {
                        GMap.NET.GPoint center = Map.mapControlBase.FromLatLngToLocal(pm.locQ.WayPointPosition);
                        double radius = pm.locQ.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, pm.locQ.WayPointPosition.Lat);
                        System.Windows.Point entry = new System.Windows.Point(center.X + radius * Math.Sin(pm.locQ_angle * Math.PI / 180), center.Y - radius * Math.Cos(pm.locQ_angle * Math.PI / 180));
                        if (pm.locQ.Direction == 1)
                        {
                            pm.locQ.pos_local1 = entry;
                        }
                        else
                        {
                            pm.locQ.pos_local2 = entry;
                        }
                    }
                    else
                    {
                        GMap.NET.GPoint center = Map.mapControlBase.FromLatLngToLocal(startPointInfo.Startpath.locQ.WayPointPosition);
                        startPointInfo.Startpath.locQ.pos_local1 = new System.Windows.Point(center.X, center.Y);
                        startPointInfo.Startpath.locQ.pos_local2 = new System.Windows.Point(center.X, center.Y);
                    }
                }
                else
                {
                    // With no target waypoint, the takeoff path's locQ_angle is applied to the
                    // landing loiter circle, and the entry point is stored on home in the slot
                    // that home's Direction selects.
                    PathMarker pm = startPointInfo.Startpath;
                    if (pm != null)
                    {
                        GMap.NET.GPoint center = Map.mapControlBase.FromLatLngToLocal(homeInfo.LandingLoiterPointPosition);
                        double radius = homeInfo.LandingLoiterPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, homeInfo.LandingLoiterPointPosition.Lat);
                        System.Windows.Point entry = new System.Windows.Point(center.X + radius * Math.Sin(pm.locQ_angle * Math.PI / 180), center.Y - radius * Math.Cos(pm.locQ_angle * Math.PI / 180));
                        if (homeInfo.Direction == 1)
                        {
                            homeInfo.landingpoint_local1 = entry;
                        }
                        else
                        {
                            homeInfo.landingpoint_local2 = entry;
                        }
                    }
                }

                //返航航线起止点
                if (homeInfo.Path != null)
                {
                    // The return path leaves the last waypoint on its circle at locW_angle and
                    // enters the landing loiter circle at locQ_angle. When the last waypoint is
                    // plain, nothing is recomputed here.
                    PathMarker hp = homeInfo.Path;
                    if (hp.locW.WayPointType == 1)
                    {
                        GMap.NET.GPoint lastCenter = Map.mapControlBase.FromLatLngToLocal(hp.locW.WayPointPosition);
                        double lastRadius = hp.locW.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, hp.locW.WayPointPosition.Lat);
                        GMap.NET.GPoint landCenter = Map.mapControlBase.FromLatLngToLocal(homeInfo.LandingLoiterPointPosition);
                        double landRadius = homeInfo.LandingLoiterPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, homeInfo.LandingLoiterPointPosition.Lat);
                        System.Windows.Point exitPoint = new System.Windows.Point(lastCenter.X + lastRadius * Math.Sin(hp.locW_angle * Math.PI / 180), lastCenter.Y - lastRadius * Math.Cos(hp.locW_angle * Math.PI / 180));
                        System.Windows.Point entryPoint = new System.Windows.Point(landCenter.X + landRadius * Math.Sin(hp.locQ_angle * Math.PI / 180), landCenter.Y - landRadius * Math.Cos(hp.locQ_angle * Math.PI / 180));
                        // The last list entry is the return path's start waypoint, and its exit
                        // slot follows the same Direction rule as between waypoints.
                        if (wayPointList[wayPointList.Count - 1].Direction == 1)
                        {
                            wayPointList[wayPointList.Count - 1].pos_local2 = exitPoint;
                        }
                        else
                        {
                            wayPointList[wayPointList.Count - 1].pos_local1 = exitPoint;
                        }
                        if (homeInfo.Direction == 1)
                        {
                            homeInfo.landingpoint_local1 = entryPoint;
                        }
                        else
                        {
                            homeInfo.landingpoint_local2 = entryPoint;
                        }
                    }
                }

                //降落航线起点
                if (homeInfo.Landingpath != null && homeInfo.Landingpath.Length == 2 && homeInfo.Landingpath[0] != null && homeInfo.Landingpath[1] != null)
                {
                    // Landing path 1 leaves the landing loiter circle at locQ_angle, and its exit
                    // point goes into the slot opposite the entry, again by home's Direction. This
                    // is skipped when that path overlaps.
                    PathMarker lp = homeInfo.Landingpath[1];
                    if (!lp.isOverlap)
                    {
                        GMap.NET.GPoint center = Map.mapControlBase.FromLatLngToLocal(homeInfo.LandingLoiterPointPosition);
                        double radius = homeInfo.LandingLoiterPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, homeInfo.LandingLoiterPointPosition.Lat);
                        System.Windows.Point exitPoint = new System.Windows.Point(center.X + radius * Math.Sin(lp.locQ_angle * Math.PI / 180), center.Y - radius * Math.Cos(lp.locQ_angle * Math.PI / 180));
                        if (homeInfo.Direction == 1)
                        {
                            homeInfo.landingpoint_local2 = exitPoint;
                        }
                        else
                        {
                            homeInfo.landingpoint_local1 = exitPoint;
                        }
                    }
                }

                //起飞航线
                if (startPointInfo.Startpath != null)
                {
                    PathMarker pm = startPointInfo.Startpath;
                    // Takeoff line from exit_pll to entry_pll, not stroked when the path overlaps.
                    // A false result under key S in CheckAltitude.ResultPath draws it red.
                    // Otherwise it is drawn at full strength only when nextWp < 4 and the target
                    // Id is at most 1, and faded in all other cases.
                    GMap.NET.GPoint exit = Map.mapControlBase.FromLatLngToLocal(pm.exit_pll);
                    GMap.NET.GPoint entry = Map.mapControlBase.FromLatLngToLocal(pm.entry_pll);
                    System.Windows.Point sp_exit = new System.Windows.Point(exit.X, exit.Y);
                    System.Windows.Point sp_entry = new System.Windows.Point(entry.X, entry.Y);
                    streamGeometry.Clear();
                    using (StreamGeometryContext ctx = streamGeometry.Open())
                    {
                        ctx.BeginFigure(sp_exit, false, false);
                        ctx.LineTo(sp_entry, true, true);
                    }
                    streamGeometry_path = streamGeometry.Clone();
                    if (!startPointInfo.Startpath.isOverlap)
                    {
                        if (CheckAltitude.ResultPath != null && CheckAltitude.ResultPath.ContainsKey("S") && !CheckAltitude.ResultPath["S"])
                        {
                            dc.DrawGeometry(null, pen_red, streamGeometry_path);
                        }
                        else if (nextWp < 4 && startPointInfo.NextWPId <= 1)
                        {
                            dc.DrawGeometry(null, line_green, streamGeometry_path);
                        }
                        else
                        {
                            dc.DrawGeometry(null, line_green_semi, streamGeometry_path);
                        }
                    }
                }

                if (startPointInfo.NextWPPosition != null)
                {
                    // With a target waypoint, the same takeoff segment is stroked again with
                    // DrawLine. This time it is drawn at full strength whenever nextWp < 4,
                    // whatever the target Id.
                    PathMarker kml_path = startPointInfo.Startpath;
                    GMap.NET.GPoint exit = Map.mapControlBase.FromLatLngToLocal(kml_path.exit_pll);
                    GMap.NET.GPoint entry = Map.mapControlBase.FromLatLngToLocal(kml_path.entry_pll);
                    System.Windows.Point sp_exit = new System.Windows.Point(exit.X, exit.Y);
                    System.Windows.Point sp_entry = new System.Windows.Point(entry.X, entry.Y);

                    if (!kml_path.isOverlap)
                    {
                        if (CheckAltitude.ResultPath != null && CheckAltitude.ResultPath.ContainsKey("S") && !CheckAltitude.ResultPath["S"])
                        {
                            dc.DrawLine(pen_red, sp_exit, sp_entry);
                        }
                        else if (nextWp < 4)
                        {
                            dc.DrawLine(line_green, sp_exit, sp_entry);
                        }
                        else
                        {
                            dc.DrawLine(line_green_semi, sp_exit, sp_entry);
                        }
                    }
                }

                //航点间航线
                for (int i = 0; i < localList.Count; i += 2)
                {
                    // Segment k = i / 2 uses the pair localList[i] and localList[i + 1] and looks
                    // up its result under key k + 1. A false altitude result draws it red.
                    // Otherwise it is full strength when its id is at least nextWp - 3 and, if
                    // there is a target waypoint, at least that target's Id. For example, nextWp 6
                    // with target 2 highlights paths 3 onward and fades paths 1 and 2.
                    streamGeometry.Clear();
                    using (StreamGeometryContext ctx = streamGeometry.Open())
                    {
                        ctx.BeginFigure(localList[i], false, false);
                        ctx.LineTo(localList[i + 1], true, true);
                    }
                    streamGeometry_path = streamGeometry.Clone();
                    // Overlapping paths are not stroked at all.
                    if (!pathList[i / 2].isOverlap)
                    {
                        if (CheckAltitude.ResultPath != null
                            && CheckAltitude.ResultPath.ContainsKey("" + (i / 2 + 1))
                            && !CheckAltitude.ResultPath["" + (i / 2 + 1)])
                        {
                            dc.DrawGeometry(null, pen_red, streamGeometry_path);
                            continue;
                        }
                        if (pathList[i / 2].id >= nextWp - 3)
                        {
                            if (startPointInfo.NextWPPosition == null || pathList[i / 2].id >= startPointInfo.NextWPPosition.Id)
                            {
                                dc.DrawGeometry(null, line_green, streamGeometry_path);
                                continue;
                            }
                        }
                        dc.DrawGeometry(null, line_green_semi, streamGeometry_path);
                    }
                }

                //返航航线
                if (homeInfo.Path != null)
                {
                    // Return line, keyed H: red on a failed check, full strength while nextWp <
                    // waypoint count + 4, and faded otherwise.
                    PathMarker kml_path = homeInfo.Path;
                    GMap.NET.GPoint exit = Map.mapControlBase.FromLatLngToLocal(kml_path.exit_pll);
                    GMap.NET.GPoint entry = Map.mapControlBase.FromLatLngToLocal(kml_path.entry_pll);
                    System.Windows.Point go_exit = new System.Windows.Point(exit.X, exit.Y);
                    System.Windows.Point go_entry = new System.Windows.Point(entry.X, entry.Y);
                    streamGeometry.Clear();
                    using (StreamGeometryContext ctx = streamGeometry.Open())
                    {
                        ctx.BeginFigure(go_exit, false, false);
                        ctx.LineTo(go_entry, true, true);
                    }
                    streamGeometry_path = streamGeometry.Clone();
                    if (!homeInfo.Path.isOverlap)
                    {
                        if (CheckAltitude.ResultPath != null && CheckAltitude.ResultPath.ContainsKey("H") && !CheckAltitude.ResultPath["H"])
                        {
                            dc.DrawGeometry(null, pen_red, streamGeometry_path);
                        }
                        else if (nextWp < wayPointList.Count + 4)
                        {
                            dc.DrawGeometry(null, line_green, streamGeometry_path);
                        }
                        else
                        {
                            dc.DrawGeometry(null, line_green_semi, streamGeometry_path);
                        }
                    }
                }

                //降落航线
                if (homeInfo.Landingpath[1] != null)
                {
                    PathMarker kml_path = homeInfo.Landingpath[1];
                    GMap.NET.GPoint exit = Map.mapControlBase.FromLatLngToLocal(kml_path.exit_pll);
                    GMap.NET.GPoint entry = Map.mapControlBase.FromLatLngToLocal(kml_path.entry_pll);
                    System.Windows.Point la_exit = new System.Windows.Point(exit.X, exit.Y);
                    System.Windows.Point la_entry = new System.Windows.Point(entry.X, entry.Y);
                    // The landing band is LandingAreaWidth metres converted to pixels at the
                    // landing loiter latitude. For example, 30 m at 0.5 m/px gives a 60 px
                    // translucent stroke, with the centre line drawn over it at full strength
                    // while nextWp < waypoint count + 7.
                    double length = homeInfo.LandingAreaWidth / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, homeInfo.LandingLoiterPointPosition.Lat);
                    line_hyalinegray.Thickness = length;
                    streamGeometry.Clear();
                    using (StreamGeometryContext ctx = streamGeometry.Open())
                    {
                        ctx.BeginFigure(la_exit, false, false);
                        ctx.LineTo(la_entry, true, true);
                    }
                    streamGeometry_path = streamGeometry.Clone();
                    if (nextWp < wayPointList.Count + 7)
                    {
                        dc.DrawGeometry(null, line_hyalinegray, streamGeometry_path);
                        dc.DrawGeometry(null, line_green, streamGeometry_path);
                    }
                    else
                    {
                        dc.DrawGeometry(null, line_hyalinegray, streamGeometry_path);
                        dc.DrawGeometry(null, line_green_semi, streamGeometry_path);
                    }
                }

                // Disposes the measuring bitmap and its Graphics once labels and circles are done;
                // the drawing itself still goes to dc.
                using (bmap)
                using (Graphics graph = Graphics.FromImage(bmap))
                {
                    //航线高度标签及方向箭头
                    if (localList != null && localList.Count > 0)
                    {
                        for (int i = 0; i < localList.Count; i += 2)
                        {
                            // The label anchor is the midpoint of the segment's two screen
                            // endpoints.
                            GMap.NET.GPoint gp = new GMap.NET.GPoint((long)(localList[i].X + localList[i + 1].X) / 2, (long)(localList[i].Y + localList[i + 1].Y) / 2);
                            // The line records behind both ends are fetched by waypoint Id, and
                            // their lat/lng strings give the ground length. Any failure there is
                            // logged and leaves the length at 0, which hides the label.
                            ModelsM.Line startLine = CStaticApp.cdapp.getLineById(pathList[i / 2].locW.Id);
                            ModelsM.Line ql = CStaticApp.cdapp.getLineById(pathList[i / 2].locQ.Id);
                            double len = 0;
                            try
                            {
                                PointLatLngAlt start = new PointLatLngAlt(double.Parse(startLine.lat), double.Parse(startLine.lng));
                                PointLatLngAlt end = new PointLatLngAlt(double.Parse(ql.lat), double.Parse(ql.lng));
                                len = start.GetDistance(end);
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex.Message + "\n" + ex.StackTrace);
                            }

                            // Labels appear only above zoom 15 and for legs of at least 1000 m.
                            if (Map.Zoom > 15 && len >= 1000)
                            {
                                string message = "";
                                try
                                {
                                    // ql.altitude chooses the text. A value of 0 shows the start
                                    // height, or start--end m when the two differ, so 100 and 150
                                    // give 100--150 m. A value of 1 shows the end height, and any
                                    // other value shows the higher of the two.
                                    if (ql.altitude == 0)
                                    {
                                        if (startLine.hight != ql.hight)
                                        {
                                            message = startLine.hight.ToString() + "--" + ql.hight.ToString() + " m";
                                        }
                                        else
                                        {
                                            message = startLine.hight.ToString() + " m";
                                        }
                                    }
                                    else if (ql.altitude == 1)
                                    {
                                        message = ql.hight.ToString() + " m";
                                    }
                                    else if (startLine.hight > ql.hight)
                                    {
                                        message = startLine.hight.ToString() + " m";
                                    }
                                    else
                                    {
                                        message = ql.hight.ToString() + " m";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex.ToString()
                                        + "\ni:" + i
                                        + "\nql.id:" + ql.id
                                        + "\nlinelist.count:" + CStaticApp.cdapp.LineList.Count
                                        + "\npathlist.count:" + pathList.Count
                                        + "\nlocallist.count:" + localList.Count);
                                }
                                // The background box is sized from a GDI measurement of a 3 mm
                                // font, padded by 3 px on each side and centred on the anchor. The
                                // WPF text is drawn centred 7 px above the anchor.
                                SizeF strSize = graph.MeasureString(message, new System.Drawing.Font("微软雅黑", 3, System.Drawing.GraphicsUnit.Millimeter));
                                FormattedText ft = new FormattedText(message,
                                                                     new System.Globalization.CultureInfo("en-US"),
                                                                     System.Windows.FlowDirection.LeftToRight,
                                                                     new Typeface("微软雅黑"), 10, System.Windows.Media.Brushes.White);
                                ft.TextAlignment = TextAlignment.Center;
                                dc.DrawRoundedRectangle(
                                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(140, 0, 0, 0)),
                                    new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(191, 0, 0, 0)), 1),
                                    new System.Windows.Rect(gp.X - strSize.Width / 2 - 3, gp.Y - strSize.Height / 2, strSize.Width + 6, strSize.Height), 3, 3);
                                dc.DrawText(ft, new System.Windows.Point(gp.X, gp.Y - 7));
                            }

                            // Direction arrows are drawn only when both ends' line records have
                            // lineType 0.
                            if (startLine.lineType == 0 && ql.lineType == 0)
                            {
                                // The segment heading comes from Atan2, converted to degrees
                                // (57.29578 per radian), shifted into 0 to 360 and converted back
                                // to radians. The arrow sits one third of the way from the start
                                // to the end.
                                double angle_slant = (57.29578 * Math.Atan2((localList[i + 1].Y - localList[i].Y), (localList[i + 1].X - localList[i].X)) + 360) % 360;
                                angle_slant *= Math.PI / 180;
                                GMap.NET.GPoint rl = new GMap.NET.GPoint((long)(localList[i].X + (localList[i + 1].X - localList[i].X) / 3), (long)(localList[i].Y + (localList[i + 1].Y - localList[i].Y) / 3));
                                System.Windows.Point p__1 = new System.Windows.Point(rl.X, rl.Y);
                                // The triangle template is rotated to the heading, moved to that
                                // point and filled in yellow.
                                System.Windows.Point[] temp = new System.Windows.Point[] { rotationPoint(triangle[0], angle_slant, p__1), rotationPoint(triangle[1], angle_slant, p__1), rotationPoint(triangle[2], angle_slant, p__1) };
                                StreamGeometry streamGeometryArrow = new StreamGeometry();

                                using (StreamGeometryContext ctx = streamGeometryArrow.Open())
                                {
                                    ctx.BeginFigure(temp[0], true, true);
                                    ctx.LineTo(temp[1], true, true);
                                    ctx.LineTo(temp[2], true, true);
                                }
                                streamGeometryArrow.Freeze();
                                dc.DrawGeometry(black, null, streamGeometryArrow);
                            }
                        }
                    }

                    //途经航点编号
                    if (displayWaypointNo && wayPointList != null && wayPointList.Count > 0)
                    {
                        for (int i = 0; i < wayPointList.Count; i++)
                        {
                            // The arc span is normalised into 0 to 360; for example, start 350 and
                            // end 20 give -330, which becomes 30. A number is shown for arcs of at
                            // least 5 degrees, and always when dotted circles are on or for plain
                            // waypoints.
                            int deltaAngle = wayPointList[i].EndAngle - wayPointList[i].StartAngle;
                            while (deltaAngle < 0)
                                deltaAngle += 360;
                            while (deltaAngle > 360)
                                deltaAngle -= 360;
                            if (Math.Abs(deltaAngle) >= 5 || displayDottedCircle || wayPointList[i].WayPointType == 0)
                            {
                                GMap.NET.GPoint p11 = Map.mapControlBase.FromLatLngToLocal(wayPointList[i].WayPointPosition);
                                // The label is the list position plus one, which equals the Id
                                // under the numbering invariant. Passed waypoints get the faded
                                // brush.
                                string no = "" + (i + 1);
                                System.Windows.Media.Brush font_No = black;
                                if (wayPointList[i].IsPass)
                                {
                                    font_No = black_semi;
                                }
                                FormattedText ft = new FormattedText(no,
                                                     new System.Globalization.CultureInfo("en-US"),
                                                     System.Windows.FlowDirection.LeftToRight,
                                                     new Typeface("微软雅黑"), 14, font_No);
                                ft.TextAlignment = TextAlignment.Center;
                                // Loiter numbers are drawn 7 px above the centre, and plain ones
                                // 24 px above it.
                                if (wayPointList[i].WayPointType == 1)
                                {
                                    dc.DrawText(ft, new System.Windows.Point(p11.X, p11.Y - 7));
                                }
                                else
                                {
                                    dc.DrawText(ft, new System.Windows.Point(p11.X, p11.Y - 24));
                                }
                            }
                        }
                    }

                    //起飞盘旋圆
                    GMap.NET.GPoint si = Map.mapControlBase.FromLatLngToLocal(startPointInfo.Position);
                    // The start loiter circle radius is converted to pixels, and the circle is
                    // shaded when selected. Its outline is red, with the start marker's triangle
                    // set red too, when point key S failed; otherwise a wide translucent ring is
                    // drawn under an orange one. That ring's width is whatever the landing band
                    // step set, or 1 px when there is no landing path.
                    double sradius = startPointInfo.Radius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, startPointInfo.Position.Lat);
                    if (startPointInfo.IsSelected)
                    {
                        dc.DrawEllipse(black1, null, new System.Windows.Point(si.X, si.Y), sradius, sradius);
                    }
                    else
                    {
                        dc.DrawEllipse(lucency, null, new System.Windows.Point(si.X, si.Y), sradius, sradius);
                    }
                    //红色显示不能飞过去的圆
                    if (CheckAltitude.ResultPoint != null && CheckAltitude.ResultPoint.ContainsKey("S") && !CheckAltitude.ResultPoint["S"])
                    {
                        dc.DrawEllipse(null, pen_red, new System.Windows.Point(si.X, si.Y), sradius, sradius);
                        startPointInfo.Spm.SetTriangleColor(true);
                    }
                    else
                    {
                        dc.DrawEllipse(null, line_hyalinegray, new System.Windows.Point(si.X, si.Y), sradius, sradius);
                        dc.DrawEllipse(null, pen_orange, new System.Windows.Point(si.X, si.Y), sradius, sradius);
                        startPointInfo.Spm.SetTriangleColor(false);
                    }

                    // Each waypoint's point check is looked up under its Id as a string, and a
                    // missing entry counts as passed.
                    foreach (WayPoint x in wayPointList)
                    {
                        bool pointFailed = CheckAltitude.ResultPoint != null
                            && CheckAltitude.ResultPoint.ContainsKey("" + x.Id)
                            && !CheckAltitude.ResultPoint["" + x.Id];

                        if (x.WayPointType == 1)
                        {
                            GMap.NET.GPoint si1 = Map.mapControlBase.FromLatLngToLocal(x.WayPointPosition);
                            double sradius1 = x.WayPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, x.WayPointPosition.Lat);
                            if (x.IsSelected)
                            {
                                dc.DrawEllipse(black1, null, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                            }
                            else
                            {
                                dc.DrawEllipse(lucency, null, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                            }

                            // A full circle outline is drawn when MinAngular times 360 exceeds the
                            // raw difference of the two angles; for example, MinAngular 0.5 with
                            // angles 30 and 120 gives 180 > 90. It is red on a failed check,
                            // yellow for an unpassed waypoint whose Id is at least the start
                            // target, and faded otherwise.
                            int angleSpan = Math.Abs(x.EndAngle - x.StartAngle);
                            if (x.MinAngular * 360 > angleSpan)
                            {
                                if (pointFailed)
                                {
                                    dc.DrawEllipse(null, pen_red, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                                else if (!x.IsPass && x.Id >= startPointInfo.NextWPId)
                                {
                                    dc.DrawEllipse(null, line_green, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                                else
                                {
                                    dc.DrawEllipse(null, line_green_semi, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                            }

                            // Every loiter gets a dashed outline when dotted circles are on;
                            // otherwise only the selected one does. The outline is faded once the
                            // waypoint is passed.
                            if (displayDottedCircle)
                            {
                                if (!x.IsPass)
                                {
                                    dc.DrawEllipse(null, line_gray, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                                else
                                {
                                    dc.DrawEllipse(null, line_gray_semi, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                            }
                            else if (x.IsSelected)
                            {
                                if (!x.IsPass)
                                {
                                    dc.DrawEllipse(null, line_gray, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                                else
                                {
                                    dc.DrawEllipse(null, line_gray_semi, new System.Windows.Point(si1.X, si1.Y), sradius1, sradius1);
                                }
                            }

                            // The arc from pos_local1 clockwise to pos_local2 is skipped for
                            // waypoint 1 when the start point targets a later waypoint. The
                            // large-arc flag is set when the normalised span exceeds 180, so the
                            // long way round is taken.
                            if (startPointInfo.NextWPId == 1 || x.Id != 1)
                            {
                                int deltaAngle = x.EndAngle - x.StartAngle;
                                while (deltaAngle < 0)
                                    deltaAngle += 360;
                                while (deltaAngle > 360)
                                    deltaAngle -= 360;
                                streamGeometry.Clear();
                                using (StreamGeometryContext ctx = streamGeometry.Open())
                                {
                                    ctx.BeginFigure(x.pos_local1, false, false);
                                    ctx.ArcTo(x.pos_local2, new System.Windows.Size(sradius1, sradius1), 0,
                                        deltaAngle > 180,
                                        SweepDirection.Clockwise, true, true);
                                }

                                streamGeometry_path = streamGeometry.Clone();
                                if (pointFailed)
                                {
                                    dc.DrawGeometry(null, pen_red, streamGeometry_path);
                                }
                                else if (!x.IsPass)
                                {
                                    dc.DrawGeometry(null, line_green, streamGeometry_path);
                                }
                                else
                                {
                                    dc.DrawGeometry(null, line_green_semi, streamGeometry_path);
                                }
                            }
                        }
                        else
                        {
                            // Plain waypoints are a 3 px dot, faded once passed or when their Id
                            // is below the start target.
                            GMap.NET.GPoint si1 = Map.mapControlBase.FromLatLngToLocal(x.WayPointPosition);

                            if (!x.IsPass && x.Id >= startPointInfo.NextWPId)
                            {
                                dc.DrawEllipse(black, null, new System.Windows.Point(si1.X, si1.Y), 3, 3);
                            }
                            else
                            {
                                dc.DrawEllipse(black_semi, null, new System.Windows.Point(si1.X, si1.Y), 3, 3);
                            }
                        }

                        //盘旋圆进出方向箭头
                        streamGeometry_path = null;
                        if (x.WayPointType == 1)
                        {
                            // Opening the shared geometry replaces its earlier content. The entry
                            // and exit arrows go into it together: one at pos_local1 rotated by
                            // StartAngle and one at pos_local2 rotated by EndAngle, each turned a
                            // further 180 degrees for Direction -1. When waypoint 1 is not the
                            // start target, the arrow at its entry point is left out.
                            using (StreamGeometryContext ctx = streamGeometry.Open())
                            {
                                double angle;
                                if (startPointInfo.NextWPId == 1 || x.Id != 1 || x.Direction != 1)
                                {
                                    angle = x.StartAngle * Math.PI / 180;
                                    if (x.Direction == -1)
                                        angle += Math.PI;
                                    System.Windows.Point[] temp = {
                                        rotationPoint(triangle[0], angle, x.pos_local1),
                                        rotationPoint(triangle[1], angle, x.pos_local1),
                                        rotationPoint(triangle[2], angle, x.pos_local1)};
                                    ctx.BeginFigure(temp[0], true, true);
                                    ctx.LineTo(temp[1], true, true);
                                    ctx.LineTo(temp[2], true, true);
                                }
                                if (startPointInfo.NextWPId == 1 || x.Id != 1 || x.Direction != -1)
                                {
                                    angle = x.EndAngle * Math.PI / 180;
                                    if (x.Direction == -1)
                                        angle += Math.PI;
                                    System.Windows.Point[] temp = {
                                        rotationPoint(triangle[0], angle, x.pos_local2),
                                        rotationPoint(triangle[1], angle, x.pos_local2),
                                        rotationPoint(triangle[2], angle, x.pos_local2)};
                                    ctx.BeginFigure(temp[0], true, true);
                                    ctx.LineTo(temp[1], true, true);
                                    ctx.LineTo(temp[2], true, true);
                                }
                            }
                            streamGeometry_path = streamGeometry.Clone();
                        }
                        // Arrows are red on a failed check and yellow for unpassed waypoints, and
                        // they are not drawn for passed ones.
                        if (pointFailed)
                        {
                            dc.DrawGeometry(red, null, streamGeometry_path);
                        }
                        else if (!x.IsPass)
                        {
                            dc.DrawGeometry(black, null, streamGeometry_path);
                        }
                    }

                    //降落区域
                    GMap.NET.GPoint hi = Map.mapControlBase.FromLatLngToLocal(homeInfo.Position);
                    // The landing area image is centred on home. LandingAreaWidth and
                    // LandingAreaHeight are used directly as pixel sizes scaled by 0.85, so 40 by
                    // 20 gives a 34 by 17 px box.
                    double hradiusw = homeInfo.LandingAreaWidth;
                    double hradiush = homeInfo.LandingAreaHeight;
                    System.Windows.Rect rw = new System.Windows.Rect(
                        new System.Windows.Point(
                            (int)(hi.X - 0.5 * hradiusw * 0.85),
                            (int)(hi.Y - hradiush * 0.5 * 0.85)
                            ), new System.Windows.Size(hradiusw * 0.85, hradiush * 0.85));
                    dc.DrawRectangle(airLand, null, rw);

                    //降落盘旋圆
                    if (homeInfo.Landingpath != null && homeInfo.Landingpath[0] != null && homeInfo.Landingpath[1] != null)
                    {
                        // The landing loiter circle is drawn only when both landing paths exist,
                        // and its radius uses home's latitude for the ground resolution.
                        GMap.NET.GPoint gpointh = Map.mapControlBase.FromLatLngToLocal(homeInfo.LandingLoiterPointPosition);
                        double lhradius = homeInfo.LandingLoiterPointRadius / Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, homeInfo.Position.Lat);
                        if (nextWp < wayPointList.Count + 7)
                        {
                            dc.DrawEllipse(null, line_hyalinegray, new System.Windows.Point(gpointh.X, gpointh.Y), lhradius, lhradius);
                            dc.DrawEllipse(null, pen_orange, new System.Windows.Point(gpointh.X, gpointh.Y), lhradius, lhradius);
                        }
                        else
                        {
                            dc.DrawEllipse(null, line_hyalinegray, new System.Windows.Point(gpointh.X, gpointh.Y), lhradius, lhradius);
                            dc.DrawEllipse(null, pen_orange, new System.Windows.Point(gpointh.X, gpointh.Y), lhradius, lhradius);
                        }
                    }

                    // Anchors the canvas marker at the map's top-left pixel, so the local pixel
                    // coordinates used above line up with the map.
                    pathCanvasMarker.Position = Map.mapControlBase.FromLocalToLatLng(0, 0);

                    if (checkAltitude)
                    {
                        // The altitude check receives a copy of the list, so later waypoint edits
                        // do not change the list it was handed.
                        CheckAltitude.StartCheckAlt(new List<WayPoint>(wayPointList));
                    }
                    else
                    {
                        checkAltitude = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("waypointmission:" + ex.ToString() + "\n\n" + ex.StackTrace);
            }
        }

        private System.Windows.Point rotationPoint(System.Windows.Point p, double angle, System.Windows.Point offset)
        {
            // Rotates p about the origin by angle radians, clockwise on screen because y points
            // down, and then translates it by offset. For example, (10, 0) at pi/2 becomes (0, 10)
            // plus offset, which points straight down.
            return new System.Windows.Point(p.X * Math.Cos(angle) - p.Y * Math.Sin(angle) + offset.X, p.X * Math.Sin(angle) + p.Y * Math.Cos(angle) + offset.Y);
        }

        System.Windows.Media.Imaging.BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap allocates a GDI bitmap handle that the garbage collector does not
            // release, so DeleteObject frees it after WPF has built its own bitmap from it.
            IntPtr hBitmap = bitmap.GetHbitmap();
            System.Windows.Media.Imaging.BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return result;
        }

        /// <summary>
        /// gdi32 import used to free the handles returned by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public static System.Windows.Media.ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            IntPtr ptr = bitmap.GetHbitmap();
            System.Windows.Media.ImageSource imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // Unlike BitmapToBitmapSource, this reports a failed release by throwing
            // Win32Exception.
            if (!DeleteObject(ptr))
            {
                throw new System.ComponentModel.Win32Exception();
            }
            return imgSource;
        }

        /// <summary>
        /// 将Bitmap对象转换为BitmapImage对象
        /// </summary>
        /// <param name="bitmap">Bitmap对象</param>
        /// <returns>转换后的BitmapImage对象</returns>
        public static BitmapImage Bitmap2Image(System.Drawing.Bitmap bitmap)
        {
            // Encodes the bitmap to PNG in memory and decodes it into a BitmapImage. OnLoad makes
            // the decoder read the whole stream during EndInit, so the stream can be disposed
            // afterwards.
            BitmapImage image = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                image.BeginInit();
                image.StreamSource = ms;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();    //重点：解决跨线程问题
            }
            return image;
        }

        /// <summary>
        /// 显示或隐藏地图追踪线
        /// </summary>
        /// <param name="show"></param>
        public void showTrack(bool show)
        {
            // The Contains checks make both calls idempotent: showing twice never adds the track
            // marker twice, and hiding an absent marker does nothing.
            if (show && !Map.mapControlBase.Markers.Contains(track.gmp))
            {
                Map.mapControlBase.Markers.Add(track.gmp);
            }
            if (!show && Map.mapControlBase.Markers.Contains(track.gmp))
            {
                Map.mapControlBase.Markers.Remove(track.gmp);
            }

        }

        void renderPhotoViewArea(System.Windows.Media.DrawingContext dc)
        {
            // Like the path canvas, the photo canvas is anchored at the map's top-left pixel, both
            // before and after drawing.
            photoMarker.Position = Map.mapControlBase.FromLocalToLatLng(0, 0);
            StreamGeometry streamGeometry_path = new StreamGeometry();
            streamGeometry_path.FillRule = FillRule.Nonzero;
            using (StreamGeometryContext ctx = streamGeometry_path.Open())
            {
                // PhotoOffsetList is read in step with PhotoPositionList. For each photo, elements
                // 1 to 4 are corners in metres: Y is added to screen x and X is subtracted from
                // screen y, each divided by metres per pixel. For example, X = 20 and Y = 10 at 2
                // m/px lies 5 px right of and 10 px above the photo point.
                for (int i = 0; i < PhotoPositionList.Count; i++)
                {
                    PointLatLng pll = PhotoPositionList[i];
                    YLScsDrawing.Drawing3d.Vector3d[] poses = PhotoOffsetList[i];
                    if (poses == null || poses.Length != 5) continue;
                    GPoint gp = Map.mapControlBase.FromLatLngToLocal(pll);
                    double resolution = Map.mapControlBase.MapProvider.Projection.GetGroundResolution(Map.Zoom, pll.Lat);

                    System.Windows.Point ppll = new System.Windows.Point(gp.X + poses[1].Y / resolution, gp.Y - poses[1].X / resolution);
                    System.Windows.Point pplr = new System.Windows.Point(gp.X + poses[2].Y / resolution, gp.Y - poses[2].X / resolution);
                    System.Windows.Point pprl = new System.Windows.Point(gp.X + poses[3].Y / resolution, gp.Y - poses[3].X / resolution);
                    System.Windows.Point pprr = new System.Windows.Point(gp.X + poses[4].Y / resolution, gp.Y - poses[4].X / resolution);

                    // Corners are joined in the order 1, 2, 4, 3 as a closed, filled figure. All
                    // footprints share one geometry, and the Nonzero fill rule keeps overlapping
                    // footprints filled rather than cutting holes where they cross.
                    ctx.BeginFigure(ppll, true, true);
                    ctx.LineTo(pplr, false, false);
                    ctx.LineTo(pprr, false, false);
                    ctx.LineTo(pprl, false, false);
                }
            }
            dc.DrawGeometry(viewareabrush, null, streamGeometry_path.Clone());
            photoMarker.Position = Map.mapControlBase.FromLocalToLatLng(0, 0);
        }

        /// <summary>
        /// Repaints the footprints after the photo lists change.
        /// </summary>
        public void InvalidatePhotoViewArea()
        {
            photoCanvas.InvalidateVisual();
        }

        public void SetPhotoCanvasVisible(bool visible)
        {
            // Collapsed hides the canvas and takes it out of layout.
            photoCanvas.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
