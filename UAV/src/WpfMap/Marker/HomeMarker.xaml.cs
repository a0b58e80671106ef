/*
 * Map shape for the home (return) point. The constructor wraps the control in a GMap.NET marker at
 * the HomeInfo position and takes the map from it. Mouse handlers stop map dragging while the
 * pointer is over the marker, capture the mouse during a left press and turn the wheel into zoom
 * steps. Two commands edit the shared mission state in CStaticApp.cdapp: one reverses the landing
 * direction, the other moves home onto the aircraft's current position, records the change for
 * undo and rolls it back if the update fails.
 */
using System.Windows;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using GMap.NET.WindowsPresentation;
using UAV;
using GMap.NET;

namespace WpfMap.Marker
{
    /// <summary>
    /// HomeMarker.xaml 的交互逻辑
    /// </summary>
    public partial class HomeMarker : UserControl
    {
        private HomeInfo parent;
        public HomeInfo Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private GMapMarker gMarker;
        public GMapMarker GMarker
        {
            get { return gMarker; }
            set { gMarker = value; }
        }

        MapControl map;
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        /// <summary>
        /// The marker's Shape is this control; ZIndex 2 orders it among the other markers, below
        /// the start point marker's 3.
        /// </summary>
        public HomeMarker(HomeInfo hi)
        {
            InitializeComponent();
            Parent = hi;
            GMarker = new GMapMarker(hi.Position);
            GMarker.Shape = this;
            GMarker.ZIndex = 2;
            map = hi.Map;
            this.DataContext = this;
        }

        private void arc_draw_MouseMove(object sender, MouseEventArgs e)
        {
        }
        
        /// <summary>
        /// Turning off map dragging while the pointer is over the marker keeps a press on the
        /// marker from panning the map; leaving restores it.
        /// </summary>
        private void wayPointMarker_MouseEnter_1(object sender, MouseEventArgs e)
        {
            map.mapControlBase.CanDragMap = false;
        }

        private void wayPointMarker_MouseLeave_1(object sender, MouseEventArgs e)
        {
            map.mapControlBase.CanDragMap = true;
        }

        private void reverseDirection(object sender, RoutedEventArgs e)
        {
            // Direction is flipped by negation and then mapped to the land line's 0/1 flag:
            // Direction 1 becomes -1, so direction becomes 0; any result other than 1 yields 0.
            parent.Direction = -(parent.Direction);
            parent.reDrawPath();

            CStaticApp.cdapp.landLine.direction = parent.Direction == 1 ? 1 : 0;
            // Order matters: landLine.direction must be set before the land points are reversed
            // with it and before updateHome runs.
            CStaticApp.cdapp.reverseLandPointDirection(CStaticApp.cdapp.landLine.direction);
            CStaticApp.cdapp.updateHome();
        }

        private void wayPointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
        }

        private void wayPointMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }

        private void wayPointMarker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event changes zoom by exactly one level regardless of the size of Delta;
            // a Delta of 0 leaves zoom unchanged.
            if (e.Delta > 0)
            {
                Map.Zoom++;
            }
            else if (e.Delta < 0)
            {
                Map.Zoom--;
            }
        }
        /// <summary>
        /// 自动设置返回点 to 飞机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetToPlane(object sender, RoutedEventArgs e)
        {
            // Without a connection, or with gpsstatus below 3, the command shows a message and
            // changes nothing.
            if (!CStaticApp.IsConnected)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            if (CStaticApp.comPort.MAV.cs.gpsstatus < 3)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextWaitGPSRetry);
                return;
            }
            // A copy of the land line is taken before any change, so the comparison below and the
            // history entry both have the old coordinates.
            UAV.UAV_Ctrl.HomePointViewModule.oldLine = new UAV.valrelio.LandLine(CStaticApp.cdapp.landLine);//存储撤销前坐标点
            PointLatLng pll = this.map.Mission.planeInfo.Position;
            this.map.Mission.homeInfo.Position = pll;

            //修改返航点
            CStaticApp.cdapp.changeHomePoint(pll.Lat, pll.Lng, (int)this.map.Mission.homeInfo.HomeRadius);
            map.Mission.homeInfo.reDrawPath();

            UAV.valrelio.LandLine ll = CStaticApp.cdapp.landLine;
            // Only a real change of latitude or longitude creates a history entry; setting home to
            // where it already is records nothing and does not call updateHome.
            if (ll.lat != UAV.UAV_Ctrl.HomePointViewModule.oldLine.lat || ll.lng != UAV.UAV_Ctrl.HomePointViewModule.oldLine.lng)
            {
                CStaticApp.cdapp.History.addHistoryItem(UAV.OperationHistory.OperationObject.HomePoint, UAV.OperationHistory.OperationType.CHANGE, new UAV.valrelio.LandLine(UAV.UAV_Ctrl.HomePointViewModule.oldLine), new UAV.valrelio.LandLine(ll));
                // The history item is added first so that, when updateHome returns false,
                // Undo(false) can revert this change.
                if (!CStaticApp.cdapp.updateHome())
                {
                    CStaticApp.cdapp.Undo(false);
                }
            }
        }

    }
}
