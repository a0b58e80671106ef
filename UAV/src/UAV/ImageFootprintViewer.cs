/*
 * Builds and displays a coverage map of camera image footprints: each image position and attitude
 * is projected to a ground polygon, each polygon is rasterized into a grid of per-cell overlap
 * counts, and the grid is turned into line segments for each overlap level so it can be drawn. The
 * grid image_footprint, its origin area_minlat/area_minlng and the fixed cell size resolution are
 * shared state, and every index is measured from that origin, so the origin and the array must
 * always change together. There are two ways to fill the grid. In the batch path,
 * CalImageFootprintBounder(list) sets the bounds and then generateCoverageFPAll allocates the grid
 * and fills it. In the incremental path, AddNewImagePoint projects one image, grows the grid with
 * AddCoverageFP while shifting the old counts, rebuilds the lines and redraws
 * ImageFootprintControl. KmlFileFormatString holds KML text templates with numbered format
 * placeholders.
 */
using System;
using System.Collections.Generic;
using UAV.Utilities;
using GMap.NET;

namespace UAV
{
    internal class KmlFileFormatString
    {
        /// <summary>
        /// Placeholders: {0} longitude, {1} latitude and {2} altitude are each used twice, for the
        /// view and for the model location; {3} heading, {4} tilt and {5} roll set the model
        /// orientation; {6} is the model link.
        /// </summary>
        public static string robot_position = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">\n<Document>\n\t<name>robot_position</name>\n\t\t\t<Style id=\"robot_mark\">\n\t\t\t\t<IconStyle>\n\t\t\t\t\t<scale>1</scale>\n\t\t\t\t\t<Icon>\n\t\t\t\t<href>http://maps.google.com/mapfiles/kml/paddle/wht-blank.png</href>\n\t\t\t</Icon>\n\t\t</IconStyle>\n\t</Style>\n\t\t<Placemark>\n\t\t\t<name>ER-01-008</name>\n\t\t\t<LookAt>\n\t\t\t\t\t<longitude>{0}</longitude>\n\t\t\t\t\t<latitude>{1}</latitude>\n\t\t\t\t\t<altitude>{2}</altitude>\n\t\t\t\t\t<heading>0</heading>\n\t\t\t\t\t<tilt>0</tilt>\n\t\t\t\t\t<range>1000</range>\n\t\t\t\t<altitudeMode>absolute</altitudeMode>\n\t\t\t</LookAt>\n\t\t\t<Model id=\"ER-01-008\">\n\t\t\t\t<altitudeMode>absolute</altitudeMode>\n\t\t\t\t<Location>\n\t\t\t\t\t<longitude>{0}</longitude>\n\t\t\t\t\t<latitude>{1}</latitude>\n\t\t\t\t\t<altitude>{2}</altitude>\n\t\t\t\t</Location>\n\t\t\t\t<Orientation>\n\t\t\t\t\t<heading>{3}</heading>\n\t\t\t\t\t<tilt>{4}</tilt>\n\t\t\t\t\t<roll>{5}</roll>\n\t\t\t\t</Orientation>\n\t\t\t\t<Scale>\n\t\t\t\t\t<x>2</x>\n\t\t\t\t\t<y>2</y>\n\t\t\t\t\t<z>2</z>\n\t\t\t\t</Scale>\n\t\t\t\t<Link>\n\t\t\t\t\t<href>{6}</href>\n\t\t\t\t</Link>\n\t\t\t\t<ResourceMap>\n\t\t\t\t</ResourceMap>\n\t\t\t</Model>\n\t\t</Placemark>\t\t\n</Document>\n</kml>";

