/*
 * Splits a lat/lng survey polygon into elevation layers for flight planning. Generate lays a 20 m
 * grid over the polygon and samples SRTM altitude at each grid point inside it. The samples go
 * into a padded int image whose rows are flipped. If the relief is small, Generate returns one
 * layer. Otherwise it hands the image to a native library, which reports layers and contour pixels
 * back through CreateElevationLayer and AddContourPointEvent into the shared ElevationLayers
 * dictionary. Generate then turns those pixels back into lat/lng and writes them to a KML file.
 * IsEqualToLastBounder compares a polygon with the one passed to the last Generate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GMap.NET;
using System.Windows;
using System.IO;
using System.Runtime.InteropServices;
using UAV;

namespace AerialSurveyAreaGenerator
{
    /// <summary>
    /// Called back from the native library for each contour pixel; Generate later treats i as a row
    /// and j as a column of the padded altitude image.
    /// </summary>
    public delegate void AddContourPointEvent(int layer_index, int area_index, int i, int j);
    /// <summary>
    /// Called back from the native library to create a layer or update its altitude range and
    /// relative flight altitude.
    /// </summary>
    public delegate void CreateElevationLayerEvent(int index, int minalt, int maxalt, int flyalt);
    public class AerialSurveyAreaGenerator
    {
        /// <summary>
        /// Replaced at the start of each Generate call, then filled by Generate itself or by the
        /// two native callbacks.
        /// </summary>
        private Dictionary<int, ElevationLayer> ElevationLayers = null;
        /// <summary>
        /// Approximate meters per degree of latitude, and of longitude at the equator; Generate
        /// scales the longitude value by the cosine of the mid latitude.
        /// </summary>
        private static double OneLat = 111133.6;
        private static double OneLng = 111319.5;
        private static double deg2rad = 0.017453292519943295;      //角度换成弧度
        /// <summary>
        /// Native partition of the altitude image; within Generate, its layers and contours come
        /// back only through the two callbacks.
        /// </summary>
        [DllImport("AerialSurveyElevationPartition.dll", EntryPoint = "elevation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int opencv(int[,] altimage, int width, int height, double carrythreshold,int flyalt = 376, int scaler = 3, CreateElevationLayerEvent addLayerCallback = null, AddContourPointEvent addPointCallback = null);
        /// <summary>
        /// Called before opencv with the image's altitude range; Generate only logs the count it
        /// returns.
        /// </summary>
        [DllImport("AerialSurveyElevationPartition.dll", EntryPoint = "getElevationLayers", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getElevationLayers(int minalt, int maxalt, int flyalt, int scalser, double carrythreshold);
        /// <summary>
        /// Starts as an empty list, not null, so a null polygon compares unequal until Generate has
        /// been called with null.
        /// </summary>
        public List<PointLatLng> LastBounder = new List<PointLatLng>();
        /// <summary>
        /// Order-sensitive: the same vertices with a different starting point or direction count as
        /// a different polygon.
        /// </summary>
        public bool IsEqualToLastBounder(List<PointLatLng> bounder)
        {
            if (LastBounder == null && bounder == null)
            {
                return true;
            }
            if (LastBounder == null || bounder == null)
            {
                return false;
            }
            if (bounder.Count != LastBounder.Count)
            {
                return false;
            }

            bool result = true;
            for (int i = 0; i < bounder.Count; i++)
            {
                // Exact coordinate equality, with no tolerance.
                if (bounder[i] != LastBounder[i])
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        public Dictionary<int, ElevationLayer> Generate(List<PointLatLng> bounder, int flyalt,int scaler = 3, double carrythreshold = 0.3)
        {
            double tmp = 0;
            // A copy is kept, so later in-place edits of the caller's list count as a new polygon.
            LastBounder = bounder == null ? null : new List<PointLatLng>(bounder);
            ElevationLayers = new Dictionary<int, ElevationLayer>();
            // Fewer than three vertices cannot enclose an area, so an empty dictionary is
            // returned.
            if (bounder == null || bounder.Count < 3)
            {
                return ElevationLayers;
            }

            ElevationLayers = new Dictionary<int, ElevationLayer>();

            double minLat = 0, maxLat = 0, minLng = 0, maxLng = 0;
            if (bounder != null)
            {
                minLat = minLng = Double.MaxValue;
                maxLat = maxLng = Double.MinValue;
                foreach (var p in bounder)
                {
                    if (p.Lat < minLat) minLat = p.Lat;
                    if (p.Lat > maxLat) maxLat = p.Lat;
                    if (p.Lng < minLng) minLng = p.Lng;
                    if (p.Lng > maxLng) maxLng = p.Lng;
                }
            }
            double latrange = maxLat - minLat;
            double lngrange = maxLng - minLng;
            // Bounding-box size in meters, e.g. 0.01° of latitude gives 1111.336 m.
            double leftnum = latrange * OneLat;
            double topnum = lngrange * OneLng * Math.Cos((minLat + maxLat) / 2 * deg2rad);

            const int interval = 20;
            // With a 20 m step, 1111.336 / 20 = 55.57 truncates to 55, plus one gives num_x = 56,
            // so grid rows run 0..56.
            int num_x = (int)(leftnum / interval) + 1;
            int num_y = (int)(topnum / interval) + 1;

            // Ten no-data cells on each side border the image; for num_x = 56 it has 57 + 20 = 77
            // rows.
            int padding = 10;
            bool[,] inPolygonFlag = new bool[num_x + 1, num_y + 1];
            int[,] altitudes = new int[num_x + 1 + 2 * padding, num_y + 1 + 2 * padding];
            for (int i = 0; i < num_x + 1 + 2 * padding; i++)
            {
                for (int j = 0; j < num_y + 1 + 2 * padding; j++)
                {
                    // 65535 marks no data: padding, points outside the polygon, and points without
                    // an SRTM value.
                    altitudes[i, j] = 65535;
                }
            }
            Console.WriteLine("Calculate Start");

            Console.WriteLine("Generate:debug");
            #region 根据经纬度生成凸多边形并获取区域内每一个点的高度信息
            {
                List<int> buonder = new List<int>();
                foreach (var p in bounder)
                {
                    // Vertices are scaled to grid indices, with maxLat mapping to num_x and maxLng
                    // to num_y, then truncated, so the polygon test runs in grid space.
                    buonder.Add((int)((p.Lat - minLat) * num_x / latrange));
                    buonder.Add((int)((p.Lng - minLng) * num_y / lngrange));
                }
                {
                    List<Point> polygon = new List<Point>();
                    for (int i = 0; i < buonder.Count; i += 2)
                    {
                        polygon.Add(new Point(buonder[i], buonder[i + 1]));
                    }
                    {
                        bool finished = false;
                        while (!finished)
                        {
                            finished = true;
                            // Each grid point is checked once; rows are stored flipped, so i =
                            // num_x (northernmost) lands in image row 10 and i = 0 in row num_x +
                            // 10.
                            for (int i = num_x; i >= 0; i--)
                            {
                                for (int j = 0; j <= num_y; j++)
                                {
                                    if (inPolygonFlag[i, j] == false)
                                    {
                                        if (IsPointInPolygon(polygon, i, j))
                                        {
                                            // The grid index maps back to a coordinate linearly,
                                            // the inverse of the vertex scaling above.
                                            var tt = srtm.getAltitude(out tmp, minLat + i * latrange / num_x, minLng + j * lngrange / num_y, 0);
                                            if (tt == srtm.tiletype.valid)
                                            {
                                                // Both 65535 and -32768 from the tile are stored as
                                                // no data.
                                                if (tmp != 65535d && tmp != -32768d)
                                                {
                                                    altitudes[altitudes.GetLength(0) - 1 - (i + padding), (j + padding)] = (int)tmp;
                                                }
                                                else
                                                { 
                                                    altitudes[altitudes.GetLength(0) - 1 - (i + padding), (j + padding)] = 65535;
     
                                                }
                                                inPolygonFlag[i, j] = true;
                                            }
                                            else if(tt == srtm.tiletype.missing)
                                            {
                                                 altitudes[altitudes.GetLength(0) - 1 - (i + padding), (j + padding)] = 65535;
                                                 inPolygonFlag[i, j] = true;
                                            }
                                            else
                                            {
                                                // Any other tile type ends generation with null,
                                                // leaving ElevationLayers empty.
                                                finished = false;
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                                 altitudes[altitudes.GetLength(0) - 1 - (i + padding), (j + padding)] = 65535;
                                                 inPolygonFlag[i, j] = true;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // max skips 65535 cells; min scans every cell, so it only stays at 65535 when no
                // valid sample exists, which the max check below catches.
                int max = Int32.MinValue, min = Int32.MaxValue;
                foreach (int value in altitudes)
                {
                    if (value > max && value < 65535)
                    {
                        max = value;
                    }
                    if (value < min)
                    {
                        min = value;
                    }
                }
                if (max == Int32.MinValue)
                {
                    return this.ElevationLayers;
                }
                // With flyalt 376 and scaler 3, the limit is 125 by integer division; relief under
                // that gets one layer whose single area is the original polygon, with no Points.
                if (max - min < flyalt / scaler)
                {
                    CreateElevationLayer(0, min, max, flyalt);
                    this.ElevationLayers[0].Areas = new Dictionary<int, ElevationArea>();
                    this.ElevationLayers[0].Areas[0] = new ElevationArea(0);
                    this.ElevationLayers[0].Areas[0].Locations = new List<PointLatLng>(bounder);
                    return this.ElevationLayers;
                }
                // The returned count is only logged.
                int count = getElevationLayers(min, max, flyalt, scaler, carrythreshold);
                Console.WriteLine("count:" + count.ToString());
                Console.WriteLine("kkk：" + carrythreshold.ToString());

                // Width is the column count (longitude) and height the row count; during this call
                // the callbacks fill ElevationLayers with layers and pixel contours.
                opencv(altitudes,  num_y + 1 + 2 * padding, num_x + 1 + 2 * padding, carrythreshold, flyalt, scaler, CreateElevationLayer, AddContourPointEvent);

                // Overwritten on each native-path call, in the working directory; each line holds
                // one area's lng,lat,0 triples in KML coordinate order.
                using (StreamWriter sw = new StreamWriter("./locations.kml"))
                {
                    foreach (var layer in ElevationLayers.Values)
                    {
                        foreach (var area in layer.Areas.Values)
                        {
                            // Each contour pixel is unflipped and unpadded back to grid indices,
                            // then converted to a coordinate, undoing the row flip used when
                            // sampling.
                            area.Locations.Clear();
                            for (int i = 0; i < area.Points.Count; i++)
                            {
                                double x = altitudes.GetLength(0) - 1 - (area.Points[i].X + padding);
                                double y = area.Points[i].Y - padding;
                                area.Locations.Add(new PointLatLng(minLat + x * latrange / num_x, minLng + y * lngrange / num_y));
                            }

                            StringBuilder Builder = new StringBuilder();
                            for (int i = 0; i < area.Points.Count; i++)
                            {
                                Builder.Append(string.Format("{0},{1},{2} ", area.Locations[i].Lng, area.Locations[i].Lat, 0));
                            }
                            sw.WriteLine(Builder);
                        }
                    }
                }

            }
            #endregion

            return this.ElevationLayers;
        }

        private void CreateElevationLayer(int index, int minalt, int maxalt, int flyalt)
        {
            // Layer indices come from the native side; an existing layer keeps its areas, and only
            // its altitudes are overwritten.
            if (!ElevationLayers.ContainsKey(index))
            {
                ElevationLayers[index] = new ElevationLayer(index);
            }
            ElevationLayers[index].MinAlt = minalt;
            ElevationLayers[index].MaxAlt = maxalt;
            ElevationLayers[index].ReFlyAlt = flyalt;
        }
        private void AddContourPointEvent(int layer_index, int area_index, int i, int j)
        {
            // Points for a layer not yet created are dropped, so the native side must report a
            // layer before its contour points.
            if (ElevationLayers.ContainsKey(layer_index))
            {
                if (!ElevationLayers[layer_index].Areas.ContainsKey(area_index))
                {
                    ElevationLayers[layer_index].Areas[area_index] = new ElevationArea(area_index);
                }
                ElevationLayers[layer_index].Areas[area_index].Points.Add(new Point(i, j));
            }
        }
        // 射线法判断点是否在多边形内
        private bool IsPointInPolygon(List<Point> polygon, double x, double y)
        {
            int result, i, j;
            result = 0;
            // Even-odd ray casting: each edge that crosses the horizontal line at y to the left of
            // x toggles result.
            for (i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                // The half-open test (one end below y, the other at or above) counts a vertex
                // shared by two edges only once.
                if ((polygon[i].Y < y && polygon[j].Y >= y) || (polygon[j].Y < y && polygon[i].Y >= y))
                {
                    // Edges lying wholly to the right of x are skipped before the intersection is
                    // computed.
                    if (polygon[i].X <= x || polygon[j].X <= x)
                    {
                        result ^= (polygon[i].X + (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < x) ? 1 : 0;
                    }
                }
            }
            return result == 0 ? false : true;
        }
    }

    public class ElevationArea
    {
        /// <summary>
        /// Contour in padded-image indices, as reported by the native callback.
        /// </summary>
        public List<Point> Points = new List<Point>();
        /// <summary>
        /// Rebuilt from Points by Generate; in the single-layer case it holds the original polygon
        /// instead.
        /// </summary>
        public List<PointLatLng> Locations = new List<PointLatLng>();
        public ElevationArea(int index)
        {
            this.Index = index;
        }

        public int Index { set; get; }
    }

    public class ElevationLayer
    {
        public Dictionary<int, ElevationArea> Areas = new Dictionary<int, ElevationArea>();

        public ElevationLayer(int index)
        {
            this.Index = index;
        }

        public int Index { set; get; }

        public int MinAlt { set; get; }

        public int MaxAlt { set; get; }
        /// <summary>
        /// Integer mean, e.g. MinAlt 100 and MaxAlt 251 give 175.
        /// </summary>
        public int AveAlt { 
            get
            {
                return (MinAlt + MaxAlt) / 2;
            }
        }

        public int ReFlyAlt { set; get; }

        /// <summary>
        /// Relative flight altitude added to the layer's mean terrain, e.g. 175 + 376 = 551.
        /// </summary>
        public int AbsFlyAlt 
        {
            get
            {
                return AveAlt + ReFlyAlt;
            }
        }
    }
}
