/*
 * Provides editor support for a union data type: the "UnionDUT" highlighting definition, a
 * UnionDutFoldingStrategy, keyword and type completion, member completion for library-qualified
 * names, closing snippets for TYPE and UNION, and hover descriptions. The constructor caches the
 * project's library, DUT and POU managers; each may be null when no project is given. Both
 * completion methods build an unsorted list and finish with ReOrderComplationDataByText, which
 * replaces the caller's list with the sorted entries.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.Function
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.Library;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.TextEditor.Folding;
    using PelreLin.DranoVel.Programming.TextEditor.Interface;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using ICSharpCode.AvalonEdit.CodeCompletion;
    using ICSharpCode.AvalonEdit.Highlighting;

    public sealed class UnionVmFunc : DutVmFuncBase, IDutVmFunc
    {
        private PouManager pouManager;

        public string DutType
        {
            get;
            private set;
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get;
            private set;
        }

        public AbstractDiaFoldingStrategy FoldingStrategy
        {
            get { return this.foldingStrategy; }
        }

        /// <summary>
        /// Each instance gets its own folding strategy, exposed read-only through FoldingStrategy.
        /// </summary>
        private AbstractDiaFoldingStrategy foldingStrategy = new UnionDutFoldingStrategy();

        public UnionVmFunc(DataType dut, ProgrammingProject programmingProject, KeyWordManager keyWordManager)
        {
            this.dut = dut;
            // dut is dereferenced here, so it must not be null, while programmingProject may be
            // null because every use of it goes through ?.
            this.DutType = dut.BaseType.ToString();
            this.programmingProject = programmingProject;
            this.libraryManager = programmingProject?.LibraryManager;
            this.dutManager = programmingProject?.DutManager;
            this.pouManager = programmingProject?.PouManager;
            this.keyWordManager = keyWordManager;
            this.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("UnionDUT");
        }

        /// <summary>
        /// The namespace button follows CanShowNamespaceIntelliSense; every other flag is fixed.
        /// </summary>
        public FilterButtonVisibility CreateDefaultFilterButtonVisibility()
        {
            return new FilterButtonVisibility(
                this.CanShowNamespaceIntelliSense,
                enableParameterHintsButton: true,
                enableCompletionButton: true,
                enableFindButton: false,
                enableFreeBlockButton: false,
                enableMoveButton: false,
                enableExtraFuncButton: false,
                enableForcingButton: true,
                enableHardwareInformationButton: false,
                enableMonitoringValueButton: true);
        }

        /// <summary>
        /// Nothing happens when data is null. Otherwise the list ends up holding the fixed keywords
        /// and types, other data types, function-block POUs and, if enabled, library namespaces,
        /// all sorted by Text. Entries named like this union, and names that fail
        /// IsValidObjectName, are left out.
        /// </summary>
        public void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                List<ICompletionData> unsortedData = new List<ICompletionData>();
                // This must run first, because InitialFixedCompletionData clears the list before
                // adding the fixed entries.
                this.InitialFixedCompletionData(unsortedData);

                // Add DataTypes
                CompletionDataType type = CompletionDataType.VariableTypeExtend;
                if (this.dutManager?.DataTypeList != null)
                {
                    foreach (var item in this.dutManager.DataTypeList)
                    {
                        if (item.Name != this.dut.Name && this.keyWordManager.IsValidObjectName(item.Name))
                        {
                            unsortedData.Add(new CompletionData(item.Name, "(Type) " + item.Name, type, null /*Images*/));
                        }
                    }
                }

                // Add Pou
                type = CompletionDataType.POUType;
                if (this.pouManager?.GetFbPouList() != null)
                {
                    foreach (var item in this.pouManager.GetFbPouList())
                    {
                        if (item.Name != this.dut.Name && this.keyWordManager.IsValidObjectName(item.Name))
                        {
                            unsortedData.Add(new CompletionData(item.Name, "(Type )" + item.Name, type, null /*Images*/));
                        }
                    }
                }

                // Add Library Namespace
                if (this.CanShowNamespaceIntelliSense)
                {
                    type = CompletionDataType.LibraryNamespace;
                    // Libraries with a blank namespace are skipped so that no empty completion
                    // entry appears.
                    if (this.libraryManager?.ProgrammingLibraryList != null && this.libraryManager.ProgrammingLibraryList.Any())
                    {
                        foreach (var item in this.libraryManager.ProgrammingLibraryList)
                        {
                            if (!string.IsNullOrWhiteSpace(item.NameSpace))
                            {
                                unsortedData.Add(new CompletionData(item.NameSpace, "(Namespace) " + item.NameSpace, type, null /*Images*/));
                            }
                        }
                    }
                }

                // Reorder data by text and add to data
                this.ReOrderComplationDataByText(unsortedData, ref data);
            }
        }

        /// <summary>
        /// data is cleared before any check, so an early return leaves the caller with an empty
        /// list. Results appear only for a two-part "Namespace.Prefix" form.
        /// </summary>
        public void AddMemberCompletionData(IList<ICompletionData> data, string prefix)
        {
            if (data != null && prefix != null)
            {
                List<ICompletionData> unsortedData = new List<ICompletionData>();
                data.Clear();

                // A doubled dot, as in "Lib..X", produces no suggestions.
                Regex regex = new Regex(@"(\.\.)");
                if (regex.IsMatch(prefix))
                {
                    return;
                }

                // When the prefix ends in a dot, an empty last segment is appended: "Lib." becomes
                // ["Lib", ""], so every name matches StartsWith(""). "" becomes [""], which has
                // length 1 and yields nothing. "Lib.Fo" stays ["Lib", "Fo"], and "A.B.C" has
                // length 3, so neither of the last two reaches the lookup below.
                string[] subPrefix = prefix.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
                if ((subPrefix.Any() && prefix[prefix.Length - 1] == '.') || !subPrefix.Any())
                {
                    System.Array.Resize(ref subPrefix, subPrefix.Length + 1);
                    subPrefix[subPrefix.Length - 1] = string.Empty;
                }

                // Import Lib.DerivedType
                if (subPrefix.Length == 2)
                {
                    var nameSpace = subPrefix[0];
                    var derivedTypeName = subPrefix[1];
                    // The namespace is matched case-insensitively, and the first library that
                    // matches is used.
                    var proj = this.libraryManager?.ProgrammingLibraryList?.FirstOrDefault(x => string.Equals(x.NameSpace, nameSpace, System.StringComparison.InvariantCultureIgnoreCase))?.Project;
                    if (proj != null)
                    {
                        // StartsWith(string) is case-sensitive, so "fo" does not match "FooBlock".
                        // POUs are listed before data types, and the final sort orders them all by
                        // Text.
                        var pous = proj.PouManager?.GetFbPouList()?.Where(x => x.Name.StartsWith(derivedTypeName));
                        var dataTypes = proj.DutManager?.DataTypeList?.Where(x => x.Name.StartsWith(derivedTypeName));
                        if (pous != null)
                        {
                            foreach (var item in pous)
                            {
                                unsortedData.Add(new CompletionData(item.Name, item.Comment, CompletionDataType.POUType));
                            }
                        }

                        if (dataTypes != null)
                        {
                            foreach (var item in dataTypes)
                            {
                                unsortedData.Add(new CompletionData(item.Name, item.Comment, CompletionDataType.VariableTypeExtend));
                            }
                        }
                    }
                }

                // Reorder data by text and add to data
                this.ReOrderComplationDataByText(unsortedData, ref data);
            }
        }

        /// <summary>
        /// The comparison is case-insensitive through ToUpper, so "union" yields "\n\t\nEND_UNION",
        /// which leaves an indented blank line before the closing keyword. Any other keyword
        /// returns false with an empty endEmbrace.
        /// </summary>
        public bool TryGetAutoCodeSnippetEndEmbrace(string startEmbrace, out string endEmbrace)
        {
            var isSucceed = false;
            endEmbrace = string.Empty;

            if (!string.IsNullOrEmpty(startEmbrace))
            {
                switch (startEmbrace.ToUpper())
                {
                    case "TYPE":
                        endEmbrace = "\n\t\nEND_TYPE";
                        isSucceed = true;
                        break;

                    case "UNION":
                        endEmbrace = "\n\t\nEND_UNION";
                        isSucceed = true;
                        break;
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// The symbol is the part of the input before the first '.', '[', '(' or ','; for example,
        /// "elem[2].x" gives "elem". The union's own name is tried first, then its elements, then
        /// other DUTs. The method returns true only when a non-blank description was produced, and
        /// always false when dut is null.
        /// </summary>
        public bool TryGetFunctionHintDescription(string input, out string text)
        {
            text = string.Empty;

            if (!string.IsNullOrEmpty(input))
            {
                string symbolName = input.Split('.', '[', '(', ',')[0];
                DataType dut = null;

                // DUT
                if (this.dut != null)
                {
                    if (symbolName.EqualsIgnoreCase(this.dut.Name))
                    {
                        text = this.GetDutDefDescription(this.dut);
                    }
                    else if (this.dut?.BaseType is UnionType)
                    {
                        if ((this.dut.BaseType as UnionType).TryGetElement(symbolName, out var outElement))
                        {
                            text = this.GetVariableDescription(outElement);
                        }
                        else if (this.dutManager?.TryGetDut(symbolName, out dut) == true)
                        {
                            text = this.GetDutDefDescription(dut);
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the list, then adds dutkeyWordsList entries as keywords and varkeyWordsList
        /// entries as types.
        /// </summary>
        private void InitialFixedCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();

                var type = CompletionDataType.VariableKeyword;
                foreach (var item in KeyWordManager.dutkeyWordsList)
                {
                    data.Add(new CompletionData(item, $"[Keyword] {item}", type) /*Images*/);
                }

                type = CompletionDataType.VariableType;
                foreach (var item in KeyWordManager.varkeyWordsList)
                {
                    data.Add(new CompletionData(item, $"[Type] {item}", type) /*Images*/);
                }
            }
        }

        /// <summary>
        /// Reorder complation data by text.
        /// </summary>
        /// <param name="unsortData">UnSortData.</param>
        /// <param name="dest">Destination data ref.</param>
        private void ReOrderComplationDataByText(IEnumerable<ICompletionData> unsortData, ref IList<ICompletionData> dest)
        {
            // When either argument is null, dest is left unchanged. Otherwise it is cleared and
            // refilled, ordered by Text with the default string comparer.
            if (unsortData != null && dest != null)
            {
                dest.Clear();
                foreach (var item in unsortData.OrderBy(x => x.Text))
                {
                    dest.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns "[VariableClass] name : DataType", or an empty string for a null variable. For
        /// an array-typed element, ArrayVarNameExtension is appended to the name.
        /// </summary>
        private string GetVariableDescription(Variable variable)
        {
            string output = string.Empty;

            if (variable != null)
            {
                string variableName = variable.Name;

                // Add extension name if the variable is array type.
                if (variable.DataType is ArrayType)
                {
                    variableName = variable.Name + ArrayVarNameExtension;
                }

                output = string.Format(
                    "[{0}] {1} : {2}",
                    variable.VariableClass,
                    variableName,
                    variable.DataType.ToString());
            }

            return output;
        }
    }
}
