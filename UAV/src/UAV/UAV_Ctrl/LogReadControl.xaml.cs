/*
 * Hosts the playback controls for a recorded flight log, working through the shared CStaticApp
 * state: comPort holds the open log reader and its read-mode flags, and cdapp holds the playback
 * speed, the playing flag and the map. LoadFile closes any previous reader and asks for a file,
 * LoadLogFile opens it, and Show toggles the panel and the map track marker. The seek slider and
 * the file position are kept in step both ways: dragging the slider seeks the stream, and
 * updateLogPlayPosition moves the slider from the stream. The update methods marshal onto the UI
 * thread through the Dispatcher, so other threads can call them.
 */
using System;
using System.Collections.Generic;
using CMB = System.CustomMessageBox;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET.WindowsPresentation;
namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// LogReadControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogReadControl : System.Windows.Controls.UserControl
    {
        public LogReadControl()
        {
            InitializeComponent();
            this.tracklog.ValueChanged += tracklog_ValueChanged;
            button_background.setNormalStyle(new SolidColorBrush(Colors.Red), null, 0, 0);
            button_background.setHoverStyle(new SolidColorBrush(Colors.Yellow), null, 0, 0);
            button_background.setClickStyle(new SolidColorBrush(Colors.Green), null, 0, 0);
            button_background.setInactiveStyle(new SolidColorBrush(Color.FromArgb(0x66, 0x00, 0x00, 0x00)), new Pen(new SolidColorBrush(Color.FromArgb(0xe6, 72, 96, 115)), 4), 0, 0);
            button_background.IsActive = false;
        }

        void tracklog_MouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {

            CStaticApp.cdapp.Map.Mission.track.gmp.Points.Clear();
        }

        /// <summary>
        /// Reads the factor from the clicked button's text by trimming 'x' characters, so "2x"
        /// parses as 2 with the invariant culture and the label shows "2x"; text that is not a
        /// number throws FormatException.
        /// </summary>
        private void btn_speed_change(object sender, MouseButtonEventArgs e)
        {
            CStaticApp.cdapp.LogPlayBackSpeed = double.Parse(((MyButton)sender).UserText.Trim(new char[] { 'x' }), CultureInfo.InvariantCulture);
            this.tb_speed.Text = CStaticApp.cdapp.LogPlayBackSpeed.ToString() + "x";
        }

        /// <summary>
        /// Seeks playback to the slider's percentage of the file, so a value of 25 on a
        /// 1,000,000-byte log moves the reader to byte 250,000; any exception is swallowed.
        /// </summary>
        void tracklog_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Resets the last-read time and the current state so that values from before the
                // jump are not carried over.
                CStaticApp.comPort.lastlogread = DateTime.MinValue;
                CStaticApp.comPort.MAV.cs.ResetInternals();

                if (CStaticApp.comPort.logplaybackfile != null)
                    CStaticApp.comPort.logplaybackfile.BaseStream.Position = (long)(CStaticApp.comPort.logplaybackfile.BaseStream.Length * (this.tracklog.Value / 100.0));

                // Clears the drawn track, since points from the old position no longer join up
                // with the new one.
                CStaticApp.cdapp.Map.Mission.track.gmp.Points.Clear();
            }
            catch { }
        }

        public void updateLogPlayPosition()
        {
            // Dispatched because callers may run off the UI thread.
            this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    if (this.tracklog.IsVisible)
                    {
                        // Detached while the value is set from code; otherwise the assignment
                        // would fire tracklog_ValueChanged and seek the stream back to the
                        // truncated slider position.
                        this.tracklog.ValueChanged -= tracklog_ValueChanged;
                        try
                        {
                            // The integer cast drops the fraction: position 333,333 of 1,000,000
                            // gives 33.33, which becomes 33.
                            this.tracklog.Value = (int)((double)CStaticApp.comPort.logplaybackfile.BaseStream.Position
                                    / (double)CStaticApp.comPort.logplaybackfile.BaseStream.Length * 100);
                        }
                        finally
                        {
                            this.tracklog.ValueChanged += tracklog_ValueChanged;
                        }
                    }
                    // Same ratio with two decimals, so that example reads "33.33%"; with no open
                    // reader the NullReferenceException is caught and nothing changes.
                    if (this.tb_logpercent.IsVisible)
                        this.tb_logpercent.Text = ((double)CStaticApp.comPort.logplaybackfile.BaseStream.Position / (double)CStaticApp.comPort.logplaybackfile.BaseStream.Length).ToString("0.00%");
                }
                catch { }
            }), new object[] { });
        }

        public void updatePlayPauseButton(bool playing)
        {
            // Each branch returns early when the label already shows the wanted text, so repeated
            // calls with the same state reassign nothing.
            if (playing)
                this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    if (this.BUT_playlog.UserText == Properties.Resources.TextPause)
                        return;
                    try
                    {
                        this.BUT_playlog.UserText = Properties.Resources.TextPause;
                    }
                    catch { }
                }), new object[] { });
            else
                this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    if (this.BUT_playlog.UserText == Properties.Resources.TextPlay)
                        return;
                    try
                    {
                        this.BUT_playlog.UserText = Properties.Resources.TextPlay;
                    }
                    catch { }
                }), new object[] { });
        }

        public void UpdateTime(DateTime datetime)
        {
            this.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                this.tb_time.Text = datetime.ToString("yyyy/MM/dd HH:mm:ss");
            }), new object[] { });
        }

        /// <summary>
        /// Not dispatched, unlike the other setters, so it must be called on the UI thread.
        /// </summary>
        public void SetFileName(string filename)
        {
            this.tb_filename.Text = filename;
        }

        /// <summary>
        /// Clears the file name shown, refuses to load while a vehicle is connected, and closes any
        /// previous reader before asking for a new file.
        /// </summary>
        public void LoadFile()
        {
            this.tb_filename.Text = "";
            if (CStaticApp.IsConnected)
            {
                CMB.ShowWarning(Properties.Resources.TextLogplayDisconnectTip);
                return;
            }
            if (CStaticApp.comPort.logplaybackfile != null)
                try
                {
                    CStaticApp.comPort.logplaybackfile.Close();
                    CStaticApp.comPort.logplaybackfile = null;
                }
                catch { }

            using (var dlgOpen = new OpenFileDialog()
                {
                AddExtension = true,
                Filter = "gcs flight log(*.gcslog)|*.gcslog",
                InitialDirectory = CStaticApp.LogDir,
                    DefaultExt = ".gcslog"
                })
            {
                // The dialog result is not checked; a cancelled dialog leaves FileName empty, and
                // LoadLogFile ignores an empty string.
                var value = dlgOpen.ShowDialog();
                LoadLogFile(dlgOpen.FileName);

            }
        }

        public void LoadLogFile(string file)
        {
            if (file != "")
            {
                try
                {
                    // Read mode is switched on before the reader is assigned; if opening fails,
                    // the catch only shows a message.
                    CStaticApp.comPort.logreadmode = true;
                    CStaticApp.comPort.logplaybackfile = new BinaryReader(File.OpenRead(file));
                    CStaticApp.comPort.lastlogread = DateTime.MinValue;
                    tb_filename.Text = Path.GetFileName(file);
                    CStaticApp.comPort.getHeartBeat();

                    // If the slider was not already at 0, this assignment fires
                    // tracklog_ValueChanged, which seeks the new reader to byte 0; the range 0 to
                    // 100 matches the percentages used when seeking.
                    this.tracklog.Value = 0;
                    this.tracklog.Minimum = 0;
                    this.tracklog.Maximum = 100;

                    Show(true);
                }
                catch
                {
                    CMB.Show(Strings.PleaseLoadValidFile, Strings.ERROR);
                }
            }
        }

        private void tb_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Show(false);
        }

        /// <summary>
        /// Showing hides the main button grid and adds the track marker only if it is absent, so
        /// repeated calls do not duplicate it. Hiding reverses that and also ends playback and read
        /// mode.
        /// </summary>
        public void Show(bool visible)
        {
            if (visible)
            {
                CStaticApp.cdapp.Map.grid_btns.Visibility = Visibility.Hidden;
                CStaticApp.cdapp.Map.logreadctrl.Visibility = Visibility.Visible;
                if (!CStaticApp.cdapp.Map.mapControlBase.Markers.Contains(CStaticApp.cdapp.Map.Mission.track.gmp))
                    CStaticApp.cdapp.Map.mapControlBase.Markers.Add(CStaticApp.cdapp.Map.Mission.track.gmp);
            }
            else
            {

                CStaticApp.cdapp.Map.grid_btns.Visibility = Visibility.Visible;
                CStaticApp.cdapp.Map.logreadctrl.Visibility = Visibility.Hidden;
                if (CStaticApp.cdapp.Map.mapControlBase.Markers.Contains(CStaticApp.cdapp.Map.Mission.track.gmp))
                    CStaticApp.cdapp.Map.mapControlBase.Markers.Remove(CStaticApp.cdapp.Map.Mission.track.gmp);

                CStaticApp.comPort.logreadmode = false;
                CStaticApp.cdapp.PlayingLog = false;
                if (CStaticApp.comPort.logplaybackfile != null)
                    try
                    {
                        CStaticApp.comPort.logplaybackfile.Close();
                    }
                    catch { }
                    finally
                    {
                        // Cleared in finally so the field is null even if Close throws.
                        CStaticApp.comPort.logplaybackfile = null;
                    }
            }
        }

        private void tracklog_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void tb_reload_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LoadFile();
        }

        private void BUT_playlog_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both branches keep read mode on; only the playing flag is toggled.
            if (CStaticApp.cdapp.PlayingLog)
            {
                CStaticApp.comPort.logreadmode = true;
                CStaticApp.cdapp.PlayingLog = false;
            }
            else
            {
                CStaticApp.comPort.logreadmode = true;
                CStaticApp.cdapp.PlayingLog = true;
            }
        }
    }
}
