using System.Linq;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.UIFramework;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The hardware configuration of a motion controller: its module setting with a main rack that
    /// holds the controller, a power load monitor and servo drives, built from description files.
    /// </summary>
    public class ModuleSettingTests
    {
        public ModuleSettingTests()
        {
            DeviceFiles.Install();
            // WPF registers the pack scheme of its resource addresses when it starts; Mono has no WPF.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            // The language manager that the program's container hands out.
            UIFrameworkManager.LanguageManager = new LanguageManager();
        }

        private static IModule Create(string partNumber) => HWCommonAPI.CreateModuleByPartNumber(partNumber, "");

        /// <summary>
        /// The controller with an empty slot after it, as the hardware configuration opens, then a
        /// power load monitor and a servo drive of four axes between them.
        /// </summary>
        private static ModuleSettingManager NewConfiguration(out IModule servo)
        {
            IModule cpu = Create("QC-CPU");
            var setting = new ModuleSettingManager(new HWInfo(cpu.DeviceDescription));
            setting.MainRack.AddModule(cpu);
            setting.MainRack.AddModule(new GeneralModule(null));
            Assert.True(setting.MainRack.AddModule(Create("QC-PLM")));
            servo = Create("QC-SD4");
            Assert.True(setting.MainRack.InsertModule(1, servo));
            return setting;
        }

        [Fact]
        public void ControllerRackAndModules_TheRulesRefuseWhatTheControllerCannotCarry()
        {
            var setting = NewConfiguration(out IModule servo);
            IRack rack = setting.MainRack;

            Assert.Equal(new[] { ModuleType.CPU_MODULE, ModuleType.SERVO_MODULE, ModuleType.POWER_MODULE }, rack.ModuleList.Where(m => !m.IsDummyModule).Select(m => m.ModuleType).ToArray());
            Assert.Equal(4u, rack.CurrentSlotUsage);
            // The servo drive is the first module right of the controller; its axes follow its code.
            Assert.Equal(1u, servo.Index);
            Assert.Equal(16u, servo.PosistionCode);
            Assert.Equal(new uint[] { 17, 18, 19, 20 }, servo.AxisList.Select(a => a.PositionCode));

            // 40 + 70 exceeds the monitor's 100; a second monitor, or anything before the controller, is refused.
            Assert.Equal(CheckRuleInfo.CONSUMPTION_IS_OVER_LIMIT, rack.CheckAllowToAddModuleResult(Create("QC-SD5"), 2));
            Assert.Equal(CheckRuleInfo.POWER_IS_ALREADY_EXIST, rack.CheckAllowToAddModuleResult(Create("QC-PLM"), 2));
            Assert.Equal(CheckRuleInfo.MODULE_IS_NOT_IN_ORDER, rack.CheckAllowToAddModuleResult(Create("QC-SD4"), 0));
            // A second drive of four axes fits (eight axes, 80 of 100), but not after the monitor.
            Assert.Equal(CheckRuleInfo.VALID, rack.CheckAllowToAddModuleResult(Create("QC-SD4"), 2));
            Assert.Equal(CheckRuleInfo.MODULE_IS_NOT_IN_ORDER, rack.CheckAllowToAddModuleResult(Create("QC-SD4"), 3));
        }

        [Fact]
        public void SavedConfigurationLoadsBackWithTheModuleSettings()
        {
            var setting = NewConfiguration(out IModule servo);
            servo.Comment = "conveyor";
            servo.AxisList[2].VarName = "Axis_Lift";
            var file = new XElement("HWConfig");
            setting.AppendHWConfigToXML(file);

            var loaded = new ModuleSettingManager(new HWInfo(setting.MainRack.ModuleList[0].DeviceDescription));
            loaded.MainRack.AddModule(Create("QC-CPU"));
            loaded.MainRack.AddModule(new GeneralModule(null));
            loaded.LoadHWConfigFromFile(XElement.Parse(file.ToString()));

            Assert.Equal(new[] { "QC-CPU", "QC-SD4", "QC-PLM" }, loaded.MainRack.ModuleList.Where(m => !m.IsDummyModule).Select(m => m.ProductName));
            IModule loadedServo = loaded.MainRack.ModuleList[1];
            Assert.Equal(servo.ID, loadedServo.ID);
            Assert.Equal("conveyor", loadedServo.Comment);
            Assert.Equal("Axis_Lift", loadedServo.AxisList[2].VarName);
        }

        [Fact]
        public void CopiedModuleIsPastedOnlyWhereTheRulesAllowAndTheControllerStays()
        {
            var setting = NewConfiguration(out IModule servo);
            IRack rack = setting.MainRack;
            var edit = setting.ModuleEdit;

            Assert.False(edit.CanCopy(rack.ModuleList[0], rack));
            Assert.False(edit.CanDelete(rack.ModuleList[0], rack));
            Assert.False(edit.CanPaste(rack.ModuleList[2], rack));

            edit.ExecuteCopy(servo);
            Assert.False(edit.CanPaste(rack.ModuleList[3], rack));
            Assert.True(edit.ExecutePaste(rack.ModuleList[2], rack));
            IModule copy = rack.ModuleList[2];
            Assert.Equal("QC-SD4", copy.ProductName);
            Assert.NotEqual(servo.ID, copy.ID);
            // Eight axes now: a third drive is over the controller's axes, and over the monitor's power.
            Assert.False(edit.CanPaste(rack.ModuleList[3], rack));

            edit.ExecuteCut(copy, rack);
            Assert.Equal(0.5, copy.Transparency);
            edit.CancelAction();
            Assert.Equal(1, copy.Transparency);
            Assert.True(edit.ExecuteDelete(copy, rack));
            Assert.Equal(4u, rack.CurrentSlotUsage);
        }

        [Fact]
        public void PastedCopyOfADriveHasAxesOfItsOwn()
        {
            var setting = NewConfiguration(out IModule servo);
            IRack rack = setting.MainRack;
            IHWAxis first = servo.AxisList[0];

            setting.ModuleEdit.ExecuteCopy(servo);
            Assert.True(setting.ModuleEdit.ExecutePaste(rack.ModuleList[2], rack));
            IModule copy = rack.ModuleList[2];

            // The drive keeps its own axes with their codes; the copy gets new ones.
            Assert.Same(first, servo.AxisList[0]);
            Assert.Equal(new uint[] { 17, 18, 19, 20 }, servo.AxisList.Select(a => a.PositionCode));
            Assert.DoesNotContain(first, copy.AxisList);
        }
    }
}
