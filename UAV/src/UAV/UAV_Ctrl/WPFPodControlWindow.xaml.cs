/*
 * Turns the pod by timing rather than by single commands. The direction and zoom methods only set
 * pitchRate, yawRate and zoomRate, and timer_Tick on the UI thread steps pitch, yaw and the zoom
 * slider from them, then sends at most one command per tick. Send passes each command to a task
 * that holds sendLock, and the busy counter lets the tick skip sending while any command is still
 * in flight. sentPitch, sentYaw and sentZoom hold what last went out, so a tick with nothing
 * changed sends nothing. Closing only hides the window, and the timer keeps running.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 吊舱控制: points the pod through the commands the code base already sends for a mount.
    /// Direction keys and buttons set a turn rate, and a 5 Hz timer steps the angles and sends
    /// MAV_CMD_DO_MOUNT_CONTROL (MAVLINK_TARGETING, pitch/roll/yaw in degrees) when they changed;
    /// the zoom slider goes out as DO_DIGICAM_CONTROL zoom position. Tracking aims the mount at
    /// the tracked target (GPS_POINT). Commands wait for their answer on a worker thread, one at
    /// a time.
    /// </summary>
    public partial class WPFPodControlWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // MAV_CMD_VIDEO_START_CAPTURE / VIDEO_STOP_CAPTURE / REQUEST_MESSAGE, MAVLINK_MSG_ID_DISTANCE_SENSOR
        const ushort CMD_VIDEO_START_CAPTURE = 2500;
        const ushort CMD_VIDEO_STOP_CAPTURE = 2501;
        const ushort CMD_REQUEST_MESSAGE = 512;
        /// <summary>
        /// Declared as float because it goes into param1, which is a float field.
        /// </summary>
        const float MSG_DISTANCE_SENSOR = 132;

        /// <summary>
        /// Degrees turned per timer tick while a direction is held.
        /// </summary>
        const double AngleStep = 2;

        /// <summary>
        /// Serialises send_command_long calls from worker tasks. The buttons start tasks without
        /// checking busy, so several tasks can be waiting here at once.
        /// </summary>
        readonly object sendLock = new object();
        /// <summary>
        /// Counts commands started but not yet finished. It is changed only through Interlocked,
        /// because the workers decrement it off the UI thread.
        /// </summary>
        int busy;
        readonly DispatcherTimer timer;
        /// <summary>
        /// Held angles in degrees. timer_Tick clamps pitch to -90..90 and yaw to -180..180.
        /// </summary>
        double pitch, yaw;
        /// <summary>
        /// Last values sent. All three start at 0, so the first tick sends no mount command while
        /// the angles are 0, but it does send the zoom if the slider value is not 0.
        /// </summary>
        double sentPitch, sentYaw, sentZoom;
        /// <summary>
        /// Each is -1, 0 or 1 and gives the direction the timer moves pitch, yaw or zoom on every
        /// tick.
        /// </summary>
        int pitchRate, yawRate, zoomRate;
        /// <summary>
        /// While this is true, the tick sends no mount angles, but the angles still follow the
        /// rates.
        /// </summary>
        bool tracking;

        public WPFPodControlWindow()
        {
            InitializeComponent();
            // An owned window stays above the main window and is minimised with it.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // 200 ms gives 5 ticks a second. A held direction therefore turns 2 x 5 = 10 degrees
            // per second, and zoom moves 5 slider units per second.
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += timer_Tick;
            // The timer is never stopped in this class, which is why both close paths call
            // interface_stop.
            timer.Start();
        }

        #region interface

        /// <summary>
        /// Diagonals: 6 up-left, 7 up-right, 8 down-left, 9 down-right.
        /// </summary>
        public void interface_up_left_right(int direction)
        {
            // Example: 8 (down-left) gives pitchRate -1 and yawRate -1. Any value other than 6, 7
            // or 8 behaves like 9.
            pitchRate = direction == 6 || direction == 7 ? 1 : -1;
            yawRate = direction == 6 || direction == 8 ? -1 : 1;
        }

        public void interface_up()
        {
            pitchRate = 1;
            yawRate = 0;
        }

        public void interface_down()
        {
            pitchRate = -1;
            yawRate = 0;
        }

        public void interface_left()
        {
            pitchRate = 0;
            yawRate = -1;
        }

        public void interface_right()
        {
            pitchRate = 0;
            yawRate = 1;
        }

        public void interface_stop()
        {
            pitchRate = 0;
            yawRate = 0;
        }

        public void interface_view_plus(int value)
        {
            // The slider first jumps to the given value, then each tick adds zoomRate until
            // interface_focus_view_stop clears it.
            view.Value = value;
            zoomRate = 1;
        }

        public void interface_view_sub(int value)
        {
            view.Value = value;
            zoomRate = -1;
        }

        public void interface_focus_view_stop()
        {
            zoomRate = 0;
        }

        /// <summary>
        /// On: the mount follows the tracked target position. Off: it goes back to the held angles.
        /// </summary>
        public void interface_mode_track_on_off(bool on)
        {
            tracking = on;
            if (on)
            {
                // The target is read once, here. Later moves of track_position are not followed
                // unless this method or interface_continue_follow runs again.
                var target = CStaticApp.comPort.MAV.cs.track_position;
                // Latitude and longitude go into param1 and param2 and altitude 0 into param3,
                // because SendMount lays them out that way for GPS_POINT.
                SendMount(target.Lat, target.Lng, 0, MAVLink.MAV_MOUNT_MODE.GPS_POINT);
            }
            else
            {
                // forces the angles out again on the next tick
                sentPitch = double.NaN;
            }
        }

        public void interface_continue_follow()
        {
            interface_mode_track_on_off(true);
        }

        public void interface_reset()
        {
            // Rates and tracking are cleared as well; otherwise the next tick would move the
            // angles away from 0 again.
            pitch = yaw = 0;
            // Matching the sent values to the new angles stops the tick from following the NEUTRAL
            // command with a MAVLINK_TARGETING command at 0, 0.
            sentPitch = sentYaw = 0;
            pitchRate = yawRate = 0;
            tracking = false;
            SendMount(0, 0, 0, MAVLink.MAV_MOUNT_MODE.NEUTRAL);
        }

        public void interface_take_picture()
        {
            // This path does not go through Send, so it runs on the UI thread and ignores busy.
            if (!IsLinkOpen())
                return;
            CStaticApp.comPort.send_digicam_control();
        }

        public void interface_video_on_off(bool on)
        {
            Send(new MAVLink.mavlink_command_long_t { command = on ? CMD_VIDEO_START_CAPTURE : CMD_VIDEO_STOP_CAPTURE });
        }

        /// <summary>
        /// Asks the vehicle for one DISTANCE_SENSOR (rangefinder) reading.
        /// </summary>
        public void interface_laser_measure()
        {
            Send(new MAVLink.mavlink_command_long_t { command = CMD_REQUEST_MESSAGE, param1 = MSG_DISTANCE_SENSOR });
        }

        #endregion

        private void timer_Tick(object sender, EventArgs e)
        {
            if (zoomRate != 0)
            {
                // Example: with slider maximum 100, value 100 and zoomRate 1, the sum 101 is
                // clamped back to 100, so no new zoom is sent.
                view.Value = Math.Max(view.Minimum, Math.Min(view.Maximum, view.Value + zoomRate));
            }
            if (pitchRate != 0 || yawRate != 0)
            {
                // Example: pitch 88 with pitchRate 1 becomes 90, and it stays 90 on later ticks.
                pitch = Math.Max(-90, Math.Min(90, pitch + pitchRate * AngleStep));
                yaw = Math.Max(-180, Math.Min(180, yaw + yawRate * AngleStep));
            }
            // A tick whose command finds the previous one still waiting is skipped; the next tick
            // sends the newest values.
            if (!IsLinkOpen() || busy != 0)
                return;
            // The mount update wins over zoom. A zoom change waits for a tick where the angles
            // already match what was sent, or where tracking is on.
            if (!tracking && (pitch != sentPitch || yaw != sentYaw))
            {
                sentPitch = pitch;
                sentYaw = yaw;
                // Roll is always 0 on this path.
                SendMount(pitch, 0, yaw, MAVLink.MAV_MOUNT_MODE.MAVLINK_TARGETING);
            }
            else if (view.Value != sentZoom)
            {
                sentZoom = view.Value;
                // The zoom position goes in param2; the other parameters stay 0.
                Send(new MAVLink.mavlink_command_long_t { command = (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL, param2 = (float)sentZoom });
            }
        }

        /// <summary>
        /// Same command and parameter layout as CDynamicApp.send_mount_control, without its
        /// message box per command.
        /// </summary>
        private void SendMount(double pitch_or_lat, double roll_or_lon, double yaw_or_alt, MAVLink.MAV_MOUNT_MODE mount_mode)
        {
            var mount_control = new MAVLink.mavlink_command_long_t();
            mount_control.command = (ushort)MAVLink.MAV_CMD.DO_MOUNT_CONTROL;
            mount_control.param1 = (float)pitch_or_lat;
            mount_control.param2 = (float)roll_or_lon;
            mount_control.param3 = (float)yaw_or_alt;
            // The mode travels as the enum's numeric value in param7.
            mount_control.param7 = (float)mount_mode;
            Send(mount_control);
        }

        private bool IsLinkOpen()
        {
            // The checks run in this order so that a missing port or stream returns false instead
            // of throwing.
            return CStaticApp.comPort != null && CStaticApp.comPort.BaseStream != null && CStaticApp.comPort.BaseStream.IsOpen;
        }

        private void Send(MAVLink.mavlink_command_long_t cmd)
        {
            if (!IsLinkOpen())
                return;
            // The counter goes up on the UI thread before the task starts, so the very next tick
            // already sees the command as pending.
            Interlocked.Increment(ref busy);
            Task.Run(() =>
            {
                try
                {
                    lock (sendLock)
                    {
                        // A refused command is only logged. The tick does not resend it, because
                        // the sent values were updated before the call.
                        if (!CStaticApp.comPort.send_command_long(cmd))
                            log.Info("pod command " + cmd.command + " not accepted");
                    }
                }
                catch (Exception ex)
                {
                    log.Error("pod command " + cmd.command + ": " + ex.Message);
                }
                finally
                {
                    // This runs in finally so that a send which throws still lets the tick send
                    // again.
                    Interlocked.Decrement(ref busy);
                }
            });
        }

        #region buttons

        private void btn_up_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interface_up();
        }

        private void btn_down_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interface_down();
        }

        private void btn_left_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interface_left();
        }

        private void btn_right_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interface_right();
        }

        private void btn_move_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any direction button stops both axes.
            interface_stop();
        }

        private void btn_reset_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_reset();
        }

        private void btn_photo_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_take_picture();
        }

        private void btn_video_start_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_video_on_off(true);
        }

        private void btn_video_stop_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_video_on_off(false);
        }

        private void btn_track_on_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_mode_track_on_off(true);
        }

        private void btn_track_off_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_mode_track_on_off(false);
        }

        private void btn_laser_ClickEvent(object sender, RoutedEventArgs e)
        {
            interface_laser_measure();
        }

        #endregion

        #region 标题栏

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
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

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Turning stops first, because the timer keeps ticking while the window is hidden.
            interface_stop();
            Hide();
        }

        /// <summary>
        /// PodControl() keeps one instance and toggles it, so closing only hides it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            interface_stop();
            // Cancelling the close keeps this instance alive for the next time it is shown.
            e.Cancel = true;
            Hide();
        }

        #endregion
    }
}
