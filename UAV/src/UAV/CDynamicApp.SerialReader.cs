/*
 * SerialReader loops on a background thread until serialThread is cleared, running either log
 * replay or live reading. In replay it reads one packet per pass, sleeps for the recorded gap
 * scaled by LogPlayBackSpeed, and refreshes the playback controls. In live mode it watches for
 * connect-state changes, sends a heartbeat about once a second, then drains the main port and then
 * every other open port in CStaticApp.Comports. SerialThreadrunner is reset on entry and set on
 * exit. mainloop drops stale ADS-B entries once a second under a lock on adsbPlanes, and
 * inPlaneState reads the current flight mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UAV
{
    public partial class CDynamicApp
    {
        /// <summary>
        /// Reader thread body: reads every open link, keeps the connect state and the live display
        /// up to date, and in log read mode replays the chosen .gcslog at LogPlayBackSpeed.
        /// </summary>
        private void SerialReader()
        {
            serialThread = true;
            // The loop exits only after another thread sets serialThread to false, and the Set at
            // the end signals that exit.
            SerialThreadrunner.Reset();
            bool lastConnected = CStaticApp.IsConnected;
            DateTime lastPlaybackUpdate = DateTime.MinValue;

            while (serialThread)
            {
                try
                {
                    MAVLinkInterface port = CStaticApp.comPort;
                    if (port.logreadmode)
                    {
                        // When playback is paused or no file is loaded, the thread polls every 50
                        // ms.
                        if (!PlayingLog || port.logplaybackfile == null)
                        {
                            Thread.Sleep(50);
                            continue;
                        }
                        // At end of file, playback stops and the button returns to its paused
                        // state.
                        if (port.logplaybackfile.BaseStream.Position >= port.logplaybackfile.BaseStream.Length)
                        {
                            PlayingLog = false;
                            Map.logreadctrl.updatePlayPauseButton(false);
                            continue;
                        }
                        // Example: frames recorded 400 ms apart at speed 2 give a 200 ms sleep. A
                        // 5 s gap at speed 1 is capped at 1000 ms. A zero or backward gap gives no
                        // sleep.
                        DateTime before = port.lastlogread;
                        port.readPacket();
                        // The gap between two recorded frames is replayed shortened by the chosen speed.
                        if (before != DateTime.MinValue && port.lastlogread > before)
                            Thread.Sleep((int)Math.Min(1000, (port.lastlogread - before).TotalMilliseconds / LogPlayBackSpeed));
                        // Playback controls are refreshed at most once every 200 ms.
                        if (lastPlaybackUpdate.AddMilliseconds(200) < DateTime.Now)
                        {
                            lastPlaybackUpdate = DateTime.Now;
                            Map.logreadctrl.updatePlayPauseButton(true);
                            Map.logreadctrl.updateLogPlayPosition();
                            Map.logreadctrl.UpdateTime(port.lastlogread);
                        }
                        dUpdateBindingSource?.Invoke();
                        continue;
                    }

                    // A link that closed under us counts as a disconnect.
                    if (CStaticApp.IsConnected && !port.BaseStream.IsOpen)
                        CStaticApp.IsConnected = false;
                    // Only a change in state is posted, asynchronously, to the WPF dispatcher.
                    if (CStaticApp.IsConnected != lastConnected)
                    {
                        lastConnected = CStaticApp.IsConnected;
                        if (dUpdateConnect != null && winWPF != null)
                            winWPF.Dispatcher.BeginInvoke(dUpdateConnect);
                    }
                    // While giveComport is set, this loop does not touch the main port.
                    if (!CStaticApp.IsConnected || port.giveComport)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    if (heatbeatSend.AddSeconds(1) < DateTime.Now)
                    {
                        heatbeatSend = DateTime.Now;
                        port.sendPacket(MAVLinkInterface.GcsHeartbeat);
                    }

                    // The serialThread check here lets a stop request end even a long drain.
                    while (port.BaseStream.IsOpen && port.BaseStream.BytesToRead > 0 && !port.giveComport && serialThread)
                        port.readPacket();

                    // The loop runs over a copy of Comports and skips the main port, which was
                    // already drained above.
                    foreach (MAVLinkInterface other in CStaticApp.Comports.ToArray())
                    {
                        if (other != port && other.BaseStream != null && other.BaseStream.IsOpen)
                            while (other.BaseStream.BytesToRead > 0)
                                other.readPacket();
                    }

                    dUpdateBindingSource?.Invoke();
                    Thread.Sleep(5);
                }
                catch (Exception ex)
                {
                    // Any error is logged, and the loop retries after 100 ms.
                    log.Error("SerialReader", ex);
                    Thread.Sleep(100);
                }
            }
            SerialThreadrunner.Set();
        }

        /// <summary>
        /// Periodic background work: ADS-B traffic that has not reported for a minute is dropped.
        /// </summary>
        private void mainloop()
        {
            mainloopThreadRun = true;
            while (mainloopThreadRun)
            {
                mainloop_updateTime = DateTime.Now;
                lock (adsbPlanes)
                {
                    // Keys are copied first so entries can be removed while looping.
                    foreach (object key in new ArrayList(adsbPlaneAge.Keys))
                    {
                        if (((DateTime)adsbPlaneAge[key]).AddSeconds(60) < DateTime.Now)
                        {
                            adsbPlaneAge.Remove(key);
                            adsbPlanes.Remove(key);
                        }
                    }
                }
                // mainloop_sum adds up the time spent on each pruning pass.
                mainloop_sum += DateTime.Now - mainloop_updateTime;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// True while the aircraft flies as a plane: always for a plane, and for a VTOL outside the
        /// vertical (Q) modes and vertical landing.
        /// </summary>
        private bool inPlaneState()
        {
            CurrentState cs = CStaticApp.comPort.MAV.cs;
            // A non-VTOL always gives true. A VTOL gives false while vertical_landing is set or
            // modeNum is between 17 and 25.
            return !IsVtol || !(cs.vertical_landing || (cs.modeNum >= 17 && cs.modeNum <= 25));
        }
    }
}
