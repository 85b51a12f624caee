/*
 * Builds code-completion lists for one POU from the project, its libraries and the trie managers
 * of an IntelliSenseFunction. TryGetMatchedItems splits the typed prefix on dots. A single token
 * is matched against library namespaces, globals, locals, SFC program POUs and enum types. A
 * dotted path is walked token by token to a variable, SFC POU, namespace or enum, whose members,
 * values or FB methods then complete the last token. Every candidate must match, or contain, one
 * of the target types. Array index parsing keeps its result in the arrayIndexes field, and each
 * parse overwrites it.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    /// <summary>
    /// Holds the project managers copied at construction plus mutable search state
    /// (SearchArrayElement, SearchTextsLast, isOneLayerSearchText, arrayIndexes) that every
    /// TryGetMatchedItems call rewrites, so calls interleaved on one instance would overwrite each
    /// other's state.
    /// </summary>
    public class IspGraphicLanguageSearchLogic : SearchLogicBase, ICanShowFbMember
    {
        #region Constructors

        /// <summary>
        /// With a null intelliSenseFunction every manager and pou stay null and CanShowFbMember
        /// stays false, so the lookup helpers below find nothing through them. Otherwise the global
        /// trie is set to search everything, the POU trie is narrowed to this pouId, and pou is
        /// resolved for PouName.
        /// </summary>
        public IspGraphicLanguageSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId)
        {
            this.pouId = pouId;

            if (intelliSenseFunction != null)
            {
                CanShowFbMember = intelliSenseFunction.CanShowFbMember;
                globalTrieManager = intelliSenseFunction.GlobalTrieManager;
                pouTrieManager = intelliSenseFunction.PouTrieManager;
                programmingProject = intelliSenseFunction.ProgrammingProject;
                libraryFunction = intelliSenseFunction.LibraryFunction;
                pouManager = programmingProject?.PouManager;
                dutManager = programmingProject?.DutManager;

                globalTrieManager.SearchAllOption = true;
                pouTrieManager.SearchAllOption = false;
                pouTrieManager.CurrentPouId = pouId;

                // When the project is null the null-coalescing gives false and pou keeps its
                // default null; otherwise both come from the same TryGetPouByGlobalId call.
                isPouExisted = programmingProject?.TryGetPouByGlobalId(pouId, out pou) ?? false;
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// For a METHOD POU that is a Method instance the name is read through a Method-typed
        /// reference; any other POU uses POU.FullName, and a pouId that did not resolve yields an
        /// empty string.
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

                    return pou.FullName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// When true, FB-typed variables are offered with an invoker entry carrying their input and
        /// output names, and FB methods become reachable after a dot in
        /// TryGetVariables_Upper2Layers.
        /// </summary>
        public bool CanShowFbInvoker { get; set; } = false;

        /// <summary>
        /// Set once from the IntelliSenseFunction; it gates listing FB members after a dot, the FB
        /// branch of HasMatchedTypeInDerived, and whether AddVariableCompletionData adds a
        /// plain-name entry beside the invoker entry.
        /// </summary>
        public bool CanShowFbMember { get; private set; } = false;

        /// <summary>
        /// Reset at the start of every TryGetMatchedItems and set when the searched token carries
        /// an index, which makes AddVariableCompletionData complete arrays as "name[i]" instead of
        /// "name[...]".
        /// </summary>
        public bool SearchArrayElement { get; set; } = false;

        /// <summary>
        /// The last dot-separated token of the latest prefix, an empty string when the prefix ends
        /// with a dot; the formatter reparses it for array indexes.
        /// </summary>
        public string SearchTextsLast { get; set; }

        /// <summary>
        /// A one-shot request read when target types are extended in TryGetMatchedItems; every exit
        /// of that method clears it, so it must be set again before each search that needs it.
        /// </summary>
        public bool NeedExtendSearchTimerCounter { get; set; }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Used by List.Contains in TryRemoveSameNameGlobalVars; Enumerable.Contains with a
        /// comparer walks the list and decides by Equals alone, so names match ignoring
        /// invariant-culture case.
        /// </summary>
        private sealed class IgnoreCaseEqualityComparer : IEqualityComparer<string>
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

        /// <summary>
        /// Suffix appended to array names in completion text and descriptions when no index was
        /// typed, so "Buf" appears as "Buf[...]".
        /// </summary>
        private readonly string ArrayVarNameExtension = "[...]";
        /// <summary>
        /// Name given to the Variable objects that TryGetEnumAsVar and TryGetEnumAsVarInNamespace
        /// build for an enum type name; TryGetValuesInEnum and TryGetValuesInEnumInNamespace list
        /// values only for a variable carrying this exact name.
        /// </summary>
        private readonly string fakeEnumVariableName = "FakeEnumVariable";
        /// <summary>
        /// Passed with each library's Series to DeviceOption.IsSupportNameSpace to decide which
        /// namespaces are offered.
        /// </summary>
        private readonly string productType = "dont_care";
        private readonly GlobalTrieManager globalTrieManager;
        private readonly PouTrieManager pouTrieManager;
        private readonly PouManager pouManager;
        private readonly DutManager dutManager;
        private readonly ProgrammingProject programmingProject;
        private readonly LibraryFunction libraryFunction;
        private readonly Guid pouId;
        private readonly POU pou;
        private readonly bool isPouExisted;

        /// <summary>
        /// True when the current prefix has one token; index parsing then finds array dimensions by
        /// the token's own name instead of through a parent variable.
        /// </summary>
        private bool isOneLayerSearchText = false;
        /// <summary>
        /// Indexes from the latest TryGetArrayVarName call, each the index value and whether it
        /// came from a variable name; every parse replaces the list, so readers must run right
        /// after the parse they depend on.
        /// </summary>
        private List<(int, bool)> arrayIndexes;

        #endregion Fields

        #region Methods

        #region public
        /// <summary>
        /// Clears and refills matchedItems, returning true only when something matched. Tokens come
        /// from splitting on dots with empty parts dropped; a trailing dot, or no token at all,
        /// adds an empty last token, so "a.b." gives ["a","b",""] and "" gives [""]. One token runs
        /// the flat lookups into the caller's list; more tokens go to
        /// TryGetMatchedItems_Upper2Layers, whose out parameter replaces the caller's list with a
        /// new one.
        /// </summary>
        public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
        {
            // Built before the null check, so NeedExtendSearchTimerCounter is consumed by this
            // call even when matchedItems is null; every return below clears the flag.
            var extendTypes = IspTargetTypesFactory.GetExtendTypes(targetTypes, programmingProject, libraryFunction?.LibraryManager, NeedExtendSearchTimerCounter);

            if (matchedItems != null)
            {
                matchedItems.Clear();

                // Any "..", such as "a..b", returns false after the list has been cleared, so the
                // caller sees an empty list.
                var twoDots = new Regex(@"(\.\.)");
                if (twoDots.IsMatch(prefix))
                {
                    return false;
                }

                var texts = prefix.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // && binds tighter than ||, so this reads (some tokens and the prefix ends with
                // '.') or no tokens; an empty prefix has no tokens, so the short-circuit keeps
                // prefix[prefix.Length - 1] from running on it.
                if (texts.Any() && prefix[prefix.Length - 1] == '.' || !texts.Any())
                {
                    Array.Resize(ref texts, texts.Length + 1);
                    texts[texts.Length - 1] = "";
                }

                var textCount = texts.Length;

                // Set before any index parsing, because TryGetArrayVarName and TryAddVarIndex
                // choose where to find array dimensions from this flag.
                isOneLayerSearchText = textCount == 1;

                // Both are reset here so the formatting done later in this search never sees
                // values left by the previous one.
                SearchArrayElement = false;
                SearchTextsLast = texts?.LastOrDefault();

                if (textCount == 1)
                {
                    var varName = texts[0];

                    // 檢查是否有指定陣列Index，如果有就去掉再搜尋
                    if (TryGetArrayVarName(varName, out var arrayName, null, null))
                    {
                        varName = arrayName;
                        SearchArrayElement = true;
                    }

                    // Order matters: globals go in first so TryRemoveSameNameGlobalVars can drop
                    // those whose name a visible variable of the current POU's trie also uses,
                    // before locals are added; SFC POUs are then skipped when an entry with the
                    // same name exists. Namespace entries have their own type and are never
                    // removed.
                    TryGetNamespace(varName, extendTypes, ref matchedItems);
                    TryGetMatchedItemsInGlobalVars(varName, extendTypes, ref matchedItems);
                    TryRemoveSameNameGlobalVars(ref matchedItems);
                    TryGetMatchedItemsInLocalVars(varName, extendTypes, ref matchedItems);
                    TryGetMatchedItemsInSfcPous(varName, extendTypes, ref matchedItems);
                    TryGetMatchedItemsInEnums(varName, extendTypes, ref matchedItems);

                    // The Try methods' own results are ignored; success depends only on whether
                    // the shared list ended up non-empty.
                    if (matchedItems.Any())
                    {
                        NeedExtendSearchTimerCounter = false;
                        return true;
                    }
                }
                else if (textCount > 1 && TryGetMatchedItems_Upper2Layers(texts, extendTypes, out matchedItems))
                {
                    NeedExtendSearchTimerCounter = false;
                    return true;
                }
            }

            NeedExtendSearchTimerCounter = false;

            return false;
        }

        /// <summary>
        /// Answers whether varName names exactly one item: it searches with the types from
        /// GetElementaryAndSfcTypes, requires a single match, cuts varName with
        /// TryTruncateBeforeSubstring at "." and both texts with TryTruncateAfterSubstring at "[",
        /// then compares ignoring case. Two matches, such as globals Motor and MotorSpeed for
        /// "Motor" when both pass the type filter, give false. It rewrites the search state that
        /// TryGetMatchedItems sets.
        /// </summary>
        public override bool IsMemberStringExisted(string varName)
        {
            var searchText = varName;
            var targetTypes = GetElementaryAndSfcTypes();

            // For an undotted name a valid index is stripped first, so "Buf[3]" is searched as
            // "Buf"; an index that TryGetArrayVarName rejects leaves the name unchanged.
            if (varName.Split('.').Count() == 1)
            {
                if (TryGetArrayVarName(searchText, out var arrayName, null, null))
                {
                    varName = arrayName;
                }
            }

            var r = new List<ICompletionData>();
            if (TryGetMatchedItems(varName, targetTypes, ref r) && r.Count == 1)
            {
                var firstItem = r.FirstOrDefault().Text;
                var curItem = varName;

                TryTruncateBeforeSubstring(".", ref curItem);

                TryTruncateAfterSubstring("[", ref curItem);
                TryTruncateAfterSubstring("[", ref firstItem);

                return curItem.Equals(firstItem, ignoreCase);
            }

            return false;
        }

        /// <summary>
        /// Offers library namespaces that start with prefix, pass DeviceOption.IsSupportNameSpace
        /// for productType, and define at least one enum type. Nothing is offered unless some
        /// elementary target type passes CanShowEnumValue, because the only path through a
        /// namespace in TryGetVariables_Upper2Layers leads to library enums and their values.
        /// </summary>
        private bool TryGetNamespace(string prefix, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            var librarys = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.Where(x => x.Information.NameSpace.StartsWith(prefix, ignoreCase)).Where(x => DeviceOption.IsSupportNameSpace(productType, x.Series));

            if (librarys != null && librarys.Any() && types.OfType<ElementaryType>().Any(x => CanShowEnumValue(x)))
            {
                foreach (var lib in librarys)
                {
                    if (lib.Project.DutManager.DataTypeList.Any(x => x.BaseType is EnumType))
                    {
                        var description = $"[Namespace] {lib.Information.NameSpace}";
                        matchedItems.Add(new CompletionData(lib.Information.NameSpace, description, CompletionDataType.INTERFACEENUMERATION));
                    }
                }

                // The check covers the whole list, which TryGetMatchedItems has just cleared, so
                // it reflects only the namespace entries.
                if (matchedItems.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds prefix-matched, visible globals from every global worksheet as FIELD entries when
        /// their type, or a type reachable inside them, matches any target; when an array type is
        /// among the targets, array names appear without "[...]".
        /// </summary>
        private bool TryGetMatchedItemsInGlobalVars(string varName, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            if (TryGetGlobalVars(varName, out var variables))
            {
                foreach (var variable in variables)
                {
                    if (types.Any(x => HasMatchedTypeInVariable(variable, x)) && !variable.IsHidden)
                    {
                        bool hideArrayExtension = types.Any(x => x is ArrayType);

                        AddVariableCompletionData(matchedItems, variable, CompletionDataType.FIELD, hideArrayExtension);
                    }
                }

                if (matchedItems.Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops FIELD entries whose name equals, ignoring case, a visible variable in the current
        /// POU's trie, so a local hides a same-named global. The trie is set to this POU and an
        /// empty search text before its matched nodes are read, so settings left on the manager by
        /// earlier use do not leak in; only the first variable of each node is considered.
        /// </summary>
        private bool TryRemoveSameNameGlobalVars(ref List<ICompletionData> matchedItems)
        {
            bool isDeleted = false;

            if (pouTrieManager != null)
            {
                pouTrieManager.CurrentPouId = pouId;
                pouTrieManager.SearchAllOption = false;
                pouTrieManager.SearchText = "";

                var variableNameList = pouTrieManager.MatchedTrieNodes
                    .Select(x => x.Variables[0])
                    .Where(x => !x.IsHidden)
                    .Select(x => x.Name)
                    .ToList();

                // ToList takes a snapshot, so items can be removed from matchedItems inside the
                // loop without invalidating the enumerator.
                foreach (var item in matchedItems
                    .Where(x => x.Type == CompletionDataType.FIELD)
                    .ToList())
                {
                    if (variableNameList.Contains(item.Text, new IgnoreCaseEqualityComparer()))
                    {
                        matchedItems.Remove(item);
                        isDeleted = true;
                    }
                }
            }

            return isDeleted;
        }

        /// <summary>
        /// Adds matching locals as VARIABLE entries; a TRANSITION target type also brings in the
        /// SFC transition variables, and a STEP target keeps every declared step instead of only
        /// the steps used in the chart (see TryGetLocalVars).
        /// </summary>
        private bool TryGetMatchedItemsInLocalVars(string varName, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            bool showTransition = types.Any(x => IsTransition(x));
            bool showAllSteps = types.Any(x => IsStep(x));

            if (TryGetLocalVars(varName, pouId, out var variables, showTransition, showAllSteps))
            {
                foreach (var variable in variables)
                {
                    if (types.Any(x => HasMatchedTypeInVariable(variable, x)) && !variable.IsHidden)
                    {
                        bool hideArrayExtension = types.Any(x => x is ArrayType);

                        AddVariableCompletionData(matchedItems, variable, CompletionDataType.VARIABLE, hideArrayExtension);
                    }
                }

                if (matchedItems.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds SFC program POUs as MODULE entries. TryGetSfcPous already filters them by
        /// HasMatchedTypeInPou; AnySfcUsageVariableUsed adds a stricter check against the chart's
        /// usage list, and a name already in the list is skipped ignoring case.
        /// </summary>
        private bool TryGetMatchedItemsInSfcPous(string varName, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            if (TryGetSfcPous(varName, types, out var sfcPous))
            {
                foreach (var sfcPou in sfcPous)
                {
                    // When matchedItems is null the ?. yields null, which does not equal false, so
                    // nothing is added.
                    if (matchedItems?.Any(x => x.Text.Equals(sfcPou.Name, StringComparison.InvariantCultureIgnoreCase)) == false &&
                        AnySfcUsageVariableUsed(sfcPou, types))
                    {
                        matchedItems.Add(new CompletionData(sfcPou.Name, GetSfcPouDescription(sfcPou), CompletionDataType.MODULE));
                    }
                }

                if (matchedItems.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only for an SFC POU whose usage list is available and holds a visible variable
        /// matching at least one of the types; a null or non-SFC POU gives false.
        /// </summary>
        private bool AnySfcUsageVariableUsed(POU sfcPou, IEnumerable<BaseType> types)
        {
            if (sfcPou?.CodeLanguage == ProgrammingLanguage.SFC && sfcPou.TryGetSFCUsageList(out var usageVariables))
            {
                foreach (var type in types)
                {
                    var r = usageVariables.Any(x => HasMatchedTypeInVariable(x, type) && !x.IsHidden);

                    if (r == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool AnyLocalVariableExceptStepUsed(POU pou, IEnumerable<BaseType> types)
        {
            var variableList = pou?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet?.Where(x => !IsStep(x.DataType));

            foreach (var type in types)
            {
                if (variableList.Any(x => HasMatchedTypeInVariable(x, type) && !x.IsHidden))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the project's enum type definitions whose names start with prefix as PROPERTY
        /// entries, so typing an enum name leads on to "Enum." and its values; skipped unless an
        /// elementary target passes CanShowEnumValue.
        /// </summary>
        private bool TryGetMatchedItemsInEnums(string prefix, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            if (dutManager != null && types.OfType<ElementaryType>().Any(x => CanShowEnumValue(x)))
            {
                var enumValues = dutManager.DataTypeList
                    .Where(x => x.BaseType is EnumType)
                    .Where(x => x.Name.StartsWith(prefix, ignoreCase));

                if (enumValues.Any())
                {
                    foreach (var enums in enumValues)
                    {
                        matchedItems.Add(new CompletionData(enums.Name, GetEnumDefDescription(enums), CompletionDataType.PROPERTY));
                    }

                    return true;
                }
            }

            return false;
        }

        private bool TryGetMatchedItemsInEnumsInNamespace(ProgrammingLibrary library, string prefix, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            if (types.OfType<ElementaryType>().Any(x => CanShowEnumValue(x)))
            {
                var enumValues = library.Project.DutManager.DataTypeList
                    .Where(x => x.BaseType is EnumType)
                    .Where(x => x.Name.StartsWith(prefix, ignoreCase));

                if (enumValues.Any())
                {
                    foreach (var enums in enumValues)
                    {
                        matchedItems.Add(new CompletionData(enums.Name, GetEnumDefDescription(enums), CompletionDataType.PROPERTY));
                    }

                    return true;
                }
            }

            return false;
        }

        #endregion

        #region private
        #region Getter

        /// <summary>
        /// Resolves the dotted path, then formats only the first non-empty category in the order
        /// enum types, enum values, variables, FB methods; if that category's filter drops
        /// everything, the method fails without trying the later ones. Methods are not
        /// type-filtered.
        /// </summary>
        private bool TryGetMatchedItems_Upper2Layers(IEnumerable<string> searchText, IEnumerable<BaseType> types, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();

            // The last argument makes TryGetVarsInSfcPou list only transitions from the chart's
            // usage list when no prefix is typed.
            if (TryGetVariables_Upper2Layers(searchText, out var variables, out var enums, out var enumValues, out var methods, true))
            {
                if (enums != null && enums.Any())
                {
                    if (FilterTypesInEnums(enums, types, out matchedItems))
                    {
                        return true;
                    }
                }
                else if (enumValues != null && enumValues.Any())
                {
                    if (FilterTypesInEnumValues(enumValues, types, out matchedItems))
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
                    var completionType = CompletionDataType.METHOD;

                    // Each FB method becomes a METHOD entry whose input and output names feed the
                    // invoker, described as "[Method] name(...)" by GetFunctionPouDescription.
                    foreach (var method in methods)
                    {
                        var variableWorkSheet = method.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                        var inputs = GetInputVariables(variableWorkSheet)?.Select(x => x.Name);
                        var outputs = GetOutputVariables(variableWorkSheet)?.Select(x => x.Name);
                        var description = GetFunctionPouDescription(method, true);

                        matchedItems.Add(new CompletionData(method.Name, description, completionType, inputs, outputs));
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the tokens left to right with one cursor, either tempVariable (a variable, a
        /// member, or the Variable built for an enum type) or tempSfcPou, and stops at the first
        /// token it cannot resolve. Earlier tokens must match names exactly; the last token is a
        /// prefix that fills the out lists. Example: "Tank.Le" resolves Tank as a local or global,
        /// then lists the members of Tank's struct, union or FB type that start with "Le".
        /// </summary>
        private bool TryGetVariables_Upper2Layers(IEnumerable<string> searchText, out IEnumerable<Variable> variables, out IEnumerable<DataType> enums, out IEnumerable<EnumValue> enumValues, out IEnumerable<Method> methods, bool onlyShowUsedTransition = false)
        {
            variables = null;
            enums = null;
            enumValues = null;
            methods = null;

            ProgrammingLibrary library = null;
            bool isLibVar = false;

            Variable tempVariable = null;
            POU tempSfcPou = null;
            string varName;
            bool isArray = false;

            var textCount = searchText.Count();

            // 要至少高於1個階層才開始做搜尋
            // ※0階層在呼叫這個function前會先換成第一個Token搜尋過一次
            if (textCount <= 1)
            {
                return false;
            }

            // 後面階層往上層方向一個一個檢查是否符合條件
            for (var layer = 0; layer < textCount; layer++)
            {
                // Each token is checked for an index first; only layer 0 gets dimensions from
                // GetLayerDims, while deeper tokens find their dimensions through tempVariable,
                // the parent resolved so far.
                var token = searchText.ElementAt(layer);

                // 檢查是否有指定陣列Index，如果有就去掉再搜尋
                if (TryGetArrayVarName(token, out var arrayName, tempVariable, GetLayerDims(layer, token)))
                {
                    varName = arrayName;
                    isArray = true;
                }
                else
                {
                    varName = token;
                    isArray = false;
                }

                // 第0層每次都要看看是不是library相關的變數
                if (layer == 0)
                {
                    // Layer 0 is tried as a library namespace before any variable lookup, so a
                    // variable sharing a namespace's name is never reached as the first token; a
                    // namespace token is skipped without moving the cursor.
                    library = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.FirstOrDefault(x => x.NameSpace.Equals(varName, ignoreCase));

                    isLibVar = libraryFunction?.LibraryManager?.ProgrammingLibraryList?.Any(x => x.NameSpace.Equals(varName, ignoreCase)) == true;

                    if (isLibVar)
                    {
                        continue;
                    }
                }

                // 搜尋到了目標層，依照情況做搜尋檢查
                if (layer == textCount - 1)
                {
                    // On the last token the checks run in a fixed order: indexed element, library
                    // enum values, struct, union or FB members and enum values, FB methods, then
                    // members of an array's element type; the first success returns. If all fail,
                    // the lookups below cannot complete the path and the method returns false.
                    if (tempVariable != null)
                    {
                        // 檢查有指定變數陣列index的情況
                        if (isArray == true)
                        {
                            // Set even if the element check below fails, so the formatter treats
                            // the last token as an indexed element.
                            SearchArrayElement = true;

                            // Example: "Tank.Slots[2]" looks up member Slots of Tank and succeeds
                            // only if Slots is an array and "Slots[2]" passes IsValidArrayString,
                            // returning just that member.
                            if (TryGetNextVarInVariable(varName, tempVariable, out tempVariable) && IsValidArrayString(token, tempVariable))
                            {
                                variables = new Variable[] { tempVariable };
                                return true;
                            }
                        }

                        // isLibVar 確認是獨立函式庫裡的所有類型
                        // 函式庫只會有通用的Enum變數定義
                        // 在這個scope裡面只能至少查詢到兩層(Namespace + Enum)
                        if (isLibVar && tempVariable != null && TryGetValuesInEnumInNamespace(library, varName, tempVariable, out enumValues))
                        {
                            return true;
                        }

                        // 最後一層只搜尋特定變數資訊
                        if (TryGetVarsInDerived(varName, tempVariable, out variables, out enumValues, CanShowFbMember))
                        {
                            return true;
                        }

                        // FB methods are offered only when CanShowFbInvoker is set and no member
                        // list was found above; FB members themselves come from
                        // TryGetVarsInDerived only when CanShowFbMember is set.
                        if (CanShowFbInvoker && tempVariable != null && TryGetMethodsInFunctionBlock(varName, tempVariable, out methods))
                        {
                            return true;
                        }

                        // Example: "Arr[1].Sp" reaches here with tempVariable holding the array
                        // Arr itself, so TryGetVarsInDerived found nothing and the members
                        // starting with "Sp" come from Arr's element type.
                        if ((isArray == false || IsValidArrayString(token, tempVariable)) && TryGetVarsInArray(varName, tempVariable, out variables, out enumValues))
                        {
                            return true;
                        }
                    }
                    else if (tempSfcPou != null)
                    {
                        // Example: "Seq.S" with Seq an SFC program lists its steps, actions and
                        // transitions starting with "S".
                        if (TryGetVarsInSfcPou(varName, tempSfcPou, out variables, onlyShowUsedTransition))
                        {
                            return true;
                        }
                    }
                    else if (isLibVar && TryGetEnumsInNamespace(library, varName, out enums))
                    {
                        return true;
                    }
                }

                // 對於lib變數不搜尋區域變數
                if (isLibVar)
                {
                    // Inside a namespace only one more exact token is accepted, an enum type of
                    // that library turned into a Variable named fakeEnumVariableName; a further
                    // middle token breaks. Example: "Lib.Color.R" resolves Color at layer 1 and
                    // lists Color's values starting with "R", while "Lib.Co" lists the library's
                    // enum types starting with "Co".
                    if (tempVariable == null && TryGetEnumAsVarInNamespace(library, varName, out var res))
                    {
                        tempVariable = res;
                    }
                    else
                    {
                        break;
                    }

                    continue;
                }

                // 往上搜尋層級的相關資料
                if (tempVariable == null && tempSfcPou == null)
                {
                    // A plain first token is tried as a local, a global, a project enum type, then
                    // an SFC program POU; a local that fails the index check falls through to the
                    // global lookup, which overwrites tempVariable.
                    if (TryGetLocalVar(varName, pouId, out tempVariable))
                    {
                        // An array variable needs a valid index to step through: with Arr an array
                        // of structs, "Arr.x" fails here while "Arr[2].x" continues.
                        if ((isArray == false && !(tempVariable?.DataType is ArrayType)) || IsValidArrayString(token, tempVariable))
                        {
                            continue;
                        }
                    }

                    if (TryGetGlobalVar(varName, out tempVariable))
                    {
                        if ((isArray == false && !(tempVariable?.DataType is ArrayType)) || IsValidArrayString(token, tempVariable))
                        {
                            continue;
                        }
                    }

                    if (TryGetEnumAsVar(varName, out tempVariable))
                    {
                        continue;
                    }

                    if (TryGetSfcPou(varName, out tempSfcPou))
                    {
                        continue;
                    }

                    break;
                }
                else if (tempVariable == null && tempSfcPou != null)
                {
                    // Inside an SFC POU the next token must exactly name one of its used steps,
                    // actions or transitions.
                    if (TryGetNextVarInSfcPou(varName, tempSfcPou, out tempVariable))
                    {
                        continue;
                    }

                    break;
                }
                else if (tempVariable != null)
                {
                    // Deeper tokens go through an array's element type or a struct, union or FB
                    // member; an indexed token must also pass IsValidArrayString against the
                    // member just found.
                    if (TryGetNextVarInVariable(varName, tempVariable, out tempVariable) && (isArray == false || IsValidArrayString(token, tempVariable)))
                    {
                        continue;
                    }

                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts candidates into buckets: elementary variables by equal data type, and FB, struct,
        /// union, enum and array variables by whether something inside them has a wanted type, so a
        /// struct is offered as the way to a matching member. Names are deduplicated ignoring case
        /// within each bucket, output follows bucket order, and arrays are tagged STRUCT. Example:
        /// filter INT with members Count : INT and Cfg, a struct holding an INT, lists Count, then
        /// Cfg.
        /// </summary>
        private bool FilterTypesInVars(IEnumerable<Variable> srcVars, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();

            var elementaryVars = new List<Variable>();
            var functionBlockVars = new List<Variable>();
            var structVars = new List<Variable>();
            var unionVars = new List<Variable>();
            var enumVars = new List<Variable>();
            var arrayVars = new List<Variable>();

            foreach (var type in filterTypes)
            {
                if (type is ElementaryType)
                {
                    var elementaryType = type as ElementaryType;

                    AddVarsWithoutDuplicate(elementaryVars, srcVars
                        .Where(x =>
                    {
                        if (x.DataType is ElementaryType elementaryVar)
                        {
                            return elementaryVar.DataType == elementaryType.DataType;
                        }

                        return false;
                    }));

                    AddVarsWithoutDuplicate(functionBlockVars, srcVars
                        .Where(x => HasMatchedTypeInFunctionBlock(x.DataType, type)));

                    AddVarsWithoutDuplicate(structVars, srcVars
                        .Where(x => HasMatchedTypeInStruct(x.DataType, type)));

                    AddVarsWithoutDuplicate(unionVars, srcVars
                        .Where(x => HasMatchedTypeInUnion(x.DataType, type)));

                    AddVarsWithoutDuplicate(enumVars, srcVars
                        .Where(x => HasMatchedTypeInEnum(x.DataType, type)));

                    AddVarsWithoutDuplicate(arrayVars, srcVars
                        .Where(x => HasMatchedTypeInArray(x.DataType, type)));
                }
                else if (type is DerivedType)
                {
                    // A derived filter adds no elementary or enum candidates; it only collects FB,
                    // struct and union variables containing the wanted type, deduplicated by the
                    // same case-insensitive name check as AddVarsWithoutDuplicate.
                    var tempFunctionBlockVars = new List<Variable>();
                    var tempStructVars = new List<Variable>();
                    var tempUnionVars = new List<Variable>();

                    tempFunctionBlockVars.AddRange(srcVars
                        .Where(x => HasMatchedTypeInFunctionBlock(x.DataType, type)));

                    foreach (var variable in tempFunctionBlockVars)
                    {
                        if (!functionBlockVars.Any(x => x.Name.Equals(variable.Name, ignoreCase)))
                        {
                            functionBlockVars.Add(variable);
                        }
                    }

                    tempStructVars.AddRange(srcVars
                        .Where(x => HasMatchedTypeInStruct(x.DataType, type)));

                    foreach (var variable in tempStructVars)
                    {
                        if (!structVars.Any(x => x.Name.Equals(variable.Name, ignoreCase)))
                        {
                            structVars.Add(variable);
                        }
                    }

                    tempUnionVars.AddRange(srcVars
                        .Where(x => HasMatchedTypeInUnion(x.DataType, type)));

                    foreach (var variable in tempUnionVars)
                    {
                        if (!unionVars.Any(x => x.Name.Equals(variable.Name, ignoreCase)))
                        {
                            unionVars.Add(variable);
                        }
                    }
                }
                else if (type is ArrayType)
                {
                    // An array filter only collects arrays, matched by element type and dimension
                    // sizes in HasMatchedTypeInArray.
                    AddVarsWithoutDuplicate(arrayVars, srcVars
                        .Where(x => HasMatchedTypeInArray(x.DataType, type)));
                }
            }

            if (elementaryVars.Any())
            {
                foreach (var elementaryVar in elementaryVars)
                {
                    AddVariableCompletionData(matchedItems, elementaryVar, CompletionDataType.VARIABLE);
                }
            }

            if (functionBlockVars.Any())
            {
                foreach (var functionBlockVar in functionBlockVars)
                {
                    AddVariableCompletionData(matchedItems, functionBlockVar, CompletionDataType.VARIABLE);
                }
            }

            if (structVars.Any())
            {
                foreach (var structVar in structVars)
                {
                    AddVariableCompletionData(matchedItems, structVar, CompletionDataType.VARIABLE);
                }
            }

            if (unionVars.Any())
            {
                foreach (var unionVar in unionVars)
                {
                    AddVariableCompletionData(matchedItems, unionVar, CompletionDataType.VARIABLE);
                }
            }

            if (enumVars.Any())
            {
                foreach (var enumVar in enumVars)
                {
                    AddVariableCompletionData(matchedItems, enumVar, CompletionDataType.VARIABLE);
                }
            }

            if (arrayVars.Any())
            {
                foreach (var arrayVar in arrayVars)
                {
                    // As in the one-token lookups, arrays are shown without "[...]" when an array
                    // type is among the filters.
                    bool hideArrayExtension = filterTypes.Any(x => x is ArrayType);
                    AddVariableCompletionData(matchedItems, arrayVar, CompletionDataType.STRUCT, hideArrayExtension);
                }
            }

            if (matchedItems.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns enum type definitions into PROPERTY entries only when some elementary filter
        /// passes CanShowEnumValue; otherwise the list stays empty and the method fails.
        /// </summary>
        private bool FilterTypesInEnums(IEnumerable<DataType> src, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();

            if (filterTypes.OfType<ElementaryType>().Any(x => CanShowEnumValue(x)))
            {
                foreach (var item in src)
                {
                    matchedItems.Add(new CompletionData(item.Name, GetEnumDefDescription(item), CompletionDataType.PROPERTY));
                }
            }

            if (matchedItems.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same gate as FilterTypesInEnums; each value is described with its number, and a value
        /// without one shows 0, e.g. "[Enum Value] Red(0)".
        /// </summary>
        private bool FilterTypesInEnumValues(IEnumerable<EnumValue> src, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();

            if (filterTypes.OfType<ElementaryType>().Any(x => CanShowEnumValue(x)))
            {
                foreach (var item in src)
                {
                    matchedItems.Add(new CompletionData(item.Name, $"[Enum Value] {item.Name}({item.ItemValue ?? 0})", CompletionDataType.PROPERTY));
                }
            }

            if (matchedItems.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends each source variable whose name is not yet in dest, ignoring case, so the first
        /// variable seen for a name wins; a null list on either side does nothing.
        /// </summary>
        private void AddVarsWithoutDuplicate(List<Variable> dest, IEnumerable<Variable> src)
        {
            if (dest != null && src != null)
            {
                foreach (var variable in src)
                {
                    if (!dest.Any(x => x.Name.Equals(variable.Name, ignoreCase)))
                    {
                        dest.Add(variable);
                    }
                }
            }
        }

        /// <summary>
        /// Tries FB members (only when canSearchInFbPou), then struct members, union members and
        /// enum values, and returns the first non-empty result; the prefix filters names, and a
        /// blank or whitespace prefix lists all visible entries.
        /// </summary>
        private bool TryGetVarsInDerived(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues, bool canSearchInFbPou = true)
        {
            variables = null;
            enumValues = null;

            if (src != null)
            {
                if (canSearchInFbPou && TryGetVarsInFunctionBlock(prefix, src, out variables))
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
        /// For a variable whose derived type is an FB, lists the FB's visible VAR_INPUT and
        /// VAR_OUTPUT members starting with prefix; the FB's other variable classes are never
        /// listed.
        /// </summary>
        private bool TryGetVarsInFunctionBlock(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;

            if (src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                POU pou = null;

                // 找出自訂型態定義的FB
                if (programmingProject?.IsFbDerivedType(src.DataType) == true && programmingProject.TryGetFbPouByName(name, out pou))
                {
                    //所有變數類型都要且符合Prefix顯示才可以
                    var filteredVariableList = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => IsVisibleFbMember(x));

                    if (String.IsNullOrWhiteSpace(prefix))
                    {
                        variables = filteredVariableList.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = filteredVariableList.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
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
        /// Lists the methods of the FB behind the variable's type whose names start with prefix; a
        /// blank prefix returns the FB's whole method list.
        /// </summary>
        private bool TryGetMethodsInFunctionBlock(string prefix, Variable src, out IEnumerable<Method> methods)
        {
            methods = null;

            if (src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                POU pou = null;

                // 找出自訂型態定義的FB
                if (programmingProject?.IsFbDerivedType(src.DataType) == true && programmingProject.TryGetFbPouByName(name, out pou))
                {
                    var fbMethods = pou?.MethodManager?.MethodList;

                    if (fbMethods != null)
                    {
                        if (String.IsNullOrWhiteSpace(prefix))
                        {
                            methods = fbMethods.ToList();
                        }
                        else
                        {
                            methods = fbMethods
                                    .Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden)
                                    .ToList();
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
        /// Lists the visible members of the struct type named by the variable's derived type that
        /// start with prefix; the cast to StructType relies on IsStructDefined having confirmed the
        /// name first.
        /// </summary>
        private bool TryGetVarsInStruct(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;

            if (src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                DataType dut = null;

                if (programmingProject?.IsStructDefined(name) == true && programmingProject.TryGetDut(name, out dut))
                {
                    var structBody = (((StructType)dut.BaseType).StructBody);

                    if (String.IsNullOrWhiteSpace(prefix))
                    {
                        variables = structBody.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = structBody.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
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
        /// Works like TryGetVarsInStruct for union types, relying on IsUnionDefined before the cast
        /// to UnionType.
        /// </summary>
        private bool TryGetVarsInUnion(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;

            if (src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                DataType dut = null;

                if (programmingProject?.IsUnionDefined(name) == true && programmingProject.TryGetDut(name, out dut))
                {
                    var unionBody = (((UnionType)dut.BaseType).UnionBody);

                    if (String.IsNullOrWhiteSpace(prefix))
                    {
                        variables = unionBody.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = unionBody.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden).ToList();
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
        /// Lists values of an enum defined in the library's own project, not the current one, and
        /// acts only on the Variable built by TryGetEnumAsVarInNamespace, recognised by its name.
        /// </summary>
        private bool TryGetValuesInEnumInNamespace(ProgrammingLibrary library, string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;

            if (src.Name.Equals(fakeEnumVariableName, ignoreCase) && src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                DataType dut = null;

                if (library?.Project?.IsEnumDefined(name) == true && library.Project.TryGetDut(name, out dut))
                {
                    var enumBody = (((EnumType)dut.BaseType).EnumBody);

                    if (String.IsNullOrWhiteSpace(prefix))
                    {
                        enumvalues = enumBody.ToList();
                    }
                    else
                    {
                        enumvalues = enumBody.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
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
        /// Lists values of a project enum whose names start with prefix, but only for the Variable
        /// built by TryGetEnumAsVar, recognised by its name; so "Color." lists Color's values,
        /// while "c." for a variable c of type Color gets none from here.
        /// </summary>
        private bool TryGetValuesInEnum(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;

            if (src.Name.Equals(fakeEnumVariableName, ignoreCase) && src.DataType is DerivedType derivedType)
            {
                var name = derivedType.Name;

                DataType dut = null;

                if (programmingProject?.IsEnumDefined(name) == true && programmingProject.TryGetDut(name, out dut))
                {
                    var enumBody = (((EnumType)dut.BaseType).EnumBody);

                    if (String.IsNullOrWhiteSpace(prefix))
                    {
                        enumvalues = enumBody.ToList();
                    }
                    else
                    {
                        enumvalues = enumBody.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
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
        /// Wraps the array's element type in a temporary Variable named "fakeVariable" with src's
        /// class, so TryGetVarsInDerived can list the element's members; only derived element types
        /// qualify, and because the name differs from fakeEnumVariableName an array of enums yields
        /// no values.
        /// </summary>
        private bool TryGetVarsInArray(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues)
        {
            variables = null;
            enumValues = null;

            if (src.DataType is ArrayType arrayType)
            {
                var fakeVarType = arrayType.BaseType;

                if (fakeVarType is DerivedType && TryGetVarsInDerived(prefix, new Variable("fakeVariable", fakeVarType, src.VariableClass), out variables, out enumValues, CanShowFbMember))
                {
                    return true;
                }
            }

            return false;
        }

        private bool TryGetValuesInArray(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;

            if (src.DataType is ArrayType arrayType)
            {
                var fakeVarType = arrayType.BaseType;

                if (fakeVarType is DerivedType derivedType)
                {
                    var name = derivedType.Name;

                    DataType dut = null;

                    if (programmingProject?.IsEnumDefined(name) == true && programmingProject.TryGetDut(name, out dut))
                    {
                        var enumBody = (((EnumType)dut.BaseType).EnumBody);

                        if (String.IsNullOrWhiteSpace(prefix))
                        {
                            enumvalues = enumBody.ToList();
                        }
                        else
                        {
                            enumvalues = enumBody.Where(x => x.Name.StartsWith(prefix, ignoreCase)).ToList();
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
        /// Gathers visible steps, actions and transitions of an SFC POU, steps and actions from its
        /// usage list; onlyShowUsedTransition takes transitions from the usage list instead of
        /// TransitionManager.TransVarList. Without a usage list only declared transitions can
        /// appear, and a non-SFC POU gives nothing.
        /// </summary>
        private bool TryGetVarsInSfcPou(string prefix, POU sfcPou, out IEnumerable<Variable> variables, bool onlyShowUsedTransition = false)
        {
            variables = null;

            if (sfcPou != null && sfcPou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                IEnumerable<Variable> usedTransVars = sfcPou.TransitionManager.TransVarList.AsEnumerable();

                IEnumerable<Variable> usedStepVars = new List<Variable>();
                IEnumerable<Variable> usedActionVars = new List<Variable>();
                IEnumerable<Variable> sfcUsedTransVars = new List<Variable>();

                if (sfcPou.TryGetSFCUsageList(out var usedVars))
                {
                    usedStepVars = usedVars.Where(x => IsStep(x.DataType));
                    usedActionVars = usedVars.Where(x => IsAction(x.DataType));
                    sfcUsedTransVars = usedVars.Where(x => IsTransition(x.DataType));
                }

                var resultVariableList = new List<Variable>();

                if (String.IsNullOrWhiteSpace(prefix))
                {
                    resultVariableList.AddRange(usedStepVars.Where(x => !x.IsHidden));
                    resultVariableList.AddRange(usedActionVars.Where(x => !x.IsHidden));

                    if (onlyShowUsedTransition)
                    {
                        resultVariableList.AddRange(sfcUsedTransVars.Where(x => !x.IsHidden));
                    }
                    else
                    {
                        resultVariableList.AddRange(usedTransVars.Where(x => !x.IsHidden));
                    }
                }
                else
                {
                    resultVariableList.AddRange(usedTransVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    resultVariableList.AddRange(usedStepVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    resultVariableList.AddRange(usedActionVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));

                    if (onlyShowUsedTransition)
                    {
                        resultVariableList.AddRange(sfcUsedTransVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    }
                    else
                    {
                        resultVariableList.AddRange(usedTransVars.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                    }
                }

                if (resultVariableList.Any())
                {
                    variables = resultVariableList;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks for the exact name among used steps first, then actions, then transitions, so a
        /// step wins over an action of the same name.
        /// </summary>
        private bool TryGetNextVarInSfcPou(string varName, POU sfcPou, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && sfcPou != null && sfcPou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                IEnumerable<Variable> usedStepVars = new List<Variable>();
                IEnumerable<Variable> usedActionVars = new List<Variable>();
                IEnumerable<Variable> usedTransVars = new List<Variable>();

                if (sfcPou.TryGetSFCUsageList(out var usedVars))
                {
                    usedStepVars = usedVars.Where(x => IsStep(x.DataType));
                    usedActionVars = usedVars.Where(x => IsAction(x.DataType));
                    usedTransVars = usedVars.Where(x => IsTransition(x.DataType));
                }

                if (usedStepVars.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = usedStepVars.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
                else if (usedActionVars.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = usedActionVars.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
                else if (usedTransVars.Any(x => x.Name.Equals(varName, ignoreCase)))
                {
                    dest = usedTransVars.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Steps one member deeper: through the element type when src is an array of a derived
        /// type, otherwise through src's own derived type.
        /// </summary>
        private bool TryGetNextVarInVariable(string varName, Variable src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                if (TryGetNextVarInArray(varName, src, out dest))
                {
                    return true;
                }

                if (src.DataType is DerivedType derivedType && TryGetNextVarInDerived(varName, derivedType, out dest))
                {
                    return true;
                }
            }

            return false;
        }

        private bool TryGetNextVarInArray(string varName, Variable src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType derivedType = null;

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
        /// Picks the member lookup by category, FB first, then struct, then union; a type in none
        /// of them, such as an enum, gives false.
        /// </summary>
        private bool TryGetNextVarInDerived(string varName, DerivedType src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType derivedType = null;

                if (src is DerivedType)
                {
                    derivedType = src;
                }

                if (derivedType != null)
                {
                    if (programmingProject?.IsFbDerivedType(derivedType) == true)
                    {
                        //type為derivedType且為FB Type，並且在自定義FB的清單中取得FB的POUGlobalId，並查找第一筆變數名稱與搜尋字串相同的變數
                        return TryGetNextVarInFunctionBlock(varName, derivedType, out dest);
                    }
                    else if (programmingProject?.IsStructDefined(derivedType.ToString()) == true)
                    {
                        //type為derivedType且為StructType Type，並且查找第一筆變數名稱與搜尋字串相同的結構體變數
                        return TryGetNextVarInStruct(varName, derivedType, out dest);
                    }
                    else if (programmingProject?.IsUnionDefined(derivedType.ToString()) == true)
                    {
                        //type為derivedType且為UnionType Type，並且查找第一筆變數名稱與搜尋字串相同的聯集變數
                        return TryGetNextVarInUnion(varName, derivedType, out dest);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-insensitive lookup in the FB's interface, where the name must belong to a
        /// visible VAR_INPUT or VAR_OUTPUT member.
        /// </summary>
        private bool TryGetNextVarInFunctionBlock(string varName, DerivedType src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                POU pou = null;

                if (programmingProject?.TryGetFbPouByName(src.Name, out pou) == true)
                {
                    var variableWorkSheet = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                    if (variableWorkSheet.Where(x => IsVisibleFbMember(x)).Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                    {
                        dest = variableWorkSheet.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-insensitive lookup of a visible struct member; the "is StructType" test
        /// guards the cast.
        /// </summary>
        private bool TryGetNextVarInStruct(string varName, DerivedType src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                DataType dut = null;

                if (programmingProject?.TryGetDut(src.Name, out dut) == true && dut.BaseType is StructType)
                {
                    var structBody = (((StructType)dut.BaseType).StructBody);

                    if (structBody.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                    {
                        dest = structBody.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-insensitive lookup of a visible union member; the "is UnionType" test guards
        /// the cast.
        /// </summary>
        private bool TryGetNextVarInUnion(string varName, DerivedType src, out Variable dest)
        {
            dest = null;

            if (!String.IsNullOrEmpty(varName) && src != null)
            {
                DataType dut = null;

                if (programmingProject?.TryGetDut(src.Name, out dut) == true && dut.BaseType is UnionType)
                {
                    var unionBody = (((UnionType)dut.BaseType).UnionBody);

                    if (unionBody.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                    {
                        dest = unionBody.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves a program POU by name and keeps it only if written in SFC; otherwise sfcPou is
        /// reset to null, so the caller's cursor stays empty.
        /// </summary>
        private bool TryGetSfcPou(string pouName, out POU sfcPou)
        {
            sfcPou = null;

            if (pouManager?.TryGetProgramPouByName(pouName, out sfcPou) == true)
            {
                if (sfcPou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    return true;
                }
                else
                {
                    sfcPou = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact name lookup among the current POU's locals with every declared step included and
        /// transitions excluded; the first visible match wins.
        /// </summary>
        private bool TryGetLocalVar(string varName, Guid pouId, out Variable variable)
        {
            variable = null;

            if (TryGetLocalVars(varName, pouId, out var variables, false, true))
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
        /// Exact name lookup built on the prefix search over all global worksheets; if several
        /// worksheets hold the name, the first worksheet's variable wins.
        /// </summary>
        private bool TryGetGlobalVar(string varName, out Variable variable)
        {
            variable = null;

            if (TryGetGlobalVars(varName, out var variables))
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
        /// Enum types of the library's project whose names start with varName; the query is lazy
        /// and runs again on each enumeration.
        /// </summary>
        private bool TryGetEnumsInNamespace(ProgrammingLibrary library, string varName, out IEnumerable<DataType> enums)
        {
            enums = library?.Project?.DutManager?.DataTypeList?.Where(x => x.BaseType is EnumType)?.Where(x => x.Name.StartsWith(varName, ignoreCase));

            if (enums?.Any() == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a library enum type name into a VAR-class Variable named fakeEnumVariableName with
        /// that derived type, so the next token is looked up among the enum's values.
        /// </summary>
        private bool TryGetEnumAsVarInNamespace(ProgrammingLibrary library, string varName, out Variable variable)
        {
            variable = null;

            if (library != null && library.Project?.IsEnumDefined(varName) == true)
            {
                variable = new Variable(fakeEnumVariableName, new DerivedType(varName), VarScope.VAR);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as TryGetEnumAsVarInNamespace for an enum defined in the current project.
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

        /// <summary>
        /// Collects visible globals from every global worksheet whose names start with prefix; an
        /// empty prefix matches all, and the out list is never null, only possibly empty.
        /// </summary>
        private bool TryGetGlobalVars(string prefix, out List<Variable> variables)
        {
            variables = new List<Variable>();

            if (programmingProject?.GlobalVarManager?.GlobalVarWorkSheetList is var globalVarWorkSheetList && globalVarWorkSheetList != null)
            {
                foreach (var globalVarWorkSheet in globalVarWorkSheetList)
                {
                    variables.AddRange(globalVarWorkSheet.VariableWorkSheet.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                }

                if (variables.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts from the current POU's visible interface variables filtered by prefix. With
        /// showAllSteps every declared step stays; otherwise declared steps are removed and, in an
        /// SFC POU, replaced by the steps in the chart's usage list, so with S1 and S2 declared and
        /// only S1 used, "S" gives S1 alone. showTransition adds the SFC transitions, and a METHOD
        /// POU also gets its owner's variables.
        /// </summary>
        private bool TryGetLocalVars(string prefix, Guid pouId, out List<Variable> variables, bool showTransition = false, bool showAllSteps = false)
        {
            variables = new List<Variable>();

            if (programmingProject?.TryGetPouByGlobalId(pouId, out var curPOU) == true)
            {
                // The first list is every visible interface variable, the second those starting
                // with prefix, the third the second without STEP-typed entries.
                List<Variable> sfcAllUsedStepVariables = curPOU?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet?.Where(x => !x.IsHidden)?.ToList();
                List<Variable> sfcFilteredStepVariables = sfcAllUsedStepVariables?.Where(x => x.Name.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))?.ToList();
                List<Variable> sfcOtherVariables = sfcFilteredStepVariables?.Where(x => !IsStep(x.DataType))?.ToList();

                if (showAllSteps)
                {
                    variables = sfcFilteredStepVariables;
                }
                else
                {
                    variables = sfcOtherVariables;
                }

                if (curPOU.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    IEnumerable<Variable> sfcUsedStepVariables = null;

                    if (curPOU.TryGetSFCUsageList(out var sfcUsedVariables))
                    {
                        sfcUsedStepVariables = sfcUsedVariables.Where(x => IsStep(x.DataType));
                    }

                    if (!showAllSteps)
                    {
                        if (sfcUsedStepVariables != null)
                        {
                            if (String.IsNullOrWhiteSpace(prefix))
                            {
                                variables.AddRange(sfcUsedStepVariables.Where(x => !x.IsHidden));
                            }
                            else
                            {
                                variables.AddRange(sfcUsedStepVariables.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                            }
                        }
                    }

                    if (showTransition)
                    {
                        // Transitions come from TransitionManager, i.e. every declared transition,
                        // not only those in the usage list.
                        var transitionVariables = curPOU.TransitionManager.TransVarList.ToList();

                        if (String.IsNullOrWhiteSpace(prefix))
                        {
                            variables.AddRange(transitionVariables.Where(x => !x.IsHidden));
                        }
                        else
                        {
                            variables.AddRange(transitionVariables.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                        }
                    }
                }
                else if (curPOU.PouType == PouType.METHOD)
                {
                    // A METHOD POU also gets the owner's variables, filtered by the same prefix
                    // and appended after the method's own.
                    if (curPOU.MethodOwner != null)
                    {
                        var methodVariables = curPOU.MethodOwner.GetVarWorkSheet().VariableWorkSheet.ToList();

                        if (methodVariables != null)
                        {
                            if (String.IsNullOrWhiteSpace(prefix))
                            {
                                variables.AddRange(methodVariables.Where(x => !x.IsHidden));
                            }
                            else
                            {
                                variables.AddRange(methodVariables.Where(x => x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden));
                            }
                        }
                    }
                }
            }

            if (variables.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns SFC program POUs starting with prefix that hold a visible variable matching any
        /// of the types, as judged by HasMatchedTypeInPou.
        /// </summary>
        private bool TryGetSfcPous(string prefix, IEnumerable<BaseType> types, out List<POU> sfcPous)
        {
            sfcPous = new List<POU>();

            if (pouManager != null)
            {
                IEnumerable<POU> pous;

                if (string.IsNullOrWhiteSpace(prefix))
                {
                    pous = pouManager.GetProgramPouList().Where(x => x.CodeLanguage == ProgrammingLanguage.SFC);
                }
                else
                {
                    pous = pouManager.GetProgramPouList().Where(x => x.CodeLanguage == ProgrammingLanguage.SFC && x.Name.StartsWith(prefix, ignoreCase));
                }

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

            if (sfcPous.Any())
            {
                return true;
            }

            return false;
        }

        private bool HasMatchedTypeInPou(IEnumerable<BaseType> filterTypes, POU pou)
        {
            bool isMatched = false;

            if (filterTypes != null && pou != null)
            {
                foreach (var type in filterTypes)
                {
                    if (HasMatchedTypeInPou(type, pou))
                    {
                        isMatched = true;
                        break;
                    }
                }
            }

            return isMatched;
        }

        /// <summary>
        /// Checks the POU interface for a visible variable of filterType, except that a STEP filter
        /// never matches here; for an SFC POU and a filter that is not STEP, ACTION or TRANSITION,
        /// the variables of its ActionManager and TransitionManager are checked as well.
        /// </summary>
        private bool HasMatchedTypeInPou(BaseType filterType, POU pou)
        {
            if (filterType != null && pou != null)
            {
                var varWorkSheet = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet.ToList();
                bool isStep = IsStep(filterType);

                // 如果是步數沒有特別指定的話，會顯示在所有的POU中，避免一直被提示
                if (!isStep && varWorkSheet.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                {
                    return true;
                }

                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    bool isAction = IsAction(filterType);
                    bool isTrans = IsTransition(filterType);

                    // 如果沒有指出是步數、Action跟轉換條件，就需要在這個步驟檢查一些變數
                    if (!isAction && !isTrans && !isStep)
                    {
                        // Action and transition variables come from the POU's managers, not from
                        // the interface worksheet checked above, so they need their own checks.
                        var actionVarWorkSheet = pou.ActionManager.ActionVarList;
                        var transVarWorkSheet = pou.TransitionManager.TransVarList;

                        if (actionVarWorkSheet.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }

                        if (transVarWorkSheet.Any(x => HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Elementary against elementary compares data types, derived against derived compares type
        /// names ignoring case, an array source defers to HasMatchedTypeInArray, and a derived
        /// source against another filter checks whether its members contain the type. An elementary
        /// source against a derived or array filter is false.
        /// </summary>
        private bool HasMatchedTypeInVariable(Variable variable, BaseType filterType)
        {
            BaseType srcType = variable.DataType;

            if (srcType is ElementaryType && filterType is ElementaryType)
            {
                var src = (srcType as ElementaryType).DataType;
                var filer = (filterType as ElementaryType).DataType;

                // 檢查DataType是否一致(如果條件是Elementary的話)
                return src == filer;
            }
            else if (srcType is DerivedType && filterType is DerivedType)
            {
                var src = (srcType as DerivedType).Name;
                var filer = (filterType as DerivedType).Name;

                // 檢查自定義type是否有定義(如果條件是Derived的話)
                return src.Equals(filer, ignoreCase);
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
        /// Tries FB, struct, union and enum in order; a match inside an FB returns CanShowFbMember
        /// without trying the others, so matches held by an FB count only when FB members may be
        /// shown.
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
        /// Compares an array's element type with the filter: equal elementary types, nested arrays
        /// recursively, or a derived element that contains the type; an array filter instead needs
        /// equal element types and dimensions at least as large.
        /// </summary>
        private bool HasMatchedTypeInArray(BaseType srcType, BaseType filterType)
        {
            // 陣列中的當前變數的類型對filter的Type做比對
            if (filterType != null && srcType is ArrayType)
            {
                BaseType arrayMemberType = (srcType as ArrayType).BaseType;

                if (filterType is ElementaryType filtedrElementaryType)
                {
                    // 陣列型態的中的類型跟filter指定的類型一樣
                    if (arrayMemberType is ElementaryType memberType && memberType.DataType == filtedrElementaryType.DataType)
                    {
                        return true;
                    }
                    // 陣列巢狀
                    else if (arrayMemberType is ArrayType && HasMatchedTypeInArray(arrayMemberType, filterType))
                    {
                        return true;
                    }
                    //陣列型態的中的類型是自訂型態
                    else if (arrayMemberType is DerivedType && HasMatchedTypeInDerived(arrayMemberType, filterType))
                    {
                        return true;
                    }
                }
                else if (filterType is DerivedType)
                {
                    if (HasMatchedTypeInDerived(arrayMemberType, filterType))
                    {
                        return true;
                    }
                }
                // 尋找陣列符合長度的變數(Ex.o或oo)
                else if (filterType is ArrayType)
                {
                    if (LargerOrEqualsToArraySize(srcType, filterType))
                    {
                        return true;
                    }

                    if (arrayMemberType is DerivedType && HasMatchedTypeInDerived(srcType, filterType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Requires element types equal by Equals, the same number of dimensions and, for each
        /// dimension, a source span Upper − Lower at least the filter's. Example: source [0..9] has
        /// span 9 and filter [1..5] span 4, so it matches; a source [0..2] with span 2 does not.
        /// </summary>
        private bool LargerOrEqualsToArraySize(BaseType srcType, BaseType filterType)
        {
            if (srcType is ArrayType && filterType is ArrayType)
            {
                var src = srcType as ArrayType;
                var filter = filterType as ArrayType;

                if (src.BaseType.Equals(filter.BaseType) && src.DimensionList.Count == filter.DimensionList.Count)
                {
                    for (var dimNo = 0; dimNo < src.DimensionList.Count; dimNo++)
                    {
                        // Both spans omit the +1, so the comparison gives the same result as
                        // comparing element counts.
                        int srcDimSize = src.DimensionList[dimNo].Upper - src.DimensionList[dimNo].Lower;
                        int filterDimSize = filter.DimensionList[dimNo].Upper - filter.DimensionList[dimNo].Lower;

                        if (srcDimSize < filterDimSize)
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
        /// Checks a member list against one filter: an elementary filter matches an elementary
        /// member of that type, an array whose element matches, or a derived member containing it;
        /// a derived filter looks only into derived members; an array filter only at array members.
        /// HasMatchedTypeInDerived recurses through nested structs, unions and FBs.
        /// </summary>
        private bool HasMatchedTypeInVariables(IEnumerable<Variable> variables, BaseType filterType)
        {
            if (variables != null && variables.Any())
            {
                if (filterType is ElementaryType)
                {
                    var elementaryDataType = (filterType as ElementaryType).DataType;

                    // 檢查variables中是否有匹配Filter的ElementaryType Variable
                    if (variables.Where(x => x.DataType is ElementaryType)
                                 .Select(x => x.DataType as ElementaryType)
                                 .Any(x => x.DataType == elementaryDataType))
                    {
                        return true;
                    }

                    // 檢查variables中是否有匹配Filter的ArrayType Variable
                    var arrayTypeVarList = variables.Where(x => x.DataType is ArrayType);
                    if (arrayTypeVarList.Any())
                    {
                        foreach (var arrayVar in arrayTypeVarList)
                        {
                            if (HasMatchedTypeInArray(arrayVar.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }

                    // 檢查variables中是否有匹配Filter的DerivedType Variable
                    var derivedTypeVarList = variables.Where(x => x.DataType is DerivedType);
                    if (derivedTypeVarList.Any())
                    {
                        foreach (var derivedVar in derivedTypeVarList)
                        {
                            if (HasMatchedTypeInDerived(derivedVar.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (filterType is DerivedType)
                {
                    // 檢查variables中是否有匹配Filter的DerivedType Variable
                    var derivedTypeVarList = variables.Where(x => x.DataType is DerivedType);
                    if (derivedTypeVarList.Any())
                    {
                        foreach (var derivedVar in derivedTypeVarList)
                        {
                            if (HasMatchedTypeInDerived(derivedVar.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (filterType is ArrayType)
                {
                    // 檢查variables中是否有匹配Filter的ArrayType Variable
                    var arrayTypeVarList = variables.Where(x => x.DataType is ArrayType);
                    if (arrayTypeVarList.Any())
                    {
                        foreach (var arrayVar in arrayTypeVarList)
                        {
                            if (HasMatchedTypeInArray(arrayVar.DataType, filterType))
                            {
                                return true;
                            }

                            // 檢查有沒有匹配到DUT Enum類型
                            if (HasMatchedTypeInEnum(arrayVar.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at the FB's VAR_INPUT and VAR_OUTPUT members, the same set the member lookups
        /// let the user navigate to.
        /// </summary>
        private bool HasMatchedTypeInFunctionBlock(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType derivedType)
            {
                if (programmingProject?.IsFbDerivedType(srcType) == true && programmingProject.TryGetFbPouByName(derivedType.Name, out var pou))
                {
                    var filteredVariables = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => IsVisibleFbMember(x));

                    var result = HasMatchedTypeInVariables(filteredVariables, filterType);

                    if (result)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// VAR_IN_OUT and internal variables are excluded here, although GetInputVariables counts
        /// VAR_IN_OUT as an input for invoker parameters.
        /// </summary>
        private bool IsVisibleFbMember(Variable variable)
        {
            return variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT;
        }

        /// <summary>
        /// True when the struct type named by srcType has a member, directly or nested through
        /// HasMatchedTypeInVariables, that matches filterType.
        /// </summary>
        private bool HasMatchedTypeInStruct(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType derivedType)
            {
                if (programmingProject?.IsStructDefined(derivedType.Name) == true && programmingProject.TryGetDut(derivedType.Name, out var dut))
                {
                    var variables = (dut.BaseType as StructType).StructBody;

                    var result = HasMatchedTypeInVariables(variables, filterType);

                    if (result)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool HasMatchedTypeInUnion(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType derivedType)
            {
                if (programmingProject?.IsUnionDefined(derivedType.Name) == true && programmingProject.TryGetDut(derivedType.Name, out var dut))
                {
                    var variables = (dut.BaseType as UnionType).UnionBody;

                    var result = HasMatchedTypeInVariables(variables, filterType);

                    if (result)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An enum-typed source matches an elementary filter only for INT, DINT or LINT via
        /// CanShowEnumVariable, a narrower set than the types that accept enum values, and matches
        /// a derived filter only with the same enum name.
        /// </summary>
        private bool HasMatchedTypeInEnum(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType derivedType)
            {
                if (programmingProject?.IsEnumDefined(derivedType.Name) == true)
                {
                    if (filterType is ElementaryType)
                    {
                        var basedtype = filterType as ElementaryType;
                        return CanShowEnumVariable(basedtype);
                    }
                    else if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(derivedType.Name, ignoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsValidArrayString(string varName, Variable arrayVar)
        {
            return IsValidArrayString(varName, arrayVar, out var dummy);
        }

        /// <summary>
        /// Parses varName against arrayVar's own dimensions and requires the parsed name to equal
        /// the variable's name, one index per dimension, and each index accepted by that
        /// dimension's IsWithinRange. Example: for Buf with one dimension, "Buf[1,2]" fails on the
        /// count, and "Buf[i]" with an INT variable i is checked as Buf's lower bound.
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName)
        {
            arrayName = string.Empty;

            if (arrayVar?.DataType is ArrayType arrayType)
            {
                var dimensionList = arrayType.DimensionList;

                if (TryGetArrayVarName(varName, out arrayName, null, dimensionList))
                {
                    if (!arrayName.Equals(arrayVar.Name, ignoreCase))
                    {
                        return false;
                    }

                    if (IndexesAmount() == dimensionList.Count())
                    {
                        for (var i = 0; i < dimensionList.Count(); i++)
                        {
                            if (!dimensionList.ElementAt(i).IsWithinRange(GetIndexAt(i)))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts one '[' before one ']' with a non-empty name in front, so "Buf[2, k]" gives name
        /// "Buf" while "[2]" fails. The index text goes through TrimAllSpace, and each
        /// comma-separated part must be an integer literal, stored as is, or an INT/DINT local or
        /// global, stored as its dimension's lower bound and flagged. arrayName stays set even when
        /// the index part fails, and every call resets arrayIndexes.
        /// </summary>
        private bool TryGetArrayVarName(string varName, out string arrayName, Variable variableHandle = null, List<Dimension> dimensionList = null)
        {
            arrayName = string.Empty;
            arrayIndexes = new List<(int, bool)>();

            if (varName != null)
            {
                // Counting both brackets rejects nested or repeated indexes such as "a[b[1]]" or
                // "m[1][2]" before any parsing.
                var contains = varName.Count(x => x.Equals('[')) == 1 && varName.Count(x => x.Equals(']')) == 1;
                var openAt = varName.IndexOf("[");
                var closeAt = varName.IndexOf("]");

                if (contains && openAt < closeAt && TryGetArrayName(varName, out arrayName))
                {
                    // 至少要成立陣列名稱有值、左方括號有找到、右方括號有找到、左方括號在右方括號之前才算成功找到陣列名稱

                    var arrayIndexWithBrackets = varName.Substring(openAt + 1, closeAt - openAt - 1);

                    if (!string.IsNullOrEmpty(arrayIndexWithBrackets))
                    {
                        // Split always yields at least one part; a trailing comma leaves an empty
                        // part that is neither a number nor a variable name, which rejects the
                        // token.
                        var indexStrings = arrayIndexWithBrackets.TrimAllSpace().Split(',').AsEnumerable();

                        if (indexStrings.Any())
                        {
                            int index;
                            int dimNo = 0;

                            foreach (var p in indexStrings)
                            {
                                if (int.TryParse(p, out index))
                                {
                                    AddArrayIndexs(index);
                                }
                                else
                                {
                                    if (IsIntVarInPouAndGlobal(p))
                                    {
                                        // A one-token search passes the whole token so dimensions
                                        // can be found from its own name; deeper in a path only
                                        // the bare name is passed and resolved as a member of
                                        // variableHandle. dimNo picks the dimension, so in "Buf[1,
                                        // k]" k takes the second dimension's lower bound.
                                        if (!TryAddVarIndex(variableHandle, dimensionList, isOneLayerSearchText ? varName : arrayName, dimNo))
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }

                                dimNo++;
                            }

                            // Each part that got here added exactly one index, so the count equals
                            // the number of comma-separated parts, which IsValidArrayString
                            // compares with the dimension count.
                            if (HasIndexes())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the text before the first '['; no '[' or one at position 0 fails, so "[3]"
        /// yields no name.
        /// </summary>
        private bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;

            if (varName != null)
            {
                int firstLeftBrackerAt = varName.IndexOf('[');

                if (firstLeftBrackerAt > 0)
                {
                    arrayName = varName.Remove(firstLeftBrackerAt);

                    return true;
                }
            }

            return false;
        }

        private bool TrySplitArrayName(string name, out List<string> splitVars)
        {
            var successfulSpilt = false;
            splitVars = null;
            if (name != null && name.Contains('['))
            {
                int firstLeftBrackerAt = name.IndexOf('[');

                if (firstLeftBrackerAt > 0)
                {
                    splitVars = new List<string>();
                    splitVars.Add(name.Substring(0, firstLeftBrackerAt));
                    splitVars.Add(name.Substring(firstLeftBrackerAt, name.Length - firstLeftBrackerAt));
                    successfulSpilt = true;
                }
            }

            return successfulSpilt;
        }

        /// <summary>
        /// Steps, actions and transitions are recognised only as derived types named STEP, ACTION
        /// or TRANSITION, ignoring case.
        /// </summary>
        private bool IsStep(BaseType type) => type is DerivedType && (type as DerivedType).Name?.Equals("STEP", ignoreCase) == true;

        private bool IsAction(BaseType type) => type is DerivedType && (type as DerivedType).Name?.Equals("ACTION", ignoreCase) == true;

        private bool IsTransition(BaseType type) => type is DerivedType && (type as DerivedType).Name?.Equals("TRANSITION", ignoreCase) == true;

        #endregion Getter

        #region Formatter

        /// <summary>
        /// For an FB-typed variable with CanShowFbInvoker and CanShowFbMember, two entries are
        /// added: the plain name, and "name (params[])" carrying inputs, outputs and
        /// InvokerFormat.COMPILER. With only the invoker flag, the plain name carries that data;
        /// with neither, one plain entry. Arrays get "name[...]", the bare name, or an index form
        /// for an indexed search, and everything else adds its name as it is.
        /// </summary>
        private void AddVariableCompletionData(List<ICompletionData> unsortData, Variable variable, CompletionDataType completionDataType, bool hideArrayExtension = false)
        {
            if (unsortData != null && variable != null)
            {
                string completeText;
                var typeName = (variable.DataType as DerivedType)?.Name;

                POU pou = null;

                if (!string.IsNullOrWhiteSpace(typeName))
                {
                    // 自訂FB名稱
                    if (programmingProject?.TryGetFbPouByName(typeName, out pou) == true)
                    {
                        var variableWorkSheet = pou?.GetVarWorkSheet()?.VariableWorkSheet;

                        var inputs = GetInputVariables(variableWorkSheet)?.Select(x => x.Name);
                        var outputs = GetOutputVariables(variableWorkSheet)?.Select(x => x.Name);

                        if (CanShowFbInvoker)
                        {
                            // 顯示Fb成員
                            if (CanShowFbMember)
                            {
                                var varDescription = GetVariableDescription(variable);

                                completeText = variable.Name;
                                unsortData.Add(new CompletionData(completeText, varDescription, completionDataType));

                                // 用戶輸入時讓system handle completed string，這個System會把completeText套用上去
                                completeText = $"{variable.Name} (params[])";

                                unsortData.Add(new CompletionData(completeText, GetVariableDescription(variable, true), completionDataType, inputs, outputs, InvokerFormat.COMPILER));
                            }
                            // 顯示Fb Invoker
                            else
                            {
                                completeText = variable.Name;
                                unsortData.Add(new CompletionData(completeText, GetVariableDescription(variable, true), completionDataType, inputs, outputs, InvokerFormat.COMPILER));
                            }
                        }
                        else
                        {
                            completeText = variable.Name;
                            unsortData.Add(new CompletionData(completeText, GetVariableDescription(variable), completionDataType));
                        }

                        // Returning here keeps an FB variable from getting another entry from the
                        // branches below.
                        return;
                    }
                }

                if (variable.DataType is ArrayType)
                {
                    // The last typed token is reparsed against this variable, which also refreshes
                    // arrayIndexes for the check below; if the token does not fit this array, the
                    // variable is left out entirely.
                    if (SearchArrayElement)
                    {
                        var dummy = string.Empty;

                        if (IsValidArrayString(SearchTextsLast, variable, out dummy))
                        {
                            // When an index came from a variable, the typed text is kept so the
                            // name survives, e.g. "Buf[k]"; literal indexes are rebuilt without
                            // spaces, so "Buf[ 1, 2 ]" becomes "Buf[1,2]".
                            if (HasVarIndexes())
                            {
                                completeText = SearchTextsLast;
                            }
                            else
                            {
                                completeText = $"{dummy}[{string.Join(",", GetIndexes())}]";
                            }
                        }
                        else
                        {
                            completeText = "";
                        }
                    }
                    else
                    {
                        completeText = (hideArrayExtension) ? variable.Name : $"{variable.Name}{ArrayVarNameExtension}";
                    }

                    if (!string.IsNullOrEmpty(completeText))
                    {
                        unsortData.Add(new CompletionData(completeText, GetVariableDescription(variable), completionDataType));
                    }
                }
                else
                {
                    completeText = variable.Name;
                    // 一般型態
                    unsortData.Add(new CompletionData(completeText, GetVariableDescription(variable), completionDataType));
                }
            }
        }

        /// <summary>
        /// Formats "[class] name : type" from VariableClass and the DataType text; an array's name
        /// part gets "[...]", and an FB variable with canShowFbInvoker shows the invoker text from
        /// GetFbInvokerDescription as its name part.
        /// </summary>
        private string GetVariableDescription(Variable variable, bool canShowFbInvoker = false)
        {
            string description = string.Empty;

            if (variable != null)
            {
                string variableName;

                // 是否為已定義FB
                if (programmingProject?.IsFbDerivedType(variable.DataType) == true && canShowFbInvoker)
                {
                    variableName = GetFbInvokerDescription(variable);
                }
                else if (variable.DataType is ArrayType)
                {
                    variableName = variable.Name + ArrayVarNameExtension;
                }
                else
                {
                    variableName = variable.Name;
                }

                // VariableClass is an enum, so its ToString gives the scope name, such as
                // VAR_INPUT, inside the brackets.
                description = string.Format("[{0}] {1} : {2}", variable.VariableClass, variableName, variable.DataType.ToString());
            }

            return description;
        }

        /// <summary>
        /// Builds "name(inputs, outputs)" from the FB's interface, with VAR_IN_OUT counted among
        /// the inputs, or "name(&lt;NULL&gt;)" when there are none; a type that is not a known FB
        /// gives an empty string.
        /// </summary>
        private string GetFbInvokerDescription(Variable variable)
        {
            string description = string.Empty;

            POU pou = null;

            var typeName = (variable.DataType as DerivedType)?.Name;

            if (!string.IsNullOrWhiteSpace(typeName))
            {
                // 自訂FB名稱
                if (programmingProject?.TryGetFbPouByName(typeName, out pou) == true)
                {
                    var variableWorkSheet = pou?.GetVarWorkSheet()?.VariableWorkSheet;

                    var inputs = GetInputVariables(variableWorkSheet);
                    var outputs = GetOutputVariables(variableWorkSheet);

                    StringBuilder descriptionBuilder = new StringBuilder(variable.Name + "(");

                    if (inputs.Any() || outputs.Any())
                    {
                        if (inputs != null && inputs.Any())
                        {
                            descriptionBuilder.Append(string.Join(", ", inputs.Select(x => x.Name).ToArray()));
                        }

                        if (outputs != null && outputs.Any())
                        {
                            descriptionBuilder.Append(", ");
                            descriptionBuilder.Append(string.Join(", ", outputs.Select(x => x.Name).ToArray()));
                        }
                    }
                    else
                    {
                        descriptionBuilder.Append("<NULL>");
                    }

                    descriptionBuilder.Append(")");

                    description = descriptionBuilder.ToString();
                }
            }

            return description;
        }

        private string GetEnumDefDescription(DataType dut)
        {
            string description = string.Empty;

            if (dut?.BaseType is EnumType)
            {
                description = "[DUT] " + dut.Name;
            }

            return description;
        }

        private string GetSfcPouDescription(POU sfcPou)
        {
            string description = string.Empty;

            if (sfcPou != null)
            {
                description = "[POU] " + sfcPou.Name;
            }

            return description;
        }

        /// <summary>
        /// Uses the same parameter layout as GetFbInvokerDescription, named after the POU and
        /// prefixed "[Method] " or "[Function] ", e.g. "[Method] Reset(Mode, Done)" for one input
        /// and one output.
        /// </summary>
        private string GetFunctionPouDescription(POU funcPou, bool isMethod = false)
        {
            string description = string.Empty;

            if (funcPou != null)
            {
                var variableWorkSheet = funcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                var inputs = GetInputVariables(variableWorkSheet);
                var outputs = GetOutputVariables(variableWorkSheet);

                StringBuilder descriptionBuilder = new StringBuilder(funcPou.Name + "(");

                if (inputs.Any() || outputs.Any())
                {
                    if (inputs.Count() > 0)
                    {
                        descriptionBuilder.Append(string.Join(", ", inputs.Select(x => x.Name).ToArray()));
                    }

                    if (outputs.Count() > 0)
                    {
                        descriptionBuilder.Append(", ");
                        descriptionBuilder.Append(string.Join(", ", outputs.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    descriptionBuilder.Append("<NULL>");
                }

                descriptionBuilder.Append(")");
                description = isMethod ? "[Method] " + descriptionBuilder.ToString() : "[Function] " + descriptionBuilder.ToString();
            }

            return description;
        }

        #endregion Formatter

        /// <summary>
        /// VAR_INPUT and VAR_IN_OUT count as inputs; a null list gives null, which the ?. calls at
        /// the call sites pass on as a null name list.
        /// </summary>
        private IEnumerable<Variable> GetInputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }

            return variables.Where(x => x.VariableClass == VarScope.VAR_INPUT || x.VariableClass == VarScope.VAR_IN_OUT);
        }

        private IEnumerable<Variable> GetOutputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }

            return variables.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
        }

        /// <summary>
        /// Only signed INT, DINT and LINT filters accept an enum-typed variable.
        /// </summary>
        private bool CanShowEnumVariable(ElementaryType elementaryType)
        {
            switch (elementaryType?.DataType)
            {
                case ElementaryDataType.INT:
                case ElementaryDataType.DINT:
                case ElementaryDataType.LINT:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The wider set of integer and bit-string types for which enum types, enum values and
        /// namespaces are offered at all.
        /// </summary>
        private bool CanShowEnumValue(ElementaryType elementaryType)
        {
            switch (elementaryType?.DataType)
            {
                case ElementaryDataType.INT:
                case ElementaryDataType.DINT:
                case ElementaryDataType.LINT:
                case ElementaryDataType.UINT:
                case ElementaryDataType.UDINT:
                case ElementaryDataType.ULINT:
                case ElementaryDataType.WORD:
                case ElementaryDataType.DWORD:
                case ElementaryDataType.LWORD:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A local of the current POU is tried first, so it hides a global of the same name.
        /// </summary>
        private bool TryGetVarInPouAndGlobal(string varName, out Variable var)
        {
            return TryGetLocalVar(varName, pouId, out var) || TryGetGlobalVar(varName, out var);
        }

        /// <summary>
        /// Only INT and DINT variables can serve as index names; any other type makes the index
        /// text invalid.
        /// </summary>
        private bool IsIntVarInPouAndGlobal(string varName)
        {
            if (TryGetVarInPouAndGlobal(varName, out Variable var))
            {
                if ((var.DataType is ElementaryType elementaryVar) &&
                    (elementaryVar.DataType == ElementaryDataType.INT || elementaryVar.DataType == ElementaryDataType.DINT))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks where the dimensions come from: a one-token search looks them up by the bracketed
        /// token's own name and falls back to dimensionList when that lookup fails; otherwise
        /// dimensionList is used when given, else the member arrayName of variableHandle. The lower
        /// bound is recorded in place of the variable's value.
        /// </summary>
        private bool TryAddVarIndex(Variable variableHandle, List<Dimension> dimensionList, string arrayName, int dimNo)
        {
            if (isOneLayerSearchText && TryGetDimsByArrayName(arrayName, out var nameDims))
            {
                if (TryAddLowBound(dimNo, nameDims))
                {
                    return true;
                }
            }
            else if (dimensionList != null)
            {
                if (TryAddLowBound(dimNo, dimensionList))
                {
                    return true;
                }
            }
            else
            {
                if (TryGetDimsByVarHandle(arrayName, variableHandle, out var handleDims))
                {
                    if (TryAddLowBound(dimNo, handleDims))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fails when dimNo is past the last dimension, so "Buf[i, j]" with int variables i and j
        /// is rejected for a one-dimensional Buf.
        /// </summary>
        private bool TryAddLowBound(int dimNo, List<Dimension> dimensionList)
        {
            if (dimNo >= dimensionList.Count())
            {
                return false;
            }

            AddVarArrayIndexs(dimensionList[dimNo].Lower);

            return true;
        }

        /// <summary>
        /// Needs the same single-bracket shape as TryGetArrayVarName, then resolves the name as a
        /// local or global and returns its dimensions only if that variable is an array.
        /// </summary>
        private bool TryGetDimsByArrayName(string varName, out List<Dimension> dimensions)
        {
            dimensions = null;

            if (!string.IsNullOrEmpty(varName))
            {
                var lefta = varName.Count(x => x.Equals('['));
                var right = varName.Count(x => x.Equals(']'));
                var openAt = varName.IndexOf("[");
                var closeAt = varName.IndexOf("]");

                //先確定此varName有完整的陣列結構
                if (lefta != 1 || right != 1 || openAt >= closeAt)
                {
                    return false;
                }

                //確認之後拿陣列名稱(前面部分)，再尋找符合的變數
                if (TryGetArrayName(varName, out var arrayName))
                {
                    if (TryGetVarInPouAndGlobal(arrayName, out var variable))
                    {
                        if (variable.DataType is ArrayType arrayType)
                        {
                            dimensions = arrayType.DimensionList;
                        }
                    }
                }
            }

            return dimensions != null;
        }

        /// <summary>
        /// Resolves varName one level below varHandle and returns its dimensions when it is an
        /// array.
        /// </summary>
        private bool TryGetDimsByVarHandle(string varName, Variable varHandle, out List<Dimension> dimensionList)
        {
            dimensionList = null;

            if (TryGetNextVarInVariable(varName, varHandle, out var variable))
            {
                if (variable.DataType is ArrayType arrayType)
                {
                    dimensionList = arrayType.DimensionList;
                }
            }

            return dimensionList != null;
        }

        /// <summary>
        /// Only the first token of a path is looked up by name; deeper tokens get null, so their
        /// dimensions come through the parent variable.
        /// </summary>
        private List<Dimension> GetLayerDims(int layer, string token)
        {
            List<Dimension> dimensionList = null;

            if (layer == 0)
            {
                TryGetDimsByArrayName(token, out dimensionList);
            }

            return dimensionList;
        }

        /// <summary>
        /// A literal index, flagged false.
        /// </summary>
        private void AddArrayIndexs(int index)
        {
            arrayIndexes.Add((index, false));
        }

        /// <summary>
        /// An index taken from a variable name, flagged true so the formatter keeps the typed text.
        /// </summary>
        private void AddVarArrayIndexs(int index)
        {
            arrayIndexes.Add((index, true));
        }

        private IEnumerable<int> GetIndexes()
        {
            return arrayIndexes.Select(x => x.Item1);
        }

        /// <summary>
        /// Callers compare IndexesAmount with the dimension count first, so i stays within the list
        /// here.
        /// </summary>
        private int GetIndexAt(int i)
        {
            return GetIndexes()?.ElementAt(i) ?? 0;
        }

        private int IndexesAmount()
        {
            return GetIndexes()?.Count() ?? 0;
        }

        private bool HasIndexes()
        {
            return GetIndexes()?.Any() ?? false;
        }

        /// <summary>
        /// True when any index came from a variable name; a null list gives false.
        /// </summary>
        private bool HasVarIndexes()
        {
            return arrayIndexes?.Any(x => x.Item2) ?? false;
        }
        #endregion private
        #endregion Methods
    }
}