        /// <summary>
        /// Has no placeholders and no braces, so it can be written out as it is.
        /// </summary>
        public static string current_flight_plan = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">\n<Document>\n\t<name>current_flight_plan</name>\n\t\t<Folder>\n\t\t\t<name>ER-01-008</name>\n\t\t\t<open>0</open>\n\t\t\t<Style id=\"ER-01-008\">\n\t\t\t\t<LineStyle>\n\t\t\t<color>FF00ffff</color>\n\t\t\t\t\t<width>4</width>\n\t\t\t\t</LineStyle>\n\t\t\t\t<PolyStyle>\n\t\t\t\t\t<color>4000ffff</color>\n\t\t\t\t\t<outline>0</outline>\n\t\t\t\t</PolyStyle>\n\t\t\t\t<IconStyle>\n\t\t\t\t\t<Icon>\n\t\t\t</Icon>\n\t\t</IconStyle>\n\t</Style>\n\t\t\t<Style id=\"ER-01-008(shadow)\">\n\t\t\t\t<LineStyle>\n\t\t\t<color>FF007f7f</color>\n\t\t\t\t\t<width>4</width>\n\t\t\t\t</LineStyle>\n\t\t\t\t<PolyStyle>\n\t\t\t\t\t<color>40007f7f</color>\n\t\t\t\t\t<outline>0</outline>\n\t\t\t\t</PolyStyle>\n\t\t\t\t<IconStyle>\n\t\t\t\t\t<Icon>\n\t\t\t</Icon>\n\t\t</IconStyle>\n\t</Style>\n\t<Placemark>\n\t\t<name>working area</name>\n\t\t<styleUrl>#ER-01-008</styleUrl>\n\t\t<LineString>\n\t\t<extrude>0</extrude>\n\t\t <tessellate>1</tessellate>\n\t\t\t<altitudeMode>absolute</altitudeMode>\n\t\t\t<coordinates>\n\t\t\t</coordinates>\n\t\t</LineString>\n\t</Placemark>\n\t<Placemark>\n\t\t<name>connection</name>\n\t\t<styleUrl>#ER-01-008</styleUrl>\n\t\t<LineString>\n\t\t<extrude>0</extrude>\n\t\t <tessellate>1</tessellate>\n\t\t\t<altitudeMode>absolute</altitudeMode>\n\t\t\t<coordinates>\n\t\t\t107.4006875,21.97381663,408\n\t\t\t107.4033603,21.97509793,408\n\t\t\t</coordinates>\n\t\t</LineString>\n\t</Placemark>\n\t<Placemark>\n\t\t<name>connection</name>\n\t\t<styleUrl>#ER-01-008(shadow)</styleUrl>\n\t\t<LineString>\n\t\t<extrude>0</extrude>\n\t\t <tessellate>1</tessellate>\n\t\t\t<altitudeMode>clampToGround</altitudeMode>\n\t\t\t<coordinates>\n\t\t\t107.4006875,21.97381663,0\n\t\t\t107.4033603,21.97509793,0\n\t\t\t</coordinates>\n\t\t</LineString>\n\t</Placemark>\n\t<Placemark>\n\t\t<name>Home</name>\n\t\t<styleUrl>#ER-01-008</styleUrl>\n\t\t<Point>\n\t\t\t<altitudeMode>absolute</altitudeMode>\n\t\t\t<coordinates>\n\t\t\t107.4032267,21.9753376,383\n\t\t\t</coordinates>\n\t\t</Point>\n\t</Placemark>\n\t<Placemark>\n\t\t<name>Landing sectors</name>\n\t\t<styleUrl>#ER-01-008(shadow)</styleUrl>\n\t\t<LineString>\n\t\t<extrude>0</extrude>\n\t\t <tessellate>1</tessellate>\n\t\t\t<altitudeMode>clampToGround</altitudeMode>\n\t\t\t<coordinates>\n\t\t\t107.4032267,21.9753376,0\n\t\t\t107.4036107,21.97331794,0\n\t\t\t107.4034387,21.97329623,0\n\t\t\t107.4032653,21.9732871,0\n\t\t\t107.4030917,21.97329061,0\n\t\t\t107.4029189,21.97330674,0\n\t\t\t107.4032267,21.9753376,0\n\t\t\t</coordinates>\n\t\t</LineString>\n\t</Placemark>\n\t\t</Folder>\n</Document>\n</kml>\n";

