using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HWCONFIG.Project;
using HWCONFIG.View.ToolBar.PurchasingList;
using Obledex.Diagram.Shared;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The ribbon's purchasing list (209's Form_PurchasingList) for an AH station with a module: the
    /// station's purchasing-list manager (set when the program creates the station) gives the list.
    /// </summary>
    public class HwConfigPurchasingListTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigPurchasingListTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void ListsTheControllerAndModulesOfTheStation()
        {
            using (var form = HwConfigToolTests.Start())
            {
                var ids = AhDescriptionFiles.InstallSet(folder);
                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(ids.Cpu);
                var nodeId = UserProject.Station.GetStationBases().Single(x => x.Id == stationId).MasterNodeId;
                var op = UserProject.Node.GetNodeOperator(nodeId).NodeInfoShell.GetNodeOperatorAH();
                Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, ids.Dio, true).Result);

                using (var list = new Form_PurchasingList(nodeId))
                {
                    var focus = typeof(Form_PurchasingList).GetField("_focusButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                    var actions = (System.Collections.IDictionary)typeof(Form_PurchasingList).GetField("_actionDictionary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                    var names = ((Form_PurchasingList.ViewController)actions[focus]).ProductViewModelList.Select(x => x.Name).ToList();
                    Assert.Contains("AHCPU500-EN", names);
                    Assert.Contains("AH16DI-T", names);
                }

                UserProject.Station.RemoveStation(stationId);
            }
        }
    }
}
