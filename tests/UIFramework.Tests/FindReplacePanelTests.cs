using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// Find and replace as the shell (182) joins 160's panels: the find-and-replace panel hands a
    /// Replace All to the shell, which runs it on the document and lists what was replaced in the
    /// search-results panel.
    /// </summary>
    public class FindReplacePanelTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>A text document that replaces whole words, case-sensitive, and reports each line it changed.</summary>
        private class TextDocument : IFindReplace
        {
            public string[] Lines;
            public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info) => null;
            public bool FindNext(IFindReplaceInfo info) => false;
            public bool Replace(IFindReplaceInfo info) => false;

            public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
            {
                var results = new List<IFindResultInfo>();
                for (int i = 0; i < Lines.Length; i++)
                {
                    string replaced = System.Text.RegularExpressions.Regex.Replace(Lines[i], @"\b" + info.FindEditorValue + @"\b", info.ReplaceEditorValue);
                    if (replaced != Lines[i])
                    {
                        Lines[i] = replaced;
                        results.Add(new FindResultInfo("Main, line " + (i + 1), replaced, null, null));
                    }
                }
                return results;
            }
        }

        private static readonly LanguageManager languageManager = new LanguageManager();

        static FindReplacePanelTests()
        {
            languageManager.AddResource(new NoTexts());
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : others(type, key);
        }

        [Fact]
        public void ReplaceAllRunsOnTheDocumentAndListsTheReplacedLines()
        {
            var results = new SearchResultsViewModel(languageManager);
            var document = new TextDocument { Lines = new[] { "motor := motor + 1;", "motors := 0;", "pump := motor;" } };
            var panel = new FindReplaceViewModel();
            bool online = false;
            panel.HasAnyIFindReplaceEvent += () => true;
            panel.IsOnlneEvent += () => online;
            // ShellViewModel.ReplaceAll, through its SearchResultsView around the results panel.
            panel.OnReplaceAllClick = info =>
            {
                results.ResultItems.Clear();
                results.ResultItems.AddRange(document.ReplaceAll(info));
                results.FindText = info.FindEditorValue;
                results.ReplaceText = info.ReplaceEditorValue;
                results.ActionMode = info.ActionMode;
            };

            // The whole project has no "next" place: only the all-buttons, and replacing only offline.
            panel.SearchDocumentMode = SearchDocumentMode.CurrentProject;
            panel.FindEditorValue = "motor";
            panel.ReplaceEditorValue = "drive";
            Assert.Equal(new[] { true, false, false, true }, new[] { panel.FindAllEnabled, panel.FindNextEnabled, panel.ReplaceNextEnabled, panel.ReplaceAllEnabled });
            online = true;
            panel.UpdateButtonEnabledProperty();
            Assert.False(panel.ReplaceAllEnabled);
            online = false;
            panel.UpdateButtonEnabledProperty();

            panel.ReplaceAllCommand.Execute(null);

            Assert.Equal(new[] { "drive := drive + 1;", "motors := 0;", "pump := drive;" }, document.Lines);
            Assert.Equal(new[] { "Main, line 1", "Main, line 3" }, results.ResultItems.Select(x => x.TargetPosition));
            Assert.Equal("BOP_REPLACEALL \"motor\" , \"drive\"", results.SearchConditionContent);
            Assert.Equal("BOP_NUMBERFINDRESULT: 2", results.ResultStatisticsContent);
            Assert.Equal(new[] { "motor" }, panel.FindRecordItems);
            Assert.Equal(new[] { "drive" }, panel.ReplaceRecordItems);
        }
    }
}
