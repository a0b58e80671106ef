/*
 * Orders the areas of an elevation layer into a route by greedy nearest-neighbour chaining. Each
 * layer keeps its input areas in OriginAreas, and CalBestRoute writes the chosen order into
 * FinalAreas, so FinalAreas matches OriginAreas only as of the last call. Distances come from
 * PointLatLngAlt.GetDistance between one area's StartPoint and another's LastPoint, and the chain
 * grows by adding areas at either end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GMap.NET;
using UAV;
using UAV.Utilities;

namespace UAV {
    internal class ElevationAreaWaypointInfo {
        public PointLatLng StartPoint { get; set; } = PointLatLng.Empty;
        public PointLatLng LastPoint { get; set; } = PointLatLng.Empty;
    }
    internal class ElevationLayerWaypointInfo {
        public List<ElevationAreaWaypointInfo> OriginAreas = new List<ElevationAreaWaypointInfo>();
        public List<ElevationAreaWaypointInfo> FinalAreas = new List<ElevationAreaWaypointInfo>();
        public void Clear() {
            OriginAreas.Clear();
            FinalAreas.Clear();
        }
        /// <summary>
        ///  蚁群算法 是随机算法，所以这里用最短距离算法
        /// </summary>
        internal void CalBestRoute() {
            // Cleared first so that each call rebuilds the order from scratch instead of appending
            // to an earlier result.
            FinalAreas.Clear();
            if (OriginAreas == null || OriginAreas.Count <= 1) {
                // With zero or one area, FinalAreas is a copy of OriginAreas.
                if (OriginAreas != null)
                    FinalAreas.AddRange(OriginAreas);
                return;
            }
            // disTmp[i, j] is the distance from area i's StartPoint to area j's LastPoint; the
            // diagonal stays zero and is never read.
            double[,] disTmp = new double[OriginAreas.Count, OriginAreas.Count];
            double dis = double.MaxValue;
            int j1 = -1, j2 = -1;
            // Seeds the chain with the closest ordered pair; on ties the first pair found in
            // row-major order wins.
            for (int i = 0; i < OriginAreas.Count; i++) {
                for (int j = 0; j < OriginAreas.Count; j++) {
                    if (i != j) {
                        disTmp[i, j] = PointLatLngAlt.GetDistance(OriginAreas[i].StartPoint, OriginAreas[j].LastPoint);
                        if (disTmp[i, j] < dis) {
                            dis = disTmp[i, j];
                            j1 = i;
                            j2 = j;
                        }
                    }
                }
            }
            int left = -1, right = -1;
            if (dis != double.MaxValue && j1 >= 0 && j2 >= 0) {
                FinalAreas.Add(OriginAreas[j1]);
                FinalAreas.Add(OriginAreas[j2]);
                left = j1;
                right = j2;
                // left and right are the chain's two ends; each pass adds one unplaced area before
                // left or after right.
                List<int> already = new List<int>() { j1, j2 };
                while (OriginAreas.Count - FinalAreas.Count > 0) {
                    j1 = j2 = -1; dis = double.MaxValue;
                    for (int i = 0; i < OriginAreas.Count; i++) {
                        if (!already.Contains(i)) {
                            if (disTmp[i, left] < dis) {
                                dis = disTmp[i, left];
                                j1 = i; j2 = left;
                            }
                            // Appending needs a strictly smaller distance, so a tie with the
                            // prepend candidate keeps the prepend.
                            if (disTmp[right, i] < dis) {
                                dis = disTmp[right, i];
                                j1 = right; j2 = i;
                            }
                        }
                    }
                    if (dis != double.MaxValue && j1 >= 0 && j2 >= 0) {
                        // For example, with chain [A, B] and C remaining: if C.start→A.last is 5
                        // and B.start→C.last is 7, C is inserted at the front, giving [C, A, B].
                        if (j2 == left) {
                            already.Add(j1);
                            FinalAreas.Insert(0, OriginAreas[j1]);
                            left = j1;
                        }
                        else if (j1 == right) {
                            already.Add(j2);
                            FinalAreas.Add(OriginAreas[j2]); 
                            right = j2;
                        }
                        else {
                            FinalAreas.Clear();
                            break;
                        }
                    }
                }
            }
            else {
                FinalAreas.Clear();
            }
        }
    }
    internal class ElevationWayPoints {
        public List<ElevationLayerWaypointInfo> Layers = new List<ElevationLayerWaypointInfo>();
    }
}
