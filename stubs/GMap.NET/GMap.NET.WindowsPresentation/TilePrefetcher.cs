// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): fetches every tile of an area at one zoom
// level into the manager's cache on a background thread.
using System;
using System.Threading;
using System.Windows;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public class TilePrefetcher
    {
        public bool ShowCompleteMessage { get; set; }

        /// <summary>
        /// Starts fetching the tiles that cover area at zoom, pausing sleep ms after each tile.
        /// </summary>
        public void Start(RectLatLng area, int zoom, GMapProvider provider, int sleep)
        {
            PureProjection proj = provider.Projection;
            GPoint tl = proj.FromLatLngToPixel(new PointLatLng(area.Top, area.Left), zoom);
            GPoint br = proj.FromLatLngToPixel(new PointLatLng(area.Bottom, area.Right), zoom);
            long w = proj.TileSize.Width;
            long h = proj.TileSize.Height;

            Thread th = new Thread(() =>
            {
                int count = 0;
                for (long x = tl.X / w; x <= br.X / w; x++)
                {
                    for (long y = tl.Y / h; y <= br.Y / h; y++)
                    {
                        Exception ex;
                        if (GMaps.Instance.GetImageFrom(provider, new GPoint(x, y), zoom, out ex) != null)
                        {
                            count++;
                        }
                        Thread.Sleep(sleep);
                    }
                }
                if (ShowCompleteMessage)
                {
                    MessageBox.Show("Prefetch complete: " + count + " tiles at zoom " + zoom, "GMap.NET");
                }
            });
            th.IsBackground = true;
            th.Start();
        }
    }
}
