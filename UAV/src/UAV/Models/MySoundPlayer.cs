/*
 * Add puts a path on the queue under a lock and signals an AutoResetEvent. The background thread
 * started by Start empties the queue, waiting on that event whenever the queue is empty. Files
 * play one at a time because each play blocks that thread. Stop clears the run flag and signals
 * the event, then waits up to a second for the thread to end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV
{
    /// <summary>
    /// Plays queued .wav files one after another on its own thread; a missing file is skipped.
    /// </summary>
    public class MySoundPlayer
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        readonly Queue<string> queue = new Queue<string>();
        readonly AutoResetEvent added = new AutoResetEvent(false);
        Thread thread;
        volatile bool run;

        public void Start()
        {
            // A second Start while running does nothing; run is set before the thread starts so
            // the loop does not exit at once.
            if (run)
                return;
            run = true;
            thread = new Thread(PlayLoop) { IsBackground = true, Name = "MySoundPlayer" };
            thread.Start();
        }

        public void Stop()
        {
            run = false;
            // Wakes a thread blocked in WaitOne so it re-reads run; a sound already playing still
            // finishes, so Join waits at most 1000 ms.
            added.Set();
            thread?.Join(1000);
            thread = null;
        }

        public void Add(string wavFile)
        {
            lock (queue)
                queue.Enqueue(wavFile);
            // The event stays signalled until one wait consumes it, so an Add between the loop's
            // empty check and its WaitOne still wakes the loop.
            added.Set();
        }

        void PlayLoop()
        {
            while (run)
            {
                string file = null;
                lock (queue)
                {
                    if (queue.Count > 0)
                        file = queue.Dequeue();
                }
                if (file == null)
                {
                    added.WaitOne();
                    continue;
                }
                // A missing file is dropped without logging.
                if (!File.Exists(file))
                    continue;
                try
                {
                    using (SoundPlayer player = new SoundPlayer(file))
                        player.PlaySync();
                }
                catch (Exception ex)
                {
                    // A failed playback is logged and the loop moves on to the next file.
                    log.Error("play " + file + " failed: " + ex.Message);
                }
            }
        }
    }
}
