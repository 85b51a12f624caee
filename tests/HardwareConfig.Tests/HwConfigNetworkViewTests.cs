using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Obledex.Diagram.EIP.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using Xunit;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's network views as the device view's menu opens them: an EtherNet/IP network of
    /// an AS station opens in its view and takes an adapter node.
    /// </summary>
    public class HwConfigNetworkViewTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigNetworkViewTests", Guid.NewGuid().ToString("N"));

        public HwConfigNetworkViewTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private int Import(FileTypeCode type, string name, string text)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(type, path).Result);
            return 0;
        }

        [Fact]
        public void OpensTheEtherNetIpNetworkViewAndAddsAnAdapterNode()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(EipProjectTreeTests.CpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            Import(FileTypeCode.DDF, "00013E71.ddf", "0.6\n" + xml.Insert(count, count.ToString()));
            int cpu = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3E71" }).ReturnValue;
            var general = EipProjectTreeTests.AdapterEds.Replace("ProdType = 12;", "ProdType = 0;").Replace("ProdCode = 5;", "ProdCode = 1;").Replace("MinRev = 2;", "MinRev = 1;");
            Import(FileTypeCode.EDS, "general.eds", general);
            Import(FileTypeCode.EDS, "adapter.eds", EipProjectTreeTests.AdapterEds);
            int adapter = DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 5, 1, 2).ReturnValue;
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpu);
                // The device view's EtherNet/IP item on its focused controller, as the user picks it from the view's menu.
                var item = program.Do(() => MainFormLoop.MenuItem((System.Windows.Forms.Control)program.Form.DiagramControlManager.GetActiveDiagramView(), "barButtonItem_Eip"));
                program.Form.BeginInvoke(new Action(item.PerformClick));
                program.WaitIdle(() => program.Form.DiagramControlManager.GetActiveDiagramView() is UserControl_EIP_NetworkView);
                program.Do(() =>
                {
                    var network = UserProject.Station.GetStationBases().Single().Networks.OfType<EipNetwork>().Single();
                    Assert.Contains(network.AddNode(adapter), network.AdapterNodes);
                });
                program.WaitIdle();
                Assert.Empty(program.Errors);
            }
        }
    }
}
