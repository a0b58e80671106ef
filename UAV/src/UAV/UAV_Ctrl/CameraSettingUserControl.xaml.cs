/*
 * Modal dialog that edits one camera's name, focal length, pixel size and sensor size. Callers
 * preset the public fields before ShowDialog; Window_Loaded copies them into the text boxes, and
 * the OK handler parses the boxes back into the same fields and sets DialogResult to true, so
 * callers read the fields only after ShowDialog returns true.
 */
using System;
using System.Windows;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CameraSettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraSettingUserControl : Window
    {
        public string CameraName;
        public float FocusLen;
        public float PixelWidth;
        public float PixelHeight;
        public float SensorWidth;
        public float SensorHeight;

        /// <summary>
        /// Backed by the enabled state of the name box; the edit handler turns it off so the name
        /// stays fixed.
        /// </summary>
        public bool IsNameChangable
        {
            get
            {
                return tb_name.IsEnabled;
            }
            set
            {
                tb_name.IsEnabled = value;
            }
        }

        public CameraSettingUserControl()
        {
            InitializeComponent();
            // Owner is set only when a main window exists, keeping the dialog in front of it.
            if (Application.Current.MainWindow != null)
                Owner = Application.Current.MainWindow;
        }

        private void btn_ok_ClickEvent(object sender, RoutedEventArgs e)
        {
            CameraName = tb_name.Text;
            if (string.IsNullOrWhiteSpace(CameraName))
            {
                CustomMessageBox.Show(Properties.Resources.TextNameEmptyErr);
                return;
            }

            // TryParse uses the current culture here, unlike the en-US parsing of cameras.xml. The
            // checks short-circuit: fields before the first bad box keep their new values and the
            // failing one is set to 0.
            if (false == float.TryParse(tb_focus_len.Text, out FocusLen)
                || false == float.TryParse(tb_pixel_width.Text, out PixelWidth)
                || false == float.TryParse(tb_pixel_height.Text, out PixelHeight)
                || false == float.TryParse(tb_sensor_width.Text, out SensorWidth)
                || false == float.TryParse(tb_sensor_height.Text, out SensorHeight)
                )
            {
                CustomMessageBox.Show(Properties.Resources.TextValErrCheck);
                return;
            }
            ToClose(true);
        }

        private void ToClose(bool bDialogResult)
        {
            // Setting DialogResult closes the window and makes ShowDialog return this value.
            DialogResult = bDialogResult;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tb_name.Text = CameraName;
            // Numbers become text in the current culture; a fresh dialog shows an empty name and 0
            // in each numeric box.
            tb_focus_len.Text = FocusLen + "";
            tb_pixel_width.Text = PixelWidth + "";
            tb_pixel_height.Text = PixelHeight + "";
            tb_sensor_width.Text = SensorWidth + "";
            tb_sensor_height.Text = SensorHeight + "";
        }
    }
}
