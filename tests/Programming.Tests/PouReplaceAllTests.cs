using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// "Replace all" of the programming tree's find and replace (145's ProgrammingProjectFunctionUtility)
    /// goes through POU.ReplaceAll: the whole word is replaced in the POU's ST code.
    /// </summary>
    public class PouReplaceAllTests
    {
        public PouReplaceAllTests()
        {
            // The results name their source with the framework's texts.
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
        public void ReplaceAllReplacesTheWholeWordInTheStCode()
        {
            var code = new STWorkSheet { Text = "Out := Speed + SpeedMax;" };
            var pou = new POU("Main", PouType.PROGRAM, new Body(code), new PouInterface(new LocalVarWorkSheet()));

            pou.ReplaceAll(new FindReplaceInfo { FindEditorValue = "Speed", ReplaceEditorValue = "Rate", IsCheckedMatchWholeWord = true });

            Assert.Equal("Out := Rate + SpeedMax;", code.Text);
        }
    }
}
