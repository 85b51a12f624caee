using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.TextEditor.Interface;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;

namespace PelreLin.DranoVel.Programming.TextEditor.Function
{
    /// <summary>
    /// The enum DUT text editor's functions: TYPE ... END_TYPE is all the completion offers (the
    /// values are the user's own names), and a value's hint is its enum.
    /// </summary>
    public sealed class EnumVmFunc : DutVmFuncBase, IDutVmFunc
    {
        private const string Description = "TYPE {Type_Name} : ({Element_Name} : {Element_Type}); END_TYPE";

        private readonly AbstractDiaFoldingStrategy foldingStrategy = new EnumDutFoldingStrategy();

        public EnumVmFunc(DataType dut, ProgrammingProject programmingProject, KeyWordManager keyWordManager)
        {
            this.dut = dut;
            DutType = dut.BaseType.ToString();
            this.programmingProject = programmingProject;
            this.libraryManager = programmingProject?.LibraryManager;
            this.dutManager = programmingProject?.DutManager;
            this.keyWordManager = keyWordManager;
            SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("EnumDUT");
        }

        public string DutType { get; private set; }

        public IHighlightingDefinition SyntaxHighlighting { get; private set; }

        public AbstractDiaFoldingStrategy FoldingStrategy => foldingStrategy;

        public FilterButtonVisibility CreateDefaultFilterButtonVisibility()
        {
            return new FilterButtonVisibility(false, true, true, false, false, false, false);
        }

        public void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();
                data.Add(new CompletionData("END_TYPE", Description, CompletionDataType.elementaryType));
                data.Add(new CompletionData("TYPE", Description, CompletionDataType.elementaryType));
            }
        }

        /// <summary>Enum values have no members: the list is emptied.</summary>
        public void AddMemberCompletionData(IList<ICompletionData> data, string prefix)
        {
            data?.Clear();
        }

        public bool TryGetAutoCodeSnippetEndEmbrace(string startEmbrace, out string endEmbrace)
        {
            endEmbrace = startEmbrace?.ToUpper() == "TYPE" ? "\n\t\nEND_TYPE" : string.Empty;
            return endEmbrace.Length > 0;
        }

        public bool TryGetFunctionHintDescription(string input, out string text)
        {
            text = string.Empty;
            if (!string.IsNullOrEmpty(input) && dut != null)
            {
                var name = input.Split(new char[] { '.', '[', '(', ',' })[0];
                if (name.EqualsIgnoreCase(dut.Name))
                {
                    text = GetDutDefDescription(dut);
                }
                else if ((dut.BaseType as EnumType)?.TryGetEnumValueByName(name, out EnumValue value) == true)
                {
                    text = $"[{dut.Name}] {value.Name}";
                }
            }

            return !string.IsNullOrWhiteSpace(text);
        }
    }
}
