/*
 * Shows a set of airport positions on the map as translucent dashed circles of one colour, as a
 * GMapPolygon marker. Points come from the constructor or the PointLatLngAlts setter, and each
 * change goes through RegenerateShape, which places the marker at the first point and takes its
 * geometry from CreatePolygonPath. CreatePolygonPath turns a fixed range into a pixel radius at
 * the current zoom and draws one circle for each point near the view, placed relative to the first
 * point. The mouse wheel on the shape steps the map zoom.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Shapes;
using UAV.Comms;
using UAV.Utilities;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace UAV
{
    public class GMapMarkerAirport : GMapPolygon
    {
        private System.Drawing.Color color;

        static GMapMarkerAirport()
        {
        }

        /// <summary>
        /// A null colour gives red. The shape is built at once only when the application map
        /// exists; the wheel handler goes on the shape that exists then, and later rebuilds keep it
        /// because they replace the Path's Data rather than the Path.
        /// </summary>
        public GMapMarkerAirport(IEnumerable<PointLatLng> points, System.Drawing.Color? color = null)
            : base(points, null)
        {
            if (color == null)
            {
                this.color = System.Drawing.Color.Red;
            }
            else
            {
                this.color = (System.Drawing.Color)color;
            }

            if (CStaticApp.cdapp.Map != null)
            {
                this.RegenerateShape(CStaticApp.cdapp.Map.mapControlBase);//用于更新polygon
                if (Shape != null)
                {
                    Shape.MouseWheel += Shape_MouseWheel; //捕捉鼠标滚轮事件
                }
            }
        }
        /// <summary>
        /// Write-only: replaces all points with the latitude/longitude of the given ones, so
        /// altitude is dropped in the conversion, and then rebuilds the shape.
        /// </summary>
        public List<UAV.Utilities.PointLatLngAlt> PointLatLngAlts
        {
            set
            {
                List<PointLatLng> latLngs = new List<PointLatLng>();

                foreach (UAV.Utilities.PointLatLngAlt info in value)
                {
                    latLngs.Add(info);
                }
                Points.Clear();
                Points.AddRange(latLngs);

                if (CStaticApp.cdapp.Map != null)
                {
                    RegenerateShape(Map);
                }
            }
        }

        /// <summary>
        /// 重新更新标记
        /// </summary>
        public void RegenerateShape()
        {
            RegenerateShape(Map);
        }

        /// <summary>
        /// 重新生成标记
        /// </summary>
        /// <param name="map"></param>
        public override void RegenerateShape(GMapControl map)
        {
            // A null map leaves the marker unchanged; an empty point list removes the shape.
            if (map != null)
            {
                Map = map;
                //轨迹点
                if (Points.Count > 0)
                {
                    Position = Points[0];
                    //生成轨线路径
                    Path path = CreatePolygonPath(null);
                    // Hit testing is switched off on the generated path.
                    path.IsHitTestVisible = false;
                    if (Shape != null && Shape is Path)
                    {
                        ((Shape as Path)).Data = path.Data;
                    }
                    else
                    {
                        Shape = path;
                    }
                }
                else
                {
                    Shape = null;
                }
            }
        }

        /// <summary>
        /// 创建多边形路径
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        public virtual Path CreatePolygonPath(List<Point> localPath)
        {
            GeometryGroup gg = new GeometryGroup();
            // Nonzero filling makes overlapping circles fill as one area.
            gg.FillRule = FillRule.Nonzero;


            Path p;
            double AerialSurveyRange = 10000;
            var groundResolution = Map.MapProvider.Projection.GetGroundResolution(((int)Map.Zoom), Map.Position.Lat);
            // Dividing the range by the ground resolution gives the circle radius in pixels; for
            // example a resolution of 20 gives 10000 / 20 = 500. When one pixel covers at least
            // the whole range, no circle is added and the path is empty.
            if (AerialSurveyRange > groundResolution)
            {
                //计算比率
                double ratio = AerialSurveyRange / groundResolution;
                //取得控件显示范围
                double viewWidth = Map.ActualWidth;
                double viewHeight = Map.ActualHeight;

                // loc1 and loc2 are the bottom-left and top-right corners of the view widened by
                // one radius on each side, so circles whose centre lies just off screen but which
                // reach into it are kept.
                var loc1 = Map.FromLocalToLatLng(-1*(int) ratio, (int) (viewHeight + ratio));//触摸范围相对坐标数据
                var loc2 = Map.FromLocalToLatLng((int) (viewWidth + ratio), -1*(int) ratio);//触摸范围相对坐标数据
                // Circle centres are offsets from the first point because the marker's Position is
                // that point.
                var originpoint = Map.FromLatLngToLocal(Points[0]);//标点


                foreach (var pt in Points)
                {
                    if (pt.Lat > loc1.Lat && pt.Lat < loc2.Lat && pt.Lng > loc1.Lng && pt.Lng < loc2.Lng)
                    {
                        var pc = Map.FromLatLngToLocal(pt);

                        //添加机场范围
                        gg.Children.Add(new EllipseGeometry(new System.Windows.Point(pc.X - originpoint.X, pc.Y - originpoint.Y), ratio, ratio));
                    }
                }

            }

            // Freezing fixes the finished geometry so it can no longer change.
            gg.Freeze();
            p = new Path();

            p.Data = gg;

            // One brush at alpha 160 of the chosen colour serves as both the dashed stroke and the
            // fill.
            SolidColorBrush sb = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)(160), color.R, color.G, color.B));

            p.StrokeThickness = 2;
            p.Stroke = sb;
            p.StrokeDashArray = new DoubleCollection(new double[] { 2, 4 }); //设置Stroke的样式
            p.StrokeLineJoin = PenLineJoin.Round; //设置Stroke内部的样式，圆角
            p.StrokeStartLineCap = PenLineCap.Triangle; //设置开始线段处的样式，Triangle三角形
            p.StrokeEndLineCap = PenLineCap.Square; //结束线段处的样式，Square方形
            p.Fill = sb;
            return p;
        }
        #region 鼠标滚轮缩放时，地图缩放
        void Shape_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (CStaticApp.cdapp.Map != null)
            {
                // Each wheel event moves one zoom level, and only while the application map
                // exists.
                if (e.Delta > 0)
                    Map.Zoom += 1;
                else
                    Map.Zoom -= 1;
            }
        }
        #endregion
    }
}
