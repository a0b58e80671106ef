using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace UAV.Utilities
{
    /// <summary>
    /// Usage recording kept on this machine: page views and timings go to the log and to a short
    /// in-memory list. Nothing is sent anywhere.
    /// </summary>
    public static class Tracking
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        const int MaxEntries = 200;

        /// <summary>client id, from the saved config</summary>
        public static Guid cid = Guid.NewGuid();

        public static readonly List<string> Entries = new List<string>();

        public static void AddPage(string page, string title)
        {
            Add("page " + page + " \"" + title + "\"");
        }

        public static void AddTiming(string category, string variable, double timeMs, string label)
        {
            Add("timing " + category + "/" + variable + " " + Math.Round(timeMs) + "ms " + label);
        }

        static void Add(string entry)
        {
            log.Debug(cid + " " + entry);
            lock (Entries)
            {
                Entries.Add(DateTime.Now.ToString("HH:mm:ss ") + entry);
                if (Entries.Count > MaxEntries)
                    Entries.RemoveAt(0);
            }
        }
    }
}
