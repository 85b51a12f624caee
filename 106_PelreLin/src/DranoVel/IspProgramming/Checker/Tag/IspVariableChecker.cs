/*
 * Validates the rows of ISP variable worksheets and returns the problems found as ErrorMessage
 * lists. Each overridden entry point handles one kind of worksheet: program, function block,
 * function or global. For each row it builds a VarCheckInfo holding the row, its 1-based row
 * number, the allowed base types, the allowed array element types, the project and the shared
 * error list. It then runs a fixed series of private checks, and each check appends to that one
 * list through AddErrorMessage. Program and function block checks create the inherited
 * locVariables dictionary before their loop and drop it afterwards. Global worksheets are routed
 * by subtype to EIP, OPC UA, hardware/EtherCAT or regular rules.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{

    /// <summary>
    /// 檢查變數
    /// </summary>
    public class IspVariableChecker : Programming.Checker.Tag.VariableChecker
    {
        /// <summary>
        /// The language
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;
        /// <summary>
        /// Initializes a new instance of the <see cref="IspVariableChecker" /> class.
        /// </summary>
        /// <param name="addressManager">The address manager.</param>
        /// <param name="varNameChecker">The variable name checker.</param>
        /// <param name="varTypeChecker">The variable type checker.</param>
        /// <param name="variableOption">The variable option.</param>
        /// <param name="varInitialValueChecker">The initial value checker.</param>
        /// <param name="keyWordManager">The key word manager.</param>
        public IspVariableChecker(AddressManager addressManager, VarNameChecker varNameChecker, VarTypeChecker varTypeChecker, IVariableOption variableOption, VarInitialValueChecker varInitialValueChecker, KeyWordManager keyWordManager)
            : base(addressManager, varNameChecker, varTypeChecker, variableOption, varInitialValueChecker, keyWordManager)
        {
           
        }
        /// <summary>
        /// 檢查程式工作表
        /// </summary>
        /// <param name="pou">pou</param>
        /// <param name="project">專案</param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckProgVarWorkSheet(POU pou, ProgrammingProject project)
        {
            // This one list is handed to every VarCheckInfo, so every check of every row appends
            // to it, and it is returned as the result for the whole worksheet.
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            //檢查工作表內容
            locVariables = new Dictionary<string, string>();
            // locVariables is created fresh before the loop because CheckVariableName reads it by
            // variable name when it reports a duplicate on a local worksheet. A dictionary left
            // over from another POU would feed that message with entries from a different
            // worksheet.
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i]; //變數
                ObservableCollection<BaseType> variableBaseTypeList;
                // The allowed types depend on the POU's language: SFC programs validate against
                // the SFC base type list and every other language uses the general list. The list
                // is chosen again on each row, but the result is the same for the whole worksheet.
                if (pou.CodeLanguage == ProgrammingLanguage.SFC) // 確認是否為SFC
                {
                    variableBaseTypeList = VariableOption.GetSfcBaseTypeList;
                }
                else
                {
                    variableBaseTypeList = VariableOption.GetBaseTypeList;
                }
                // The row number is i + 1, so the first row (index 0) is reported as row 1.
                // Program worksheets always use the program array element list, whatever language
                // the POU uses.
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1, variableBaseTypeList, VariableOption.GetProgArrayBaseTypeList, project, errorList);
                // The checks run in this order for every row. None of them stops the others, so a
                // single row can collect errors from several checks, for example a bad name and an
                // invalid address.
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            // After the loop the dictionary is cleared and set to null, so no names carry over to
            // the next worksheet check. The null-conditional operator only guards the call,
            // because the field was assigned before the loop.
            locVariables?.Clear();
            locVariables = null;
            return errorList;
        }

        /// <summary>
        /// 檢查功能塊工作表
        /// </summary>
        /// <param name="pou">pou</param>
        /// <param name="project">專案</param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckFbVarWorkSheet(POU pou, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            locVariables = new Dictionary<string, string>();
            //檢查工作表內容
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i]; //變數
                ObservableCollection<BaseType> variableBaseTypeList;
                // VAR_INPUT and VAR_OUTPUT share one base type list and VAR_IN_OUT has its own.
                // Every other class, such as plain VAR, falls through to GetVarBaseTypeList.
                if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT)
                {
                    variableBaseTypeList = VariableOption.GetVarInputOutputBaseTypeList;
                }
                else if (variable.VariableClass == VarScope.VAR_IN_OUT)
                {
                    variableBaseTypeList = VariableOption.GetVarInOutBaseTypeList;
                }
                else
                {
                    variableBaseTypeList = VariableOption.GetVarBaseTypeList;
                }
                // Function block rows use the function block array element list instead of the
                // program one.
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1, variableBaseTypeList, VariableOption.GetFbArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                // Function block rows get two rules that program rows do not: FB-typed variables
                // are rejected outside VAR, and any address is rejected. CheckAddressMustEmpty
                // takes the place of CheckAddressFormatValid, so addresses are never parsed here.
                CheckFbVarWorkSheetFbTypeOnlyVarClass(varCheckInfo);
                CheckAddressMustEmpty(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            locVariables?.Clear();
            locVariables = null;
            return errorList;
        }

        /// <summary>
        /// 檢查函數工作表
        /// </summary>
        /// <param name="pou">pou</param>
        /// <param name="project">專案</param>
        /// <returns>錯誤訊息</returns>
        protected override IEnumerable<ErrorMessage> CheckFuncVarWorkSheet(POU pou, ProgrammingProject project)
        {
            // No checks run for function worksheets; the result is always an empty list.
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            return errorList;
        }

        /// <summary>
        /// 檢查全域變數工作表
        /// </summary>
        /// <param name="varWorkSheet">變數工作表</param>
        /// <param name="project">專案</param>
        /// <returns>錯誤訊息</returns>
        protected override IEnumerable<ErrorMessage> CheckGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            // Exactly one branch runs for each worksheet. EIP and OPC UA worksheets get their own
            // rules, hardware configuration and EtherCAT worksheets share the name-only check, and
            // any other GlobalVarWorkSheet gets the regular rules.
            if (varWorkSheet is EipGlobalVarWorkSheet)
            {
                IEnumerable<ErrorMessage> errors = CheckEipGlobalVarWorkSheet(varWorkSheet as EipGlobalVarWorkSheet, project);
                errorList.AddRange(errors);
            }
            else if (varWorkSheet is OpcuaGlobalVarWorkSheet)
            {
                IEnumerable<ErrorMessage> errors = CheckOpcuaGlobalVarWorkSheet(varWorkSheet as OpcuaGlobalVarWorkSheet, project);
                errorList.AddRange(errors);
            }
            else if (varWorkSheet is HwConfigGlobalVarWorkSheet || varWorkSheet is EtherCATGlobalVarWorkSheet)
            {
                IEnumerable<ErrorMessage> errors = CheckHwConfigGlobalVarWorkSheet(varWorkSheet, project);
                errorList.AddRange(errors);
            }
            else
            {
                IEnumerable<ErrorMessage> errors = CheckRegularGlobalVarWorkSheet(varWorkSheet, project);
                errorList.AddRange(errors);
            }
            return errorList;
        }

        /// <summary>
        /// Check Regular Global Variable Worksheet
        /// </summary>
        /// <param name="varWorkSheet">Variable Work Sheet</param>
        /// <param name="project">Project</param>
        /// <returns>Error Messages</returns>
        private IEnumerable<ErrorMessage> CheckRegularGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            //檢查工作表內容
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                // Regular global rows use the general base type list and the global array element
                // list. They run the same six checks as program rows, so their addresses are
                // format-checked and may be left empty.
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i], varWorkSheet, i + 1, VariableOption.GetBaseTypeList, VariableOption.GetGlobalArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            return errorList;
        }

        /// <summary>
        /// Check EIP Global Variable Worksheet
        /// </summary>
        /// <param name="varWorkSheet">Variable Work Sheet</param>
        /// <param name="project">Project</param>
        /// <returns>Error Messages</returns>
        private IEnumerable<ErrorMessage> CheckEipGlobalVarWorkSheet(EipGlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            // The tag count is checked once for the worksheet before any row is checked. Exceeding
            // the limit adds one error with no row number and does not stop the per-row checks.
            CheckTagCount(varWorkSheet, errorList);
            //檢查工作表內容
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i], varWorkSheet, i + 1, VariableOption.GetEipBaseTypeList, VariableOption.GetEipArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                // Beyond the regular checks, EIP rows must have BOOL arrays sized in whole groups
                // of 16. They cannot use derived types at all, which is stricter than the
                // existence check used for program and regular global sheets.
                CheckBoolArrayValid(varCheckInfo);
                CheckCantUseDerivedType(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                // The address requirement depends on the AddressManager flag. While
                // HasEIP_TAG_XYWEnable is anything other than true, every EIP row without an
                // address gets error 0500.1006. When it is true, an empty address is accepted.
                if (AddressManager.HasEIP_TAG_XYWEnable != true)
                {
                    CheckMustHasAddress(varCheckInfo);
                }
                CheckInitialValueValid(varCheckInfo);
            }
            return errorList;
        }

        /// <summary>
        /// Check OPCUA Global Variable Worksheet
        /// </summary>
        /// <param name="varWorkSheet">Variable Work Sheet</param>
        /// <param name="project">Project</param>
        /// <returns>Error Messages</returns>
        private IEnumerable<ErrorMessage> CheckOpcuaGlobalVarWorkSheet(OpcuaGlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            CheckTagCount(varWorkSheet, errorList);
            //檢查工作表內容
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                // OPC UA rows follow the EIP rules except for two checks: there is no BOOL array
                // grouping rule and no requirement to carry an address.
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i], varWorkSheet, i + 1, VariableOption.GetOpcuaBaseTypeList, VariableOption.GetOpcuaArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckCantUseDerivedType(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            return errorList;
        }

        /// <summary>
        /// Check Hardware Configuration Global Variable Worksheet
        /// </summary>
        /// <param name="varWorkSheet">Variable Work Sheet</param>
        /// <param name="project">Project</param>
        /// <returns>Error Messages</returns>
        private IEnumerable<ErrorMessage> CheckHwConfigGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>(); //錯誤清單
            //檢查工作表內容
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                // For hardware configuration and EtherCAT worksheets only names are validated.
                // Types, addresses and initial values in these sheets produce no errors here.
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i], varWorkSheet, i + 1, VariableOption.GetBaseTypeList, VariableOption.GetGlobalArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
            }
            return errorList;
        }

        /// <summary>
        /// Check Tag Count
        /// </summary>
        /// <param name="varWorkSheet">Variable Work Sheet</param>
        /// <param name="errorList">Error Messages</param>
        private void CheckTagCount(GlobalVarWorkSheet varWorkSheet, List<ErrorMessage> errorList)
        {
            // The limit test is strictly greater-than. If EipTagCountLimit were 100, a sheet with
            // 100 rows passes and one with 101 rows gets error 0500.1010. The message appends the
            // limit itself, and Source is the worksheet name rather than a row.
            if (varWorkSheet is EipGlobalVarWorkSheet)
            {
                if (varWorkSheet.VariableWorkSheet.Count > VariableOption.EipTagCountLimit)
                {
                    errorList.Add(new ErrorMessage()
                    {
                        Description = language.GetString("PRG_E_Var_ExceedEipTagCountLimit") + ": " + VariableOption.EipTagCountLimit.ToString(),
                        ErrorCode = "0500.1010",
                        Source = varWorkSheet.Name
                    });
                    return;
                }
            }
            else if (varWorkSheet is OpcuaGlobalVarWorkSheet)
            {
                // OPC UA sheets use their own limit and error code 0500.1012, with the same
                // strictly greater-than comparison. A worksheet that is neither EIP nor OPC UA
                // adds nothing.
                if (varWorkSheet.VariableWorkSheet.Count > VariableOption.OpcuaTagCountLimit)
                {
                    errorList.Add(new ErrorMessage()
                    {
                        Description = language.GetString("PRG_E_Var_ExceedOpcuaTagCountLimit") + ": " + VariableOption.OpcuaTagCountLimit.ToString(),
                        ErrorCode = "0500.1012",
                        Source = varWorkSheet.Name
                    });
                }
            }
        }

        /// <summary>
        /// 檢查變數名稱
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckVariableName(VarCheckInfo varCheckInfo)
        {
            ProgrammingProject project = varCheckInfo.Project;
            VarWorkSheet varWorkSheet = varCheckInfo.VarWorkSheet;
            string variableName = varCheckInfo.Variable.Name;
            // A variable may not share its name with a transition in any SFC program POU. If the
            // project, its PouManager or a POU's TransitionManager is null, the chain yields no
            // match and no error is added.
            if (project?.PouManager?.GetProgramPouList().FirstOrDefault(p => p.CodeLanguage == ProgrammingLanguage.SFC &&
                                                                            (p.TransitionManager?.IsTransitionExist(variableName) ?? false)) != null)
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_14"), "0500.0050", ErrorListItemType.Error);
            }
            // A variable may also not share a name with an enum data type, compared using the
            // inherited ignoreCase setting. A null manager or list yields false. These two checks
            // run independently of the chain below, so one name can collect several errors.
            if (project?.DutManager?.DataTypeList?.Where(x => x.BaseType is EnumType)?.Select(x => x.Name)
                                                 .AnyTrue(x => x.Equals(variableName, ignoreCase)) ?? false)
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_15"), "0500.0051", ErrorListItemType.Error);
            }
            string errormsg, code;
            // From here only the first failing rule reports, in this order: GetNameError's own
            // message and code, then an invalid object name or a rejected duplicate-zeros name
            // (0500.0037), then a duplicate (0500.0038). For example, a name rejected by
            // GetNameError is never tested for duplicates.
            if (GetNameError(variableName, out errormsg, out code))
            {
                varCheckInfo.AddErrorMessage(errormsg, code, ErrorListItemType.Error);
            }
            else if (!KeyWordManager.IsValidObjectName(variableName) || VarNameChecker.IsInvalidDupZerosName(VariableOption.NeedCheckDupZerosAsName, variableName))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_5"), "0500.0037", ErrorListItemType.Error);
            }
            else if (CheckVarNameDup(varCheckInfo.VarWorkSheet, varCheckInfo.Variable.Name))
            {
                // The duplicate message is filled with the value stored under this name, taken
                // from locVariables on a LocalVarWorkSheet and from gloVariables otherwise. The
                // indexer requires the name to be present in that dictionary when CheckVarNameDup
                // reports true.
                errormsg = String.Format(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_6"), varWorkSheet is LocalVarWorkSheet ? locVariables[variableName] : gloVariables[variableName]);
                varCheckInfo.AddErrorMessage(errormsg, "0500.0038", ErrorListItemType.Error);
            }
        }

        /// <summary>
        /// 檢查5.4基本資料類別
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckElemetaryType(VarCheckInfo varCheckInfo)
        {
            // Only elementary data types are checked here; arrays and derived types pass through
            // to their own checks. Every failure returns at once, so this method adds at most one
            // 0500.1001 per variable.
            if (varCheckInfo.Variable.DataType is ElementaryType)
            {
                if (varCheckInfo.Variable.DataType is StringType)
                {
                    // A string type is accepted as long as the base type list holds any
                    // StringType, whatever its length. The declared length is then limited
                    // separately. For example, if the upper bound were 255, STRING(255) passes and
                    // STRING(256) fails.
                    if (varCheckInfo.BaseTypeList.Where(t => t is StringType).FirstOrDefault() == null)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        return;
                    }

                    if (((varCheckInfo.Variable.DataType) as StringType).Length > VariableOption.GetStringTypeLengthRange.UpperBound)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        return;
                    }
                }
                else
                {
                    // Non-string types must appear in the chosen base type list, tested with the
                    // collection's Contains. The list depends on the worksheet, the language or
                    // the variable class, as chosen by the caller.
                    if (!varCheckInfo.BaseTypeList.Contains(varCheckInfo.Variable.DataType))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        return;
                    }

                    // A RETAIN variable must also have a type that can be retained. A copy of the
                    // retain support list is made so the option's own list is never changed.
                    // COUNTER is added when the retain register list contains "C" and TIMER when
                    // it contains "T".
                    if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                    {
                        ObservableCollection<BaseType> retainBaseTypeList = new ObservableCollection<BaseType>(VariableOption.GetRatainTypeSupportList);
                        if (VariableOption.GetRetainRegisterSupportList.Contains("C"))
                        {
                            retainBaseTypeList.Add(new ElementaryType(ElementaryDataType.COUNTER));
                        }
                        if (VariableOption.GetRetainRegisterSupportList.Contains("T"))
                        {
                            retainBaseTypeList.Add(new ElementaryType(ElementaryDataType.TIMER));
                        }
                        if (!retainBaseTypeList.Contains(varCheckInfo.Variable.DataType))
                        {
                            varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 檢查地址必須為空
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckAddressMustEmpty(VarCheckInfo varCheckInfo)
        {
            // Any non-empty address fails; null and the empty string pass. This is why function
            // block rows can only be declared without an address.
            if (!string.IsNullOrEmpty(varCheckInfo.Variable.Address))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_CantAssignAddress"), "0500.1005", ErrorListItemType.Error);
            }
        }
        /// <summary>
        /// 檢查複合資料類別存在
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckDerivedTypeExist(VarCheckInfo varCheckInfo)
        {
            // The existence test and the RETAIN tests are separate ifs. An undefined type marked
            // RETAIN can therefore get error 0500.1002 and also one of the RETAIN errors.
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                DerivedType derivedType = varCheckInfo.Variable.DataType as DerivedType;
                if (!varCheckInfo.Project.IsDerivedTypeValid(derivedType.Name))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotDefined") + ": " + derivedType.Name, "0500.1002", ErrorListItemType.Error);
                }

                if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                {
                    // A function block instance cannot be retained. A type named STEP, matched
                    // case-insensitively through ToUpper, gets its own code 0500.0325. An FB type
                    // named STEP would receive both errors.
                    if (varCheckInfo.Project.PouManager.IsFbDerivedType(derivedType))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + derivedType, "0500.1001", ErrorListItemType.Error);
                    }
                    if (derivedType.Name.ToUpper().Equals("STEP"))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_STEP_VARIABLE_USE_RETAIN"), "0500.0325", ErrorListItemType.Error);
                    }
                }
            }
        }
        /// <summary>
        /// 檢查EIP BOOL ARRAY一組為16個
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckBoolArrayValid(VarCheckInfo varCheckInfo)
        {
            // This rule applies only to arrays of BOOL on EIP worksheets, and the element count
            // from GetArrayCount must divide by 16. A count of 32 passes, while 20 leaves a
            // remainder of 4 and fails. Arrays of other element types pass.
            if (varCheckInfo.VarWorkSheet is EipGlobalVarWorkSheet && varCheckInfo.Variable.DataType is ArrayType)
            {
                ArrayType arrayType = varCheckInfo.Variable.DataType as ArrayType;
                if (arrayType.BaseType is ElementaryType && (arrayType.BaseType as ElementaryType).DataType == ElementaryDataType.BOOL && arrayType.GetArrayCount() % 16 != 0)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_VAR_TYPE_ARYOFBOOL_WORD_UNIT") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1013", ErrorListItemType.Error);
                }
            }
        }
        /// <summary>
        /// 檢查陣列型別有效
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckArrayTypeValid(VarCheckInfo varCheckInfo)
        {
            // The dimension rules allow only a one-dimensional array starting at 0 whose upper
            // bound is below 512. ARRAY[0..511] passes, while ARRAY[0..512], ARRAY[1..10] and any
            // two-dimensional array fail. These tests do not return, so ARRAY[1..600] gets two
            // 0500.1001 errors.
            if (varCheckInfo.Variable.DataType is ArrayType)
            {
                ArrayType arrayType = varCheckInfo.Variable.DataType as ArrayType;
                if (arrayType.DimensionList.Count == 1 && arrayType.DimensionList[0].Lower != 0)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                }

                //檢查維度
                if (arrayType.DimensionList.Count != 1)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                }
                if (arrayType.DimensionList.Count == 1 && arrayType.DimensionList[0].Upper >= 512)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                }

                if (varCheckInfo.VarWorkSheet is EipGlobalVarWorkSheet)
                {
                    // On EIP sheets the whole array may be at most 400 bytes as sized by the
                    // project's TagTypeSizer, so 400 passes and 401 fails. If TagTypeSizer is null
                    // the lifted comparison is false and no error is added.
                    if (varCheckInfo.Project.TagTypeSizer?.GetTypeSizeInBytes(varCheckInfo.Variable.DataType) > 400)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_COMMON_DATATYPE_OUT_OF_RANGE") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.0017", ErrorListItemType.Error);
                    }
                }
                else if (varCheckInfo.VarWorkSheet is OpcuaGlobalVarWorkSheet)
                {
                    // OPC UA sheets apply the same 400-byte limit, but the size comes from the OPC
                    // UA-specific sizing method. Arrays on other worksheets have no byte-size
                    // limit here.
                    if (varCheckInfo.Project.TagTypeSizer?.GetSpecialTagSupportTypeByteSizeOPCUA(varCheckInfo.Variable.DataType) > 400)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_COMMON_DATATYPE_OUT_OF_RANGE") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.0017", ErrorListItemType.Error);
                    }
                }

                //檢查元素資料類型
                if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                {
                    // When an array is marked RETAIN, derived element types must be a defined
                    // struct or union. Elementary element types must be in the copied retain list,
                    // extended with COUNTER for "C" and TIMER for "T" as in CheckElemetaryType.
                    if (arrayType.BaseType is DerivedType)
                    {
                        DerivedType derivedType = arrayType.BaseType as DerivedType;
                        if (!varCheckInfo.Project.IsStructDefined(derivedType.Name) && !varCheckInfo.Project.IsUnionDefined(derivedType.Name))
                        {
                            varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        }
                    }
                    else
                    {
                        ObservableCollection<BaseType> retainBaseTypeList = new ObservableCollection<BaseType>(VariableOption.GetRatainTypeSupportList);
                        if (VariableOption.GetRetainRegisterSupportList.Contains("C"))
                        {
                            retainBaseTypeList.Add(new ElementaryType(ElementaryDataType.COUNTER));
                        }
                        if (VariableOption.GetRetainRegisterSupportList.Contains("T"))
                        {
                            retainBaseTypeList.Add(new ElementaryType(ElementaryDataType.TIMER));
                        }
                        if (!retainBaseTypeList.Contains(arrayType.BaseType))
                        {
                            varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        }
                    }
                }

                // Whether or not RETAIN is set, elementary element types must appear in the array
                // element list passed to VarCheckInfo. That list is chosen by worksheet kind:
                // program, function block, global, EIP or OPC UA.
                if (arrayType.BaseType is ElementaryType && !varCheckInfo.ArraytypeList.Contains(arrayType.BaseType))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                }
                if (arrayType.BaseType is DerivedType)
                {
                    DerivedType derivedType = arrayType.BaseType as DerivedType;
                    // Arrays of STEP are rejected only when the project's data type list contains
                    // a system-default type named exactly STEP; the element name itself is matched
                    // using ignoreCase. The return skips the struct/union test, so such an array
                    // gets one error here rather than two.
                    if (varCheckInfo.Project?.DutManager?.DataTypeList?.Any(x => x.IsSystemDefault && x.Name == "STEP") == true && derivedType.Name.Equals("STEP", ignoreCase))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                        return;
                    }
                    // Apart from STEP, any derived element type that is not a defined struct or
                    // union is rejected, such as a function block or an enum.
                    if (!varCheckInfo.Project.IsStructDefined(derivedType.Name) && !varCheckInfo.Project.IsUnionDefined(derivedType.Name))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001", ErrorListItemType.Error);
                    }
                }
            }
        }
        /// <summary>
        /// 檢查位置格式有效
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckAddressFormatValid(VarCheckInfo varCheckInfo)
        {
            string inputAddress = varCheckInfo.Variable.Address;
            BaseType dataType = varCheckInfo.Variable.DataType;

            // An empty address skips every check in this method; CheckMustHasAddress handles the
            // EIP case where an address is required. The retain flag chooses between the retained
            // and the plain messages and codes below.
            if (!string.IsNullOrEmpty(inputAddress))
            {
                bool isRetain = varCheckInfo.Variable.IsRetain;

                // An address for which HasAtPos returns true is rejected with the plain
                // invalid-address code 0500.0332. The method then returns, so none of the format,
                // range, type or alignment checks below run for it.
                if (AddressManager.HasAtPos(inputAddress, out _))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_AddressIsNotValid") + ": " + inputAddress, "0500.0332", ErrorListItemType.Error);
                    return;
                }

                // The device range is checked only when the address is valid, because of the
                // else-if. A retained address that is invalid gets 0500.0096, and one that is out
                // of range gets 0500.0095. Non-retained addresses get 0500.0332 and 0500.0031.
                if (!AddressManager.IsValidVarAddressInTag(inputAddress, true, isRetain))
                {
                    string errorMessage = language.GetString(isRetain ? "PRG_E_Var_RetainedAddressIsNotValid" : "PRG_E_Var_AddressIsNotValid") + ": " + inputAddress;
                    string errorCode = isRetain ? "0500.0096" : "0500.0332";
                    varCheckInfo.AddErrorMessage(errorMessage, errorCode, ErrorListItemType.Error);
                }
                else if (AddressManager.IsDeviceOutOfRange(inputAddress, dataType, isRetain))
                {
                    string errorMessage = language.GetString(isRetain ? "PRG_E_CHK_OUT_OF_RETAIN_DEVICE_RANGE" : "PRG_E_CHK_OUT_OF_DEVICE_RANGE") + ": " + inputAddress;
                    string errorCode = isRetain ? "0500.0095" : "0500.0031";
                    varCheckInfo.AddErrorMessage(errorMessage, errorCode, ErrorListItemType.Error);
                }

                // The type match and 16-bit alignment checks run whatever the validity result
                // above. An invalid address can therefore also collect 0500.1007 and 0500.1014.
                if (!VarTypeChecker.IsValidDataTypeAddressInVarTable(dataType, inputAddress, varCheckInfo.VarWorkSheet))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_AddressNotMatchedWithType"), "0500.1007", ErrorListItemType.Error);
                }

                if (!VarTypeChecker.IsValidAlign16BitAddress(dataType, inputAddress, varCheckInfo.VarWorkSheet))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_ADDR_NOT_ALIGNED_16"), "0500.1014", ErrorListItemType.Error);
                }
            }
        }

        /// <summary>
        /// 檢查必須指定地址
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckMustHasAddress(VarCheckInfo varCheckInfo)
        {
            // Null and empty addresses both count as missing. This check is only called for EIP
            // rows, and only when the XYW flag is not true.
            if (string.IsNullOrEmpty(varCheckInfo.Variable.Address))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_MustAssignAddress"), "0500.1006", ErrorListItemType.Error);
            }
        }

        /// <summary>
        /// 檢查EIP、OPCUA不能使用複合資料類別
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckCantUseDerivedType(VarCheckInfo varCheckInfo)
        {
            // Every derived type is rejected here, whether or not it is defined in the project.
            // Arrays of derived element types are handled in CheckArrayTypeValid instead.
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                string derivedTypeName = (varCheckInfo.Variable.DataType as DerivedType).Name;
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + derivedTypeName, "0500.1001", ErrorListItemType.Error);
            }
        }

        /// <summary>
        /// 檢查初始值有效
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckInitialValueValid(VarCheckInfo varCheckInfo)
        {
            // The specific string error is chosen only when the value is invalid, the type is a
            // string, and a non-empty initial value does not both start and end with a double
            // quote. abc gets 0500.1015. An invalid "abc", an empty value, or a lone " (which
            // starts and ends with a quote) gets the generic 0500.1008.
            if (!VarInitialValueChecker.IsValidInitialValue(varCheckInfo.Variable.DataType, varCheckInfo.Variable.InitialValue))
            {
                if (varCheckInfo.Variable.DataType is StringType)
                {
                    string initial = varCheckInfo.Variable.InitialValue?.ToString();
                    if (!string.IsNullOrEmpty(initial))
                    {
                        if (!initial.StartsWith("\"") || !initial.EndsWith("\""))
                        {
                            varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_StringTypeInitialValueWithoutDoubleQuotes"), "0500.1015", ErrorListItemType.Error);
                            return;
                        }
                    }
                }
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_InitialValueNotMatchedWithType"), "0500.1008", ErrorListItemType.Error);
            }
            else
            {
                // The union overlap test runs only for initial values that passed. It adds a
                // warning (0501.0018) rather than an error, so it is listed separately from the
                // 0500 error codes.
                if (VarInitialValueChecker.HasUnionTypeDuplicateMemberInitValue(varCheckInfo.Variable))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP"), "0501.0018", ErrorListItemType.Warning);
                }
            }
        }

        /// <summary>
        /// 檢查FB工作表FB類型宣告輸入輸出/區域沒有VarClass
        /// </summary>
        /// <param name="varCheckInfo"></param>
        private void CheckFbVarWorkSheetFbTypeOnlyVarClass(VarCheckInfo varCheckInfo)
        {
            // The first condition is true exactly when the data type is a DerivedType. The rule
            // therefore covers derived types in any class other than VAR, such as VAR_INPUT,
            // VAR_OUTPUT and VAR_IN_OUT.
            if ((varCheckInfo.Variable.DataType as DerivedType == null) == false
               && varCheckInfo.Variable.VariableClass != VarScope.VAR)
            {
                DerivedType derivedType = (varCheckInfo.Variable.DataType as DerivedType);
                // Only derived types that PouManager recognises as function blocks are rejected. A
                // VAR_INPUT of a struct type passes, and an FB-typed variable passes when its
                // class is VAR.
                if (varCheckInfo.Project.PouManager.IsFbDerivedType(derivedType))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + derivedType.ToString(), "0500.1001", ErrorListItemType.Error);
                }
            }
        }
    }
}
