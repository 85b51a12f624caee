using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Quamevik.Function.HWConfig;
using PelreLin.DranoVel.Quamevik.Function.IOMapping;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>
    /// The motion controller's I/O map ("HWC_IOMAP_IOMAPPING"): an EtherCAT slave's PDO entries, as
    /// IOMappingManager builds its items and addresses them (one %I and one %Q allocator).
    /// </summary>
    public class MotionControllerIOMapTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static MotionControllerIOMapTests()
        {
            // A dummy module's image is a pack URI, as the WPF application registers it.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
        }

        private static PdoModel Entry(string name, uint subindex, int bits, string type, PdoMappingType mapping) =>
            new PdoModel(new PdoEntryChangedArgs { PdoName = mapping == PdoMappingType.TxPdo ? "0x1A00" : "0x1600", PdoEntryName = name, EntryIndex = 0x6000, EntrySubindex = subindex, BitLen = bits, Datatype = type, PdoMappingType = mapping });

        [Fact]
        public void PdoEntriesOfASlaveGetInputAndOutputAddressesOneAfterTheOther()
        {
            var addresses = new IOMapAddressManager(null, new CornerAddressAllocator("I"), new CornerAddressAllocator("Q"));
            var slave = new EtherCATIOMappingItem("slave-1", "Drive1");
            var status = new EtherCATIOMappingItem(slave, Entry("Statusword", 1, 16, "UINT", PdoMappingType.TxPdo));
            var position = new EtherCATIOMappingItem(slave, Entry("Position", 2, 32, "DINT", PdoMappingType.TxPdo));
            var control = new EtherCATIOMappingItem(slave, Entry("Controlword", 3, 16, "UINT", PdoMappingType.RxPdo));

            foreach (var item in new[] { status, position, control })
            {
                addresses.SetPdoIOMapItemAddress(item);
            }

            // Inputs and outputs are numbered apart; the double word starts on its own boundary; a word's 16 bits are its two bytes.
            Assert.Equal("%IW0", status.Address);
            Assert.Equal("%ID1", position.Address);
            Assert.Equal("%QW0", control.Address);
            Assert.Equal("%IX1.7", status.SubIOMapItemList[15].Address);

            // A removed entry frees its word for the next one.
            addresses.RemoveIOMapItemAddress(status, IOMappingType.EtherCAT);
            var digital = new EtherCATIOMappingItem(slave, Entry("Inputs", 4, 16, "UINT", PdoMappingType.TxPdo));
            addresses.SetPdoIOMapItemAddress(digital);
            Assert.Equal("%IW0", digital.Address);
        }

        [Fact]
        public void AHardwareVariableRenamedToItsOwnNameKeepsIt()
        {
            var variables = new GlobalVarManager();
            variables.InitialGlobalVariableWorkSheet("HW", GlobalVarSheetType.HwConfig);
            var names = new VarNameAllocate(variables);
            var axis = names.GetVarName("PLC1_BuildInAxis_1", "DL_QUAMEVIK.PhysicalLocalAxisDriver", GlobalVarSheetType.HwConfig);

            // A loaded project renames each built-in axis variable to the name the sheet already holds.
            Assert.Equal("PLC1_BuildInAxis_1", names.RenameVarName("PLC1_BuildInAxis_1", "PLC1_BuildInAxis_1"));
            Assert.True(variables.TryGetVariableByName("PLC1_BuildInAxis_1", out var found));
            Assert.Same(axis, found);
        }

        [Fact]
        public void TwoEntriesShorterThanAByteOnTheSameByteClash()
        {
            var addresses = new IOMapAddressManager(null, new CornerAddressAllocator("I"), new CornerAddressAllocator("Q"));
            var slave = new EtherCATIOMappingItem("slave-1", "Drive1");
            var first = new EtherCATIOMappingItem(slave, Entry("Low", 1, 4, "USINT", PdoMappingType.TxPdo));
            var second = new EtherCATIOMappingItem(slave, Entry("High", 2, 4, "USINT", PdoMappingType.TxPdo));
            addresses.SetPdoIOMapItemAddress(first);

            Assert.False(addresses.IsAddressInVacancy(second, first.Address, "4", addresses.GetOccupiedAddressIOMappingItemList(IOMappingType.EtherCAT)));
        }

        [Fact]
        public void AModuleGivesItsParameterAndIOMappingXmlUnderTheirOwnNames()
        {
            var module = new PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model.GeneralModule(null);
            _ = new QuamevikModule(module);

            Assert.Equal("ParameterEditor", module.GetParameterXML().Name.LocalName);
            Assert.Equal("IOMapping", module.GetIOMappingXML().Name.LocalName);
        }
    }
}
