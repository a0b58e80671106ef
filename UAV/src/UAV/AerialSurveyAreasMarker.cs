/*
 * Draws every aerial survey area in the shared AerialSurveyAreas.Areas list as a red outline on
 * one canvas marker that covers the map, and reports which area the user clicks. The custom canvas
 * calls DrawGraph from its OnRender, so reDraw's InvalidateVisual is what repaints the outlines.
 * The mouse handlers take positions relative to the map control and find the area under the cursor
 * with a point-in-polygon test. A press and release at the same point raise SurveyAreaCick, and
 * hovering sets the tooltip to the area's name. Hit testing and drawing both refresh each area
 * with UpdatePoints first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV.Comms;

namespace UAV
{
    public class AerialSurveyAreasMarker : GMapMarker
    {
        // 鼠标按下的点
        private Point MouseDownPoint;

        /// <summary>
        /// Last area hit by a click; it stays set after a drag, but the event fires only on a click.
        /// </summary>
        private AerialSurveyAreaInfo clickarea = null;
        /// <summary>
        /// Receives the area found under the pointer when a click completes.
        /// </summary>
        public delegate void ClickSurveyAreaHandler(AerialSurveyAreaInfo area);
        public event ClickSurveyAreaHandler SurveyAreaCick;

        // 画布
        private CustomCanvas shape = new CustomCanvas();

        /// <summary>
        /// Makes the canvas the marker's visual, hooks DrawGraph into its render pass and wires the
        /// mouse handlers; the tooltip starts empty and the mouse-move handler fills it.
        /// </summary>
        public AerialSurveyAreasMarker()
        {
            Shape = shape;
            shape.orh += new CustomCanvas.OnRenderingHandler(DrawGraph);

            // 鼠标点击事件
            shape.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(shape_MouseWheel);
            shape.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(shape_MouseLeftButtonDown);
            shape.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(shape_MouseLeftButtonUp);
            shape.MouseMove += new System.Windows.Input.MouseEventHandler(shape_MouseMove);

            // tool
            shape.ToolTip = new System.Windows.Controls.ToolTip();
        }

        void shape_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The position is taken relative to the map control so it matches the local pixels
            // that FromLatLngToLocal gives in GetClickArea.
            Point mousePoint = e.GetPosition(CStaticApp.cdapp.Map);
            var Area=this.GetClickArea(mousePoint);
            // Away from every area the tooltip keeps the last name it was given.
            if (Area != null)
            {
                (shape.ToolTip as ToolTip).Content=Area.Name;
            }
        }

        void shape_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 获取点击的点坐标（鼠标按下，松开点坐标要一致）
            MouseDownPoint = e.GetPosition(CStaticApp.cdapp.Map);            
        }

        void shape_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 获取点击的点坐标（鼠标按下，松开点坐标要一致）
            Point MouseUpPoint = e.GetPosition(CStaticApp.cdapp.Map);
            // A click needs the release to land on exactly the press position; moving even one
            // pixel counts as a drag, and clickarea then keeps its earlier value.
            if (MouseUpPoint.Equals(MouseDownPoint))
            {
                clickarea = this.GetClickArea(MouseDownPoint);
            }

            if (clickarea != null && MouseUpPoint.Equals(MouseDownPoint))
            {
                if (SurveyAreaCick != null)
                    SurveyAreaCick(clickarea);
            }

            // Repaints after every release, whether or not it was a click.
            reDraw();
        }

        /// <summary>
        /// Returns the first area in list order whose outline, projected to control-local pixels,
        /// contains the point; areas with fewer than three points are skipped, null means no hit,
        /// and where areas overlap the earlier one wins.
        /// </summary>
        private AerialSurveyAreaInfo GetClickArea(Point mousePoint)
        {
            foreach (var area in AerialSurveyAreas.Areas)
            {
                // Refreshes the area's derived points before testing, the same step DrawGraph
                // takes before drawing.
                area.UpdatePoints(area.Points);
                if (area.Points.Count >= 3)
                {
                    List<Point> listpt = area.Points.ConvertAll<Point>(p =>
                          {
                              var pt = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(p);
                              return new Point(pt.X,pt.Y);
                          });

                    if (GeometricAlgorithm.GeometricAlgorithm.IsPointInPolygon(listpt, mousePoint.X, mousePoint.Y))
                    {
                        return area;
                    }
                }
            }

            return null;
        }

        void shape_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Each wheel event changes the zoom by exactly one level in the direction of Delta,
            // whatever its size.
            if (e.Delta > 0)
                Map.Zoom += 1;
            else
                Map.Zoom -= 1;
        }

        private void DrawGraph(System.Windows.Media.DrawingContext dc)
        {
            // Nothing is drawn when there are no areas, when the first area's updater has no
            // points, or above zoom 25.
            if (AerialSurveyAreas.Areas.Count == 0 || 
                AerialSurveyAreas.Areas[0].updater.ListPoints == null || 
                AerialSurveyAreas.Areas[0].updater.ListPoints.Count==0 || 
                CStaticApp.cdapp.Map.Zoom>25 )
                return;

            // 先计算基准点的坐标 
            GMap.NET.GPoint point = CoordTransform.FromLatLngToPixel(AerialSurveyAreas.Areas[0].updater.ListPoints[0].PointLatLng);
            int mapWidthX = 1 << 25 - (int)CStaticApp.cdapp.Map.Zoom;
            GMap.NET.GPoint renderOffset = new GMap.NET.GPoint(point.X / mapWidthX, point.Y / mapWidthX);//计算坐标偏移量

            renderOffset = CStaticApp.cdapp.Map.mapControlBase.MapProvider.Projection.FromLatLngToPixel((GMap.NET.PointLatLng)AerialSurveyAreas.Areas[0].updater.ListPoints[0], (int)CStaticApp.cdapp.Map.Zoom);

            foreach (AerialSurveyAreaInfo area in AerialSurveyAreas.Areas)
            {
                // 更新坐标
                area.UpdatePoints(area.Points);
                // 至少有三个点才可以画
                if (area.updater.ListPoints.Count >= 3)
                {
                    // 将坐标转换为鼠标点
                    List<Point> listpt = area.updater.ListPoints.ConvertAll<Point>(p =>
                    {
                        var pt = p.GetPointPixel((int)CStaticApp.cdapp.Map.Zoom);//坐标
                        pt.Offset(-renderOffset.X, -renderOffset.Y);//转换为偏移量
                        return pt;
                    });
                    // Only the FromLatLngToLocal result is returned, so the outline is in
                    // control-local pixels, the same space GetClickArea tests in.
                    List<Point> listpt2 = area.Points.ConvertAll<Point>(p =>
                    {
                        var pt = CStaticApp.cdapp.Map.mapControlBase.MapProvider.Projection.FromLatLngToPixel(p, (int)CStaticApp.cdapp.Map.Zoom);
                        pt.Offset(-renderOffset.X, -renderOffset.Y);//转换为偏移量
                        pt = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(p);
                        return new Point(pt.X, pt.Y);
                    });

                    System.Windows.Media.StreamGeometry streamGeometry = new System.Windows.Media.StreamGeometry();
                    using (StreamGeometryContext context = streamGeometry.Open())
                    {
                        // xieEnded areas start the figure at their last point and the others at
                        // their first; every point is then joined with LineTo, and the figure is
                        // filled but not closed.
                        if (area.AreaType == AreaType.xieEnded)
                            context.BeginFigure(listpt2[listpt2.Count - 1], true, false);//起始点
                        else
                            context.BeginFigure(listpt2[0], true, false);//起始点
                        foreach (var point2 in listpt2)
                            context.LineTo(point2, true, true);
                    }

                    {
                        if (clickarea != area)
                            dc.DrawGeometry(System.Windows.Media.Brushes.Transparent, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 2), streamGeometry);
                        else
                            dc.DrawGeometry(System.Windows.Media.Brushes.Transparent, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 2), streamGeometry);

                    }
                }
            }

            // Anchors the marker at the latitude/longitude of the control's top-left pixel so the
            // canvas origin lines up with the local coordinates drawn above.
            this.Position = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng(0, 0);
        }

        /// <summary>
        /// 重新绘制
        /// </summary>
        public void reDraw()
        {
            if (Shape != null)
            {
                Shape.InvalidateVisual();
            }
        }
    }
    /// <summary>
    /// Canvas that lets its owner paint during the render pass: whatever the orh delegate draws
    /// goes into the canvas's own drawing content, ahead of the base Panel rendering.
    /// </summary>
    public class CustomCanvas : Canvas
    {
        /// <summary>
        /// GDI 绘制接口
        /// </summary>
        /// <param name="dc"></param>
        public delegate void OnRenderingHandler(DrawingContext dc);
        /// <summary>
        /// Markers attach to this with +=; while it is null the canvas renders like a plain Canvas.
        /// </summary>
        public OnRenderingHandler orh = null;

        protected override void OnRender(DrawingContext dc)
        {
            if (orh != null)
            {
                orh(dc);
            }

            base.OnRender(dc);
        }

        private DateTime lastupdate = DateTime.Now;
    }
}
