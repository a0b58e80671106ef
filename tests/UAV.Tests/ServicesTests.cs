/*
 * Integration tests that start local servers on the loopback ports named in the test config and
 * run the application's account query, GCS update check and firmware download against them. Each
 * test writes its inputs to temporary files or folders, starts a server, asserts, and in finally
 * stops the server and deletes what it wrote. The alias names the assembly holding
 * FlightServiceServer, whose types are reached through FlightServiceStub::.
 */
extern alias FlightServiceStub;
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace UAV.Tests
{
    public class ServicesTests
    {
        // The test config (App.config) points each address setting at a loopback port.
        static int SettingPort(string key)
        {
            // Only the port is taken; the server listens there, so it is reached at the address
            // the setting gives. A missing setting makes the Uri constructor throw.
            return new Uri(ConfigurationManager.AppSettings[key]).Port;
        }

        [Fact]
        public void AccountQueryReturnsTheRecordOfAKnownFmuIdAndNullForAnUnknownOne()
        {
            // A CSV table with a header row and one record whose FcNum is the id queried below.
            string table = Path.GetTempFileName();
            File.WriteAllLines(table, new[] { "FcNum,UserName,LastMileage,SurplusMileage", "A1B2C3D4E5F6,pilot,12,88" });
            var service = new FlightServiceStub::FlightService.FlightServiceServer(table, SettingPort("FlightServiceUrl"));
            service.Start();
            try
            {
                var record = new ApiTest().getUserMessageByFmuId("A1B2C3D4E5F6");
                Assert.Equal("pilot", record.UserName);
                Assert.Equal("88", record.SurplusMileage);
                // An id with no row gives null rather than an empty record.
                Assert.Null(new ApiTest().getUserMessageByFmuId("000000000000"));
            }
            finally
            {
                // Runs even when an assertion fails, so the port is freed for the other tests.
                service.Stop();
                File.Delete(table);
            }
        }

        [Fact]
        public void GcsUpdateCheckReportsANewerReleaseAndNoUpdateForTheSameOne()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Files sit under download/<type>. The server builds UAVReleaseList.xml from the
            // newest installer and writes an empty description, because there is no notes file.
            string remote = Path.Combine(root, "download", "UAVX");
            Directory.CreateDirectory(remote);
            File.WriteAllText(Path.Combine(remote, "UAVX_1.2.9.0_CH.exe"), "old installer");
            File.WriteAllText(Path.Combine(remote, "UAVX_1.2.10.0_CH.exe"), "installer");
            // The local release file gives the installed version that the check compares with the
            // remote one.
            string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdateHelper.ReleaseConfigFileName);
            var server = new UpdateServer.UpdateFileServer(root, SettingPort("ReleaseServer"));
            server.Start();
            try
            {
                File.WriteAllText(local, "<ReleaseList><ProductType>UAVX</ProductType><ReleaseVersion>1.2.9.0</ReleaseVersion></ReleaseList>");
                Assert.True(UpdateHelper.CheckForNewGcsVersion(out string version, out string description, out string type));
                Assert.Equal("1.2.10.0", version);
                File.WriteAllText(local, "<ReleaseList><ProductType>UAVX</ProductType><ReleaseVersion>1.2.10.0</ReleaseVersion></ReleaseList>");
                // An equal local and remote version must report no update.
                Assert.False(UpdateHelper.CheckForNewGcsVersion(out version, out description, out type));
            }
            finally
            {
                server.Stop();
                File.Delete(local);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FirmwareDownloadReplacesTheLeftoverOfALongerDownload()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Only UAV_2.0.bin is present, so the served firmware_version.txt names version 2.0.
            Directory.CreateDirectory(Path.Combine(root, "UAV_firmware"));
            File.WriteAllText(Path.Combine(root, "UAV_firmware", "UAV_2.0.bin"), "new image");
            string local = Path.Combine(System.Windows.Forms.Application.StartupPath, "firmware");
            Directory.CreateDirectory(local);
            // This leftover is longer than "new image". If the download overwrote it without
            // truncating, its tail would remain and the comparison below would fail.
            File.WriteAllText(Path.Combine(local, "firmware.tmp"), "a longer image left by a cancelled download");
            var server = new UpdateServer.UpdateFileServer(root, SettingPort("UpdateUrl"));
            server.Start();
            try
            {
                // GetUninitializedObject creates the dialog without running any constructor. The
                // private download method is then invoked by reflection with the version name.
                var dialog = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UpdateFirmwareDialog));
                typeof(UpdateFirmwareDialog).GetMethod("downloadNewVersionFirmware", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dialog, new object[] { "UAV_2.0" });
                Assert.Equal("new image", File.ReadAllText(Path.Combine(local, "UAV_2.0.bin")));
            }
            finally
            {
                server.Stop();
                // Removes the whole firmware folder, including the downloaded image.
                Directory.Delete(local, true);
                Directory.Delete(root, true);
            }
        }
    }
}
