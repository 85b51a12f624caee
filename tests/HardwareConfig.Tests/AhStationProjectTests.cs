using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// An AH station with an expansion rack and modules, added through the configurator (209), is saved
    /// through the configurator's own save (.ini with the rack codes, .dlhw, .hw, .hwc) and opened back.
    /// </summary>
    public class AhStationProjectTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AhStationProjectTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AhStationWithRacksAndModulesIsSavedAndOpenedBackEqual()
        {
            var ids = AhDescriptionFiles.InstallSet(folder);
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Plant", Directory.CreateDirectory(Path.Combine(folder, "Plant")).FullName, ids.Cpu);
                var station = UserProject.Station.GetStationBases().Single();
                string[] Modules(SolsaVel.Station.StationBase s) => s.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name).ToArray();
                var modules = program.Do(() =>
                {
                    var op = station.GetNodeOperatorAH(station.MasterNodeId);
                    Guid rack = op.AddRack(ids.Rack);
                    Assert.True(op.AddModuleToSlot(rack, 3, ids.Dio, true).Result);
                    Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, ids.MainOnly, true).Result);
                    return Modules(station);
                });
                var file = Path.Combine(folder, "Plant", "Plant" + UserProject.PROJECT_FILE_SUFFIX);
                program.Click("Save");
                program.WaitIdle(() => File.Exists(file));
                var text = File.ReadAllText(file);

                var back = program.Do(() =>
                {
                    UserProject.Station.ClearAll();
                    var loaded = UserProject.Io.LoadHwc(file, null, out _);
                    Assert.True(loaded.Result, loaded.ErrorMessage);
                    return UserProject.Station.GetStationBases().Single();
                });
                Assert.Equal(station.Id, back.Id);
                Assert.Equal(2, program.Do(() => back.GetNodeOperatorAH(back.MasterNodeId).GetAllRackId().Count()));
                Assert.Equal(modules, program.Do(() => Modules(back)));
                File.Delete(file);
                program.Click("Save");
                program.WaitIdle(() => File.Exists(file));
                Assert.Equal(text, File.ReadAllText(file));
                Assert.Empty(program.Errors);
            }
        }
    }
}
