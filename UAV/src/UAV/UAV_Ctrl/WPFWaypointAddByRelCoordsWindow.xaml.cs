/*
 * A borderless tool window, owned by the main window, that adds a waypoint to the map using a
 * bearing and distance taken from two up/down inputs. It also passes the selected waypoint type, a
 * reference index and the append flag. The same map call runs when the left mouse button is
 * released on a bottom rectangle or when Return is pressed. updateWaypointList fills the index
 * combo box from the line list or the mission waypoints, whichever has more entries. The window is
 * hidden rather than closed, can be dragged by its body, and is clipped to rounded corners.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;

using WpfMap;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFWaypointAddByRelCoordsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFWaypointAddByRelCoordsWindow : Window
    {
        readonly Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        readonly Color colorBottomActived = Color.FromRgb(15, 34, 55);
        readonly Color colorBottomHover = Color.FromRgb(49, 88, 132);
        readonly Color colorFontNormal = Color.FromRgb(255, 255, 255);
        readonly Color colorFontActived = Color.FromRgb(171, 171, 171);



        public WPFWaypointAddByRelCoordsWindow()
        {


            InitializeComponent();
            // Owning the window keeps it above the main window and ties its lifetime to it.
            this.Owner = Application.Current.MainWindow;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ShowInTaskbar = false;//不在任务栏显示
        }

        private void HandleButtonEvent(Shape shape)
        {
            // The window's current inputs go straight to the map: bearing and distance values, the
            // selected type index, the selected index (-1 when nothing is selected), and true only
            // when the append radio button is checked.
            CStaticApp.cdapp.Map.addWaypointByRelCoords(tb_bearing.Value, tb_distance.Value, cbb_waypointType.SelectedIndex, cbb_waypointIndex.SelectedIndex, this.rbn_append.IsChecked == true);
        }

        //关闭按钮
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }
        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }
        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);

        }


        private void ToClose(bool bDialogResult)
        {
            // Hiding instead of closing keeps the window object alive, so the same instance can be
            // shown again.
            this.Hide();
            return;
        }


        //左下按钮
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // The bottom rectangle shows normal colour on leave, hover colour on enter, active
            // colour while pressed, and hover colour again on release.
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = sender as Shape;
            SetBottomColor(shape, colorBottomHover);
            // The waypoint is added on button-up rather than button-down, after the colour has
            // returned to hover.
            this.HandleButtonEvent(shape);
            return;
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove throws unless the left button is down, so it is called only in that state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // As a preview handler this sees Return before the focused child does, so Return adds
            // a waypoint from anywhere in the window.
            switch (e.Key)
            {
                case Key.Return:
                    CStaticApp.cdapp.Map.addWaypointByRelCoords(tb_bearing.Value, tb_distance.Value, cbb_waypointType.SelectedIndex, cbb_waypointIndex.SelectedIndex, this.rbn_append.IsChecked == true);

                    break;
            }
        }

        private void tb_distance_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all of the text on focus lets the next keystrokes replace the old number
            // instead of adding to it.
            this.tb_distance.tb_content.SelectAll();
        }
        private void tb_bearing_GotFocus(object sender, RoutedEventArgs e)
        {
            this.tb_bearing.tb_content.SelectAll();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateWaypointList();
        }


        /// <summary>
        /// Rebuilds the index list while trying to keep the previous selection. For example, if
        /// item 5 was selected and the list now holds 3 items, the selection becomes 2. If nothing
        /// was selected and lines exist, the first item is chosen; if the line list is empty, the
        /// selection is cleared.
        /// </summary>
        public void updateWaypointList()
        {
            int selectIndex = cbb_waypointIndex.SelectedIndex;

            cbb_waypointIndex.Items.Clear();
            List<WayPoint> _wpList = CStaticApp.cdapp.Map.Mission.wayPointList;
            // Lists the line ids when the line list is longer than the mission's waypoint list,
            // and the waypoint ids otherwise.
            if (CStaticApp.cdapp.LineList.Count > CStaticApp.cdapp.Map.Mission.wayPointList.Count)
            {
                foreach (ModelsM.Line _line in CStaticApp.cdapp.LineList)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = _line.id;
                    cbb_waypointIndex.Items.Add(item);
                }
            }
            else
            {
                foreach (WayPoint _wp in CStaticApp.cdapp.Map.Mission.wayPointList)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = _wp.Id;
                    cbb_waypointIndex.Items.Add(item);
                }
            }

            if (selectIndex > cbb_waypointIndex.Items.Count - 1)
            {
                selectIndex = cbb_waypointIndex.Items.Count - 1;
            }
            if (selectIndex == -1 && CStaticApp.cdapp.LineList.Count > 0)
            {
                selectIndex = 0;
            }
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                selectIndex = -1;
            }

            // In append mode the last entry is selected; with no items this is -1, which clears
            // the selection.
            if (rbn_append.IsChecked == true)
            {
                cbb_waypointIndex.SelectedIndex = cbb_waypointIndex.Items.Count - 1;
            }
            else
            {
                cbb_waypointIndex.SelectedIndex = selectIndex;
            }


        }

        private void rbn_Checked_UnChecked(object sender, RoutedEventArgs e)
        {
            if (rbn_append.IsChecked == true)
            {
                // The index row collapses to 0 px while append is checked and returns to 35 px
                // otherwise.
                row_wpindex.Height = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                row_wpindex.Height = new GridLength(35, GridUnitType.Pixel);
            }
        }

        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {

        }


        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is built for one fixed size, so it is rebuilt on every resize to keep the 8
            // px rounded corners matching the new bounds.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rtg = new RectangleGeometry(rect, 8, 8); ;
            this.Clip = rtg;

        }
    }
}
