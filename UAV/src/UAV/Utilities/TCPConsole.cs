/*
 * Gathers single bytes into one shared, locked line buffer and writes each finished line to the
 * debug log.
 */
using System.Reflection;
using System.Text;
using log4net;

namespace UAV.Utilities
{
    /// <summary>
    /// Debug console: bytes are collected into lines and written to the log.
    /// </summary>
    public static class TCPConsole
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static readonly StringBuilder line = new StringBuilder();

        public static void Write(byte ch)
        {
            lock (line)
            {
                // A line ends at '\n' or at 256 characters; on overflow the triggering byte starts
                // the next line, and a trailing '\r' is dropped.
                if (ch == '\n' || line.Length >= 256)
                {
                    log.Debug(line.ToString().TrimEnd('\r'));
                    line.Clear();
                    if (ch == '\n')
                        return;
                }
                line.Append((char)ch);
            }
        }
    }
}
