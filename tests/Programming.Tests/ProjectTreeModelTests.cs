using System.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Adding and deleting POUs through the project model that the programming tree's commands call: "Add POU"
    /// ends in NewProgramViewModel.OnAddPOU, which adds the new POU to the PouManager; the default name
    /// comes from GetVaildNameWithoutDuplicate; "Delete" removes it again. "Add DUT" opens 145's
    /// AddDUTViewModel (DutViewManager), which adds the data type with its code template.
    /// The add-POU dialog's NewProgramViewModel is not made here: its constructor posts the task
    /// selection through Dispatcher.BeginInvoke(Delegate, object[]), which Mono's WindowsBase does not
    /// implement; the steps of its OnAddPOU (the factory's POU, PouManager.AddPou) are taken instead.
    /// </summary>
    public class ProjectTreeModelTests
    {
        public ProjectTreeModelTests()
        {
            // The ladder work sheet draws its first network with the framework's texts.
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        [Fact]
        public void ProgramFunctionBlockAndFunctionAreAddedWithGlobalAndLocalVariables()
        {
            var factory = new PelreLin.DranoVel.IspProgramming.Project.IspProgrammingFactory();
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), null, new InterfaceManager(), factory, null);

            // OnAddPOU takes the new POU from the device's factory, in the language chosen.
            var counter = project.ProgrammingFactory.GetPOU("Counter", PouType.FUNCTION_BLOCK, ProgrammingLanguage.ST);
            counter.PouInterface.GetVarWorkSheet().AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            project.PouManager.AddPou(project.ProgrammingFactory.GetPOU("Main", PouType.PROGRAM, ProgrammingLanguage.LD));
            project.PouManager.AddPou(counter);
            project.PouManager.AddPou(project.ProgrammingFactory.GetPOU("Scale", PouType.FUNCTION, ProgrammingLanguage.IL));

            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            project.GlobalVarManager.GlobalVarWorkSheetList.Single().AddVariable(new Variable("Start", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL));

            Assert.Equal(ProgrammingLanguage.LD, project.PouManager.GetProgramPouList().Single().CodeLanguage);
            Assert.Equal(ProgrammingLanguage.ST, project.PouManager.GetFbPouList().Single().CodeLanguage);
            Assert.Equal(ProgrammingLanguage.IL, project.PouManager.GetFunctionPouList().Single().CodeLanguage);
            Assert.Equal("Count", project.PouManager.GetFbPouList().Single().PouInterface.GetVarWorkSheet().VariableWorkSheet.Single().Name);
            Assert.True(project.GlobalVarManager.TryGetVariableByName("Start", out _));

            // A POU or table name is taken; the tree's default name gets the first free suffix.
            Assert.True(project.CheckIsObjectNameDuplicated("Counter"));
            Assert.True(project.CheckIsObjectNameDuplicated("GlobalVariable"));
            project.PouManager.AddPou(new POU("FB_1", PouType.FUNCTION_BLOCK, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet())));
            Assert.Equal("FB_2", project.GetVaildNameWithoutDuplicate("FB"));

            // Delete on a POU node removes it from its list and frees the name.
            project.PouManager.GetFbPouList().Remove(project.PouManager.GetFbPouList().First(p => p.Name == "Counter"));
            Assert.False(project.CheckIsObjectNameDuplicated("Counter"));
        }

        [Fact]
        public void DutIsAddedThroughTheTreeDialogAndItsNameIsThenRefused()
        {
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), null, new InterfaceManager(), null, null);
            var keyWords = new PelreLin.DranoVel.Programming.Checker.KeyWord.KeyWordManager();

            var dialog = new PelreLin.DranoVel.Programming.Project.UI.Module.DataType.AddDUTViewModel(project, keyWords);
            Assert.Equal("DUT_1", dialog.DutName);
            dialog.DutName = "MotorData";
            dialog.Type = PelreLin.DranoVel.Programming.Project.UI.Module.DataType.DutType.Struct;
            Assert.True(dialog.AddDutCommand.CanExecute(null));
            dialog.AddDutCommand.Execute(null);

            var dut = Assert.Single(project.DutManager.DataTypeList);
            Assert.IsType<StructType>(dut.BaseType);
            Assert.Contains("MotorData", dut.CodeSection);
            // The name is taken now: the next DUT may not have it.
            var again = new PelreLin.DranoVel.Programming.Project.UI.Module.DataType.AddDUTViewModel(project, keyWords) { DutName = "MotorData" };
            Assert.False(again.IsValid);
        }
    }
}
