using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET.WindowsPresentation;
using UAV;

namespace WpfMap.Marker
{
    /// <summary>
    /// Dot drawn at a mission waypoint. Dragging it is done by MapControl (it sees the captured
    /// mouse events bubble up); the menu deletes, inserts before, reverses or flies to it.
    /// </summary>
    public partial class WayPointMarker : UserControl
    {
        private WayPoint parent;

        public GMapMarker GMarker { get; set; }

        public WayPoint Parent { get { return parent; } set { parent = value; } }

        public MapControl Map { get { return parent.Map; } }

        /// <summary>
        /// ZIndex 3 keeps the dot above the route canvases and segments.
        /// </summary>
        public WayPointMarker(WayPoint wp)
        {
            InitializeComponent();
            parent = wp;
            GMarker = new GMapMarker(wp.WayPointPosition);
            GMarker.Shape = this;
            GMarker.ZIndex = 3;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
            GMarker.Tag = wp;
            mi_goto.Header = UAV.Properties.Resources.TextGoToThisWaypoint;
            mi_insert.Header = UAV.Properties.Resources.TextInsertWayPointBeforeThis;
            mi_delete.Header = UAV.Properties.Resources.TextDeleteWaypoint;
            wp.PropertyChanged += parent_PropertyChanged;
            SetSelected(wp.IsSelected);
        }

        private void parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                SetSelected(parent.IsSelected);
            }
        }

        /// <summary>
        /// A selected waypoint is drawn with a white ring.
        /// </summary>
        public void SetSelected(bool selected)
        {
            fill.Stroke = selected ? Brushes.White : Brushes.Black;
            fill.StrokeThickness = selected ? 3 : 2;
        }

        private void wayPointMarker_MouseEnter(object sender, MouseEventArgs e)
        {
            Map.mapControlBase.CanDragMap = false;
        }

        private void wayPointMarker_MouseLeave(object sender, MouseEventArgs e)
        {
            Map.mapControlBase.CanDragMap = true;
        }

        private void wayPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
            CStaticApp.cdapp.setActiveLineGroup(parent.Id);
        }

        private void wayPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }

        private void wayPointMarker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                Map.Zoom++;
            }
            else if (e.Delta < 0)
            {
                Map.Zoom--;
            }
        }

        private void goToWayPoint(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.goToWayPoint(parent.Id);
        }

        private void insertWayPoint(object sender, RoutedEventArgs e)
        {
            Map.locate_point(-parent.Id);
        }

        /// <summary>
        /// Flips the loiter direction of this waypoint, records the change and uploads it; a
        /// refused upload is undone locally.
        /// </summary>
        private void reverseDirection(object sender, RoutedEventArgs e)
        {
            ModelsM.Line line = CStaticApp.cdapp.getLineById(parent.Id);
            if (line == null)
            {
                return;
            }
            ModelsM.Line oldLine = new ModelsM.Line(line);
            parent.Direction = -parent.Direction;
            line.direction = parent.Direction == 1 ? 1 : 0;
            CStaticApp.cdapp.reverseWayPoint(parent.Id, line.direction);
            Map.Mission.changeWayPoint(parent.Id);
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.CHANGE, oldLine, new ModelsM.Line(line));
            if (!CStaticApp.cdapp.updateWP(parent.Id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }

        /// <summary>
        /// Same order as the list's delete: map and list first, then history, then the upload.
        /// </summary>
        private void deleteWayPoint(object sender, RoutedEventArgs e)
        {
            int id = parent.Id;
            ModelsM.Line line = CStaticApp.cdapp.getLineById(id);
            if (line == null)
            {
                return;
            }
            ModelsM.Line oldLine = new ModelsM.Line(line);
            Map.Mission.removeWayPoint(id);
            CStaticApp.cdapp.DelPoint(id);
            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint, OperationHistory.OperationType.DELETE, oldLine, null);
            if (!CStaticApp.cdapp.send_del_waypoint(id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }
    }
}
