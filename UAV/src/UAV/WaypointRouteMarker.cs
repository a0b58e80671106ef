/*
 * Puts a canvas marker on the map for a waypoint route: route points are passed to a
 * ListFlightRoutePointUpdater, and the canvas calls DrawGraph in each render pass, which adds no
 * drawing. reDraw forces that render pass.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV.Mission.Models;

namespace UAV
{
    class WaypointRouteMarker : GMapMarker
    {

        // 画布
        private CustomCanvas shape = new CustomCanvas();
        private ListFlightRoutePointUpdater updater = new ListFlightRoutePointUpdater();

        public WaypointRouteMarker():base()
        {
            Shape = shape;
            shape.orh += new CustomCanvas.OnRenderingHandler(DrawGraph);

            // Hit testing is off so mouse input reaches the map beneath.
            shape.IsHitTestVisible = false;
        }

        /// <summary>
        /// 更新航路点数据
        /// </summary>
        /// <param name="flightroute"></param>
        public void UpdateFlightRoute(List<FlightRoutePoint> flightroute)
        {
            // Only hands the route to the updater; repainting is left to a separate reDraw call.
            updater.UpdateFlightRoute(flightroute);
        }

        private void DrawGraph(System.Windows.Media.DrawingContext dc)
        {
        }



        /// <summary>
        /// 重新绘制
        /// </summary>
        public void reDraw()
        {
            // Does nothing until a shape has been assigned, which the constructor does.
            if (Shape != null)
            {
                Shape.InvalidateVisual();
            }
        }
    }
}
