using System.IO;
using System.Linq;
using System.Collections.Generic;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.CornerProgramming.Function;
using PelreLin.DranoVel.CornerProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.Csv;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Variable tables (162): the table menu's "Export CSV" writes the sheet through CsvTagExportManager (on the
    /// motion controller's CornerAddressManager, which the program gives its Corner project),
    /// and "Import CSV" reads such a file back through the device's import manager into a global table.
    /// </summary>
    public class VariableCsvExportImportTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>
        /// The motion controller's %MW words, one area as 117's QuamevikAddressOptionManager (the options the program gives
        /// this project) makes from a register of the controller's description file. That manager reads the registers through
        /// the controller itself, whose programming comes up only with the shell's container and commands (its tree menus),
        /// EtherCAT database and communication thread (ShellDevice.Tests, in a test process of its own), so this class stands in.
        /// </summary>
        private class Areas : IAddressOptionManager
        {
            public Areas()
            {
                var info = new AddressInfo { Location = "MW", RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 999 } }, UserAvailable = true, VariableReferenceAddress = true, SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W };
                AddressDictionary.Add("MW", info);
                AddressInfoList.Add(info);
            }

            public bool IsIecAddress { get; set; } = true;
            public bool? HasEIP_TAG_XYWEnable => null;
            public Dictionary<string, AddressInfo> AddressDictionary { get; } = new Dictionary<string, AddressInfo>();
            public List<AddressInfo> AddressInfoList { get; } = new List<AddressInfo>();
            public bool CanRegCmtImpExport => false;
            public void InitialAddressInfo() { }
            public void InitAddressInfoList() { }
        }

        private static CornerProgrammingProject NewProject()
        {
            var project = new CornerProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), new CornerProgrammingFactory(), null);
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            return project;
        }

        [Fact]
        public void ExportedGlobalsImportIntoAnotherTable()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
            var source = NewProject().GlobalVarManager.GlobalVarWorkSheetList.Single();
            source.AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL) { Comment = "motor speed" });
            source.AddVariable(new Variable("Run", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL));
            string path = Path.Combine(Path.GetTempPath(), "vartable_" + System.Guid.NewGuid().ToString("N") + ".csv");
            var target = NewProject();
            var sheet = target.GlobalVarManager.GlobalVarWorkSheetList.Single();
            try
            {
                Assert.True(new CsvTagExportManager(new CornerAddressManager(new Areas())).ToCsvFile(source, path));
                new CornerTagImportManager(target, null).ReadCsvFileToGlobalVariableTable(path, sheet);
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal(new[] { "Speed", "Run" }, sheet.VariableWorkSheet.Select(v => v.Name));
            Assert.Equal("motor speed", sheet.VariableWorkSheet.First().Comment);
            Assert.Equal(ElementaryDataType.BOOL, ((ElementaryType)sheet.VariableWorkSheet.Last().DataType).DataType);
        }
    }
}
