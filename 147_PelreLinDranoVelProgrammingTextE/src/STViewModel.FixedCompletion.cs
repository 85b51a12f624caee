/*
 * Builds the fixed code-completion list for the structured-text editor and the description text
 * shown beside each entry. InitialFixedCompletionData clears the list and refills it in a fixed
 * order: keywords, library APIs, enum data types, struct and derived member paths, FB-instance
 * variables, registers, SFC POUs, function POUs and method POUs. Transitions leave out the API,
 * enum, SFC, function and method groups. Each entry's text comes from a matching Get...Description
 * helper, and FB-instance variables and registers are first filtered through IsValidVariableName.
 * The string overload of GetVariableDescription resolves raw typed text, including array indexes,
 * through several scopes, and KeyDownEvent sends F1 on a toolbox item to help.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor {
    public sealed partial class STViewModel : TextEditorVM, IDiff, IPouEditor, IVarEditor, IObserver, IDebugable, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, IShowToolBox, ILibraryFunction, ICommandRerouter, IBatchReplaceRegister, IPreCheck, IFindAllReference {
        /// <summary>
        /// Only F1 on a toolbox item does anything: it opens help for that item's API name. A null
        /// argument and every other key are ignored.
        /// </summary>
        public void KeyDownEvent(object sender, ToolItemEventArgs e) {
            if (e != null) {
                if (e.Key == System.Windows.Input.Key.F1) {
                    InvokeHelp(e.API.Name);
                }
            }
        }

        /// <summary>
        /// Returns true only if the name passes all four checks, in this order: the local duplicate
        /// delegate, the global duplicate check, the naming-rule check and the address check.
        /// Completion uses it to keep names that clash or are invalid out of the variable and
        /// register groups.
        /// </summary>
        bool IsValidVariableName(string varName) {
            // If no local duplicate delegate is attached, the null-conditional call gives null,
            // which is not equal to true, so this check is skipped.
            if (CheckLocalVariableNameDuplicated?.Invoke(varName) == true) {
                return false;
            }

            if (globalVarManager.CheckNameDuplicated(varName)) {
                return false;
            }

            var error = ValidationNameHelper.GetNameError(varName);

            if (error != null) {
                return false;
            }

            // If AddressManager is null, the lifted comparison null != false is true and the name
            // is rejected. A name is therefore accepted only when an address manager exists and
            // reports that it is not a valid address.
            if (AddressManager?.IsValidAddress(varName) != false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null list is left alone; otherwise it is cleared and rebuilt from scratch on each
        /// call. openState is reused as the category flag passed to each group's entries, and it is
        /// reset at the start of each group that passes one.
        /// </summary>
        protected override void InitialFixedCompletionData(IList<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData> data) {
            if (data != null) {
                data.Clear();

                var openState = CompletionDataType.Default;
                // Keywords are added in every editor, including transitions, and are the only
                // group added before the IsTransition checks.
                foreach (string str in KeyWordManager.stkeyWordsList) {
                    data.Add(new CompletionData(str, "[Keyword] " + str, openState));
                }

                if (IsTransition == false) {
                    if (LibraryFunction?.ApiLibraryManager?.ApiList != null) {
                        // A pouOrDut that is not a POU gives null, which does not equal
                        // FUNCTION_BLOCK, so isInsideFb is false. That flag lets IsValidSTApi
                        // filter APIs by whether the code sits inside a function block.
                        bool isInsideFb = (pouOrDut as POU)?.PouType == PouType.FUNCTION_BLOCK;
                        openState = CompletionDataType.Api;
                        // APIs are added in name order. The input and output pin names are passed
                        // along with each entry, next to the signature text from
                        // GetApiDescription.
                        foreach (var api in LibraryFunction.ApiLibraryManager.ApiList.OrderBy(api => api.Name)) {
                            if (TextEditorUtility.IsValidSTApi(api.Name, libraryFunction, isInsideFb) == false) {
                                continue;
                            }

                            data.Add(new CompletionData(api.Name,
                                                        GetApiDescription(api),
                                                        openState,
                                                        api.InputVariableList.Select(x => x.Name),
                                                        api.OutputVariableList.Select(x => x.Name)));
                        }
                    }
                }

                #region Enum Def
                if (IsTransition == false) {
                    if (programmingProject?.DataTypeList != null) {
                        openState = CompletionDataType.Literal;
                        // For each enum data type, the member names go in as the entry's extra
                        // list, so the type name opens onto its literals.
                        foreach (var dut in programmingProject.DataTypeList.Where(x => x.BaseType is EnumType)) {
                            var enumBaseType = dut.BaseType as EnumType;
                            var names = enumBaseType.EnumBody.Select(x => x.Name).ToArray();
                            data.Add(new CompletionData(dut.Name, GetEnumDefDescription(dut), openState, names));
                        }
                    }
                }
                #endregion

                #region Structure Variable and Function Block Variable
                // Member paths are added even in transitions. A StructType is keyed by the data
                // type's own name, while a DerivedType is keyed by the name of the type it refers
                // to. For example, struct Motor with member Speed gives the entry "Motor.Speed".
                // Blank names and members that fail the naming rule are skipped, and these entries
                // carry no category flag.
                if (programmingProject?.DataTypeList != null) {
                    foreach (var dut in programmingProject.DataTypeList) {
                        if (dut.BaseType is StructType) {
                            string structName = dut.Name;
                            if (string.IsNullOrWhiteSpace(structName)) {
                                continue;
                            }

                            if (programmingProject.TryGetVarsListByName(structName, out var variables, true)) {
                                foreach (var varConst in variables.Where(x => ValidationNameHelper.GetNameError(x.Name) == null)) {
                                    data.Add(new CompletionData($"{structName}.{varConst.Name}", GetVariableDescription(varConst)));
                                }
                            }
                        } else if (dut.BaseType is DerivedType) {
                            string derivedName = ((DerivedType)dut.BaseType).Name;
                            if (string.IsNullOrWhiteSpace(derivedName)) {
                                continue;
                            }

                            if (programmingProject.TryGetVarsListByName(derivedName, out var variables, true)) {
                                foreach (var varConst in variables.Where(x => ValidationNameHelper.GetNameError(x.Name) == null)) {
                                    data.Add(new CompletionData($"{derivedName}.{varConst.Name}", GetVariableDescription(varConst)));
                                }
                            }
                        }
                    }
                }
                #endregion

                #region FunctionBlock Instance Variable
                if (FbInstance?.VarList != null) {
                    // IsValidVariableName runs twice per variable, once to count and again to
                    // filter. The group is added only when at least one name passes.
                    if (FbInstance.VarList.Count(w => IsValidVariableName(w.Name)) > 0) {
                        openState = CompletionDataType.Variable;
                        foreach (var variable in FbInstance.VarList.Where(x => IsValidVariableName(x.Name))) {
                            // Passing true lets variables of a function-block type show their
                            // invoker signature instead of only their name.
                            data.Add(new CompletionData($"{variable.Name}", GetVariableDescription(variable, true), openState));
                        }
                    }
                }
                #endregion

                #region Register
                if (this.AddressCommentManager != null) {
                    var registers = this.AddressCommentManager.GetRegisterList();
                    // A null register list makes the comparison null > 0, which is false, so the
                    // group is skipped.
                    if (registers?.Count() > 0) {
                        openState = CompletionDataType.Variable;
                        foreach (var register in registers.Where(x => IsValidVariableName(x.AddressName))) {
                            // The register entry's description comes from GetRegisterDescription,
                            // which looks up the comment at the normalized address.
                            data.Add(new CompletionData($"{register.AddressName}", GetRegisterDescription(register.AddressName), openState));
                        }
                    }
                }
                #endregion

                #region SFC POU
                if (IsTransition == false) {
                    if (programmingProject?.FunctionSfcPouList != null) {
                        openState = CompletionDataType.Default;
                        foreach (var sfcPou in programmingProject.FunctionSfcPouList) {
                            data.Add(new CompletionData(sfcPou.Name, GetSfcPouDescription(sfcPou), openState));
                        }
                    }
                }
                #endregion

                #region Function POU
                if (IsTransition == false) {
                    if (programmingProject?.FunctionPouList != null) {
                        openState = CompletionDataType.Default;
                        foreach (var funcPou in programmingProject.FunctionPouList) {
                            // A dotted name is split at its first dot, and the prefix is looked up
                            // as an FB instance. For example, "Fb1.Run" gives the prefix "Fb1".
                            // LIBRARY instances and prefixes with no matching instance show only
                            // the return type. Other instances show a method-style signature.
                            if (funcPou.Name.IndexOf(".") > -1) {
                                string fbName = funcPou.Name.Split(new char[] { '.' })[0];
                                if (programmingProject.TryGetFbInstanceByName(fbName, out var fbInstance)) {
                                    if (fbInstance.FbType == "LIBRARY") {
                                        data.Add(new CompletionData(funcPou.Name, GetFunctionReturnDescription(funcPou), openState));
                                    } else {
                                        data.Add(new CompletionData(funcPou.Name, GetFunctionPouDescription(funcPou, true), openState));
                                    }
                                } else {
                                    data.Add(new CompletionData(funcPou.Name, GetFunctionReturnDescription(funcPou), openState));
                                }
                            } else {
                                // Names without a dot show only the return type for DTM POUs and
                                // the full function signature for all others.
                                if (funcPou is POU pou && pou.IsDtmPou) {
                                    data.Add(new CompletionData(funcPou.Name, GetFunctionReturnDescription(funcPou), openState));
                                } else {
                                    data.Add(new CompletionData(funcPou.Name, GetFunctionPouDescription(funcPou), openState));
                                }
                            }
                        }
                    }
                    // Method POUs are flagged as methods. DTM ones show their return type, and the
                    // rest show a "[Method]" signature.
                    if (programmingProject?.MethodPouList != null) {
                        openState = CompletionDataType.Method;
                        foreach (var methodPou in programmingProject.MethodPouList) {
                            if (methodPou.IsDtmPou) {
                                data.Add(new CompletionData(methodPou.Name, GetFunctionReturnDescription(methodPou), openState));
                            } else {
                                data.Add(new CompletionData(methodPou.Name, GetFunctionPouDescription(methodPou, true), openState));
                            }

                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Gives "[API] Name(inputs, outputs)" with the pin names joined by commas, or
        /// "Name(&lt;NULL&gt;)" when the API has no pins. A null API gives an empty string.
        /// </summary>
        string GetApiDescription(ProgrammingApi api) {
            string descript = string.Empty;
            if (api != null) {
                var inList = api.InputVariableList;
                var outList = api.OutputVariableList;

                var buffer = new StringBuilder(api.Name + "(");

                if (inList.Any() || outList.Any()) {
                    if (inList.Count > 0) {
                        buffer.Append(string.Join(", ", inList.Select(x => x.Name).ToArray()));
                    }

                    if (outList.Count > 0) {
                        buffer.Append(", ");
                        buffer.Append(string.Join(", ", outList.Select(x => x.Name).ToArray()));
                    }
                } else {
                    buffer.Append("<NULL>");
                }

                buffer.Append(")");

                descript = "[API] " + buffer.ToString();
            }

            return descript;
        }

        /// <summary>
        /// The variable must be non-null; its caller checks this. Its type must be a DerivedType
        /// that names a function-block POU, or the result is empty. For example, variable T1 of an
        /// FB type with inputs IN and PT and outputs Q and ET gives "T1(IN, PT, Q, ET)".
        /// </summary>
        string GetFbInvokerDescription(Variable variable) {
            string descript = string.Empty;

            POU fbPou = null;
            var fbName = (variable.DataType as Tag.Type.DerivedType)?.Name;
            if (string.IsNullOrWhiteSpace(fbName) == false) {
                if (programmingProject?.TryGetFbPouByName(fbName, out fbPou) == true) {
                    var variableWorkSheet = fbPou?.GetVarWorkSheet()?.VariableWorkSheet;
                    var inList = TextEditorUtility.GetInputVariables(variableWorkSheet);
                    var outList = TextEditorUtility.GetOutputVariables(variableWorkSheet);

                    var buffer = new StringBuilder(variable.Name + "(");

                    if (inList.Any() || outList.Any()) {
                        if (inList != null && inList.Any()) {
                            buffer.Append(string.Join(", ", inList.Select(x => x.Name).ToArray()));
                        }

                        if (outList != null && outList.Any()) {
                            buffer.Append(", ");
                            buffer.Append(string.Join(", ", outList.Select(x => x.Name).ToArray()));
                        }
                    } else {
                        buffer.Append("<NULL>");
                    }

                    buffer.Append(")");

                    descript = buffer.ToString();
                }
            }

            return descript;
        }

        /// <summary>
        /// Produces three lines: "[Class] name : Type", a localized Address line and a localized
        /// Comment line. The labels are always written, even when no value follows.
        /// </summary>
        string GetVariableDescription(Variable variable, bool canShowFbInvoker = false) {
            string descript = string.Empty;
            if (variable != null) {
                string name;
                // The name shown is the invoker signature when that is allowed and the type is
                // FB-derived, or the name plus ArrayVarNameExtension for arrays. Otherwise it is
                // the plain name.
                if (programmingProject?.IsFbDerivedType(variable.DataType) == true && canShowFbInvoker == true) {
                    var invoker = GetFbInvokerDescription(variable);

                    name = invoker;
                } else if (variable.DataType is ArrayType) {
                    name = variable.Name + ArrayVarNameExtension;
                } else {
                    name = variable.Name;
                }

                descript = $"[{variable.VariableClass}] {name} : {variable.DataType.ToString()}";

                var addrTxt = languageManager.GetString("PRG_Address"); ;
                descript += Environment.NewLine + addrTxt + ": ";

                // The address is written only when the address manager accepts it as an address
                // typed in code. If there is no manager, nothing is written after the label.
                if (AddressManager?.IsValidUserKeyinVarAddressInCode(variable.Address) == true) {
                    descript += variable.Address;
                }

                var cmt = languageManager.GetString("PRG_Comment"); ;
                descript += Environment.NewLine + cmt + ": ";

                if (string.IsNullOrWhiteSpace(variable.Comment) == false) {
                    descript += variable.Comment;
                }
            }

            return descript;
        }

        /// <summary>
        /// Resolves the raw text at the cursor into a description. The text is normalized first,
        /// and then a variable is looked up in three scopes in turn: the FB instance, the current
        /// POU and finally the plain name. If none matches, the result is an empty string.
        /// </summary>
        string GetVariableDescription(string inputText, bool canShowFbInvoker = false) {
            // If PouOrDut is set, its POU name is used, which is null when it is not a POU. Only
            // when PouOrDut is null does the FB instance's name apply.
            string pouName = this.PouOrDut != null ? (this.PouOrDut as POU)?.Name : this.FbInstance?.Name;
            string descript = string.Empty;

            string varName = string.Empty;
            // Matches a run of digits that follows a dot, which marks the first numeric array
            // segment.
            string arrayPattern = @"(?<=\.)\d+(?=\.)*";
            if (string.IsNullOrWhiteSpace(inputText) == false) {
                bool success = false;
                string varAddress = "";
                BaseType varType = null;
                string varNameText = inputText;
                Variable varTable = null;
                bool caseSensitive = true;// 區分大小寫

                // Uses the address manager's rewrite of the text. If the manager is missing or
                // returns null, the text stays unchanged.
                inputText = this.programmingProject?.VarAddressManager?.ReplayEnumStringInArrayIdx(ProgrammingProject, inputText)
                                    ?? inputText;

                // isArrayInvalid is used later to blank the address and is passed to the
                // sub-comment lookup.
                TryPreProcessArrayIndex(ref inputText, out var isArrayInvalid);

                varName = inputText;
                var m = Regex.Match(inputText, arrayPattern, RegexOptions.IgnoreCase);
                if (m.Success) {
                    // The base name ends one character before the digits, which drops the dot. For
                    // example, "Arr.3" matches at index 4, so varName becomes "Arr".
                    var i = m.Groups[0].Index;
                    varName = inputText.Substring(0, i - 1);// 陣列表示開始為-1
                }

                // If the text splits on '@' into two or more parts and the last part contains an E
                // followed by digits anywhere in it, that last part is dropped and the rest is
                // rejoined. For example, "X@E1" gives "X" and "A@B@E12" gives "A@B".
                if (varName.Contains('@')) {
                    var splitStr = varName.Split('@').ToList();
                    if (splitStr is List<string> list && list.Any() && list.Count() > 1 && Regex.Match(list.LastOrDefault(), @"[Ee][0-9]+").Success) {
                        list.RemoveAt(list.Count() - 1);
                        varName = string.Join("@", list);
                    }
                }

                // The same suffix is stripped from inputText, so the qualified lookups and the
                // sub-comment lookup use the text without it. varNameText still keeps the text as
                // typed.
                if (inputText.Contains('@')) {
                    var splitStr = inputText.Split('@').ToList();
                    if (splitStr is List<string> list && list.Any() && list.Count() > 1 && Regex.Match(list.LastOrDefault(), @"[Ee][0-9]+").Success) {
                        list.RemoveAt(list.Count() - 1);
                        inputText = string.Join("@", list);
                    }
                }

                // The first scope qualifies the full text with the FB instance name. If no address
                // and type can be resolved for it, text ending in "]" on an array variable takes
                // the element type and keeps the returned address. Otherwise the variable's own
                // address and type are used.
                if (this.FbInstance != null
                    && ProgrammingProject?.TryGetVarByName($"{this.FbInstance.Name}.{inputText}", out varTable, caseSensitive) == true) {//FB, example: if >> My_Timer.Q, FB的名稱>>My_Timer
                    success = true;
                    if (TryGetVarAddressAndTypeWithSourceAndVarName($"{this.FbInstance.Name}.{inputText}",
                                                                    out varAddress,
                                                                    out varType) == false) {
                        if (inputText.EndsWith("]") && varTable.DataType is ArrayType arrayType) {
                            varType = arrayType.BaseType;
                        } else {
                            varAddress = varTable.Address;
                            varType = varTable.DataType;
                        }
                    }
                } else if (programmingProject?.TryGetVarByName($"{pouName}.{varName}", out varTable, caseSensitive) == true) {
                    success = true;
                    if (TryGetVarAddressAndTypeWithSourceAndVarName($"{pouName}.{inputText}",
                                                                    out varAddress,
                                                                    out varType) == false
                        && varType == null) {
                        if (IsFbDef && inputText.EndsWith("]") && varTable.DataType is ArrayType arrayType) {
                            varType = arrayType.BaseType;
                        } else {
                            varAddress = varTable.Address;
                            varType = varTable.DataType;
                        }
                    }
                } else if (programmingProject?.TryGetVarByName(varName, out varTable, caseSensitive) == true) {
                    success = true;
                    if (TryGetVarAddressAndTypeWithSourceAndVarName(inputText,
                                                                    out varAddress,
                                                                    out varType) == false
                        && varType == null) {
                        varAddress = varTable.Address;
                        varType = varTable.DataType;
                    }
                }

                if (success) {
                    // The header shows the text as the user typed it, before the enum and suffix
                    // rewrites, together with the type resolved above, which may be an array's
                    // element type.
                    descript = $"[{varTable.VariableClass}] {varNameText} : {varType.ToString()}";

                    var addrTxt = languageManager.GetString("PRG_Address"); ;
                    descript += Environment.NewLine + addrTxt + ": ";

                    // For an invalid array index, nothing is written after the Address label.
                    if (isArrayInvalid) {
                        varAddress = "";
                    } else if (AddressManager?.IsValidUserKeyinVarAddressInCode(varAddress) == true) {
                        descript += varAddress;
                    }

                    var cmt = languageManager.GetString("PRG_Comment"); ;
                    descript += Environment.NewLine + cmt + ": ";

                    string tmpSubStr = null;
                    // A sub-comment found in local or global scope takes precedence. The
                    // variable's own comment is used only when the lookup failed and left
                    // tmpSubStr null.
                    if (programmingProject?.VarSubCmtManager?.TryGetVarSubCmtInLocalAndGlobal(LocalVarWorkSheet as LocalVarWorkSheet, inputText, out tmpSubStr, isArrayInvalid, true) == true) {
                        descript += tmpSubStr;
                    } else {
                        if (tmpSubStr == null && string.IsNullOrWhiteSpace(varTable.Comment) == false) {
                            descript += varTable.Comment;
                        }
                    }

                    POU fbPou = null;
                    // If the resolved type names a function-block POU, a separator and a table of
                    // its input, output and in-out pins are appended, one tab-separated line per
                    // pin. No line break follows the last pin.
                    if (programmingProject?.TryGetFbPouByName((varType as DerivedType)?.Name, out fbPou) == true) {
                        var fbVars = fbPou.GetVarWorkSheet().VariableWorkSheet.Where(x => x.VariableClass == VarScope.VAR_INPUT
                                                                                       || x.VariableClass == VarScope.VAR_OUTPUT
                                                                                       || x.VariableClass == VarScope.VAR_IN_OUT);
                        if (fbVars != null && fbVars.Any()) {
                            cmt = languageManager.GetString("PRG_FunctionBlock_Pin_Define");
                            descript += Environment.NewLine + "--------------------------------------------------------------------" + Environment.NewLine
                                                            + cmt + Environment.NewLine;

                            foreach (var inOutPin in fbVars) {
                                // Each pin's comment is found by a case-insensitive name match in
                                // the same worksheet, and is empty if there is none.
                                var inOutPinComment = fbPou?.GetVarWorkSheet()?.VariableWorkSheet?.FirstOrDefault(x => x.Name.Equals(inOutPin.Name, StringComparison.InvariantCultureIgnoreCase))?.Comment ?? string.Empty;
                                descript += $"{inOutPin.VariableClass}\t{inOutPin.Name}\t{inOutPin.DataType.ToString()}\t{inOutPinComment}";
                                if (inOutPin != fbVars.LastOrDefault()) {
                                    descript += Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }

            return descript;
        }

        /// <summary>
        /// Returns "[DUT] Name" only for enum data types, and an empty string otherwise or for
        /// null.
        /// </summary>
        string GetEnumDefDescription(DataType dut) {
            string descript = string.Empty;
            if (dut?.BaseType is EnumType) {
                descript = "[DUT] " + dut.Name;
            }

            return descript;
        }

        /// <summary>
        /// Returns "[POU] Name", or an empty string for a null POU.
        /// </summary>
        string GetSfcPouDescription(POU sfcPou) {
            string descript = string.Empty;
            if (sfcPou != null) {
                descript = "[POU] " + sfcPou.Name;
            }
            return descript;
        }

        /// <summary>
        /// Returns "[Function Return] Name : ReturnType". It is used for DTM POUs and
        /// library-instance entries instead of a pin signature.
        /// </summary>
        string GetFunctionReturnDescription(POU funcPou) {
            string descript = string.Empty;
            if (funcPou != null) {
                var buffer = new StringBuilder(funcPou.Name);
                descript = "[Function Return] " + buffer.ToString() + " : " + funcPou.ReturnType.ToString();
            }

            return descript;
        }

        /// <summary>
        /// Builds the signature from the POU interface's worksheet in the same "Name(inputs,
        /// outputs)" form as the API text, prefixed with "[Method]" or "[Function]".
        /// </summary>
        string GetFunctionPouDescription(POU funcPou, bool isMethod = false) {
            string descript = string.Empty;
            if (funcPou != null) {
                var varableWorkSheets = funcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                var inList = TextEditorUtility.GetInputVariables(varableWorkSheets);
                var outStrList = TextEditorUtility.GetOutputVariables(varableWorkSheets);

                var buffer = new StringBuilder(funcPou.Name + "(");

                if (inList.Any() || outStrList.Any()) {
                    if (inList.Count() > 0) {
                        buffer.Append(string.Join(", ", inList.Select(x => x.Name).ToArray()));
                    }

                    if (outStrList.Count() > 0) {
                        buffer.Append(", ");
                        buffer.Append(string.Join(", ", outStrList.Select(x => x.Name).ToArray()));
                    }
                } else {
                    buffer.Append("<NULL>");
                }

                buffer.Append(")");

                descript = isMethod ? "[Method] " + buffer.ToString() : "[Function] " + buffer.ToString();
            }
            return descript;
        }

        /// <summary>
        /// The "[REG] name" header is added only for a non-blank name, but the Comment label is
        /// always appended.
        /// </summary>
        string GetRegisterDescription(string regName) {
            string descript = string.Empty;

            if (string.IsNullOrWhiteSpace(regName) == false) {
                descript = "[REG] " + regName;
            }

            var cmt = languageManager.GetString("PRG_Comment");
            descript += Environment.NewLine + cmt + ": ";

            // The comment is looked up at the normalized address rather than the raw register
            // name. If no comment manager exists, nothing follows the label.
            var regAddr = NormalizeUtility.NormalizeIspAddress(regName);
            var regCmt = this.AddressCommentManager?.GetCommentByAddress(regAddr) ?? "";
            if (string.IsNullOrWhiteSpace(regCmt) == false) {
                descript += regCmt;
            }

            return descript;
        }
    }
}
