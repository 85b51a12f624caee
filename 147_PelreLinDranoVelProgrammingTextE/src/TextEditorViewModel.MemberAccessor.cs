/*
 * Builds member completion lists and keyword highlighting for a text editor whose code refers to
 * variables, structures, function blocks, enums and SFC programs. AddMemberCompletionData takes
 * the dotted text before the caret and asks TryGetDerivedTypeMembers for candidates, then fills
 * the caller's list sorted by text. TryGetDerivedTypeMembers walks the path one segment at a time.
 * It starts from a root variable, an enum or an SFC program, and steps through struct members and
 * indexed array elements. The walk reads shared view model state: LocalVarWorkSheet,
 * globalVarManager, pouManager, bv and fakeEnumVariableName. TryAddApiToKeywordsHighlightingRule
 * separately adds API names from libraryFunction to an AvalonEdit highlighting definition and
 * rebuilds its keyword regex.
 */
using System.Linq;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Text;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using System;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorViewModel
    {
        #region Member completion
        /// <summary>
        /// Gets the members of the variable in front of the dot for co-completed.
        /// </summary>
        protected virtual void AddMemberCompletionData(IList<ICompletionData> data, string variableName)
        {
            // Null input leaves data untouched. Otherwise data is cleared here and again in
            // ReOrderComplationDataByText, so it ends up holding only the new entries.
            if (data != null && variableName != null)
            {
                IList<ICompletionData> unSortedData = new List<ICompletionData>();
                // Clearing before the '..' check means text with two adjacent dots, such as
                // 'a..b', leaves the list empty rather than showing old entries.
                data.Clear();
                // Only the enum branch reads this; variable entries choose their own kind below.
                var type = CompletionDataType.StructMember;

                Regex regex = new Regex("(\\.\\.)");
                if (regex.IsMatch(variableName))
                {
                    return; //不處理.. Complete
                }
                else
                {
                    List<Variable> derivedVarInSameSheet;
                    List<PelreLin.DranoVel.Tag.Type.EnumValue> enumValues;
                    // On success exactly one of the two lists is set: struct members for a
                    // variable path, or enum values when the root names an enum.
                    if (TryGetDerivedTypeMembers(variableName, out derivedVarInSameSheet, out enumValues))
                    {
                        if (derivedVarInSameSheet != null)
                        {
                            foreach (var variable in derivedVarInSameSheet)
                            {
                                // Each member's data type picks the entry. A derived type becomes
                                // an Array entry. An array gets ArrayVarNameExtension appended to
                                // its name and the OnlySign kind. Any other type becomes a
                                // StructMember entry. The member's comment is the description in
                                // each case.
                                if (variable.DataType is DerivedType)
                                {
                                    unSortedData.Add(new CompletionData(variable.Name, variable.Comment, CompletionDataType.Array));
                                }
                                else if (variable.DataType is ArrayType)
                                {
                                    unSortedData.Add(new CompletionData(variable.Name + ArrayVarNameExtension, variable.Comment, CompletionDataType.OnlySign));
                                }
                                else
                                {
                                    unSortedData.Add(new CompletionData(variable.Name, variable.Comment, CompletionDataType.StructMember));
                                }
                            }
                        }
                        else if (enumValues != null)
                        {
                            type = CompletionDataType.Array;

                            // Enum values carry no comment, so the value name doubles as the
                            // description.
                            foreach (var enumValue in enumValues)
                            {
                                unSortedData.Add(new CompletionData(enumValue.Name, enumValue.Name, type));
                            }
                        }
                    }
                }

                // Sorting goes through a separate list so data is filled once, already ordered by
                // Text.
                this.ReOrderComplationDataByText(unSortedData, ref data);
            }
        }

        /// <summary>
        /// Refills dest in place with unsortData ordered by Text under the default string
        /// comparison. OrderBy is stable, so entries with equal text keep their input order. A null
        /// argument leaves dest unchanged.
        /// </summary>
        protected void ReOrderComplationDataByText(IEnumerable<ICompletionData> unsortData, ref IList<ICompletionData> dest)
        {
            if (unsortData != null && dest != null)
            {
                dest.Clear();

                foreach (ICompletionData compData in unsortData.OrderBy(x => x.Text))
                {
                    dest.Add(compData);
                }
            }
        }
        #endregion

        #region Variable lookup
        /// <summary>
        /// Resolves a dotted path to the completion candidates for its last segment. The text is
        /// split on dots, and a trailing dot adds an empty final segment: 'motor.speed.' becomes
        /// motor, speed and an empty string. That empty prefix then matches every visible member.
        /// Returns true only when the last segment is reached on a struct, an enum or an array of
        /// structs. Any failed lookup breaks out and returns false.
        /// </summary>
        protected bool TryGetDerivedTypeMembers(string searchText, out List<Variable> vars, out List<PelreLin.DranoVel.Tag.Type.EnumValue> enums)
        {
            vars = null;
            enums = null;
            Variable current = null;
            StringComparison option = StringComparison.InvariantCultureIgnoreCase;
            List<Variable> members;

            string[] names = searchText.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // names.Any() is tested first, so empty text never reaches the last-character index.
            // Without the extra segment, 'motor.' would split to one segment and fail the length
            // check.
            if (names.Any() && searchText[searchText.Length - 1] == '.')
            {
                Array.Resize(ref names, names.Length + 1);
                names[names.Length - 1] = string.Empty;
            }

            // A bare name with no dot has one segment and yields no completions.
            if (names.Length > 1)
            {
                POU programPou = null;
                // When the first segment names a visible SFC program, the whole path goes to the
                // SFC walk, which looks names up inside that POU instead of the worksheets.
                if ((this.pouManager?.TryGetProgramPouByName(names[0], ref programPou) ?? false) && programPou != null
                    && programPou.CodeLanguage == ProgrammingLanguage.SFC && !programPou.IsHidden)
                {
                    return TyrGetVarListInSfc(searchText, out vars);
                }

                for (int i = 0; i < names.Length; i++)
                {
                    string varName = names[i];

                    if (i == 0)
                    {
                        // The root is a local or global worksheet variable. Failing that, it is an
                        // enum name, which TryGetEnumAsVar turns into a Variable named
                        // fakeEnumVariableName whose type is that enum.
                        if (!TryGetVarInLocalAndGlobalWorksheet(varName, out current) && !TryGetEnumAsVar(varName, out current))
                        {
                            break;
                        }
                    }
                    else if (i == names.Length - 1)
                    {
                        // On the last segment its text is only a prefix filter: 'sp' keeps members
                        // such as speed and spare.
                        if (current?.DataType is DerivedType)
                        {
                            string typeName = (current.DataType as DerivedType).Name;
                            if (TryGetVarListInStructType(typeName, out members))
                            {
                                vars = members.Where(x => x.Name.StartsWith(varName, option)).Where(x => !x.IsHidden).ToList();
                                return true;
                            }

                            List<PelreLin.DranoVel.Tag.Type.EnumValue> values;
                            // Reached when the derived type is not a struct. Enum values are
                            // offered only when current carries fakeEnumVariableName, as set by
                            // TryGetEnumAsVar. For example, 'Color.R' lists the values of Color
                            // that start with R.
                            if (current.Name.Equals(this.fakeEnumVariableName) && TryGetValuesInEnumType(typeName, out values))
                            {
                                enums = values.Where(x => x.Name.StartsWith(varName, option)).ToList();
                                return true;
                            }
                        }
                        else if (current?.DataType is ArrayType)
                        {
                            // After an indexed segment such as 'arr[2]', current is the array
                            // variable itself, so the members offered are those of its element
                            // struct.
                            ArrayType arrayType = current.DataType as ArrayType;
                            if (arrayType.BaseType is DerivedType)
                            {
                                string baseTypeName = (arrayType.BaseType as DerivedType).Name;
                                if (TryGetVarListInStructType(baseTypeName, out members))
                                {
                                    vars = members.Where(x => x.Name.StartsWith(varName, option)).Where(x => !x.IsHidden).ToList();
                                    return true;
                                }
                            }
                        }
                    }
                    else if (current?.DataType is DerivedType)
                    {
                        // For a middle segment under a struct, the walk steps to the visible
                        // member with this name. If that member is not a struct, the segment is
                        // parsed as an indexed access such as 'arr[1,2]' against the same members.
                        string typeName = (current.DataType as DerivedType).Name;
                        if (!TryGetVarListInStructType(typeName, out members))
                        {
                            break;
                        }

                        current = members.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName) && !x.IsHidden);
                        if (!(current?.DataType is DerivedType))
                        {
                            if (!TryGetArrayTypeVariable(varName, members, out current))
                            {
                                break;
                            }

                            ArrayType arrayType = current.DataType as ArrayType;
                            // The array must hold structs or arrays. The next segment is handled
                            // by the branch below, which continues only when the elements are
                            // structs.
                            if (arrayType == null || !(arrayType.BaseType is DerivedType) && !(arrayType.BaseType is ArrayType))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Reached when current is an array from the previous indexed segment. The
                        // segment is looked up among the members of its element struct, with the
                        // same fallback to an indexed array member.
                        if (!(current?.DataType is ArrayType))
                        {
                            break;
                        }

                        BaseType dataType = (current.DataType as ArrayType).BaseType;
                        if (!(dataType is DerivedType) || !TryGetVarListInStructType((dataType as DerivedType).Name, out members))
                        {
                            break;
                        }

                        current = members.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName) && !x.IsHidden);
                        if (!(current?.DataType is DerivedType))
                        {
                            if (!TryGetArrayTypeVariable(varName, members, out current))
                            {
                                break;
                            }

                            ArrayType elementArrayType = current.DataType as ArrayType;
                            if (elementArrayType == null || !(elementArrayType.BaseType is DerivedType) && !(elementArrayType.BaseType is ArrayType))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // A break from any failed step lands here, as does a last segment that found nothing
            // to list.
            return false;
        }

        /// <summary>
        /// Follows the same segment walk as TryGetDerivedTypeMembers, but the first segment must be
        /// a visible SFC program POU. Segments that do not follow a struct are resolved with
        /// TryGetVarInSfc among the POU's variables, actions and transitions. Later segments step
        /// through struct members. Example: 'Main.' lists the POU's worksheet variables plus every
        /// visible action and transition variable.
        /// </summary>
        protected bool TyrGetVarListInSfc(string searchText, out List<Variable> vars)
        {
            POU sfcPou = null;
            vars = null;
            Variable current = null;
            StringComparison option = StringComparison.InvariantCultureIgnoreCase;
            List<Variable> members;

            string[] names = searchText.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Any() && searchText[searchText.Length - 1] == '.')
            {
                Array.Resize(ref names, names.Length + 1);
                names[names.Length - 1] = string.Empty;
            }

            if (names.Length > 1)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    string varName = names[i];

                    if (i == 0)
                    {
                        // sfcPou is read only after the lookup succeeds, because ||
                        // short-circuits. A hidden or non-SFC POU stops the walk.
                        if (!(this.pouManager?.TryGetProgramPouByName(varName, ref sfcPou) ?? false)
                            || sfcPou.CodeLanguage != ProgrammingLanguage.SFC || sfcPou.IsHidden)
                        {
                            break;
                        }
                    }
                    else if (i == names.Length - 1)
                    {
                        // Once a struct path has been followed, candidates come from that struct;
                        // otherwise they come from the POU itself.
                        if (current?.DataType is DerivedType)
                        {
                            string typeName = (current.DataType as DerivedType).Name;
                            if (TryGetVarListInStructType(typeName, out members))
                            {
                                vars = members.Where(x => x.Name.StartsWith(varName, option)).Where(x => !x.IsHidden).ToList();
                                return true;
                            }
                        }
                        else if (TryGetVarListInSfc(sfcPou, varName, out vars))
                        {
                            return true;
                        }
                    }
                    else if (current?.DataType is DerivedType)
                    {
                        string typeName = (current.DataType as DerivedType).Name;
                        if (!TryGetVarListInStructType(typeName, out members))
                        {
                            break;
                        }

                        current = members.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                        if (!(current?.DataType is DerivedType))
                        {
                            break;
                        }
                    }
                    else if (!TryGetVarInSfc(sfcPou, varName, out current))
                    {
                        // Reached when current is not a struct, as right after the program name. A
                        // name unknown to the POU ends the walk.
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new list from the POU's variable worksheet, then adds visible action and
        /// transition variables whose names start with varName, ignoring case. Returns true
        /// whenever that list is not empty.
        /// </summary>
        protected bool TryGetVarListInSfc(POU sfcPou, string varName, out List<Variable> variables)
        {
            StringComparison option = StringComparison.InvariantCultureIgnoreCase;
            variables = null;

            if (sfcPou != null)
            {
                variables = sfcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.ToList();
                variables.AddRange(sfcPou.ActionManager.ActionVarList.Where(x => x.Name.StartsWith(varName, option)).Where(x => !x.IsHidden).ToList());
                variables.AddRange(sfcPou.TransitionManager.TransVarList.Where(x => x.Name.StartsWith(varName, option)).Where(x => !x.IsHidden).ToList());

                if (variables.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lookup order settles duplicate names: a POU variable wins over an action, and an action
        /// over a transition. Hidden actions and transitions are skipped.
        /// </summary>
        protected bool TryGetVarInSfc(POU sfcPou, string varName, out Variable variable)
        {
            variable = null;

            if (sfcPou != null)
            {
                if (sfcPou.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }

                SfcAction action;
                if (sfcPou.ActionManager.TryGetActionByName(varName, out action) && !action.IsHidden)
                {
                    variable = action.ActionVar;
                    return true;
                }

                Transition transition;
                if (sfcPou.TransitionManager.TryGetTransitionByName(varName, out transition) && !transition.IsHidden)
                {
                    variable = transition.TransVar;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Struct types are tried before function block types, so a struct wins when both share the
        /// name. On failure, variables is left null.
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
        /// Searches the local worksheet first, then each global worksheet in list order, and
        /// returns the first name match. A local variable therefore hides a global of the same
        /// name.
        /// </summary>
        protected bool TryGetVarInLocalAndGlobalWorksheet(string varName, out Variable variable)
        {
            variable = this.LocalVarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
            if (variable != null)
            {
                return true;
            }

            if (this.globalVarManager != null)
            {
                foreach (GlobalVarWorkSheet globalVarWorkSheet in this.globalVarManager.GlobalVarWorkSheetList)
                {
                    VarWorkSheet varWorkSheet = globalVarWorkSheet;
                    variable = varWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                    if (variable != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a new Variable held by no worksheet. It is named fakeEnumVariableName and typed
        /// with a DerivedType of the enum name, and TryGetDerivedTypeMembers later recognises it by
        /// that name to list the enum's values.
        /// </summary>
        protected bool TryGetEnumAsVar(string varName, out Variable variable)
        {
            variable = null;

            if (this.bv != null && this.bv.IsEnumDefined(varName))
            {
                variable = new Variable(this.fakeEnumVariableName, new DerivedType(varName), VarScope.Local);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only DUTs whose base type is a StructType qualify; enum and other DUTs return false. dut
        /// is read only after TryGetDut succeeds. The members are copied with ToList, so callers
        /// may change the returned list without altering StructBody.
        /// </summary>
        protected bool TryGetVarListInStructType(string structName, out List<Variable> variables)
        {
            DataType dut = null;
            variables = null;

            if ((this.bv?.TryGetDut(structName, ref dut) ?? false) && dut.BaseType is StructType)
            {
                variables = (dut.BaseType as StructType).StructBody.ToList();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same lookup as TryGetVarListInStructType, but for DUTs whose base type is an
        /// EnumType, and returns a copy of the enum's values.
        /// </summary>
        protected bool TryGetValuesInEnumType(string enumName, out List<PelreLin.DranoVel.Tag.Type.EnumValue> values)
        {
            DataType dut = null;
            values = null;

            if ((this.bv?.TryGetDut(enumName, ref dut) ?? false) && dut.BaseType is EnumType)
            {
                values = (dut.BaseType as EnumType).EnumBody.ToList();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves a function block POU by name and copies its interface worksheet variables. A
        /// missing POU, interface or worksheet yields false.
        /// </summary>
        protected bool TryGetVarListInFbType(string fbName, out List<Variable> variables)
        {
            POU fbPou = null;
            variables = null;

            if (this.pouManager?.TryGetFbPouByName(fbName, ref fbPou) ?? false)
            {
                var fbVariables = fbPou?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet;
                if (fbVariables != null)
                {
                    variables = fbVariables.ToList();
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Highlighting
        /// <summary>
        /// Finds the first rule in the main rule set whose color is named "Keywords". It appends
        /// the API names that IsStValidApi accepts, in alphabetical order, to that rule's keyword
        /// list. It then replaces the rule's regex with one built from the whole list, keeping the
        /// old options. The rule is changed in place. When no such rule exists, nothing changes and
        /// false is returned.
        /// </summary>
        protected bool TryAddApiToKeywordsHighlightingRule(ref IHighlightingDefinition def)
        {
            HighlightingRule keywordsRule = def.MainRuleSet.Rules.FirstOrDefault(x => x.Color.Name == "Keywords");

            if (keywordsRule != null)
            {
                RegexOptions options = keywordsRule.Regex.Options;
                List<string> keywords = keywordsRule.Keywords;
                List<ProgrammingApi> apiList = this.libraryFunction.ApiLibraryManager.ApiList;
                // A null API list adds no names, but the regex is still rebuilt from the existing
                // keywords.
                var orderedApiList = apiList?.OrderBy(api => api.Name);

                if (orderedApiList != null)
                {
                    foreach (ProgrammingApi api in orderedApiList)
                    {
                        if (this.libraryFunction.ApiCategoryManager.IsStValidApi(api.Name))
                        {
                            keywords.Add(api.Name);
                        }
                    }
                }

                string pattern = getKeywordsPattern(keywords);
                keywordsRule.Regex = new Regex(pattern, options);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one alternation group from the keywords: IF and := give '(\bIF\b|:=)'. Each
        /// keyword is escaped. \b is added only on a side that ends in a letter or digit, because a
        /// word boundary next to a symbol would demand an adjacent word character. An empty list
        /// returns an empty string.
        /// </summary>
        protected string getKeywordsPattern(List<string> keywords)
        {
            if (keywords.Count > 0)
            {
                StringBuilder pattern = new StringBuilder();
                pattern.Append('(');

                int count = 0;
                foreach (string keyword in keywords)
                {
                    // count++ is compared before it increments, so a '|' goes before every keyword
                    // except the first.
                    if (count++ > 0)
                    {
                        pattern.Append('|');
                    }

                    if (char.IsLetterOrDigit(keyword[0]))
                    {
                        pattern.Append("\\b");
                    }

                    pattern.Append(Regex.Escape(keyword));

                    if (char.IsLetterOrDigit(keyword[keyword.Length - 1]))
                    {
                        pattern.Append("\\b");
                    }
                }

                pattern.Append(')');
                return pattern.ToString();
            }

            return string.Empty;
        }
        #endregion

        #region Array
        /// <summary>
        /// Returns the first variable in src for which varName is a valid indexed access. For
        /// example, 'arr[2]' matches an array named arr whose single dimension covers 2.
        /// </summary>
        protected bool TryGetArrayTypeVariable(string varName, IEnumerable<Variable> src, out Variable arrayTypeVar)
        {
            arrayTypeVar = null;
            string arrayName;
            List<int> indexes;

            foreach (Variable variable in src)
            {
                if (IsValidArrayString(varName, variable, out arrayName, out indexes))
                {
                    arrayTypeVar = variable;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when four conditions hold: arrayVar is an array, the name before '[' matches
        /// it ignoring case, the index count equals the dimension count, and each index lies within
        /// its dimension's Lower and Upper bounds inclusive. Example: 'arr[3,1]' against dimensions
        /// 0..5 and 1..2 passes, while 'arr[6,1]' fails on the first index.
        /// </summary>
        protected bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = null;

            if (arrayVar.DataType is ArrayType)
            {
                List<Dimension> dimensions = (arrayVar.DataType as ArrayType).DimensionList;

                if (TryGetArrayVarName(varName, out arrayName, out indexes))
                {
                    if (!arrayName.Equals(arrayVar.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }

                    if (indexes.Count() == dimensions.Count())
                    {
                        for (int i = 0; i < dimensions.Count(); i++)
                        {
                            if (indexes.ElementAt(i) < dimensions.ElementAt(i).Lower || indexes.ElementAt(i) > dimensions.ElementAt(i).Upper)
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
        /// Accepts a single bracket group: exactly one '[' before exactly one ']', and
        /// TryGetArrayName must also succeed. The text between the brackets is split on commas, and
        /// every piece must parse as an int. So 'a[1,2]' gives 1 and 2, while 'a[1,,2]', 'a[i]' and
        /// 'a[1][2]' fail. indexes may still hold some values when false is returned.
        /// </summary>
        protected bool TryGetArrayVarName(string varName, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = new List<int>();

            if (varName != null)
            {
                int openCount = varName.Count(x => x.Equals('['));
                int closeCount = varName.Count(x => x.Equals(']'));
                int openIndex = varName.IndexOf("[");
                int closeIndex = varName.IndexOf("]");

                if (openCount == 1 && closeCount == 1 && openIndex < closeIndex && TryGetArrayName(varName, out arrayName))
                {
                    // The length excludes both brackets: for 'a[12]', openIndex 1 and closeIndex 4
                    // give length 2, which is '12'.
                    string indexText = varName.Substring(openIndex + 1, closeIndex - openIndex - 1);
                    if (!string.IsNullOrEmpty(indexText))
                    {
                        IEnumerable<string> indexStrings = indexText.TrimAllSpace().Split(new char[] { ',' }).AsEnumerable();
                        if (indexStrings.Any())
                        {
                            int index;
                            foreach (string indexString in indexStrings)
                            {
                                if (int.TryParse(indexString, out index))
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

            return false;
        }
        #endregion
    }
}
