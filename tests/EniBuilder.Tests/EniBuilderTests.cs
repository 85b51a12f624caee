using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Runs EniBuilder.exe on a network of two slaves (an 8 bit input and an 8 bit output device)
    /// whose descriptions stand in Data/.
    /// </summary>
    public class EniBuilderTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EniBuilderTests_" + Guid.NewGuid().ToString("N"));
        private string AppData => Path.Combine(_dir, "app");
        private string EsiDir => Path.Combine(_dir, "esi");
        private string EniFile => Path.Combine(_dir, "out", "eni.xml");

        public EniBuilderTests()
        {
            Directory.CreateDirectory(EsiDir);
            Directory.CreateDirectory(Path.Combine(_dir, "out"));
            foreach (var esi in new[] { "TestDI8.xml", "TestDO8.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", esi), Path.Combine(EsiDir, esi));
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private string WriteConfig(uint doProductCode = 0x1002)
        {
            string slave(uint addr, string name, uint product, string prev) =>
                $"<Slave PhysAddr=\"{addr}\" Name=\"{name}\"><Description><VendorId>#x00000999</VendorId>" +
                $"<ProductCode>#x{product:x8}</ProductCode><RevisionNo>#x00010000</RevisionNo></Description>{prev}</Slave>";
            string config = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config>" +
                $"<Info><FileFormatVersion>1.0</FileFormatVersion><EniFileName>{EniFile}</EniFileName></Info>" +
                "<Master Name=\"TestMaster\"><CycleTime>1000</CycleTime></Master>" +
                slave(1001, "DI", 0x1001, "") +
                slave(1002, "DO", doProductCode, "<PreviousPort><PhysAddr>1001</PhysAddr><Port>B</Port></PreviousPort>") +
                "</Config>";
            string path = Path.Combine(_dir, "config.xml");
            File.WriteAllText(path, config);
            return path;
        }

        private static (string Out, string Err, int Code) Run(params string[] args)
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "..", "186_EniBuilder", "bin", "Debug", "net48", "EniBuilder.exe"));
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                return (output, err.Result, p.ExitCode);
            }
        }

        private string[] AppAndEsi => new[] { "/APPDATA=" + AppData, "/EsiPath=" + EsiDir + Path.DirectorySeparatorChar };

        private XElement ProcessImageVariable(string name) =>
            XDocument.Load(EniFile).Descendants("ProcessImage").Descendants("Variable").Single(v => (string)v.Element("Name") == name);

        [Fact]
        public void Builds_the_eni_with_the_master_and_both_slaves_with_their_process_data()
        {
            Run(new[] { WriteConfig() }.Concat(AppAndEsi).ToArray());

            var config = XDocument.Load(EniFile).Root.Element("Config");
            Assert.Equal("TestMaster", (string)config.Element("Master").Element("Info").Element("Name"));
            var slaves = config.Elements("Slave").ToDictionary(s => (string)s.Element("Info").Element("Name"));
            Assert.Equal(new[] { "DI", "DO" }, slaves.Keys.OrderBy(k => k));
            Assert.Equal("1001", (string)slaves["DO"].Element("PreviousPort").Element("PhysAddr"));
            var txPdo = slaves["DI"].Element("ProcessData").Element("TxPdo");
            Assert.Equal("#x1a00", (string)txPdo.Element("Index"));
            Assert.Equal("Input", (string)txPdo.Element("Entry").Element("Name"));
            var rxPdo = slaves["DO"].Element("ProcessData").Element("RxPdo");
            Assert.Equal("#x1600", (string)rxPdo.Element("Index"));
            Assert.Equal("Outputs", (string)slaves["DO"].Element("ProcessData").Element("Sm0").Element("Type"));
            Assert.Equal("8", (string)ProcessImageVariable("DI.Inputs.Input").Element("BitSize"));
            Assert.Equal("8", (string)ProcessImageVariable("DO.Outputs.Output").Element("BitSize"));
        }

        [Fact]
        public void APPDATA_holds_the_default_esi_folder_the_esi_cache_and_the_log()
        {
            Directory.Move(EsiDir, Path.Combine(_dir, "EtherCAT"));
            Directory.CreateDirectory(AppData);
            Directory.Move(Path.Combine(_dir, "EtherCAT"), Path.Combine(AppData, "EtherCAT"));

            Run(WriteConfig(), "/APPDATA=" + AppData);

            Assert.True(File.Exists(EniFile));
            Assert.True(File.Exists(Path.Combine(AppData, "ESICache.xml")));
            Assert.True(File.Exists(Path.Combine(AppData, "EniBuilder.log")));
        }

        [Fact]
        public void EsiPath_is_where_the_slave_descriptions_are_read()
        {
            string config = WriteConfig();
            var without = Run(config, "/APPDATA=" + AppData);
            Assert.False(File.Exists(EniFile));
            Assert.Contains("No ESI device found for slave 1001", without.Err);

            Run(config, "/APPDATA=" + AppData, "/EsiCacheFilePath=" + Path.Combine(_dir, "cache2.xml"), "/EsiPath=" + EsiDir + Path.DirectorySeparatorChar);
            Assert.True(File.Exists(EniFile));
        }

        [Fact]
        public void EsiCacheFilePath_moves_the_esi_cache()
        {
            string cache = Path.Combine(_dir, "mycache.xml");
            Run(new[] { WriteConfig(), "/EsiCacheFilePath=" + cache }.Concat(AppAndEsi).ToArray());

            Assert.True(File.Exists(cache));
            Assert.Contains("TestDI8.xml", File.ReadAllText(cache));
            Assert.False(File.Exists(Path.Combine(AppData, "ESICache.xml")));
        }

        [Fact]
        public void LOGLEVEL_sets_what_the_console_shows()
        {
            string config = WriteConfig();
            var debug = Run(new[] { config, "/LOGLEVEL=DBG" }.Concat(AppAndEsi).ToArray());
            var errorsOnly = Run(new[] { config, "/LOGLEVEL=ERR" }.Concat(AppAndEsi).ToArray());

            Assert.Contains("DBG |", debug.Err);
            Assert.DoesNotContain("DBG |", errorsOnly.Err);
        }

        [Fact]
        public void PROCESSIMAGELAYOUT_with_protocol_headers_moves_the_variables()
        {
            string config = WriteConfig();
            Run(new[] { config }.Concat(AppAndEsi).ToArray());
            string plainOffset = (string)ProcessImageVariable("DI.Inputs.Input").Element("BitOffs");

            Run(new[] { config, "/PROCESSIMAGELAYOUT=1" }.Concat(AppAndEsi).ToArray());
            string headerOffset = (string)ProcessImageVariable("DI.Inputs.Input").Element("BitOffs");

            Assert.True(uint.Parse(headerOffset) > uint.Parse(plainOffset));
        }

        [Fact]
        public void INDENTXMLFILES_writes_one_element_a_line()
        {
            string config = WriteConfig();
            Run(new[] { config }.Concat(AppAndEsi).ToArray());
            Assert.Single(File.ReadAllLines(EniFile));

            Run(new[] { config, "/INDENTXMLFILES" }.Concat(AppAndEsi).ToArray());
            Assert.True(File.ReadAllLines(EniFile).Length > 100);
        }

        [Fact]
        public void A_slave_without_esi_and_a_missing_config_give_error_lines_and_no_eni()
        {
            var noEsi = Run(new[] { WriteConfig(doProductCode: 0x1003) }.Concat(AppAndEsi).ToArray());
            Assert.False(File.Exists(EniFile));
            Assert.Contains(noEsi.Err.Split('\n'), l => l.StartsWith("ERR |") && l.Contains("No ESI device found for slave 1002"));

            var noConfig = Run(new[] { Path.Combine(_dir, "missing.xml") }.Concat(AppAndEsi).ToArray());
            Assert.Contains(noConfig.Err.Split('\n'), l => l.StartsWith("ERR |") && l.Contains("Configuration couldn't be loaded"));
        }

        [Fact]
        public void The_exit_code_is_0_when_the_eni_is_written_and_1_when_it_is_not()
        {
            Assert.Equal(0, Run(new[] { WriteConfig() }.Concat(AppAndEsi).ToArray()).Code);
            Assert.Equal(1, Run(new[] { WriteConfig(doProductCode: 0x1003) }.Concat(AppAndEsi).ToArray()).Code);
        }

        private EcEniEngine.EcEniDevice BuildDeviceForTheCppHost()
        {
            Directory.CreateDirectory(AppData);
            Directory.Move(EsiDir, Path.Combine(AppData, "EtherCAT"));
            var builder = EniBuilderCSharp.EniBuilder.Instance;
            builder.Init(AppData, false);
            builder.LoadEsiCache();
            var cfg = new EcEniEngine.Xml.Ebi.EcEniBuilderConfig();
            Assert.True(cfg.LoadConfiguration(WriteConfig()));
            return builder.GenerateEniDevice(cfg, false);
        }

        [Fact]
        public void The_trace_datagram_holds_the_gaps_before_byte_aligned_trace_variables()
        {
            var device = BuildDeviceForTheCppHost();
            foreach (var (name, bits, type) in new[] { ("B1", 1u, "BOOL"), ("U1", 8u, "USINT"), ("B2", 1u, "BOOL"), ("U2", 8u, "USINT") })
                device.TraceData.AddVariable(new EcEniEngine.EcEniDeviceTraceData.Variable { Name = name, BitSize = bits, DataType = type });

            Assert.True(device.GenerateEni(EniFile));

            var traceCmd = XDocument.Load(EniFile).Descendants("Cmd").Single(c => (string)c.Element("Comment") == "PD; NOP; Trace Data");
            Assert.Equal("4", (string)traceCmd.Element("DataLength"));
        }

        [Fact]
        public void Udp_framing_writes_the_ipv4_ether_type_in_the_master_info()
        {
            var device = BuildDeviceForTheCppHost();
            device.SettingsData.EtherTypeUdp = true;
            device.SettingsUpdate(device.SettingsData);

            Assert.True(device.GenerateEni(EniFile));

            var info = XDocument.Load(EniFile).Root.Element("Config").Element("Master").Element("Info");
            Assert.Equal("0008", (string)info.Element("EtherType"));
        }

        [Fact]
        public void The_builder_for_the_cpp_host_builds_the_same_network()
        {
            Directory.CreateDirectory(AppData);
            Directory.Move(EsiDir, Path.Combine(AppData, "EtherCAT"));
            var builder = EniBuilderCSharp.EniBuilder.Instance;
            builder.Init(AppData, false);
            builder.LoadEsiCache();
            var cfg = new EcEniEngine.Xml.Ebi.EcEniBuilderConfig();
            Assert.True(cfg.LoadConfiguration(WriteConfig()));

            Assert.True(builder.GenerateEni(cfg, false));

            var names = XDocument.Load(EniFile).Descendants("Slave").Select(s => (string)s.Element("Info").Element("Name"));
            Assert.Equal(new[] { "DI", "DO" }, names.OrderBy(n => n));
            Assert.Equal("8", (string)ProcessImageVariable("DO.Outputs.Output").Element("BitSize"));
        }
    }
}
