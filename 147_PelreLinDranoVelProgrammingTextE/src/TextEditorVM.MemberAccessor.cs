/*
 * Builds member-completion entries for a dotted expression typed in the editor, such as a variable
 * followed by member names. AddMemberCompletionData is the entry point. It calls
 * TryGetDerivedTypeMembers, which splits the text on dots and resolves the first segment against
 * the local worksheet, the global worksheets or an enum type name. It then walks the middle
 * segments through struct and array element types and lists the members of the final type whose
 * names start with the last segment. Paths whose first segment names a visible SFC program are
 * handed to TyrGetVarListInSfc instead. All lookups go through the shared LocalVarWorkSheet,
 * globalVarManager, dutManager and pouManager.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace PelreLin.DranoVel.Programming.TextEditor
{
    #region Methods

    public abstract partial class TextEditorVM
    {
        #region Member Accessor

        /// <summary>
        /// Fills data with completion entries for the members reachable from variableName. Struct
        /// or function-block-typed members become Member entries, array members become Array
        /// entries and all others become Variable entries. data is cleared before any lookup, so a
        /// failed or rejected expression leaves the caller with an empty list rather than stale
        /// entries.
        /// </summary>
        protected virtual void AddMemberCompletionData(IList<ICompletionData> data, string variableName)
        {

            if (data != null && variableName != null)
            {
                List<ICompletionData> dataList = new List<ICompletionData>();
                data.Clear();
                // Matches two consecutive dots, as in "a..b". Because data was already cleared,
                // such text returns with an empty list.
                Regex unsupportedArrayRegex = new Regex(@"(\.\.)");
                if (unsupportedArrayRegex.IsMatch(variableName))
                {
                    return;
                }

                // A successful lookup fills at most one of vars or enums, so vars is checked first
                // and enums only when vars is null.
                if (TryGetDerivedTypeMembers(variableName, out List<Variable> vars, out List<EnumValue> enums))
                {
                    if (vars != null)
                    {
                        foreach (Variable var in vars)
                        {
                            if (var.DataType is DerivedType)
                            {
                                // 結構或是functionBlock成員
                                dataList.Add(new CompletionData(var.Name, var.Comment, CompletionDataType.Member));
                            }
                            else if (var.DataType is ArrayType)
                            {
                                // The member name is shown with ArrayVarNameExtension appended, so
                                // "arr" is offered as "arr" followed by that suffix.
                                dataList.Add(new CompletionData(var.Name + ArrayVarNameExtension, var.Comment, CompletionDataType.Array));
                            }
                            else
                            {
                                dataList.Add(new CompletionData(var.Name, var.Comment, CompletionDataType.Variable));
                            }
                        }
                    }
                    else if (enums != null)
                    {
                        // Enum values carry no comment, so the value name is used as both the text
                        // and the description.
                        CompletionDataType type = CompletionDataType.Member;
                        foreach (EnumValue enumValue in enums)
                        {
                            dataList.Add(new CompletionData(enumValue.Name, enumValue.Name, type));
                        }
                    }
                }
                // When the lookup failed, dataList is empty and data ends up empty as well.
                ReOrderComplationDataByText(dataList, ref data);
            }
        }

        /// <summary>
        /// Clears dest and refills it with unsortData ordered by Text using the default string
        /// comparer. The list instance the caller passed is reused, not replaced. If either
        /// argument is null, nothing is changed.
        /// </summary>
        protected void ReOrderComplationDataByText(IEnumerable<ICompletionData> unsortData, ref IList<ICompletionData> dest)
        {
            if (unsortData != null && dest != null)
            {
                dest.Clear();
                foreach (ICompletionData data in unsortData.OrderBy(x => x.Text))
                {
                    dest.Add(data);
                }
            }
        }

        /// <summary>
        /// Resolves a dotted path to the candidate members for its last segment. It returns true
        /// only when the last segment is reached and a struct, union or enum list is found. On any
        /// failed step the loop breaks and the method returns false with both outputs null.
        /// </summary>
        protected bool TryGetDerivedTypeMembers(string searchText, out List<Variable> vars,
                                                       out List<EnumValue> enums)
        {
            vars = null;
            enums = null;
            Variable var = null;

            const StringComparison option = StringComparison.InvariantCultureIgnoreCase;


            if (searchText == null)
            {
                return false;
            }

            // Example: "a.b." splits to ["a","b"], and the trailing dot appends "", giving
            // ["a","b",""]. The empty last segment then matches every member. "a.b" keeps "b" as a
            // name prefix.
            string[] splitText = searchText.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitText.Any() && searchText[searchText.Length - 1] == '.')
            {
                Array.Resize(ref splitText, splitText.Length + 1);
                splitText[splitText.Length - 1] = "";
            }

            // At least a root and one member segment are needed; a single word such as "a" returns
            // false.
            if (splitText.Length > 1)
            {
                string searchWord = splitText[0];
                POU sfc = null;
                //確認該POU是否為SFC
                var isFindSFC = pouManager?.TryGetProgramPouByName(searchWord, out sfc) == true;
                // A visible SFC program root hands the whole path to the SFC search, and that
                // result is returned as is, with no fallback to the worksheet lookup below.
                if (isFindSFC && sfc != null && sfc.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC && !sfc.IsHidden)
                {
                    //為SFC則執行SFC的搜尋
                    return TyrGetVarListInSfc(searchText, out vars);
                }

                for (int i = 0; i < splitText.Length; i++)
                {
                    string varName = splitText[i];

                    // The root is looked up in the local worksheet, then in the global worksheets,
                    // then as an enum type name. An enum name yields a placeholder variable. If
                    // none of these match, the method returns false.
                    if (i == 0)
                    {
                        if (!TryGetVarInLocalAndGlobalWorksheet(varName, out var) &&
                            !TryGetEnumAsVar(varName, out var))
                        {
                            break;
                        }
                        continue;
                    }

                    // Middle segments replace var with the named member of the current type so the
                    // next segment can look inside it.
                    if (i == 0 || i != splitText.Length - 1)
                    {
                        // Only struct types are descended here. A member that is itself derived
                        // continues the walk. Otherwise TryGetArrayTypeVariable must supply an
                        // array whose element type is derived or another array, or the walk stops.
                        if (var?.DataType is DerivedType)
                        {
                            string derivedTypeName = (var.DataType as DerivedType).Name;

                            if (!TryGetVarListInStructType(derivedTypeName, out var myVars))
                            {
                                break;
                            }

                            // Matching uses EqualsIgnoreCase and skips hidden members; no match
                            // leaves var null, which is then passed to TryGetArrayTypeVariable.
                            var = myVars.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName) && !x.IsHidden);
                            if (var?.DataType is DerivedType)
                            {
                                continue;
                            }

                            if (!TryGetArrayTypeVariable(varName, myVars, out var))
                            {
                                break;
                            }

                            if (!(var.DataType is ArrayType arrayType) || !(arrayType.BaseType is DerivedType || arrayType.BaseType is ArrayType))
                            {
                                break;
                            }
                        }
                        else if (var?.DataType is ArrayType elemArrayType && elemArrayType.BaseType is DerivedType elemType)
                        {
                            // When var is an array of a derived type, the segment is looked up
                            // among the element struct's members.
                            if (!TryGetVarListInStructType(elemType.Name, out List<Variable> elemVars))
                            {
                                break;
                            }

                            var = elemVars.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName) && !x.IsHidden);
                            if (var?.DataType is DerivedType)
                            {
                                continue;
                            }

                            if (!TryGetArrayTypeVariable(varName, elemVars, out var))
                            {
                                break;
                            }
                        }
                        else if (!(var?.DataType is ArrayType))
                        {
                            // Stops when var is null or of a simple type. An array whose element
                            // type is not derived keeps var unchanged for the next segment.
                            break;
                        }
                    }
                    else
                    {
                        // The last segment acts as a case-insensitive name prefix. It is tried
                        // against struct members first, then union members, then enum values. Enum
                        // values are tried only when var is the placeholder built by
                        // TryGetEnumAsVar. Example: for an enum type Color that no variable of
                        // that name shadows, "Color." lists all of its values.
                        if (var?.DataType is DerivedType)
                        {
                            string derivedTypeName = (var.DataType as DerivedType).Name;

                            if (TryGetVarListInStructType(derivedTypeName, out List<Variable> myVars))
                            {
                                vars = myVars.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList();
                                return true;
                            }
                            else if (TryGetVarListInUnionType(derivedTypeName, out myVars))
                            {
                                vars = myVars.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList();
                                return true;
                            }
                            else if (var.Name.Equals(fakeEnumVariableName) &&
                                     TryGetValuesInEnumType(derivedTypeName, out List<EnumValue> myEnum))
                            {
                                // Enum values are filtered by prefix only; there is no hidden flag
                                // to check.
                                enums = myEnum.Where(x => x.Name.StartsWith(varName, option)).ToList();
                                return true;
                            }
                        }
                        else if (var?.DataType is ArrayType)
                        {
                            // For an array whose element type is a struct, the element's members
                            // are offered, so "arr." lists the fields of the struct elements.
                            // Union or enum elements yield no result.
                            var arrayType = var.DataType as ArrayType;
                            if (arrayType.BaseType is DerivedType)
                            {
                                string derivedTypeName = (arrayType.BaseType as DerivedType).Name;

                                if (TryGetVarListInStructType(derivedTypeName, out List<Variable> myVars))
                                {
                                    vars = myVars.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList();
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the walk breaks or the final type has no member list.
            return false;
        }

        /// <summary>
        /// SFC variant of TryGetDerivedTypeMembers. The root must name a visible SFC program POU.
        /// The first member segment is resolved inside that POU, later middle segments only through
        /// struct members, and the last segment lists prefix matches. Example: "Main." becomes
        /// ["Main",""], so TryGetVarListInSfc is called with an empty prefix.
        /// </summary>
        protected bool TyrGetVarListInSfc(string searchText, out List<Variable> vars)
        {
            vars = null;
            Variable var = null;

            const StringComparison option = StringComparison.InvariantCultureIgnoreCase;
            POU sfcPou = null;

            if (searchText == null)
            {
                return false;
            }

            string[] splitText = searchText.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitText.Any() && searchText[searchText.Length - 1] == '.')
            {
                Array.Resize(ref splitText, splitText.Length + 1);
                splitText[splitText.Length - 1] = "";
            }

            if (splitText.Length > 1)
            {

                for (int i = 0; i < splitText.Length; i++)
                {
                    string varName = splitText[i];

                    if (i == 0)
                    {
                        // The found POU is kept in sfcPou, and every later segment depends on it.
                        var isFindSFC = pouManager?.TryGetProgramPouByName(splitText[i], out sfcPou) == true;
                        if (!(isFindSFC && sfcPou != null && sfcPou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC && !sfcPou.IsHidden))
                        {
                            break;
                        }
                    }
                    else if (i == 0 || i != splitText.Length - 1)
                    {
                        // var is still null for the first member segment, so that segment falls
                        // through to TryGetVarInSfc; later segments take this struct branch.
                        if (var?.DataType is DerivedType)
                        {
                            string derivedTypeName = (var.DataType as DerivedType).Name;

                            if (!TryGetVarListInStructType(derivedTypeName, out List<Variable> myVars))
                            {
                                break;
                            }

                            // Unlike the non-SFC walk, hidden members are not skipped here and
                            // arrays are not followed. A member that is not derived ends the
                            // search.
                            var = myVars.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                            if (!(var?.DataType is DerivedType))
                            {
                                break;
                            }
                        }
                        else if (!TryGetVarInSfc(sfcPou, varName, out var))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A derived var that is not a struct gives no result at the last segment.
                        if (var?.DataType is DerivedType)
                        {
                            string derivedTypeName = (var.DataType as DerivedType).Name;


                            if (TryGetVarListInStructType(derivedTypeName, out List<Variable> myVars))
                            {
                                vars = myVars.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList();
                                return true;
                            }

                        }
                        else if (TryGetVarListInSfc(sfcPou, varName, out vars))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the POU's declared worksheet variables as listed, plus its visible action and
        /// transition variables whose names start with varName. The result is true only when the
        /// combined list is not empty.
        /// </summary>
        protected bool TryGetVarListInSfc(POU sfcPou, string varName, out List<Variable> variables)
        {
            const StringComparison option = StringComparison.InvariantCultureIgnoreCase;
            variables = null;
            if (sfcPou != null)
            {
                variables = sfcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.ToList();
                if (variables != null)
                {
                    variables.AddRange(sfcPou.ActionManager.ActionVarList.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList());
                    variables.AddRange(sfcPou.TransitionManager.TransVarList.Where(x => x.Name.StartsWith(varName, option) && !x.IsHidden).ToList());
                    if (variables.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for varName first among the POU's declared variables, then its visible actions,
        /// then its visible transitions. The first hit wins, and for an action or transition the
        /// associated variable object is returned.
        /// </summary>
        protected bool TryGetVarInSfc(POU sfcPou, string varName, out Variable variable)
        {
            variable = null;
            if (sfcPou != null)
            {

                //去POU的宣告表格搜尋是否有所需變數
                if (sfcPou.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }

                //細節中Action的搜尋

                //緩存Action的變數
                if (sfcPou.ActionManager.TryGetActionByName(varName, out SfcAction actionAndVar) && !actionAndVar.IsHidden)
                {
                    variable = actionAndVar.ActionVar;
                    return true;
                }

                //緩存Transition的變數
                if (sfcPou.TransitionManager.TryGetTransitionByName(varName, out Transition transitionAndVar) && !transitionAndVar.IsHidden)
                {
                    variable = transitionAndVar.TransVar;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Struct types are tried before function-block POUs, so a struct DUT takes precedence over
        /// a function block of the same name.
        /// </summary>
        protected bool TryGetVarListInFbAndStruct(string derivedTypeName, out List<Variable> variables)
        {
            variables = null;

            if (TryGetVarListInStructType(derivedTypeName, out variables))
            {
                return true;
            }

            if (TryGetVarListInFbType(derivedTypeName, out variables))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever the project has at least one library, even if none has a matching
        /// namespace. In that case library is null, so callers must check it.
        /// </summary>
        protected bool TryGetNamespace(string libraryName, out ProgrammingLibrary library)
        {
            library = null;

            IEnumerable<ProgrammingLibrary> programmingLibraries = programmingProject?.LibraryManager?.ProgrammingLibraryList;
            if (programmingLibraries != null && programmingLibraries.Any())
            {
                library = programmingLibraries.FirstOrDefault(x => string.Equals(x.NameSpace, libraryName, StringComparison.InvariantCultureIgnoreCase));
                return true;
            }

            return false;
        }


        /// <summary>
        /// 從Local及Global變數表搜尋
        /// </summary>
        protected bool TryGetVarInLocalAndGlobalWorksheet(string varName, out Variable variable)
        {
            // A local variable shadows a global one of the same name.
            if (TryGetVarInLocalWorksheet(varName, out variable))
            {
                return true;
            }
            if (TryGetVarInGlobalWorksheet(varName, out variable))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 從Local變數表搜尋
        /// </summary>
        protected bool TryGetVarInLocalWorksheet(string varName, out Variable variable)
        {
            variable = LocalVarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
            if (variable != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 從Global變數表搜尋
        /// </summary>
        protected bool TryGetVarInGlobalWorksheet(string varName, out Variable variable)
        {
            // Global worksheets are scanned in list order and the first match wins; null
            // worksheets are skipped.
            variable = null;
            if (globalVarManager != null)
            {
                foreach (var globalVarWorkSheet in globalVarManager.GlobalVarWorkSheetList)
                {
                    variable = globalVarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                    if (variable != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 從C Global變數表搜尋
        /// </summary>
        protected bool TryGetVarInCGlobalVarWorkSheet(string varName, out Variable variable)
        {
            variable = null;
            if (globalVarManager != null)
            {
                // Only the first CGlobalVarWorkSheet in the global worksheet list is searched.
                var cGlobalVarWorkSheet = globalVarManager?.GlobalVarWorkSheetList?.OfType<CGlobalVarWorkSheet>()?.FirstOrDefault();
                if (cGlobalVarWorkSheet != null)
                {
                    variable = cGlobalVarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                    if (variable != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Represents an enum type name as a variable named fakeEnumVariableName whose type is
        /// DerivedType(varName). TryGetDerivedTypeMembers checks for that name to decide when to
        /// list enum values.
        /// </summary>
        protected bool TryGetEnumAsVar(string varName, out Variable variable)
        {
            variable = null;
            if (dutManager != null && dutManager.IsEnumDefined(varName))
            {
                variable = new Variable(fakeEnumVariableName, new DerivedType(varName), VarScope.VAR_EXTERNAL);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Succeeds only when a DUT of this name exists and its BaseType is a StructType. A DUT of
        /// any other kind returns false with variables null.
        /// </summary>
        protected bool TryGetVarListInStructType(string structName, out List<Variable> variables)
        {
            DataType dataType = null;
            variables = null;
            if (dutManager?.TryGetDut(structName, out dataType) == true && dataType.BaseType is StructType)
            {
                variables = (dataType.BaseType as StructType).StructBody.ToList();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Same lookup as the struct version, but the DUT's BaseType must be a UnionType.
        /// </summary>
        protected bool TryGetVarListInUnionType(string unionName, out List<Variable> variables)
        {
            DataType dataType = null;
            variables = null;
            if (dutManager?.TryGetDut(unionName, out dataType) == true && dataType.BaseType is UnionType)
            {
                variables = (dataType.BaseType as UnionType).UnionBody.ToList();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup pattern for enums; values are the EnumType's body entries.
        /// </summary>
        protected bool TryGetValuesInEnumType(string enumName, out List<EnumValue> values)
        {
            DataType dataType = null;
            values = null;
            if (dutManager?.TryGetDut(enumName, out dataType) == true && dataType.BaseType is EnumType)
            {
                values = (dataType.BaseType as EnumType).EnumBody.ToList();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the interface worksheet variables of the named function-block POU. The result is
        /// false if no such FB exists or any link in the interface chain is null.
        /// </summary>
        protected bool TryGetVarListInFbType(string fbName, out List<Variable> variables)
        {
            POU fb = null;
            variables = null;
            if (pouManager?.TryGetFbPouByName(fbName, out fb) == true)
            {
                var myVars = fb?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet;
                if (myVars != null)
                {
                    variables = myVars.ToList();
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
    #endregion
}
