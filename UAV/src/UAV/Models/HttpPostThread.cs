/*
 * Runs a background thread that POSTs a hand-built JSON status object about once a second until
 * stopped. Start and Stop share the run flag and the stopping event. Stop clears the flag and sets
 * the event, so the wait between posts ends at once. Field and Number each append a comma after
 * their value, and the last comma is then replaced by the closing brace.
 */
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using log4net;

namespace UAV
{
    /// <summary>
    /// Reports the aircraft to the flight-service server: once a second it POSTs a JSON object
    /// with the station identity (UASID, ManufactureID, OrderID) and, while the link state can be
    /// read, the aircraft position and state, to Url.
    /// </summary>
    public static class HttpPostThread
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static string Url;
        public static string UASID;
        public static string ManufactureID;
        public static string OrderID;

        static Thread thread;
        /// <summary>
        /// Marked volatile so the loop thread sees the write made by Stop.
        /// </summary>
        static volatile bool run;
        static readonly ManualResetEvent stopping = new ManualResetEvent(false);

        public static void Start()
        {
            if (run)
                return;
            run = true;
            // Clears a Set left by an earlier Stop; otherwise WaitOne would return at once and
            // posts would run back to back.
            stopping.Reset();
            thread = new Thread(PostLoop) { IsBackground = true, Name = "HttpPostThread" };
            thread.Start();
        }

        public static void Stop()
        {
            run = false;
            stopping.Set();
            // Waits at most 3000 ms and then returns anyway; a background thread does not keep the
            // process alive.
            thread?.Join(3000);
            thread = null;
        }

        static void PostLoop()
        {
            while (run)
            {
                StringBuilder json = new StringBuilder("{");
                Field(json, "UASID", UASID);
                Field(json, "ManufactureID", ManufactureID);
                Field(json, "OrderID", OrderID);
                Field(json, "Time", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
                try
                {
                    AppendState(json);
                }
                catch (Exception ex)
                {
                    // A failure here, such as having no link, only drops the aircraft fields; the
                    // identity fields are still posted.
                    log.Debug("no aircraft state: " + ex.Message);
                }
                // Turns the trailing comma into the brace, e.g. …"Armed":true, becomes
                // …"Armed":true}.
                json[json.Length - 1] = '}';
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Proxy = null;
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        client.Encoding = Encoding.UTF8;
                        client.UploadString(Url, "POST", json.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including an unset Url, is logged, and the loop goes on to the
                    // next pass.
                    log.Error("http post to " + Url + " failed: " + ex.Message);
                }
                // Posts are one second plus the POST time apart.
                stopping.WaitOne(1000);
            }
        }

        /// <summary>
        /// Kept out of PostLoop so the loop runs even where the link classes cannot load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppendState(StringBuilder json)
        {
            var cs = CStaticApp.comPort.MAV.cs;
            Number(json, "Lat", cs.lat);
            Number(json, "Lng", cs.lng);
            Number(json, "Alt", cs.alt);
            Number(json, "GroundSpeed", cs.groundspeed);
            Number(json, "Heading", cs.yaw);
            json.Append("\"Armed\":").Append(cs.armed ? "true" : "false").Append(',');
        }

        static void Field(StringBuilder json, string name, string value)
        {
            // Backslashes are escaped before quotes so the backslashes added for quotes are not
            // doubled; a"b\c becomes a\"b\\c.
            json.Append('"').Append(name).Append("\":");
            if (value == null)
                json.Append("null,");
            else
                json.Append('"').Append(value.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\",");
        }

        static void Number(StringBuilder json, string name, double value)
        {
            // "R" with the invariant culture writes a dot decimal that parses back to the same
            // value.
            json.Append('"').Append(name).Append("\":").Append(value.ToString("R", CultureInfo.InvariantCulture)).Append(',');
        }
    }
}
