using System.IO;
using System.Linq;
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.CornerProgramming.Function;
using PelreLin.DranoVel.CornerProgramming.Project;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Corner-series programming (096): tags exported as CSV are imported into a global variable table
    /// through the Corner tag import manager, by header name, with their types, initial values and comments.
    /// </summary>
    public class CornerTagCsvImportTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        [Fact]
        public void CsvTagsLandInTheGlobalTableAndBuild()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
            var project = new CornerProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), new CornerProgrammingFactory(), null);
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            var sheet = project.GlobalVarManager.GlobalVarWorkSheetList.Single();
            string path = Path.Combine(Path.GetTempPath(), "corner_tags_" + System.Guid.NewGuid().ToString("N") + ".csv");
            // Columns are found by header name, so their order does not matter.
            File.WriteAllText(path, "Identifiers,Class,Type,Initial Value,Comment\r\nSpeed,VAR,INT,5,motor speed\r\nRun,VAR,BOOL,TRUE,\r\n,VAR,INT,,blank row\r\n");
            try
            {
                new CornerTagImportManager(project, null).ReadCsvFileToGlobalVariableTable(path, sheet);
            }
            finally
            {
                File.Delete(path);
            }

            var speed = sheet.VariableWorkSheet.Single(v => v.Name == "Speed");
            Assert.Equal(ElementaryDataType.INT, ((ElementaryType)speed.DataType).DataType);
            Assert.Equal("motor speed", speed.Comment);
            Assert.Equal("5", speed.InitialValue.ToString());
            Assert.Equal(ElementaryDataType.BOOL, ((ElementaryType)sheet.VariableWorkSheet.Single(v => v.Name == "Run").DataType).DataType);
            Assert.Equal(2, sheet.VariableWorkSheet.Count());

            // Build through the Corner compiler (stand-in) as the compilation manager does: the
            // imported tags go into its symbol table and the image holds them with their initial values.
            string target = Path.Combine(Path.GetTempPath(), "corner_build_" + System.Guid.NewGuid().ToString("N"));
            try
            {
                TagExtensions.Init();
                var compiler = new Corner.CornerC("", "", "", null);
                var settings = new Corner.PrjSettings("Tags", "1.0", "", Corner.CompilationTypes.Programming, new System.Collections.Generic.List<Corner.Device>(), null, null);
                compiler.CompileBegin(settings, target);
                project.AddDutFcFbProgIntoSymbolTable();
                project.AddCurPrjVarTaskIntoSymbolTable(settings.Devices, false);
                compiler.CompileEnd(new Corner.CompilerOption(Corner.TargetPlatforms.Simulator));
                string image = File.ReadAllText(Path.Combine(target, "Tags.img"));
                Assert.Contains("VAR Speed INT %DW0 5", image);
                Assert.Contains("VAR Run BOOL", image);
            }
            finally
            {
                if (Directory.Exists(target)) Directory.Delete(target, true);
            }
        }

        // A tag list with names, types and comments but no Initial Value column imports its tags.
        [Fact]
        public void CsvWithoutInitialValueColumnImportsItsTags()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
            var project = new CornerProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), new CornerProgrammingFactory(), null);
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            var sheet = project.GlobalVarManager.GlobalVarWorkSheetList.Single();
            string path = Path.Combine(Path.GetTempPath(), "corner_tags_" + System.Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(path, "Identifiers,Type,Comment\r\nSpeed,INT,motor speed\r\n");
            try
            {
                new CornerTagImportManager(project, null).ReadCsvFileToGlobalVariableTable(path, sheet);
            }
            finally
            {
                File.Delete(path);
            }

            var speed = sheet.VariableWorkSheet.Single();
            Assert.Equal("Speed", speed.Name);
            Assert.Equal("motor speed", speed.Comment);
        }
    }
}
