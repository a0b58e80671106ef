using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using GMap.NET;
using UAV.Mission.Models;
using UAV.Utilities;
using Xunit;

namespace UAV.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void KmlDocumentWritesRouteAndPointAsKml()
        {
            var doc = new KmlDocument("flight_route");
            doc.CreateStyleNode("flight_route");
            doc.AddLineStyle("flight_route", "#ff0000ff", "3");
            doc.AddLine(new List<PointLatLngAlt> { new PointLatLngAlt(30.5, 114.25, 100), new PointLatLngAlt(30.6, 114.35, 120) },
                "name", "flight_route", altitudeMode.absolute);
            doc.AddPoint(new PointLatLngAlt(30.5, 114.25, 100), "S", "flight_route", altitudeMode.absolute);
            string path = Path.GetTempFileName();
            try
            {
                doc.Save(path);
                var xml = new XmlDocument();
                xml.Load(path);
                var ns = new XmlNamespaceManager(xml.NameTable);
                ns.AddNamespace("k", "http://www.opengis.net/kml/2.2");
                // KML coordinates are longitude first, then latitude, then altitude, with points
                // separated by spaces.
                Assert.Equal("114.25,30.5,100 114.35,30.6,120", xml.SelectSingleNode("//k:Placemark/k:LineString/k:coordinates", ns).InnerText);
                Assert.Equal("114.25,30.5,100", xml.SelectSingleNode("//k:Placemark[k:name='S']/k:Point/k:coordinates", ns).InnerText);
                // The style id is stored without '#', and styleUrl refers to it with a leading
                // '#'.
                Assert.Equal("ff0000ff", xml.SelectSingleNode("//k:Style[@id='flight_route']/k:LineStyle/k:color", ns).InnerText);
                Assert.Equal("#flight_route", xml.SelectSingleNode("//k:Placemark/k:styleUrl", ns).InnerText);
            }
            finally
            {
                // The temp file is removed even when an assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void RouteLinesRaiseTheChangedPropertyNameOnlyOnChange()
        {
            var names = new List<string>();
            PropertyChangedEventHandler h = (s, e) => names.Add(e.PropertyName);
            var line = new ModelsM.Line();
            var start = new UAV.valrelio.StartLine();
            var land = new UAV.valrelio.LandLine();
            line.PropertyChanged += h;
            start.PropertyChanged += h;
            land.PropertyChanged += h;
            line.hight = 150;
            // Assigning the same value again must raise nothing, so "hight" appears only once.
            line.hight = 150;
            start.takeoffAngle = 45;
            land.landingLoiterPointRadius = 220;
            Assert.Equal(new[] { "hight", "takeoffAngle", "landingLoiterPointRadius" }, names);
            // The copy constructor carries hight over.
            Assert.Equal(150, new ModelsM.Line(line).hight);
        }

        [Fact]
        public void LandLineBearingPutsTheLoiterCircleTangentToTheLandPoint()
        {
            var land = new UAV.valrelio.LandLine { lat = "0", lng = "0", landingLoiterPointRadius = 150, direction = 1 };
            var centre = new PointLatLngAlt(0, 0).newpos(90, 400);
            land.CalBearing(centre);
            // The centre is 400 m east with a 150 m radius, so the tangent runs asin(150 / 400) =
            // 22.02° off the bearing to the centre. Direction 1 adds this angle and direction 0
            // subtracts it.
            Assert.InRange(land.landingLoiterPointBearing, 90 + 22.02 - 0.5, 90 + 22.02 + 0.5);
            land.direction = 0;
            land.CalBearing(centre);
            Assert.InRange(land.landingLoiterPointBearing, 90 - 22.02 - 0.5, 90 - 22.02 + 0.5);
            // A centre closer than the radius counts as lying on the circle: 90° off the line.
            land.direction = 1;
            land.CalBearing(new PointLatLngAlt(0, 0).newpos(90, 100));
            Assert.InRange(land.landingLoiterPointBearing, 180 - 0.5, 180 + 0.5);
        }

        [Fact]
        public void RouteTurnsAreJoinedOnTheCircleAndFlownInItsDirection()
        {
            var a = new PointLatLngAlt(30, 114);
            // a to b runs 2000 m east, and b to c runs 2000 m south.
            var b = a.newpos(90, 2000);
            var c = b.newpos(180, 2000);
            var route = new List<FlightRoutePoint>();
            foreach (var p in new[] { a, b, c })
                route.Add(new FlightRoutePoint { Position = p, Radius = 200, Direction = 1, WapointType = 1 });
            var updater = new ListFlightRoutePointUpdater();
            updater.UpdateFlightRoute(route);
            var mid = updater.CurrentFlightRoute[1];
            // The turn on b's 200 m circle starts and ends one radius from b, within 5 m.
            Assert.InRange(PointLatLngAlt.GetDistance(mid.StartPoint, (PointLatLng)b), 195, 205);
            Assert.InRange(PointLatLngAlt.GetDistance(mid.EndPoint, (PointLatLng)b), 195, 205);
            // heading east, then south: a quarter turn clockwise
            Assert.InRange(mid.EndAngle - mid.StartAngle, 89, 91);
            // counter-clockwise between clockwise circles: three quarters the other way, plus the
            // tilt of both crossing tangents, asin(2 * 200 / 2000) each
            route[1].Direction = -1;
            updater.UpdateFlightRoute(route);
            // 270 + 2 * asin(0.2) = 270 + 2 * 11.54 = 293.1, negative for counter-clockwise.
            Assert.InRange(mid.EndAngle - mid.StartAngle, -294, -292);
        }

        [Fact]
        public async System.Threading.Tasks.Task HttpPostThreadPostsTheStationIdentity()
        {
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // The static settings are set before Start so that the first post carries them.
                HttpPostThread.Url = "http://127.0.0.1:" + port + "/";
                HttpPostThread.UASID = "UAS-7";
                HttpPostThread.ManufactureID = "M1";
                HttpPostThread.OrderID = "P2FZ-1";
                HttpPostThread.Start();
                var ctx = await listener.GetContextAsync();
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                Assert.Equal("POST", ctx.Request.HttpMethod);
                // The response is closed before the assertions so the poster is never left waiting
                // on a failed test.
                ctx.Response.Close();
                Assert.Contains("\"UASID\":\"UAS-7\"", body);
                Assert.Contains("\"OrderID\":\"P2FZ-1\"", body);
            }
            finally
            {
                // HttpPostThread is static, so it is stopped even on failure to keep it out of
                // later tests.
                HttpPostThread.Stop();
                listener.Stop();
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task KmlAutoLoaderSendsTheKmlToThePeer()
        {
            // The peer must already be listening on the configured port before the loader starts
            // and sends.
            var peer = new TcpListener(IPAddress.Loopback, int.Parse(System.Configuration.ConfigurationManager.AppSettings["KMLAutoLoadPort"]));
            peer.Start();
            try
            {
                KmlAutoLoader.Start();
                KmlAutoLoader.SendWaypointKml(Encoding.UTF8.GetBytes("<kml/>"));
                using (var client = await peer.AcceptTcpClientAsync())
                    Assert.Equal("<kml/>", new StreamReader(client.GetStream()).ReadToEnd());
            }
            finally
            {
                KmlAutoLoader.Stop();
                peer.Stop();
            }
        }

        [Fact]
        public void ReleaseListComparesVersionsNumerically()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                Func<string, ReleaseList> make = v =>
                {
                    string f = Path.Combine(dir, v + ".xml");
                    File.WriteAllText(f, "<ReleaseList><ProductType>UAV</ProductType><ReleaseVersion>" + v
                        + "</ReleaseVersion><UpdateDescription>fixes</UpdateDescription></ReleaseList>");
                    return new ReleaseList(f);
                };
                // Versions compare part by part as numbers, so 9 < 10 in the third part although
                // "1.2.9" sorts after "1.2.10" as text.
                ReleaseList local = make("1.2.9.000100"), remote = make("1.2.10.000001");
                Assert.Equal("UAV", local.ProductType);
                Assert.True(local.Compare(remote) < 0);
                Assert.True(remote.Compare(local) > 0);
                // "000100" and "100" compare equal, so leading zeros do not count.
                Assert.Equal(0, local.Compare(make("1.2.9.100")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UserCamerasAreStoredAndHideNothingElse()
        {
            AerialCameras.AddOrReplace("Test Cam", 24, 6000, 4000, 23.5f, 15.6f);
            try
            {
                // Adding under an existing name replaces that entry.
                AerialCameras.AddOrReplace("Test Cam", 35, 6000, 4000, 23.5f, 15.6f);
                Assert.Equal(35f, AerialCameras.Find("Test Cam").focallen);
                // A built-in camera keeps its own focal length next to the user entry.
                Assert.Equal(25f, AerialCameras.Find("Sony A6000 25mm Lens").focallen);
            }
            finally
            {
                AerialCameras.Remove("Test Cam");
            }
            // After Remove, Find returns an entry whose name is null rather than null itself.
            Assert.Null(AerialCameras.Find("Test Cam").name);
        }

        static int FreePort()
        {
            // Port 0 lets the system choose an unused port, and the listener is stopped so the
            // caller can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
