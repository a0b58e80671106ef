/*
 * Modal dialog for entering a Tianditu map key and storing it in CStaticApp.config under
 * "TiandituMapKey". The key text box takes focus when the window loads. Clicking the shape named
 * prrYes checks the text's length; a wrong length shows the error text and keeps the dialog open,
 * while a valid key is stored and the dialog closes with true. The prrCancel shape and the close
 * image close it with false and leave the config untouched. Mouse handlers give the close image
 * and the rounded-rectangle buttons hover and pressed feedback.
 */
using System;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    public partial class WPFSetTiandituKeyWindow : Window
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


        public WPFSetTiandituKeyWindow(string fmuid = "")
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
        /// if the window was not opened with ShowDialog.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }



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

        /// <summary>
        /// Goes back to the hover colour because the pointer is still over the shape, then acts on
        /// the click.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape rectangle = (Shape)sender;

            SetBottomColor(rectangle, colorBottomHover);

            HandleButtonEvent(rectangle);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        /// <summary>
        /// Focusing the key box lets the user type or paste the key straight away.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tb_key.Focus();
        }

        /// <summary>
        /// Buttons are told apart by their XAML Name; any other name does nothing here.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {

            if (shape.Name == "prrYes") {

                try {

                    // Only the length is checked, so any 32 characters pass; a 31-character entry,
                    // for example, shows tb_error and returns with the dialog still open.
                    if (tb_key.Text.Length != 32) {
                        tb_error.Visibility = Visibility.Visible;
                        return;
                    }

                    // The config is written only after the length check passes, so a rejected
                    // entry leaves any stored key as it was.
                    CStaticApp.config["TiandituMapKey"] = tb_key.Text;
                    // Hides an error left over from an earlier failed attempt before the dialog
                    // closes.
                    tb_error.Visibility = Visibility.Hidden;
                    ToClose(true);
                } catch (Exception ex) { }

               

            } 
            else if (shape.Name == "prrCancel") {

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
    }
}
