/*
 * Holds one survey line as start and end points plus an altitude.
 */
using GMap.NET;
using UAV.Utilities;

namespace UAV
{
    public class SurveyLine
    {
        public PointLatLngAlt Start { get; set; }
        public PointLatLngAlt End { get; set; }
        public double Alt { get; set; }

    }
}
