using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Runs EniBuilder.exe on one slave whose description (Data/TestDI8.xml) gets an Eeprom element.
    /// </summary>
    public class EcEsiInfoEepromTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EcEsiInfoEepromTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void An_eeprom_without_config_data_is_reported_and_the_eni_is_still_built()
        {
            string esiDir = Path.Combine(_dir, "esi"), eni = Path.Combine(_dir, "eni.xml"), config = Path.Combine(_dir, "config.xml");
            Directory.CreateDirectory(esiDir);
            string esi = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "TestDI8.xml"));
            File.WriteAllText(Path.Combine(esiDir, "TestDI8.xml"), esi.Replace("</Device>", "<Eeprom><ByteSize>2048</ByteSize></Eeprom></Device>"));
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config>" +
                $"<Info><FileFormatVersion>1.0</FileFormatVersion><EniFileName>{eni}</EniFileName></Info>" +
                "<Master Name=\"TestMaster\"><CycleTime>1000</CycleTime></Master>" +
                "<Slave PhysAddr=\"1001\" Name=\"DI\"><Description><VendorId>#x00000999</VendorId><ProductCode>#x00001001</ProductCode>" +
                "<RevisionNo>#x00010000</RevisionNo></Description></Slave></Config>");

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "..", "186_EniBuilder", "bin", "Debug", "net48", "EniBuilder.exe"));
            var info = new ProcessStartInfo("mono", $"\"{exe}\" \"{config}\" \"/APPDATA={Path.Combine(_dir, "app")}\" \"/EsiPath={esiDir}{Path.DirectorySeparatorChar}\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            string err;
            using (var p = Process.Start(info))
            {
                err = p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
            }

            Assert.Contains("Eeprom.ConfigData", err);
            Assert.True(File.Exists(eni));
        }
    }
}
