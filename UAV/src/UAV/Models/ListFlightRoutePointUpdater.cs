using System;
using System.Collections.Generic;
using GMap.NET;
using WpfMap;

namespace UAV.Mission.Models
{
    /// <summary>
    /// Works out where the route's legs join each waypoint circle: each leg is the tangent from
    /// one circle (or point) to the next, found with WpfMap.Draw in zoom-16 pixel space. The first
    /// point is joined and the last one left where the other end of its turn is, so they fly no
    /// turn of their own.
    /// </summary>
    public class ListFlightRoutePointUpdater
    {
        public List<FlightRoutePoint> CurrentFlightRoute { get; private set; } = new List<FlightRoutePoint>();

        public void UpdateFlightRoute(List<FlightRoutePoint> route)
        {
            for (int i = 0; i + 1 < route.Count; i++)
                Leg(route[i], route[i + 1]);

            for (int i = 0; i < route.Count; i++)
            {
                FlightRoutePoint p = route[i];
                if (route.Count == 1)
                {
                    p.StartPoint = p.EndPoint = p.Position;
                    p.StartAngle = p.EndAngle = 0;
                    continue;
                }
                if (i == 0)
                {
                    p.StartPoint = p.EndPoint;
                    p.StartAngle = p.EndAngle;
                }
                else if (i == route.Count - 1)
                {
                    p.EndPoint = p.StartPoint;
                    p.EndAngle = p.StartAngle;
                }
                else if (p.WapointType == 1 && p.Radius > 0)
                {
                    // Turn flown from joining to leaving the circle, in its direction, 0..360.
                    double turn = (p.EndAngle - p.StartAngle) * (p.Direction > 0 ? 1 : -1);
                    turn = ((turn % 360) + 360) % 360;
                    p.EndAngle = p.StartAngle + turn * (p.Direction > 0 ? 1 : -1);
                }
                else
                {
                    // A point: the heading change through it, -180..180.
                    double turn = ((p.EndAngle - p.StartAngle) % 360 + 540) % 360 - 180;
                    p.EndAngle = p.StartAngle + turn;
                }
            }
            CurrentFlightRoute = route;
        }

        /// <summary>
        /// Sets w's leaving point/angle and q's joining point/angle for the leg from w to q.
        /// </summary>
        static void Leg(FlightRoutePoint w, FlightRoutePoint q)
        {
            var pw = CoordTransform.FromLatLngToPixelDouble(w.Position);
            var pq = CoordTransform.FromLatLngToPixelDouble(q.Position);
            bool wCircle = w.WapointType == 1 && w.Radius > 0;
            bool qCircle = q.WapointType == 1 && q.Radius > 0;
            double rw = wCircle ? CoordTransform.FromMeterToPixel(w.Radius, w.Position.Lat) : 0;
            double rq = qCircle ? CoordTransform.FromMeterToPixel(q.Radius, q.Position.Lat) : 0;
            Location exit = new Location(pw.Y, pw.X);
            Location entry = new Location(pq.Y, pq.X);

            if (wCircle && qCircle)
                Draw.calc_entry_exit_point(new Location(pw.Y, pw.X), new Location(pq.Y, pq.X), rw, rq, w.Direction, q.Direction, ref exit, ref entry);
            else if (wCircle)
                Draw.calc_point_circlepoint(new Location(pq.Y, pq.X), new Location(pw.Y, pw.X), rw, w.Direction, ref exit);
            else if (qCircle)
                Draw.calc_point_circlepoint(new Location(pw.Y, pw.X), new Location(pq.Y, pq.X), rq, -q.Direction, ref entry);

            double legBearing = Bearing(entry.lng - exit.lng, entry.lat - exit.lat);
            w.EndPoint = CoordTransform.FromPixelToLatLng(exit.lng, exit.lat);
            w.EndAngle = wCircle ? Bearing(exit.lng - pw.X, exit.lat - pw.Y) : legBearing;
            q.StartPoint = CoordTransform.FromPixelToLatLng(entry.lng, entry.lat);
            q.StartAngle = qCircle ? Bearing(entry.lng - pq.X, entry.lat - pq.Y) : legBearing;
        }

        /// <summary>
        /// Compass bearing of the pixel vector (dx, dy) (0 north, clockwise, y grows southwards),
        /// in [0, 360).
        /// </summary>
        static double Bearing(double dx, double dy)
        {
            double b = Math.Atan2(dy, dx) * 180 / Math.PI + 90;
            return ((b % 360) + 360) % 360;
        }
    }
}
