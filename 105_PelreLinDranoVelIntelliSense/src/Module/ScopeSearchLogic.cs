/*
 * Builds code-completion lists for a dotted prefix typed inside one POU, returning variables, enum
 * values and PROGRAM POUs whose types fit a set of target types. TryGetMatchedItems splits the
 * prefix on dots. A single segment is prefix-matched against global variables and PROGRAM POUs. A
 * longer chain is walked segment by segment by TryGetVariables_Upper2Layers: a local or global
 * variable, enum type or PROGRAM POU at the root, then members of function blocks, structs,
 * unions, arrays and SFC usage lists. The last segment is prefix-matched and filtered by type.
 * Type checks recurse through the HasMatchedTypeIn* helpers into FB interfaces, struct and union
 * bodies, array element types and enums. The two trie managers are shared objects, so every search
 * sets their options and search text again before reading MatchedTrieNodes.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    /// <summary>
    /// Acts as one search strategy of the SearchLogicBase family and exposes the FB display flags
    /// through ICanShowFbMember; the flags change both which members are reachable and how function
    /// block instances are rendered.
    /// </summary>
    public class ScopeSearchLogic : SearchLogicBase, ICanShowFbMember
    {
        /// <summary>
        /// Trie over global variables, always queried with SearchAllOption set to true; it stays
        /// null when no IntelliSense function was given.
        /// </summary>
        private readonly GlobalTrieManager globalTrieManager;
        /// <summary>
        /// Trie over the variables of one POU, selected through CurrentPouId and queried with
        /// SearchAllOption set to false.
        /// </summary>
        private readonly PouTrieManager pouTrieManager;
        /// <summary>
        /// Supplies PROGRAM POUs by name and list, the POU for a global id, and the FB POU used to
        /// build invoker entries.
        /// </summary>
        private readonly PouManager pouManager;
        /// <summary>
        /// Used only for enum questions (IsEnumDefined, TryGetDut); struct, union and FB questions
        /// go through programmingProject instead.
        /// </summary>
        private readonly DutManager dutManager;
        private readonly GlobalVarManager globalVarManager;
        /// <summary>
        /// Resolves FB derived types, FB POUs by name, and struct and union DUT definitions; every
        /// use is guarded with ?. so a null project makes those lookups report no match.
        /// </summary>
        private readonly ProgrammingProject programmingProject;
        /// <summary>
        /// Id of the POU being edited; root-level local variable lookups in
        /// TryGetVariables_Upper2Layers are made against this POU.
        /// </summary>
        private readonly Guid pouId;
        /// <summary>
        /// When true, FB instances get invoker-style completion entries that carry input and output
        /// parameter lists; see AddVariableCompletionData.
        /// </summary>
        public bool CanShowFbInvoker { get; set; }
        /// <summary>
        /// Taken from the IntelliSense function; when false, members of FB instances are not listed
        /// and an FB-typed variable never counts as a type match in HasMatchedTypeInDerived.
        /// </summary>
        public bool CanShowFbMember { get; set; }
        /// <summary>
        /// Get-only with an initializer of true, so IsVisibleFbMember always treats VAR members as
        /// visible unless the FB POU is forever-locked.
        /// </summary>
        public bool CanShowFbVarMember { get; } = true;
        /// <summary>
        /// Appended to array names in list text and descriptions, so a variable named arr is shown
        /// as arr[...].
        /// </summary>
        private readonly string ArrayVarNameExtension = "[...]";
        /// <summary>
        /// Name of the synthetic variable built by TryGetEnumAsVar; TryGetValuesInEnum expands enum
        /// values only for a variable carrying this name, so an ordinary variable of an enum type
        /// does not list the type's values.
        /// </summary>
        private readonly string fakeEnumVariableName = "FakeEnumVariable";
        /// <summary>
        /// Copies the managers and the FB member flag from the IntelliSense function and configures
        /// both tries for this POU; pouId is stored whether or not the function was supplied.
        /// </summary>
        public ScopeSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId)
        {
            // Without an IntelliSense function every manager stays null. The lookups check
            // for null and then find nothing.
            if (intelliSenseFunction != null)
            {
                this.CanShowFbMember = intelliSenseFunction.CanShowFbMember;
                this.globalTrieManager = intelliSenseFunction.GlobalTrieManager;
                this.pouTrieManager = intelliSenseFunction.PouTrieManager;
                this.pouManager = intelliSenseFunction.PouManager;
                this.dutManager = intelliSenseFunction.DutManager;
                this.globalVarManager = intelliSenseFunction.GlobalVarManager;
                this.programmingProject = intelliSenseFunction.ProgrammingProject;
                // The global trie searches everything while the POU trie is limited to the current
                // POU; TryGetGlobalVars and TryGetLocalVars set these again on each call because
                // the managers are shared.
                this.globalTrieManager.SearchAllOption = true;
                this.pouTrieManager.SearchAllOption = false;
                this.pouTrieManager.CurrentPouId = pouId;
            }
            this.pouId = pouId;
        }

        /// <summary>
        /// 取得符合的成員變數
        /// </summary>
        /// <param name="prefix">成員變數</param>
        /// <param name="targetTypes">需求的變數類型</param>
        /// <param name="matchedItems">回傳結果</param>
        /// <returns>成功或失敗</returns>
        public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
        {
            // The requested types are expanded once here, and only the expanded set is passed down
            // to every matching helper.
            IEnumerable<BaseType> extargetTypes = IspTargetTypesFactory.GetExtendTypes(targetTypes);
            // A null list gets no work at all and false is returned.
            if (matchedItems != null)
            {
                // Earlier contents are discarded first, so a call that returns false still leaves
                // the caller with an empty list.
                matchedItems.Clear();
                /// 若prefix中含有.. 就回傳錯誤
                Regex regex = new Regex("(\\.\\.)");
                if (regex.IsMatch(prefix))
                {
                    // For example "a..b" stops here with the list already cleared.
                    return false;
                }
                /// 計算prefix中含有'.'的個數
                string[] prefixSplittedByDot = prefix.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // A trailing dot, or a prefix with no segments at all, gets an empty last segment,
                // and an empty prefix later lists every member. Traces: "motor." splits to
                // ["motor"] and becomes ["motor",""]; "" splits to nothing and becomes [""]; "mot"
                // stays ["mot"]. Because empty entries are removed, ".a" is treated like "a".
                if ((prefixSplittedByDot.Any() && prefix[prefix.Length - 1] == '.') || (!prefixSplittedByDot.Any()))
                {
                    Array.Resize(ref prefixSplittedByDot, prefixSplittedByDot.Length + 1);
                    prefixSplittedByDot[prefixSplittedByDot.Length - 1] = "";
                }

                // One segment means a root-level search; two or more means a member chain walk.
                int layerCount = prefixSplittedByDot.Length;
                /// 加入Global Variable、Local Variable、PROGRAM POU的結果
                if (layerCount == 1)
                {
                    // Globals are added before PROGRAM POUs, so globals come first in the list
                    // shown to the user.
                    string varName = prefixSplittedByDot[0];
                    this.TryGetMatchedItemsInGlobalVars(varName, extargetTypes, ref matchedItems);
                    this.TryGetMatchedItemsInProgramPous(varName, extargetTypes, ref matchedItems);
                    // The result depends only on whether either search added anything; the two
                    // helpers' own return values are not used here.
                    if (matchedItems.Any())
                    {
                        return true;
                    }
                }
                else if (layerCount > 1) /// 加入Global Variable、Local Variable、PROGRAM POU的上兩層的結果
                {
                    // matchedItems is passed as out, so the caller's variable is replaced with the
                    // list built by the helper instead of being filled in place.
                    if (this.TryGetMatchedItems_Upper2Layers(prefixSplittedByDot, extargetTypes, out matchedItems))
                    {
                        return true;
                    }
                }
            }
            // Reached when the list is null, the prefix contains "..", or nothing matched.
            return false;
        }
        /// <summary>
        /// Reports whether the typed name resolves to exactly one completion item whose text
        /// matches it, searching with the elementary and SFC types from the base class.
        /// </summary>
        public override bool IsMemberStringExisted(string varName)
        {
            string varStr = varName;
            List<ICompletionData> tempRes = new List<ICompletionData>();
            IEnumerable<BaseType> types = GetElementaryAndSfcTypes();
            // Only an undotted name has its index stripped, so "arr[2]" is searched as "arr";
            // dotted chains keep their indexes because each segment is checked against the array
            // bounds during the chain walk.
            if (varName.Split('.').Count() == 1 && TryGetArrayVarName(varStr, out string arrayName, out List<int> indexes))
            {
                varName = arrayName;
            }
            // Exactly one item is required. Prefix matching can break this: typing Motor when
            // Motor and Motor1 both exist yields two items and false. An FB instance shown with
            // both a plain and a (params[]) entry also yields two.
            if (TryGetMatchedItems(varName, types, ref tempRes) && tempRes.Count == 1)
            {
                // Count is 1 here, so FirstOrDefault returns that single item.
                string faceStrName = tempRes.FirstOrDefault().Text;
                string faceVarName = varName;
                // The typed name is reduced with the base-class truncation helpers; the same "["
                // truncation is then applied to the item text, so an array entry whose text ends
                // in [...] is compared on the same footing as the typed name.
                TryTruncateBeforeSubstring(".", ref faceVarName);
                TryTruncateAfterSubstring("[", ref faceVarName);
                TryTruncateAfterSubstring("[", ref faceStrName);

                // Only an equal pair, compared with the Equals extension taking true, confirms the
                // member exists.
                if (faceVarName.Equals(faceStrName, true))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 取得符合的常用全域變數
        /// </summary>
        /// <param name="varName">全域變數名稱</param>
        /// <param name="types">型態</param>
        /// <param name="matchedItems">回傳結果</param>
        /// <returns>成功或失敗</returns>
        private bool TryGetMatchedItemsInGlobalVars(string varName, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            // Candidates come from the global trie by prefix, with hidden variables already
            // removed there.
            if (this.TryGetGlobalVars(varName, out List<Variable> srcVars))
            {
                foreach (var variable in srcVars)
                {
                    // A global is kept when its type fits any target type; IsHidden is checked
                    // again here as well.
                    if (types.Any(x => this.HasMatchedTypeInVariable(variable, x)) && !variable.IsHidden)
                    {
                        // If any target is an array type, the name is shown without the [...]
                        // suffix.
                        bool hideArrayExtension = types.Any(x => x is ArrayType);
                        this.AddVariableCompletionData(matchedItems, variable, CompletionDataType.GlobalVariable, hideArrayExtension);
                    }
                    
                }
                // This tests the whole shared list, so items added before this call also count
                // toward true.
                if (matchedItems.Any())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得符合的Program POU
        /// </summary>
        /// <param name="varName">POU名稱</param>
        /// <param name="types">的型態</param>
        /// <param name="matchedItems">回傳結果</param>
        /// <returns>成功或失敗</returns>
        private bool TryGetMatchedItemsInProgramPous(string varName, IEnumerable<BaseType> types, ref List<ICompletionData> matchedItems)
        {
            // TryGetProgramPous has already applied both the name prefix and the type test, so
            // every POU returned here is added.
            if (this.TryGetProgramPous(varName, types, out List<POU> prgPous))
            {
                foreach (var pou in prgPous)
                {
                    CompletionDataType completionDataType;
                    // The completion kind follows the POU's language; SFC and every language other
                    // than ST, LD and FBD fall to the default FbPou kind.
                    switch (pou.CodeLanguage)
                    {
                        case ProgrammingLanguage.ST:
                            completionDataType = CompletionDataType.STProgramPou;
                            break;
                        case ProgrammingLanguage.LD:
                            completionDataType = CompletionDataType.LDProgramPou;
                            break;
                        case ProgrammingLanguage.FBD:
                            completionDataType = CompletionDataType.FBDProgramPou;
                            break;
                        default:
                            completionDataType = CompletionDataType.FbPou;
                            break;
                    }
                    // The description is "[POU] " followed by the POU name.
                    matchedItems.Add(new CompletionData(pou.Name, GetProgramPouDescription(pou), completionDataType));
                }
                // Like the global search, this checks the whole list, so globals added earlier
                // also make this return true.
                if (matchedItems.Any())
                {
                    return true;
                }
            }
                    
            return false;
        }
        /// <summary>
        /// 取得符合的local variables上兩層的結果
        /// </summary>
        /// <param name="searchText">目前前綴詞，一個陣列一個陣列元素</param>
        /// <param name="types">原函數呼叫端傳進來想搜尋的型態</param>
        /// <param name="matchedItems">在某些情況下會出現回傳true但回傳的IEnumerable是空的，因此需要細分需求是否符合所以回傳兩個值</param>
        /// <returns>表示是否有發現上兩層需求的變數，不一定有回傳IEnumerable，取決於需求是否符合不同情況下，需要判斷結果</returns>
        private bool TryGetMatchedItems_Upper2Layers(IEnumerable<string> searchText, IEnumerable<BaseType> types, out List<ICompletionData> matchedItems)
        {
            // A new list is always created, so the caller sees an empty list when false is
            // returned.
            matchedItems = new List<ICompletionData>();
            bool showTransition = true;      //明確表示要搜尋transition，因為如果不搜尋的話會差別無法得知搜尋結果為null的原因為真的沒變數或是真的不想搜尋。
                                             //因此在沒有搜尋到transition時，isp會出現兩個空白&在搜尋transition時，無法出現STEP變數。
            if (this.TryGetVariables_Upper2Layers(searchText, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues, showTransition))
            {
                // Enum values take precedence: when the chain ended in enum values only they are
                // filtered, otherwise the variables are.
                if (enumValues != null && enumValues.Any())
                {
                    // Enum values pass only when a SINT, INT or DINT target is requested.
                    if (this.FilterTypesInEnumValues(enumValues, types, out matchedItems))
                    {
                        return true;
                    }
                }
                else
                {
                    // Members are bucketed by type and rendered as completion items.
                    if (this.FilterTypesInVars(variables, types, out matchedItems))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 取得符合的local variables上兩層的結果
        /// </summary>
        /// <param name="searchText">目前前綴詞，一個陣列一個陣列元素</param>
        /// <returns>表示是否有發現上兩層需求的變數，不一定有回傳IEnumerable，取決於需求是否符合不同情況下，需要判斷結果</returns>
        private bool TryGetVariables_Upper2Layers(IEnumerable<string> searchText, out IEnumerable<Variable> variables,
                                                    out IEnumerable<EnumValue> enumValues, bool onlyShowUsedTransition = false)
        {
            variables = null;
            enumValues = null;
            Variable tempVar = null;
            POU prgPou = null;
            bool isArray = false;
            string layerText, varName, arrayName;
            // Callers pass two or more segments; a single segment falls straight to false.
            int layerCount = searchText.Count();
            if (layerCount > 1)
            {
                for (int curLayer = 0; curLayer < layerCount; curLayer++)
                {
                    layerText = searchText.ElementAt(curLayer);
                    // Each segment may carry an index such as "arr[1]"; the bare name is used for
                    // lookup and isArray records that the index must be checked against the
                    // variable's bounds.
                    if (this.TryGetArrayVarName(layerText, out arrayName, out List<int> indexes))
                    {
                        varName = arrayName;
                        isArray = true;
                    }
                    else
                    {
                        varName = layerText;
                        isArray = false;
                    }
                    // Last segment: collect members by prefix instead of resolving an exact name.
                    if (curLayer == searchText.Count() - 1)
                    {
                        if (tempVar != null)
                        {
                            // Members of a derived type are tried first. CanShowFbMember is passed
                            // as the FB switch, so with it false an FB instance lists nothing
                            // while struct, union and enum members are still tried.
                            if (this.TryGetVarsInDerived(varName, tempVar, out variables, out enumValues, CanShowFbMember))
                            {
                                return true;
                            }
                            else if ((!isArray || IsValidArrayString(layerText, tempVar)) && TryGetVarsInArray(varName, tempVar, out variables, out enumValues))
                            {
                                return true;
                            }
                        }
                        else if (tempVar == null && prgPou != null && this.TryGetVarsInPrgPou(varName, prgPou, out variables))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Root segment. Because && binds tighter than ||, each lookup is paired
                        // with its own index check: a local with a bad index falls through to a
                        // global of the same name, and then to an enum type name.
                        if (tempVar == null && prgPou == null)
                        {
                            if (this.TryGetLocalVar(varName, this.pouId, out tempVar) && (!isArray || IsValidArrayString(layerText, tempVar))
                                || this.TryGetGlobalVar(varName, out tempVar) && (!isArray || IsValidArrayString(layerText, tempVar))
                                || this.TryGetEnumAsVar(varName, out tempVar))
                            {
                                continue;
                            }
                            else if (this.TryGetProgramPou(varName, out prgPou))
                            {
                                continue;
                            }
                        }
                        else if (tempVar == null && prgPou != null)
                        {
                            // SFC lookup comes first; it returns false for non-SFC POUs, which
                            // then go to the plain interface lookup.
                            if (this.TryGetNextVarInSfcPou(varName, prgPou, out tempVar))
                            {
                                continue;
                            }
                            else if (this.TryGetNextVarInProgPou(varName, prgPou, out tempVar))
                            {
                                continue;
                            }
                        }
                        else if (tempVar != null)
                        {
                            // Descend one level into an array element or derived type member,
                            // checking any index against the new variable's bounds.
                            if (this.TryGetNextVarInVariable(varName, tempVar, out tempVar)
                                && (!isArray || IsValidArrayString(layerText, tempVar)))
                            {
                                continue;
                            }
                        }
                        // Any intermediate segment that cannot be resolved ends the walk, so
                        // "unknown.x" yields nothing.
                        return false;
                    }
                }
            }
            // Reached when fewer than two segments were given or the last segment matched no
            // members.
            return false;
        }
        /// <summary>
        /// 從多個變數當中過濾型態，此函數目前只能取得Elementary、Derived、Array，其它型態暫其忽略。
        /// </summary>
        private bool FilterTypesInVars(IEnumerable<Variable> srcVars, IEnumerable<BaseType> filterTypes,
                                    out List<ICompletionData> matchedItems)
        {
            bool hasMatchedItem = false;
            matchedItems = new List<ICompletionData>();
            // Each bucket drops a later variable whose name equals one already present, so a
            // variable matched by several filter types appears once per bucket.
            List<Variable> elementaryTypeVars = new List<Variable>();
            List<Variable> fbTypeVars = new List<Variable>();
            List<Variable> structTypeVars = new List<Variable>();
            List<Variable> unionTypeVars = new List<Variable>();
            List<Variable> enumTypeVars = new List<Variable>();
            List<Variable> arrayTypeVars = new List<Variable>();
            foreach (var type in filterTypes)
            {
                // An elementary target fills every bucket. Trace for target INT: cnt : INT goes to
                // elementary; an FB or struct instance with a visible INT member goes to FB or
                // struct; a variable of an enum type goes to enum; ARRAY OF INT goes to array.
                if (type is ElementaryType)
                {
                    ElementaryDataType elementaryDataType = (type as ElementaryType).DataType;
                    this.AddVarsWithoutDuplicate(elementaryTypeVars, srcVars.Where(x =>
                                            {
                                                if (!(x.DataType is ElementaryType elementaryVarType))
                                                {
                                                    return false;
                                                }
                                                return elementaryVarType.DataType == elementaryDataType;
                                            }));
                    this.AddVarsWithoutDuplicate(fbTypeVars, srcVars.Where(x => this.HasMatchedTypeInFunctionBlock(x.DataType, type)));
                    this.AddVarsWithoutDuplicate(structTypeVars, srcVars.Where(x => this.HasMatchedTypeInStruct(x.DataType, type)));
                    this.AddVarsWithoutDuplicate(unionTypeVars, srcVars.Where(x => this.HasMatchedTypeInUnion(x.DataType, type)));
                    this.AddVarsWithoutDuplicate(enumTypeVars, srcVars.Where(x => this.HasMatchedTypeInEnum(x.DataType, type)));
                    this.AddVarsWithoutDuplicate(arrayTypeVars, srcVars.Where(x => this.HasMatchedTypeInArray(x.DataType, type)));
                }
                else if (type is DerivedType)
                {
                    List<Variable> addFbTypeVars = new List<Variable>();
                    addFbTypeVars.AddRange(srcVars.Where(x => this.HasMatchedTypeInFunctionBlock(x.DataType, type)));
                    foreach (var var in addFbTypeVars)
                    {
                        if (fbTypeVars.Any(x => x.Name.Equals(var.Name, true)))
                        {
                            continue;
                        }
                        fbTypeVars.Add(var);
                    }
                    List<Variable> addStructTypeVars = new List<Variable>();
                    addStructTypeVars.AddRange(srcVars.Where(x => this.HasMatchedTypeInStruct(x.DataType, type)));
                    foreach (var var in addStructTypeVars)
                    {
                        if (structTypeVars.Any(x => x.Name.Equals(var.Name, true)))
                        {
                            continue;
                        }
                        structTypeVars.Add(var);
                    }
                    List<Variable> addUnionTypeVars = new List<Variable>();
                    addUnionTypeVars.AddRange(srcVars.Where(x => this.HasMatchedTypeInUnion(x.DataType, type)));
                    foreach (var var in addUnionTypeVars)
                    {
                        if (unionTypeVars.Any(x => x.Name.Equals(var.Name, true)))
                        {
                            continue;
                        }
                        unionTypeVars.Add(var);
                    }
                }
                else if (type is ArrayType)
                {
                    this.AddVarsWithoutDuplicate(arrayTypeVars, srcVars.Where(x => this.HasMatchedTypeInArray(x.DataType, type)));
                }
            }
            // Everything except arrays is emitted with the LocalVariable kind, even when the
            // candidates came from FB, struct or union members.
            if (elementaryTypeVars.Any())
            {
                foreach (var var in elementaryTypeVars)
                {
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.LocalVariable, false);
                }
                hasMatchedItem = true;
            }
            if (fbTypeVars.Any())
            {
                foreach (var var in fbTypeVars)
                {
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.LocalVariable, false);
                }
                hasMatchedItem = true;
            }
            if (structTypeVars.Any())
            {
                foreach (var var in structTypeVars)
                {
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.LocalVariable, false);
                }
                hasMatchedItem = true;
            }
            if (unionTypeVars.Any())
            {
                foreach (var var in unionTypeVars)
                {
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.LocalVariable, false);
                }
                hasMatchedItem = true;
            }
            if (enumTypeVars.Any())
            {
                foreach (var var in enumTypeVars)
                {
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.LocalVariable, false);
                }
                hasMatchedItem = true;
            }
            if (arrayTypeVars.Any())
            {
                foreach (var var in arrayTypeVars)
                {
                    // Recomputed for each variable but constant for the call: any array target
                    // hides the [...] suffix.
                    bool hideArrayExtension = filterTypes.Any(x => x is ArrayType);
                    this.AddVariableCompletionData(matchedItems, var, CompletionDataType.ArrayVariable, hideArrayExtension);
                }
                hasMatchedItem = true;
            }
            // True when at least one bucket was non-empty.
            return hasMatchedItem;
        }

        /// <summary>
        /// Enum values are listed only when a SINT, INT or DINT target is requested; for any other
        /// targets the list stays empty and false is returned.
        /// </summary>
        private bool FilterTypesInEnumValues(IEnumerable<EnumValue> src, IEnumerable<BaseType> filterTypes, out List<ICompletionData> matchedItems)
        {
            matchedItems = new List<ICompletionData>();
            IEnumerable<ElementaryType> elementaryTypes = filterTypes.OfType<ElementaryType>();
            if (elementaryTypes.Any())
            {
                if (elementaryTypes.Any(x => x.DataType == ElementaryDataType.SINT ||
                                            x.DataType == ElementaryDataType.INT ||
                                        x.DataType == ElementaryDataType.DINT))
                {
                    foreach (var esrc in src)
                    {
                        // Each value is described with its name and number, e.g. a value Red with
                        // ItemValue 2 becomes "[Enum Value] Red(2)"; GetValueOrDefault supplies
                        // the default when ItemValue has no value.
                        matchedItems.Add(new CompletionData(esrc.Name, string.Format("[Enum Value] {0}({1})",
                                                            esrc.Name, esrc.ItemValue.GetValueOrDefault()), CompletionDataType.EnumVariable));
                    }
                }
            }
            if (matchedItems.Any())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Appends items from src whose names are not yet in dest, compared with the Equals
        /// extension taking true; the first variable with a given name wins, and a null dest or src
        /// makes this a no-op.
        /// </summary>
        private void AddVarsWithoutDuplicate(List<Variable> dest, IEnumerable<Variable> src)
        {
            if (dest != null && src != null)
            {
                foreach (var item in src)
                {
                    if (dest.Any(x => x.Name.Equals(item.Name, true)))
                    {
                        continue;
                    }
                    dest.Add(item);
                }
            }
        }
        /// <summary>
        /// 取得符合的Derived types，包含FB、Struct
        /// </summary>
        /// <param name="prefix">Derived type前綴名稱</param>
        /// <param name="src">Derived Type Variable</param>
        /// <param name="variables">回傳結果</param>
        /// <returns>成功或失敗，當成功時，<see cref="variables"/> 不為null，否則 <see cref="variables"/> 為null</returns>
        private bool TryGetVarsInDerived(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues, bool canSearchInFbPou = true)
        {
            variables = null;
            enumValues = null;
            if (src != null)
            {
                if (canSearchInFbPou && this.TryGetVarsInFunctionBlock(prefix, src, out variables))
                {
                    return true;
                }
                if (this.TryGetVarsInStruct(prefix, src, out variables))
                {
                    return true;
                }
                if (this.TryGetVarsInUnion(prefix, src, out variables))
                {
                    return true;
                }
                if (this.TryGetValuesInEnum(prefix, src, out enumValues))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得符合的Function Block，Function Block不在Project.FbTree當中
        /// </summary>
        /// <param name="prefix">FB Name</param>
        /// <param name="src">FB Variable</param>
        /// <param name="variables">回傳結果</param>
        /// <returns>成功或失敗，當成功時，<see cref="variables"/> 不為null，否則 <see cref="variables"/> 為null</returns>
        private bool TryGetVarsInFunctionBlock(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string fbTypeName = (src.DataType as DerivedType).Name;
                POU pou = null;
                if (this.programmingProject?.IsFbDerivedType(src.DataType) == true && this.programmingProject.TryGetFbPouByName(fbTypeName, out pou))
                {
                    var visibleMembers = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet
                                        .Where(x => IsVisibleFbMember(x, pou.ForeverLock));
                    // A blank or whitespace prefix, which a trailing dot produces, lists every
                    // visible non-hidden member.
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = visibleMembers.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = visibleMembers.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden).ToList();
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
        /// 取得符合的Struct，Struct不在Project.DutTree當中
        /// </summary>
        /// <param name="prefix">Struct Name</param>
        /// <param name="src">Struct Variable</param>
        /// <param name="variables">回傳結果</param>
        /// <returns>成功或失敗，當成功時，<see cref="variables"/> 不為null，否則 <see cref="variables"/> 為null</returns>
        private bool TryGetVarsInStruct(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string structTypeName = (src.DataType as DerivedType).Name;
                DataType structType = null;
                if (this.programmingProject?.IsStructDefined(structTypeName) == true && this.programmingProject.TryGetDut(structTypeName, out structType))
                {
                    // IsStructDefined has confirmed the DUT is a struct, which the cast to
                    // StructType depends on.
                    var structVariables = (structType.BaseType as StructType).StructBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = structVariables.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = structVariables.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden).ToList();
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
        /// 取得符合的Union，Union不在Project.DutTree當中
        /// </summary>
        /// <param name="prefix">Union Name</param>
        /// <param name="src">Union Variable</param>
        /// <param name="variables">回傳結果</param>
        /// <returns>成功或失敗，當成功時，<see cref="variables"/> 不為null，否則 <see cref="variables"/> 為null</returns>
        private bool TryGetVarsInUnion(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType)
            {
                string unionTypeName = (src.DataType as DerivedType).Name;
                DataType unionType = null;
                if (this.programmingProject?.IsUnionDefined(unionTypeName) == true && this.programmingProject.TryGetDut(unionTypeName, out unionType))
                {
                    var unionVariables = (unionType.BaseType as UnionType).UnionBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = unionVariables.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = unionVariables.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden).ToList();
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
        /// Lists values of an enum type named by the synthetic variable's DerivedType, filtered by
        /// prefix ignoring case; any other variable name returns false at once. Trace "Color.R":
        /// Color becomes the synthetic variable and values of Color starting with R are returned.
        /// </summary>
        private bool TryGetValuesInEnum(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;
            if (src.Name.Equals(this.fakeEnumVariableName, true) && src.DataType is DerivedType)
            {
                string enumTypeName = (src.DataType as DerivedType).Name;
                DataType enumType = null;
                if (this.dutManager?.IsEnumDefined(enumTypeName) == true && this.dutManager.TryGetDut(enumTypeName, out enumType))
                {
                    var enumValues = (enumType.BaseType as EnumType).EnumBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        enumvalues = enumValues.ToList();
                    }
                    else
                    {
                        enumvalues = enumValues.Where(x => x.Name.StartsWith(prefix, true, null)).ToList();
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
        /// 取得陣列內容的變數
        /// </summary>
        private bool TryGetVarsInArray(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues)
        {
            variables = null;
            enumValues = null;
            if (src.DataType is ArrayType)
            {
                BaseType arrayElementType = (src.DataType as ArrayType).BaseType;
                if (arrayElementType is DerivedType)
                {
                    if (this.TryGetVarsInDerived(prefix, new Variable("fakeVariable", arrayElementType, src.VariableClass), out variables, out enumValues, CanShowFbMember))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Prefix match over a PROGRAM POU's interface, hidden members excluded; an empty prefix
        /// from "Prg1." matches every non-hidden member.
        /// </summary>
        private bool TryGetVarsInPrgPou(string prefix, POU prgPou, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (prgPou != null)
            {
                List<Variable> matchedVariables = new List<Variable>();
                var pouIFC = prgPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                matchedVariables.AddRange(pouIFC.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden));
                if (matchedVariables.Any())
                {
                    variables = matchedVariables;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得下層SFC的變數，在此函數中WinCC畫面變數=ACTION變數=TRANSITION變數=STEP變數=SFC用到的自訂變數，
        ///因為其變數相當於SFC POU自身的變數
        /// </summary>
        private bool TryGetNextVarInSfcPou(string varName, POU sfcPou, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && sfcPou != null && sfcPou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                var pouIFC = sfcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                List<Variable> sfcUsageList = new List<Variable>();
                IEnumerable<Variable> stepVars = new List<Variable>();
                IEnumerable<Variable> actionVars = new List<Variable>();
                IEnumerable<Variable> transVars = new List<Variable>();

                var winCCVars = pouIFC.Where(x => !this.IsStep(x.DataType));  //此函數需要辨識出來的WinCC sfc變數不能有STEP變數
                if (sfcPou.TryGetSFCUsageList(out sfcUsageList))
                {
                    // These three queries are lazy and are evaluated only when the name checks
                    // below run.
                    stepVars = sfcUsageList.Where(x => this.IsStep(x.DataType));
                    actionVars = sfcUsageList.Where(x => this.IsAction(x.DataType));
                    transVars = sfcUsageList.Where(x => this.IsTransition(x.DataType));
                }
                if (winCCVars.Any(x => x.Name.Equals(varName, true)))
                {
                    dest = winCCVars.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
                else if (stepVars.Any(x => x.Name.Equals(varName, true)))
                {
                    dest = stepVars.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
                else if (actionVars.Any(x => x.Name.Equals(varName, true)))
                {
                    dest = actionVars.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
                else if (transVars.Any(x => x.Name.Equals(varName, true)))
                {
                    dest = transVars.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 取得非SFC POU變數
        /// </summary>
        private bool TryGetNextVarInProgPou(string varName, POU prgPou, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && prgPou != null)
            {
                ObservableCollection<Variable> pouIFC = prgPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                if (pouIFC.Any(x => x.Name.Equals(varName, true)))
                {
                    dest = pouIFC.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得下個層級的變數
        /// </summary>
        private bool TryGetNextVarInVariable(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                if (this.TryGetNextVarInArray(varName, src, out dest))
                {
                    return true;
                }
                else if (src.DataType is DerivedType && this.TryGetNextVarInDerived(varName, src.DataType as DerivedType, out dest))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得下個層級的陣列變數
        /// </summary>
        private bool TryGetNextVarInArray(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType arrayTargetType = null;
                if (src.DataType is ArrayType && (src.DataType as ArrayType).BaseType is DerivedType)
                {
                    arrayTargetType = (src.DataType as ArrayType).BaseType as DerivedType;
                }
                if (arrayTargetType != null && this.TryGetNextVarInDerived(varName, arrayTargetType, out dest))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得下個層級的衍生型態變數，期中衍生型態又分為FB、Struct、Union、Enum(AnyOrderedEnum、AnyBitType)
        ///但只有實作與處理FB與Struct、Union
        /// </summary>
        private bool TryGetNextVarInDerived(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DerivedType temp = null;
                if (src != null)
                {
                    temp = src;
                }
                if (temp != null)
                {
                    if (this.programmingProject?.IsFbDerivedType(temp) == true)
                    {
                        return this.TryGetNextVarInFunctionBlock(varName, temp, out dest);
                    }
                    else if (this.programmingProject?.IsStructDefined(temp?.ToString()) == true)
                    {
                        return this.TryGetNextVarInStruct(varName, temp, out dest);
                    }
                    else if (this.programmingProject?.IsUnionDefined(temp?.ToString()) == true)
                    {
                        return this.TryGetNextVarInUnion(varName, temp, out dest);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The FB POU is found by type name; the name must belong to a member allowed by
        /// IsVisibleFbMember under the POU's ForeverLock, and dest is then the first non-hidden
        /// variable with that name.
        /// </summary>
        private bool TryGetNextVarInFunctionBlock(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                POU fbPou = null;
                if (this.programmingProject?.TryGetFbPouByName(src.Name, out fbPou) == true)
                {
                    ObservableCollection<Variable> variables = fbPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                    if (variables.Where(x => IsVisibleFbMember(x, fbPou.ForeverLock)).Any(x => x.Name.Equals(varName, true) && !x.IsHidden))
                    {
                        dest = variables.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Requires the DUT to exist and to be a struct before its body is searched by exact name
        /// for a non-hidden member.
        /// </summary>
        private bool TryGetNextVarInStruct(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DataType structType = null;
                if (this.programmingProject?.TryGetDut(src.Name, out structType) == true &&
                    structType.BaseType is StructType)
                {
                    ObservableCollection<Variable> variables = (structType.BaseType as StructType).StructBody;
                    if (variables.Any(x => x.Name.Equals(varName, true) && !x.IsHidden))
                    {
                        dest = variables.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Union counterpart of TryGetNextVarInStruct, checking that the DUT is a UnionType before
        /// searching UnionBody.
        /// </summary>
        private bool TryGetNextVarInUnion(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName) && src != null)
            {
                DataType unionType = null;
                if (this.programmingProject?.TryGetDut(src.Name, out unionType) == true &&
                    unionType.BaseType is UnionType)
                {
                    ObservableCollection<Variable> variables = (unionType.BaseType as UnionType).UnionBody;
                    if (variables.Any(x => x.Name.Equals(varName, true) && !x.IsHidden))
                    {
                        dest = variables.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Exact-name lookup of a PROGRAM POU of any language; without a POU manager it returns
        /// false.
        /// </summary>
        private bool TryGetProgramPou(string pouName, out POU sfcPou)
        {
            sfcPou = null;
            if (this.pouManager != null)
            {
                return this.pouManager.TryGetProgramPouByName(pouName, out sfcPou);
            }
            return false;
        }

        /// <summary>
        /// 由於與<see cref="TryGetLocalVars(string, Guid, out List{Variable}, bool, bool)"/>存在差異，因此正名為此
        /// </summary>
        private bool TryGetLocalVar(string varName, Guid pouId, out Variable variable)
        {
            variable = null;
            List<Variable> variables;
            if (this.TryGetLocalVars(varName, pouId, out variables, false, true))
            {
                if (variables.Any(x => x.Name.Equals(varName, true) && !x.IsHidden))
                {
                    variable = variables.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 由於與<see cref="TryGetGlobalVars(string, out List{Variable})"/>存在差異，因此正名為此
        /// </summary>
        private bool TryGetGlobalVar(string varName, out Variable variable)
        {
            variable = null;
            List<Variable> variables;
            if (this.TryGetGlobalVars(varName, out variables))
            {
                if (variables.Any(x => x.Name.Equals(varName, true) && !x.IsHidden))
                {
                    variable = variables.FirstOrDefault(x => x.Name.Equals(varName, true) && !x.IsHidden);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An enum type name at the root becomes a synthetic VAR variable of that type, which
        /// TryGetValuesInEnum recognises by its name. A local or global variable with the same name
        /// is tried earlier and wins.
        /// </summary>
        private bool TryGetEnumAsVar(string varName, out Variable variable)
        {
            variable = null;
            if (this.dutManager?.IsEnumDefined(varName) == true)
            {
                variable = new Variable(this.fakeEnumVariableName, new DerivedType(varName), VarScope.VAR);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the shared trie's options and search text, then reads the matches; each trie node
        /// contributes only its first variable, and hidden variables are removed.
        /// </summary>
        private bool TryGetGlobalVars(string prefix, out List<Variable> variables)
        {
            variables = null;
            if (this.globalTrieManager != null)
            {
                this.globalTrieManager.SearchAllOption = true;
                this.globalTrieManager.SearchText = prefix;
                variables = this.globalTrieManager.MatchedTrieNodes.Select(x => x.Variables[0]).Where(x => !x.IsHidden).ToList();
                if (variables.Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根據pouId搜尋符合前綴的變數，其變數包含：自訂變數、視需求搜尋結果為Step(預設不搜尋)。
        /// 若為SFC，還會搜尋Transition(預設搜尋)、sfc usage(預設搜尋)；若不為SFC，則不搜尋Transition
        /// </summary>
        private bool TryGetLocalVars(string prefix, Guid pouId, out List<Variable> variables, bool showTransition = false, bool showAllSteps = false)
        {
            variables = new List<Variable>();
            POU pou = null;
            if (this.pouTrieManager != null)
            {
                this.pouTrieManager.CurrentPouId = pouId;
                this.pouTrieManager.SearchAllOption = false;
                this.pouTrieManager.SearchText = prefix;
                var srcVariables = this.pouTrieManager.MatchedTrieNodes.Select(x => x.Variables[0]).Where(x => !x.IsHidden).ToList();
                var nonStepVariables = srcVariables.Where(x => !this.IsStep(x.DataType)).ToList();
                // With showAllSteps the trie result is used as is, steps included; otherwise steps
                // are removed here and, for SFC POUs, added back from the SFC usage list below.
                if (showAllSteps)
                {
                    variables = srcVariables;
                }
                else
                {
                    variables = nonStepVariables;
                }
            }
            // The SFC additions apply only when the POU can be found by its global id and its
            // language is SFC.
            if (this.pouManager?.TryGetPouByGlobalId(pouId, out pou) == true && pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                IEnumerable<Variable> stepVariables = null;
                List<Variable> sfcUsageList;
                bool isSfcUsageSuccess = pou.TryGetSFCUsageList(out sfcUsageList);
                if (isSfcUsageSuccess)
                {
                    stepVariables = sfcUsageList.Where(x => this.IsStep(x.DataType));
                }
                // Steps are appended from the usage list only in the mode where trie steps were
                // removed, filtered by prefix ignoring case.
                if (!showAllSteps)
                {
                    if (isSfcUsageSuccess)
                    {
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            variables.AddRange(stepVariables.Where(x => !x.IsHidden));
                        }
                        else
                        {
                            variables.AddRange(stepVariables.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden));
                        }
                    }
                }
                // Transitions come from the POU's TransitionManager and are filtered by prefix the
                // same way.
                if (showTransition)
                {
                    List<Variable> transVariables = pou.TransitionManager.TransVarList.ToList();
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables.AddRange(transVariables.Where(x => !x.IsHidden));
                    }
                    else
                    {
                        variables.AddRange(transVariables.Where(x => x.Name.StartsWith(prefix, true, null) && !x.IsHidden));
                    }
                }
            }
            // True if any source, trie, steps or transitions, contributed a variable.
            if (variables.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists PROGRAM POUs whose names start with the prefix (ignoring case; a blank prefix
        /// takes them all) and keeps only those that HasMatchedTypeInPou accepts for at least one
        /// target type.
        /// </summary>
        private bool TryGetProgramPous(string prefix, IEnumerable<BaseType> types, out List<POU> prgPous)
        {
            prgPous = new List<POU>();
            if (this.pouManager != null)
            {
                IEnumerable<POU> srcPous;
                if (string.IsNullOrWhiteSpace(prefix))
                {
                    srcPous = this.pouManager.GetProgramPouList();
                }
                else
                {
                    srcPous = this.pouManager.GetProgramPouList().Where(x => x.Name.StartsWith(prefix, true, null));
                }
                if (srcPous.Any())
                {
                    foreach (var pou in srcPous)
                    {
                        if (this.HasMatchedTypeInPou(types, pou))
                        {
                            prgPous.Add(pou);
                        }
                    }
                }
            }
            if (prgPous.Any())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True as soon as any one target type matches something in the POU; null targets or a null
        /// POU give false.
        /// </summary>
        private bool HasMatchedTypeInPou(IEnumerable<BaseType> filterTypes, POU pou)
        {
            if (filterTypes != null && pou != null)
            {
                foreach (var filterType in filterTypes)
                {
                    if (this.HasMatchedTypeInPou(filterType, pou) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Checks the POU interface against one target type. For SFC POUs, action and transition
        /// variables are also checked unless the target itself is STEP, ACTION or TRANSITION. A
        /// STEP target skips both checks, so it never matches a POU.
        /// </summary>
        private bool HasMatchedTypeInPou(BaseType filterType, POU pou)
        {
            if (filterType != null && pou != null)
            {
                var pouIFC = pou.PouInterface.GetVarWorkSheet()?.VariableWorkSheet.ToList();
                bool isStepType = this.IsStep(filterType);
                if (!isStepType && pouIFC.Any(x => this.HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                {
                    return true;
                }
                else if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    bool isActionType = this.IsAction(filterType);
                    bool isTransitionType = this.IsTransition(filterType);
                    if (!isActionType && !isTransitionType && !isStepType)
                    {
                        var actVars = pou.ActionManager.ActionVarList;
                        var transVars = pou.TransitionManager.TransVarList;
                        if (actVars.Any(x => this.HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }
                        if (transVars.Any(x => this.HasMatchedTypeInVariable(x, filterType) && !x.IsHidden))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Elementary types must match exactly; arrays and derived types are delegated to the
        /// recursive helpers; an elementary variable against a non-elementary target is false.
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
                return this.HasMatchedTypeInArray(srcType, filterType);
            }
            else if (srcType is DerivedType)
            {
                return this.HasMatchedTypeInDerived(srcType, filterType);
            }
            return false;
        }
        /// <summary>
        /// Checks FB, then struct, union and enum, in that order; an FB match yields
        /// CanShowFbMember rather than true, so FB instances match only when their members may be
        /// shown.
        /// </summary>
        private bool HasMatchedTypeInDerived(BaseType srcType, BaseType filterType)
        {
            if (srcType is DerivedType)
            {
                if (this.HasMatchedTypeInFunctionBlock(srcType, filterType))
                {
                    //以目前邏輯來說，SFC POU要搜尋FB變數成員，依照RS設計，與手動新增宣告自訂變數時的類型搜尋結果是一樣的，因此將搜尋結果限縮至非衍生型態
                    return this.CanShowFbMember;
                }
                else if (this.HasMatchedTypeInStruct(srcType, filterType))
                {
                    return true;
                }
                else if (this.HasMatchedTypeInUnion(srcType, filterType))
                {
                    return true;
                }
                else if (this.HasMatchedTypeInEnum(srcType, filterType))
                {
                    return true;
                }
            }
            return false;
        }

        private bool HasMatchedTypeInArray(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is ArrayType)
            {
                BaseType arrayElementType = (srcType as ArrayType).BaseType;
                // Elementary target: the element type must equal it, or a nested array or derived
                // element must contain it. Trace: ARRAY[0..9] OF ARRAY[0..1] OF INT against INT
                // recurses once into the inner array and returns true.
                if (filterType is ElementaryType)
                {
                    var filterElementType = (filterType as ElementaryType).DataType;
                    if (arrayElementType is ElementaryType && (arrayElementType as ElementaryType).DataType == filterElementType)
                    {
                        return true;
                    }
                    else if (arrayElementType is ArrayType && this.HasMatchedTypeInArray(arrayElementType, filterType))
                    {
                        return true;
                    }
                    else if (arrayElementType is DerivedType && this.HasMatchedTypeInDerived(arrayElementType, filterType))
                    {
                        return true;
                    }
                }
                else if (filterType is DerivedType)
                {
                    if (this.HasMatchedTypeInDerived(srcType, filterType))
                    {
                        return true;
                    }
                }
                else if (filterType is ArrayType)
                {
                    //陣列要比大小是否搜尋的到，這只能視需求而定
                    if (this.LargerOrEqualsToArraySize(srcType, filterType))
                    {
                        //判斷要搜尋的陣列大小是否小於等於源陣列大小，只能斷定有搜尋到，實際上是一個陣列指向多個類型
                        return true;
                    }
                    else if (arrayElementType is DerivedType && this.HasMatchedTypeInDerived(srcType, filterType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Compares spans as Upper minus Lower on both sides, so the unit is consistent. Trace:
        /// source [0..9] has span 9; target [1..5] has span 4 and passes; target [0..10] has span
        /// 10 and fails. Different element types or dimension counts return false.
        /// </summary>
        private bool LargerOrEqualsToArraySize(BaseType srcType, BaseType filterType)
        {
            if (srcType is ArrayType && filterType is ArrayType)
            {
                var srcArrayType = srcType as ArrayType;
                var filterArrayType = filterType as ArrayType;
                if (srcArrayType.BaseType.Equals(filterArrayType.BaseType) &&
                    srcArrayType.DimensionList.Count == filterArrayType.DimensionList.Count)
                {
                    for (int i = 0; i < srcArrayType.DimensionList.Count; i++)
                    {
                        int srcArrayDimensionSize = srcArrayType.DimensionList[i].Upper - srcArrayType.DimensionList[i].Lower;
                        int filterArrayDimensionSize = filterArrayType.DimensionList[i].Upper - filterArrayType.DimensionList[i].Lower;
                        //只要尋找的變數大小>源陣列大小，就代表不符合
                        if (srcArrayDimensionSize < filterArrayDimensionSize)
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
        /// 任何變數集合包含userinterface的variables
        /// </summary>
        private bool HasMatchedTypeInVariables(IEnumerable<Variable> variables, BaseType filterType)
        {
            if (variables != null && variables.Any())
            {
                // An elementary target is looked for in direct members, inside array members, and
                // inside derived members.
                if (filterType is ElementaryType)
                {
                    ElementaryDataType elementaryDataType = (filterType as ElementaryType).DataType;
                    if (variables.Where(x => x.DataType is ElementaryType)
                        .Select(x => x.DataType as ElementaryType).Any(x => x.DataType == elementaryDataType))
                    {
                        return true;
                    }
                    var arrayVariables = variables.Where(x => x.DataType is ArrayType);
                    if (arrayVariables.Any())
                    {
                        foreach (var av in arrayVariables)
                        {
                            if (this.HasMatchedTypeInArray(av.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                    var derivedTypeVariables = variables.Where(x => x.DataType is DerivedType);
                    if (derivedTypeVariables.Any())
                    {
                        foreach (var dtv in derivedTypeVariables)
                        {
                            if (this.HasMatchedTypeInDerived(dtv.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (filterType is DerivedType)
                {
                    var derivedTypeVariables = variables.Where(x => x.DataType is DerivedType);
                    if (derivedTypeVariables.Any())
                    {
                        foreach (var dtv in derivedTypeVariables)
                        {
                            if (this.HasMatchedTypeInDerived(dtv.DataType, filterType))
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (filterType is ArrayType)
                {
                    var arrayVariables = variables.Where(x => x.DataType is ArrayType);
                    if (arrayVariables.Any())
                    {
                        foreach (var av in arrayVariables)
                        {
                            if (this.HasMatchedTypeInArray(av.DataType, filterType))
                            {
                                return true;
                            }
                            else if (this.HasMatchedTypeInEnum(av.DataType, filterType))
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
        /// Matches when the FB type name equals a derived target's name, or when any member visible
        /// under IsVisibleFbMember matches recursively. No lock flag is passed here, so VAR members
        /// count even for forever-locked FBs.
        /// </summary>
        private bool HasMatchedTypeInFunctionBlock(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType)
            {
                var fbType = srcType as DerivedType;
                if (this.programmingProject?.IsFbDerivedType(srcType) == true)
                {
                    if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(fbType.Name, true))
                    {
                        return true;
                    }
                    POU fbPou;
                    if (this.programmingProject.TryGetFbPouByName(fbType.Name, out fbPou))
                    {
                        var variables = fbPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(x => IsVisibleFbMember(x));
                        if (this.HasMatchedTypeInVariables(variables, filterType))
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With CanShowFbVarMember true, a VAR member is visible unless the FB is forever-locked;
        /// inputs, in-outs and outputs are always visible, and any other variable class is not.
        /// </summary>
        private bool IsVisibleFbMember(Variable variable, bool isFbForeverLocked = false)
        {
            if (CanShowFbVarMember && variable.VariableClass == VarScope.VAR)
            {
                return !isFbForeverLocked;
            }
            return variable.VariableClass == VarScope.VAR_INPUT ||
                variable.VariableClass == VarScope.VAR_IN_OUT ||
                variable.VariableClass == VarScope.VAR_OUTPUT;
        }

        /// <summary>
        /// Matches a struct either by its own name against a derived target or by any body member
        /// matching recursively; the struct must be defined in the project.
        /// </summary>
        private bool HasMatchedTypeInStruct(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType)
            {
                var structType = srcType as DerivedType;
                if (this.programmingProject?.IsStructDefined(structType.Name) == true)
                {
                    if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(structType.Name, true))
                    {
                        return true;
                    }
                    DataType temp;
                    if (this.programmingProject.TryGetDut(structType.Name, out temp))
                    {
                        var variables = (temp.BaseType as StructType).StructBody;
                        if (this.HasMatchedTypeInVariables(variables, filterType))
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Union counterpart of HasMatchedTypeInStruct, reading UnionBody.
        /// </summary>
        private bool HasMatchedTypeInUnion(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType)
            {
                var unionType = srcType as DerivedType;
                if (this.programmingProject?.IsUnionDefined(unionType.Name) == true)
                {
                    if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(unionType.Name, true))
                    {
                        return true;
                    }
                    DataType temp;
                    if (this.programmingProject.TryGetDut(unionType.Name, out temp))
                    {
                        var variables = (temp.BaseType as UnionType).UnionBody;
                        if (this.HasMatchedTypeInVariables(variables, filterType))
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }
        /// <summary>
        /// An enum type matches SINT, INT or DINT targets and a derived target with the same name;
        /// every other target is false.
        /// </summary>
        private bool HasMatchedTypeInEnum(BaseType srcType, BaseType filterType)
        {
            if (filterType != null && srcType is DerivedType)
            {
                var enumType = srcType as DerivedType;
                if (this.dutManager?.IsEnumDefined(enumType.Name) == true)
                {
                    if (filterType is ElementaryType)
                    {
                        ElementaryDataType dataType = (filterType as ElementaryType).DataType;
                        if (dataType == ElementaryDataType.SINT ||
                            dataType == ElementaryDataType.INT ||
                            dataType == ElementaryDataType.DINT)
                        {
                            return true;
                        }
                    }
                    else if (filterType is DerivedType && (filterType as DerivedType).Name.Equals(enumType.Name, true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 不管是搜尋的是陣列的哪個變數，一定是來自陣列的宣告
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar)
        {
            string arrayName;
            List<int> indexes;
            return IsValidArrayString(varName, arrayVar, out arrayName, out indexes);
        }
        /// <summary>
        /// 不管是搜尋的是陣列的哪個變數，一定是來自陣列的宣告
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = null;
            if (arrayVar.DataType is ArrayType)
            {
                var dimensionList = (arrayVar.DataType as ArrayType)?.DimensionList;
                if (TryGetArrayVarName(varName, out arrayName, out indexes))
                {
                    if (!arrayName.Equals(arrayVar.Name, true))
                    {
                        return false;
                    }
                    if (indexes.Count() == dimensionList.Count())
                    {
                        for (int i = 0; i < dimensionList.Count(); i++)
                        {
                            if (indexes.ElementAt(i) < dimensionList.ElementAt(i).Lower || indexes.ElementAt(i) > dimensionList.ElementAt(i).Upper)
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
        /// 檢查是否為陣列的變數
        /// </summary>
        private bool TryGetArrayVarName(string varName, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = new List<int>();
            if (varName != null)
            {
                int leftSquareCount = varName.Count(x => x.Equals('['));
                int rightSquareCount = varName.Count(x => x.Equals(']'));
                int leftSquareIndex = varName.IndexOf("[");
                int rightSquareIndex = varName.IndexOf("]");

                if (leftSquareCount == 1 && rightSquareCount == 1 && leftSquareIndex < rightSquareIndex)
                {
                    if (TryGetArrayName(varName, out arrayName))
                    {
                        var indexesTxt = varName.Substring(leftSquareIndex + 1, rightSquareIndex - leftSquareIndex - 1);
                        if (!string.IsNullOrEmpty(indexesTxt))
                        {
                            var indexStrs = indexesTxt.TrimAllSpace().Split(',').AsEnumerable();
                            if (indexStrs.Any())
                            {
                                foreach (var indexStr in indexStrs)
                                {
                                    int index;
                                    // int.TryParse also accepts a leading sign, so "arr[-1]"
                                    // parses; the bounds check in IsValidArrayString decides
                                    // whether it is allowed.
                                    if (int.TryParse(indexStr, out index))
                                    {
                                        indexes.Add(index);
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                }
                                if (indexes.Any())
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
        /// 僅僅取得陣列名稱，並未取得陣列下標
        /// </summary>
        private bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;
            if (varName != null)
            {
                int leftSquareIndex = varName.IndexOf('[');

                if (leftSquareIndex > 0)
                {
                    arrayName = varName.Remove(leftSquareIndex);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// STEP, ACTION and TRANSITION are recognised only as derived types whose Name equals the
        /// keyword under the Equals extension taking true; a null Name gives false.
        /// </summary>
        private bool IsStep(BaseType type)
        {
            if (type is DerivedType && (type as DerivedType).Name?.Equals("STEP", true) == true)
            {
                return true;
            }
            return false;
        }
        private bool IsAction(BaseType type)
        {
            if (type is DerivedType && (type as DerivedType).Name?.Equals("ACTION", true) == true)
            {
                return true;
            }
            return false;
        }
        private bool IsTransition(BaseType type)
        {
            if (type is DerivedType && (type as DerivedType).Name?.Equals("TRANSITION", true) == true)
            {
                return true;
            }
            return false;
        }

        /// <param name="hideArrayExtension">是否隱藏陣列的展開符號</param>
        private void AddVariableCompletionData(List<ICompletionData> unsortData, Variable variable, CompletionDataType completionDataType, bool hideArrayExtension = false)
        {
            if (unsortData != null && variable != null)
            {
                string dataName;
                string derivedDataTypeName = (variable.DataType as DerivedType)?.Name;
                POU fbPou = null;
                //此處的CanShowFbInvoker是SFC POU要求出現INVOKER格式的資料，
                if (!string.IsNullOrWhiteSpace(derivedDataTypeName) && this.pouManager?.TryGetFbPouByName(derivedDataTypeName, out fbPou) == true)
                {
                    var variables = fbPou?.GetVarWorkSheet()?.VariableWorkSheet;
                    var inputVariables = this.GetInputVariables(variables);
                    // Parameter lists for the invoker entry: inputs include VAR_INPUT and
                    // VAR_IN_OUT, outputs are VAR_OUTPUT only.
                    IEnumerable<string> commitParamList = inputVariables?.Select(x => x.Name);
                    var outputVariables = this.GetOutputVariables(variables);
                    IEnumerable<string> outputParamList = outputVariables?.Select(x => x.Name);
                    if (this.CanShowFbInvoker)
                    {
                        string fbMemberInstanceName;
                        // With FB members allowed, two entries are added: the plain name, which
                        // can be followed by a dot, and "name (params[])", which inserts a call
                        // using InvokerFormat.Upper.
                        if (CanShowFbMember)
                        {
                            fbMemberInstanceName = variable.Name;
                            unsortData.Add(new CompletionData(fbMemberInstanceName, this.GetVariableDescription(variable),
                                                                completionDataType));
                            fbMemberInstanceName = variable.Name + " (params[])";
                            unsortData.Add(new CompletionData(fbMemberInstanceName, this.GetVariableDescription(variable, true),
                                                                completionDataType, commitParamList, outputParamList, InvokerFormat.Upper));
                        }
                        else
                        {
                            // Without FB members only the invoker entry is added, under the plain
                            // name.
                            fbMemberInstanceName = variable.Name;
                            unsortData.Add(new CompletionData(fbMemberInstanceName, this.GetVariableDescription(variable, true),
                                                                completionDataType, commitParamList, outputParamList, InvokerFormat.Upper));
                        }
                    }
                    else
                    {
                        // Without invoker mode an FB instance is listed like any other variable.
                        dataName = variable.Name;
                        unsortData.Add(new CompletionData(dataName, this.GetVariableDescription(variable), completionDataType));
                    }
                }
                else if (variable.DataType is ArrayType)
                {
                    dataName = hideArrayExtension ? variable.Name : variable.Name + this.ArrayVarNameExtension;
                    unsortData.Add(new CompletionData(dataName, this.GetVariableDescription(variable), completionDataType));
                }
                else
                {
                    dataName = variable.Name;
                    unsortData.Add(new CompletionData(dataName, this.GetVariableDescription(variable), completionDataType));
                }

            }
        }
        /// <summary>
        /// Formats "[class] name : type". Array names carry the [...] suffix, and FB instances in
        /// invoker mode show their call signature instead of the name.
        /// </summary>
        private string GetVariableDescription(Variable variable, bool canShowFbInvoker = false)
        {
            string result = string.Empty;
            if (variable != null)
            {
                string dataName;
                if ((pouManager?.IsFbDerivedType(variable.DataType) ?? false) && canShowFbInvoker)
                {
                    dataName = GetFbInvokerDescription(variable);
                }
                else if (variable.DataType is ArrayType)
                {
                    dataName = variable.Name + this.ArrayVarNameExtension;
                }
                else
                {
                    dataName = variable.Name;
                }
                result = string.Format("[{0}] {1} : {2}", variable.VariableClass, dataName, variable.DataType.ToString());
            }
            return result;
        }
        /// <summary>
        /// Builds a call signature from the FB POU's interface, inputs first then outputs: fb1 with
        /// inputs In1, In2 and output Out1 becomes "fb1(In1, In2, Out1)", and an FB with neither
        /// becomes "fb1(&lt;NULL&gt;)". An unresolved type yields an empty string.
        /// </summary>
        private string GetFbInvokerDescription(Variable variable)
        {
            string result = string.Empty;
            POU fbPou = null;
            string derivedDataTypeName = (variable.DataType as DerivedType)?.Name;
            if (!string.IsNullOrWhiteSpace(derivedDataTypeName))
            {
                if (this.pouManager?.TryGetFbPouByName(derivedDataTypeName, out fbPou) == true)
                {
                    var variables = fbPou?.GetVarWorkSheet()?.VariableWorkSheet;
                    var inputVariables = this.GetInputVariables(variables);
                    var outputVariables = this.GetOutputVariables(variables);
                    StringBuilder stringBuilder = new StringBuilder(variable.Name + "(");
                    if (inputVariables.Any() || outputVariables.Any())
                    {
                        if (inputVariables != null && inputVariables.Any())
                        {
                            stringBuilder.Append(string.Join(", ", inputVariables.Select(x => x.Name).ToArray()));
                        }
                        if (outputVariables != null && outputVariables.Any())
                        {
                            stringBuilder.Append(", ");
                            stringBuilder.Append(string.Join(", ", outputVariables.Select(x => x.Name).ToArray()));
                        }
                    }
                    else
                    {
                        stringBuilder.Append("<NULL>");
                    }
                    stringBuilder.Append(")");
                    result = stringBuilder.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Returns "[POU] " plus the name, or an empty string for a null POU.
        /// </summary>
        private string GetSfcPouDescription(POU sfcPou)
        {
            string result = string.Empty;
            if (sfcPou != null)
            {
                result = "[POU] " + sfcPou.Name;
            }
            return result;
        }
        /// <summary>
        /// Same format as GetSfcPouDescription; used for every PROGRAM POU entry regardless of
        /// language.
        /// </summary>
        private string GetProgramPouDescription(POU pou)
        {
            string result = string.Empty;
            if (pou != null)
            {
                result = "[POU] " + pou.Name;
            }
            return result;
        }

        /// <summary>
        /// A null collection passes through as null; VAR_IN_OUT counts as an input, matching how
        /// invoker parameters are listed.
        /// </summary>
        private IEnumerable<Variable> GetInputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }
            return variables.Where(x => x.VariableClass == VarScope.VAR_INPUT || x.VariableClass == VarScope.VAR_IN_OUT);
        }
        /// <summary>
        /// Only VAR_OUTPUT members; a null collection returns null.
        /// </summary>
        private IEnumerable<Variable> GetOutputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }
            return variables.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
        }
    }
}
