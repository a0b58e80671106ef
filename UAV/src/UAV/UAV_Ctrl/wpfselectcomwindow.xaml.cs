/*
 * A modal dialog for choosing a serial port and baud rate. The port list is rebuilt from
 * UAV.Comms.SerialPort.GetPortNames each time the dropdown opens. Confirming through the rounded
 * button writes the choices into static fields on CommsSerialScan. The close image clears
 * SearchPortName instead. Both paths set DialogResult to false, so the caller tells them apart
 * only by whether SearchPortName is empty. Mouse handlers swap fills and images for hover and
 * press states, let the window be dragged, and clip it to rounded corners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.IO.Ports;
using UAV.Comms;
using Application = System.Windows.Application;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for WPFSelectComWindow.xaml
    /// </summary>
    public partial class WPFSelectComWindow : Window
    {

        /// <summary>
        /// These are the button shape's fill colors for the normal, pressed and hover states,
        /// applied through SetBottomColor.
        /// </summary>
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);

        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFSelectComWindow()
        {
            InitializeComponent();
            // Owning the main window keeps the dialog above it, and with ShowInTaskbar false it
            // gets no taskbar entry of its own.
            Owner = Application.Current.MainWindow;
            ShowInTaskbar = false;

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
        }
        private void HandleButtonEvent(Shape shape)
        {
            // With empty port text, an error box is shown and the dialog stays open with nothing
            // stored.
            if (String.IsNullOrEmpty(cb_coms.Text))
            {
                CustomMessageBox.Show(Properties.Resources.TextPlsSelPort, Properties.Resources.TextError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The caller reads the selection from these static fields, and the baud rate is passed
            // on as raw combo text without parsing.
            CommsSerialScan.SearchPortName = cb_coms.Text;
            CommsSerialScan.PortRate = cmb_Baud.Text;
            // False is passed here just as on cancel, so a confirmed choice is visible only
            // through the non-empty SearchPortName.
            ToClose(false);
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");

            // An empty SearchPortName is what marks the dialog as cancelled for the caller.
            CommsSerialScan.SearchPortName = "";

            ToClose(false);
        }

        private void ToClose(bool bDialogResult)
        {
            // Setting DialogResult closes a window opened with ShowDialog, but throws
            // InvalidOperationException if the window was shown modelessly.
            DialogResult = bDialogResult;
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

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // The fill goes back to the hover color because the pointer is still over the shape
            // when the button is released.
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void ComboBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Port names are added as plain strings on each drop, on top of whatever items the box
            // already holds.
            string[] portNames = UAV.Comms.SerialPort.GetPortNames();
            foreach (string portName in portNames)
            {
                cb_coms.Items.Add(portName);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, since WPF throws
            // InvalidOperationException otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void cb_coms_DropDownOpened(object sender, EventArgs e)
        {
            // Clearing first rebuilds the list from the ports present now, so removed ports drop
            // out and none repeat.
            cb_coms.Items.Clear();
            string[] portNames = UAV.Comms.SerialPort.GetPortNames();
            foreach (string portName in portNames)
            {
                cb_coms.Items.Add(new ComboBoxItem { Content = portName });
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is rebuilt on every resize with 8-pixel corner radii, so a 300×200 window
            // is clipped to a 300×200 rounded rectangle.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rectangleGeometry = new RectangleGeometry(rect, 8, 8);
            ((Window)sender).Clip = rectangleGeometry;
        }
    }
}