        /// <summary>
        /// {0} and {1} are the view longitude and latitude, {2} is the view range, and {3} and {4}
        /// are the targets of two network links that refresh every 2 and every 1 seconds.
        /// </summary>
        public static string google_earth_updater = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://earth.google.com/kml/2.1\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\"><Document>\n\t<LookAt>\n\t\t<longitude>{0}</longitude>\n\t\t<latitude>{1}</latitude>\n\t\t<altitude>0</altitude>\n\t\t<heading>0</heading>\n\t\t<tilt>45</tilt>\n\t\t<range>{2}</range>\n\t\t<gx:altitudeMode>relativeToSeaFloor</gx:altitudeMode>\n\t</LookAt>\n\t<NetworkLink>\n\t\t<Link>\n\t\t\t<href>{3}</href>\n\t\t\t<refreshMode>onInterval</refreshMode>\n\t\t\t<refreshInterval>2</refreshInterval>\n\t\t</Link>\n\t</NetworkLink>\n\t<NetworkLink>\n\t\t<Link>\n\t\t\t<href>{4}</href>\n\t\t\t<refreshMode>onInterval</refreshMode>\n\t\t\t<refreshInterval>1</refreshInterval>\n\t\t</Link>\n\t</NetworkLink>\n</Document>\n</kml>";
    }

    /// <summary>
    /// One straight run of grid cells whose counts are at or above an overlap level, stored as map
    /// coordinates of its two ends.
    /// </summary>
    public class ImageFootprintLine
    {
        public PointLatLng Start { get; set; }

        public PointLatLng End { get; set; }

        /// <summary>
        /// Count of the first cell in the run; later cells in the same run may hold higher counts.
        /// </summary>
        public int Num { get; set; }
    }

    public class ImageFootprintViewer
    {
        /// <summary>
        /// Grid cell size in degrees, the same for latitude and longitude; grid origins and sample
        /// coordinates move in multiples of it.
        /// </summary>
        private double resolution = 0.0001;
        private int step = 1;
        /// <summary>
        /// Upper limit on any cell's count, and also the number of overlap levels that
        /// generateFootprintLine produces.
        /// </summary>
        private int maxoverlap = 7;
        /// <summary>
        /// Counts per cell, indexed [latitude row, longitude column]; cell (0,0) lies at
        /// area_minlat, area_minlng.
        /// </summary>
        private int[,] image_footprint;
        private List<List<PointLatLngAlt>> FootprintBounder;
        /// <summary>
        /// Starting at MaxValue/MinValue marks the area as empty; AddCoverageFP detects these
        /// out-of-range values and then takes the new footprint's box as the whole area.
        /// </summary>
        private double area_minlat = double.MaxValue;
        private double area_minlng = double.MaxValue;
        private double area_maxlat = double.MinValue;
        private double area_maxlng = double.MinValue;
        /// <summary>
        /// Number of decimal digits used to round sample coordinates in generateCoverageFP; set
        /// once in the constructor.
        /// </summary>
        private int roundvalue = 0;
        public bool Running = false;
        /// <summary>
        /// Number of sample points visited by generateCoverageFP; only generateCoverageFPAll resets
        /// it.
        /// </summary>
        private int count = 0;
        private const float rad2deg = 57.29578f;
        private const float deg2rad = 0.017453292f;
        /// <summary>
        /// One list per overlap level: element 0 holds runs with counts of at least 1, and element
        /// k holds runs with counts of at least k+1.
        /// </summary>
        List<List<ImageFootprintLine>> FootprintLines = new List<List<ImageFootprintLine>>();
        public GdiControl ImageFootprintControl = new GdiControl();
        public ImageFootprintViewer()
        {
            // Multiplies resolution by 10 until it has no fractional part and counts the steps;
            // that count becomes roundvalue.
            for (double t = resolution; (int)t != t; t *= 10)
            {
                roundvalue++;
            }
        }

        public void Start(List<WpfMap.SurveyPoint> surveypoints, double basealt, double spacing)
        {

        }

