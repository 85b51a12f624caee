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
        public void ModulesAreAddedBesideTheController_AndTheCheckingRulesRefuseAFifthNetworkModuleWithTheReason()
        {
            var plc = AsPlc.NewController();
            var rack = plc.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack;
            Assert.Equal("AS332T-A", rack.MainDeviceModule.ModuleName);
            Assert.Equal(HWProductFunction.RCDevice, rack.MainDeviceModule.ModuleType);

            // The rules, the register allocator of the controller's I/O table among them, let these in.
            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS16AP11T-A"));
            for (int i = 0; i < 4; i++)
            {
                rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-FEN02"));
            }
            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-FEN02"));

            Assert.Equal(new[] { "AS332T-A", "AS16AP11T-A", "AS-FEN02", "AS-FEN02", "AS-FEN02", "AS-FEN02" },
                rack.ModuleLists.Where(m => !m.IsDummyModule).Select(m => m.ModuleName));
            // The refusal goes to the compiler's error list, naming the module and the limit.
            var errors = UIFrameworkManager.ErrorListManager;
            errors.SelectTypeData = errors.TypeSources.First(t => t.Value == ErrorListType.Compiler);
            Assert.Contains(errors.Items, e => e.ItemType == ErrorListItemType.Warning && e.Description.Contains("AS-FEN02 HWC_MSG_MAX_NETWORK_MODULE_AMOUNT 4."));
            Assert.DoesNotContain(errors.Items, e => e.Description.Contains("HWC_MSG_ADDRESS_OVERLAPPED"));
        }
    }
}
