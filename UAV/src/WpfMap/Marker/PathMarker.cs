/*
 * Builds the two-point map line joining consecutive route elements (waypoints, a start point, the
 * home point and its landing-loiter circle), ending on tangent points of their circles or on bare
 * points. The constructors convert centres and radii to pixels with CoordTransform, let Draw find
 * the tangent points, convert them back into exit_pll and entry_pll and, in most branches, add
 * them to Points in that order. Tangent angles around each centre are written into the neighbour's
 * StartAngle or EndAngle, or read back from there when the shapes overlap. The
 * waypoint-to-waypoint constructor also accumulates distance into the later waypoint, so build
 * those segments in route order.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using UAV;
using UAV.Utilities;

namespace WpfMap.Marker
{
    /// <summary>
    /// 航线段图形类，由相邻航点（圆或点）的切点决定线段两端
    /// </summary>
    public class PathMarker : GMapPolygon
    {
        public int id { get; set; }
        /// <summary>
        /// Degrees, plus 90, of a tangent point around its circle's centre, usually the first
        /// element's side; the HomeInfo-to-WayPoint constructor uses it differently per branch, as
        /// noted there.
        /// </summary>
        public double locW_angle;
        /// <summary>
        /// Same measure for the other end of the segment; constructors that handle only one circle
        /// leave it at 0 or copy the single angle into it.
        /// </summary>
        public double locQ_angle;
        /// <summary>
        /// Set to the earlier waypoint by the waypoint-to-waypoint constructor and to the waypoint
        /// by the HomeInfo-to-WayPoint constructor; the other constructors leave it null.
        /// </summary>
        public WayPoint locW;
        /// <summary>
        /// Set only by the waypoint-to-waypoint and start-point constructors; null otherwise.
        /// </summary>
        public WayPoint locQ;
        /// <summary>
        /// True when the tangent needed between the two shapes cannot exist; it makes the
        /// constructor keep the elements' stored arc angles instead of overwriting them. The
        /// home-to-loiter constructor never sets it, so it stays false there.
        /// </summary>
        public bool isOverlap;
        /// <summary>
        /// Applied only by the waypoint-to-waypoint constructor, together with opacity 0, so that
        /// wide stroke is not visible.
        /// </summary>
        const double LineStrokeThickness = 10;
        /// <summary>
        /// First polygon point: where the segment leaves the first element, either a tangent point
        /// or the element's own position.
        /// </summary>
        public PointLatLng exit_pll { get; set; }
        /// <summary>
        /// Second polygon point: where the segment reaches the second element.
        /// </summary>
        public PointLatLng entry_pll { get; set; }

        #region 航线路径计算
        /// <summary>
        /// WayPointType 1 is handled as a circle of WayPointRadius around WayPointPosition and 0 as
        /// a bare point, giving four independent blocks. With any other type no block runs, Points
        /// stays empty and the locW and locQ fields stay null. Both waypoints are changed: arc
        /// angles on both, and RelDist, TotalDist and RelBearing on locQ.
        /// </summary>
        public PathMarker(WayPoint locW, WayPoint locQ, MapControlBase m) : base(new List<PointLatLng>())
        {
            // Filled by Draw through ref. Throughout this class a Location carries pixel Y in lat
            // and pixel X in lng.
            Location exitPoint = new Location();
            Location entryPoint = new Location();

            if (locW.WayPointType == 1 && locQ.WayPointType == 1)
            {
                // The tangent geometry runs in map pixel space, not on raw latitude and longitude.
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.WayPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                // Each radius is converted at its own centre's latitude, because the
                // metre-to-pixel conversion takes a latitude.
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.WayPointRadius, locW.WayPointPosition.Lat);
                double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(locQ.WayPointRadius, locQ.WayPointPosition.Lat);
                // Flags shapes whose tangent cannot exist: opposite directions need a crossing
                // tangent, which needs distance above r1 + r2; equal directions need an outer
                // tangent, which needs distance above the difference of the radii; coincident
                // centres are always flagged. Example with radii 30 and 20 pixels and centres 40
                // apart: opposite directions give 40 < 50, so overlap; equal directions give 40 <
                // 10 false, so no overlap. If either Direction is 0 the product is 0 and only the
                // zero-distance test applies.
                if ((locW.Direction * locQ.Direction < 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < radius_pixel_pre + radius_pixel_later) || (locW.Direction * locQ.Direction > 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < Math.Abs(radius_pixel_pre - radius_pixel_later)) || Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) == 0)
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                // Centres go in as Location(Y, X); exitPoint comes back on locW's circle and
                // entryPoint on locQ's, the tangent being picked from the two Direction values.
                Draw.calc_entry_exit_point(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_pre, radius_pixel_later, locW.Direction, locQ.Direction, ref exitPoint, ref entryPoint);
                // Arguments are passed back as (X, Y), undoing the swapped Location fields.
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                // Order matters: exit first, entry second, so the line runs from locW to locQ.
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                // Atan2 gives -180 to 180 degrees, so the result spans -90 to 270. Example: a
                // tangent point r pixels from the centre along +Y gives atan2(r, 0) = 90, so 180.
                // The int cast truncates toward zero, so 45.7 becomes 45 and -12.3 becomes -12.
                locW_angle = (int)((57.2957795f) * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);  // angle = atan(k) = atan((y2-y1)/(x2-x1)) * 57.3 + 90
                locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                // Only a valid tangent rewrites the arcs. With Direction 1 a circle is left at its
                // EndAngle and entered at its StartAngle; any other Direction swaps the two ends.
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.StartAngle = (int)locW_angle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ.StartAngle = (int)locQ_angle;
                    }
                    else
                    {
                        locQ.EndAngle = (int)locQ_angle;
                    }
                }
                else
                {
                    // With no valid tangent the computed points stay in Points, but the marker's
                    // angles are replaced by the arc ends already stored on the waypoints, which
                    // stay unchanged.
                    if (locW.Direction == 1)
                    {
                        locW_angle = locW.EndAngle;
                    }
                    else
                    {
                        locW_angle = locW.StartAngle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ_angle = locQ.StartAngle;
                    }
                    else
                    {
                        locQ_angle = locQ.EndAngle;
                    }
                }
                // A ZIndex of -1 places the segment beneath markers with higher ZIndex, such as
                // the aircraft marker at 4.
                this.ZIndex = -1;
                // RegenerateShape builds Shape from Points, so it has to run after both points are
                // added and before Shape is cast to a Path below.
                this.RegenerateShape(m);
                (this.Shape as System.Windows.Shapes.Path).StrokeThickness = LineStrokeThickness;
                (this.Shape as System.Windows.Shapes.Path).Opacity = 0;
                // Leg length is measured between the two waypoint centres, not between the tangent
                // points. TotalDist adds it to locW.TotalDist, which must already be current: 1200
                // plus a 350 leg gives 1550.
                locQ.RelDist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition));
                locQ.TotalDist = locW.TotalDist + locQ.RelDist;
                // Bearing from locW to locQ, rounded to one decimal, so 87.46 is stored as 87.5.
                locQ.RelBearing = Math.Round(PointLatLngAlt.GetBearing(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition)), 1);
                this.locW = locW;
                this.locQ = locQ;
            }
            // Circle to bare point: the segment leaves locW's circle on a tangent through locQ.
            if (locW.WayPointType == 1 && locQ.WayPointType == 0)
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.WayPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.WayPointRadius, locW.WayPointPosition.Lat);
                // Here overlap means the point lies inside locW's circle, e.g. radius 40 pixels
                // and the point 25 pixels from the centre, where no tangent through the point
                // exists.
                if ((Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y))) < radius_pixel_pre)
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                // Point first, circle centre second; the result is the tangent point on locW's
                // circle, its side chosen by locW.Direction.
                Draw.calc_point_circlepoint(new Location(pq_point_stash_later.Y, pq_point_stash_later.X), new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), radius_pixel_pre, locW.Direction, ref exitPoint);
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                // The segment ends exactly on the waypoint.
                entry_pll = new PointLatLng(locQ.WayPointPosition.Lat, locQ.WayPointPosition.Lng);
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                // Math.Round rounds to the nearest degree, unlike the truncating int casts in the
                // circle-to-circle block: 45.7 gives 46 here but 45 there.
                locW_angle = Math.Round(57.2957795f * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.StartAngle = (int)locW_angle;
                    }
                    // A bare point has no arc of its own, so its StartAngle just records the same
                    // angle value as locW's exit.
                    locQ.StartAngle = (int)locW_angle;
                }
                else
                {
                    if (locW.Direction == 1)
                    {
                        locW_angle = locW.EndAngle;
                    }
                    else
                    {
                        locW_angle = locW.StartAngle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
                (this.Shape as System.Windows.Shapes.Path).StrokeThickness = LineStrokeThickness;
                (this.Shape as System.Windows.Shapes.Path).Opacity = 0;
                locQ.RelDist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition));
                locQ.TotalDist = locW.TotalDist + locQ.RelDist;
                locQ.RelBearing = Math.Round(PointLatLngAlt.GetBearing(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition)), 1);
                this.locW = locW;
                this.locQ = locQ;
            }
            // Bare point to circle: the segment starts on locW and ends on a tangent point of
            // locQ's circle.
            if (locW.WayPointType == 0 && locQ.WayPointType == 1)
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.WayPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(locQ.WayPointRadius, locQ.WayPointPosition.Lat);
                // Overlap is not tested in this case, so the arc angles below are always written.
                isOverlap = false;
                // The point goes first and the result fills entryPoint on locQ's circle; unlike
                // the circle-to-point call, the circle's Direction is passed negated.
                Draw.calc_point_circlepoint(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_later, -locQ.Direction, ref entryPoint);
                exit_pll = new PointLatLng(locW.WayPointPosition.Lat, locW.WayPointPosition.Lng);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                locQ_angle = Math.Round(57.2957795f * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                if (isOverlap == false)
                {
                    // locW has no arc, so its EndAngle takes the entry angle on locQ's circle.
                    locW.EndAngle = (int)locQ_angle;
                    if (locQ.Direction == 1)
                    {
                        locQ.StartAngle = (int)locQ_angle;
                    }
                    else
                    {
                        locQ.EndAngle = (int)locQ_angle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
                (this.Shape as System.Windows.Shapes.Path).StrokeThickness = LineStrokeThickness;
                (this.Shape as System.Windows.Shapes.Path).Opacity = 0;
                locQ.RelDist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition));
                locQ.TotalDist = locW.TotalDist + locQ.RelDist;
                locQ.RelBearing = Math.Round(PointLatLngAlt.GetBearing(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition)), 1);
                this.locW = locW;
                this.locQ = locQ;
            }
            // Point to point: a straight line between the two waypoint positions, with no tangent
            // calculation.
            if (locW.WayPointType == 0 && locQ.WayPointType == 0)
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.WayPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                this.Points.Add(locW.WayPointPosition);
                this.Points.Add(locQ.WayPointPosition);
                isOverlap = false;
                // Both ends share the angle of the pixel vector from locW to locQ: locQ straight
                // along +X gives atan2(0, dx) = 0, so 90.
                locW_angle = locQ_angle = Math.Round(57.2957795f * Math.Atan2(pq_point_stash_later.Y - pq_point_stash_pre.Y, pq_point_stash_later.X - pq_point_stash_pre.X) + 90);
                // isOverlap was just set false, so this block always runs.
                if (isOverlap == false)
                {
                    locW.EndAngle = (int)locW_angle;
                    locQ.StartAngle = (int)locQ_angle;
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
                (this.Shape as System.Windows.Shapes.Path).StrokeThickness = LineStrokeThickness;
                (this.Shape as System.Windows.Shapes.Path).Opacity = 0;
                locQ.RelDist = PointLatLngAlt.GetDistance2(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition));
                locQ.TotalDist = locW.TotalDist + locQ.RelDist;
                locQ.RelBearing = Math.Round(PointLatLngAlt.GetBearing(new PointLatLngAlt(locW.WayPointPosition), new PointLatLngAlt(locQ.WayPointPosition)), 1);
                this.locW = locW;
                this.locQ = locQ;
            }
        }
        #endregion

        #region 起始点计算路径

        /// <summary>
        /// The start point is always handled as a circle of Radius around Position, whatever locQ's
        /// type. Only the waypoint is stored; no distance, bearing or stroke settings are applied
        /// here.
        /// </summary>
        public PathMarker(StartPointInfo locW, WayPoint locQ, MapControlBase m, int num) : base(new List<PointLatLng>())
        {
            Location exitPoint = new Location();
            Location entryPoint = new Location();
            if (locQ.WayPointType == 1)
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.Position);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.Radius, locW.Position.Lat);
                double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(locQ.WayPointRadius, locQ.WayPointPosition.Lat);
                // The same two radius tests as between waypoints, without the zero-distance
                // clause: coincident centres are flagged only when one of those tests holds.
                if ((locW.Direction * locQ.Direction < 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < radius_pixel_pre + radius_pixel_later) || (locW.Direction * locQ.Direction > 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < Math.Abs(radius_pixel_pre - radius_pixel_later)))
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                // The start circle is the one being left, so its values go first and exitPoint
                // lands on it.
                Draw.calc_entry_exit_point(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_pre, radius_pixel_later, locW.Direction, locQ.Direction, ref exitPoint, ref entryPoint);
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                locW_angle = (int)((57.2957795f) * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);  // angle = atan(k) = atan((y2-y1)/(x2-x1)) * 57.3 + 90
                locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.StartAngle = (int)locW_angle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ.StartAngle = (int)locQ_angle;
                    }
                    else
                    {
                        locQ.EndAngle = (int)locQ_angle;
                    }
                }
                else
                {
                    if (locW.Direction == 1)
                    {
                        locW_angle = locW.EndAngle;
                    }
                    else
                    {
                        locW_angle = locW.StartAngle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ_angle = locQ.StartAngle;
                    }
                    else
                    {
                        locQ_angle = locQ.EndAngle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
                // Only the waypoint is kept, because the locW field holds a WayPoint.
                this.locQ = locQ;
            }
            else
            {
                // Any locQ type other than 1 is handled as a bare point.
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.Position);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.Radius, locW.Position.Lat);
                if ((Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y))) < radius_pixel_pre)
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                // Point first, start-circle centre second, so exitPoint is the tangent point on
                // the start circle.
                Draw.calc_point_circlepoint(new Location(pq_point_stash_later.Y, pq_point_stash_later.X), new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), radius_pixel_pre, locW.Direction, ref exitPoint);
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                entry_pll = locQ.WayPointPosition;
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                locW_angle = Math.Round(57.2957795f * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.StartAngle = (int)locW_angle;
                    }
                    // As a bare point, locQ gets the exit angle at both ends of its arc.
                    locQ.StartAngle = (int)locW_angle;
                    locQ.EndAngle = (int)locW_angle;
                }
                else
                {
                    // Besides restoring the start circle's angle, this also reads locQ_angle from
                    // the waypoint's stored arc ends.
                    if (locW.Direction == 1)
                    {
                        locW_angle = locW.EndAngle;
                    }
                    else
                    {
                        locW_angle = locW.StartAngle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ_angle = locQ.StartAngle;
                    }
                    else
                    {
                        locQ_angle = locQ.EndAngle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
                this.locQ = locQ;
            }
        }
        #endregion

        #region loiter home point
        /// <summary>
        /// Start circle to the home landing-loiter circle. The loiter end's arc angles are read and
        /// written on locQ.Llpm, not on locQ, and neither element is stored in the fields.
        /// </summary>
        public PathMarker(StartPointInfo locW, HomeInfo locQ, MapControlBase m) : base(new List<PointLatLng>())
        {
            Location exitPoint = new Location();
            Location entryPoint = new Location();
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.Position);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.LandingLoiterPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.Radius, locW.Position.Lat);
                // The loiter radius is converted at the loiter point's own latitude.
                double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(locQ.LandingLoiterPointRadius, locQ.LandingLoiterPointPosition.Lat);
                if ((locW.Direction * locQ.Direction < 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < radius_pixel_pre + radius_pixel_later) || (locW.Direction * locQ.Direction > 0 && Math.Sqrt((pq_point_stash_pre.X - pq_point_stash_later.X) * (pq_point_stash_pre.X - pq_point_stash_later.X) + (pq_point_stash_pre.Y - pq_point_stash_later.Y) * (pq_point_stash_pre.Y - pq_point_stash_later.Y)) < Math.Abs(radius_pixel_pre - radius_pixel_later)))
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                Draw.calc_entry_exit_point(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_pre, radius_pixel_later, locW.Direction, locQ.Direction, ref exitPoint, ref entryPoint);
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                locW_angle = (int)((57.2957795f) * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);
                locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.StartAngle = (int)locW_angle;
                    }
                    // The loiter circle is the entry side: Direction 1 sets Llpm.StartAngle,
                    // otherwise Llpm.EndAngle.
                    if (locQ.Direction == 1)
                    {
                        locQ.Llpm.StartAngle = (int)locQ_angle;
                    }
                    else
                    {
                        locQ.Llpm.EndAngle = (int)locQ_angle;
                    }
                }
                else
                {
                    if (locW.Direction == 1)
                    {
                        locW_angle = locW.EndAngle;
                    }
                    else
                    {
                        locW_angle = locW.StartAngle;
                    }
                    if (locQ.Direction == 1)
                    {
                        locQ_angle = locQ.Llpm.StartAngle;
                    }
                    else
                    {
                        locQ_angle = locQ.Llpm.EndAngle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
            }
        }
        #endregion

        #region home point loiterlandpos for first point
        /// <summary>
        /// Segment from the first waypoint back to the home landing-loiter circle. The waypoint is
        /// passed to the tangent routine as the first circle and the loiter circle as the second.
        /// So exitPoint and locW_angle describe the waypoint side, and entryPoint and locQ_angle
        /// describe the loiter side.
        /// </summary>
        public PathMarker(HomeInfo locW, WayPoint locQ, MapControlBase m) : base(new List<PointLatLng>())
        {
            Location exitPoint = new Location();
            Location entryPoint = new Location();
            if (locQ.WayPointType == 1)
            {
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.LandingLoiterPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.LandingLoiterPointRadius, locW.LandingLoiterPointPosition.Lat);
                double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(locQ.WayPointRadius, locQ.WayPointPosition.Lat);
                // The same overlap tests with the operands swapped; distance and the difference of
                // the radii do not depend on order.
                if ((locW.Direction * locQ.Direction < 0 && Math.Sqrt((pq_point_stash_later.X - pq_point_stash_pre.X) * (pq_point_stash_later.X - pq_point_stash_pre.X) + (pq_point_stash_later.Y - pq_point_stash_pre.Y) * (pq_point_stash_later.Y - pq_point_stash_pre.Y)) < radius_pixel_later + radius_pixel_pre) || (locW.Direction * locQ.Direction > 0 && Math.Sqrt((pq_point_stash_later.X - pq_point_stash_pre.X) * (pq_point_stash_later.X - pq_point_stash_pre.X) + (pq_point_stash_later.Y - pq_point_stash_pre.Y) * (pq_point_stash_later.Y - pq_point_stash_pre.Y)) < Math.Abs(radius_pixel_later - radius_pixel_pre)))
                {
                    isOverlap = true;
                }
                else
                {
                    isOverlap = false;
                }
                // Both arguments are reversed against the parameter names, so Draw treats the
                // waypoint as the circle being left.
                Draw.calc_entry_exit_point(new Location(pq_point_stash_later.Y, pq_point_stash_later.X), new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), radius_pixel_later, radius_pixel_pre, locQ.Direction, locW.Direction, ref exitPoint, ref entryPoint);
                exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                this.Points.Add(exit_pll);
                this.Points.Add(entry_pll);
                locW_angle = (int)((57.2957795f) * Math.Atan2(exitPoint.lat - pq_point_stash_later.Y, exitPoint.lng - pq_point_stash_later.X) + 90);  // angle = atan(k) = atan((y2-y1)/(x2-x1)) * 57.3 + 90
                locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_pre.Y, entryPoint.lng - pq_point_stash_pre.X) + 90);
                // The waypoint is stored in the locW field, matching its role as the exit side.
                this.locW = locQ;
                if (isOverlap == false)
                {
                    if (locQ.Direction == 1)
                    {
                        locQ.EndAngle = (int)locW_angle;
                    }
                    else
                    {
                        locQ.StartAngle = (int)locW_angle;
                    }
                    if (locW.Direction == 1)
                    {
                        locW.Llpm.StartAngle = (int)locQ_angle;
                    }
                    else
                    {
                        locW.Llpm.EndAngle = (int)locQ_angle;
                    }
                }
                else
                {
                    // On overlap only the waypoint-side angle is restored; locQ_angle keeps the
                    // freshly computed loiter-side value.
                    if (locQ.Direction == 1)
                    {
                        locW_angle = locQ.EndAngle;
                    }
                    else
                    {
                        locW_angle = locQ.StartAngle;
                    }
                }
                this.ZIndex = -1;
                this.RegenerateShape(m);
            }
            else
            {
                // The waypoint is a bare point, so the line runs from it to a tangent point on the
                // loiter circle.
                UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(locW.LandingLoiterPointPosition);
                UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(locQ.WayPointPosition);
                double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(locW.LandingLoiterPointRadius, locW.LandingLoiterPointPosition.Lat);
                // Overlap is not tested here, so the Llpm angle below is always written.
                isOverlap = false;
                // The loiter circle's Direction is passed negated, as in the point-to-circle
                // waypoint case, and the result fills entryPoint.
                Draw.calc_point_circlepoint(new Location(pq_point_stash_later.Y, pq_point_stash_later.X), new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), radius_pixel_pre, -locW.Direction, ref entryPoint);
                exit_pll = new PointLatLng(locQ.WayPointPosition.Lat, locQ.WayPointPosition.Lng);
                entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                // In this branch locW_angle holds the loiter-side angle, the opposite of the
                // branch above.
                locW_angle = Math.Round(57.2957795f * Math.Atan2(entryPoint.lat - pq_point_stash_pre.Y, entryPoint.lng - pq_point_stash_pre.X) + 90);
                if (isOverlap == false)
                {
                    if (locW.Direction == 1)
                    {
                        locW.Llpm.StartAngle = (int)locW_angle;
                    }
                    else
                    {
                        locW.Llpm.EndAngle = (int)locW_angle;
                    }
                }
                this.locW = locQ;
            }
        }
        #endregion

        #region loiter homepoint and return path
        /// <summary>
        /// i selects the line: 0 joins the home circle to the loiter circle, 1 joins the home
        /// position as a bare point to the loiter circle, and any other value leaves Points empty.
        /// </summary>
        public PathMarker(HomeInfo homeInfo, MapControlBase m, int i) : base(new List<PointLatLng>())

        {
            switch (i)
            {
                case 0:
                    {
                        Location entryPoint = new Location();
                        Location exitPoint = new Location();

                        UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(homeInfo.Position); ;
                        UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(homeInfo.LandingLoiterPointPosition); ;
                        double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(homeInfo.HomeRadius, homeInfo.LandingLoiterPointPosition.Lat);
                        double radius_pixel_later = UAV.CoordTransform.FromMeterToPixel(homeInfo.LandingLoiterPointRadius, homeInfo.Position.Lat);
                        // Both circles get homeInfo.Direction, so Draw sees them turning the same
                        // way.
                        Draw.calc_entry_exit_point(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_pre, radius_pixel_later, homeInfo.Direction, homeInfo.Direction, ref exitPoint, ref entryPoint);
                        exit_pll = CoordTransform.FromPixelToLatLng(exitPoint.lng, exitPoint.lat);
                        entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                        this.Points.Add(exit_pll);
                        this.Points.Add(entry_pll);
                        locW_angle = (int)((57.2957795f) * Math.Atan2(exitPoint.lat - pq_point_stash_pre.Y, exitPoint.lng - pq_point_stash_pre.X) + 90);  // angle = atan(k) = atan((y2-y1)/(x2-x1)) * 57.3 + 90
                        locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                        // This case writes no arc angles back to homeInfo.
                        this.ZIndex = -1;
                        this.RegenerateShape(m);
                        break;
                    }
                case 1:
                    {
                        UAV.coordTransformPoint pq_point_stash_pre = UAV.CoordTransform.FromLatLngToPixelDouble(homeInfo.Position); ;
                        UAV.coordTransformPoint pq_point_stash_later = UAV.CoordTransform.FromLatLngToPixelDouble(homeInfo.LandingLoiterPointPosition); ;
                        double radius_pixel_pre = UAV.CoordTransform.FromMeterToPixel(homeInfo.LandingLoiterPointRadius, homeInfo.LandingLoiterPointPosition.Lat);
                        Location entryPoint = new Location();
                        // The home position goes first as the point; the loiter Direction is
                        // passed as is, not negated.
                        Draw.calc_point_circlepoint(new Location(pq_point_stash_pre.Y, pq_point_stash_pre.X), new Location(pq_point_stash_later.Y, pq_point_stash_later.X), radius_pixel_pre, homeInfo.Direction, ref entryPoint);
                        exit_pll = homeInfo.Position;
                        entry_pll = CoordTransform.FromPixelToLatLng(entryPoint.lng, entryPoint.lat);
                        Points.Add(homeInfo.Position);
                        Points.Add(entry_pll);
                        // The angle of the tangent point around the loiter centre is shared by
                        // both fields.
                        locW_angle = locQ_angle = (int)((57.2957795f) * Math.Atan2(entryPoint.lat - pq_point_stash_later.Y, entryPoint.lng - pq_point_stash_later.X) + 90);
                        // Direction 1 records it as Llpm.EndAngle, any other Direction as
                        // Llpm.StartAngle.
                        if (homeInfo.Direction == 1)
                        {
                            homeInfo.Llpm.EndAngle = (int)locQ_angle;
                        }
                        else
                        {
                            homeInfo.Llpm.StartAngle = (int)locQ_angle;
                        }
                        this.ZIndex = -1;
                        this.RegenerateShape(m);
                    }
                    break;
            }
        }
        #endregion
    }
}
