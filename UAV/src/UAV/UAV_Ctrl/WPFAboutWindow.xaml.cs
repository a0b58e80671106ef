/*
 * Shows an owned, borderless About dialog that fills version, firmware, flight statistics and
 * board identity labels when it loads, and lets the user submit an authorization code or read the
 * serial number from the connected flight controller. Window_Loaded reads the local release list
 * and the vehicle values through CStaticApp.comPort and CStaticApp.cdapp, each in its own try
 * block so one failed read only changes its own label. At the end of loading it subscribes to
 * HEARTBEAT packets, and ReceviedPacket keeps the authorization label current until ToClose
 * unsubscribes and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using UAV.Properties;
using global::System.Diagnostics;
using global::System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    public partial class WPFAboutWindow : Window
    {

        /// <summary>
        /// Handle returned by SubscribeToPacketType at the end of Window_Loaded; ToClose passes it
        /// back to unsubscribe, so the packet callback stops touching this window once it closes.
        /// </summary>
        private KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;

        public WPFAboutWindow()
        {
            this.InitializeComponent();
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Owning the window to the main window keeps it above that window, and with
            // ShowInTaskbar off it gets no taskbar entry of its own.
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;
        }

		private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The window has no system title bar, so pressing the left button anywhere on it drags
			// the whole window.
			if (e.LeftButton == MouseButtonState.Pressed)
				DragMove();
		}

		private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        /// <summary>
        /// The close image swaps between normal, hover and pressed pictures to act as a button;
        /// only releasing the button on it closes the window.
        /// </summary>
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
        /// Unsubscribes first so no further HEARTBEAT callback queues label updates, then sets
        /// DialogResult, which closes a window opened with ShowDialog.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            CStaticApp.comPort.UnSubscribeToPacketType(sub);

            DialogResult = bDialogResult;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The release list is read from the application's startup folder; if the file is
                // missing, the version label keeps its XAML text.
                String filename = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "UAVReleaseList.xml";
                if (File.Exists(filename))
                {
                    ReleaseList _releaseList = new ReleaseList(filename);
                    var gcsVersion = CStaticApp.UAVGCSVersion;
                    if (gcsVersion.Contains("x"))
                    {
                        gcsVersion = _releaseList.ReleaseVersion;
                        if (!String.IsNullOrWhiteSpace(gcsVersion))
                        {
                            var spl = gcsVersion.Split('.');
                            if (spl.Length == 4)
                                gcsVersion = CStaticApp.UAVGCSVersion.Replace("x", spl[3]);
                        }
                    }
                    tb_version.Text = "UAV S V" + gcsVersion;
                }
            }
            catch (Exception)
            {
                this.tb_version.Text = Properties.Resources.TextGetGCSVerErr;
            }
            if (CStaticApp.IsConnected)
            {
                try
                {
                    this.tb_fw_version.Text = Properties.Resources.TextObtainning;
                    // The low byte of the firmware version selects the build kind suffix below; a
                    // value other than the five listed adds no suffix.
                    uint version_type = CStaticApp.comPort.get_firmware_version() & 0xff;
                    ulong tmp_fw_version = CStaticApp.comPort.get_firmware_version_with_date();
                    // A zero version counts as a failed read and jumps to the catch so the failure
                    // text is shown.
                    if (tmp_fw_version == 0)
                        throw new Exception();
                    byte[] version_bytes = BitConverter.GetBytes(tmp_fw_version);
                    uint fw_board_version = CStaticApp.comPort.get_firmware_board_version();
                    String fw_config = "";
                    fw_config += CStaticApp.cdapp.ConvertVersionIntToString(tmp_fw_version);
                    if (version_type == 0x00)
                        fw_config += " Dev";
                    else if (version_type == 0x40)
                        fw_config += " Alpha";
                    else if (version_type == 0x80)
                        fw_config += " Beta";
                    else if (version_type == 0xC0)
                        fw_config += " Rc";
                    else if (version_type == 0xFF)
                        fw_config += " Official";
                    this.tb_fw_version.Text = fw_config;
                }
                catch (Exception)
                {
                    this.tb_fw_version.Text = Properties.Resources.TextGetFirmVerFail;
                }
                try
                {
                    // The parameter is divided by 1000 and shown with two decimals, e.g. 12345
                    // shows "12.35km".
                    this.tb_flight_distance.Text = (CStaticApp.comPort.GetParam("FLY_DISTANCE") / 1000.0f).ToString("0.00km");
                }
                catch (Exception)
                {
                    this.tb_flight_distance.Text = Properties.Resources.TextGetParamFail;
                }
                try
                {
                    this.tb_land_times.Text = CStaticApp.comPort.GetParam("LAND_NUM").ToString("0");
                }
                catch (Exception)
                {
                    this.tb_land_times.Text = Properties.Resources.TextGetParamFail;
                }
                try
                {
                    this.tb_bootloader_ver.Text = CStaticApp.comPort.GetParam("SECRET_BL_VER").ToString("0");
                }
                catch (Exception)
                {
                    this.tb_bootloader_ver.Text = Properties.Resources.TextGetParamFail;
                }
                try
                {
                    float FLY_DISTANCE = CStaticApp.comPort.GetParam("FLY_DISTANCE");
                    tb_flight_distance.Text = (FLY_DISTANCE / 1000).ToString("0.00km");

                    float RENT_EN = CStaticApp.comPort.GetParam("RENT_EN");

                    // Only when RENT_EN is 1 is the remaining distance shown, computed as
                    // (FINAL_MILE - FLY_DISTANCE) / 1000, e.g. 50000 and 12000 show "38.00km". Any
                    // failure here leaves those labels unchanged.
                    if (RENT_EN == 1)
                    {
                        tb_text_avail_mile.Visibility = Visibility.Visible;
                        float FINAL_MILE = CStaticApp.comPort.GetParam("FINAL_MILE");
                        tb_avail_mile.Text = ((FINAL_MILE - FLY_DISTANCE) / 1000).ToString("0.00km");
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    String FmuIdHex = CStaticApp.cdapp.getFumIdEncoded();
                    // A null ID counts as a failed read, while a blank one shows the no-ID text
                    // instead.
                    if (FmuIdHex == null)
                        throw new Exception();
                    else if (String.IsNullOrWhiteSpace(FmuIdHex))
                        tb_fmu_code.Text = Properties.Resources.TextNoFmuId;
                    else
                        tb_fmu_code.Text = FmuIdHex;
                }
                catch (Exception)
                {
                    tb_fmu_code.Text = Properties.Resources.TextGetFmuIdFail;
                }
            }
            else
            {
                // Without a connection each vehicle label shows the connect-first text in
                // brackets.
                tb_fw_version.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";
                tb_ppk_version.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";
                tb_flight_distance.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";
                tb_land_times.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";

                this.tb_fmu_code.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";
                this.tb_bootloader_ver.Text = "(" + Properties.Resources.TextPleaseConnectFirst + ")";
            }

            // Subscribes in both the connected and unconnected cases, so the authorization label
            // can update whenever HEARTBEAT packets arrive while the window is open.
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.HEARTBEAT, ReceviedPacket);
        }
        /// <summary>
        /// Decodes the payload from offset 6 into a status structure and reads its auth_status
        /// flag; the label is updated through the dispatcher so the change runs on the window's
        /// thread. Always returns true.
        /// </summary>
        bool ReceviedPacket(byte[] bytearray)
        {
            CurrentState.Mavlink_System_Status system_status;
            if (bytearray[5] == (byte)MAVLink.MAVLINK_MSG_ID.HEARTBEAT && bytearray != null)
            {
                MAVLink.mavlink_sys_status_t systemstatus = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_sys_status_t>(bytearray, 6);

                system_status = new CurrentState.Mavlink_System_Status(systemstatus.onboard_control_sensors_enabled);

                this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    if (system_status.auth_status == true)
                    {
                        this.tb_auth_state.Text = "已授权";
                    }
                    else
                    {
                        this.tb_auth_state.Text = "未授权";
                    }
                }));
            }
            return true;
        }

        /// <summary>
        /// Clips the window to a rectangle of its new size with 8-pixel rounded corners, so the
        /// corners stay rounded after every resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            System.Windows.Rect rect = new System.Windows.Rect(e.NewSize);
            System.Windows.Media.RectangleGeometry geometry = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            (sender as System.Windows.UIElement).Clip = geometry;
        }

        private void btnRegister_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Accepts codes of 1 to 254 characters, so the length always fits the byte passed to
            // setAuthCode.
            if (this.tb_auth_code.Text.Length != 0 && this.tb_auth_code.Text.Length < 255)
            {

                // Stays -1 when not connected, so that case shows the failure message with code
                // -1; only a return of 0 counts as success.
                int ret = -1;
                if (CStaticApp.IsConnected)
                    ret = CStaticApp.cdapp.setAuthCode(this.tb_auth_code.Text, (byte)this.tb_auth_code.Text.Length);

                if (ret == 0)
                {
                    System.CustomMessageBox.Show("授权已完成，请重启飞控!");
                    return;
                }
                else
                {
                    System.CustomMessageBox.Show("授权失败，请检查授权码是否正确! 错误代码:" + ret.ToString("D"));
                }

            }
            else
            {
                System.CustomMessageBox.Show("授权码长度不正确!");
            }
        }

        private void btnObtain_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Does nothing when not connected; a null serial number counts as failure and shows
            // the failure text.
            if (CStaticApp.IsConnected == false)
                return;
            try
            {
                String SnCode = CStaticApp.cdapp.getSNcode(false);
                if (SnCode == null)
                    throw new Exception();
                tb_sn_code.Text = SnCode;
            }
            catch (Exception)
            {
                tb_sn_code.Text = Properties.Resources.TextObtainFail;
            }
        }

    }

}