        public void CalImageFootprint(List<SurveyLine> surveyPath, double basealt, double spacing)
        {

        }

        private int CalEstimatedImageCount(System.Collections.Generic.List<SurveyLine> surveyPath, double spacing)
        {
            int count = 0;
            for (int i = 0; i < surveyPath.Count; i++)
            {
                count += (int)(PointLatLngAlt.GetDistance(surveyPath[i].Start, surveyPath[i].End) / spacing) + 1;
            }
            return count;
        }

        /// <summary>
        /// Projects every image and grows one bounding box over all polygon vertices;
        /// generateCoverageFPAll sizes the grid from these bounds, so this must be called first.
        /// </summary>
        private List<List<PointLatLngAlt>> CalImageFootprintBounder(List<ImagePointInfo> points)
        {
            double fovh = 0, fovv = 0;
            getFOVangle(ref fovh, ref fovv);

            // Resetting here makes the box cover only this batch, not images from earlier batches.
            area_minlat = area_minlng = double.MaxValue;
            area_maxlat = area_maxlng = double.MinValue;

            List<List<PointLatLngAlt>> FootprintBounder = new List<List<PointLatLngAlt>>();
            foreach (var point in points)
            {

                var now = DateTime.Now;
                // Ground polygon for this image, from its position, roll, pitch, yaw and the two
                // field angles.
                List<PointLatLngAlt> b1 = ImageProjection.calc(point.Point, point.Roll, point.Pitch, point.Yaw, fovh, fovv);
                var t = (DateTime.Now - now).TotalMilliseconds;

                FootprintBounder.Add(b1);
                foreach (var b in b1)
                {
                    if (b.Lat > area_maxlat)
                        area_maxlat = b.Lat;
                    if (b.Lat < area_minlat)
                        area_minlat = b.Lat;
                    if (b.Lng > area_maxlng)
                        area_maxlng = b.Lng;
                    if (b.Lng < area_minlng)
                        area_minlng = b.Lng;
                }
            }
            return FootprintBounder;
        }

        private List<PointLatLngAlt> CalImageFootprintBounder(ImagePointInfo point)
        {
            // 计算相机视角
            double fovh = 0, fovv = 0;
            getFOVangle(ref fovh, ref fovv);

            // Single-image version: leaves the area bounds untouched, since AddCoverageFP grows
            // them.
            return ImageProjection.calc(point.Point, point.Roll, point.Pitch, point.Yaw, fovh, fovv);
        }

        public void generateCoverageFPAll(List<List<PointLatLngAlt>> footprints)
        {
            count = 0;
            // Each axis gets its span in cells plus 2, so that rounded indices at the upper edge
            // still fit; e.g. a latitude span of 0.0023 gives 23 + 2 = 25 rows. Any previous
            // counts are discarded.
            image_footprint = new int[(int)Math.Round((area_maxlat - area_minlat) / resolution) + 2, (int)Math.Round((area_maxlng - area_minlng) / resolution) + 2];
            foreach (var footpring in footprints)
            {
                generateCoverageFP(footpring);
            }

        }

