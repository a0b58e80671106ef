using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UAV.Log;
using Xunit;
using ZedGraph;

namespace UAV.Tests
{
    public class FormsTests
    {
        /// <summary>
        /// WinForms under Mono needs an X display; when none is set a private Xvfb is started.
        /// </summary>
        static FormsTests()
        {
            if (Type.GetType("Mono.Runtime") == null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            int n = 90;
            while (File.Exists("/tmp/.X" + n + "-lock"))
                n++;
            var xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24") { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++)
                Thread.Sleep(50);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
            // Stopped (SIGTERM, so it removes its lock and socket) when the test domain or process ends.
            EventHandler stop = (s, e) =>
            {
                if (!xvfb.HasExited)
                    Process.Start("kill", xvfb.Id.ToString()).WaitForExit();
            };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
        }

        [Fact]
        public void UAVLogForm_PlotsEveryFieldOfAGcslogAtItsTimeStamp()
        {
            string path = Path.GetTempFileName();
            DateTime t0 = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
            using (var fs = File.Create(path))
            {
                for (int i = 0; i < 3; i++)
                {
                    ulong us = (ulong)(t0.AddSeconds(i) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10;
                    for (int k = 56; k >= 0; k -= 8)
                        fs.WriteByte((byte)(us >> k));
                    byte[] frame = MAVLink.GeneratePacket(new MAVLink.mavlink_vfr_hud_t { airspeed = 10 + i }, (byte)i, 1, 1);
                    fs.Write(frame, 0, frame.Length);
                    fs.WriteByte(0x55); // noise between records is skipped
                }
            }
            var form = new UAVLogForm();
            form.GetLogFileValidFields(path);

            var datappl = (Hashtable)typeof(UAVLogForm).GetField("datappl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            var airspeed = (PointPairList)datappl["airspeed mavlink_vfr_hud_t"];
            Assert.Equal(new double[] { 10, 11, 12 }, new[] { airspeed[0].Y, airspeed[1].Y, airspeed[2].Y });
            Assert.Equal(t0.AddSeconds(2), new XDate(airspeed[2].X).DateTime.ToUniversalTime(), TimeSpan.FromMilliseconds(1));
            Assert.Same(airspeed, datappl["airspeed mavlink_log_t"]);
            File.Delete(path);
        }

        [Fact]
        public void UAVLogForm_UntickingAFieldRemovesOnlyItsOwnCurve()
        {
            var form = new UAVLogForm();
            var pane = ((ZedGraphControl)typeof(UAVLogForm).GetField("zg1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).GraphPane;
            pane.AddCurve("ch1 log_t", new PointPairList(), System.Drawing.Color.Red);
            pane.AddCurve("ch10 log_t", new PointPairList(), System.Drawing.Color.Blue);
            var parent = new System.Windows.Forms.TreeNode("log");
            var ch1 = parent.Nodes.Add("ch1");
            typeof(UAVLogForm).GetMethod("treeView1_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form,
                new object[] { null, new System.Windows.Forms.TreeNodeMouseClickEventArgs(ch1, System.Windows.Forms.MouseButtons.Left, 1, 0, 0) });
            Assert.Equal(new[] { "ch10 log_t" }, pane.CurveList.ConvertAll(c => c.Label.Text).ToArray());
        }

        [Fact]
        public void BinDownloadMavLinkDeveloper_MeasuresTheCamLayoutFromACamRecord()
        {
            // An FMT record (89 bytes) first, then a 41-byte CAM record (type 0x8c) and the next header.
            var log = new MemoryStream();
            log.Write(new byte[] { 0x45, 0xF4, 0x80 }, 0, 3);
            log.Write(new byte[86], 0, 86);
            log.Write(new byte[] { 0x45, 0xF4, 0x8C }, 0, 3);
            log.Write(new byte[38], 0, 38);
            log.Write(new byte[] { 0x45, 0xF4, 0x01 }, 0, 3);
            var form = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(BinDownloadMavLinkDeveloper));
            typeof(BinDownloadMavLinkDeveloper).GetMethod("GetTimeFormat", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { log });
            Assert.True((bool)typeof(BinDownloadMavLinkDeveloper).GetField("utcTimeFormat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
            Assert.Equal(0, log.Position);
        }

        [Fact]
        public void LogBrowse_PlotsAFieldAgainstItsTimeColumn()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[]
            {
                "ATT, 100, 1.0, 2.0",
                "FMT, 128, 89, FMT, BBnNZ, Type,Length,Name,Format,Columns",
                "FMT, 35, 19, ATT, Qff, TimeUS,Roll,Pitch",
                "ATT, 1500000, 1.5, 3",
                "ATT, 2000000, nan?, 4",
                "ATT, 2500000, -2.25, 5",
            });
            var form = new LogBrowse();
            form.LoadLog(path);

            PointPairList roll = form.GetSeries("ATT", "Roll");
            Assert.Equal(new double[] { 1.5, 2.5 }, new[] { roll[0].X, roll[1].X });
            Assert.Equal(new double[] { 1.5, -2.25 }, new[] { roll[0].Y, roll[1].Y });
            File.Delete(path);
        }
    }
}
