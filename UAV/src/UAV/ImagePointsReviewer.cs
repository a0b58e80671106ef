/*
 * Tracks image-center markers it places on the shared map control: each added list of
 * latitude/longitude points becomes one marker, recorded in the list, and removal takes every
 * recorded marker off the map before emptying the list.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.Collections.Generic;
using System.Windows;

namespace UAV
{
    public class ImagePointsReviewer
    {
        //all points I've take down during review
        public List<ImagePointsMarker> ListImagePointsMarker = new List<ImagePointsMarker>();

        //add points of image center
        public void AddImagePointsMarker(List<PointLatLng> points, System.Drawing.Color? color = null)
        {
            ImagePointsMarker marker = new ImagePointsMarker(points, color);
            CStaticApp.cdapp.Map.mapControlBase.Markers.Add(marker);
            // Recording the marker here is what lets RemoveAllImagePointsMarker find it later;
            // markers added to the map by other code are not touched.
            ListImagePointsMarker.Add(marker);
        }

        //remove all markers
        public void RemoveAllImagePointsMarker()
        {
            foreach(ImagePointsMarker marker in ListImagePointsMarker)
            {
                CStaticApp.cdapp.Map.mapControlBase.Markers.Remove(marker);
            }
            // Clearing happens after the loop, since changing the list while enumerating it would
            // throw.
            ListImagePointsMarker.Clear();
        }
    }
}
