using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace RefreshIndexTable.Tests
{
    /// <summary>
    /// Runs RefreshIndexTable.exe on a device data folder made for the run.
    /// </summary>
    public class RefreshIndexTableTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "RefreshIndexTable." + Guid.NewGuid().ToString("N"), "DeviceData");

        public RefreshIndexTableTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "DDF", "0006"));
            File.WriteAllText(Path.Combine(root, "DDF", "0006", "000612AB.xml"),
@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1.2"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent ProdCate=""Inverter Drive"" ProdClass=""VFD"" ProdCode=""0x12AB"" ProdSeries=""MS300"" ProdType=""VFD9A0MS23"" />
    <ProdDescr ProdFuncName=""Inverter"" ProdDescrName=""Drive"" ProdDescrName_CHS=""Drive"" ProdDescrName_CHT=""Drive"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group /><Param Endian=""0""><Param-1 Field=""3"" Name=""Speed"" /></Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00""><Port DefPCCommPortId=""1"">
    <Port-1 Id=""1"" Name=""RS-485"" IsFwdEnb=""0"" IsPortScanEnb=""1""><Item-1 InterfaceType=""RS485"" ProtocolType=""Modbus"" /></Port-1>
  </Port></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
</DDF>");
            File.WriteAllText(Path.Combine(root, "DDF", "Device.xml"), @"<Product Version=""1.0.0.0"" InstalledModule=""0"" />");

            var canFolder = Path.Combine(root, "EDS", "CANopen");
            Directory.CreateDirectory(Path.Combine(canFolder, "Index_Table"));
            File.WriteAllText(Path.Combine(canFolder, new string('A', 32) + ".eds"),
                "[DeviceInfo]\nVendorName=Vendor A\nVendorNumber=0x1DD\nProductName=IO Slave\nProductNumber=0x100\nRevisionNumber=0x10001\n\n[1000]\nDefaultValue=0x191\n");
            File.WriteAllText(Path.Combine(canFolder, "short.eds"), "[DeviceInfo]\nVendorNumber=0x2\nProductName=Skipped\n");
            File.WriteAllText(Path.Combine(canFolder, "Index_Table", "ProdCatalog.edsit"), @"<ProdCatalog Version=""1.0.0.0"" />");

            var eipFolder = Path.Combine(root, "EDS", "EtherNetIP");
            Directory.CreateDirectory(Path.Combine(eipFolder, "Index_Table"));
            File.WriteAllText(Path.Combine(eipFolder, "adapter.eds"),
                "[Device]\nVendCode = 799;\nVendName = \"Vendor B\";\nProdType = 12;\nProdTypeStr = \"Communications Adapter\";\nProdCode = 5;\nMajRev = 1;\nMinRev = 2;\nProdName = \"Adapter\";\n");
            File.WriteAllText(Path.Combine(eipFolder, "Index_Table", "ProdCatalog.edsit"), @"<ProdCatalog Version=""2.3.0.0"" />");
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(root), true);
        }

        private static int Run(string input, out string output, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RefreshIndexTable.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private string Index(params string[] path)
        {
            return XElement.Load(Path.Combine(new[] { root }.Concat(path).ToArray())).ToString();
        }

        [Fact]
        public void FourArguments_RebuildTheAskedIndexesAndBumpTheirVersion()
        {
            Assert.Equal(1, Run("", out _, "0", root, "7", "4"));

            var device = XElement.Load(Path.Combine(root, "DDF", "Device.xml"));
            Assert.Equal("1.0.0.1", device.Attribute("Version").Value);
            Assert.Equal("000612AB", device.Descendants("Device").Single().Attribute("ddfName").Value);
            Assert.Equal("MS300", device.Element("ProdCate").Element("Series").Attribute("Name").Value);

            var can = XElement.Load(Path.Combine(root, "EDS", "CANopen", "Index_Table", "ProdCatalog.edsit"));
            Assert.Equal("1.0.0.1", can.Attribute("Version").Value);
            Assert.Equal("477", can.Element("ProdVendor").Attribute("ProdVendorCode").Value);
            Assert.Equal(new string('A', 32), can.Descendants("Eds").Single().Attribute("FileName").Value);

            var eip = XElement.Load(Path.Combine(root, "EDS", "EtherNetIP", "Index_Table", "ProdCatalog.edsit"));
            Assert.Equal("2.3.0.1", eip.Attribute("Version").Value);
            Assert.Equal("Communications Adapter", eip.Descendants("ProdClass").Single().Attribute("ClassName").Value);

            // Format 2 rebuilds only the CANopen index; version item 1 bumps the major version.
            Assert.Equal(1, Run("", out _, "0", root, "2", "1"));
            Assert.Equal("2.0.0.0", XElement.Load(Path.Combine(root, "EDS", "CANopen", "Index_Table", "ProdCatalog.edsit")).Attribute("Version").Value);
            Assert.Equal("2.3.0.1", XElement.Load(Path.Combine(root, "EDS", "EtherNetIP", "Index_Table", "ProdCatalog.edsit")).Attribute("Version").Value);
        }

        [Fact]
        public void Mode9_AsksRootFormatAndVersionOnTheConsole()
        {
            Assert.Equal(1, Run(root + "\n4\n4\n", out string output, "9"));

            Assert.Contains("Please input root path:", output);
            Assert.Equal("2.3.0.1", XElement.Load(Path.Combine(root, "EDS", "EtherNetIP", "Index_Table", "ProdCatalog.edsit")).Attribute("Version").Value);
            Assert.Equal("1.0.0.0", XElement.Load(Path.Combine(root, "DDF", "Device.xml")).Attribute("Version").Value);
        }

        [Fact]
        public void MissingRootFolder_SkipsTheRefresh()
        {
            // Main returns -1, which the system reports as the exit status 255.
            Assert.Equal(255, Run("", out string output, "0", Path.Combine(root, "missing"), "7", "1"));
            Assert.Contains("does not exist", output);
        }
    }
}