        /// <summary>
        /// Rasterizes one polygon: it samples grid points inside the polygon's bounding box and
        /// adds 1 to each cell whose sample falls inside the polygon.
        /// </summary>
        public void generateCoverageFP(List<PointLatLngAlt> footpring)
        {
            // These locals shadow the fields and hold only this polygon's box; the fields, read
            // through this., still mark the grid origin.
            double area_minlat = double.MaxValue, area_minlng = double.MaxValue, area_maxlat = double.MinValue, area_maxlng = double.MinValue;
            foreach (var b in footpring)
            {
                PointLatLng b1 = (PointLatLng)b;
                if (b1.Lat < area_minlat)
                    area_minlat = b1.Lat;
                if (b1.Lng < area_minlng)
                    area_minlng = b1.Lng;
                if (b1.Lat > area_maxlat)
                    area_maxlat = b1.Lat;
                if (b1.Lng > area_maxlng)
                    area_maxlng = b1.Lng;
            }

            // Scans rows from north to south and, within each row, from west to east, one
            // resolution at a time; rounding to roundvalue digits keeps the added-up steps on the
            // grid.
            var tmp_lat = Math.Round(area_maxlat, this.roundvalue);
            while (tmp_lat >= area_minlat)
            {
                var tmp_lng = Math.Round(area_minlng, this.roundvalue);
                while (tmp_lng <= area_maxlng)
                {
                    PointLatLng p = new PointLatLng(Math.Round(tmp_lat, this.roundvalue), Math.Round(tmp_lng, this.roundvalue));
                    count++;

                    // The index is the distance from the grid origin in cells; e.g. a sample
                    // 0.0012 above area_minlat lands in row 12.
                    int latIndex = (int)Math.Round((p.Lat - this.area_minlat) / resolution);
                    int lngIndex = (int)Math.Round((p.Lng - this.area_minlng) / resolution);
                    // Check if point is already covered to maximum This can speed up the algorithm.
                    if (image_footprint[latIndex, lngIndex] < this.maxoverlap)
                    {
                        // Check if point lies within target
                        if (IsPointsInsidePolygon(p, footpring))
                        {
                            // A cell can never go past maxoverlap, because the count test above
                            // runs before the increment.
                            if (latIndex < image_footprint.GetLength(0) && lngIndex < image_footprint.GetLength(1))
                                image_footprint[latIndex, lngIndex] += 1;
                        }
                    }
                    tmp_lng += resolution;
                }
                tmp_lat -= resolution;
            }
        }

        /// <summary>
        /// Turns the grid into segments: for each overlap level from 1 to maxoverlap, it collects
        /// horizontal runs along rows and vertical runs along columns of cells whose count is at
        /// least that level.
        /// </summary>
        public List<List<ImageFootprintLine>> generateFootprintLine()
        {
            int count = 0;
           var now = DateTime.Now;
            int step = 1;
            FootprintLines.Clear();
            if (CStaticApp.cdapp.Map != null)
            {
                var viewarea = CStaticApp.cdapp.Map.mapControlBase.ViewArea;
                double tmpresolution = viewarea.WidthLng / CStaticApp.cdapp.Map.mapControlBase.ActualWidth;
                // Increases step until each sampled cell spans at least 2 screen pixels; e.g. 800
                // pixels showing 0.1 degrees of longitude is 1000 cells at 0.8 px each, step 2
                // gives 1.6 px and step 3 gives 2.4 px, so step ends at 3.
                while (CStaticApp.cdapp.Map.mapControlBase.ActualWidth > 0 && CStaticApp.cdapp.Map.mapControlBase.ActualWidth / (viewarea.WidthLng / (this.resolution * step)) < 2)
                {
                    step++;
                }
            }
            // Any exception, including a grid that was never allocated, stops the scan, and the
            // levels already completed are returned.
            try
            {
                for (int overlap = 1; overlap <= this.maxoverlap; overlap++)
                {
                    List<ImageFootprintLine> lines = new List<ImageFootprintLine>();
                    for (int j = 0; j < image_footprint.GetLength(0); j += step)
                    {
                        for (int i = 0; i < image_footprint.GetLength(1);)
                        {
                            int startj = j;
                            int starti = i;
                            int thisd = image_footprint[j, i];
                            // A cell below the level moves the scan by one cell rather than by
                            // step, so run starts are found exactly.
                            if (thisd < overlap)
                            {
                                i++;
                                continue;
                            }
                            // Since thisd is already at least the level, this loop in effect
                            // continues while the sampled cells stay at or above the level, moving
                            // by step; it stops at the first sampled cell below the level or at
                            // the edge.
                            while (i < image_footprint.GetLength(1) && (image_footprint[j, i] == thisd || (image_footprint[j, i] >= overlap && thisd >= overlap)))
                            {
                                i += step;
                            }

                            int endj = j;
                            int endi = i;

                            if (thisd >= overlap)
                            {
                                // Longitudes are moved half a cell west so the segment ends fall
                                // on cell edges; the end index is the first sampled cell past the
                                // run.
                                PointLatLng firstpoint = new PointLatLng(area_minlat + startj * resolution, area_minlng + starti * resolution- resolution / 2);
                                PointLatLng laspoint = new PointLatLng(area_minlat + endj * resolution, area_minlng + endi * resolution- resolution / 2);

                                lines.Add(new ImageFootprintLine() { Start = firstpoint, End = laspoint, Num = thisd });

                                count++;
                            }
                        }
                    }

                    // The same scan transposed: columns are stepped by step, runs follow
                    // increasing latitude, and the half-cell shift is applied to latitude.
                    for (int j = 0; j < image_footprint.GetLength(1); j += step)
                    {
                        for (int i = 0; i < image_footprint.GetLength(0);)
                        {
                            int startj = i;
                            int starti = j;
                            int thisd = image_footprint[i, j];
                            if (thisd < overlap)
                            {
                                i++;
                                continue;
                            }
                            while (i < image_footprint.GetLength(0) && (image_footprint[i, j] == thisd || (image_footprint[i, j] >= overlap && thisd >= overlap)))
                            {
                                i += step;
                            }

                            int endj = i;
                            int endi = j;

                            if (thisd >= overlap)
                            {
                                PointLatLng firstpoint = new PointLatLng(area_minlat + startj * resolution - resolution / 2, area_minlng + starti * resolution);
                                PointLatLng laspoint = new PointLatLng(area_minlat + endj * resolution- resolution / 2, area_minlng + endi * resolution);
                                lines.Add(new ImageFootprintLine() { Start = firstpoint, End = laspoint, Num = thisd });
                                count++;
                            }
                        }
                    }
                    FootprintLines.Add(lines);
                }
            }
            catch (Exception)
            {
            }

            return FootprintLines;
        }

