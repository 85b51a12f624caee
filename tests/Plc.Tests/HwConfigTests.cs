using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Xunit;

namespace Plc.Tests
{
    /// <summary>The controller's hardware configuration (123's "HWCONFIG" tool node over the 081/085/089 model).</summary>
    public class HwConfigTests
    {
        [Fact]
        public void TheMainRackHoldsTheController_AndTheCheckingRulesRefuseAModuleWithTheReason()
        {
            var plc = AsPlc.NewController();
            var rack = plc.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack;
            Assert.Equal("AS332T-A", rack.MainDeviceModule.ModuleName);
            Assert.Equal(HWProductFunction.RCDevice, rack.MainDeviceModule.ModuleType);

            // The address allocator of the controller's I/O table finds no room for the module's
            // registers: the rack refuses it and the rule's reason goes to the compiler's error list.
            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-FEN02"));
            Assert.DoesNotContain(rack.ModuleLists, m => m.ModuleName == "AS-FEN02");
            var errors = UIFrameworkManager.ErrorListManager;
            errors.SelectTypeData = errors.TypeSources.First(t => t.Value == ErrorListType.Compiler);
            Assert.Contains(errors.Items, e => e.ItemType == ErrorListItemType.Warning && e.Description.StartsWith("AS-FEN02 HWC_MSG_ADDRESS_OVERLAPPED"));
        }
    }
}
