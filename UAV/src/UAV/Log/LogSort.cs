using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;

namespace UAV.Log
{
    /// <summary>
    /// Files ground-station logs named "&lt;fmuid&gt; yyyy-MM-dd HH-mm-ss.gcslog" into
    /// &lt;logdir&gt;/&lt;fmuid&gt;/yyyy-MM-dd/, the layout the log export window lists.
    /// </summary>
    public static class LogSort
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static readonly Regex withid = new Regex(@"^(?<id>\S+) (?<date>\d{4}-\d{2}-\d{2}) \d{2}-\d{2}-\d{2}$");
        static readonly Regex withoutid = new Regex(@"^(?<date>\d{4}-\d{2}-\d{2}) \d{2}-\d{2}-\d{2}$");

        /// <summary>
        /// Moves each file (and its same-named companions, e.g. .rlog) to its FMU/date folder.
        /// Files with other names, or still open, stay where they are.
        /// </summary>
        public static void SortLogs(string[] files)
        {
            foreach (var file in files)
            {
                var m = withid.Match(Path.GetFileNameWithoutExtension(file));
                if (!m.Success)
                    continue;
                MoveLog(file, m.Groups["id"].Value, m.Groups["date"].Value);
            }
        }

        /// <summary>
        /// Logs in dir named only by time ("yyyy-MM-dd HH-mm-ss.gcslog") are given to fmuid.
        /// </summary>
        public static void SortDirectoryWithoutFmuId(string dir, string fmuid)
        {
            foreach (var file in Directory.GetFiles(dir, "*.gcslog"))
            {
                var m = withoutid.Match(Path.GetFileNameWithoutExtension(file));
                if (!m.Success)
                    continue;
                MoveLog(file, fmuid, m.Groups["date"].Value);
            }
        }

        static void MoveLog(string file, string fmuid, string date)
        {
            try
            {
                var info = new FileInfo(file);
                string destdir = Path.Combine(info.DirectoryName, fmuid, date);
                Directory.CreateDirectory(destdir);
                string basename = Path.GetFileNameWithoutExtension(file);
                foreach (var companion in Directory.GetFiles(info.DirectoryName, basename + ".*"))
                {
                    string dest = Path.Combine(destdir, Path.GetFileName(companion));
                    if (!File.Exists(dest))
                        File.Move(companion, dest);
                }
            }
            catch (Exception ex)
            {
                log.Info("log sort " + file + " " + ex.Message);
            }
        }
    }
}
