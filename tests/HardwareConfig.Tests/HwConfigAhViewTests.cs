using System;
using System.IO;
using System.Linq;
using HWCONFIG;
using HWCONFIG.Project;
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's AH device view as the main form opens it (209's CreateDeviceViewTab):
    /// an AH controller station gets an expansion rack and modules; a module the rules keep to the
    /// main group is refused on the expansion rack; a module is copied, cut, pasted and deleted.
    /// </summary>
    public class HwConfigAhViewTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigAhViewTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AddsRacksAndModulesRefusesAMisplacedOneAndCopiesPastesDeletes()
        {
            using (var form = HwConfigToolTests.Start())
            {
                var ids = AhDescriptionFiles.InstallSet(folder);
                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(ids.Cpu);
                var nodeId = UserProject.Station.GetStationBases().Single(x => x.Id == stationId).MasterNodeId;

                var document = form.CreateDeviceViewTab(nodeId);
                var view = Assert.IsType<UserControl_AH_DeviceView>(((IDiagramViewContainer)document.Tag).GetDiagramViewBase());
                var op = UserProject.Node.GetNodeOperator(nodeId).NodeInfoShell.GetNodeOperatorAH();
                var mainRack = op.GetAllRackId().First();

                Guid rack = op.AddRack(ids.Rack);
                Assert.NotEqual(Guid.Empty, rack);
                var added = op.AddModuleToSlot(rack, 3, ids.Dio, true);
                Assert.True(added.Result, added.ErrorMessage);

                var refused = op.AddModuleToSlot(rack, 2, ids.MainOnly, true);
                Assert.False(refused.Result);
                Assert.Contains("main group", refused.ErrorMessage);
                Assert.True(op.AddModuleToSlot(mainRack, 3, ids.MainOnly, true).Result);

                Assert.True(view.CopyForReal(rack, added.ReturnValue, 3, false));
                Assert.True(view.PasteModule(rack, 2, true).Result);
                var pasted = op.GetModuleBaseBySlotIndex(rack, 2);
                Assert.NotEqual(added.ReturnValue, pasted.Id);
                Assert.True(view.DeleteModule(rack, pasted.Id, 2, true));
                Assert.Null(op.GetModuleBaseBySlotIndex(rack, 2));

                // A cut module moves on paste.
                Assert.True(view.CutForReal(rack, added.ReturnValue, 3, false));
                Assert.True(view.PasteModule(rack, 2, true).Result);
                Assert.Null(op.GetModuleBaseBySlotIndex(rack, 3));
                Assert.NotNull(op.GetModuleBaseBySlotIndex(rack, 2));

                UserProject.Station.RemoveStation(stationId);
            }
        }
    }
}
