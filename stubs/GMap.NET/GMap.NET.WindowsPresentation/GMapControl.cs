// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): the WPF map control. It draws no tiles; it
// keeps the view (provider, centre, zoom), converts between geographic and control coordinates
// through the provider's projection, and places the markers' shapes on its canvas.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    /// <summary>
    /// Derives from Canvas and puts each marker's shape straight into its Children, whereas the
    /// library's WPF map control is an ItemsControl.
    /// </summary>
    public class GMapControl : Canvas
    {
        readonly HashSet<UIElement> markerShapes = new HashSet<UIElement>();
        GMapProvider mapProvider = GMapProviders.EmptyProvider;
        PointLatLng position;
        double zoom = 12;
        Point? dragStart;
        GPoint dragCenter;

        public GMapControl()
        {
            Markers = new ObservableCollection<GMapMarker>();
            Markers.CollectionChanged += Markers_CollectionChanged;
            Background = Brushes.Transparent;
            ClipToBounds = true;
        }

        public event MapZoomChanged OnMapZoomChanged;

        public ObservableCollection<GMapMarker> Markers { get; private set; }

        public bool CanDragMap { get; set; } = true;

        public int MinZoom { get; set; } = 2;

        public int MaxZoom { get; set; } = 19;

        public GMaps Manager
        {
            get { return GMaps.Instance; }
        }

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set
            {
                mapProvider = value ?? GMapProviders.EmptyProvider;
                ReloadMap();
            }
        }

        /// <summary>
        /// Geographic point at the centre of the control.
        /// </summary>
        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                UpdateMarkers();
            }
        }

        /// <summary>
        /// Zoom level, kept within MinZoom..MaxZoom; a change regenerates the shapes and raises
        /// OnMapZoomChanged.
        /// </summary>
        public double Zoom
        {
            get { return zoom; }
            set
            {
                double z = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (z != zoom)
                {
                    zoom = z;
                    ReloadMap();
                    if (OnMapZoomChanged != null)
                    {
                        OnMapZoomChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Geographic area covered by the control; empty before the control has a size.
        /// </summary>
        public RectLatLng ViewArea
        {
            get
            {
                return RectLatLng.FromCorners(FromLocalToLatLng(0, 0), FromLocalToLatLng((int)ActualWidth, (int)ActualHeight));
            }
        }

        /// <summary>
        /// Rebuilds the polygon shapes for the current view and places all markers again.
        /// </summary>
        public void ReloadMap()
        {
            // Only markers are redone here, since this control draws no tiles; the library's
            // ReloadMap also discards and reloads the visible map tiles.
            foreach (GMapMarker m in new List<GMapMarker>(Markers))
            {
                if (m is GMapPolygon)
                {
                    ((GMapPolygon)m).RegenerateShape(this);
                }
            }
            UpdateMarkers();
            InvalidateVisual();
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            int z = (int)Zoom;
            double scale = Math.Pow(2, Zoom - z);
            GPoint center = MapProvider.Projection.FromLatLngToPixel(Position, z);
            GPoint p = MapProvider.Projection.FromLatLngToPixel(point, z);
            return new GPoint((long)Math.Round((p.X - center.X) * scale + ActualWidth / 2), (long)Math.Round((p.Y - center.Y) * scale + ActualHeight / 2));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            int z = (int)Zoom;
            double scale = Math.Pow(2, Zoom - z);
            GPoint center = MapProvider.Projection.FromLatLngToPixel(Position, z);
            return MapProvider.Projection.FromPixelToLatLng(center.X + (long)Math.Round((x - ActualWidth / 2) / scale), center.Y + (long)Math.Round((y - ActualHeight / 2) / scale), z);
        }

        /// <summary>
        /// Gives a polygon marker a path through its points, relative to the first point.
        /// An existing Path keeps its object (and handlers) and only gets the new geometry.
        /// </summary>
        internal void RegenerateShape(GMapMarker marker, List<PointLatLng> points)
        {
            if (points.Count < 2)
            {
                marker.Shape = null;
                return;
            }
            marker.Position = points[0];
            GPoint origin = FromLatLngToLocal(points[0]);
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(0, 0), true, true);
                for (int i = 1; i < points.Count; i++)
                {
                    GPoint p = FromLatLngToLocal(points[i]);
                    ctx.LineTo(new Point(p.X - origin.X, p.Y - origin.Y), true, true);
                }
            }
            geometry.Freeze();

            Path path = marker.Shape as Path;
            if (path != null)
            {
                path.Data = geometry;
                return;
            }
            path = new Path();
            path.Data = geometry;
            path.Stroke = new SolidColorBrush(Color.FromArgb(200, 25, 25, 112));
            path.StrokeThickness = 3;
            path.StrokeLineJoin = PenLineJoin.Round;
            path.Fill = new SolidColorBrush(Color.FromArgb(60, 25, 25, 112));
            marker.Shape = path;
        }

        internal void ShapeChanged(GMapMarker marker, UIElement old)
        {
            if (old != null && markerShapes.Remove(old))
            {
                Children.Remove(old);
            }
            AddShape(marker);
        }

        /// <summary>
        /// Places the marker's shape at its position plus offset, in its z order.
        /// </summary>
        internal void UpdateMarker(GMapMarker marker)
        {
            if (marker.Shape == null)
            {
                return;
            }
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => UpdateMarker(marker)));
                return;
            }
            GPoint p = FromLatLngToLocal(marker.Position);
            SetLeft(marker.Shape, p.X + marker.Offset.X);
            SetTop(marker.Shape, p.Y + marker.Offset.Y);
            SetZIndex(marker.Shape, marker.ZIndex);
        }

        void AddShape(GMapMarker marker)
        {
            if (marker.Shape != null && markerShapes.Add(marker.Shape))
            {
                Children.Add(marker.Shape);
                UpdateMarker(marker);
            }
        }

        void UpdateMarkers()
        {
            foreach (GMapMarker m in Markers)
            {
                UpdateMarker(m);
            }
        }

        void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (UIElement shape in markerShapes)
                {
                    Children.Remove(shape);
                }
                markerShapes.Clear();
            }
            if (e.OldItems != null)
            {
                foreach (GMapMarker m in e.OldItems)
                {
                    m.Host = null;
                    if (m.Shape != null && markerShapes.Remove(m.Shape))
                    {
                        Children.Remove(m.Shape);
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (GMapMarker m in e.NewItems)
                {
                    m.Host = this;
                    m.Map = this;
                    AddShape(m);
                }
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ReloadMap();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (CanDragMap && !e.Handled)
            {
                dragStart = e.GetPosition(this);
                dragCenter = MapProvider.Projection.FromLatLngToPixel(Position, (int)Zoom);
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart.HasValue && CanDragMap && !e.Handled)
            {
                double scale = Math.Pow(2, Zoom - (int)Zoom);
                Vector d = e.GetPosition(this) - dragStart.Value;
                Position = MapProvider.Projection.FromPixelToLatLng(dragCenter.X - (long)Math.Round(d.X / scale), dragCenter.Y - (long)Math.Round(d.Y / scale), (int)Zoom);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (dragStart.HasValue)
            {
                dragStart = null;
                ReleaseMouseCapture();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!e.Handled)
            {
                Zoom += e.Delta > 0 ? 1 : -1;
            }
        }
    }
}
