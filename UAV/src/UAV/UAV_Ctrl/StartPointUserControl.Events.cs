/*
 * Every handler passes its event to a matching method on sourceData and keeps no state of its own.
 * Value-change handlers narrow their EventArgs to RoutedEventArgs. Focus handlers pass the
 * EventArgs as raised. The five selection handlers first hand the pick focus to the sending
 * control through LineGroupView.TakePickFocus and then forward the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// StartPointUserControl.xaml 的事件转发: the view model's handlers take RoutedEventArgs while
    /// the input controls raise EventHandler events (carrying the inner TextBox's routed
    /// arguments), so they are forwarded here.
    /// </summary>
    public partial class StartPointUserControl
    {
        private void header_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The mouse arguments go through unchanged.
            sourceData.OnHeaderClick(sender, e);
        }

        private void btn_locate_Click(object sender, RoutedEventArgs e)
        {
            sourceData.OnIconLocateClick(sender, e);
        }

        private void Lat_ValueChanged(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if a control raises ValueChanged with arguments
            // that are not RoutedEventArgs. A null e passes through as null.
            sourceData.OnLatValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Lat_ValueLostFocus(object sender, EventArgs e)
        {
            // Lost-focus handlers do not cast, so the view model gets the EventArgs exactly as
            // raised.
            sourceData.OnLatLostFocus(sender, e);
        }

        private void Lng_ValueChanged(object sender, EventArgs e)
        {
            sourceData.OnLngValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Lng_ValueLostFocus(object sender, EventArgs e)
        {
            sourceData.OnLngLostFocus(sender, e);
        }

        private void Height_ValueChanged(object sender, EventArgs e)
        {
            sourceData.OnHeightValueChanged(sender, (RoutedEventArgs)e);
        }

        private void Height_ValueLostFocus(object sender, EventArgs e)
        {
            sourceData.OnHeightValueLostFocus(sender, e);
        }

        private void Radius_ValueChanged(object sender, EventArgs e)
        {
            sourceData.OnRadiusValueChanged(sender, (RoutedEventArgs)e);
        }

        /// <summary>
        /// Radius is the only value here that also forwards a got-focus event.
        /// </summary>
        private void Radius_ValueGotFocus(object sender, EventArgs e)
        {
            sourceData.OnRadiusValueGotFocus(sender, e);
        }

        private void Radius_ValueLostFocus(object sender, EventArgs e)
        {
            sourceData.OnRadiusValueLostFocus(sender, e);
        }

        private void TakeoffHeight_ValueChanged(object sender, EventArgs e)
        {
            sourceData.OnTakeoffHeightValueChanged(sender, (RoutedEventArgs)e);
        }

        private void TakeoffHeight_ValueLostFocus(object sender, EventArgs e)
        {
            sourceData.OnTakeoffHeightLostFocus(sender, e);
        }

        private void TakeoffAngle_ValueChanged(object sender, EventArgs e)
        {
            sourceData.OnTakeoffAngleValueChanged(sender, (RoutedEventArgs)e);
        }

        private void TakeoffAngle_ValueLostFocus(object sender, EventArgs e)
        {
            sourceData.OnTakeoffAngleLostFocus(sender, e);
        }

        private void HeightType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Focus moves to the sending picker before the view model reacts. The other four
            // selection handlers keep the same order.
            LineGroupView.TakePickFocus(sender);
            sourceData.OnHeightTypeChanged(sender, e);
        }

        private void Direction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LineGroupView.TakePickFocus(sender);
            sourceData.OnDirectionChanged(sender, e);
        }

        private void Altitude_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LineGroupView.TakePickFocus(sender);
            sourceData.OnAltitudeChanged(sender, e);
        }

        private void AltControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LineGroupView.TakePickFocus(sender);
            sourceData.OnAltControlChanged(sender, e);
        }

        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LineGroupView.TakePickFocus(sender);
            sourceData.OnActionChanged(sender, e);
        }

        private void AutoNext_Click(object sender, RoutedEventArgs e)
        {
            // This is a click rather than a selection change, so no pick focus is taken.
            sourceData.OnAutoNextChanged(sender, e);
        }
    }
}
