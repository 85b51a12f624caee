using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Instruction wizard (142): an instruction typed in the editor is read into the wizard's entry,
    /// its parameters are checked against the device's address ranges and stepped over the gaps,
    /// and the entry is written back in the editor's language.
    /// </summary>
    public class InstructionWizardTests
    {
        [Fact]
        public void InstructionIsReadIntoItsParametersAndWrittenBack()
        {
            var manager = CreateManager();

            Assert.True(manager.TryCreateApiInfo("MOV K4M80 D10", out ApiInfo info));
            var source = info.PinInfos[0];
            Assert.Equal(PinInputType.KnM, source.InputType);
            Assert.Equal(4, source.Nibble);
            Assert.Equal("80", source.Value);
            Assert.Equal(PinInputType.D, info.PinInfos[1].InputType);
            Assert.Equal("10", info.PinInfos[1].Value);

            Assert.True(info.TryGetOutput(ProgrammingLanguage.LD, out string ladder));
            Assert.Equal("MOV K4M80 D10", ladder);
            Assert.True(manager.TryCreateApiInfo("mov(16#1F, D210);", out ApiInfo st, ProgrammingLanguage.ST));
            Assert.True(st.TryGetOutput(ProgrammingLanguage.ST, out string text));
            Assert.Equal("MOV(16#1F, D210);", text);

            Assert.False(manager.TryCreateApiInfo("NOPE K1 D0", out _));
        }

        [Fact]
        public void TheWizardsCopyOfABitGroupWritesTheSameInstructionBack()
        {
            var manager = CreateManager();
            manager.TryCreateApiInfo("MOV K4M80 D10", out ApiInfo info);

            // The table edits a copy of the entry.
            Assert.True(info.DeepCopy().TryGetOutput(ProgrammingLanguage.LD, out string ladder));
            Assert.Equal("MOV K4M80 D10", ladder);
        }

        [Fact]
        public void ParametersOutsideTheDeviceRangesAreRejected()
        {
            var manager = CreateManager();
            manager.TryCreateApiInfo("MOV K4M80 D10", out ApiInfo info);
            var source = info.PinInfos[0];
            var destination = info.PinInfos[1];
            Assert.True(manager.IsValidPinInfo(SearchScope.API, source));
            Assert.True(manager.IsValidPinInfo(SearchScope.API, destination));

            destination.Value = "150";              // between the two D ranges
            Assert.False(manager.IsValidPinInfo(SearchScope.API, destination));
            source.Value = "90";                   // M90..M105 runs past M99
            Assert.False(manager.IsValidPinInfo(SearchScope.API, source));
            source.Value = "80";
            source.Nibble = 5;                     // a 16-bit operand holds at most K4
            Assert.False(manager.IsValidPinInfo(SearchScope.API, source));

            source.InputType = PinInputType.K;
            source.Value = "40000";                // beyond a 16-bit constant
            Assert.False(manager.IsValidPinInfo(SearchScope.API, source));
        }

        [Fact]
        public void SpinningAnAddressSkipsTheGapsBetweenRanges()
        {
            var manager = CreateManager();
            manager.TryCreateApiInfo("MOV K1 D99", out ApiInfo info);
            var destination = info.PinInfos[1];

            Assert.True(manager.TryGetNextValidAddressOffset(destination, 99, out int up, false));
            Assert.Equal(200, up);
            Assert.True(manager.TryGetNextValidAddressOffset(destination, 200, out int down, true));
            Assert.Equal(99, down);
            Assert.False(manager.TryGetNextValidAddressOffset(destination, 299, out _, false));

            manager.TryCreateApiInfo("MOV K4M0 D0", out ApiInfo bits);
            Assert.False(manager.TryGetNextNibbleOffset(bits.PinInfos[0], 4, out _, false));
            Assert.True(manager.TryGetNextNibbleOffset(bits.PinInfos[0], 4, out int smaller, true));
            Assert.Equal(3, smaller);
        }

        [Fact]
        public void TreeListsApisByTypeAndTheScopeFiltersIt()
        {
            var manager = CreateManager();
            var tree = new InstructionWizardTreeVM(manager);
            ApiInfo picked = null;
            tree.SelectedApiInfoChanged += x => picked = x;

            tree.SearchScope = SearchScope.API;
            var folder = Assert.Single(tree.Nodes);
            Assert.Equal("Transfer", folder.Name);
            tree.SelectedItem = folder.Children.Single(x => x.Name == "MOV");
            Assert.Equal("MOV", picked.Name);

            manager.HideApi = true;
            tree.SearchScope = SearchScope.All;
            Assert.DoesNotContain(manager.RootApi, tree.Nodes);
        }

        private static InstructionWizardManager CreateManager()
        {
            var apis = new ApiLibraryManager();
            apis.ApiList.Add(Api("MOV", new[] { "K", "H", "KnM", "D" }, new[] { "D", "KnM" }));
            var addresses = new Ranges();
            addresses.AddressDictionary["D"] = Info(new Range { LowerBound = 0, UpperBound = 99 }, new Range { LowerBound = 200, UpperBound = 299 });
            addresses.AddressDictionary["M"] = Info(new Range { LowerBound = 0, UpperBound = 99 });
            var manager = new InstructionWizardManager(new DeviceInfoObject(), "AS300", "AS", apis, null, null, null, addresses,
                "", "", null, null);
            manager.Init();
            return manager;
        }

        private static ProgrammingApi Api(string name, string[] source, string[] destination)
        {
            var api = new ProgrammingApi { Name = name, Type = "Transfer" };
            api.InputVariableList.Add(new ApiParameter { Name = "S", AcceptAddressList = source.ToList() });
            api.OutputVariableList.Add(new ApiParameter { Name = "D", AcceptAddressList = destination.ToList() });
            return api;
        }

        private static AddressInfo Info(params Range[] ranges)
        {
            return new AddressInfo { RangeCollection = ranges.ToList() };
        }

        /// <summary>A controller whose devices are the ranges the tests give it.</summary>
        private class Ranges : AddressManager
        {
            public override bool TryGetVarAddressNextValidate(Addressing addressing, out string address) { address = null; return false; }
            public override bool TryGetVarAddressPrevValidate(Addressing addressing, out string address) { address = null; return false; }
            public override bool ValidateAddressFormat(string addressString, out Addressing address) { address = null; return false; }
            public override bool ValidateAddressFormatInTag(string addressString, out Addressing address) { address = null; return false; }
            protected override bool ValidateDeviceOutOfRange(AddressInfo addressInfo, Addressing address, string addressString, BaseType dataType, bool isRetain) { return false; }
            protected override bool ValidateAddressRange(AddressInfo addressInfo, Addressing address, bool? isRetain = false) { return false; }
        }
    }
}
