using System.Collections.Generic;
using GMap.NET;

namespace UAV
{
    /// <summary>
    /// Keeps the pixel-ready copy of a survey outline; the list is rebuilt only when the outline
    /// changed.
    /// </summary>
    public class AerialSurveyPointUpdater
    {
        public List<AerialSurveyPoint> ListPoints { get; private set; } = new List<AerialSurveyPoint>();

        public void Update(List<PointLatLng> points)
        {
            if (points.Count == ListPoints.Count)
            {
                bool same = true;
                for (int i = 0; i < points.Count && same; i++)
                    same = points[i] == ListPoints[i].PointLatLng;
                if (same)
                    return;
            }
            ListPoints = points.ConvertAll(p => new AerialSurveyPoint(p));
        }
    }
}
