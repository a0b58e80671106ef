/*
 * A modal mission-summary dialog that fills its text blocks when it loads. The minimum altitude
 * line is computed here from SRTM terrain heights at the home point, the start point and every
 * waypoint; the voyage, flight time and photo count are read from the flight-data preview object;
 * battery figures come from the live MAV state. Two rounded shapes act as buttons, recolored on
 * hover and press. They close the dialog through DialogResult, as does the close image. A left
 * press on the window drags it.
 */
using GMap.NET;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using UAV.Mission.Models;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFFlightPriviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFFlightPriviewWindow : Window
    {
        /// <summary>
        /// Fill colors for the rounded button shapes: normal at rest, actived while the left button
        /// is held, hover while the pointer is over it.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(0x17, 0x31, 0x4E);
        private Color colorBottomActived = Color.FromRgb(0x0F, 0x22, 0x37);
        private Color colorBottomHover = Color.FromRgb(0x31, 0x58, 0x84);

        private Color colorFontNormal = Color.FromRgb(0xFF, 0xFF, 0xFF);
        private Color colorFontActived = Color.FromRgb(0xAB, 0xAB, 0xAB);
        public WPFFlightPriviewWindow()
        {
            InitializeComponent();
            // Owning the main window keeps this dialog above it, and with ShowInTaskbar off it
            // gets no taskbar entry of its own.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void HandleButtonEvent(Shape shape)
        {
            // Only the shape named "prrYes" gives true; any other shape routed here closes the
            // dialog with false.
            ToClose(shape.Name == "prrYes");
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Releasing the left button on the close image resets its picture and answers false,
            // like a negative button.
            ToClose(false);
        }

        private void ToClose(bool bDialogResult)
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and returns this
            // value to the caller.
            DialogResult = bDialogResult;
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // Release goes back to the hover color because the pointer is still over the shape,
            // then acts on the click.
            SetBottomColor(shape, this.colorBottomHover);
            HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Set by any failed SRTM lookup; the minimum-altitude box then shows a resource text
            // instead of a number.
            bool srtmUnavailable = false;

            {
                System.Collections.Generic.List<double> alts = new System.Collections.Generic.List<double>();
                double h;
                double gh;
                {
                    // The home ground height h is the reference for relative altitudes below; if
                    // this lookup fails the flag is set but the start point and the loop still
                    // run.
                    var res = srtm.getAltitude(out h, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lat, CStaticApp.cdapp.Map.Mission.homeInfo.Position.Lng, 0);
                    if (res != srtm.tiletype.valid)
                    {
                        srtmUnavailable = true;
                    }
                }

                {
                    var res = srtm.getAltitude(out gh, CStaticApp.cdapp.Map.Mission.startPointInfo.Position.Lat, CStaticApp.cdapp.Map.Mission.startPointInfo.Position.Lng, 0);
                    if (res != srtm.tiletype.valid)
                    {
                        srtmUnavailable = true;
                    }
                    else
                    {
                        // Start-point clearance: the altitude is made absolute with the home
                        // ground height and the terrain under the start point is subtracted, e.g.
                        // h 100, Alt 150, gh 120 gives 130 m. A valid start tile always adds one
                        // value, so alts is never empty when Min runs.
                        alts.Add((h + CStaticApp.cdapp.Map.Mission.startPointInfo.Alt) - gh);
                    }
                }

                for (int i = 0; i < CStaticApp.cdapp.Map.Mission.wayPointList.Count; i++)
                {
                    double a;

                    {
                        var res = srtm.getAltitude(out a, CStaticApp.cdapp.Map.Mission.wayPointList[i].WayPointPosition.Lat, CStaticApp.cdapp.Map.Mission.wayPointList[i].WayPointPosition.Lng, 0);
                        if (res != srtm.tiletype.valid)
                        {
                            srtmUnavailable = true;
                            // The first failed waypoint lookup ends the loop, and the flag makes
                            // the fallback text show.
                            break;
                        }
                    }

                    // LineList is indexed with the waypoint's i, so it must hold at least as many
                    // entries as wayPointList. Type 1 subtracts terrain from the waypoint altitude
                    // directly; other types add the home ground height first, as for the start
                    // point.
                    if (CStaticApp.cdapp.LineList[i].hightType == 1)
                    {
                        alts.Add(CStaticApp.cdapp.Map.Mission.wayPointList[i].Alt - a);
                    }
                    else//1为绝对高度
                    {
                        alts.Add((h + CStaticApp.cdapp.Map.Mission.wayPointList[i].Alt) - a);
                    }
                }
                if (!srtmUnavailable)
                {
                    // Lowest clearance over start point and waypoints, rounded to whole meters,
                    // e.g. 42.6 shows "43 m".
                    tb_minalt.Text = alts.Min().ToString("0 m");
                }
                else
                {
                    tb_minalt.Text = Properties.Resources.TextMissionPreview6;
                }
            }

            {
                // The backslash makes the percent sign literal, so the value is not scaled by 100:
                // 80 and 12.34 show "80%(12.3V)".
                tb_batteryremained.Text = CStaticApp.comPort.MAV.cs.battery_remaining.ToString("0\\%") + CStaticApp.comPort.MAV.cs.battery_voltage.ToString("(0.0V)");
            }

            {
                string.Format("{0:0} {1}", CStaticApp.cdapp.WPF_FlightData.GetWPFMissionPreview.FlightTime, Properties.Resources.TextMinute);
            }

            {
                tb_totalvoyage.Text = CStaticApp.cdapp.WPF_FlightData.GetWPFMissionPreview.Voyage.ToString("0.0 km");
            }

            {
                tb_flightplanetime.Text = string.Format("{0:0} {1}", CStaticApp.cdapp.WPF_FlightData.GetWPFMissionPreview.FlightTime, Properties.Resources.TextMinute);
            }

            {
                this.tb_imagenum.Text = CStaticApp.cdapp.WPF_FlightData.GetWPFMissionPreview.PhotoNum.ToString();
            }


        }
    }
}
