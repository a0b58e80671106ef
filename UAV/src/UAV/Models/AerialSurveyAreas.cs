using System.Collections.Generic;

namespace UAV
{
    /// <summary>
    /// All survey areas of the current plan and the one map marker that outlines them.
    /// </summary>
    public static class AerialSurveyAreas
    {
        public static List<AerialSurveyAreaInfo> Areas = new List<AerialSurveyAreaInfo>();

        // Held as object so this class loads where the map types cannot.
        static object areasMarker;

        /// <summary>
        /// Created on first use, so the first use must be on the UI thread; the map adds it to its
        /// markers.
        /// </summary>
        public static AerialSurveyAreasMarker AreasMarker
        {
            get
            {
                if (areasMarker == null)
                    areasMarker = new AerialSurveyAreasMarker();
                return (AerialSurveyAreasMarker)areasMarker;
            }
        }

        /// <summary>
        /// The first area, created with the default name when there is none.
        /// </summary>
        public static AerialSurveyAreaInfo DefaultArea()
        {
            if (Areas.Count == 0)
                Areas.Add(new AerialSurveyAreaInfo(Properties.Resources.TextDefaultSurveyAreaName));
            return Areas[0];
        }

        /// <summary>
        /// Null when no area has this name.
        /// </summary>
        public static AerialSurveyAreaInfo Find(string name)
        {
            return Areas.Find(a => a.Name == name);
        }

        public static void Add(AerialSurveyAreaInfo area)
        {
            if (!Areas.Contains(area))
                Areas.Add(area);
        }
    }
}