        /// <summary>
        /// Even-odd ray test: counts the polygon edges crossed by a line running west from p along
        /// its latitude, and an odd count means inside. With fewer than 3 vertices there is no
        /// area, so the result is false.
        /// </summary>
        public bool IsPointsInsidePolygon(PointLatLng p, List<PointLatLngAlt> points)
        {

            int polySides = points.Count;
            if (polySides < 3)
            {
                return false;
            }

            bool inside = false;

            for (int i = 0, j = polySides - 1; i < polySides; j = i++)
            {
                var pi = points[i];
                var pj = points[j];

                // Half-open test: an edge counts only if one end lies strictly below p's latitude
                // and the other at or above it, so a vertex on that latitude is counted once and
                // the division below never meets equal latitudes.
                if (pi.Lat < p.Lat && pj.Lat >= p.Lat || pj.Lat < p.Lat && pi.Lat >= p.Lat)
                {
                    // An edge with both ends east of p cannot cross to its west, so the division
                    // is skipped.
                    if (pi.Lng <= p.Lng || pj.Lng <= p.Lng)
                    {
                        // Longitude where the edge meets p's latitude; e.g. for the unit square
                        // and p = (0.5, 0.5), the edges at longitude 0 and 1 both cross, but only
                        // 0 lies west of p, giving one toggle and a result of inside.
                        if (pi.Lng + (p.Lat - pi.Lat) / (pj.Lat - pi.Lat) * (pj.Lng - pi.Lng) < p.Lng)
                        {
                            inside = !inside;
                        }
                    }
                }
            }

            return inside;
        }

        /// <summary>
        /// Full field angle in degrees, 2·atan(sensor size / (2·focal length)); e.g. a sensor 36
        /// wide with focal length 18 gives 2·atan(1) = 90 degrees. Sensor sizes and focal length
        /// must share a unit.
        /// </summary>
        private void getFOVangle(ref double fovh,ref double fovv)
        {
            var focallen = CStaticApp.cdapp.surveyUI.currentCamera.focallen;
            var sensorwidth = CStaticApp.cdapp.surveyUI.currentCamera.sensorwidth;
            var sensorheight = CStaticApp.cdapp.surveyUI.currentCamera.sensorheight;

            fovh = (float)(Math.Atan(sensorwidth / (2 * focallen)) * rad2deg*2);
            fovv = (float)(Math.Atan(sensorheight / (2 * focallen)) * rad2deg*2);
        }

