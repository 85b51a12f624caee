/*
 * Validates variable declaration worksheets and turns each problem into an ErrorMessage with a
 * localized description and a code such as 0500.1001. Each entry point (program, function block,
 * function, regular global and EIP global) picks the allowed base and array type lists for its
 * scope. It then wraps each row in a VarCheckInfo that carries the one-based row number and the
 * shared error list, and runs a fixed sequence of per-variable checks that append to that list.
 * Program and function block checks rebuild the inherited locVariables dictionary before their
 * loop and drop it afterward, so name lookups in CheckVariableName see only the current POU. The
 * check methods do not stop one another, so one variable can collect several messages.
 */
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    /// <summary>
    /// VAR_CONFIG宣告語言語法檢查
    /// </summary>
    public class VfdVariableChecker : VariableChecker
    {
        /// <summary>
        /// Taken from the UI framework when the checker is constructed; every description below is
        /// built from its GetString lookups, so message text follows that manager's current
        /// language.
        /// </summary>
        ILanguageManager language = UIFrameworkManager.LanguageManager;

        /// <summary>
        /// 宣告語法檢查DLL
        /// </summary>
        /// <param name="addressManager">[In]位址管理物件</param>
        /// <param name="varNameChecker">變數名稱檢查物件</param>
        /// <param name="varTypeChecker">變數型別檢查物件</param>
        /// <param name="variableOption">宣告語言檢查額外參數物件</param>
        /// <param name="varInitialValueChecker">變數初始值檢查物件</param>
        /// <param name="keyWordManager">關鍵字檢查物件</param>
        public VfdVariableChecker(AddressManager addressManager, VarNameChecker varNameChecker, VarTypeChecker varTypeChecker,
            IVariableOption variableOption, VarInitialValueChecker varInitialValueChecker, KeyWordManager keyWordManager) :
            base(addressManager, varNameChecker, varTypeChecker, variableOption, varInitialValueChecker, keyWordManager)
        {

        }

        /// <summary>
        /// 檢查Program POU 所有的var worksheet(OI4 global or local)
        /// </summary>
        /// <param name="pou"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckProgVarWorkSheet(POU pou, ProgrammingProject project)
        {
            var errorList = new List<ErrorMessage>();
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            // A fresh dictionary per call keeps local-name lookups scoped to this POU;
            // CheckVariableName indexes it by name when the worksheet is a LocalVarWorkSheet.
            locVariables = new Dictionary<string, string>();

            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i];

                // SFC programs draw element types from their own list; all other program languages
                // share the general base type list.
                var baseTypeList = pou.CodeLanguage == ProgrammingLanguage.SFC ?
                    VariableOption.GetSfcBaseTypeList : VariableOption.GetBaseTypeList;

                // Row numbers passed on are one-based, so the first worksheet row is reported as
                // 1; every check for this row appends to the same errorList.
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1,
                    baseTypeList, VariableOption.GetProgArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            // Cleared and nulled after the loop so no names from this POU remain for the next
            // worksheet checked.
            locVariables?.Clear();
            locVariables = null;
            return errorList;
        }

        /// <summary>
        /// 檢查FB POU 所有的var worksheet(OI4 global or local)
        /// </summary>
        /// <param name="pou"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckFbVarWorkSheet(POU pou, ProgrammingProject project)
        {
            var errorList = new List<ErrorMessage>();
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            locVariables = new Dictionary<string, string>();

            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i];

                // The allowed element types depend on the variable's scope: input and output share
                // one list, in-out has its own, and every other scope uses the plain VAR list.
                ObservableCollection<BaseType> _baseTypeList;
                if (variable.VariableClass == VarScope.VAR_INPUT ||
                    variable.VariableClass == VarScope.VAR_OUTPUT)
                {
                    _baseTypeList = VariableOption.GetVarInputOutputBaseTypeList;
                }
                else if (variable.VariableClass == VarScope.VAR_IN_OUT)
                {
                    _baseTypeList = VariableOption.GetVarInOutBaseTypeList;
                }
                else
                {
                    _baseTypeList = VariableOption.GetVarBaseTypeList;
                }

                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1,
                    _baseTypeList, VariableOption.GetFbArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                // Function block worksheets reject every derived type, unlike programs, which only
                // require the type to exist in the project.
                CheckFbVarWorkSheetDerivedTypeExist(varCheckInfo);
                // Unlike programs, function block variables are not checked for address format;
                // only VAR entries may carry an address at all.
                CheckAddressMustEmpty(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            locVariables?.Clear();
            locVariables = null;
            return errorList;
        }

        /// <summary>
        /// 檢查Function POU 所有的var worksheet(OI4 global or local)
        /// </summary>
        /// <param name="pou"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckFuncVarWorkSheet(POU pou, ProgrammingProject project)
        {
            // Function POUs are not examined here; the returned list is always empty.
            var errorList = new List<ErrorMessage>();
            return errorList;
        }

        /// <summary>
        /// 檢查Global Var Worksheet
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        protected override IEnumerable<ErrorMessage> CheckGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            var errorList = new List<ErrorMessage>();
            // Dispatch is by runtime type: EIP global worksheets get the stricter EIP rules, and
            // any other global worksheet gets the same checks as a program worksheet.
            if (varWorkSheet is EipGlobalVarWorkSheet)
            {
                var eipErrors = CheckEipGlobalVarWorkSheet(varWorkSheet as EipGlobalVarWorkSheet, project);
                errorList.AddRange(eipErrors);
            }
            else
            {
                var regularErrors = CheckRegularGlobalVarWorkSheet(varWorkSheet, project);
                errorList.AddRange(regularErrors);
            }

            return errorList;
        }

        /// <summary>
        /// Mirrors the program worksheet checks but uses the global array base type list and does
        /// not reset locVariables, since a global worksheet is not a LocalVarWorkSheet.
        /// </summary>
        private IEnumerable<ErrorMessage> CheckRegularGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            var errorList = new List<ErrorMessage>();

            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i],
                        varWorkSheet, i + 1, VariableOption.GetBaseTypeList, VariableOption.GetGlobalArrayBaseTypeList, project, errorList);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }

            return errorList;
        }

        private IEnumerable<ErrorMessage> CheckEipGlobalVarWorkSheet(EipGlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            var errorList = new List<ErrorMessage>();

            // The count check looks at the worksheet as a whole and runs once before the per-row
            // loop, so its message has the worksheet name as Source rather than a row.
            CheckEipTagCount(varWorkSheet, errorList);

            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i],
                    varWorkSheet, i + 1, VariableOption.GetEipBaseTypeList, VariableOption.GetEipArrayBaseTypeList, project, errorList);

                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                // Beyond the ordinary array rules, EIP BOOL arrays must have a length that is a
                // multiple of 16, no derived types are allowed, and each tag must carry an
                // address.
                CheckEipBoolArrayValid(varCheckInfo);
                CheckCantUseDerivedType(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckMustHasAddress(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }

            return errorList;
        }

        private void CheckEipTagCount(EipGlobalVarWorkSheet varWorkSheet, List<ErrorMessage> errorList)
        {
            // A worksheet holding exactly EipTagCountLimit rows passes; one more row raises a
            // single error that states the limit after the localized text.
            if (varWorkSheet.VariableWorkSheet.Count > VariableOption.EipTagCountLimit)
            {
                errorList.Add(new ErrorMessage()
                {
                    Description = $"{language.GetString("PRG_E_Var_ExceedEipTagCountLimit")}: {VariableOption.EipTagCountLimit}",
                    ErrorCode = "0500.1010",
                    Source = varWorkSheet.Name
                });
            }
        }

        /// <summary>
        /// Three name rules are tried in order and the first failing one returns, so a variable
        /// gets at most one name error from this method.
        /// </summary>
        private void CheckVariableName(VarCheckInfo varCheckInfo)
        {
            var project = varCheckInfo.Project;
            var varWorkSheet = varCheckInfo.VarWorkSheet;
            var name = varCheckInfo.Variable.Name;

            // GetNameError supplies both strings through out parameters, and they are passed
            // straight to AddErrorMessage.
            if (GetNameError(name, out var title, out var description))
            {
                varCheckInfo.AddErrorMessage(title, description, ErrorListItemType.Error);
                return;
            }

            //IdentifyDefNotKeyword
            if (!KeyWordManager.IsValidObjectName(name) ||
                VarNameChecker.IsInvalidDupZerosName(VariableOption.NeedCheckDupZerosAsName, name))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_5"),
                    "0500.0037", ErrorListItemType.Error);
                return;
            }

            //IdentifyDefDupCrossScope
            if (CheckVarNameDup(varCheckInfo.VarWorkSheet, varCheckInfo.Variable.Name))
            {
                // The message names the scope of the earlier declaration, read from locVariables
                // for local worksheets and from gloVariables otherwise, keyed by the variable
                // name.
                string type = varWorkSheet is LocalVarWorkSheet ? locVariables[name] : gloVariables[name];
                description = string.Format(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_6"), type);
                varCheckInfo.AddErrorMessage(description, "0500.0038", ErrorListItemType.Error);
                return;
            }
        }

        /// <summary>
        /// Only elementary types are checked here; array and derived types fall through with no
        /// message and are handled by their own checks.
        /// </summary>
        private void CheckElemetaryType(VarCheckInfo varCheckInfo)
        {
            // 檢查EDS資料型別正確性，若不正確則報錯
            if (varCheckInfo.Variable.DataType is ElementaryType)
            {
                if (varCheckInfo.Variable.DataType is StringType)
                {
                    // Strings are admitted by kind: any StringType in the base type list allows
                    // the variable, and the declared length is then bounded separately.
                    var stringType = varCheckInfo.BaseTypeList.Where(t => t is StringType).FirstOrDefault();
                    if (stringType is null)
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                            "0500.1001", ErrorListItemType.Error);
                        return;
                    }

                    var strVarType = varCheckInfo.Variable.DataType as StringType;

                    // Lengths up to and including the upper bound pass; the lower bound of the
                    // range is not consulted here.
                    if (strVarType.Length > VariableOption.GetStringTypeLengthRange.UpperBound)
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                       "0500.1001", ErrorListItemType.Error);
                        return;
                    }
                }
                else
                {
                    // Non-string elementary types must appear in the scope's base type list
                    // exactly as declared.
                    if (!varCheckInfo.BaseTypeList.Contains(varCheckInfo.Variable.DataType))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                            "0500.1001", ErrorListItemType.Error);
                        return;
                    }

                    //retain
                    if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN) &&
                        !VariableOption.GetRatainTypeSupportList.Contains(varCheckInfo.Variable.DataType))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                       "0500.1001", ErrorListItemType.Error);
                    }
                }
            }

        }

        private void CheckAddressMustEmpty(VarCheckInfo varCheckInfo)
        {
            // 檢查address必須為空
            if (!string.IsNullOrEmpty(varCheckInfo.Variable.Address) && varCheckInfo.Variable.VariableClass != VarScope.VAR)
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_CantAssignAddress"),
                    "0500.1005", ErrorListItemType.Error);
            }
        }

        private void CheckDerivedTypeExist(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                var derivedType = varCheckInfo.Variable.DataType as DerivedType;

                // 檢查是否存在於專案的dataType裡面
                if (!varCheckInfo.Project.IsDerivedTypeValid(derivedType.Name))
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotDefined")}: {derivedType.Name}",
                        "0500.1002", ErrorListItemType.Error);
                }

                // retain不能用Fb
                if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN) &&
                    varCheckInfo.Project.PouManager.IsFbDerivedType(derivedType))
                {
                    varCheckInfo.AddErrorMessage(
                        $"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {derivedType}",
                        "0500.1001",
                        ErrorListItemType.Error);
                }
            }
        }

        private void CheckFbVarWorkSheetDerivedTypeExist(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                var derivedType = varCheckInfo.Variable.DataType as DerivedType;

                // FB Var 宣告是不能使用DataTypes裡面的資料型態
                varCheckInfo.AddErrorMessage(
                    $"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {derivedType}",
                    "0500.1001",
                    ErrorListItemType.Error);
            }

        }

        private void CheckEipBoolArrayValid(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is ArrayType)
            {
                var arrayVarType = varCheckInfo.Variable.DataType as ArrayType;

                // Only arrays whose element type is elementary BOOL are constrained; other element
                // types pass this check untouched.
                if (arrayVarType.BaseType is ElementaryType &&
                    (arrayVarType.BaseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    // For example a BOOL array of 32 elements passes and one of 20 fails, since 20
                    // % 16 is 4.
                    if (arrayVarType.GetArrayCount() % 16 != 0)
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                            "0500.1001", ErrorListItemType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The array checks below do not return early, so one array declaration can collect several
        /// of the same 0500.1001 messages.
        /// </summary>
        private void CheckArrayTypeValid(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is ArrayType)
            {
                var arrayVarType = varCheckInfo.Variable.DataType as ArrayType;

                // array[0..n]
                // array只能宣告單維度
                if (arrayVarType.DimensionList.Count == 1 && arrayVarType.DimensionList[0].Lower != 0)
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                        "0500.1001", ErrorListItemType.Error);
                }

                // 只能宣告單維度
                if (arrayVarType.DimensionList.Count != 1)
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                        "0500.1001", ErrorListItemType.Error);
                }

                // array[n]
                // 上限為512
                if (arrayVarType.DimensionList.Count == 1 && arrayVarType.DimensionList[0].Upper >= 512)
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                        "0500.1001", ErrorListItemType.Error);
                }

                // retain不能用array
                if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN) &&
                    !VariableOption.GetRatainTypeSupportList.Contains(arrayVarType.BaseType))
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                         "0500.1001", ErrorListItemType.Error);
                }

                // 陣列宣告的數值型態須為UINT, SINT, DINT, INT, USINT, UDINT, REAL STRING, WSTRING, MEMORY, BOOL...等Elementary值
                // BaseType是ElementaryType or StringType
                if (!varCheckInfo.ArraytypeList.Contains(arrayVarType.BaseType))
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {varCheckInfo.Variable.DataType.ToString()}",
                        "0500.1001", ErrorListItemType.Error);
                }
            }
        }

        /// <summary>
        /// An empty or null address is not checked here; EIP worksheets require one separately
        /// through CheckMustHasAddress.
        /// </summary>
        private void CheckAddressFormatValid(VarCheckInfo varCheckInfo)
        {
            string address = varCheckInfo.Variable.Address;

            // 如果有address才比較
            if (!string.IsNullOrEmpty(address))
            {
                int tempPos;
                // When HasAtPos reports true the address is refused at once and returns, skipping
                // the range and type-match checks; the position it outputs is not used.
                if (AddressManager.HasAtPos(address, out tempPos))
                {
                    varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_AddressIsNotValid")}: {address}",
                        "0500.0332", ErrorListItemType.Error);
                    return;
                }
                else
                {
                    // 使用AddressValidateRule檢查 (Ex:IX0.0.1-IX0.0.7)
                    if (!AddressManager.IsValidVarAddressInTag(address, true, varCheckInfo.Variable.IsRetain))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_AddressIsNotValid")}: {address}",
                            "0500.0332", ErrorListItemType.Error);
                    }
                    else if (AddressManager.IsDeviceOutOfRange(address, varCheckInfo.Variable.DataType, false))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_CHK_OUT_OF_DEVICE_RANGE")}: {address}", 
                            "0500.0031", ErrorListItemType.Error);
                    }
                    else if (AddressManager.IsDeviceOutOfRange(varCheckInfo.Variable.Address, varCheckInfo.Variable.DataType, false))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_CHK_OUT_OF_DEVICE_RANGE")}: {varCheckInfo.Variable.Address}", 
                            "0500.0031", ErrorListItemType.Error);
                    }

                    // 使用VarTypeChecker進行dataType檢查
                    if (!VarTypeChecker.IsValidDataTypeAddressInVarTable(varCheckInfo.Variable.DataType, address, varCheckInfo.VarWorkSheet))
                    {
                        varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_AddressNotMatchedWithType")}",
                            "0500.1007", ErrorListItemType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Used only for EIP global worksheets, where every tag must be bound to an address.
        /// </summary>
        private void CheckMustHasAddress(VarCheckInfo varCheckInfo)
        {
            // 檢查變數有沒有address
            if (string.IsNullOrEmpty(varCheckInfo.Variable.Address))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_MustAssignAddress"),
                    "0500.1006",
                    ErrorListItemType.Error);
            }
        }

        private void CheckCantUseDerivedType(VarCheckInfo varCheckInfo)
        {
            // Any derived type is refused in EIP worksheets, whether or not it exists in the
            // project.
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                var derivedType = varCheckInfo.Variable.DataType as DerivedType;
                string derivedTypeName = derivedType.Name;

                // 不能使用任何Derived Type
                varCheckInfo.AddErrorMessage(
                    $"{language.GetString("PRG_E_Var_TypeIsNotSupported")}: {derivedTypeName}",
                    "0500.1001",
                    ErrorListItemType.Error);
            }
        }

        private void CheckInitialValueValid(VarCheckInfo varCheckInfo)
        {
            // 檢查InitialValue
            if (!VarInitialValueChecker.IsValidInitialValue(varCheckInfo.Variable.DataType, varCheckInfo.Variable.InitialValue))
            {
                varCheckInfo.AddErrorMessage($"{language.GetString("PRG_E_Var_InitialValueNotMatchedWithType")}",
                    "0500.1008",
                    ErrorListItemType.Error);
                return;
            }

            // UnionType的成員初始值重疊定義
            if (VarInitialValueChecker.HasUnionTypeDuplicateMemberInitValue(varCheckInfo.Variable))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP"), "0501.0018", ErrorListItemType.Warning);
                return;
            }
        }
    }
}
