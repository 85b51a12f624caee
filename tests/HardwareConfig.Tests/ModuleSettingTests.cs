using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using Xunit;

namespace HardwareConfig.Tests
{
    public class ModuleSettingTests
    {
        public ModuleSettingTests()
        {
            DeviceFiles.Install();
        }

        [Fact]
        public void ControllerAndModulesGoOnTheRacks()
        {
            var cpu = HWCommonAPI.CreateModuleByPartNumber("QC-CPU", "");
            Assert.Equal(ModuleType.CPU_MODULE, cpu.ModuleType);
        }
    }
}
