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
                int dio = AhDescriptionFiles.Install(folder, "0x00005C71", "AH16DI-T", "DIO", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""2"" /></InstallRestrictions><MachineCode><Module Code=""5C71"" /></MachineCode>");
                int mainOnly = AhDescriptionFiles.Install(folder, "0x00005C72", "AH16DO-T", "DIO", @"<MachineCode><Module Code=""5C72"" /></MachineCode>");
                // Racks of redundant power (rack code 5, slots 0 and 1 left empty), as the .dlhw save needs a
                // power code that the parser reads for no AH power module.
                string slots = @"<Slots><Slot Id=""0""><Item Type=""Redundant"" /></Slot><Slot Id=""1""><Item Type=""Redundant"" /></Slot><Slot Id=""2""><Item Type=""CPU"" /></Slot><Slot Id=""3""><Item Type=""DIO"" /></Slot></Slots>";
                // Product codes as long as the .ini save reads them (its last 7 digits); a CPU of a family with device-range limits (AHCPU500-EN, its real machine code E007); its racks named as 027's parser
                // reads AH racks (MBD_XD main, EBD expansion), with the rack codes the .ini save writes.
                int cpu = AhDescriptionFiles.Install(folder, "0x00005A73", "AHCPU500-EN", "CPU", @"<SupportBackplane><Item Id=""1"" BackplaneId=""00005B73"" CommunicationRackId=""0005"" IsDefault=""1"" IsMain=""1"" /><Item Id=""2"" BackplaneId=""00005B74"" CommunicationRackId=""0005"" IsDefault=""0"" IsMain=""0"" /></SupportBackplane><MachineCode><Module Code=""E007"" /><CPU Code=""5A73"" /></MachineCode>");
                AhDescriptionFiles.Install(folder, "0x00005B73", "AHBP03M-C", "MBD_XD", slots + @"<MachineCode><Module Code=""5B73"" /><MBD Code=""0005"" /></MachineCode>");
                int expansion = AhDescriptionFiles.Install(folder, "0x00005B74", "AHBP03E-C", "EBD", slots.Replace(@"Type=""CPU""", @"Type=""DIO""") + @"<MachineCode><Module Code=""5B74"" /><EBD Code=""0005"" /></MachineCode>");
                UserProject.SetNameAndDirectory("Plant", Path.Combine(folder, "Plant"));
                var stationId = UserProject.Station.AddStation(cpu);
                var station = UserProject.Station.GetStationBases().Single(x => x.Id == stationId);
                var op = station.GetNodeOperatorAH(station.MasterNodeId);
                Guid rack = op.AddRack(expansion);
                Assert.True(op.AddModuleToSlot(rack, 3, dio, true).Result);
                Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 3, mainOnly, true).Result);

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
