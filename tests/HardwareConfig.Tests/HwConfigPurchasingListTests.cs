using System;
using System.IO;
using System.Linq;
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
            var ids = AhDescriptionFiles.InstallSet(folder);
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, ids.Cpu);
                program.Do(() =>
                {
                    var op = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single())).NodeInfoShell.GetNodeOperatorAH();
                    Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, ids.Dio, true).Result);
                });

                program.Click("Purchasing List");
                var list = program.WaitFor(x => x is Form_PurchasingList);
                var names = program.Do(() => ((System.Collections.IEnumerable)MainFormLoop.Descendants(list).OfType<DevExpress.XtraTreeList.TreeList>().Single(x => x.Name == "treeListProduct").DataSource)
                    .Cast<Form_PurchasingList.VM_PurchasingList>().Select(x => x.Name).ToList());
                Assert.Contains("AHCPU500-EN", names);
                Assert.Contains("AH16DI-T", names);
                program.Do(list.Close);
                program.WaitIdle();
                Assert.Empty(program.Errors);
            }
        }
    }
}
