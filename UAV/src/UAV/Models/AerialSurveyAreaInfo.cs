/*
 * Holds one survey area's outline and its planning settings, and keeps a pixel-ready copy of the
 * outline in step with it. The constructor hooks the outline's ItemChanged event to UpdatePoints,
 * which hands the list to the updater. The updater rebuilds its AerialSurveyPoint list only when
 * the vertices differ. SetParms writes all the settings at once, and GetParamsAsString reads them
 * back as one space-separated string in the same order, so the two must change together.
 */
using System.Collections.Generic;
using GMap.NET;

namespace UAV
{
    /// <summary>
    /// One survey area: its outline, camera and planning parameters. The parameters travel in the
    /// route file's #AerialSurveyParams row as the 22 SetParms arguments in order, separated by
    /// spaces (enums by name, numbers in the current culture).
    /// </summary>
    public class AerialSurveyAreaInfo
    {
        public enum SurveyAreaType
        {
            BLOCK,
            STRIP
        }

        public enum SurveyImageType
        {
            ORTHO,
            OBLIQUE
        }

        public readonly AerialSurveyPointUpdater updater = new AerialSurveyPointUpdater();

        public AerialSurveyAreaInfo(string name)
        {
            Name = name;
            // Passes the live Points list itself, so every edit to the outline is compared with
            // the updater's copy.
            Points.ItemChanged += () => UpdatePoints(Points);
        }

        public string Name { get; set; }
        public camerainfo Camera { get; set; }
        public AerialSurveyPolygonList<PointLatLng> Points { get; } = new AerialSurveyPolygonList<PointLatLng>();
        public AreaType AreaType { get; set; }

        public int Altitude { get; set; }
        public int Angle { get; set; }
        public int LineSpacing { get; set; }
        public int Overshoot { get; set; }
        public float PhotoDist { get; set; }
        /// <summary>
        /// These defaults (TurnRadius 50, overlaps 80, ObliqueAngle 65, circle waypoints,
        /// WaypointSpacing 10) hold only until SetParms overwrites them.
        /// </summary>
        public int TurnRadius { get; set; } = 50;
        public int ExtendStripNum { get; set; }
        public int ExtendedStripWidth { get; set; }
        public SurveyAreaType SurveyType { get; set; }
        public int ForwardOverlap { get; set; } = 80;
        public int SideOverlap { get; set; } = 80;
        public bool Reverse { get; set; }
        public int StartCorner { get; set; }
        public bool OptimizeStripAngle { get; set; }
        public bool OptimizeStripDistance { get; set; }
        public bool FollowTerrain { get; set; }
        public int LeadIn { get; set; }
        public int LeadOut { get; set; }
        public int ObliqueAngle { get; set; } = 65;
        public SurveyImageType ImageType { get; set; }
        public WpfMap.WayPoint.WAYPOINTTYPE WaypointType { get; set; } = WpfMap.WayPoint.WAYPOINTTYPE.CIRCLE;
        public int WaypointSpacing { get; set; } = 10;

        public void UpdatePoints(List<PointLatLng> points)
        {
            updater.Update(points);
        }

        /// <summary>
        /// Empties the outline; the parameters stay until the next SetParms.
        /// </summary>
        public void Reset()
        {
            Points.Clear();
            AreaType = AreaType.normal;
            // Calls UpdatePoints directly, so the updater's copy is emptied together with the
            // outline.
            UpdatePoints(Points);
        }

        /// <summary>
        /// The argument order must match the order GetParamsAsString writes, because the route file
        /// row is read back through this method. A new setting has to go in the same position in
        /// both.
        /// </summary>
        public void SetParms(int altitude, int angle, int lineSpacing, int overshoot, float photoDist,
            int turnRadius, int extendStripNum, int extendedStripWidth, SurveyAreaType surveyType,
            int forwardOverlap, int sideOverlap, bool reverse, int startCorner, bool optimizeStripAngle,
            bool optimizeStripDistance, bool followTerrain, int leadIn, int leadOut, int obliqueAngle,
            SurveyImageType imageType, WpfMap.WayPoint.WAYPOINTTYPE waypointType, int waypointSpacing)
        {
            Altitude = altitude;
            Angle = angle;
            LineSpacing = lineSpacing;
            Overshoot = overshoot;
            PhotoDist = photoDist;
            TurnRadius = turnRadius;
            ExtendStripNum = extendStripNum;
            ExtendedStripWidth = extendedStripWidth;
            SurveyType = surveyType;
            ForwardOverlap = forwardOverlap;
            SideOverlap = sideOverlap;
            Reverse = reverse;
            StartCorner = startCorner;
            OptimizeStripAngle = optimizeStripAngle;
            OptimizeStripDistance = optimizeStripDistance;
            FollowTerrain = followTerrain;
            LeadIn = leadIn;
            LeadOut = leadOut;
            ObliqueAngle = obliqueAngle;
            ImageType = imageType;
            WaypointType = waypointType;
            WaypointSpacing = waypointSpacing;
        }

        public string GetParamsAsString()
        {
            // Join calls ToString on each boxed value: numbers in the current culture, enums by
            // name, bools as True or False. With the defaults the result is "0 0 0 0 0 50 0 0
            // BLOCK 80 80 False 0 False False False 0 0 65 ORTHO CIRCLE 10". A PhotoDist of 12.5
            // becomes "12,5" under a comma-decimal culture.
            return string.Join(" ", new object[] { Altitude, Angle, LineSpacing, Overshoot, PhotoDist,
                TurnRadius, ExtendStripNum, ExtendedStripWidth, SurveyType, ForwardOverlap, SideOverlap,
                Reverse, StartCorner, OptimizeStripAngle, OptimizeStripDistance, FollowTerrain, LeadIn,
                LeadOut, ObliqueAngle, ImageType, WaypointType, WaypointSpacing });
        }
    }
}
