using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV.Utilities
{
    /// <summary>
    /// ADS-B client: reads SBS-1 (BaseStation) CSV lines from server:serverport over TCP and keeps
    /// the last known position of each aircraft. No server set means no connection.
    /// </summary>
    public class adsb
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static string server = "";
        public static int serverport = 30003;

        /// <summary>raised with the updated PointLatLngAlt as sender; Tag is the ICAO address</summary>
        public static event EventHandler UpdatePlanePosition;

        /// <summary>ICAO hex address → last position, altitude in metres</summary>
        public static readonly Dictionary<string, PointLatLngAlt> Planes = new Dictionary<string, PointLatLngAlt>();

        static bool run;
        static Thread thread;
        static TcpClient client;

        public adsb()
        {
            if (thread != null && thread.IsAlive)
                return;
            run = true;
            thread = new Thread(TryConnect) { IsBackground = true, Name = "ADSB" };
            thread.Start();
        }

        public static void Stop()
        {
            run = false;
            try
            {
                if (client != null)
                    client.Close();
            }
            catch { }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(2000);
            thread = null;
        }

        static void TryConnect()
        {
            while (run)
            {
                // read each pass, so a server set after construction is picked up
                if (string.IsNullOrEmpty(server))
                {
                    Thread.Sleep(1000);
                    continue;
                }
                try
                {
                    using (client = new TcpClient(server, serverport))
                    using (var reader = new StreamReader(client.GetStream()))
                    {
                        log.Info("adsb connected " + server + ":" + serverport);
                        string line;
                        while (run && (line = reader.ReadLine()) != null)
                            ProcessLine(line);
                    }
                }
                catch (Exception ex)
                {
                    if (run)
                        log.Info("adsb " + ex.Message);
                }
                client = null;
                for (int i = 0; i < 50 && run; i++)
                    Thread.Sleep(100);
            }
        }

        /// <summary>
        /// MSG,3 (airborne position) lines: field 4 ICAO hex, 11 altitude ft, 14 lat, 15 lng.
        /// Returns the updated plane, or null for any other line.
        /// </summary>
        public static PointLatLngAlt ProcessLine(string line)
        {
            string[] f = line.Split(',');
            if (f.Length < 16 || f[0] != "MSG" || f[1] != "3")
                return null;

            double altft, lat, lng;
            if (!double.TryParse(f[14], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                !double.TryParse(f[15], NumberStyles.Float, CultureInfo.InvariantCulture, out lng))
                return null;
            double.TryParse(f[11], NumberStyles.Float, CultureInfo.InvariantCulture, out altft);

            var plane = new PointLatLngAlt(lat, lng, altft * 0.3048, f[4]);
            lock (Planes)
                Planes[f[4]] = plane;
            UpdatePlanePosition?.Invoke(plane, EventArgs.Empty);
            return plane;
        }
    }
}
