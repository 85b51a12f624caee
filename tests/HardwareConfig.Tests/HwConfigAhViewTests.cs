using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.Shared;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's AH device view as the program's new-project prompt opens it: the AH controller's
    /// station gets an expansion rack and modules; a module the rules keep to the main group is refused on the
    /// expansion rack; a module is copied, cut, pasted and deleted through the ribbon's items.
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
            var ids = AhDescriptionFiles.InstallSet(folder);
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, ids.Cpu);
                var view = program.Do(() => Assert.IsType<UserControl_AH_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView()));
                var op = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single())).NodeInfoShell.GetNodeOperatorAH();
                var (rack, added) = program.Do(() =>
                {
                    Guid expansion = op.AddRack(ids.Rack);
                    Assert.NotEqual(Guid.Empty, expansion);
                    var dio = op.AddModuleToSlot(expansion, 3, ids.Dio, true);
                    Assert.True(dio.Result, dio.ErrorMessage);
                    var refused = op.AddModuleToSlot(expansion, 2, ids.MainOnly, true);
                    Assert.False(refused.Result);
                    Assert.Contains("main group", refused.ErrorMessage);
                    Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, ids.MainOnly, true).Result);
                    return (expansion, dio.ReturnValue);
                });

                void Step(string item, Action<MainFormLoop> select)
                {
                    select(program);
                    program.Click(item);
                    program.WaitIdle();
                }
                Step("Copy", x => x.Select<DiagramContainer_Module_Ah>(module => module.ModuleId == added));
                Step("Paste", x => x.Select<DiagramContainer_Slot>(slot => slot.RackId == rack && slot.SlotIndex == 2));
                var pasted = program.Do(() => op.GetModuleBaseBySlotIndex(rack, 2));
                Assert.NotEqual(added, pasted.Id);
                Step("Delete", x => x.Select<DiagramContainer_Module_Ah>(module => module.ModuleId == pasted.Id));
                Assert.Null(program.Do(() => op.GetModuleBaseBySlotIndex(rack, 2)));

                // A cut module moves on paste.
                Step("Cut", x => x.Select<DiagramContainer_Module_Ah>(module => module.ModuleId == added));
                Step("Paste", x => x.Select<DiagramContainer_Slot>(slot => slot.RackId == rack && slot.SlotIndex == 2));
                Assert.Null(program.Do(() => op.GetModuleBaseBySlotIndex(rack, 3)));
                Assert.Equal(added, program.Do(() => op.GetModuleBaseBySlotIndex(rack, 2)).Id);
                Assert.Empty(program.Errors);
            }
        }

        /// <summary>Redundancy turned on for the main rack while the node has no standby rack (its id empty) draws no standby rack.</summary>
        [Fact]
        public void RedundancyWithoutAStandbyRackDrawsNone()
        {
            var ids = AhDescriptionFiles.InstallSet(folder);
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, ids.Cpu);
                var op = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single())).NodeInfoShell.GetNodeOperatorAH();
                var main = program.Drawn<DiagramContainer_MasterEntityRack>().Single();
                program.Do(() =>
                {
                    main.RedundantRackId = op.GetRedundantRackId();
                    main.IsRedundancy = true;
                    Assert.False(main.IsRedundancy);
                    Assert.Null(main.GetRedundantRackDiagramEntityRackArea());
                });
                Assert.Empty(program.Errors);
            }
        }
    }
}