        private static utmpos newpos(utmpos input, double bearing, double distance)
        {
            // Converts a compass bearing to a math angle: bearing 90 (east) gives 0, so only x
            // grows, and bearing 0 gives 90, so only y grows.
            var angle = (90 - bearing);
            if (angle < 0)
                angle += 360;

            var newx = input.x + distance * Math.Cos((angle) * deg2rad);
            var newy = input.y + distance * Math.Sin(angle * deg2rad);

            return new utmpos(newx, newy, input.zone);
        }

        /// <summary>
        /// Incremental path for one image: projection, then grid growth with rasterization, then a
        /// line rebuild, then a redraw; the time taken by each stage is written to the console.
        /// </summary>
        public void AddNewImagePoint(ImagePointInfo point)
        {
            var now = DateTime.Now;
            var FootprintBounder = CalImageFootprintBounder(point);
            var t = (DateTime.Now - now).TotalMilliseconds;
            Console.WriteLine("AddNewImagePoint1:" + t.ToString() + "ms");

            now = DateTime.Now;
            AddCoverageFP(FootprintBounder);
            t = (DateTime.Now - now).TotalMilliseconds;
            Console.WriteLine("AddNewImagePoint2:" + t.ToString() + "ms");

            now = DateTime.Now;
            generateFootprintLine();
            t = (DateTime.Now - now).TotalMilliseconds;
            Console.WriteLine("AddNewImagePoint3:" + t.ToString() + "ms");

            // The upper extent is the origin plus resolution times the grid size, which includes
            // the 2 margin cells on each axis.
            ImageFootprintControl.redraw(this.FootprintBounder, FootprintLines, area_minlat, area_minlng, area_minlat+resolution* image_footprint.GetLength(0), area_minlng + resolution * image_footprint.GetLength(1));
            ImageFootprintControl.InvalidateVisual();
        }

