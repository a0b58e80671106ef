using System;
using System.Configuration;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV
{
    /// <summary>
    /// Hands the current route KML to a viewer peer: each new KML is sent over a fresh TCP
    /// connection to KMLAutoLoadIP:KMLAutoLoadPort (appSettings) and the connection is closed, so
    /// the peer reads one document to end of stream. Only the newest KML waits to be sent.
    /// </summary>
    public static class KmlAutoLoader
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static readonly object locker = new object();
        static readonly AutoResetEvent pending = new AutoResetEvent(false);
        static byte[] nextKml;
        static Thread thread;
        static volatile bool run;
        static string host;
        static int port;

        /// <summary>
        /// Throws when the address settings are missing or not valid.
        /// </summary>
        public static void Start()
        {
            host = ConfigurationManager.AppSettings["KMLAutoLoadIP"];
            port = int.Parse(ConfigurationManager.AppSettings["KMLAutoLoadPort"]);
            if (string.IsNullOrWhiteSpace(host))
                throw new ConfigurationErrorsException("KMLAutoLoadIP is not set");
            if (run)
                return;
            run = true;
            thread = new Thread(SendLoop) { IsBackground = true, Name = "KmlAutoLoader" };
            thread.Start();
        }

        public static void Stop()
        {
            run = false;
            pending.Set();
            thread?.Join(2000);
            thread = null;
        }

        /// <summary>
        /// Ignored while the loader is not started.
        /// </summary>
        public static void SendWaypointKml(byte[] kml)
        {
            if (!run)
                return;
            lock (locker)
                nextKml = kml;
            pending.Set();
        }

        static void SendLoop()
        {
            while (run)
            {
                pending.WaitOne();
                byte[] kml;
                lock (locker)
                {
                    kml = nextKml;
                    nextKml = null;
                }
                if (kml == null || !run)
                    continue;
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(host, port);
                        NetworkStream stream = client.GetStream();
                        stream.Write(kml, 0, kml.Length);
                        stream.Flush();
                    }
                }
                catch (Exception ex)
                {
                    log.Error("kml send to " + host + ":" + port + " failed: " + ex.Message);
                }
            }
        }
    }
}
