/*
 * Provides the editor services for the type declaration held in dut: completion lists, member
 * completion after a namespace dot, closing text for TYPE and STRUCT, and hover descriptions. The
 * constructor takes the library, DUT and POU managers from the project and loads the "StructDUT"
 * highlighting definition, and the completion methods read those managers on every call. Both
 * completion methods build a private list first and then hand it to ReOrderComplationDataByText,
 * which clears the caller's list and refills it sorted by Text, so the list is rebuilt rather than
 * appended to.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.TextEditor.Interface;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.TextEditor.Function
{
    public sealed class StructVmFunc : DutVmFuncBase, IDutVmFunc
    {
        /// <summary>
        /// Taken from the project, so it is null when the project is null; every read below goes
        /// through ?. and completion then offers only the other entries.
        /// </summary>
        private PouManager pouManager;
        public string DutType { get; private set; }
        public IHighlightingDefinition SyntaxHighlighting { get; private set; }
        public AbstractDiaFoldingStrategy FoldingStrategy { get { return foldingStrategy; } }
        /// <summary>
        /// Created once per instance and exposed read-only through FoldingStrategy.
        /// </summary>
        private AbstractDiaFoldingStrategy foldingStrategy = new StructDutFoldingStrategy();

        /// <summary>
        /// dut must not be null, since its BaseType is read right away; a null project leaves the
        /// three managers null. keyWordManager is used without a null check whenever there are
        /// types or FB POUs to filter, so it must be set for those lists.
        /// </summary>
        public StructVmFunc(DataType dut, ProgrammingProject programmingProject, KeyWordManager keyWordManager) : base()
        {
            this.dut = dut;
            // Computed once here, so DutType keeps the base type text from construction time.
            DutType = dut.BaseType.ToString();
            this.programmingProject = programmingProject;
            this.libraryManager = programmingProject?.LibraryManager;
            this.dutManager = programmingProject?.DutManager;
            this.pouManager = programmingProject?.PouManager;
            this.keyWordManager = keyWordManager;
            // AvalonEdit's GetDefinition returns null when no definition is registered under this
            // name, which leaves SyntaxHighlighting null.
            SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("StructDUT");
        }
        public FilterButtonVisibility CreateDefaultFilterButtonVisibility()
        {
            // The first flag follows CanShowNamespaceIntelliSense, so the namespace filter agrees
            // with whether AddCompletionData adds namespaces; the other nine flags are fixed.
            return new FilterButtonVisibility(CanShowNamespaceIntelliSense, true, true, false, false, false, false, true, false, true);
        }
        public void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                // Collected separately because ReOrderComplationDataByText clears data before
                // copying the sorted items in.
                List<ICompletionData> tempCompletionData = new List<ICompletionData>();
                InitialFixedCompletionData(tempCompletionData);
                CompletionDataType cmpDataType = CompletionDataType.Type;
                if (dutManager?.DataTypeList != null)
                {
                    // The name check against dut is case-sensitive, so a type whose name differs
                    // from this one only in letter case is still offered.
                    foreach (var item in dutManager.DataTypeList)
                    {
                        // dut should not provide self-reference
                        // derived type cannot be invalid object name as well
                        if (item.Name != dut.Name &&
                            keyWordManager.IsValidObjectName(item.Name))
                        {
                            tempCompletionData.Add(new CompletionData(item.Name, "(Type) " + item.Name, cmpDataType));
                        }
                    }
                }

                cmpDataType = CompletionDataType.FbType;
                // Only function-block POUs are offered, listed with the same "(Type) " label as
                // data types.
                if (pouManager?.GetFbPouList() != null)
                {
                    foreach (var item in pouManager.GetFbPouList())
                    {
                        // dut should not provide self-reference
                        // derived type cannot be invalid object name as well
                        if (item.Name != dut.Name &&
                            keyWordManager.IsValidObjectName(item.Name))
                        {
                            tempCompletionData.Add(new CompletionData(item.Name, "(Type) " + item.Name, cmpDataType));
                        }
                    }
                }

                // Libraries with a blank namespace are skipped even when namespaces are shown.
                if (CanShowNamespaceIntelliSense)
                {
                    cmpDataType = CompletionDataType.NameSpace;
                    if (libraryManager?.ProgrammingLibraryList?.Any() == true)
                    {
                        foreach (var item in libraryManager.ProgrammingLibraryList)
                        {
                            if (!string.IsNullOrWhiteSpace(item.NameSpace))
                            {
                                tempCompletionData.Add(new CompletionData(item.NameSpace, "(Namespace) " + item.NameSpace, cmpDataType));
                            }
                        }
                    }
                }

                // Keywords, VAR types, data types, FB POUs and namespaces are merged and ordered
                // by Text, so the groups are interleaved alphabetically instead of kept in blocks.
                ReOrderComplationDataByText(tempCompletionData, ref data);
            }
        }

        /// <summary>
        /// Fills data with the FB POUs and data types of the one library whose namespace is the
        /// part before the dot, filtered by the text typed after it.
        /// </summary>
        public void AddMemberCompletionData(IList<ICompletionData> data, string prefix)
        {
            if (data != null && prefix != null)
            {
                List<ICompletionData> memberCompletionData = new List<ICompletionData>();
                // Cleared up front, so the early exit and any unmatched prefix leave the list
                // empty instead of showing stale entries.
                data.Clear();

                Regex regex = new Regex(@"(\.\.)");
                // Two dots in a row, as in "LibA..x", never produce member entries.
                if (regex.IsMatch(prefix))
                {
                    return;
                }

                string[] strings = prefix.Split(new string[] { "." }, System.StringSplitOptions.RemoveEmptyEntries);

                // A trailing dot or an empty split adds an empty last segment as the filter:
                // "LibA." becomes ["LibA", ""], which matches every name, while "" becomes [""],
                // with length 1.
                if ((strings.Any() && prefix[prefix.Length - 1] == '.') || !strings.Any())
                {
                    System.Array.Resize(ref strings, strings.Length + 1);
                    strings[strings.Length - 1] = "";
                }

                // Only the namespace.name shape is served: "LibA.Tim" gives ["LibA", "Tim"], while
                // "A.B.C" (three parts) or a lone word yields nothing.
                if (strings.Length == 2)
                {
                    string nameSpace = strings[0], derivedTypeName = strings[1];
                    // The namespace match ignores case, but the StartsWith filter below keeps
                    // case, so "liba.tim" finds library LibA yet not a block named Timer.
                    var lib = libraryManager?.ProgrammingLibraryList?.FirstOrDefault(
                        x => string.Equals(x.NameSpace, nameSpace, System.StringComparison.InvariantCultureIgnoreCase))?.Project;
                    if (lib != null)
                    {
                        var fbx = lib.PouManager?.GetFbPouList()?.Where(x => x.Name.StartsWith(derivedTypeName));
                        var dutx = lib.DutManager?.DataTypeList?.Where(x => x.Name.StartsWith(derivedTypeName));

                        // For POUs
                        if (fbx != null)
                        foreach (var item in fbx)
                        {
                            memberCompletionData.Add(new CompletionData(item.Name, item.Comment, CompletionDataType.FbType));
                        }

                        // For DataTypes
                        if (dutx != null)
                        foreach (var item in dutx)
                        {
                            memberCompletionData.Add(new CompletionData(item.Name, item.Comment, CompletionDataType.Type));
                        }
                    }
                }

                ReOrderComplationDataByText(memberCompletionData, ref data);
            }
        }

        /// <summary>
        /// Case-insensitive, so "type" and "Struct" both match; the closing text leaves a blank
        /// tab-indented line before the END_ keyword. Any other start returns false with an empty
        /// string.
        /// </summary>
        public bool TryGetAutoCodeSnippetEndEmbrace(string startEmbrace, out string endEmbrace)
        {
            bool isMatch = false;
            endEmbrace = string.Empty;

            if (!string.IsNullOrEmpty(startEmbrace))
            {
                switch (startEmbrace.ToUpper())
                {
                    case "TYPE":
                        endEmbrace = "\n\t\nEND_TYPE";
                        isMatch = true;
                        break;
                    case "STRUCT":
                        endEmbrace = "\n\t\nEND_STRUCT";
                        isMatch = true;
                        break;
                    default:
                        break;
                }
            }
            return isMatch;
        }

        public bool TryGetFunctionHintDescription(string input, out string text)
        {
            text = string.Empty;

            if (!string.IsNullOrEmpty(input))
            {
                // Because the range input is from the very beginning of line char to position of the input char (even if not a dot char),
                // we should handle input string to locate the real (not bitwise of input) object name.
                var tempInput = input.Split(new char[] { '.', '[', '(', ',' })[0];

                DataType datatype = null;
                // if input DataType name is equal to DataType of text editor self
                if (dut != null)
                {
                    // Lookups run in order: the edited type's own name, ignoring case, gives its
                    // definition; otherwise, for a struct, an element name gives that element;
                    // otherwise a type known to dutManager gives its definition. A non-struct type
                    // only answers for its own name.
                    if (tempInput.EqualsIgnoreCase(dut.Name))
                    {
                        text = GetDutDefDescription(dut);
                    }
                    else if (dut?.BaseType is StructType struct1)
                    {
                        if (struct1.TryGetElement(tempInput, out Variable eleVar))
                        {
                            text = GetVariableDescription(eleVar);
                        }
                        else if (dutManager?.TryGetDut(tempInput, out datatype) == true)
                        {
                            text = GetDutDefDescription(datatype);
                        }
                    }
                }

                // True only when a lookup produced non-blank text, so a match with an empty
                // description still reports false.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears data, then adds DUT keywords before VAR type keywords, both taken from static
        /// lists on KeyWordManager.
        /// </summary>
        private void InitialFixedCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();

                var completionDataType = CompletionDataType.KeyWord;
                foreach (var item in KeyWordManager.dutkeyWordsList)
                {
                    data.Add(new CompletionData(item, "[Keyword] " + item, completionDataType));
                }

                completionDataType = CompletionDataType.VarType;
                foreach (var item in KeyWordManager.varkeyWordsList)
                {
                    data.Add(new CompletionData(item, "[Type] " + item, completionDataType));
                }
            }
        }

        /// <summary>
        /// dest is emptied even when unsortData is empty; OrderBy is stable, so items with equal
        /// Text keep their insertion order.
        /// </summary>
        private void ReOrderComplationDataByText(IEnumerable<ICompletionData> unsortData, ref IList<ICompletionData> dest)
        {
            if (unsortData != null && dest != null)
            {
                dest.Clear();
                // Reorder by Text
                foreach (var item in unsortData.OrderBy(x => x.Text))
                {
                    dest.Add(item);
                }
            }
        }

        /// <summary>
        /// Formats "[scope] name : type", with ArrayVarNameExtension appended to the name of an
        /// array variable; null gives an empty string, and variable.DataType must be non-null.
        /// </summary>
        private string GetVariableDescription(Variable variable)
        {
            string text = string.Empty;
            if (variable != null)
            {
                string varName = variable.Name;
                if (variable.DataType is ArrayType)
                {
                    varName = variable.Name + ArrayVarNameExtension;
                }

                text = $"[{variable.VariableClass}] {varName} : {variable.DataType.ToString()}";
            }
            return text;
        }
    }
}
