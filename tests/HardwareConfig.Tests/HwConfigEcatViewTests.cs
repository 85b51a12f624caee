using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HWCONFIG.Project;
using Obledex.Diagram.ECAT.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using Xunit;
using EcatNetwork = SolsaVel.Network.EtherCAT.Network;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's EtherCAT network view as the main form, shown on its own loop, opens it (209's CreateNetworkViewTab):
    /// the AS controller's EtherCAT network takes a slave from an ESI, drawn behind the master, and the
    /// view deletes the focused slave, leaving the master drawn alone; two slaves chained behind the master
    /// are then both drawn (the redraw's walk also meets a slave's input port A, linked back to the previous
    /// slave, and must not walk it again).
    /// </summary>
    public class HwConfigEcatViewTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigEcatViewTests", Guid.NewGuid().ToString("N"));

        public HwConfigEcatViewTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1E5</Id><Name>Vendor E</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x600"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 8DO</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Outputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x64"" Enable=""1"">Outputs</Sm>
        <RxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1600</Index><Name>Outputs</Name>
          <Entry><Index>#x7000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>DO</Name><DataType>USINT</DataType></Entry>
        </RxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        [Fact]
        public void OpensTheEtherCatNetworkViewAddsASlaveAndDeletesIt()
        {
            using (var program = HwConfigToolTests.Started())
            {
                var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(EipProjectTreeTests.CpuDdf));
                var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
                File.WriteAllText(Path.Combine(folder, "00013E71.ddf"), "0.6\n" + xml.Insert(count, count.ToString()));
                Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, Path.Combine(folder, "00013E71.ddf")).Result);
                int cpu = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3E71" }).ReturnValue;
                File.WriteAllText(Path.Combine(folder, "ioslave8do.xml"), Esi);
                Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, Path.Combine(folder, "ioslave8do.xml")).Result);
                var slave = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1E5, ProductCode = 0x600, RevisionNo = 0x10001 });
                Assert.True(slave.Result, slave.ErrorMessage);

                var (stationId, network, view) = program.Do(() =>
                {
                    UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                    var id = UserProject.Station.AddStation(cpu);
                    var station = UserProject.Station.GetStationBases().Single(x => x.Id == id);
                    var block = station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase());
                    var ecat = Assert.IsAssignableFrom<EcatNetwork>(UserProject.Station.AddNetwork(id, block, ProtocolType.EtherCAT));
                    var document = program.Form.CreateNetworkViewTab(ecat);
                    Assert.Equal("EtherCAT", document.Caption);
                    var container = Assert.IsType<UserControl_ECAT_NetworkViewContainer>(document.Tag);
                    var networkView = Assert.IsType<UserControl_ECAT_NetworkView>(container.GetDiagramViewBase());
                    Assert.Same(networkView, program.Form.DiagramControlManager.GetActiveDiagramView());
                    return (id, ecat, networkView);
                });
                // The view loads as the shown form shows its page, which ties it to the network's events.
                program.WaitIdle(() => view.Created);

                // A slave behind the master's port B, as the view's insert dialog adds it; the view draws it.
                Guid[] Drawn() => program.Do(() => ((System.Collections.IEnumerable)typeof(UserControl_ECAT_NetworkView).GetField("_diagramContainerNodeCacheList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view))
                    .Cast<object>().Select(x => (Guid)x.GetType().GetProperty("NodeId").GetValue(x)).OrderBy(x => x).ToArray());
                var inserted = program.Do(() => network.InsertMultiSlaves(1, network.MasterNode.Id, slave.ReturnValue, Port.B));
                Assert.True(inserted.Result, inserted.ErrorMessage);
                Assert.Equal(1, network.Slaves.Count());
                Assert.Equal(network.Slaves.Select(x => x.Id).Concat(new[] { network.MasterNode.Id }).OrderBy(x => x), Drawn());

                // The focused slave is deleted through the view (the ribbon's delete), its question
                // answered Yes; the drawing keeps only the master.
                var first = network.Slaves.Single().Id;
                program.Do(() =>
                {
                    view.SetUiState(SolsaVel.Common.Utility.UiState.Normal, false);
                    view.UpdateFocus(new BuildingBlock { NodeId = first }, false);
                });
                var deleted = program.Form.BeginInvoke(new Func<bool>(() => view.Delete(true)));
                var question = program.WaitFor(x => true);
                program.Do(() => question.DialogResult = System.Windows.Forms.DialogResult.Yes);
                Assert.True((bool)program.Form.EndInvoke(deleted));
                Assert.Empty(network.Slaves);
                Assert.Equal(new[] { network.MasterNode.Id }, Drawn());

                // Two slaves chained behind the master: the redraw comes back and draws both.
                var chained = program.Form.BeginInvoke(new Func<bool>(() => network.InsertMultiSlaves(2, network.MasterNode.Id, slave.ReturnValue, Port.B).Result));
                Assert.True(chained.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)), "the redraw of two chained slaves did not end");
                Assert.True((bool)program.Form.EndInvoke(chained));
                Assert.Equal(2, network.Slaves.Count());
                Assert.Equal(network.Slaves.Select(x => x.Id).Concat(new[] { network.MasterNode.Id }).OrderBy(x => x), Drawn());
            }
        }
    }
}
