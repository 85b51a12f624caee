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

        // The description files go under this run's ProgramData, set before the form reads it.
        public AhStationProjectTests() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AhDescriptionFiles).TypeHandle);

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AhStationWithRacksAndModulesIsSavedAndOpenedBackEqual()
        {
            using (HwConfigToolTests.Start())
            {
                var ids = AhDescriptionFiles.InstallSet(folder);
                UserProject.SetNameAndDirectory("Plant", Path.Combine(folder, "Plant"));
                var stationId = UserProject.Station.AddStation(ids.Cpu);
                var station = UserProject.Station.GetStationBases().Single(x => x.Id == stationId);
                var op = station.GetNodeOperatorAH(station.MasterNodeId);
                Guid rack = op.AddRack(ids.Rack);
                Assert.True(op.AddModuleToSlot(rack, 3, ids.Dio, true).Result);
                Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, ids.MainOnly, true).Result);

                string[] Modules(SolsaVel.Station.StationBase s) => s.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name).ToArray();
                var modules = Modules(station);
                var saved = UserProject.Io.SaveToFile(false, () => { });
                Assert.True(saved.Result, saved.ErrorMessage);
                var file = Path.Combine(folder, "Plant", "Plant" + UserProject.PROJECT_FILE_SUFFIX);
                var text = File.ReadAllText(file);

                UserProject.Station.ClearAll();
                var loaded = UserProject.Io.LoadHwc(file, null, out _);
                Assert.True(loaded.Result, loaded.ErrorMessage);

                var back = UserProject.Station.GetStationBases().Single();
                Assert.Equal(stationId, back.Id);
                Assert.Equal(2, back.GetNodeOperatorAH(back.MasterNodeId).GetAllRackId().Count());
                Assert.Equal(modules, Modules(back));
                Assert.True(UserProject.Io.SaveToFile(false, () => { }).Result);
                Assert.Equal(text, File.ReadAllText(file));
            }
        }
    }
}
