using System;
using System.IO;
using System.Linq;
using SolsaVel.Define.Project;
using SolsaVel.Network.Structure;
using HWCONFIG;
using HWCONFIG.Project;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's AS device view as the main form opens it (209's CreateDeviceViewTab):
    /// it opens on the station's controller and follows a module added to the controller's rack.
    /// </summary>
    public class HwConfigDiagramViewTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigDiagramViewTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void OpensTheAsDeviceViewOfAStationAndAddsAModule()
        {
            using (var form = HwConfigToolTests.Start()) // loaded as shown: its start's splash closes
            {
                var cpuId = AsDescriptionFiles.Install(folder, "0x3208", "AS332T", "CPU");
                var moduleId = AsDescriptionFiles.Install(folder, "0x3282", "AS16AM10N", "DI");
                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(cpuId);
                var nodeId = UserProject.Station.GetStationBases().Single(x => x.Id == stationId).MasterNodeId;

                var document = form.CreateDeviceViewTab(nodeId);
                var view = Assert.IsType<UserControl_AS_DeviceView>(((IDiagramViewContainer)document.Tag).GetDiagramViewBase());
                var node = (NodeInfoBase)UserProject.Node.GetNodeOperator(nodeId).NodeInfoShell;
                var rack = node.GetRackInfoList().First();
                Guid[] Modules() => rack.GetModuleBaseList().Select(x => x.Id).ToArray();
                Assert.Single(Modules());

                // The view's own add (the product list's double-click) offers the pre-add spots of
                // the drawn diagram; the diagram is drawn when the tab loads, which needs the main
                // form shown (it blocks under Xvfb), so the module goes in through the node operator.
                Assert.True(Obledex.Diagram.Shared.Operator.GetNodeOperatorAS(node).AddModuleToTail(rack.Id, moduleId, false).Result);
                Assert.Equal(2, Modules().Length);
                // Copy and paste through the view (CopyForReal/PasteForReal) refuse here: copy returns
                // false on this undrawn view; left out until the diagram is drawn under test.
                UserProject.Station.RemoveStation(stationId);
            }
        }
    }
}
