using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Runs EniBuilder.exe on one EoE slave (Data/TestEoE.xml) whose configuration sets the virtual MAC address.
    /// </summary>
    public class EcEniSlaveEoeTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EcEniSlaveEoeTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void A_virtual_mac_address_with_extra_spaces_goes_into_the_eoe_init_command()
        {
            string esiDir = Path.Combine(_dir, "esi"), eni = Path.Combine(_dir, "eni.xml"), config = Path.Combine(_dir, "config.xml");
            Directory.CreateDirectory(esiDir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "TestEoE.xml"), Path.Combine(esiDir, "TestEoE.xml"));
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config>" +
                $"<Info><FileFormatVersion>1.0</FileFormatVersion><EniFileName>{eni}</EniFileName></Info>" +
                "<Master Name=\"TestMaster\"><CycleTime>1000</CycleTime></Master>" +
                "<Slave PhysAddr=\"1001\" Name=\"EOE\"><Description><VendorId>#x00000999</VendorId><ProductCode>#x00001004</ProductCode>" +
                "<RevisionNo>#x00010000</RevisionNo></Description><EoE><VirtualMacAddress>02 00 00 00 03  E9 </VirtualMacAddress></EoE></Slave></Config>");

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "..", "186_EniBuilder", "bin", "Debug", "net48", "EniBuilder.exe"));
            var info = new ProcessStartInfo("mono", $"\"{exe}\" \"{config}\" \"/APPDATA={Path.Combine(_dir, "app")}\" \"/EsiPath={esiDir}{Path.DirectorySeparatorChar}\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(info))
            {
                p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
            }

            var data = (string)XDocument.Load(eni).Descendants("EoE").Elements("InitCmds").Elements("InitCmd").Single().Element("Data");
            Assert.Contains("0200000003e9", data.ToLowerInvariant());
        }
    }
}
