using System.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Find and replace in ST text (147's documents): the shell's Find All / Replace All reach a device's
    /// programs through ProgrammingProjectFunctionUtility.FindReplaceAllPou, which asks each POU's ST sheet.
    /// </summary>
    public class TextFindReplaceTests
    {
        [Fact]
        public void FindsAndReplacesAWholeWordInTheProgramsOfADevice()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            var sheet = new STWorkSheet { Text = "Count := Count + 1;\nCounter := Count;" };
            var pouManager = new PouManager();
            pouManager.AddPou(new POU("Main", PouType.PROGRAM, new Body(sheet), new PouInterface(new LocalVarWorkSheet())));
            var project = new ProgrammingProject(pouManager, new DutManager(), new GlobalVarManager(), new TaskManager(), null, new InterfaceManager(), null, null);
            var function = new ProgrammingProjectFunction { ProgrammingProject = project };
            var info = new FindReplaceInfo { FindEditorValue = "Count", ReplaceEditorValue = "Total", IsCheckedMatchWholeWord = true, IsCheckedMatchCase = true, ProgrammingLookAtMode = ProgrammingLookAtMode.All };

            Assert.Equal(3, ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, function, "PLC").Count());

            var replaced = ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, function, "PLC", replaceAll: true).ToList();
            Assert.Equal(3, replaced.Count);
            Assert.Equal("Total := Total + 1;\nCounter := Total;", sheet.Text);
        }

        [Fact]
        public void ReplaceAllInAnStSheetWorksWhenTheBatchPairListIsNull()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            var sheet = new STWorkSheet { Text = "Count := Count + 1;" };
            var info = new FindReplaceInfo { FindEditorValue = "Count", ReplaceEditorValue = "Total", IsCheckedMatchWholeWord = true, IsCheckedMatchCase = true, ProgrammingLookAtMode = ProgrammingLookAtMode.All, BatchRegisterPairs = null };

            Assert.Equal(2, sheet.ReplaceAll(info).Count());
            Assert.Equal("Total := Total + 1;", sheet.Text);
        }

        [Fact]
        public void ReplaceAllInAnInlineStBlockWorksWhenTheBatchPairListIsNull()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            var text = "Count := Count + 1;";
            var info = new FindReplaceInfo { FindEditorValue = "Count", ReplaceEditorValue = "Total", IsCheckedMatchWholeWord = true, IsCheckedMatchCase = true, ProgrammingLookAtMode = ProgrammingLookAtMode.All, BatchRegisterPairs = null };

            PelreLin.DranoVel.Programming.Utility.Function.BatchReplaceUtility.InlineSTCoreReplaceAll(info, ref text, 0, System.Guid.Empty, 1, true, out _);
            Assert.Equal("Total := Total + 1;", text);
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }
    }
}
