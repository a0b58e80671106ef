/*
 * Modal dialog that asks the user to pick a takeoff mode and reports the choice through the public
 * TakeoffMode field and the dialog result. The two mode buttons set TakeoffMode to 1 or 2 and
 * close the dialog with true. The close image and the shape named prrCancel close it with false
 * and leave TakeoffMode at 0. Mouse handlers swap the close image and recolour the
 * rounded-rectangle shapes to show normal, hover and pressed states. The caller should read
 * TakeoffMode once ShowDialog returns true.
 */
using System;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    public partial class WPFSelectTakeoffModeWindow : Window
    {

        /// <summary>
        /// Fill colours for the rounded-rectangle buttons in their normal, pressed and hover
        /// states.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);


        /// <summary>
        /// Stays 0 unless a mode button is clicked, so a cancelled dialog leaves it at 0.
        /// </summary>
        public int TakeoffMode = 0;

        public WPFSelectTakeoffModeWindow(string fmuid = "")
        {


            InitializeComponent();

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // Making the main window the owner keeps this dialog above it, and with ShowInTaskbar
            // off the dialog gets no taskbar entry of its own.
            this.Owner = App.Current.MainWindow;
            this.ShowInTaskbar = false;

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
        /// Cancelling happens on release over the close image; the press on its own only shows the
        /// pressed image.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        /// <summary>
        /// Setting DialogResult closes the window and becomes ShowDialog's return value; WPF throws
        /// if the window was opened with Show rather than ShowDialog.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }



        /// <summary>
        /// All rounded-rectangle buttons share these handlers; sender must be a Shape, or the cast
        /// throws.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape rectangle = (Shape)sender;

            SetBottomColor(rectangle, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape rectangle = (Shape)sender;

            SetBottomColor(rectangle, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape rectangle = (Shape)sender;

            SetBottomColor(rectangle, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape rectangle = (Shape)sender;

            // Goes back to the hover colour rather than normal, because the pointer is still over
            // the shape.
            SetBottomColor(rectangle, colorBottomHover);

            HandleButtonEvent(rectangle);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        /// <summary>
        /// Buttons are told apart by their XAML Name; any other name does nothing here.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {

            if (shape.Name == "prrCancel") {

                ToClose(false);

            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the call is guarded.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }


        private void MyButton_ClickEvent(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sets the mode value before closing, so the caller sees 1 or 2 in TakeoffMode as soon as
        /// ShowDialog returns true.
        /// </summary>
        private void btn_mode1_ClickEvent(object sender, RoutedEventArgs e)
        {
            TakeoffMode = 1;
            ToClose(true);
        }

        private void btn_mode2_ClickEvent(object sender, RoutedEventArgs e)
        {
            TakeoffMode = 2;
            ToClose(true);
        }

    }
}
