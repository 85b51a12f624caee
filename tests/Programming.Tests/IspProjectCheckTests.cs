using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// "Check the project", through the ISP checkers the compile's pre-check runs
    /// (DUT build, then the variable tables: 106's IspVariableChecker on 136's VariableChecker). The
    /// ISP compile manager that checks the POU bodies (and calls the controller's native compiler)
    /// stands nowhere in the tree, so an undeclared name is shown where the tables catch it: a
    /// variable of an undeclared type.
    /// </summary>
    public class IspProjectCheckTests
    {
        private class Texts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        [Fact]
        public void CheckReportsWrongTypeUndeclaredTypeAndDuplicateNameWhereTheyAre()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new Texts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;

            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            locals.AddVariable(new Variable("Ratio", new ElementaryType(ElementaryDataType.SINT), VarScope.VAR));
            locals.AddVariable(new Variable("Drive", new DerivedType("MotorData"), VarScope.VAR));
            locals.AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            var body = new STWorkSheet();
            body.Text = "Speed := Speed + 1;";
            var main = new POU("Main", PouType.PROGRAM, new Body(body), new PouInterface(locals));
            project.PouManager.AddPou(main);
            // Only programs in a task are active, and only active programs are checked.
            var task = new IecTask("Cyclic_0", TaskMode.Cyclic);
            project.TaskManager.AddTask(task);
            task.AddPOUInstance(new PouInstance(main, task));
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            project.GlobalVarManager.GlobalVarWorkSheetList.Single().AddVariable(new Variable("Start", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL));

            // The AS controller's variable and address options (123), as its programming function holds them: no SINT.
            var options = new PelreLin.DranoVel.Plc.Devices.AS.Options.AsVarOptionManager();
            var keyWords = new KeyWordManager();
            var addresses = new IspDvpAddressManager(new PelreLin.DranoVel.Plc.Devices.AS.Options.AsAddressOptionManager());
            var parser = new VarTypeParser();
            var dutBuilder = new DutBuilder(new AsDutSemanticAnalyzer(keyWords, options.GetDutBaseTypeList, parser, options.GetStringTypeLengthRange), new ProjectCircularChecker());
            var checker = new IspVariableChecker(addresses, new VarNameChecker(project), new IspVarTypeChecker(addresses, project), options, new VarInitialValueChecker(options, project), keyWords);

            // The pre-check's order: the DUTs build first, then the variable tables.
            Assert.Empty(dutBuilder.BuildAll(project));
            var errors = checker.CheckAllVariable(project).ToList();

            var wrongType = Assert.Single(errors, e => e.ErrorCode == "0500.1001");
            Assert.Equal((SourceType.LocalVar, 2, "Ratio"), (wrongType.SourceType, wrongType.Line, wrongType.ErrorItem));
            var undeclared = Assert.Single(errors, e => e.ErrorCode == "0500.1002");
            Assert.Equal((SourceType.LocalVar, 3, "Drive"), (undeclared.SourceType, undeclared.Line, undeclared.ErrorItem));
            var duplicate = Assert.Single(errors, e => e.ErrorCode == "0500.0038");
            Assert.Equal((SourceType.LocalVar, 4, "Speed"), (duplicate.SourceType, duplicate.Line, duplicate.ErrorItem));
            Assert.Equal(3, errors.Count);
        }
    }
}
