// Stand-in for the station's update servers: the GCS release host (UpdateHelper, WPFUpdateGcsWindow:
// download/<type>/UAVReleaseList.xml and <type>_<version>_CH.exe) and the updater/firmware host
// (Constants.UPDATE_URL, UpdateFirmwareDialog: UAV_firmware/firmware_version.txt and UAV_<version>.bin).
// An HTTP server of the files in one folder (URL path = path under the folder). A folder that has no
// UAVReleaseList.xml or firmware_version.txt gets one written from the newest installer or firmware
// file found there.
// Usage: UpdateServer <folder> [port=8080]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateFileServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string root;

        public string Url { get; }

        public UpdateFileServer(string folder, int port)
        {
            root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body = Answer(Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath));
                ctx.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                ctx.Response.Close();
            }
        }

        byte[] Answer(string urlPath)
        {
            string path = Path.GetFullPath(Path.Combine(root, urlPath.TrimStart('/')));
            if (!path.StartsWith(root))
                return null;
            if (File.Exists(path))
                return File.ReadAllBytes(path);
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                return null;
            if (Path.GetFileName(path) == "UAVReleaseList.xml")
            {
                string type = Path.GetFileName(dir);
                string ver = Newest(dir, type + "_", "_CH.exe");
                if (ver == null)
                    return null;
                string notes = Path.Combine(dir, type + "_" + ver + ".txt");
                return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ReleaseList>\r\n  <ProductType>" + SecurityElement.Escape(type)
                    + "</ProductType>\r\n  <ReleaseVersion>" + SecurityElement.Escape(ver) + "</ReleaseVersion>\r\n  <UpdateDescription>"
                    + (File.Exists(notes) ? SecurityElement.Escape(File.ReadAllText(notes)) : "") + "</UpdateDescription>\r\n</ReleaseList>\r\n");
            }
            if (Path.GetFileName(path) == "firmware_version.txt")
            {
                string ver = Newest(dir, "UAV_", ".bin");
                return ver == null ? null : Encoding.ASCII.GetBytes("lastest_version:" + ver + "\n");
            }
            return null;
        }

        /// <summary>
        /// The highest version v (dot-separated parts compared as numbers) of the files prefix + v + suffix in dir, or null.
        /// </summary>
        static string Newest(string dir, string prefix, string suffix)
        {
            return Directory.GetFiles(dir, prefix + "*" + suffix).Select(f => Path.GetFileName(f))
                .Select(n => n.Substring(prefix.Length, n.Length - prefix.Length - suffix.Length))
                .OrderBy(v => string.Join(".", v.Split('.').Select(p => p.PadLeft(20, '0')))).LastOrDefault();
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var server = new UpdateFileServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080);
            server.Start();
            Console.WriteLine("update server stand-in: " + server.Url + " serving " + args[0] + "; Enter quits");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
        }
    }
}
