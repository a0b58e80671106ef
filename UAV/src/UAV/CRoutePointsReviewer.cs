using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Windows;

namespace UAV
{
    /// <summary>
    /// This class will mark all the positions of UAV in the map
    /// We can identify the route which has marked as a list of pins in the map
    /// </summary>
    public class RoutePointsReviewer
    {
        /// <summary>
        /// All points I've take down during review
        /// </summary>
        public List<RoutePointsMarker> ListRoutePointsMarker = new List<RoutePointsMarker>();

        /// <summary>
        /// Add a list of Points of UAV journey as a robute marker in the map
        /// </summary>
        /// <param name="points">All points in the marker</param>
        /// <param name="color">Colour of the robute</param>
        public void AddRoutePointsMarker(List<RoutePoint> points, System.Drawing.Color? color = null)
        {
            // Each added track is both put on the shared map and kept in this list, so later time
            // changes and the bulk removal reach it; passing no colour leaves the choice to the
            // marker.
            RoutePointsMarker marker = new RoutePointsMarker(points, color);
            CStaticApp.cdapp.Map.mapControlBase.Markers.Add(marker);
            ListRoutePointsMarker.Add(marker);
        }

        /// <summary>
        /// Remove all robutes
        /// </summary>
        public void RemoveAllRoutePointsMarker()
        {
            // Only markers this reviewer added are taken off the map, so markers from other
            // sources stay in place.
            foreach (RoutePointsMarker marker in ListRoutePointsMarker)
            {
                CStaticApp.cdapp.Map.mapControlBase.Markers.Remove(marker);
            }
            // The list is cleared after the loop, not inside it, because changing a list while
            // enumerating it throws.
            ListRoutePointsMarker.Clear();
        }

        /// <summary>
        /// Change start time of all robutes
        /// </summary>
        public void SetStartTime(DateTime time)
        {
            // The new start time is applied to every track, so all tracks always share one window.
            foreach (RoutePointsMarker marker in ListRoutePointsMarker)
            {
                marker.StartTime = time;
                // Setting the time alone does not redraw; the shape must be rebuilt against the
                // marker's own map to show the new window.
                marker.RegenerateShape(marker.Map);
            }
        }

        /// <summary>
        /// Change end time of all robutes
        /// </summary>
        public void SetEndTime(DateTime time)
        {
            foreach (RoutePointsMarker marker in ListRoutePointsMarker)
            {
                marker.EndTime = time;
                // As with the start time, the shape is rebuilt at once, so each change of end time
                // is drawn straight away.
                marker.RegenerateShape(marker.Map);
            }
        }
    }

    /// <summary>
    /// A record about the UAV position at a specified time
    /// </summary>
    public class RoutePoint
    {
        /// <summary>
        /// Constructor for a route point
        /// </summary>
        /// <param name="time">Time point</param>
        /// <param name="p">Position</param>
        public RoutePoint(DateTime time, PointLatLng p)
        {
            Time = time;
            Point = p;
        }
        /// <summary>
        /// Time point
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Position
        /// </summary>
        public PointLatLng Point { get; set; }
    }

    /// <summary>
    /// A position in local image plane w.r.t. a time point
    /// </summary>
    public class LocalPoint
    {
        /// <summary>
        /// Constructor for a local point
        /// </summary>
        /// <param name="time">Time point</param>
        /// <param name="p">Position</param>
        public LocalPoint(DateTime time, Point p)
        {
            Time = time;
            Point = p;
        }
        /// <summary>
        /// Time point
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Position
        /// </summary>
        public Point Point { get; set; }
    }
}
