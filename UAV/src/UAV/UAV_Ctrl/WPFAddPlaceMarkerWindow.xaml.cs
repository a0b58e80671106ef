/*
 * Asks the user for a place marker name in an owned, borderless dialog and returns it through
 * PlaceMarkerName. The confirm and cancel buttons are shapes whose fill changes on hover, press
 * and release, and releasing one passes it to HandleButtonEvent. That method closes the dialog
 * with true only for the confirm shape and a non-blank name, and with false for any other shape or
 * the close image.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{

    public partial class WPFAddPlaceMarkerWindow : Window
    {
        /// <summary>
        /// Reads and writes the name text box directly, so a caller can preset the name before
        /// showing the dialog and read it back after it closes.
        /// </summary>
        public string PlaceMarkerName
        {
            get { return this.planemarkname.Text; }
            set { this.planemarkname.Text = value; }
        }

        /// <summary>
        /// Fill colours for the button shapes in their normal, pressed and hover states; the font
        /// colours are not used by the code here.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFAddPlaceMarkerWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void HandleButtonEvent(System.Windows.Shapes.Shape shape)
        {
            // A blank or whitespace-only name on confirm shows the error text and keeps the window
            // open; any other shape name closes with false.
            if (shape.Name == "prrYes")
            {
                if (String.IsNullOrWhiteSpace(this.planemarkname.Text))
                {
                    error.Visibility = Visibility.Visible;
                    return;
                }
            }
            ToClose(shape.Name == "prrYes" ? true : false);
        }


        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and gives its caller the
        /// result.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            DialogResult = bDialogResult;
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        /// <summary>
        /// Restores the hover colour on release, since the pointer is still over the shape, then
        /// acts on the button.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Shape shape = (System.Windows.Shapes.Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }
        private void SetBottomColor(System.Windows.Shapes.Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses the name box on load so the user can type without clicking it first.
            this.planemarkname.Focus();
        }
        /// <summary>
        /// Clips the window to its new size with 8-pixel rounded corners each time it is resized.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            System.Windows.Rect rect = new System.Windows.Rect(e.NewSize);
            System.Windows.Media.RectangleGeometry geometry = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            (sender as System.Windows.UIElement).Clip = geometry;
        }

    }
}
