/*
 * A small draggable tool window that shows live engine readings (rotor rpm, vertical vibration
 * graded into bands, throttle) and sends ignition on and off commands. Mouse handlers swap the
 * close image and recolor the rectangle buttons through normal, hover and pressed states.
 * Releasing either a rectangle or the close image hides the window instead of closing it, so the
 * same instance can be shown again. updateDataView queues its work on the window's Dispatcher,
 * which lets it be called from any thread. The ignition handlers refuse to send without a
 * connection and report failures both in a message box and in the log.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFICEControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFICEControlWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);//log日志
        #region field
        /// <summary>
        /// Fill colors for the rectangle buttons in their normal, pressed and hover states; each
        /// hex comment matches its RGB values.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);     // #FF17314E
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);     // #FF0F2237
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);     // #FF315884
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);     // #FFFFFFFF
        private Color colorFontActived = Color.FromRgb(171, 171, 171);     // #FFABABAB
        #endregion

        #region private function

        public WPFICEControlWindow()
        {
            InitializeComponent();
            // An owned window stays above its owner and minimizes with it, so it needs no taskbar
            // entry of its own.
            this.Owner = Application.Current.MainWindow;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// The shape is not inspected, so releasing the mouse over any of these rectangles hides
        /// the window.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            ToClose(true);
        }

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

        /// <summary>
        /// The normal image is restored before hiding, so the window does not reappear showing the
        /// pressed image.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        /// <summary>
        /// Hide rather than Close, because a closed WPF window cannot be shown again.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.Hide();
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;

            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;

            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;

            SetBottomColor(shape, colorBottomActived);
        }

        /// <summary>
        /// The pointer is still over the shape on release, so the fill goes back to hover, not
        /// normal, before the click is acted on.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;

            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        /// <summary>
        /// DragMove throws unless the left button is down, hence the check.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public void updateDataView()
        {
            // BeginInvoke returns at once, so a caller on a background thread is not blocked
            // waiting for the UI.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Values are shown while connected or while reading a log; otherwise all three
                // fields are blanked.
                if (CStaticApp.IsConnected||CStaticApp.comPort.logreadmode)
                {
                    txtICEMultiRotroRPM.Text = Math.Round((double)(CStaticApp.comPort.MAV.cs.rpm1)) + " (rpm)";
                    // The value is divided by 10 and then graded: below 1 excellent, below 3 good,
                    // below 5 medium, below 10 bad, otherwise serious. For example, vibez 42 gives
                    // 4.2, which is medium and is shown as "4.2(medium text)".
                    string vibrate = (double)(CStaticApp.comPort.MAV.cs.vibez)/10 < 1 ? UAV.Properties.Resources.TextVibezExcellent :
                                                (double)(CStaticApp.comPort.MAV.cs.vibez) / 10 < 3 ? UAV.Properties.Resources.TextVibezGood :
                                                (double)(CStaticApp.comPort.MAV.cs.vibez) / 10 < 5 ? UAV.Properties.Resources.TextVibezMedium :
                                                (double)(CStaticApp.comPort.MAV.cs.vibez) / 10 < 10 ? UAV.Properties.Resources.TextVibezBad :
                                                UAV.Properties.Resources.TextVibezSerious;
                    txtICEVibe.Text = ((double)(CStaticApp.comPort.MAV.cs.vibez)/10).ToString("0.0") + "(" + vibrate + ")";
                    // In the format "0\\%" the percent sign is escaped, so it is printed literally
                    // and the value is not multiplied by 100. A throttle of 55.4 therefore shows
                    // as "55%".
                    txtICEThr.Text = CStaticApp.comPort.MAV.cs.radio3_raw.ToString()+ "(" + CStaticApp.comPort.MAV.cs.throttle.ToString("0\\%") + ")";                  
                    
                }
                else
                {
                    txtICEMultiRotroRPM.Text = "";
                    txtICEVibe.Text = "";
                    txtICEThr.Text = "";
                }
            }));
        }

        private void btn_ign_on_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (!CStaticApp.IsConnected)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            try
            {
                // The on command passes 1 with the engine_start_height_delay value as the last
                // argument, while the off handler passes zeros.
                CStaticApp.cdapp.send_engine_control(1, 0,(float)engine_start_height_delay.Value);
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("操作失败!");
                log.Error("ignition on:" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void btn_ign_off_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (!CStaticApp.IsConnected)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst);
                return;
            }
            try
            {
                CStaticApp.cdapp.send_engine_control(0, 0,0);
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("操作失败!");
                log.Error("ignition off:" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// The window's own bounds are clipped to an 8-pixel rounded rectangle, rebuilt on every
        /// resize so the clip always matches the new size.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry clippingGeometry = new RectangleGeometry(rect, 8, 8);
            ((UIElement)sender).Clip = clippingGeometry;
        }

        #endregion


    }
}
