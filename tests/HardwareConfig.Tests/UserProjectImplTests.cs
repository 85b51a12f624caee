using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Newtonsoft.Json.Linq;
using Xunit;
using EcatNetwork = SolsaVel.Network.EtherCAT.Network;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's project load (209's UserProjectImpl) of a project file whose first station has a CPU that
    /// the catalogue does not hold: that station is skipped and the next one keeps its own UI id and network.
    /// </summary>
    public class UserProjectImplTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "UserProjectImplTests", Guid.NewGuid().ToString("N"));

        public UserProjectImplTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void StationAfterOneWithAnUnknownCpuIsLoadedWithItsOwnData()
        {
            int cpu = StationProjectTests.InstallCpu(folder, StationProjectTests.CpuDdf);
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Plant", Directory.CreateDirectory(Path.Combine(folder, "Plant")).FullName, cpu);
                var station = UserProject.Station.GetStationBases().Single();
                program.Do(() => UserProject.Station.AddNetwork(station.Id, station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase()), ProtocolType.EtherCAT));
                var file = Path.Combine(folder, "Plant", "Plant" + UserProject.PROJECT_FILE_SUFFIX);
                program.Click("Save");
                program.WaitIdle(() => File.Exists(file));

                var project = JObject.Parse(File.ReadAllText(file));
                var stations = (JArray)project["Stations"];
                var unknown = (JObject)stations[0].DeepClone();
                foreach (var code in unknown.Descendants().OfType<JProperty>().Where(x => x.Name == "ProdCode").ToList())
                    code.Value = "0x0000DEAD";
                unknown["Guid"] = Guid.NewGuid();
                unknown["StationUiId"] = 5;
                stations.Insert(0, unknown);
                File.WriteAllText(file, project.ToString());

                var back = program.Do(() =>
                {
                    UserProject.Station.ClearAll();
                    var loaded = UserProject.Io.LoadHwc(file, null, out _);
                    Assert.True(loaded.Result, loaded.ErrorMessage);
                    return UserProject.Station.GetStationBases().Single();
                });
                Assert.Equal(station.Id, back.Id);
                Assert.Equal(station.StationUiId, back.StationUiId);
                Assert.Single(back.Networks.OfType<EcatNetwork>());
            }
        }
    }
}
