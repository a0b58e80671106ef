/*
 * Shows a dialog that collects a start and end level and closes with a yes/no result. The
 * StartLevel setter fills both level boxes. Picking an entry in level_end sets the application
 * map's Zoom and redraws SaveMapControl if one has been assigned. Rounded shapes act as buttons
 * and change colour on hover, press and release. On release, the end level is parsed into
 * EndLevel, and DialogResult is true only for the shape named "prrYes". The close image swaps its
 * icons and closes the dialog with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFSaveMapWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFSaveMapWindow : Window
    {
        int startlevel;
        /// <summary>
        /// The setter writes the value into both level_start and level_end, so the end level starts
        /// equal to the start level until the user changes it.
        /// </summary>
        public int StartLevel
        {
            get { return startlevel; }
            set
            {
                startlevel = value;
                level_start.Text = value.ToString();
                level_end.Text = startlevel.ToString();
            }
        }
        /// <summary>
        /// Filled by HandleButtonEvent from level_end's text; int.TryParse sets it to 0 when that
        /// text is not a number.
        /// </summary>
        public int EndLevel;
        public WpfMapControl.SaveMapControl SaveMapControl;

        System.Windows.Media.Color colorBottomNormal = System.Windows.Media.Color.FromRgb(
                   0x17, 0x31, 0x4e);

        System.Windows.Media.Color colorBottomActived = System.Windows.Media.Color.FromRgb(
                   0x0f, 0x22, 0x37);

        System.Windows.Media.Color colorBottomHover = System.Windows.Media.Color.FromRgb(
                   0x31, 0x58, 0x84);

        System.Windows.Media.Color colorFontNormal = System.Windows.Media.Color.FromRgb(
                   0xFF, 0xFF, 0xFF);

        System.Windows.Media.Color colorFontActived = System.Windows.Media.Color.FromRgb(
                   0xAB, 0xAB, 0xAB);

        public WPFSaveMapWindow()
        {
            InitializeComponent();
            Owner = System.Windows.Application.Current.MainWindow;
            ShowInTaskbar = false;
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // Adds levels 0 through 25, 26 items in ascending order, so each item's SelectedIndex
            // equals its level number.
            for (int i = 0; i <= 25; i++)
            {
                level_end.Items.Add(i);
            }
        }

        private void HandleButtonEvent(Shape shape)
        {
            // The parse runs before ToClose because setting DialogResult closes the window; any
            // shape not named "prrYes" gives a false result.
            int.TryParse(level_end.Text, out EndLevel);
            ToClose(shape.Name == "prrYes");
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// Releasing the left button over the close image restores the normal icon and then cancels
        /// the dialog.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        /// <summary>
        /// On a window opened with ShowDialog, setting DialogResult closes it and hands the value
        /// back to the caller.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {

            Shape rect = (Shape)sender;
            SetBottomColor(rect, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape rect = (Shape)sender;
            SetBottomColor(rect, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape rect = (Shape)sender;
            SetBottomColor(rect, colorBottomActived);
        }

        /// <summary>
        /// The pointer is still over the shape on release, so the colour goes back to hover rather
        /// than normal before the release is handled as a click.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape rect = (Shape)sender;
            SetBottomColor(rect, colorBottomHover);
            HandleButtonEvent(rect);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held, so the check guards the call
            // that lets a left press anywhere drag the window.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void level_end_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = 0;
            // The text is only checked to be numeric; the zoom comes from SelectedIndex, which
            // matches the level because the items run 0 to 25.
            if (int.TryParse(level_end.Text, out i))
            {
                CStaticApp.cdapp.Map.Zoom = level_end.SelectedIndex;
                if (SaveMapControl != null)
                {
                    SaveMapControl.Invalidate();
                }
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips the window to a rectangle with 8-pixel corner radii, rebuilt on each resize so
            // the rounded corners follow the new size.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rectangleGeometry = new RectangleGeometry(rect, 8, 8);
            ((Window)sender).Clip = rectangleGeometry;
        }
    }
}
