/*
 * Builds code-completion entries and existence checks for dotted structured-text names inside one
 * POU, using the project, its libraries and two shared variable tries. A single-segment prefix is
 * matched against library namespaces, global and local variables, SFC programs and enum types. A
 * multi-segment prefix is instead walked token by token, from a variable, SFC program, enum type
 * or namespace through struct, union, function block and array-element members, and the last
 * token's candidates are listed. At every step, candidates are kept only when their type, or a
 * type reachable through their members, matches one of the requested target types. Array tokens
 * such as "arr[2,i]" are parsed into the arrayIndexes field and checked against the array's
 * dimensions, so each parse must run before the range check that reads it.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    /// <summary>
    /// Serves one POU, fixed by the id given to the constructor. It overrides the base search entry
    /// points TryGetMatchedItems and IsMemberStringExisted. Its results depend on the
    /// CanShowFbMember and CanShowFbInvoker flags, which decide whether function block members,
    /// invoker entries and methods appear.
    /// </summary>
    public class StructTextSearchLogic : SearchLogicBase, ICanShowFbMember
    {
        #region Member

        /// <summary>
        /// Suffix added to an array variable's display name and, unless hidden, to its insertion
        /// text, so "arr" appears as "arr[...]".
        /// </summary>
        private readonly string ArrayVarNameExtension = "[...]";
        /// <summary>
        /// Name given to the synthetic Variable that wraps an enum type name so the path walker can
        /// treat it like a variable. The enum-value listings only expand a variable that has
        /// exactly this name, so a real variable of enum type is never expanded into its values.
        /// </summary>
        private readonly string fakeEnumVariableName = "FakeEnumVariable";
        /// <summary>
        /// The tries come from the IntelliSenseFunction and are reconfigured here (SearchAllOption,
        /// SearchText, CurrentPouId) before each read of MatchedTrieNodes. Those settings remain on
        /// the shared objects afterwards.
        /// </summary>
        private readonly GlobalTrieManager globalTrieManager;
        private readonly PouTrieManager pouTrieManager;

        private readonly PouManager pouManager;
        private readonly DutManager dutManager;

        private readonly ProgrammingProject programmingProject;
        private readonly LibraryFunction libraryFunction;
        private readonly Guid pouId;
        private readonly POU pou;
        /// <summary>
        /// True only when the project lookup in the constructor found a POU for pouId; pou stays
        /// null otherwise.
        /// </summary>
        private readonly bool isPouExisted;
        /// <summary>
        /// Set by TryGetMatchedItems and IsMemberStringExisted. TryGetArrayVarName then reads it to
        /// decide whether a variable index is resolved by looking up the whole bracketed token.
        /// </summary>
        private bool isOneLayerSearchText = false;
        /// <summary>
        /// Fixed value passed to DeviceOption.IsSupportNameSpace when filtering library namespaces
        /// by their Series.
        /// </summary>
        private readonly string productType = "dont_care";
        /// <summary>
        /// Indexes parsed from the most recent bracketed token, replaced on every
        /// TryGetArrayVarName call and read back by IsValidArrayString. isVarIndex marks an index
        /// that came from a variable name; such an entry holds the lower bound of its dimension
        /// instead of a literal value.
        /// </summary>
        private List<(int index, bool isVarIndex)> arrayIndexes;

        /// <summary>
        /// For a method POU the cast reaches Method.FullName rather than the POU-level FullName.
        /// When the constructor found no POU, the result is an empty string.
        /// </summary>
        public string PouName
        {
            get
            {
                if (pou != null)
                {
                    if (pou.PouType == PouType.METHOD && pou is Method)
                    {
                        return (pou as Method).FullName;
                    }
                    else
                    {
                        return pou.FullName;
                    } 
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// When true, function block instances are also offered in invoker form with their
        /// parameter lists, and a trailing segment may list the block's methods.
        /// </summary>
        public bool CanShowFbInvoker { get; set; } = false;
        /// <summary>
        /// Copied from the IntelliSenseFunction at construction. It gates listing function block
        /// members and also decides whether a type match found inside a function block counts in
        /// HasMatchedTypeInDerived.
        /// </summary>
        public bool CanShowFbMember { get; private set; } = false;

        #endregion Member

        #region Ctor

        /// <summary>
        /// With a null intelliSenseFunction every dependency stays null, no trie options are set
        /// and pou is not looked up. Otherwise both trie managers are configured before the POU
        /// lookup.
        /// </summary>
        public StructTextSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId)
        {
            this.pouId = pouId;
            if (intelliSenseFunction != null)
            {
                this.CanShowFbMember = intelliSenseFunction.CanShowFbMember;
                this.globalTrieManager = intelliSenseFunction.GlobalTrieManager;
                this.pouTrieManager = intelliSenseFunction.PouTrieManager;
                this.programmingProject = intelliSenseFunction.ProgrammingProject;
                this.libraryFunction = intelliSenseFunction.LibraryFunction;
                this.pouManager = programmingProject?.PouManager;
                this.dutManager = programmingProject?.DutManager;

                // The global trie searches everything, while the POU trie is restricted to the
                // current POU through CurrentPouId.
                globalTrieManager.SearchAllOption = true;
                pouTrieManager.SearchAllOption = false;
                pouTrieManager.CurrentPouId = pouId;
                // The null-coalescing leaves isPouExisted false when the project is null.
                // TryGetPouByGlobalId fills the pou field through its out argument.
                isPouExisted = programmingProject?.TryGetPouByGlobalId(pouId, out pou) ?? false;
            }
        }

        #endregion Ctor

        #region Method

        /// <summary>
        /// Splits the prefix at dots and chooses a search by the number of segments. One segment
        /// runs the flat searches below, all of which append to the same list. Two or more segments
        /// run the path walk, which hands back a new list through its out parameter. A null
        /// matchedItems returns false without searching. An input containing ".." clears the list
        /// and returns false, for example "a..b".
        /// </summary>
        public override bool TryGetMatchedItems(
            string prefix,
            IEnumerable<BaseType> targetTypes,
            ref List<ICompletionData> matchedItems)
        {
            // Every lookup below uses this widened set of target types, not the caller's original
            // list.
            IEnumerable<BaseType> extendTargetTypes = IspTargetTypesFactory.GetExtendTypes(targetTypes, null);
            if (matchedItems != null)
            {
                matchedItems.Clear();
                Regex regexAnbigousOper = new Regex(@"(\.\.)");
                if (regexAnbigousOper.IsMatch(prefix))
                {
                    return false;
                }

                // Empty segments are dropped by the split, so "a.b" gives ["a","b"]. A trailing
                // dot, or an input with no segment at all, appends an empty token meaning "list
                // everything at this level". Thus "st." becomes ["st",""] (two layers) and "" or
                // "." becomes [""] (one layer). The && short-circuits, so prefix[prefix.Length -
                // 1] is never read when the prefix is empty.
                string[] tokens = prefix.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Any() && prefix[prefix.Length - 1] == '.' || !tokens.Any())
                {
                    Array.Resize(ref tokens, tokens.Length + 1);
                    tokens[tokens.Length - 1] = "";
                }

                int layer = tokens.Length;
                isOneLayerSearchText = (layer == 1);
                if (layer == 1)
                {
                    // The order is deliberate. Globals are added first; global entries whose names
                    // also occur in the current POU are then removed; only afterwards are local
                    // variables appended. The removal therefore touches only global entries, and a
                    // local variable replaces the same-named global. SFC programs and enum types
                    // are appended last.
                    string unionText = tokens[0];
                    // Namespace
                    TryGetNamespace(unionText, extendTargetTypes, ref matchedItems);

                    // 1. global/local variables
                    // global variables
                    TryGetMatchedItemsInGlobalVars(unionText, extendTargetTypes, ref matchedItems);

                    // Must run after the globals are added and before the locals are added,
                    // because it removes only entries tagged GlobalVariable whose text equals a
                    // local name.
                    TryRemoveSameNameGlobalVars(ref matchedItems);
                    // local variables
                    TryGetMatchedItemsInLocalVars(unionText, extendTargetTypes, ref matchedItems);

                    // 2. SFC Pou
                    TryGetMatchedItemsInSfcPous(unionText, extendTargetTypes, ref matchedItems);

                    // 3. Derived Enum - 取得所有符合此型別開頭的 Enum TYPE
                    TryGetMatchedItemsInEnums(unionText, extendTargetTypes, ref matchedItems);

                    // Each helper appends to the shared list, so one non-empty list after all five
                    // searches is enough for success.
                    if (matchedItems.Any())
                    {
                        return true;
                    }
                }
                else if(layer > 1)
                {
                    // 層數為 2 以上
                    if(TryGetMatchedItems_Upper2Layers(tokens, extendTargetTypes, out matchedItems))
                    {
                        // matchedItems now refers to the list created by the multi-layer search
                        // through its out parameter, not to the list object the caller passed in.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Treats varName as existing only when the full search returns exactly one candidate whose
        /// trimmed text equals the trimmed input. A single-segment token such as "arr[2]" is first
        /// reduced to "arr", but only when its index text parses. Matching uses the elementary and
        /// SFC target types supplied by the base class.
        /// </summary>
        public override bool IsMemberStringExisted(string varName)
        {
            var savedSearchText = varName; // 保留搜尋字串
            var targetTypesAll = GetElementaryAndSfcTypes();
            string tempArrayName;

            List<ICompletionData> matchedItems = new List<ICompletionData>();
            // No dot in the text means a single segment, so the array-token reduction and the
            // one-layer index lookup rules apply.
            if (varName.Split('.').Count() == 1) //for one layer only
            {
                isOneLayerSearchText = true;
                // If parsing fails, for example "arr[x" with an unbalanced bracket or an index
                // that is not an integer variable, the raw text is searched unchanged.
                if (TryGetArrayVarName(savedSearchText, out tempArrayName))
                {
                    varName = tempArrayName;
                };
            }

            if (TryGetMatchedItems(varName, targetTypesAll, ref matchedItems))
            { 
              // A prefix that matches several names, such as "cnt" matching both "cnt" and "cnt2",
              // yields false here even though one candidate equals the input.
              if (matchedItems.Count == 1) ///to avoid size_of_array 
              {
                // The candidate's Text is its insertion text, which can carry the "[...]" array
                // suffix; both strings are therefore cut at "[" before being compared.
                var targetTypes = matchedItems.FirstOrDefault().Text;
                var extractSearchText = varName;
                TryTruncateBeforeSubstring(".", ref extractSearchText);
                TryTruncateAfterSubstring("[", ref extractSearchText);
                TryTruncateAfterSubstring("[", ref targetTypes);

                // The comparison uses the base class's ignoreCase setting, so case differences
                // between the typed name and the declaration do not matter.
                if (extractSearchText.Equals(targetTypes, ignoreCase))
                {
                    return true;
                }
              }
            }
            return false;
        }

        #region Namespace
        /// <summary>
        /// Offers library namespaces that start with the prefix and are supported by DeviceOption
        /// for their series. A namespace is offered only when an 8-, 16- or 32-bit integer type is
        /// among the targets and the library declares at least one enum type, so namespaces appear
        /// only as a route to enum values. It is called first on a cleared list, so the final Any
        /// reflects only namespace entries.
        /// </summary>
        private bool TryGetNamespace(string prefix, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            // The null-conditional chain yields null when the library function, manager or list is
            // missing, which the next check treats as no match.
            var libraries = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.Where(x => x.Information.NameSpace.StartsWith(prefix, ignoreCase)).Where(x => DeviceOption.IsSupportNameSpace(productType, x.Series));
            if (libraries != null && libraries.Any())
            {
                bool elementaryTypesAvailable = types.OfType<ElementaryType>().Select(x => x.DataType).Any(x => x == ElementaryDataType.INTEGER8
                 || x == ElementaryDataType.INTEGER16
                 || x == ElementaryDataType.INTEGER32);

                //進階使用者才可以打出 Enum 的數字
                if (elementaryTypesAvailable)
                {
                    foreach (var library in libraries)
                    {
                        if (library.Project.DutManager.DataTypeList.Any(x => x.BaseType is EnumType))
                        {
                            string desc = $"[Namespace] {library.Information.NameSpace}";
                            matchedItems.Add(new CompletionData(library.Information.NameSpace, desc, CompletionDataType.Namespace));
                        }
                    }
                    if (matchedItems.Any()) return true;
                }
            }
            return false;
        }
        #endregion Namespace

        #region Variables

        /// <summary>
        /// Pulls every trie variable whose name starts with varName, then keeps those that are not
        /// hidden and match at least one target type. hideArrayExtension is true when any target is
        /// an array type; an array that is expected as a whole is then inserted as its bare name,
        /// for example "arr" instead of "arr[...]".
        /// </summary>
        private bool TryGetMatchedItemsInGlobalVars(string varName,
            IEnumerable<BaseType> types,
            ref List<ICompletionData> matchedItems)
        {
            if (TryGetGlobalVars(varName, out List<Variable> variables))
            {
                foreach (var variable in variables)
                {
                    if (types.Any(x => HasMatchedTypeInVariable(variable, x)) && !variable.IsHidden)
                    {
                        bool hideArrayExtension = types.Any(x => x is ArrayType);
                        AddVariableCompletionData(matchedItems, variable, CompletionDataType.GlobalVariable, hideArrayExtension);
                    }
                }
                // Any covers the whole shared list, so entries appended before this call also make
                // it return true.
                if (matchedItems.Any()) return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the POU trie to the current POU with an empty search text and collects the
        /// visible names it reports. Every GlobalVariable entry whose text equals one of those
        /// names, case-insensitively, is removed. It returns whether anything was removed and does
        /// nothing when the POU trie is absent.
        /// </summary>
        private bool TryRemoveSameNameGlobalVars(ref List<ICompletionData> matchedItems) 
        {
            var hasRemoved = false;
            if (pouTrieManager != null)
            {
                pouTrieManager.CurrentPouId = pouId;
                pouTrieManager.SearchAllOption = false;
                pouTrieManager.SearchText = "";
                // Each trie node contributes only its first variable; hidden ones are dropped
                // before their names are compared.
                List<string> localVarNames = pouTrieManager.MatchedTrieNodes
                                                            .Select(x => x.Variables[0])
                                                            .Where(x => !x.IsHidden)
                                                            .Select(x => x.Name)
                                                            .ToList();
                // The loop works on a ToList snapshot because removing from matchedItems while
                // enumerating it directly would throw InvalidOperationException.
                var variableCompletionDatas = matchedItems.Where(x => x.Type == CompletionDataType.GlobalVariable).ToList();
                foreach (ICompletionData varCompletionData in variableCompletionDatas)
                {
                    if (localVarNames.Contains(varCompletionData.Text, new IgnoreCaseEqualityComparer()))
                    {
                        matchedItems.Remove(varCompletionData);
                        hasRemoved = true;
                    }
                }
            }
            return hasRemoved;
        }

        /// <summary>
        /// A TRANSITION target makes the local search include the transitions of an SFC POU. A STEP
        /// target sets showAllSteps, which keeps STEP-typed worksheet entries and skips the SFC
        /// usage steps. Without a STEP target, worksheet steps are dropped and the usage steps are
        /// added instead.
        /// </summary>
        private bool TryGetMatchedItemsInLocalVars(string varName,
            IEnumerable<BaseType> types,
            ref List<ICompletionData> matchedItems)
        {
            var isTransition = types.Any(x => IsTransition(x));
            var isStep = types.Any(x => IsStep(x));
            if (TryGetLocalVars(varName, pouId, out List<Variable> variables, isTransition, isStep))
            {
                foreach (var variable in variables)
                {
                    if (types.Any(x => HasMatchedTypeInVariable(variable, x)) && !variable.IsHidden)
                    {
                        bool hideArrayExtension = types.Any(x => x is ArrayType);
                        AddVariableCompletionData(matchedItems, variable, CompletionDataType.LocalVariable, hideArrayExtension);
                    }
                }
                if (matchedItems.Any()) return true;
            }
            return false;
        }
        #endregion Variables

        #region Sfc Pous

        /// <summary>
        /// A program POU written in SFC is listed only when it passes two filters. The first,
        /// inside TryGetSfcPous, requires a worksheet, action or transition variable of a target
        /// type. The second requires a visible SFC usage variable of a target type.
        /// </summary>
        private bool TryGetMatchedItemsInSfcPous(string varName,
            IEnumerable<BaseType> types,
            ref List<ICompletionData> matchedItems)
        {
            if (TryGetSfcPous(varName, types, out List<POU> sfcPous))
            {
                foreach (POU pou in sfcPous)
                {
                    // filter pous in usage gvl
                    if(!AnySfcUsageVariableUsed(pou, types)) continue;

                    string desc = GetSfcPouDescription(pou);
                    matchedItems.Add(new CompletionData(pou.Name, desc, CompletionDataType.SfcPou));
                }

                if (matchedItems.Any()) return true;
            }
            return false;
        }
        #endregion Sfc Pous
        /// <summary>
        /// Reads the POU's SFC usage list and reports whether any visible entry matches any of the
        /// types. A null POU, a non-SFC POU or an unavailable usage list gives false.
        /// </summary>
        private bool AnySfcUsageVariableUsed(POU sfcPou, IEnumerable<BaseType> types)
        {
            if (sfcPou != null && sfcPou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC
                && sfcPou.TryGetSFCUsageList(out List<Variable> sfcUsageVars))
            {
                foreach (var type in types)
                {
                    if(sfcUsageVars.Any(x => HasMatchedTypeInVariable(x, type) && !x.IsHidden))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks only at the POU's worksheet variables that are not STEP-typed and reports whether
        /// a visible one matches any of the types.
        /// </summary>
        private bool AnyLocalVariableExceptStepUsed(POU pou, IEnumerable<BaseType> types)
        {
            var localVars = pou?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet?.Where(x => !IsStep(x.DataType));
            foreach (var type in types)
            {
                if (localVars.Any(x => HasMatchedTypeInVariable(x, type) && !x.IsHidden))
                {
                    return true;
                }
            }
            return false;
        }

        #region Enum
        /// <summary>
        /// Lists project enum types whose names start with varName, but only when an 8-, 16- or
        /// 32-bit integer type is among the targets. It returns true as soon as at least one such
        /// enum type exists.
        /// </summary>
        private bool TryGetMatchedItemsInEnums(string varName,
            IEnumerable<BaseType> types,
            ref List<ICompletionData> matchedItems)
        {
            bool elementaryTypesAvailable = types.OfType<ElementaryType>().Select(x => x.DataType).Any(x => x == ElementaryDataType.INTEGER8
                                 || x == ElementaryDataType.INTEGER16
                                 || x == ElementaryDataType.INTEGER32);

            //進階使用者才可以打出 Enum 的數字
            if (elementaryTypesAvailable)
            {
                //取得 Enum
                IEnumerable<DataType> devEnums = dutManager.DataTypeList
                                                              .Where(x => x.BaseType is EnumType)
                                                              .Where(x => x.Name.StartsWith(varName, ignoreCase));
                if (devEnums.Any())
                {
                    foreach (var devEnum in devEnums)
                    {
                        string enumDefDescription = GetEnumDefDescription(devEnum);
                        matchedItems.Add(new CompletionData(devEnum.Name, enumDefDescription, CompletionDataType.EnumDef));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as the project-level enum search, but reads the enum types declared in the
        /// given library's project.
        /// </summary>
        private bool TryGetMatchedItemsInEnumsInNamespace(ProgrammingLibrary library, string prefix, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            bool elementaryTypesAvailable = types.OfType<ElementaryType>().Select(x => x.DataType).Any(x => x == ElementaryDataType.INTEGER8
                                 || x == ElementaryDataType.INTEGER16
                                 || x == ElementaryDataType.INTEGER32);

            //進階使用者才可以打出 Enum 的數字
            if (elementaryTypesAvailable)
            {
                //取得 Enum
                IEnumerable<DataType> devEnums = library.Project.DutManager.DataTypeList
                                                              .Where(x => x.BaseType is EnumType)
                                                              .Where(x => x.Name.StartsWith(prefix, ignoreCase));
                if (devEnums.Any())
                {
                    foreach (var devEnum in devEnums)
                    {
                        string enumDefDescription = GetEnumDefDescription(devEnum);
                        matchedItems.Add(new CompletionData(devEnum.Name, enumDefDescription, CompletionDataType.EnumDef));
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion Enum

        #region Upper 2 layers
        /// <summary>
        /// Walks the path with TryGetVariables_Upper2Layers, then examines the outputs in a fixed
        /// order: enum types, enum values, variables, methods, functions. Only the first non-empty
        /// kind is used. If that kind filters to nothing, the result is false and the later kinds
        /// are not tried. Enum types, enum values and variables are filtered by the target types;
        /// methods and functions are listed unfiltered, each with its input and output names.
        /// </summary>
        private bool TryGetMatchedItems_Upper2Layers(IEnumerable<string> searchText, IEnumerable<BaseType> types, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();
            if (TryGetVariables_Upper2Layers(searchText,
                                                out IEnumerable<Variable> variables,
                                                out IEnumerable<DataType> enums,
                                                out IEnumerable<EnumValue> enumValues,
                                                out IEnumerable<Method> methods,
                                                out IEnumerable<POU> functions,
                                                true)) // not recommended to modify the function
            {
                // Enum types come only from a namespace, as in "Lib.Col" listing the library enums
                // that start with "Col". They survive filtering only when an integer target type
                // exists.
                if (enums != null && enums.Any())
                {
                    if (FilterTypesInEnums(enums, types, out matchedItems))
                    {
                        return true;
                    }
                }
                else if(enumValues != null && enumValues.Any())
                {
                    if(FilterTypesInEnumValues(enumValues, types, out matchedItems))
                    {
                        return true;
                    }
                }
                else if (variables != null && variables.Any())
                {
                    if (FilterTypesInVars(variables, types, out matchedItems))
                    {
                        return true;
                    }
                }
                else if (methods != null && methods.Any())
                {
                    CompletionDataType completionDataType = CompletionDataType.MethodInvoker; 
                    foreach (var method in methods)
                    {
                        var varWorkSheet = method.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                        IEnumerable<string> inputVars = GetInputVariables(varWorkSheet)?.Select(x => x.Name);
                        IEnumerable<string> outputVars = GetOutputVariables(varWorkSheet)?.Select(x => x.Name);
                        matchedItems.Add(new CompletionData(method.Name,
                                                            GetFunctionPouDescription(method, true),
                                                            completionDataType,
                                                            inputVars,
                                                            outputVars));
                    }
                    return true;
                }
                else if (functions != null && functions.Any())
                {
                    CompletionDataType completionDataType = CompletionDataType.FunctionInvoker; 
                    foreach (var func in functions)
                    {
                        // A function whose name equals the current POU's name is offered as its
                        // own return value. It is described with the return type and carries no
                        // parameter lists.
                        if(pou?.Name?.Equals(func.Name, ignoreCase) == true)
                        {
                            matchedItems.Add(new CompletionData(func.Name, GetFunctionReturnDescription(func), completionDataType));
                        }
                        else
                        {
                            var varWorkSheet = func.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                            IEnumerable<string> inputVars = GetInputVariables(varWorkSheet)?.Select(x => x.Name);
                            IEnumerable<string> outputVars = GetOutputVariables(varWorkSheet)?.Select(x => x.Name);
                            matchedItems.Add(new CompletionData(func.Name,
                                                            GetFunctionPouDescription(func),
                                                            completionDataType,
                                                            inputVars,
                                                            outputVars));
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps one context while walking the tokens: a current variable (real, array member or
        /// fake enum), an SFC program, or a namespace library. Intermediate tokens move the context
        /// one step. The last token lists candidates by prefix inside the context. True is returned
        /// only from the last token. Example "st.arr[2].x": "st" resolves as a local variable,
        /// "arr[2]" as a member checked against arr's bounds, and "x" lists members of arr's
        /// element type that start with "x".
        /// </summary>
        private bool TryGetVariables_Upper2Layers(IEnumerable<string> searchText,
            out IEnumerable<Variable> variables,
            out IEnumerable<DataType> enums,
            out IEnumerable<EnumValue> enumValues,
            out IEnumerable<Method> methods,
            out IEnumerable<POU> functions,
            bool onlyShowUsedTransition = false)
        {
            variables = null;
            enums = null;
            enumValues = null;
            methods = null;
            functions = null;

            ProgrammingLibrary library = null;
            bool isNamespace = false;
            Variable currentVar = null;
            POU sfcPou = null;
            bool isArray = false;

            int layerCount = searchText.Count();
            if (layerCount > 1)
            {
                for (int layer = 0; layer < layerCount; layer++)
                {
                    string token = searchText.ElementAt(layer);
                    string varName;
                    // Each token may carry one bracketed index. Only the first layer supplies
                    // dimensions looked up by name; deeper layers resolve them from the current
                    // variable.
                    if (TryGetArrayVarName(token, out string arrayName, currentVar, GetLayerDims(layer, token)))
                    {
                        varName = arrayName;
                        isArray = true;
                    }
                    else
                    {
                        varName = token;
                        isArray = false;
                    }

                    // Namespace
                    if (layer == 0)
                    {
                        // The first token is checked as a namespace before any variable lookup, so
                        // a namespace name takes precedence over a variable with the same name.
                        library = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.FirstOrDefault(x => x.NameSpace.Equals(varName, ignoreCase));
                        isNamespace = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.Any(x => x.NameSpace.Equals(varName, ignoreCase)) == true;
                        if (isNamespace)
                        {
                            // The namespace token itself consumes no context; the following tokens
                            // are resolved inside the library.
                            continue;
                        }
                    }

                    // last layer
                    if (layer == layerCount - 1)
                    {
                        if (currentVar != null)
                        {
                            // Inside a namespace, an enum type turned into a fake variable lists
                            // its values first; otherwise the project-level derived lookup below
                            // is tried.
                            if (isNamespace && TryGetValuesInEnumInNamespace(library, varName, currentVar, out enumValues))
                            {
                                return true;
                            }
                            if (TryGetVarsInDerived(varName, currentVar, out variables, out enumValues, CanShowFbMember))
                            {
                                return true;
                            }
                            // Methods are offered only after members, struct, union and enum
                            // lookups have all failed, and only when invoker display is enabled.
                            if (CanShowFbInvoker && TryGetMethodsInFunctionBlock(varName, currentVar, out methods))
                            {
                                return true;
                            }
                            // When the last token has brackets, the index must be valid for
                            // currentVar before the element type's members are listed.
                            if ((!isArray || IsValidArrayString(token, currentVar)) &&
                                TryGetVarsInArray(varName, currentVar, out variables, out enumValues))
                            {
                                return true;
                            }
                        }
                        else if (sfcPou != null)
                        {
                            // The SFC program was resolved at an earlier layer. Passing true for
                            // onlyShowUsedTransition restricts an empty-prefix listing to
                            // transitions from the usage list.
                            if (TryGetVarsInSfcPou(varName, sfcPou, out variables, onlyShowUsedTransition))
                            {
                                return true;
                            }
                        }
                        else if (isNamespace)
                        {
                            // A namespace followed directly by the last token lists enum types
                            // first and falls back to the library's functions only when no enum
                            // type matches.
                            if (TryGetEnumsInNamespace(library, varName, out enums))
                            {
                                return true;
                            }
                            if (TryGetFunctionsInNamespace(library, varName, out functions))
                            {
                                return true;
                            }
                        }
                    }

                    // next layer
                    if (isNamespace)
                    {
                        // Within a namespace, an enum type is the only allowed intermediate
                        // segment. Any deeper path, such as "Lib.Col.Red.x", ends with false.
                        if (currentVar == null && TryGetEnumAsVarInNamespace(library, varName, out currentVar))
                        {
                            continue;
                        }
                        return false;
                    }

                    if (currentVar == null && sfcPou == null)
                    {
                        // Lookup order for the first real segment is local variable, global
                        // variable, project enum type, then SFC program, so a local hides a global
                        // of the same name. The bracket check applies only to the local and global
                        // cases.
                        if ((TryGetLocalVar(varName, pouId, out currentVar) && (!isArray || IsValidArrayString(token, currentVar))) ||
                            (TryGetGlobalVar(varName, out currentVar) && (!isArray || IsValidArrayString(token, currentVar))) ||
                            TryGetEnumAsVar(varName, out currentVar))
                        {
                            continue;
                        }
                        if (TryGetSfcPou(varName, out sfcPou))
                        {
                            continue;
                        }
                        return false;
                    }

                    if (currentVar == null && sfcPou != null)
                    {
                        // Under an SFC program, the next segment must name a worksheet variable,
                        // step, action or transition exactly.
                        if (TryGetNextVarInSfcPou(varName, sfcPou, out currentVar))
                        {
                            continue;
                        }
                        return false;
                    }

                    // The out argument overwrites currentVar even on failure, which is harmless
                    // because the walk then returns false.
                    if (currentVar != null &&
                        TryGetNextVarInVariable(varName, currentVar, out currentVar) &&
                        (!isArray || IsValidArrayString(token, currentVar)))
                    {
                        continue;
                    }
                    return false;
                }
            }
            return false;
        }
        #endregion Upper 2 layers

        /// <summary>
        /// Sorts candidates into buckets per category, each deduplicated case-insensitively by
        /// name. An elementary filter collects variables of that exact type, containers (function
        /// block, struct, union) holding a match, enum variables when the type is an integer, and
        /// arrays with matching elements. A derived filter collects only containers holding a
        /// match. An array filter collects arrays. Output order is always elementary, function
        /// block, struct, union, enum, array, regardless of source order. Function block candidates
        /// here are not gated by CanShowFbMember.
        /// </summary>
        private bool FilterTypesInVars(IEnumerable<Variable> srcVars,
            IEnumerable<BaseType> filterTypes,
            out List<ICompletionData> matchedItems)
        {
            bool foundTypes = false;
            matchedItems = new List<ICompletionData>();

            List<Variable> matchedElementaryVars = new List<Variable>();
            List<Variable> matchedFunctionBlockVars = new List<Variable>();
            List<Variable> matchedStructVars = new List<Variable>();
            List<Variable> matchedUnionVars = new List<Variable>();
            List<Variable> matchedEnumVars = new List<Variable>();
            List<Variable> matchedArrayVars = new List<Variable>();

            foreach (BaseType type in filterTypes)
            {
                if(type is ElementaryType)
                {
                    //Elementary
                    var elementaryDataType = (type as ElementaryType).DataType;
                    AddVarsWithoutDuplicate(matchedElementaryVars, srcVars.Where(x => x.DataType is ElementaryType elementType && elementType.DataType == elementaryDataType));
                    AddVarsWithoutDuplicate(matchedFunctionBlockVars, srcVars.Where(x => HasMatchedTypeInFunctionBlock(x.DataType, type)));
                    AddVarsWithoutDuplicate(matchedStructVars, srcVars.Where(x => HasMatchedTypeInStruct(x.DataType, type)));
                    AddVarsWithoutDuplicate(matchedUnionVars, srcVars.Where(x => HasMatchedTypeInUnion(x.DataType, type)));
                    AddVarsWithoutDuplicate(matchedEnumVars, srcVars.Where(x => HasMatchedTypeInEnum(x.DataType, type)));
                    AddVarsWithoutDuplicate(matchedArrayVars, srcVars.Where(x => HasMatchedTypeInArray(x.DataType, type)));
                }
                else if (type is DerivedType)
                {
                    // Same first-name-wins deduplication as AddVarsWithoutDuplicate, written out
                    // per bucket.
                    List<Variable> fbTypeVars = new List<Variable>();
                    fbTypeVars.AddRange(srcVars.Where(x => HasMatchedTypeInFunctionBlock(x.DataType, type)));
                    foreach (var fbTypeVar in fbTypeVars)
                    {
                        if (!matchedFunctionBlockVars.Any(x => x.Name.Equals(fbTypeVar.Name, ignoreCase)))
                        {
                            matchedFunctionBlockVars.Add(fbTypeVar);
                        }
                    }
                    //Struct
                    List<Variable> userStructTypeVars = new List<Variable>();
                    userStructTypeVars.AddRange(srcVars.Where(x => HasMatchedTypeInStruct(x.DataType, type)));
                    foreach (var userStructTypeVar in userStructTypeVars)
                    {
                        if (!matchedStructVars.Any(x => x.Name.Equals(userStructTypeVar.Name, ignoreCase)))
                        {
                            matchedStructVars.Add(userStructTypeVar);
                        }
                    }

                    //Union
                    List<Variable> userUnionTypeVars = new List<Variable>();
                    userUnionTypeVars.AddRange(srcVars.Where(x => HasMatchedTypeInUnion(x.DataType, type)));
                    foreach (var userUnionTypeVar in userUnionTypeVars)
                    {
                        if (!matchedUnionVars.Any(x => x.Name.Equals(userUnionTypeVar.Name, ignoreCase)))
                        {
                            matchedUnionVars.Add(userUnionTypeVar);
                        }
                    }
                }
                else if(type is ArrayType)
                {
                    AddVarsWithoutDuplicate(matchedArrayVars, srcVars.Where(x => HasMatchedTypeInArray(x.DataType, type)));
                }
            }
            if (matchedElementaryVars.Any())
            {
                foreach (var matchedElementaryVar in matchedElementaryVars)
                {
                    // Member and path results are tagged LocalVariable whatever their scope; only
                    // array entries receive their own ArrayVariable tag below.
                    AddVariableCompletionData(matchedItems, matchedElementaryVar, CompletionDataType.LocalVariable);
                }
                foundTypes = true;
            }
            if (matchedFunctionBlockVars.Any())
            {
                foreach (var matchedFunctionBlockVar in matchedFunctionBlockVars)
                {
                    AddVariableCompletionData(matchedItems, matchedFunctionBlockVar, CompletionDataType.LocalVariable);
                }
                foundTypes = true;
            }
            if (matchedStructVars.Any())
            {
                foreach (var userStructTypeVar in matchedStructVars)
                {
                    AddVariableCompletionData(matchedItems, userStructTypeVar, CompletionDataType.LocalVariable);
                }
                foundTypes = true;
            }
            if (matchedUnionVars.Any())
            {
                foreach (var userUnionTypeVar in matchedUnionVars)
                {
                    AddVariableCompletionData(matchedItems, userUnionTypeVar, CompletionDataType.LocalVariable);
                }
                foundTypes = true;
            }
            if (matchedEnumVars.Any())
            {
                foreach (var userEnumTypeVar in matchedEnumVars)
                {
                    AddVariableCompletionData(matchedItems, userEnumTypeVar, CompletionDataType.LocalVariable);
                }
                foundTypes = true;
            }
            if (matchedArrayVars.Any())
            {
                foreach (var matchedArrayVar in matchedArrayVars)
                {
                    bool hideArrayExtension = filterTypes.Any(x => x is ArrayType); // assume filter types are all arrayType
                    AddVariableCompletionData(matchedItems, matchedArrayVar, CompletionDataType.ArrayVariable, hideArrayExtension);
                }
                foundTypes = true;
            }
            return foundTypes;
        }

        /// <summary>
        /// The enum types have already been narrowed by prefix upstream. Here they are all kept or
        /// all dropped, depending on whether an 8-, 16- or 32-bit integer target exists.
        /// </summary>
        private bool FilterTypesInEnums(IEnumerable<DataType> src, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();
            var elementaryTypes = filterTypes.OfType<ElementaryType>();
            if (elementaryTypes.Any())
            {
                if (elementaryTypes.Any(x => x.DataType == ElementaryDataType.INTEGER8 || x.DataType == ElementaryDataType.INTEGER16 || x.DataType == ElementaryDataType.INTEGER32))
                {
                    foreach (var s in src)
                    {
                        matchedItems.Add(new CompletionData(s.Name, GetEnumDefDescription(s), CompletionDataType.EnumDef));
                    }
                }
            }

            if (matchedItems.Any()) return true;
            return false;
        }

        /// <summary>
        /// Each value is described with its number, for example "[Enum Value] Red(2)". A value
        /// without an ItemValue shows 0 through GetValueOrDefault.
        /// </summary>
        private bool FilterTypesInEnumValues(IEnumerable<EnumValue> src, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();
            var elementaryTypes = filterTypes.OfType<ElementaryType>();
            if (elementaryTypes.Any())
            {
                if (elementaryTypes.Any(x => x.DataType == ElementaryDataType.INTEGER8 || x.DataType == ElementaryDataType.INTEGER16 || x.DataType == ElementaryDataType.INTEGER32))
                {
                    foreach (var s in src)
                    {
                        matchedItems.Add(new CompletionData(s.Name, $"[Enum Value] {s.Name}({s.ItemValue.GetValueOrDefault()})", CompletionDataType.EnumDef));
                    }
                }
            }

            if (matchedItems.Any()) return true;
            return false;
        }

        /// <summary>
        /// Adds each source variable unless dest already holds the same name case-insensitively, so
        /// the first occurrence wins, even among duplicates within src. A null dest or src makes
        /// the call a no-op.
        /// </summary>
        private void AddVarsWithoutDuplicate(List<Variable> dest, IEnumerable<Variable> src)
        {
            if(dest != null && src != null)
            {
                foreach (Variable srcVar in src)
                {
                    if (!dest.Any(x => x.Name.Equals(srcVar.Name, ignoreCase)))
                    {
                        dest.Add(srcVar);
                    }
                }
            }
        }
                
        /// <summary>
        /// Tries, in order, function block members (only when canSearchInFbPou), struct members,
        /// union members and enum values; the first success wins. Each attempt resets the out
        /// variables, so only the winning kind's output is meaningful.
        /// </summary>
        private bool TryGetVarsInDerived(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues, bool canSearchInFbPou = true)
        {
            variables = null;
            enumValues = null;

            if (src != null)
            {
                if(canSearchInFbPou && TryGetVarsInFunctionBlock(prefix, src, out variables))
                {
                    return true;
                }
                if (TryGetVarsInStruct(prefix, src, out variables))
                {
                    return true;
                }
                if (TryGetVarsInUnion(prefix, src, out variables))
                {
                    return true;
                }
                if (TryGetValuesInEnum(prefix, src, out enumValues))
                {

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only VAR_INPUT and VAR_OUTPUT members of the function block POU count. A blank prefix
        /// lists all visible ones; otherwise names must start with the prefix.
        /// </summary>
        private bool TryGetVarsInFunctionBlock(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                POU fb_pou = null;
                if (programmingProject?.IsFbDerivedType(src.DataType) == true &&
                    programmingProject.TryGetFbPouByName(typeName, out fb_pou))
                {
                    IEnumerable<Variable> fbMembers = fb_pou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => IsVisibleFbMember(x));
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = fbMembers.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = fbMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
                    }
                    if (variables.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the methods of the function block POU behind the variable's type name. With a
        /// non-blank prefix, names must start with it and hidden methods are skipped.
        /// </summary>
        private bool TryGetMethodsInFunctionBlock(string prefix, Variable src, out IEnumerable<Method> methods)
        {
            methods = null;
            if (src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                POU fb_pou = null;
                if (programmingProject?.IsFbDerivedType(src.DataType) == true &&
                    programmingProject.TryGetFbPouByName(typeName, out fb_pou))
                {
                    var methodList = fb_pou?.MethodManager?.MethodList;
                    if (methodList != null)
                    {
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            methods = methodList.ToList();
                        }
                        else
                        {
                            methods = methodList.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
                        }
                        if (methods.Any())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The type must be a struct defined in the project. Its visible members are returned, all
        /// of them for a blank prefix and otherwise only those starting with the prefix.
        /// </summary>
        private bool TryGetVarsInStruct(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                DataType user_type = null;
                if (programmingProject?.IsStructDefined(typeName) == true &&
                    programmingProject.TryGetDut(typeName, out user_type))
                {
                    ObservableCollection<Variable> structMembers = ((user_type.BaseType as StructType)).StructBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = structMembers.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = structMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
                    }
                    if (variables.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the struct lookup for union types, reading UnionBody instead of StructBody.
        /// </summary>
        private bool TryGetVarsInUnion(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                DataType user_type = null;
                if (programmingProject?.IsUnionDefined(typeName) == true &&
                    programmingProject.TryGetDut(typeName, out user_type))
                {
                    ObservableCollection<Variable> structMembers = ((user_type.BaseType as UnionType)).UnionBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = structMembers.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = structMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
                    }
                    if (variables.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Expands only the fake enum variable built from a namespace enum type, listing that
        /// library enum's values by prefix, all of them when the prefix is blank.
        /// </summary>
        private bool TryGetValuesInEnumInNamespace(ProgrammingLibrary library, string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;
            if (src.Name.Equals(fakeEnumVariableName, ignoreCase) && src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                DataType enum_type = null;
                if (library?.Project?.IsEnumDefined(typeName) == true &&
                    library.Project.TryGetDut(typeName, out enum_type))
                {
                    List<EnumValue> enumMembers = ((enum_type.BaseType as EnumType)).EnumBody;

                    // 範例:VAR_RESULT := Device.VAR_RESULT.; 這邊要特別處理
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        enumvalues = enumMembers.ToList();
                    }
                    else
                    {
                        enumvalues = enumMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
                    }
                    if (enumvalues.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Project-level counterpart of the namespace lookup: expands only the fake enum variable,
        /// using the project's own enum definition.
        /// </summary>
        private bool TryGetValuesInEnum(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;
            if (src.Name.Equals(fakeEnumVariableName, ignoreCase) && src.DataType is DerivedType)
            {
                string typeName = (src.DataType as DerivedType).Name;
                DataType enum_type = null;
                if (programmingProject?.IsEnumDefined(typeName) == true &&
                    programmingProject.TryGetDut(typeName, out enum_type))
                {
                    List<EnumValue> enumMembers = ((enum_type.BaseType as EnumType)).EnumBody;

                    // 範例:VAR_RESULT := DUTVAR_RESULT.; 這邊要特別處理
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        enumvalues = enumMembers.ToList();
                    }
                    else
                    {
                        enumvalues = enumMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
                    }
                    if (enumvalues.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists members of the array's element type by wrapping it in a temporary variable and
        /// reusing TryGetVarsInDerived. The wrapper is not named fakeEnumVariableName, so an array
        /// of enum type never lists enum values here.
        /// </summary>
        private bool TryGetVarsInArray(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues)
        {
            variables = null;
            enumValues = null;

            if (src.DataType is ArrayType)
            {
                BaseType bt = (src.DataType as ArrayType).BaseType;
                if (bt is DerivedType)
                {
                    if (TryGetVarsInDerived(prefix, new Variable("fakeVariable", bt, src.VariableClass), out variables, out enumValues, CanShowFbMember))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the values of an array's enum element type by prefix, all of them when the prefix
        /// is blank. Arrays with non-derived or non-enum elements yield false.
        /// </summary>
        private bool TryGetValuesInArray(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;
            if (src.DataType is ArrayType)
            {
                BaseType bt = (src.DataType as ArrayType).BaseType;
                if (bt is DerivedType)
                {
                    string typeName = (bt as DerivedType).Name;
                    DataType enum_type = null;
                    if (programmingProject?.IsEnumDefined(typeName) == true &&
                        programmingProject.TryGetDut(typeName, out enum_type))
                    {
                        List<EnumValue> enumMembers = ((enum_type.BaseType as EnumType)).EnumBody;

                        // 範例:VAR_RESULT := DUTVAR_RESULT.; 這邊要特別處理
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            enumvalues = enumMembers.ToList();
                        }
                        else
                        {
                            enumvalues = enumMembers.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
                        }
                        if (enumvalues.Any())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the members of an SFC program from its usage list (steps, actions, transitions)
        /// and its TransitionManager list. With a blank prefix, steps and actions come first,
        /// followed by transitions from the usage list when onlyShowUsedTransition is set, or from
        /// TransVarList otherwise. With a prefix, matching TransVarList entries come first, then
        /// steps and actions, then transitions chosen by the same flag. Hidden entries are always
        /// excluded.
        /// </summary>
        private bool TryGetVarsInSfcPou(string prefix, POU sfcPou, out IEnumerable<Variable> variables, bool onlyShowUsedTransition = false)
        {
            variables = null;
            if (sfcPou != null && sfcPou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC)
            {
                var localVars = sfcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                IEnumerable<Variable> sfcUsageVars = sfcPou.TransitionManager.TransVarList.AsEnumerable();
                IEnumerable<Variable> sfcUsageSteps = new List<Variable>(), sfcUsageActions = new List<Variable>(), sfcUsageTransitions = new List<Variable>();
                if (sfcPou.TryGetSFCUsageList(out var sfcUsageVariables))
                {
                    sfcUsageSteps = sfcUsageVariables.Where(x => IsStep(x.DataType));
                    sfcUsageActions = sfcUsageVariables.Where(x => IsAction(x.DataType));
                    sfcUsageTransitions = sfcUsageVariables.Where(x => IsTransition(x.DataType));
                }

                var returnVars = new List<Variable>();

                if (string.IsNullOrWhiteSpace(prefix))
                {
                    returnVars.AddRange(sfcUsageSteps.Where(x => !x.IsHidden));
                    returnVars.AddRange(sfcUsageActions.Where(x => !x.IsHidden));
                    if (onlyShowUsedTransition)
                    {
                        returnVars.AddRange(sfcUsageTransitions.Where(x => !x.IsHidden));
                    }
                    else
                    {
                        returnVars.AddRange(sfcUsageVars.Where(x => !x.IsHidden));
                    }
                }
                else
                {
                    returnVars.AddRange(sfcUsageVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    returnVars.AddRange(sfcUsageSteps.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    returnVars.AddRange(sfcUsageActions.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    if (onlyShowUsedTransition)
                    {
                        returnVars.AddRange(sfcUsageTransitions.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    }
                    else
                    {
                        returnVars.AddRange(sfcUsageVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    }
                }

                if (returnVars.Any())
                {
                    variables = returnVars;
                    return true;
                }
            }
            return false;
        }

        #region Next
        /// <summary>
        /// Resolves one exact name under an SFC program. The search order is worksheet variables
        /// that are not steps, then usage steps, actions and transitions; the first list containing
        /// the name wins.
        /// </summary>
        private bool TryGetNextVarInSfcPou(string varName, POU sfcPou, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && sfcPou != null && sfcPou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC)
            {
                var localVars = sfcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => !IsStep(x.DataType));

                IEnumerable<Variable> sfcUsageSteps = new List<Variable>(), sfcUsageActions = new List<Variable>(), sfcUsageTransitions = new List<Variable>();
                if(sfcPou.TryGetSFCUsageList(out var sfcUsageVariables))
                {
                    sfcUsageSteps = sfcUsageVariables.Where(x => IsStep(x.DataType));
                    sfcUsageActions = sfcUsageVariables.Where(x => IsAction(x.DataType));
                    sfcUsageTransitions = sfcUsageVariables.Where(x => IsTransition(x.DataType));
                }

                if (localVars.AsEnumerable().Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = localVars.AsEnumerable().FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
                else if (sfcUsageSteps.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = sfcUsageSteps.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
                else if (sfcUsageActions.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = sfcUsageActions.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
                else if (sfcUsageTransitions.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = sfcUsageTransitions.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the array path first, which walks into the element type of an array of derived
        /// type, and then the variable's own derived type.
        /// </summary>
        private bool TryGetNextVarInVariable(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                // 查詢是否為陣列
                if (TryGetNextVarInArray(varName, src, out dest))
                {
                    return true;
                }
                // 查詢是否為衍生物件
                else if (src.DataType is DerivedType &&
                    TryGetNextVarInDerived(varName, src.DataType as DerivedType, out dest))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only arrays whose element type is derived have named members; arrays of elementary
        /// values yield false.
        /// </summary>
        private bool TryGetNextVarInArray(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType derivedType = null;
                // Array Derived
                if (src.DataType is ArrayType && (src.DataType as ArrayType).BaseType is DerivedType)
                {
                    derivedType = (src.DataType as ArrayType).BaseType as DerivedType;
                }

                if (derivedType != null && TryGetNextVarInDerived(varName, derivedType, out dest))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Classifies the type as function block, struct or union and delegates to the matching
        /// exact-name lookup. Enum types and unknown names are not walked into and return false.
        /// </summary>
        private bool TryGetNextVarInDerived(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType derivedType = null;
                if (src != null)
                {
                    derivedType = src;
                }

                if (derivedType != null)
                {
                    // Function Block
                    if (programmingProject?.IsFbDerivedType(derivedType) == true)
                    {
                        return TryGetNextVarInFunctionBlock(varName, derivedType, out dest);
                    }
                    // Struct
                    else if (programmingProject?.IsStructDefined(derivedType.ToString()) == true)
                    {
                        return TryGetNextVarInStruct(varName, derivedType, out dest);
                    }
                    // Union
                    else if (programmingProject?.IsUnionDefined(derivedType.ToString()) == true)
                    {
                        return TryGetNextVarInUnion(varName, derivedType, out dest);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The member must be a visible VAR_INPUT or VAR_OUTPUT that is not hidden for the match
        /// test to pass.
        /// </summary>
        private bool TryGetNextVarInFunctionBlock(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                POU fb_pou = null;
                if ((programmingProject?.TryGetFbPouByName(src.Name, out fb_pou)) == true)
                {
                    ObservableCollection<Variable> subVariables = fb_pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                    if (subVariables.Where(x => IsVisibleFbMember(x)).Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                    {
                        dest = subVariables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Exact, case-insensitive, non-hidden member lookup in the struct body of the type named
        /// by src.
        /// </summary>
        private bool TryGetNextVarInStruct(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DataType user_type = null;
                if ((programmingProject?.TryGetDut(src.Name, out user_type)) == true)
                {
                    if (user_type.BaseType is StructType)
                    {
                        ObservableCollection<Variable> subVariables = (user_type.BaseType as StructType).StructBody;
                        if (subVariables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                        {
                            dest = subVariables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Exact, case-insensitive, non-hidden member lookup in the union body, mirroring the
        /// struct version.
        /// </summary>
        private bool TryGetNextVarInUnion(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DataType user_type = null;
                if ((programmingProject?.TryGetDut(src.Name, out user_type)) == true)
                {
                    if (user_type.BaseType is UnionType)
                    {
                        ObservableCollection<Variable> subVariables = (user_type.BaseType as UnionType).UnionBody;
                        if (subVariables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                        {
                            dest = subVariables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts only program POUs written in SFC. A program found in another language is cleared
        /// back to null, so callers never receive a non-SFC POU.
        /// </summary>
        private bool TryGetSfcPou(string pouName, out POU sfcPou)
        {
            sfcPou = null;

            if (pouManager?.TryGetProgramPouByName(pouName, out sfcPou) == true)
            {
                if (sfcPou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC)
                {
                    return true;
                }
                sfcPou = null;
            }

            return false;
        }
        #endregion Next

        #region Variables
        /// <summary>
        /// Uses the name itself as the prefix, with showAllSteps set and no transitions, then picks
        /// the exact name. For example, "cnt" finds both "cnt" and "cnt2", and the first visible
        /// "cnt" is returned.
        /// </summary>
        private bool TryGetLocalVar(string varName, Guid pouId, out Variable variable)
        {
            variable = null;

            if (TryGetLocalVars(varName, pouId, out List<Variable> variables, false, true))
            {
                if (variables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                {
                    variable = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the first visible trie variable whose name equals varName exactly, after a prefix
        /// search with the same text.
        /// </summary>
        private bool TryGetGlobalVar(string varName, out Variable variable)
        {
            variable = null;

            if (TryGetGlobalVars(varName, out List<Variable> variables))
            {
                if (variables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                {
                    variable = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a deferred query over the library's enum types starting with varName. It is
        /// evaluated again when the caller enumerates it.
        /// </summary>
        private bool TryGetEnumsInNamespace(ProgrammingLibrary library, string varName, out IEnumerable<DataType> enums)
        {
            enums = library?.Project?.DutManager?.DataTypeList?
                                          .Where(x => x.BaseType is EnumType)
                                          .Where(x => x.Name.StartsWith(varName, ignoreCase));
            if (enums?.Any() == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the library's function POUs whose names start with varName, again as a deferred
        /// query.
        /// </summary>
        private bool TryGetFunctionsInNamespace(ProgrammingLibrary library, string varName, out IEnumerable<POU> functions)
        {
            functions = library?.Project?.PouManager?.GetFunctionPouList()?
                                          .Where(x => x.Name.StartsWith(varName, ignoreCase));
            if (functions?.Any() == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a library enum type name into a fake VAR-scoped variable so the next segment can
        /// list its values.
        /// </summary>
        private bool TryGetEnumAsVarInNamespace(ProgrammingLibrary library, string varName, out Variable variable)
        {
            variable = null;
            if(library != null)
            {
                if (library.Project?.IsEnumDefined(varName) == true)
                {
                    variable = new Variable(fakeEnumVariableName, new DerivedType(varName), VarScope.VAR);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Project-level counterpart: a defined enum type name becomes the fake variable carrying a
        /// DerivedType of that name.
        /// </summary>
        private bool TryGetEnumAsVar(string varName, out Variable variable)
        {
            variable = null;
            if (programmingProject?.IsEnumDefined(varName) == true)
            {
                variable = new Variable(fakeEnumVariableName, new DerivedType(varName), VarScope.VAR);
                return true;
            }
            return false;
        }

        //find global variable
        private bool TryGetGlobalVars(string prefix, out List<Variable> variables)
        {
            // The shared trie keeps this prefix and SearchAllOption set to true after the call.
            variables = null;

            if (globalTrieManager != null)
            {
                globalTrieManager.SearchAllOption = true;
                globalTrieManager.SearchText = prefix;
                variables = globalTrieManager.MatchedTrieNodes
                                                .Select(x => x.Variables[0])
                                                .Where(x => !x.IsHidden)
                                                .ToList();
                if (variables.Any())
                {
                    return true;
                }
            }
            return false;
        }

        //find local variable
        private bool TryGetLocalVars(string prefix, Guid pouId, out List<Variable> variables, bool showTransition = false, bool showAllSteps = false)
        {
            // Looks the POU up again by the given id. It collects visible worksheet variables
            // starting with the prefix, keeping STEP-typed ones only when showAllSteps is set. An
            // SFC POU then adds usage steps when showAllSteps is off, and transitions when
            // showTransition is on. A method POU instead adds its owner's worksheet variables of
            // every class. The list is empty, not null, when the POU is not found.
            variables = new List<Variable>();
            POU pou = null;

            if (programmingProject?.TryGetPouByGlobalId(pouId, out pou) == true)
            {
                // Hidden variables are removed before prefix matching. An empty prefix matches
                // every name, because every string starts with "".
                var localVars = pou?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet?
                                                .Where(x => !x.IsHidden).ToList()?
                                                .Where(x => x.Name.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase));
                var localVarsNotStep = localVars?.Where(x => !IsStep(x.DataType));
                if (showAllSteps)
                {
                    variables = localVars?.ToList();
                } 
                else
                {
                    variables = localVarsNotStep?.ToList();
                }

                if (pou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC)
                {
                    IEnumerable<Variable> localSteps = null;
                    var sfcOwnSuccess = pou.TryGetSFCUsageList(out var sfcUsageVars);
                    if (sfcOwnSuccess)
                    {
                        localSteps = sfcUsageVars.Where(x => IsStep(x.DataType));
                    }

                    if (!showAllSteps)
                    {
                        if (sfcOwnSuccess)
                        {
                            if (string.IsNullOrWhiteSpace(prefix))
                            {
                                variables.AddRange(localSteps.Where(x => !x.IsHidden));
                            }
                            else
                            {
                                variables.AddRange(localSteps.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                            }
                        }

                        
                    }

                    if (showTransition)
                    {
                        var localTransitions = pou.TransitionManager.TransVarList.ToList();
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            variables.AddRange(localTransitions.Where(x => !x.IsHidden));
                        }
                        else
                        {
                            variables.AddRange(localTransitions.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                        }
                    }
                }
                else if(pou.PouType == PouType.METHOD && pou.MethodOwner != null)
                {
                    // Members of the method's owner are added alongside the method's own locals,
                    // so the owner's variables complete inside a method.
                    var localVarOfMethodOwners = pou.MethodOwner.GetVarWorkSheet()?.VariableWorkSheet?.ToList();
                    if (localVarOfMethodOwners != null)
                    {
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            variables.AddRange(localVarOfMethodOwners.Where(x => !x.IsHidden).ToList());
                        }
                        else
                        {
                            variables.AddRange(localVarOfMethodOwners.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList());
                        }
                    }
                }
            }
            if (variables.Any()) return true;
            return false;
        }

        /// <summary>
        /// Filters program POUs to SFC, by name prefix unless the prefix is blank, and keeps those
        /// with a variable of a target type according to HasMatchedTypeInPou.
        /// </summary>
        private bool TryGetSfcPous(string prefix, IEnumerable<BaseType> types, out List<POU> sfcPous)
        {
            sfcPous = new List<POU>();
            if (pouManager != null)
            {
                var pous = string.IsNullOrWhiteSpace(prefix) ? 
                    pouManager.GetProgramPouList().Where(x => x.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC) :
                    pouManager.GetProgramPouList().Where(x => x.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC &&
                        x.Name.StartsWith(prefix, ignoreCase));

                if (pous.Any())
                {
                    foreach (var pou in pous)
                    {
                        if (HasMatchedTypeInPou(types, pou))
                        {
                            sfcPous.Add(pou);
                        }
                    }
                }
            }
            if (sfcPous.Any()) return true;
            return false;
        }

        #endregion Variables

        #region Type matching
        /// <summary>
        /// True when any single filter type matches something in the POU; null arguments give
        /// false.
        /// </summary>
        private bool HasMatchedTypeInPou(IEnumerable<BaseType> filterTypes, POU pou)
        {
            if (filterTypes != null && pou != null)
            {
                foreach (BaseType type in filterTypes)
                {
                    if (HasMatchedTypeInPou(type, pou) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Worksheet variables are checked for every filter type except STEP. For an SFC POU,
        /// filter types other than STEP, ACTION and TRANSITION are also checked against the action
        /// and transition lists. A STEP filter therefore matches neither source.
        /// </summary>
        private bool HasMatchedTypeInPou(BaseType filterType, POU pou)
        {
            if (filterType != null && pou != null)
            {
                var allVariables = pou.PouInterface.GetVarWorkSheet()?.VariableWorkSheet.ToList();
                bool isStep = IsStep(filterType);
                bool isAction = IsAction(filterType);
                bool isTransition = IsTransition(filterType);
                if(!isStep) // steps are not in local vars
                {
                    if (allVariables.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                    {
                        return true;
                    }
                }
                if(pou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC) // all below only for sfc
                {
                    if(!isAction && !isTransition && !isStep)
                    {
                        var actionVariables = pou.ActionManager.ActionVarList;
                        var transitionVariables = pou.TransitionManager.TransVarList;

                        if (actionVariables.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }
                        if (transitionVariables.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An elementary variable matches only an elementary filter of the same data type. Arrays
        /// and derived types are delegated to the array and derived checks. Any other pairing, such
        /// as an elementary variable against a derived filter, is false.
        /// </summary>
        private bool HasMatchedTypeInVariable(Variable variable, BaseType filterType)
        {
            var srcType = variable.DataType;

            if (srcType is ElementaryType && filterType is ElementaryType)
            {
                return (srcType as ElementaryType).DataType == (filterType as ElementaryType).DataType;
            }
            else if (srcType is ArrayType)
            {
                return HasMatchedTypeInArray(srcType, filterType);
            }
            else if (srcType is DerivedType)
            {
                return HasMatchedTypeInDerived(srcType, filterType);
            }
            return false;
        }

        /// <summary>
        /// A derived variable matches when a member of its function block, struct or union matches,
        /// or when it is an enum compatible with the filter. A function block match counts only
        /// when CanShowFbMember is true.
        /// </summary>
        private bool HasMatchedTypeInDerived(BaseType srcType, BaseType filterType)
        {
            if (srcType is DerivedType)
            {
                if (HasMatchedTypeInFunctionBlock(srcType, filterType))
                {
                    return CanShowFbMember;
                }
                if (HasMatchedTypeInStruct(srcType, filterType))
                {
                    return true;
                }
                if (HasMatchedTypeInUnion(srcType, filterType))
                {
                    return true;
                }
                if (HasMatchedTypeInEnum(srcType, filterType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For an elementary filter, an array matches when its element type is that elementary
        /// type, or when a nested array or derived element contains a match, recursively. For an
        /// array filter, the size comparison below decides.
        /// </summary>
        private bool HasMatchedTypeInArray(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is ArrayType srcArrayType)
            {
                BaseType srcArrayBaseType = srcArrayType.BaseType;
                if(filterType is ElementaryType filterElemType)
                {
                    var filterElemDataType = filterElemType.DataType;
                    if (srcArrayBaseType is ElementaryType srcBaseElemType && srcBaseElemType.DataType == filterElemDataType)
                    {
                        return true;
                    }
                    else if (srcArrayBaseType is ArrayType && HasMatchedTypeInArray(srcArrayBaseType, filterType))
                    {
                        return true;
                    }
                    else if (srcArrayBaseType is DerivedType && HasMatchedTypeInDerived(srcArrayBaseType, filterType))
                    {
                        return true;
                    }
                }
                else if(filterType is DerivedType)
                {
                    if (HasMatchedTypeInDerived(srcType, filterType))
                        return true;
                }
                else if (filterType is ArrayType)
                {
                    if(LargerOrEqualsToArraySize(srcType, filterType))
                        return true;
                    else if (srcArrayBaseType is DerivedType && HasMatchedTypeInDerived(srcType, filterType))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires equal element types, equal dimension counts, and each source extent (Upper
        /// minus Lower) at least the filter's. For example, source [0..9] against filter [1..5]
        /// compares 9 with 4 and passes, while [0..3] against [0..4] fails.
        /// </summary>
        private bool LargerOrEqualsToArraySize(BaseType srcType, BaseType filterType)
        {
            if(srcType is ArrayType srcArrayType && filterType is ArrayType filterArrayType)
            {
                if(srcArrayType.BaseType.Equals(filterArrayType.BaseType) &&
                    srcArrayType.DimensionList.Count == filterArrayType.DimensionList.Count)
                {
                    for (int i = 0; i < srcArrayType.DimensionList.Count; i++)
                    {
                        var srcArrayDimItem = srcArrayType.DimensionList[i];
                        var filterArrayDimItem = filterArrayType.DimensionList[i];
                        int srcArrayDimSize = srcArrayDimItem.Upper - srcArrayDimItem.Lower;
                        int filterArrayDimSize = filterArrayDimItem.Upper - filterArrayDimItem.Lower;
                        if(srcArrayDimSize < filterArrayDimSize)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks a member list against one filter. For an elementary filter, direct members of
        /// that type, arrays with matching elements and derived members are examined, the latter
        /// recursively. A derived filter examines only derived members, and an array filter only
        /// array members. Empty or null lists give false.
        /// </summary>
        private bool HasMatchedTypeInVariables(IEnumerable<Variable> variables, BaseType filterType)
        {
            if (variables != null && variables.Any())
            {
                if (filterType is ElementaryType)
                {
                    var elementaryDataType = (filterType as ElementaryType).DataType;
                    if (variables.Where(x => x.DataType is ElementaryType)
                                .Select(x => x.DataType as ElementaryType)
                                .Any(x => x.DataType == elementaryDataType))
                    {
                        return true;
                    }

                    var arrayVariables = variables.Where(x => x.DataType is ArrayType);
                    if (arrayVariables.Any())
                    {
                        foreach(var arrayVariable in arrayVariables)
                        {
                            if (HasMatchedTypeInArray(arrayVariable.DataType, filterType)) return true;
                        }
                    }

                    var derivedStructStructVariables = variables.Where(x => x.DataType is DerivedType);
                    if (derivedStructStructVariables.Any())
                    {
                        foreach (var derivedVariable in derivedStructStructVariables)
                        {
                            if (HasMatchedTypeInDerived(derivedVariable.DataType, filterType)) return true;
                        }
                    }
                }
                else if (filterType is DerivedType)
                {
                    var derivedVariables = variables.Where(x => x.DataType is DerivedType);
                    if (derivedVariables.Any())
                    {
                        //已過HasMatchedTypeIn....
                        foreach (var derivedVariable in derivedVariables)
                        {
                            if (HasMatchedTypeInDerived(derivedVariable.DataType, filterType)) return true;
                        }
                    }
                }
                else if (filterType is ArrayType)
                {
                    var arrayVariables = variables.Where(x => x.DataType is ArrayType);
                    if (arrayVariables.Any())
                    {
                        //過下列函式因已鎖定ElementType 故需再檢查dimentions
                        foreach (var arrayVariable in arrayVariables)
                        {
                            if (HasMatchedTypeInArray(arrayVariable.DataType, filterType)) return true;
                            
                            if (HasMatchedTypeInEnum(arrayVariable.DataType, filterType)) return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Matches through the function block's visible members only, so local variables inside the
        /// block never cause a match.
        /// </summary>
        private bool HasMatchedTypeInFunctionBlock(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType srcDerivedType)
            {
                if (programmingProject?.IsFbDerivedType(srcType) == true &&
                   programmingProject.TryGetFbPouByName(srcDerivedType.Name, out POU fb_pou))
                {
                    IEnumerable<Variable> fbMembers = fb_pou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => IsVisibleFbMember(x));
                    if (HasMatchedTypeInVariables(fbMembers, filterType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only VAR_INPUT and VAR_OUTPUT count; VAR_IN_OUT members are not visible as members,
        /// although GetInputVariables includes them in parameter lists.
        /// </summary>
        private bool IsVisibleFbMember(Variable variable)
        {
            return variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT;
        }

        /// <summary>
        /// Matches when a member of the named struct type satisfies the filter, judged through
        /// HasMatchedTypeInVariables.
        /// </summary>
        private bool HasMatchedTypeInStruct(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType srcDerivedType)
            {
                if (programmingProject?.IsStructDefined(srcDerivedType.Name) == true &&
                    programmingProject.TryGetDut(srcDerivedType.Name, out DataType user_type))
                {
                    ObservableCollection<Variable> subVariables = (user_type.BaseType as StructType).StructBody;
                    if (HasMatchedTypeInVariables(subVariables, filterType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Union counterpart of the struct check, reading UnionBody.
        /// </summary>
        private bool HasMatchedTypeInUnion(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType srcDerivedType)
            {
                if (programmingProject?.IsUnionDefined(srcDerivedType.Name) == true &&
                    programmingProject.TryGetDut(srcDerivedType.Name, out DataType user_type))
                {
                    ObservableCollection<Variable> subVariables = (user_type.BaseType as UnionType).UnionBody;
                    if (HasMatchedTypeInVariables(subVariables, filterType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An enum type matches an 8-, 16- or 32-bit integer filter, or a derived filter with the
        /// same type name compared case-insensitively.
        /// </summary>
        private bool HasMatchedTypeInEnum(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType srcDerivedType)
            {
                if (programmingProject?.IsEnumDefined(srcDerivedType.Name) == true)
                {
                    // 因為 Enum 須為數值 所以只比對數字型態就好
                    if (filterType is ElementaryType)
                    {
                        var elementaryDataType = (filterType as ElementaryType).DataType;
                        if (elementaryDataType == ElementaryDataType.INTEGER8 ||
                            elementaryDataType == ElementaryDataType.INTEGER16 ||
                            elementaryDataType == ElementaryDataType.INTEGER32)
                        {
                            return true;
                        }
                    }
                    // 若 Derived Type Name 吻合, 
                    else if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(srcDerivedType.Name, ignoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Type matching

        #region Array
        /// <summary>
        /// Convenience form that discards the parsed array name.
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar)
        {
            return IsValidArrayString(varName, arrayVar, out _);
        }
        /// <summary>
        /// Parses the token against the array's own dimensions and requires three things: the text
        /// before the bracket equals the variable's name, the index count equals the dimension
        /// count, and each index is within its dimension. For example, "arr[3,12]" against two
        /// dimensions 0..9 and 0..15 passes. "arr[3]" against those dimensions fails the count.
        /// Variable indexes have already been replaced by their dimension's lower bound.
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName)
        {
            arrayName = string.Empty;
            if (arrayVar.DataType is ArrayType)
            {
                List<Dimension> dims = (arrayVar.DataType as ArrayType).DimensionList;
                if (TryGetArrayVarName(varName, out arrayName, null, dims))
                {
                    if (!arrayName.Equals(arrayVar.Name, ignoreCase))
                    {
                        return false;
                    }
                    else
                    {
                        // Reads arrayIndexes as just filled by the TryGetArrayVarName call above,
                        // so no other parse may run between them.
                        if (IndexesAmount() == dims.Count())
                        {
                            for (int n = 0; n < dims.Count(); n++)
                            {
                                if (!dims.ElementAt(n).IsWithinRange(GetIndexAt(n)))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts only a token with exactly one "[" before exactly one "]" and a non-empty name in
        /// front. The bracket text has its spaces removed and is split at commas. Each part must be
        /// an integer literal or the name of an INTEGER8 or INTEGER16 local or global variable. A
        /// variable part is recorded as the lower bound of its dimension. For example, "arr[2, i]"
        /// with dimensions 0..9 and 1..4 records (2,false) and (1,true) and returns "arr". An empty
        /// bracket, such as "arr[]", fails.
        /// </summary>
        private bool TryGetArrayVarName(string varName, out string arrayName, Variable variableHandle = null, List<Dimension> dimensionList = null)
        {
            arrayName = string.Empty;

            // The index list is replaced at the start of every call, even one that fails, so stale
            // indexes never survive a new parse.
            arrayIndexes = new List<(int index, bool isVarIndex)>();
            if (varName != null)
            {
                var openBracketAmount = varName.Count(x => x.Equals('['));
                var closedBracketAmount = varName.Count(x => x.Equals(']'));
                var openBracketIndex = varName.IndexOf("[");
                var closedBracketIndex = varName.IndexOf("]");
                if (openBracketAmount == 1 && closedBracketAmount == 1 && openBracketIndex < closedBracketIndex)
                {
                    // 多個[數字,數字]獲取出來
                    if (TryGetArrayName(varName, out arrayName))
                    {
                        // 取得索引數字
                        string rowColumns = varName.Substring(openBracketIndex + 1, closedBracketIndex - openBracketIndex - 1);
                        if (!string.IsNullOrEmpty(rowColumns)) //1.can't be empty 2.[1,2] or [VAR, VAR2] or [1, 2], not valid input for index (except below conditions)
                        {
                            IEnumerable<string> parsedIndexes = rowColumns.TrimAllSpace().Split(',').AsEnumerable();
                            if (parsedIndexes.Any())
                            {
                                int outInteger;
                                int dimsNo = 0;
                                foreach (string rowCol in parsedIndexes)
                                {
                                    if (int.TryParse(rowCol, out outInteger))
                                    {
                                        AddArrayIndexs(outInteger);
                                    }
                                    else
                                    {
                                        if (IsIntVarInPouAndGlobal(rowCol))
                                        {
                                            // On a one-layer search the whole token is passed so
                                            // its dimensions can be found by re-parsing the array
                                            // name. Deeper layers pass only the bare name for a
                                            // lookup under variableHandle.
                                            if (!TryAddVarIndex(variableHandle, dimensionList, isOneLayerSearchText ? varName : arrayName, dimsNo))
                                                return false;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    dimsNo++;
                                }

                                //此為處理[1,2] or [VAR1,VAR2] or [1,VAR2]的情形，不能有任何non-integer value
                                if (HasIndexes())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the text before the first "["; a bracket at position 0 or no bracket at all
        /// gives false, so "[1]" has no array name.
        /// </summary>
        private bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;

            if (varName != null)
            {
                int index = varName.IndexOf('[');
                if (index > 0)
                {
                    arrayName = varName.Remove(index);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits at the first "[", for example "arr[1,2]" into "arr" and "[1,2]". A name starting
        /// with "[" or without one gives false with a null list.
        /// </summary>
        private bool TrySplitArrayName(string name, out List<string> splitVars)
        {
            var result = false;
            splitVars = null;
            if (name != null && name.Contains('['))
            {
                int index = name.IndexOf('[');
                if (index > 0)
                {
                    splitVars = new List<string>();
                    splitVars.Add(name.Substring(0, index));
                    splitVars.Add(name.Substring(index, name.Length - index));
                    result = true;
                }
            }
            return result;
        }
        #endregion Array

        #region SFC Pou Type Keyword Check
        /// <summary>
        /// SFC element kinds are recognised only by a derived type named STEP, compared using
        /// ignoreCase.
        /// </summary>
        private bool IsStep(BaseType type)
        {
            if (type is DerivedType typed && typed.Name?.Equals("STEP", ignoreCase) == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A derived type named ACTION marks an SFC action.
        /// </summary>
        private bool IsAction(BaseType type)
        {
            if (type is DerivedType typed && typed.Name?.Equals("ACTION", ignoreCase) == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A derived type named TRANSITION marks an SFC transition.
        /// </summary>
        private bool IsTransition(BaseType type)
        {
            if (type is DerivedType typed && typed.Name?.Equals("TRANSITION", ignoreCase) == true)
            {
                return true;
            }
            return false;
        }
        #endregion SFC Pou Type Keyword Check

        #region Completion Map
        /// <summary>
        /// Picks the entries to add. A variable whose type names a function block POU gets a plain
        /// entry when invoker display is off. With invoker display on, it gets a single invoker
        /// entry carrying its input and output names, plus a plain entry first when member display
        /// is also on. For example, "tmr" yields "tmr" and "tmr (params[])". Other derived types
        /// and elementary types get a plain entry; arrays get "name[...]" unless hideArrayExtension
        /// is set.
        /// </summary>
        private void AddVariableCompletionData(
            List<ICompletionData> unsortData,
            Variable variable,
            CompletionDataType completionDataType,
            bool hideArrayExtension = false)
        {
            if (unsortData != null && variable != null)
            {
                string insertionText;
                var typeName = (variable.DataType as DerivedType)?.Name;
                POU fb_pou = null;
                if (!string.IsNullOrWhiteSpace(typeName))
                {
                    if (programmingProject?.TryGetFbPouByName(typeName, out fb_pou) ?? false)
                    {
                        var varWorkSheet = fb_pou?.GetVarWorkSheet()?.VariableWorkSheet;
                        IEnumerable<string> inputVars = GetInputVariables(varWorkSheet)?.Select(x => x.Name);
                        IEnumerable<string> outputVars = GetOutputVariables(varWorkSheet)?.Select(x => x.Name);
                        if (CanShowFbInvoker)
                        {
                            if (CanShowFbMember)
                            {
                                insertionText = variable.Name;
                                unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable),
                                completionDataType));
                                insertionText = variable.Name + " (params[])";
                                unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable, true),
                            completionDataType,
                            inputVars,
                            outputVars,
                            InvokerFormat.Invoker_with_params));
                            }
                            else
                            {
                                insertionText = variable.Name;
                                unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable, true),
                                    completionDataType,
                                    inputVars,
                                    outputVars,
                                    InvokerFormat.Invoker_with_params));
                            }

                        }
                        else
                        {
                            insertionText = variable.Name;
                            unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable),
                                completionDataType));
                        }
                    }
                    else
                    {
                        insertionText = variable.Name;
                        unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable), completionDataType));
                    }
                }
                else if (variable.DataType is ArrayType)
                {
                    insertionText = hideArrayExtension ? variable.Name : variable.Name + ArrayVarNameExtension;
                    unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable), completionDataType));
                }
                else
                {
                    insertionText = variable.Name;
                    unsortData.Add(new CompletionData(insertionText, GetVariableDescription(variable), completionDataType));
                }

            }
        }

        /// <summary>
        /// Formats "[class] name : type" using the variable class, the name and the data type's
        /// ToString text. An array name carries "[...]". A function block variable shows its
        /// invoker form when canShowFbInvoker is true.
        /// </summary>
        private string GetVariableDescription(Variable variable, bool canShowFbInvoker = false)
        {
            string desc = string.Empty;
            if (variable != null)
            {
                string variableName;
                if ((programmingProject?.IsFbDerivedType(variable.DataType) ?? false) && canShowFbInvoker)
                {
                    variableName = GetFbInvokerDescription(variable);
                }
                else if(variable.DataType is ArrayType)
                {
                    variableName = variable.Name + ArrayVarNameExtension;
                }
                else
                {
                    variableName = variable.Name;
                }
                desc = string.Format("[{0}] {1} : {2}", variable.VariableClass, variableName, variable.DataType.ToString());
            }
            return desc;
        }

        /// <summary>
        /// Builds the call form of a function block variable, inputs (including VAR_IN_OUT) first
        /// and then outputs, for example "tmr(IN1, IN2, Q)". A block with neither shows
        /// "tmr(&lt;NULL&gt;)".
        /// </summary>
        private string GetFbInvokerDescription(Variable variable)
        {
            string desc = string.Empty;
            POU fb_pou = null;
            var typeName = (variable.DataType as DerivedType)?.Name;
            if (!string.IsNullOrWhiteSpace(typeName))
            {
                if (programmingProject?.TryGetFbPouByName(typeName, out fb_pou) ?? false)
                {
                    var varWorkSheet = fb_pou?.GetVarWorkSheet()?.VariableWorkSheet;
                    IEnumerable<Variable> inputVars = GetInputVariables(varWorkSheet);
                    IEnumerable<Variable> outputVars = GetOutputVariables(varWorkSheet);
                    StringBuilder sb = new StringBuilder(variable.Name + "(");
                    if (inputVars.Any() || outputVars.Any())
                    {
                        if (inputVars != null && inputVars.Any())
                        {
                            sb.Append(string.Join(", ", inputVars.Select(x => x.Name).ToArray()));
                        }
                        if (outputVars != null && outputVars.Any())
                        {
                            sb.Append(", ");
                            sb.Append(string.Join(", ", outputVars.Select(x => x.Name).ToArray()));
                        }
                    }
                    else
                    {
                        sb.Append("<NULL>");
                    }
                    sb.Append(")");
                    desc = sb.ToString();
                }
            }
            return desc;
        }

        /// <summary>
        /// Only enum types get a description, "[DUT] name"; anything else yields an empty string.
        /// </summary>
        private string GetEnumDefDescription(DataType dut)
        {
            string desc = string.Empty;
            if (dut?.BaseType is EnumType)
            {
                desc = "[DUT] " + dut.Name;
            }
            return desc;
        }

        /// <summary>
        /// Describes an SFC program as "[POU] name", or an empty string for null.
        /// </summary>
        private string GetSfcPouDescription(POU sfcPou)
        {
            string desc = string.Empty;
            if (sfcPou != null)
            {
                desc = "[POU] " + sfcPou.Name;
            }
            return desc;
        }

        /// <summary>
        /// Same call form as the function block description, prefixed "[Function] " or "[Method] ",
        /// for example "[Function] Calc(a, b, r)". With no inputs or outputs it becomes
        /// "Calc(&lt;NULL&gt;)".
        /// </summary>
        private string GetFunctionPouDescription(POU funcPou, bool isMethod = false)
        {
            string desc = string.Empty;
            if (funcPou != null)
            {
                var varWorkSheet = funcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                IEnumerable<Variable> inputVars = GetInputVariables(varWorkSheet);
                IEnumerable<Variable> outputVars = GetOutputVariables(varWorkSheet);
                StringBuilder sb = new StringBuilder(funcPou.Name + "(");
                if (inputVars.Any() || outputVars.Any())
                {
                    if(inputVars.Count() > 0)
                    {
                        sb.Append(string.Join(", ", inputVars.Select(x => x.Name).ToArray()));
                    }
                    if(outputVars.Count() > 0)
                    {
                        sb.Append(", ");
                        sb.Append(string.Join(", ", outputVars.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    sb.Append("<NULL>");
                }
                sb.Append(")");
                desc = isMethod ? ("[Method] " + sb.ToString()) : ("[Function] " + sb.ToString());
            }
            return desc;
        }

        /// <summary>
        /// Inputs include VAR_IN_OUT members; a null list yields null rather than an empty
        /// sequence.
        /// </summary>
        private IEnumerable<Variable> GetInputVariables(IEnumerable<Variable> variables)
        {
            if(variables == null)
            {
                return null;
            }
            return variables.Where(x => x.VariableClass == VarScope.VAR_INPUT
                || x.VariableClass == VarScope.VAR_IN_OUT);
        }
        /// <summary>
        /// Only VAR_OUTPUT members count as outputs; a null list yields null.
        /// </summary>
        private IEnumerable<Variable> GetOutputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }
            return variables.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
        }
        /// <summary>
        /// Describes the current function's return slot as "[Function Return] name : type", using
        /// the return type's ToString text.
        /// </summary>
        private string GetFunctionReturnDescription(POU funcPou)
        {
            string desc = string.Empty;
            if (funcPou != null)
            {
                StringBuilder sb = new StringBuilder(funcPou.Name);
                desc = "[Function Return] " + sb.ToString() + " : " + funcPou.ReturnType.ToString();
            }
            return desc;
        }
        #endregion Completion Map

        #region Common
        /// <summary>
        /// The local lookup runs first, so a local hides a global of the same name.
        /// </summary>
        private bool TryGetVarInPouAndGlobal(string varName, out Variable var)
        {
            return TryGetLocalVar(varName, pouId, out var) || TryGetGlobalVar(varName, out var);
        }

        /// <summary>
        /// Accepts as an array index only a local or global variable of type INTEGER8 or INTEGER16;
        /// other integer widths are not accepted.
        /// </summary>
        private bool IsIntVarInPouAndGlobal(string varName)
        {
            if (TryGetVarInPouAndGlobal(varName, out Variable var))
            {
                //如果是int類型的話   INTEGER8
                if (var.DataType is ElementaryType dataType)
                {
                    if (dataType.DataType == ElementaryDataType.INTEGER8 ||
                        dataType.DataType == ElementaryDataType.INTEGER16)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the dimension list for a variable index from one of three sources, tried in order.
        /// The first is a one-layer lookup of the whole bracketed token by name. The second is a
        /// list supplied by the caller. The third is the array member named arrayName under
        /// variableHandle. The lower bound of dimension dimNo is then recorded.
        /// </summary>
        private bool TryAddVarIndex(Variable variableHandle, List<Dimension> dimensionList, string arrayName, int dimNo)
        {
            List<Dimension> dims;

            //一層查詢且arrayName不包含中括號，通過arrayName不分行列查找Varible
            if (isOneLayerSearchText && TryGetDimsByArrayName(arrayName, out dims)) //一層只允許一個[]
            {
                if (TryAddLowBound(dimNo, dims))
                    return true;
            }
            else if (dimensionList != null)
            {
                if (TryAddLowBound(dimNo, dimensionList))
                    return true;
            }
            else if (TryGetDimsByVarHandle(arrayName, variableHandle, out dims)) // parent will pass InVarHandle~
            {
                if (TryAddLowBound(dimNo, dims))
                    return true;
            }

            return false;
        }

        private bool TryAddLowBound(int dimNo, List<Dimension> dimensionList)
        {
            if (dimNo >= dimensionList.Count()) // 表明array有幾行幾列不對應所指定的index，如[1,0] @array[1], 則false
                return false;

            // A dimension declared 1..4 records 1 as the index, flagged as coming from a variable.
            AddVarArrayIndexs(dimensionList[dimNo].Lower);
            return true;
        }

        /// <summary>
        /// Applies the same single-bracket rule as TryGetArrayVarName, looks the base name up as a
        /// local and then a global variable, and returns its dimensions only when it is an array.
        /// </summary>
        private bool TryGetDimsByArrayName(string varName, out List<Dimension> dimensions)
        {
            dimensions = null;
            if (!string.IsNullOrEmpty(varName))
            {
                var openBracketAmount = varName.Count(x => x.Equals('['));
                var closedBracketAmount = varName.Count(x => x.Equals(']'));
                var openBracketIndex = varName.IndexOf("[");
                var closedBracketIndex = varName.IndexOf("]");
                if (openBracketAmount != 1 || closedBracketAmount != 1 || openBracketIndex >= closedBracketIndex) return false;

                if(TryGetArrayName(varName, out string arrayName)) 
                {
                    if (TryGetVarInPouAndGlobal(arrayName, out Variable var))
                    {
                        if (var.DataType is ArrayType arrayDataType)
                        {
                            dimensions = arrayDataType.DimensionList;
                        }
                    }
                }
            }
            return dimensions != null;
        }

        /// <summary>
        /// A null handle or a missing member gives false, as does a member that is not an array.
        /// </summary>
        private bool TryGetDimsByVarHandle(string varName, Variable varHandle, out List<Dimension> dimensionList)
        {
            dimensionList = null;

            if (TryGetNextVarInVariable(varName, varHandle, out Variable var))
            {
                if (var.DataType is ArrayType arrayDataType)
                {
                    dimensionList = arrayDataType.DimensionList;
                }
            }
            
            return dimensionList != null;
        }

        /// <summary>
        /// Only the first path segment resolves its dimensions by name; deeper segments return null
        /// so TryAddVarIndex falls back to the handle lookup.
        /// </summary>
        private List<Dimension> GetLayerDims(int layer, string token)
        {
            List<Dimension> dims = null;
            if (layer == 0)
            {
                TryGetDimsByArrayName(token, out dims);
            }
            return dims;
        }

        private void AddArrayIndexs(int index)
        {
            // Literal index, flagged false.
            arrayIndexes.Add((index, false));
        }

        private void AddVarArrayIndexs(int index)
        {
            // Index taken from a dimension's lower bound in place of a variable, flagged true.
            arrayIndexes.Add((index, true));
        }

        private IEnumerable<int> GetIndexes()
        {
            return arrayIndexes.Select(x => x.index);
        }

        /// <summary>
        /// ElementAt throws when i is past the end; IsValidArrayString calls this only after
        /// checking IndexesAmount against the dimension count.
        /// </summary>
        private int GetIndexAt(int i)
        {
            var indexes = GetIndexes();
            if (indexes == null) return 0;
            return indexes.ElementAt(i);
        }

        private int IndexesAmount()
        {
            var indexes = GetIndexes();
            if (indexes == null) return 0;
            return indexes.Count();
        }
        private bool HasIndexes()
        {
            var indexes = GetIndexes();
            if (indexes == null) return false;
            return indexes.Any();
        }

        #endregion Common

        #endregion Method

        /// <summary>
        /// Case-insensitive, invariant-culture string equality, used when matching local names
        /// against global completion entries in TryRemoveSameNameGlobalVars.
        /// </summary>
        private class IgnoreCaseEqualityComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return x.Equals(y, StringComparison.InvariantCultureIgnoreCase);
            }

            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
