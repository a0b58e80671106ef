using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using log4net;

namespace UAV
{
    /// <summary>
    /// Terrain heights from SRTM .hgt tiles (1 or 3 arc-second, big-endian int16, -32768 = void)
    /// kept in datadirectory. A missing tile is fetched in the background from the server chosen by
    /// currentServer; its base URL is the appSettings key "SrtmServer_" + server name, and an empty
    /// value means no download.
    /// </summary>
    public static class srtm
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public enum tiletype
        {
            valid,
            invalid,
            ocean,
            missing,
            outside,
            socket,
            unavailable
        }

        public enum SRTMSERVER
        {
            MainServer,
            StandbyServer2,
            StandbyServer3,
            StandbyServer4
        }

        public static string datadirectory = "." + Path.DirectorySeparatorChar + "srtm";

        static SRTMSERVER _currentServer = SRTMSERVER.MainServer;

        /// <summary>
        /// Changing the server forgets earlier failed downloads so they are tried again.
        /// </summary>
        public static SRTMSERVER currentServer
        {
            get { return _currentServer; }
            set
            {
                lock (locker)
                {
                    _currentServer = value;
                    downloadstate.Clear();
                }
            }
        }

        /// <summary>
        /// Display name of each server (the menu translates these names).
        /// </summary>
        public static Dictionary<SRTMSERVER, string> srtmservername = new Dictionary<SRTMSERVER, string>()
        {
            { SRTMSERVER.MainServer, "MainServer" },
            { SRTMSERVER.StandbyServer2, "StandbyServer2" },
            { SRTMSERVER.StandbyServer3, "StandbyServer3" },
            { SRTMSERVER.StandbyServer4, "StandbyServer4" },
        };

        const int MaxCachedTiles = 8;
        static readonly object locker = new object();
        static readonly Dictionary<string, short[]> cache = new Dictionary<string, short[]>();
        static readonly LinkedList<string> cacheorder = new LinkedList<string>();
        /// <summary>tiles being downloaded, and the result of finished downloads that found no file</summary>
        static readonly Dictionary<string, tiletype> downloadstate = new Dictionary<string, tiletype>();

        /// <summary>
        /// Height in metres at lat/lng, bilinear between the four surrounding samples. zoom is
        /// accepted for the callers and not used.
        /// </summary>
        public static tiletype getAltitude(out double alt, double lat, double lng, int zoom = 0)
        {
            alt = 0;
            if (double.IsNaN(lat) || double.IsNaN(lng) || lat < -90 || lat > 90 || lng < -180 || lng > 180)
                return tiletype.invalid;
            if (lat >= 60 || lat < -56)
                return tiletype.outside;

            int tlat = (int)Math.Floor(lat);
            int tlng = (int)Math.Floor(lng);
            if (tlng == 180)
                tlng = 179;
            string name = TileName(tlat, tlng);

            short[] data;
            tiletype state = GetTile(name, out data);
            if (state != tiletype.valid)
                return state;

            int size = (int)Math.Sqrt(data.Length);
            double x = (lng - tlng) * (size - 1);
            double y = (tlat + 1 - lat) * (size - 1);
            int x0 = Math.Min((int)x, size - 2);
            int y0 = Math.Min((int)y, size - 2);
            double fx = x - x0;
            double fy = y - y0;

            short h00 = data[y0 * size + x0];
            short h01 = data[y0 * size + x0 + 1];
            short h10 = data[(y0 + 1) * size + x0];
            short h11 = data[(y0 + 1) * size + x0 + 1];
            if (h00 == short.MinValue || h01 == short.MinValue || h10 == short.MinValue || h11 == short.MinValue)
                return tiletype.invalid;

            alt = (h00 * (1 - fx) + h01 * fx) * (1 - fy) + (h10 * (1 - fx) + h11 * fx) * fy;
            return tiletype.valid;
        }

        /// <summary>
        /// "N34W118" for the tile whose south-west corner is 34N 118W.
        /// </summary>
        static string TileName(int lat, int lng)
        {
            return (lat >= 0 ? "N" : "S") + Math.Abs(lat).ToString("00") + (lng >= 0 ? "E" : "W") + Math.Abs(lng).ToString("000");
        }

        static tiletype GetTile(string name, out short[] data)
        {
            lock (locker)
            {
                if (cache.TryGetValue(name, out data))
                {
                    cacheorder.Remove(name);
                    cacheorder.AddFirst(name);
                    return tiletype.valid;
                }

                string file = Path.Combine(datadirectory ?? "", name + ".hgt");
                if (!File.Exists(file))
                {
                    tiletype state;
                    if (downloadstate.TryGetValue(name, out state))
                        return state;
                    StartDownload(name, file);
                    return tiletype.missing;
                }

                byte[] raw;
                try
                {
                    raw = File.ReadAllBytes(file);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    return tiletype.unavailable;
                }
                int size = (int)Math.Sqrt(raw.Length / 2);
                if (size < 2 || size * size * 2 != raw.Length)
                    return tiletype.unavailable;

                data = new short[size * size];
                for (int i = 0; i < data.Length; i++)
                    data[i] = (short)((raw[i * 2] << 8) | raw[i * 2 + 1]);

                cache[name] = data;
                cacheorder.AddFirst(name);
                while (cacheorder.Count > MaxCachedTiles)
                {
                    cache.Remove(cacheorder.Last.Value);
                    cacheorder.RemoveLast();
                }
                return tiletype.valid;
            }
        }

        /// <summary>
        /// Called under locker. Fetches {server}/{name}.hgt into datadirectory on a pool thread;
        /// while it runs the tile reads as missing. A 404 marks the tile ocean (SRTM has no tiles
        /// over open water), another failure marks it socket.
        /// </summary>
        static void StartDownload(string name, string file)
        {
            string server = ConfigurationManager.AppSettings["SrtmServer_" + currentServer];
            if (string.IsNullOrEmpty(server))
                return;

            downloadstate[name] = tiletype.missing;
            string url = server.TrimEnd('/') + "/" + name + ".hgt";
            ThreadPool.QueueUserWorkItem(delegate
            {
                tiletype result = tiletype.socket;
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                    string tmp = file + ".part";
                    using (var client = new WebClient())
                        client.DownloadFile(url, tmp);
                    if (File.Exists(file))
                        File.Delete(file);
                    File.Move(tmp, file);
                    result = tiletype.valid;
                }
                catch (WebException ex)
                {
                    var resp = ex.Response as HttpWebResponse;
                    if (resp != null && resp.StatusCode == HttpStatusCode.NotFound)
                        result = tiletype.ocean;
                    log.Info("srtm download " + url + " " + ex.Message);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                lock (locker)
                {
                    if (result == tiletype.valid)
                        downloadstate.Remove(name);
                    else
                        downloadstate[name] = result;
                }
            });
        }
    }
}
