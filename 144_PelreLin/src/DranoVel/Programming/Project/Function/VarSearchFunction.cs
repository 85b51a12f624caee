/*
 * Resolves dotted variable paths such as "Prog.var", "globalVar.member" or "EnumType.Value"
 * against a project's global variable sheets, program and function block POUs, and the types held
 * by the DutManager (structs, unions, enums and arrays of them). TryGetMatchedItems splits the
 * path on dots. A single segment is looked up among the global variables; longer paths go to
 * TryGetVariables_Upper2Layers, which walks the segments left to right, keeps either the POU or
 * the variable reached so far, and at the last segment lists the matching members of that
 * container. Stepping into a member goes through the TryGetNextVarIn* helpers, which dispatch on
 * the variable's type, and listing goes through the TryGetVarsIn* helpers. Segments like "a[2]"
 * are parsed by TryGetArrayVarName and checked against the declared dimensions, and variable name
 * matching is case-insensitive and skips hidden variables.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Library;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    /// <summary>
    /// Search options are the public properties below; the methods keep no other state between
    /// calls.
    /// </summary>
    public class VarSearchFunction
    {
        #region Constructors

        /// <summary>
        /// Manager references are read once from the project in the constructor, while type and
        /// function block lookups also go through ProgrammingProject directly.
        /// </summary>
        private readonly PouManager pouManager;
        private readonly DutManager dutManager;
        private readonly Instance.GlobalVarManager globalVarManager;

        /// <summary>
        /// Used for every variable, type and enum value name comparison below; worksheet names in
        /// ExcludedGlobalTables are compared with plain Equals instead, which is case-sensitive.
        /// </summary>
        protected readonly StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;
        /// <summary>
        /// Name given to the Variable that TryGetEnumAsVar builds for an enum type;
        /// TryGetValuesInEnum only lists enum values for a variable carrying this name.
        /// </summary>
        private readonly string fakeEnumVariableName = "FakeEnumVariable";

        /// <summary>
        /// The project must be non-null, since its three managers are read here.
        /// </summary>
        public VarSearchFunction(ProgrammingProject programmingProject)
        {
            this.ProgrammingProject = programmingProject;

            pouManager = this.ProgrammingProject.PouManager;
            dutManager = this.ProgrammingProject.DutManager;
            globalVarManager = this.ProgrammingProject.GlobalVarManager;
        }

        #endregion

        #region Properties

        protected ProgrammingProject ProgrammingProject { get; private set; }

        /// <summary>
        /// When set, the first path segment may also name a function block POU, resolved through
        /// TryGetFbPou; it is off by default, so a path can then start only with a program POU, a
        /// global variable or an enum type.
        /// </summary>
        public bool CanSearchFbVariable { get; set; }

        /// <summary>
        /// Passed as canSearchInFbPou when the last segment is listed, so turning it off skips
        /// function block types in TryGetVarsInDerived and goes on to struct, union and enum.
        /// </summary>
        public bool CanShowFbMember { get; set; } = true;

        /// <summary>
        /// Get-only and always true, so IsVisibleFbMember lets plain VAR members of a function
        /// block be stepped into unless the block is ForeverLock.
        /// </summary>
        public bool CanShowFbVarMember { get; } = true;

        /// <summary>
        /// Global worksheet names to skip in TryGetGlobalVars, matched exactly against each sheet's
        /// Name.
        /// </summary>
        public List<string> ExcludedGlobalTables { get; set; } = new List<string>();

        #endregion

        #region Public Method

        /// <summary>
        /// Returns the first entry of TryGetMatchedItems, which is the first matching variable in
        /// sheet and worksheet order. A path that resolves to enum values, such as "Color.Red" for
        /// an enum type Color, makes TryGetMatchedItems return true with an empty list, so this
        /// method still returns false for it.
        /// </summary>
        public bool TryGetVarByName(string varName, out Variable variable)
        {
            List<Variable> matchedItems = new List<Variable>();
            if (TryGetMatchedItems(varName, ref matchedItems))
            {
                if (matchedItems.Count >= 1)
                {
                    variable = matchedItems[0];
                    return true;
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// The list is cleared and refilled; for paths of two or more segments the out argument
        /// replaces it with a new list, so callers read the ref variable afterwards rather than a
        /// list reference kept from before. A null list returns false without searching.
        /// </summary>
        public bool TryGetMatchedItems(string prefix, ref List<Variable> matchedItems)
        {
            if (matchedItems != null)
            {
                matchedItems.Clear();
                // A doubled dot means an empty member between two segments, so the path is
                // rejected before splitting; a null prefix would throw here.
                Regex dotDotRegex = new Regex("(\\.\\.)");
                if (dotDotRegex.IsMatch(prefix))
                {
                    return false;
                }
                // Empty entries are dropped, so a leading or trailing dot is ignored: ".x" is
                // searched as the global "x" and "a.b." as the two segments a and b, while an
                // empty string gives zero segments and returns false.
                string[] splitedString = prefix.Split(new Char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                int len = splitedString.Length;
                if (len == 1)
                {
                    string searchText = splitedString[0];
                    // A single segment can only be a global variable; an index suffix such as
                    // "x[3]" is stripped inside TryGetGlobalVars, and every same-named variable
                    // from every non-excluded sheet is collected.
                    TryGetMatchedItemsInGlobalVars(searchText, ref matchedItems);
                    if (matchedItems.Any())
                    {
                        return true;
                    }
                }
                else if (len > 1)
                {
                    // The out argument replaces matchedItems with the list built by the walk.
                    if (TryGetMatchedItems_Upper2Layers(splitedString, out matchedItems))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Runs the segment walk and turns its result into a variable list. When the walk ends on
        /// enum values, matchedItems is left as an empty new list and true is returned; otherwise
        /// the found variables are copied by FilterTypesInVars, which gives true only for at least
        /// one variable.
        /// </summary>
        private bool TryGetMatchedItems_Upper2Layers(IEnumerable<string> searchText, out List<Variable> matchedItems)
        {
            matchedItems = new List<Variable>();
            IEnumerable<Variable> matchedVars;
            IEnumerable<EnumValue> matchedEnums;
            bool onlyShowUsedTransition = true;
            bool isSuccess = TryGetVariables_Upper2Layers(searchText, out matchedVars, out matchedEnums, onlyShowUsedTransition);

            if (isSuccess)
            {
                // 因為是 .Enumvalue的情況,因此直接return
                if (matchedEnums != null && matchedEnums.Any())
                {
                    return true;
                }
                else if (FilterTypesInVars(matchedVars, out matchedItems))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it; TryGetMatchedItems clears the
        /// list first, so the result holds only this lookup's matches.
        /// </summary>
        private bool TryGetMatchedItemsInGlobalVars(string varName, ref List<Variable> matchedItems)
        {
            List<Variable> globalVariables;
            if (TryGetGlobalVars(varName, out globalVariables))
            {
                matchedItems.AddRange(globalVariables);
                if (matchedItems.Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only if some entry in ExcludedGlobalTables equals the sheet name exactly; an empty
        /// list excludes nothing.
        /// </summary>
        private bool IsExcludedGlobalTable(string globalVarWorkSheet)
        {
            if (!ExcludedGlobalTables.Any(x => x.Equals(globalVarWorkSheet)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches on the bare array name: "arr[1,2]" is searched as "arr", and the indexes are
        /// neither used nor checked here. Results keep sheet order and may hold several variables
        /// of the same name from different sheets.
        /// </summary>
        private bool TryGetGlobalVars(string prefix, out List<Variable> variables)
        {
            variables = new List<Variable>();
            string _prefix = prefix;
            if (TryGetArrayVarName(_prefix, out string arrayName, out List<int> indexes))
            {
                prefix = arrayName;
            }
            else
            {
                prefix = _prefix;
            }

            foreach (VarWorkSheet varWorkSheet in (from x in globalVarManager.GlobalVarWorkSheetList where !IsExcludedGlobalTable(x.Name) select x))
            {
                variables.AddRange(from variable in varWorkSheet.VariableWorkSheet where variable.Name.Equals(prefix, ignoreCase) && !variable.IsHidden select variable);
            }
            if (variables.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-hidden global whose name equals varName itself; TryGetGlobalVars
        /// strips an index suffix but this filter does not, and the walk passes the already
        /// stripped name.
        /// </summary>
        private bool TryGetGlobalVar(string varName, out Variable variable)
        {
            variable = null;
            if (TryGetGlobalVars(varName, out List<Variable> globalVariables) && globalVariables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
            {
                variable = globalVariables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets an enum type name start a path: a VAR variable named fakeEnumVariableName with that
        /// enum as its type is returned, so the walk treats "EnumType.Value" like member access and
        /// TryGetValuesInEnum recognises it by its name.
        /// </summary>
        private bool TryGetEnumAsVar(string varName, out Variable variable)
        {
            variable = null;
            if (dutManager.IsEnumDefined(varName))
            {
                variable = new Variable(fakeEnumVariableName, new DerivedType(varName), VarScope.VAR);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks a path of at least two segments left to right; a single segment returns false at
        /// once. Before the last segment it keeps prgPou when the first segment named a program
        /// (or, with CanSearchFbVariable, a function block) POU and no variable is chosen yet, or
        /// destVar, the variable reached so far. The last segment is matched against the members of
        /// destVar's type or the variables of prgPou, and any failed step returns false.
        /// </summary>
        private bool TryGetVariables_Upper2Layers(IEnumerable<string> searchText, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues,
                                         bool onlyShowUsedTransition = false)
        {
            variables = null;
            enumValues = null;
            string varName;
            string parsedVarName;
            bool isArray = false;
            Variable destVar = null;
            POU prgPou = null;
            int count = searchText.Count();
            string arrayName;
            List<int> indexes;

            if (count > 1)
            {
                // Example: "g.a[2].b" where global g is a struct whose member a has one dimension
                // 1..5 of a struct with member b. Segment g finds the global and sets destVar;
                // "a[2]" steps to member a and checks 2 against 1..5; at "b" the derived-type
                // listing fails because a is an array, so the else branch below finds b in the
                // element type through TryGetVarsInArray.
                for (int i = 0; i < count; i++)
                {
                    varName = searchText.ElementAt(i);
                    // Only the array name is used for lookups; the full segment text in varName is
                    // kept for the index check.
                    if (TryGetArrayVarName(varName, out arrayName, out indexes))
                    {
                        parsedVarName = arrayName;
                        isArray = true;
                    }
                    else
                    {
                        parsedVarName = varName;
                        isArray = false;
                    }

                    // On the last segment the listing is tried first; if it fails, control falls
                    // through to the stepping code below, and a successful step there only
                    // continues the loop, which then ends with false.
                    if (i == (searchText.Count() - 1))
                    {
                        if (destVar != null)
                        {
                            // Lists destVar's matching members, or its enum values when destVar is
                            // the variable built by TryGetEnumAsVar.
                            if (TryGetVarsInDerived(parsedVarName, destVar, out variables, out enumValues, CanShowFbMember))
                            {
                                return true;
                            }
                            else
                            {
                                Variable returnVar = null;
                                // Looks up the member the last segment names only so its index
                                // suffix can be checked; the lookup's own result is not tested.
                                TryGetNextVarInVariable(parsedVarName, destVar, out returnVar);
                                // 檢查若是陣列且尋找目的變數不是陣列或是Index超出時
                                // 視為找到的變數不是陣列
                                // 須將此變數視為一般結構型別變數變更搜尋策略
                                bool isArrayVar = isArray && !IsValidArrayString(varName, returnVar);
                                // isArrayVar is true only when the segment carries brackets that
                                // are not valid for returnVar (wrong name, wrong index count, an
                                // index out of range, or returnVar null or not an array), and then
                                // the element-type listing is skipped; otherwise the members named
                                // parsedVarName of destVar's element type are listed.
                                if (!isArrayVar && TryGetVarsInArray(parsedVarName, destVar, out variables, out enumValues))
                                {
                                    return true;
                                }
                            }
                        }
                        else if (destVar == null && prgPou != null)
                        {
                            // Example: "Main.counter" where Main is a program POU: the first
                            // segment sets prgPou, and here the variables of Main named counter
                            // are returned.
                            if (TryGetVarsInPrgPou(parsedVarName, prgPou, out variables))
                            {
                                return true;
                            }
                        }
                    }

                    if (destVar == null && prgPou == null)
                    {
                        // Tried in this order: program POU, function block POU (only if
                        // CanSearchFbVariable), then a global variable whose index suffix, if any,
                        // is valid for it. A global found with an invalid index has already set
                        // destVar, which TryGetEnumAsVar then overwrites, leaving it null when no
                        // enum matches.
                        if (TryGetProgPou(parsedVarName, out prgPou) || (CanSearchFbVariable && TryGetFbPou(parsedVarName, out prgPou)) || (TryGetGlobalVar(parsedVarName, out destVar) && (!isArray || IsValidArrayString(varName, destVar))))
                        {
                            continue;
                        }
                        else if (TryGetEnumAsVar(parsedVarName, out destVar))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (destVar == null && prgPou != null)
                    {
                        // Inside a POU path the next segment must be a non-hidden variable of that
                        // POU; its index suffix is not checked on this step.
                        if (TryGetNextVarInProgPou(parsedVarName, prgPou, out destVar))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Steps from destVar into the member named parsedVarName, trying an
                        // array's element type first, and for an indexed segment requires the
                        // indexes to fit the member's dimensions.
                        if (TryGetNextVarInVariable(parsedVarName, destVar, out destVar) && (!isArray || IsValidArrayString(varName, destVar)))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tries function block, struct, union and enum in that order and stops at the first that
        /// yields at least one entry; a null or whitespace prefix lists every non-hidden member.
        /// Enum values come back only for the variable built by TryGetEnumAsVar.
        /// </summary>
        private bool TryGetVarsInDerived(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues,

                              bool canSearchInFbPou = true)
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
        /// Returns the first non-hidden variable of the POU's worksheet with that name,
        /// case-insensitively; an empty name or a null POU gives false.
        /// </summary>
        private bool TryGetNextVarInProgPou(string varName, POU prgPou, out Variable dest)
        {
            dest = null;

            if (!string.IsNullOrEmpty(varName))
            {
                if (prgPou != null)
                {
                    ObservableCollection<Variable> variables = prgPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                    if (variables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                    {
                        dest = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the function block's own worksheet variables, found by the variable's type name;
        /// unlike TryGetNextVarInFunctionBlock it applies no IsVisibleFbMember filter, only the
        /// hidden flag.
        /// </summary>
        private bool TryGetVarsInFunctionBlock(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType derivedType)
            {
                string derivedTypeName = derivedType.Name;

                POU fbPou = null;

                if (ProgrammingProject.TryGetFbPouByName(derivedTypeName, out fbPou))
                {
                    ObservableCollection<Variable> variablesInPou = fbPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = variablesInPou.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = variablesInPou.Where(x => x.Name.Equals(prefix, ignoreCase) && !x.IsHidden).ToList();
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
        /// Looks the type up through the project rather than dutManager and succeeds only when its
        /// base type is a struct with at least one matching non-hidden member.
        /// </summary>
        private bool TryGetVarsInStruct(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType derivedType)
            {
                string derivedTypeName = derivedType.Name;
                DataType dataType = null;

                if (((ProgrammingProject?.TryGetDut(derivedTypeName, out dataType)) ?? false))
                {
                    if (dataType.BaseType is StructType structType)
                    {
                        ObservableCollection<Variable> variablesInDut = structType.StructBody;
                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            variables = variablesInDut.Where(x => !x.IsHidden).ToList();
                        }
                        else
                        {
                            variables = variablesInDut.Where(x => x.Name.Equals(prefix, ignoreCase) && !x.IsHidden).ToList();
                        }

                        if (variables.Any())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool TryGetVarsInUnion(string prefix, Variable src, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (src.DataType is DerivedType derivedType)
            {
                string derivedTypeName = derivedType.Name;
                DataType dataType = null;

                // IsUnionDefined is checked first so that the base type of the found type can be
                // read as a union body.
                if ((ProgrammingProject?.IsUnionDefined(derivedTypeName) ?? false) && ProgrammingProject.TryGetDut(derivedTypeName, out dataType))
                {
                    ObservableCollection<Variable> variablesInDut = ((UnionType)dataType.BaseType).UnionBody;
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        variables = variablesInDut.Where(x => !x.IsHidden).ToList();
                    }
                    else
                    {
                        variables = variablesInDut.Where(x => x.Name.Equals(prefix, ignoreCase) && !x.IsHidden).ToList();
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
        /// Only acts on the variable named fakeEnumVariableName; any other variable, even one of an
        /// enum type, gives false. No hidden filter is applied to enum values, so a blank prefix
        /// returns them all.
        /// </summary>
        private bool TryGetValuesInEnum(string prefix, Variable src, out IEnumerable<EnumValue> enumvalues)
        {
            enumvalues = null;
            if (src.Name.Equals(fakeEnumVariableName, ignoreCase))
            {
                if (src.DataType is DerivedType dervedType)
                {
                    string derivedTypeName = dervedType.Name;
                    DataType dataType = null;

                    if ((dutManager?.IsEnumDefined(derivedTypeName) ?? false) && dutManager.TryGetDut(derivedTypeName, out dataType))
                    {
                        List<EnumValue> enumValues = ((EnumType)dataType.BaseType).EnumBody;

                        if (string.IsNullOrWhiteSpace(prefix))
                        {
                            enumvalues = enumValues.ToList();
                        }
                        else
                        {
                            enumvalues = enumValues.Where(x => x.Name.Equals(prefix, ignoreCase)).ToList();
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
        /// Copies the walk's variables into a new list with no filtering by type; the result is
        /// true only for a non-empty source.
        /// </summary>
        private bool FilterTypesInVars(IEnumerable<Variable> srcVars, out List<Variable> matchedItems)
        {
            bool result = false;

            matchedItems = new List<Variable>();
            matchedItems.AddRange(srcVars);
            if (matchedItems.Any())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Plain VAR members are visible only while the block is not ForeverLock, since
        /// CanShowFbVarMember is always true; input, output and in-out members are visible in every
        /// case, and any other scope is not.
        /// </summary>
        private bool IsVisibleFbMember(Variable variable, bool isFbForeverLocked = false)
        {
            if (CanShowFbVarMember && variable.VariableClass == VarScope.VAR)
            {
                return !isFbForeverLocked;
            }

            return variable.VariableClass == VarScope.VAR_INPUT ||
                   variable.VariableClass == VarScope.VAR_OUTPUT ||
                   variable.VariableClass == VarScope.VAR_IN_OUT;
        }

        /// <summary>
        /// Tries the array's element type first, then the variable's own derived type; a variable
        /// of any other type yields false.
        /// </summary>
        private bool TryGetNextVarInVariable(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    if (TryGetNextVarInArray(varName, src, out dest))
                    {
                        return true;
                    }
                    else if (src.DataType is DerivedType && TryGetNextVarInDerived(varName, src.DataType as DerivedType, out dest))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches on the kind of derived type: function block, then struct, then union, the
        /// latter two looked up by derivedType.ToString(); an enum or unknown type yields false, so
        /// stepping into an enum-typed variable fails.
        /// </summary>
        private bool TryGetNextVarInDerived(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    DerivedType derivedType = null;

                    if (src != null)
                    {
                        derivedType = src;
                    }

                    if (derivedType != null)
                    {
                        if ((ProgrammingProject?.IsFbDerivedType(derivedType) ?? false))
                        {
                            return TryGetNextVarInFunctionBlock(varName, derivedType, out dest);
                        }
                        else if(dutManager?.IsStructDefined(derivedType.ToString()) ?? false)
                        {
                            return TryGetNextVarInStruct(varName, derivedType, out dest);
                        }
                        else if(dutManager?.IsUnionDefined(derivedType.ToString()) ?? false)
                        {
                            return TryGetNextVarInUnion(varName, derivedType, out dest);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The visibility check uses IsVisibleFbMember with the block's ForeverLock flag, so a
        /// locked block exposes only its input, output and in-out members to path stepping.
        /// </summary>
        private bool TryGetNextVarInFunctionBlock(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    POU fbPou = null;
                    if (ProgrammingProject?.TryGetFbPouByName(src.Name, out fbPou) ?? false)
                    {
                        ObservableCollection<Variable> variables = fbPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                        if (variables.Where(x => IsVisibleFbMember(x, fbPou.ForeverLock)).Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                        {
                            dest = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a bare name to the name the POU is registered under through TryGetFbPouName
        /// before fetching it.
        /// </summary>
        public bool TryGetFbPou(string name, out POU fbPou)
        {
            string fbPouName = null;
            TryGetFbPouName(name, out fbPouName);
            fbPou = null;
            return ProgrammingProject?.TryGetFbPouByName(fbPouName, out fbPou) ?? false;
        }

        /// <summary>
        /// The unqualified name wins; otherwise each library's namespace is prefixed in
        /// ProgrammingLibraryList order and the first hit is returned, so "Counter" with a library
        /// namespace "Std" is tried as "Std.Counter". fbPouName is null when nothing matches.
        /// </summary>
        public bool TryGetFbPouName(string name, out string fbPouName)
        {
            POU fbPou = null;
            if (ProgrammingProject?.TryGetFbPouByName(name, out fbPou) ?? false)
            {
                fbPouName = name;
                return true;
            }
            foreach (ProgrammingLibrary sourceLibrary in ProgrammingProject.LibraryManager.ProgrammingLibraryList)
            {
                if (ProgrammingProject?.TryGetFbPouByName(sourceLibrary.NameSpace + "." + name, out fbPou) ?? false)
                {
                    fbPouName = sourceLibrary.NameSpace + "." + name;
                    return true;
                }
            }
            fbPouName = null;
            return false;
        }


        private bool TryGetNextVarInStruct(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    DataType dataType = null;

                    if ((dutManager?.TryGetDut(src.Name, out dataType) ?? false))
                    {
                        if (dataType.BaseType is StructType structType)
                        {
                            ObservableCollection<Variable> variables = structType.StructBody;
                            if (variables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                            {
                                dest = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool TryGetNextVarInUnion(string varName, DerivedType src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    DataType dataType = null;

                    if ((dutManager?.TryGetDut(src.Name, out dataType) ?? false))
                    {
                        if (dataType.BaseType is UnionType unionType)
                        {
                            ObservableCollection<Variable> variables = unionType.UnionBody;
                            if (variables.Any(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden))
                            {
                                dest = variables.FirstOrDefault(x => x.Name.Equals(varName, ignoreCase) && !x.IsHidden);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Accepts exactly one '[' before exactly one ']', a non-empty name before '[' and a
        /// comma-separated list of integers between them; an index that fails to parse rejects the
        /// whole string. "arr[1, 2]" gives arrayName "arr" and indexes 1 and 2, while "arr[]",
        /// "[1]", "arr[1,]" and "a[b[1]]" give false. Text after ']' is not examined, and arrayName
        /// may already be filled when false is returned.
        /// </summary>
        private bool TryGetArrayVarName(string varName, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = new List<int>();

            if (varName != null)
            {
                int leftBracketCount = varName.Count(x => x.Equals('['));
                int rightBracketCount = varName.Count(x => x.Equals(']'));
                int leftBracketIdx, rightBracketIdx, indexInt;

                leftBracketIdx = varName.IndexOf("[");
                rightBracketIdx = varName.IndexOf("]");

                if (leftBracketCount == 1 && rightBracketCount == 1 && leftBracketIdx < rightBracketIdx)
                {
                    if (TryGetArrayName(varName, out arrayName))
                    {
                        string indexString = varName.Substring(leftBracketIdx + 1, rightBracketIdx - leftBracketIdx - 1);

                        if (!string.IsNullOrEmpty(indexString))
                        {
                            IEnumerable<string> brackets = indexString.TrimAllSpace().Split(',').AsEnumerable();

                            if (brackets.Any())
                            {
                                foreach (string index in brackets)
                                {
                                    if (int.TryParse(index, out indexInt))
                                    {
                                        indexes.Add(indexInt);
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
        /// Takes the text before the first '['; a '[' at position 0 or none at all gives false.
        /// </summary>
        private bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;
            if (varName != null)
            {
                int leftBracketIdx;

                leftBracketIdx = varName.IndexOf('[');

                if (leftBracketIdx > 0)
                {
                    arrayName = varName.Remove(leftBracketIdx);
                    return true;
                }
            }
            return false;
        }

        private bool IsValidArrayString(string varName, Variable arrayVar)
        {
            string arrayName;
            List<int> indexes;
            return IsValidArrayString(varName, arrayVar, out arrayName, out indexes);
        }

        /// <summary>
        /// Valid only when arrayVar is an array, the text before '[' equals its name
        /// case-insensitively, there is one index per dimension and each index lies within that
        /// dimension's Lower..Upper inclusive. For a declared with one dimension 1..10, "a[10]" is
        /// valid while "a[0]" and "a[1,1]" are not; a null arrayVar gives false.
        /// </summary>
        private bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = null;

            if (arrayVar?.DataType is ArrayType arrayType)
            {
                List<Dimension> dimensions = arrayType.DimensionList;

                if (TryGetArrayVarName(varName, out arrayName, out indexes))
                {
                    if (!arrayName.Equals(arrayVar.Name, ignoreCase))
                    {
                        return false;
                    }
                    if (indexes.Count() == dimensions.Count())
                    {
                        for (int i = 0; i < dimensions.Count(); i++)
                        {
                            if (indexes.ElementAt(i) < dimensions.ElementAt(i).Lower ||
                                indexes.ElementAt(i) > dimensions.ElementAt(i).Upper)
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
        /// For an array whose element type is derived, wraps the element type in a new Variable
        /// that keeps src's scope and lists its members through TryGetVarsInDerived; that Variable
        /// is not named fakeEnumVariableName, so arrays of an enum type yield nothing.
        /// </summary>
        private bool TryGetVarsInArray(string prefix, Variable src, out IEnumerable<Variable> variables, out IEnumerable<EnumValue> enumValues)
        {
            variables = null;
            enumValues = null;
            if (src.DataType is ArrayType arrayType)
            {
                BaseType baseType = arrayType.BaseType;
                if (baseType is DerivedType derivedType)
                {
                    Variable fakeVariable = new Variable("fakeVariable", baseType, src.VariableClass);
                    if (TryGetVarsInDerived(prefix, fakeVariable, out variables, out enumValues, CanShowFbMember))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only arrays whose element type is derived have members to step into; the array's own
        /// indexes play no part here.
        /// </summary>
        private bool TryGetNextVarInArray(string varName, Variable src, out Variable dest)
        {
            dest = null;
            if (!string.IsNullOrEmpty(varName))
            {
                if (src != null)
                {
                    DerivedType derivedType = null;
                    if (src.DataType is ArrayType && (src.DataType as ArrayType).BaseType is DerivedType)
                    {
                        derivedType = (src.DataType as ArrayType).BaseType as DerivedType;
                    }

                    if (derivedType != null)
                    {
                        if (TryGetNextVarInDerived(varName, derivedType, out dest))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// False when no POU manager was read at construction; otherwise the program POU of that
        /// name as the manager finds it.
        /// </summary>
        private bool TryGetProgPou(string pouName, out POU sfcPou)
        {
            sfcPou = null;
            return pouManager != null && pouManager.TryGetProgramPouByName(pouName, out sfcPou);
        }

        /// <summary>
        /// There is no blank-prefix case here, unlike the other listing helpers: only non-hidden
        /// variables whose name equals prefix are returned.
        /// </summary>
        private bool TryGetVarsInPrgPou(string prefix, POU prgPou, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (prgPou != null)
            {
                List<Variable> matchedItems = new List<Variable>();
                ObservableCollection<Variable> variablesInPou = prgPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                matchedItems.AddRange(variablesInPou.Where(x => x.Name.Equals(prefix, ignoreCase) && !x.IsHidden));
                if (matchedItems.Any())
                {
                    variables = matchedItems;
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
