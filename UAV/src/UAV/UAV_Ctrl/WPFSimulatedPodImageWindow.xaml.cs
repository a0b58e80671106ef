using GMap.NET;
using GMap.NET.MapProviders;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 目标模拟影像: shows the map provider's tile under the aircraft as a stand-in for the pod
    /// camera picture. The telemetry refresh starts it, sets Position once a second and stops it;
    /// without a tile only the position text is shown.
    /// </summary>
    public partial class WPFSimulatedPodImageWindow : Window
    {
        /// <summary>
        /// Tile zoom level of the simulated picture.
        /// </summary>
        const int Zoom = 17;

        readonly GMaps manager;
        readonly GMapProvider provider;
        GPoint lastTile = new GPoint(-1, -1);

        public WPFSimulatedPodImageWindow(GMaps manager, GMapProvider provider)
        {
            InitializeComponent();
            this.manager = manager;
            this.provider = provider;
        }

        public bool Run { get; private set; }

        public void Start()
        {
            Run = true;
        }

        public void Stop()
        {
            Run = false;
        }

        public PointLatLng Position
        {
            set
            {
                if (!Run)
                    return;
                tb_position.Text = string.Format("{0:0.0000000}, {1:0.0000000}", value.Lat, value.Lng);
                GPoint pixel = provider.Projection.FromLatLngToPixel(value, Zoom);
                GPoint tile = new GPoint(pixel.X / provider.Projection.TileSize.Width, pixel.Y / provider.Projection.TileSize.Height);
                if (tile == lastTile)
                    return;
                lastTile = tile;
                Exception error;
                PureImage image = manager.GetImageFrom(provider, tile, Zoom, out error);
                img_view.Source = image == null ? null : ToBitmap(image);
            }
        }

        static BitmapImage ToBitmap(PureImage image)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new System.IO.MemoryStream(image.Data.ToArray());
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// The window lives as long as the application, so closing only hides it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Stop();
            Hide();
        }
    }
}
