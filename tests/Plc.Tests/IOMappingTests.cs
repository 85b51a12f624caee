using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The I/O mapping of the controller's modules: the table 123's hardware configuration keeps
    /// for each module (a row per input and output item on the module's allocated registers), a
    /// row bound to a global variable, saved with the project and bound again when it is loaded.
    /// (The "HWC_IOMAP_IOMAPPING" node itself holds only the EtherCAT slaves' mapping of an
    /// AS-FECAT card; its slaves come from the EtherCAT description database.)
    /// </summary>
    public class IOMappingTests
    {
        private static (PelreLin.DranoVel.PLC.AS Plc, Variable Button) ControllerWithVariable()
        {
            var plc = AsPlc.NewController();
            var sheet = new GlobalVarWorkSheet { Name = "Conveyor" };
            OnlineAs.ResourceOf(plc).GlobalVariableManager.AddVarWorkSheet(sheet);
            var button = new Variable("StartButton", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL);
            sheet.VariableWorkSheet.Add(button);
            return (plc, button);
        }

        [Fact]
        public void AModuleInputBoundToAVariable_TakesItsAddress_AndIsBoundAgainInTheLoadedProject()
        {
            var (plc, button) = ControllerWithVariable();
            var digital = AddModuleManager.CreateModuleByPartNumber("AS16AP11T-A");
            plc.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack.AddModuleOnAddModuleIcon(digital);

            var table = plc.HardwareConfiguration.GetHWIOMappingTableManager().Models.Single(m => m.Module == digital);
            var start = table.FindRow("X0.0");
            Assert.Equal("Start", start.Description);
            start.GlobalVarWorkSheet = start.GlobalVarWorkSheetList.Single(s => s.Name == "Conveyor");
            start.VariableName = "StartButton";
            Assert.Same(button, start.Variable);
            Assert.Equal("X0.0", button.Address);

            var saved = new Project_Device { HardwareConfiguration = (Project_HardwareConfiguration)plc.HardwareConfiguration.GetLatestProjectStructure() };
            var (reopened, reopenedButton) = ControllerWithVariable();
            reopened.HardwareConfiguration.LoadProjectStructure(saved);
            reopened.HardwareConfiguration.RestoreModulesIOMappingVariable();

            var loaded = reopened.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack.ModuleLists.Single(m => m.ModuleName == "AS16AP11T-A");
            var loadedTable = reopened.HardwareConfiguration.GetHWIOMappingTableManager().Models.Single(m => m.Module == loaded);
            Assert.Same(reopenedButton, loadedTable.FindRow("X0.0").Variable);
            Assert.Null(loadedTable.FindRow("Y0.0-Y0.15").Variable);
        }

        [Fact]
        public void ABitArrayOneBitPastAWord_EndsAtBitZeroOfTheNextWord()
        {
            var (plc, _) = ControllerWithVariable();
            // A 17-bit input item of a module as the table makes its row (IOMappingTableModel), on 16-bit words.
            var row = new PelreLin.DranoVel.Plc.Function.HWConfig.RegisterDataInfo(OnlineAs.ResourceOf(plc).GlobalVariableManager, null,
                PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType.X, 16) { WordAddressNumber = 0, AllocatedAddress = "X0.0" };
            row.Length = 17;
            row.Type = "ARRAY[0..16] OF BOOL";
            Assert.Equal("X0.0-X1.0", row.AllocatedAddress);
        }
    }
}