        /// <summary>
        /// Enlarges the grid so it covers both the current area and the new footprint, keeping the
        /// counts already gathered, and then rasterizes the footprint.
        /// </summary>
        public void AddCoverageFP(List<PointLatLngAlt> footpring)
        {
            double new_area_minlat = double.MaxValue, new_area_minlng = double.MaxValue, new_area_maxlat = double.MinValue, new_area_maxlng = double.MinValue;
            foreach (var b in footpring)
            {
                PointLatLng b1 = (PointLatLng)b;
                if (b1.Lat < new_area_minlat)
                    new_area_minlat = b1.Lat;
                if (b1.Lng < new_area_minlng)
                    new_area_minlng = b1.Lng;
                if (b1.Lat > new_area_maxlat)
                    new_area_maxlat = b1.Lat;
                if (b1.Lng > new_area_maxlng)
                    new_area_maxlng = b1.Lng;
            }

            double result_area_minlat = double.MaxValue, result_area_minlng = double.MaxValue, result_area_maxlat = double.MinValue, result_area_maxlng = double.MinValue;

            //计算从哪一位开始复制到新数组
            int oldIndexI = 0;
            int oldIndexJ = 0;

            // Bounds outside the valid latitude/longitude ranges mean there is no area yet, so the
            // footprint's box becomes the area and nothing is shifted.
            if (area_minlat < -90 || area_minlat > 90 || area_minlng < -180 || area_minlng > 180
            || area_maxlat < -90 || area_maxlat > 90 || area_maxlng < -180 || area_maxlng > 180)
            {
                result_area_minlat = new_area_minlat;
                result_area_maxlat = new_area_maxlat;
                result_area_minlng = new_area_minlng;
                result_area_maxlng = new_area_maxlng;
            }
            else
            {
                //计算新数组最小y、x(lat、lon)坐标
                oldIndexI = 0;
                if (new_area_minlat < area_minlat)
                {
                    //需要的格数
                    double d = area_minlat - new_area_minlat;
                    // Rows to add below the old origin, rounded and plus one spare, so the new
                    // origin stays a whole number of cells from the old one; e.g. d = 0.00032
                    // gives round(3.2) + 1 = 4 rows, and the new minimum is 0.0004 below the old
                    // one.
                    oldIndexI = (int)(Math.Round(d / this.resolution, 0) + 1);
                }

                result_area_minlat = area_minlat - oldIndexI * resolution;
                // Only the lower edge moves in whole cells; the upper edge is simply the larger of
                // the two maxima.
                result_area_maxlat = Math.Max(area_maxlat, new_area_maxlat);

                oldIndexJ = 0;
                if (new_area_minlng < area_minlng)
                {
                    double d = area_minlng - new_area_minlng;
                    oldIndexJ = (int)(Math.Round(d / this.resolution, 0) + 1);
                }

                result_area_minlng = area_minlng - oldIndexJ * resolution;
                result_area_maxlng = Math.Max(area_maxlng, new_area_maxlng);
            }

            // Sized the same way as in generateCoverageFPAll: the span in cells plus 2 on each
            // axis.
            int[,] new_image_footprint = new int[(int)Math.Round((result_area_maxlat - result_area_minlat) / resolution) + 2, (int)Math.Round((result_area_maxlng - result_area_minlng) / resolution) + 2];
            // First footprint: there are no old counts to keep.
            if (image_footprint == null || image_footprint.LongLength == 0)
            {
                image_footprint = new_image_footprint;
            }
            else
            {
                // The old grid is placed so that its cell (0,0) lands at (oldIndexI, oldIndexJ) in
                // the new one; image_footprint_copy throws if the old grid does not fit.
                image_footprint_copy(image_footprint, 0, 0, new_image_footprint, oldIndexI, oldIndexJ, image_footprint.GetLength(0), image_footprint.GetLength(1));

                image_footprint = new_image_footprint;
            }

            // The fields are updated only after the copy, because generateCoverageFP measures
            // indices from them and must see the new origin.
            this.area_minlat = result_area_minlat;
            this.area_minlng = result_area_minlng;
            this.area_maxlat = result_area_maxlat;
            this.area_maxlng = result_area_maxlng;

            generateCoverageFP(footpring);
        }

        /// <summary>
        /// Copies a lenI by lenJ block between rectangular arrays; it throws
        /// IndexOutOfRangeException before copying anything if either block goes past its array.
        /// </summary>
        public void image_footprint_copy(int[,] src, int srcIndexI, int srcIndexJ, int[,] dst, int dstIndexI, int dstIndexJ, int lenI, int lenJ)
        {
            if (srcIndexI + lenI > src.GetLength(0) || srcIndexJ + lenJ > src.GetLength(1) || dstIndexI + lenI > dst.GetLength(0) || dstIndexJ + lenJ > dst.GetLength(1))//检查数组是否越界
            {
                throw new IndexOutOfRangeException();
            }

            for (int i = 0; i < lenI; i++)
            {
                // Array.Copy reads a rectangular array in row-major order, so each row starts at
                // row × width + column; e.g. with destination width 30, dstIndexI 4 and dstIndexJ
                // 2, row 0 starts at 122.
                System.Array.Copy(src, (srcIndexI + i) * src.GetLength(1) + srcIndexJ, dst, (dstIndexI + i) * dst.GetLength(1) + dstIndexJ, lenJ);
            }
        }
    }

    /// <summary>
    /// Camera position and attitude for one image, as passed to ImageProjection.calc.
    /// </summary>
    public class ImagePointInfo
    {
        public PointLatLngAlt Point { get; set; }

        public double Roll { get; set; }
        public double Pitch { get; set; }
        public double Yaw { get; set; }
    }
}
