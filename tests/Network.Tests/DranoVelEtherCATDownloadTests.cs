using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DeviceSim;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The main application's EtherCAT configuration (120's network on an AS controller) downloaded
    /// through 203's communication to a controller stand-in reached over Modbus TCP, then uploaded
    /// back into another network; the project is packed by the lzma.exe stand-in beside the program.
    /// </summary>
    public class DranoVelEtherCATDownloadTests : IDisposable
    {
        private readonly DranoVelEtherCATCommunicationTests stations = new DranoVelEtherCATCommunicationTests();

        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static DranoVelEtherCATDownloadTests()
        {
            // The program's folder (Application.StartupPath, taken from the command line) is the
            // folder of the tests, where the build puts ThirdPartyExe\lzma.exe.
            mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Network.Tests.dll") });
        }

        public void Dispose() => stations.Dispose();

        private static string EniBuilder() => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "..", "..", "186_EniBuilder", "bin", "Debug", "net48", "EniBuilder.exe"));

        [Fact]
        public void ConfigurationIsDownloadedToTheControllerAndUploadedBack()
        {
            var network = stations.NewNetworkWithTwoSlaves();
            network.SetEniBUilderExePath(EniBuilder());
            using (var controller = new AsEcatMaster { CpuCode = 0x5A10, Firmware = 0x1200 })
            {
                var setting = new ConnectorSetting { DataSource = new TcpConnectorSource("127.0.0.1") { Port = controller.Port, TimeoutMs = 2000 } };
                var communication = EtherCATCommunicationFactory.GetEtherCATCommunication_ASFECAT(setting, network);

                var download = communication.DownloadProject(null, out _, new ReferenceBool(false));

                Assert.True(download.Result, download.ErrorMessage);
                // The ENI (program 1024) and the project (1026) each carry a 32-byte header: the
                // length of what follows (big-endian), and a data checksum that sums it to zero.
                foreach (var program in new[] { controller.Program(1024), controller.Program(1026) })
                {
                    Assert.Equal((ulong)program.Length - 32, BitConverter.ToUInt64(program.Take(8).Reverse().ToArray(), 0));
                    uint sum = program.Skip(32).Aggregate(0u, (s, b) => s + b) + BitConverter.ToUInt32(program.Skip(28).Take(4).Reverse().ToArray(), 0);
                    Assert.Equal(0u, sum);
                }

                var other = stations.NewNetworkWithTwoSlaves();
                other.Clear();
                var upload = EtherCATCommunicationFactory.GetEtherCATCommunication_ASFECAT(setting, other).UploadUiProject(null, out var apply, new ReferenceBool(false));

                Assert.True(upload.Result, upload.ErrorMessage);
                Assert.Empty(other.Slaves);
                Assert.True(apply().Result);
                Assert.Equal(network.Slaves.Select(x => (x.Id, x.Information.StationAddress, x.Information.ProductCode)).OrderBy(x => x.StationAddress),
                    other.Slaves.Select(x => (x.Id, x.Information.StationAddress, x.Information.ProductCode)).OrderBy(x => x.StationAddress));
            }
        }
    }
}
