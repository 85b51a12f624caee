using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectTreeManager.AH;
using SolsaVel.Station;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The AH project tree (016) of a station built as the hardware configurator builds it: an AH
    /// controller on its default rack, a further rack and a module, and a module that may only sit
    /// in the main group (the controller's rack).
    /// </summary>
    public class AhProjectTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AhProjectTreeTests", Guid.NewGuid().ToString("N"));

        static AhProjectTreeTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "AhProjectTreeTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public AhProjectTreeTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private int Install(string code, string type, string function, string userDefine)
        {
            string ddf = $@"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AH"" ProdType=""{type}"" ProdCode=""{code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" />
      <ProdAppear ProdWidth=""1"" />
      <InstallLimit MaxRack=""7"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""Mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00"">{userDefine}<MachineCode /><Mode><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "0001" + code.Substring(2) + ".ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
            Assert.True(import.Result, import.ErrorMessage);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = code }).ReturnValue;
        }

        private const string Slots = @"<Slots><Slot Id=""0""><Item Type=""CPU"" /></Slot><Slot Id=""1""><Item Type=""DIO"" /></Slot><Slot Id=""2""><Item Type=""DIO"" /></Slot></Slots>";

        private (Station_AH station, BindingListEx<ProjectTreeCustomNodeBase> tree, int rack, int dio, int mainOnly) Build()
        {
            int cpu = Install("0x5A71", "AHCPU-T", "CPU", @"<SupportBackplane><Item Id=""1"" BackplaneId=""5B71"" IsDefault=""1"" IsMain=""1"" /><Item Id=""2"" BackplaneId=""5B72"" IsDefault=""0"" IsMain=""0"" /></SupportBackplane>");
            Install("0x5B71", "AHBP03M-T", "CPURACK", Slots);
            int rack = Install("0x5B72", "AHBP03E-T", "EXPRACK", Slots.Replace(@"Type=""CPU""", @"Type=""DIO"""));
            int dio = Install("0x5C71", "AH16DI-T", "DIO", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""2"" /></InstallRestrictions>");
            int mainOnly = Install("0x5C72", "AH16DO-T", "DIO", "");

            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var station = new Station_AH(Guid.NewGuid(), cpu, null, (id, buffered) => (folder, folder), tree, default);
            new HwProjectTreeManager_AH(station, new ObservableCollectionEx<StationBase> { station }, tree, () => null, null);
            return (station, tree, rack, dio, mainOnly);
        }

        [Fact]
        public void ControllerRackAndModuleAreShownInTheTree()
        {
            var (station, tree, rack, dio, _) = Build();
            var op = station.GetNodeOperatorAH(station.MasterNodeId);

            Guid rackId = op.AddRack(rack);
            Assert.NotEqual(Guid.Empty, rackId);
            var added = op.AddModuleToSlot(rackId, 1, dio, true);
            Assert.True(added.Result, added.ErrorMessage);

            var nodes = tree.OfType<AHProjectTreeCustomNode>().ToList();
            var hardware = Assert.Single(nodes, x => x.NodeType == AHStationNodeType.HardwareConfigurationFolder);
            var racks = nodes.Where(x => x.NodeType == AHStationNodeType.RackFolder).ToList();
            Assert.Equal(2, racks.Count);
            Assert.All(racks, x => Assert.Equal(hardware.ID, x.ParentID));
            Assert.Contains(nodes, x => x.NodeType == AHStationNodeType.Slot && x.ModuleId == station.MasterNode.GetMainModuleBase().Id);
            Assert.Contains(nodes, x => x.NodeType == AHStationNodeType.Slot && x.RackId == rackId && x.ModuleId == added.ReturnValue);
        }

        [Fact]
        public void MainGroupModuleIsRefusedOnAnExpansionRack()
        {
            var (station, tree, rack, _, mainOnly) = Build();
            var op = station.GetNodeOperatorAH(station.MasterNodeId);
            Guid rackId = op.AddRack(rack);

            var refused = op.AddModuleToSlot(rackId, 1, mainOnly, true);

            Assert.False(refused.Result);
            Assert.Contains("main group", refused.ErrorMessage);
            Assert.DoesNotContain(tree.OfType<AHProjectTreeCustomNode>(), x => x.RackId == rackId && x.NodeType == AHStationNodeType.Slot && x.ModuleId != Guid.Empty);
            Assert.True(op.AddModuleToSlot(op.GetAllRackId().First(), 1, mainOnly, true).Result);
        }

        [Fact]
        public void SwapThatASlotRefusesKeepsBothModulesInTheirSlots()
        {
            var (station, _, _, dio, _) = Build();
            int rack = Install("0x5B73", "AHBP03E2-T", "EXPRACK", @"<Slots><Slot Id=""0""><Item Type=""DIO"" /></Slot><Slot Id=""1""><Item Type=""DIO"" /></Slot><Slot Id=""2""><Item Type=""AIO"" /></Slot></Slots>");
            int aio = Install("0x5C73", "AH04AD-T", "AIO", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""2"" /></InstallRestrictions>");
            var op = station.GetNodeOperatorAH(station.MasterNodeId);
            Guid rackId = op.AddRack(rack);
            var a = op.AddModuleToSlot(rackId, 1, dio, true);
            var b = op.AddModuleToSlot(rackId, 2, aio, true);
            Assert.True(a.Result && b.Result, a.ErrorMessage + b.ErrorMessage);

            // The analog module does not fit the digital slot, so the swap is refused and nothing moves.
            Assert.False(op.SwapModule(rackId, 1, a.ReturnValue, rackId, 2, b.ReturnValue, true).Result);
            Assert.Equal(a.ReturnValue, op.GetModuleBaseBySlotIndex(rackId, 1)?.Id);
            Assert.Equal(b.ReturnValue, op.GetModuleBaseBySlotIndex(rackId, 2)?.Id);
        }
    }
}
