/*
 * Code-behind for one waypoint row that passes every control event to the row's
 * LineGroupViewModule. If the row has no module, the event does nothing. Drop-down handlers first
 * give the ComboBox the focus, then forward, so the module's focus check sees a real pick.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// LineGroupView.xaml 的交互逻辑: one row of the waypoint list, the ItemTemplate of
    /// LineGroupListControl. The DataContext is the row's LineGroupViewModule; the controls'
    /// events are forwarded to its handlers. The value events of MyNumbericTextbox and
    /// MyUpDownButton carry the inner TextBox's routed TextChanged arguments, whose Source is the
    /// focused box the handlers check.
    /// </summary>
    public partial class LineGroupView : UserControl
    {
        public LineGroupView()
        {
            // Builds the control tree from LineGroupView.xaml and hooks up the handlers named
            // there. Their names must match the methods below.
            InitializeComponent();
        }

        /// <summary>
        /// Null while the row is detached from its item (DataContext is then a placeholder).
        /// </summary>
        LineGroupViewModule Module { get { return DataContext as LineGroupViewModule; } }

        /// <summary>
        /// A pick from the open drop-down happens while the item has the focus; the handlers act
        /// only on a focused ComboBox, so it takes the focus back first.
        /// </summary>
        internal static void TakePickFocus(object sender)
        {
            // Anything that is not a ComboBox is ignored.
            ComboBox cb = sender as ComboBox;
            // A selection set by binding or code while the list is closed does not take the focus.
            // So the module's focus check skips that change, and only user picks are acted on.
            if (cb != null && cb.IsDropDownOpen)
            {
                cb.Focus();
            }
        }

        private void header_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The header control and mouse arguments are passed unchanged, so the module can tell
            // which element was clicked.
            Module?.OnHeaderClick(sender, e);
        }

        private void btn_insert_Click(object sender, RoutedEventArgs e)
        {
            // Insert and delete carry no arguments. The module works out the target row on its
            // own.
            Module?.OnInsertItemClick();
        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            Module?.OnDeleteItemClick();
        }

        private void Lat_ValueChanged(object sender, EventArgs e)
        {
            // The cast needs the control to raise this event with the inner TextBox's routed
            // TextChanged arguments. Any other EventArgs type would throw InvalidCastException
            // here, not in the module.
            Module?.OnLatValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Lat_ValueLostFocus(object sender, EventArgs e)
        {
            // Lost-focus events are passed as plain EventArgs with no cast, so any argument type
            // is accepted.
            Module?.OnLatLostFocus(sender, e);
        }

        private void Lng_ValueChanged(object sender, EventArgs e)
        {
            Module?.OnLngValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Lng_ValueLostFocus(object sender, EventArgs e)
        {
            Module?.OnLngLostFocus(sender, e);
        }

        private void Height_ValueChanged(object sender, EventArgs e)
        {
            Module?.OnHeightValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Height_ValueLostFocus(object sender, EventArgs e)
        {
            Module?.OnHeightValueLostFocus(sender, e);
        }

        private void Radius_ValueChanged(object sender, EventArgs e)
        {
            Module?.OnRadiusValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Radius_ValueGotFocus(object sender, EventArgs e)
        {
            // Only Radius, PhotoDist and MinAngular have a got-focus handler. Lat, Lng and Height
            // forward only change and lost-focus.
            Module?.OnRadiusValueGotFocus(sender, e);
        }

        private void Radius_ValueLostFocus(object sender, EventArgs e)
        {
            Module?.OnRadiusValueLostFocus(sender, e);
        }

        private void PhotoDist_ValueChanged(object sender, EventArgs e)
        {
            Module?.OnPhotoDistValueChanged(sender, (RoutedEventArgs)e);
        }

        private void PhotoDist_ValueGotFocus(object sender, EventArgs e)
        {
            Module?.OnPhotoDistValueGotFocus(sender, e);
        }

        private void PhotoDist_ValueLostFocus(object sender, EventArgs e)
        {
            Module?.OnPhotoDistValueLostFocus(sender, e);
        }

        private void MinAngular_ValueChanged(object sender, EventArgs e)
        {
            Module?.OnMinAngularValueChanged(sender, (RoutedEventArgs)e);
        }

        private void MinAngular_ValueGotFocus(object sender, EventArgs e)
        {
            Module?.OnMinAngularValueGotFocus(sender, e);
        }

        private void MinAngular_ValueLostFocus(object sender, EventArgs e)
        {
            Module?.OnMinAngularValueLostFocus(sender, e);
        }

        private void HeightType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The focus must move before the module is called. If the order were reversed, a pick
            // from the open list would reach the module while the ComboBox item still held the
            // focus, and the pick would be ignored.
            TakePickFocus(sender);
            Module?.OnHeightTypeChanged(sender, e);
        }

        private void WaypointType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            // Same order as the height-type handler, focus first and then forward. The six
            // drop-downs below all follow it.
            Module?.OnWaypointTypeChanged(sender, e);
        }

        private void Direction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            Module?.OnDirectionChanged(sender, e);
        }

        private void Altitude_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            Module?.OnAltitudeChanged(sender, e);
        }

        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            Module?.OnActionChanged(sender, e);
        }

        private void AltControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            Module?.OnAltControlChanged(sender, e);
        }

        private void Task_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TakePickFocus(sender);
            Module?.OnWaypointTaskChanged(sender, e);
        }

        private void AutoNext_Click(object sender, RoutedEventArgs e)
        {
            // A click does not pass through TakePickFocus. The button already has the focus when
            // it is clicked, so the module gets the click as it is.
            Module?.OnAutoNextChanged(sender, e);
        }
    }
}
