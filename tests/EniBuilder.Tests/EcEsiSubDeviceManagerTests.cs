using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Builds the ESI cache with EniBuilder.exe from Data/TestSubDevices.xml, whose master devices
    /// describe their sub devices, and reads the port physics the cache aggregates for them.
    /// </summary>
    public class EcEsiSubDeviceManagerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EcEsiSubDeviceManagerTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void Sub_devices_sit_on_the_ports_their_master_names_and_one_without_physics_is_passed_over()
        {
            string esiDir = Path.Combine(_dir, "esi"), cache = Path.Combine(_dir, "cache.xml"), config = Path.Combine(_dir, "config.xml");
            Directory.CreateDirectory(esiDir);
            foreach (var esi in new[] { "TestDI8.xml", "TestSubDevices.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", esi), Path.Combine(esiDir, esi));
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config>" +
                $"<Info><FileFormatVersion>1.0</FileFormatVersion><EniFileName>{Path.Combine(_dir, "eni.xml")}</EniFileName></Info>" +
                "<Master Name=\"TestMaster\"><CycleTime>1000</CycleTime></Master><Slave PhysAddr=\"1001\" Name=\"DI\"><Description>" +
                "<VendorId>#x00000999</VendorId><ProductCode>#x00001001</ProductCode><RevisionNo>#x00010000</RevisionNo></Description></Slave></Config>");

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "..", "186_EniBuilder", "bin", "Debug", "net48", "EniBuilder.exe"));
            var info = new ProcessStartInfo("mono", $"\"{exe}\" \"{config}\" \"/APPDATA={Path.Combine(_dir, "app")}\" \"/EsiPath={esiDir}{Path.DirectorySeparatorChar}\" \"/EsiCacheFilePath={cache}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                err.Wait();
            }

            var devices = XDocument.Load(cache).Root.Elements("Device").ToDictionary(d => (string)d.Element("Name"));
            // TM's sub device is on ESI port 2 as its row says, so port 1 stays open ('K') and the sub device adds its 'Y'.
            Assert.Equal("YKY", (string)devices["TM"].Element("AggregatePhysics"));
            Assert.Equal("YY", (string)devices["TN"].Element("AggregatePhysics"));
        }
    }
}
