using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Plc.Devices.AS.Options;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.VariableTable;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Variable tables (162): the table's view model adds, renames and deletes the variables of a
    /// global sheet and of a program's local sheet; a rename asks the editors to follow it, and a
    /// name already taken gets the first free "_n" form.
    /// </summary>
    public class VariableTableTests
    {
        public VariableTableTests()
        {
            // WPF registers the pack scheme of the menu icons' URIs; Mono has no WPF.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.CommandManager = new CommandList();
            VariableTableSettingOption.Instance().IsVariableTableAutoRefactoringRename = true;
        }

        private static VariableTableViewModel OpenTable(ProgrammingProject project, VarWorkSheet sheet, System.Func<string, bool> checkNameDuplicated, ObservableCollection<VarScope> scopes, AddressManager addresses = null)
        {
            // The AS controller's variable options (123), which its programming function joins to its ISP project.
            var options = new AsVarOptionManager();
            var viewModel = new VariableTableViewModel
            {
                ProjectNotifyCenter = new ProjectNotifyCenter(project),
                GlobalVarManager = project.GlobalVarManager,
                PouManager = project.PouManager,
                DutManager = project.DutManager,
                CheckNameDuplicated = checkNameDuplicated,
                VariableOptionManager = options,
                ArrayBaseTypeList = options.GetGlobalArrayBaseTypeList,
                VarScopeList = scopes,
                VarQualifierList = options.GetGlobalVarQualifierList,
                Project = project,
                KeyWordManager = new KeyWordManager(),
                VarNameChecker = new VarNameChecker(project),
                CheckVariablesUpperLimit = 32767,
                AddressManager = addresses,
                VarAddressManager = addresses == null ? null : new IspVarAddressManager(project, addresses, new IspVarTypeSizer()),
            };
            viewModel.CurrentVarWorkSheet = sheet;
            return viewModel;
        }

        private static (ProgrammingProject, GlobalVarWorkSheet, POU) MakeProject()
        {
            var globals = new GlobalVarWorkSheet();
            globals.AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL));
            var globalVarManager = new GlobalVarManager();
            globalVarManager.AddVarWorkSheet(globals);
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            var main = new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(locals));
            var pouManager = new PouManager();
            pouManager.AddPou(main);
            var project = new ProgrammingProject(pouManager, new DutManager(), globalVarManager, new TaskManager(), null, new InterfaceManager(), null, null);
            return (project, globals, main);
        }

        [Fact]
        public void GlobalTableAddsRenamesAndDeletesVariables()
        {
            var (project, globals, _) = MakeProject();
            var table = OpenTable(project, globals, project.GlobalVarManager.CheckNameDuplicated, new ObservableCollection<VarScope> { VarScope.VAR_GLOBAL });

            table.AddCommand.Execute(null);
            Assert.Equal(new[] { "Speed", "Var_1" }, globals.VariableWorkSheet.Select(v => v.Name));
            Assert.Equal(2, table.Variables.Count);

            var added = table.Variables[1];
            added.Name = "Alarm";
            Assert.Equal("Alarm", globals.VariableWorkSheet[1].Name);
            // The editors rename the references of a variable that carries this flag.
            Assert.True(globals.VariableWorkSheet[1].IsNeedRefactoringRename);

            table.UndoableActionManager.Undo();
            Assert.Equal("Var_1", globals.VariableWorkSheet[1].Name);

            table.SelectRows.Add(table.Variables[0]);
            table.DeleteCommand.Execute(null);
            Assert.Equal(new[] { "Var_1" }, globals.VariableWorkSheet.Select(v => v.Name));
        }

        [Fact]
        public void TakenNameGetsTheFirstFreeSuffix()
        {
            var (project, globals, main) = MakeProject();
            var locals = main.GetVarWorkSheet();
            var table = OpenTable(project, locals, main.CheckVarNameDuplicated, new ObservableCollection<VarScope> { VarScope.VAR });

            table.AddCommand.Execute(null);
            table.Variables[1].Name = "count";
            Assert.Equal(new[] { "Count", "count_1" }, locals.VariableWorkSheet.Select(v => v.Name));

            // A global table checks against the global names only: "Count" is free there.
            var globalTable = OpenTable(project, globals, project.GlobalVarManager.CheckNameDuplicated, new ObservableCollection<VarScope> { VarScope.VAR_GLOBAL });
            globalTable.AddCommand.Execute(null);
            globalTable.Variables[1].Name = "Count";
            Assert.Equal("Count", globals.VariableWorkSheet[1].Name);
        }

        // The initial value tree of a struct variable lists the members of its function block
        // member: the block is looked up by that member's type, not by the struct row's.
        [Fact]
        public void InitialValueTreeExpandsFunctionBlockMemberOfStruct()
        {
            var globals = new GlobalVarWorkSheet();
            var globalVarManager = new GlobalVarManager();
            globalVarManager.AddVarWorkSheet(globals);
            var project = new ProgrammingProject(new PouManager(), new DutManager(), globalVarManager, new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var counterVars = new LocalVarWorkSheet();
            counterVars.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            project.PouManager.AddPou(new POU("Counter", PouType.FUNCTION_BLOCK, new Body(new STWorkSheet()), new PouInterface(counterVars)));
            var station = new StructType();
            station.StructBody.Add(new Variable("Unit", new DerivedType("Counter"), VarScope.VAR));
            project.DutManager.AddDataType(new DataType("Station", station));
            globals.AddVariable(new Variable("Line", new DerivedType("Station"), VarScope.VAR_GLOBAL));
            var table = OpenTable(project, globals, project.GlobalVarManager.CheckNameDuplicated, new ObservableCollection<VarScope> { VarScope.VAR_GLOBAL }, new IspAhAddressManager(new AsAddressOptionManager()));

            var line = table.Variables.Single(v => v.Name == "Line");
            new InitialValueViewModel(line);

            var unit = Assert.Single(line.ChildItems);
            Assert.Equal("Count", Assert.Single(unit.ChildItems).Name);
        }

        // An array of a derived element type gets the type chosen in the derived type list.
        [Fact]
        public void ArrayOfDerivedTypeTakesTheChosenType()
        {
            var arrayType = new ArrayTypeViewModel(new ObservableCollection<BaseType>(), new AsVarOptionManager(),
                new ObservableCollection<DataType>(), new ObservableCollection<POU>(), true, null)
            {
                RadioEnum = DataTypeRadioEnum.DerivedType,
                DimensionOneLower = 0,
                DimensionOneUpper = 9,
                SelectedDerivedType = "Station",
            };

            Assert.Equal("Station", ((DerivedType)arrayType.ArrayTypeResult.BaseType).Name);
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        // The shell's command list: the table's context menu takes its entries from it.
        private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
        {
            public IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => Enumerable.Empty<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel>();
            public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(System.Type commandType) => new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel();
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }
    }
}
