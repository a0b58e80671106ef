/*
 * Runs the onboard compass calibration as a BackgroundWorker job: it checks the link, sends the
 * start command, reports elapsed seconds every half second until cancellation is requested, then
 * sends accept or cancel depending on the flag in its argument.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV
{
    /// <summary>
    /// Compass calibration worker for WPFMagCalA5Window: starts the flight controller's onboard
    /// magnetometer calibration, reports progress text until the window cancels the worker, then
    /// accepts the result (MagCalOpera.Cancel false) or cancels it (true).
    /// </summary>
    public static class MagCalib
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // MAV_CMD_DO_START_MAG_CAL / DO_ACCEPT_MAG_CAL / DO_CANCEL_MAG_CAL
        const ushort CMD_START_MAG_CAL = 42424;
        const ushort CMD_ACCEPT_MAG_CAL = 42425;
        const ushort CMD_CANCEL_MAG_CAL = 42426;

        /// <summary>
        /// The sender must be a BackgroundWorker and e.Argument a MagCalOpera; a lost link or
        /// failed start returns without setting e.Cancel.
        /// </summary>
        public static void DoMagCalibA5Bg(object sender, DoWorkEventArgs e)
        {
            var bw = (BackgroundWorker)sender;
            var opera = (UAV_Ctrl.MagCalOpera)e.Argument;

            if (CStaticApp.comPort == null || CStaticApp.comPort.BaseStream == null || !CStaticApp.comPort.BaseStream.IsOpen)
            {
                Report(bw, Properties.Resources.TextProphetSignalLost);
                return;
            }

            // all compasses, no retry, no autosave, no delay, no reboot
            if (!SendCommand(CMD_START_MAG_CAL, 0))
            {
                Report(bw, "Compass calibration could not be started");
                return;
            }

            DateTime start = DateTime.Now;
            while (!bw.CancellationPending)
            {
                Report(bw, "Rotate the aircraft on every axis ... " + (int)(DateTime.Now - start).TotalSeconds + " s");
                Thread.Sleep(500);
            }

            // Cancel is read only after the loop ends, so the window must set it before requesting
            // cancellation.
            bool cancel = opera.Cancel;
            bool ok = SendCommand(cancel ? CMD_CANCEL_MAG_CAL : CMD_ACCEPT_MAG_CAL, 0);
            log.Info("mag cal " + (cancel ? "cancel" : "accept") + " " + ok);
            if (!cancel)
                Report(bw, ok ? Properties.Resources.TextCalibrationDone : "Compass calibration was not accepted");
            // Set on both the accept and the cancel path, so the completed handler sees Cancelled
            // as true either way.
            e.Cancel = true;
        }

        /// <summary>
        /// Builds a COMMAND_LONG addressed to the connected vehicle's system and component ids with
        /// only command and param1 set; any exception is logged and reported as false.
        /// </summary>
        static bool SendCommand(ushort command, float param1)
        {
            try
            {
                var cmd = new MAVLink.mavlink_command_long_t();
                cmd.target_system = CStaticApp.comPort.MAV.sysid;
                cmd.target_component = CStaticApp.comPort.MAV.compid;
                cmd.command = command;
                cmd.param1 = param1;
                return CStaticApp.comPort.send_command_long(cmd);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return false;
            }
        }

        static void Report(BackgroundWorker bw, string text)
        {
            // ReportProgress throws when the worker does not report progress, so text is dropped
            // then; the message travels as UserState with percentage 0.
            if (bw.WorkerReportsProgress)
                bw.ReportProgress(0, text);
        }
    }
}
