/*
 * Validates every row of a variable worksheet for function blocks, functions, programs and global
 * lists, and gathers ErrorMessage entries. Each sheet method builds a VarCheckInfo per row,
 * holding the row number, allowed base and array types, the project and one shared error list. It
 * then runs a fixed sequence of per-variable checks that append to that list. Local sheets create
 * the inherited locVariables dictionary before the loop and discard it afterwards. Function-block
 * and function variables must have no address, while program and global addresses must be well
 * formed and match their type.
 */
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
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.CornerProgramming.Checker.Tag
{
    public class CornerVariableChecker : VariableChecker
    {
        /// <summary>
        /// Kept as a field because CheckAddressFormatValid calls HasAtPos and
        /// IsValidVarAddressInTag on it.
        /// </summary>
        private AddressManager addressManager;

        public AddressManager AddressManager
        {
            get
            {
                return addressManager;
            }
        }
        
        /// <summary>
        /// Resolved once when the checker is created. Every message below is looked up by key
        /// through it.
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;

        public CornerVariableChecker(AddressManager addressManager, VarNameChecker varNameChecker, VarTypeChecker varTypeChecker, IVariableOption variableOption, VarInitialValueChecker varInitialValueChecker, KeyWordManager keyWordManager) : base(addressManager, varNameChecker, varTypeChecker, variableOption, varInitialValueChecker, keyWordManager)
        {
            this.addressManager = addressManager;
        }

        /// <summary>
        /// For function blocks the allowed base types depend on scope: one list for VAR_INPUT and
        /// VAR_OUTPUT, one for VAR_IN_OUT, and a general list for all other scopes.
        /// </summary>
        protected override IEnumerable<ErrorMessage> CheckFbVarWorkSheet(POU pou, ProgrammingProject project)
        {
            List<ErrorMessage> errorMessages = new List<ErrorMessage>();
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            // CheckVariableName indexes this dictionary when it reports a duplicate on a local
            // sheet, so it must exist before the loop starts.
            locVariables = new Dictionary<string, string>();
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i];
                ObservableCollection<BaseType> baseTypeList;
                if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT)
                {
                    baseTypeList = VariableOption.GetVarInputOutputBaseTypeList;
                }
                else if (variable.VariableClass == VarScope.VAR_IN_OUT)
                {
                    baseTypeList = VariableOption.GetVarInOutBaseTypeList;
                }
                else
                {
                    baseTypeList = VariableOption.GetVarBaseTypeList;
                }
                // i + 1 makes the row number one-based, so the first row is reported as row 1.
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1, baseTypeList, VariableOption.GetFbArrayBaseTypeList, project, errorMessages);
                // Every check runs even after earlier ones failed. A return inside a check ends
                // only that check, so one variable can collect several messages.
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressMustEmpty(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            // Clearing and nulling after the loop keeps this sheet's names out of the next sheet
            // check.
            locVariables?.Clear();
            locVariables = null;
            return errorMessages;
        }

        /// <summary>
        /// Chooses base types by scope exactly like the function-block check and reuses the
        /// function-block array list. The one added step is CheckCantUseFBType.
        /// </summary>
        protected override IEnumerable<ErrorMessage> CheckFuncVarWorkSheet(POU pou, ProgrammingProject project)
        {
            List<ErrorMessage> errorMessages = new List<ErrorMessage>();
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            locVariables = new Dictionary<string, string>();
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                Variable variable = varWorkSheet.VariableWorkSheet[i];
                ObservableCollection<BaseType> baseTypeList;
                if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT)
                {
                    baseTypeList = VariableOption.GetVarInputOutputBaseTypeList;
                }
                else if (variable.VariableClass == VarScope.VAR_IN_OUT)
                {
                    baseTypeList = VariableOption.GetVarInOutBaseTypeList;
                }
                else
                {
                    baseTypeList = VariableOption.GetVarBaseTypeList;
                }
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1, baseTypeList, VariableOption.GetFbArrayBaseTypeList, project, errorMessages);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                // A function variable whose derived type is a function block is reported as an
                // unsupported type.
                CheckCantUseFBType(varCheckInfo);
                CheckAddressMustEmpty(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            locVariables?.Clear();
            locVariables = null;
            return errorMessages;
        }

        /// <summary>
        /// Global rows all use the general base type list whatever their scope, plus the global
        /// array list. This method does not create locVariables.
        /// </summary>
        protected override IEnumerable<ErrorMessage> CheckGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project)
        {
            List<ErrorMessage> errorMessages = new List<ErrorMessage>();
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
                VarCheckInfo varCheckInfo = new VarCheckInfo(varWorkSheet.VariableWorkSheet[i], varWorkSheet, i + 1, VariableOption.GetBaseTypeList, VariableOption.GetGlobalArrayBaseTypeList, project, errorMessages);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                // Global and program variables may carry an address, so it is validated here
                // instead of having to be empty.
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            return errorMessages;
        }

        /// <summary>
        /// For programs the base type list depends on the POU's language, not on variable scope:
        /// SFC programs get their own list.
        /// </summary>
        protected override IEnumerable<ErrorMessage> CheckProgVarWorkSheet(POU pou, ProgrammingProject project)
        {
            List<ErrorMessage> errorMessages = new List<ErrorMessage>();
            VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
            locVariables = new Dictionary<string, string>();
            for (int i = 0; i < varWorkSheet.VariableWorkSheet.Count; i++)
            {
				Variable variable = varWorkSheet.VariableWorkSheet[i];
                ObservableCollection<BaseType> baseTypeList;
                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    baseTypeList = VariableOption.GetSfcBaseTypeList;
                }
                else
                {
                    baseTypeList = VariableOption.GetBaseTypeList;
                }
                VarCheckInfo varCheckInfo = new VarCheckInfo(variable, varWorkSheet, i + 1, baseTypeList, VariableOption.GetProgArrayBaseTypeList, project, errorMessages);
                CheckVariableName(varCheckInfo);
                CheckElemetaryType(varCheckInfo);
                CheckArrayTypeValid(varCheckInfo);
                CheckDerivedTypeExist(varCheckInfo);
                CheckAddressFormatValid(varCheckInfo);
                CheckInitialValueValid(varCheckInfo);
            }
            locVariables?.Clear();
            locVariables = null;
            return errorMessages;
        }

        /// <summary>
        /// The enum-name clash is reported without stopping. After that, the first failing stage
        /// among name error, identifier validity and duplicate adds its message and returns.
        /// </summary>
        private void CheckVariableName(VarCheckInfo varCheckInfo)
        {
            ProgrammingProject project = varCheckInfo.Project;
            VarWorkSheet varWorkSheet = varCheckInfo.VarWorkSheet;
            string variableName = varCheckInfo.Variable.Name;

            // Matching ignores case with the invariant culture, so a variable named "mode" clashes
            // with an enum type named "MODE".
            IEnumerable<string> enumNames = project?.DutManager?.DataTypeList?.Where(x => x.BaseType is EnumType)?.Select(x => x.Name);
            if (enumNames.AnyTrue(x => x.Equals(variableName, System.StringComparison.InvariantCultureIgnoreCase)))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_15"), "0500.0051");
            }

            // GetNameError supplies both the message and the code. When it fails, the keyword and
            // duplicate checks are skipped.
            if (GetNameError(variableName, out string errorMsg, out string errorCode))
            {
                varCheckInfo.AddErrorMessage(errorMsg, errorCode);
                return;
            }
            // Fails if the keyword manager rejects the name, or if the name checker flags it under
            // the NeedCheckDupZerosAsName option.
            if (!KeyWordManager.IsValidObjectName(variableName) || this.VarNameChecker.IsInvalidDupZerosName(this.VariableOption.NeedCheckDupZerosAsName, variableName))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_5"), "0500.0037");
                return;
            }
            if (CheckVarNameDup(varCheckInfo.VarWorkSheet, varCheckInfo.Variable.Name))
            {
                // The message is filled with the entry stored for this name: from locVariables
                // when the sheet is a LocalVarWorkSheet, otherwise from gloVariables.
                errorMsg = string.Format(language.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_6"), varWorkSheet is LocalVarWorkSheet ? locVariables[variableName] : gloVariables[variableName]);
                varCheckInfo.AddErrorMessage(errorMsg, "0500.0038");
            }
        }

        /// <summary>
        /// Only elementary types are checked here. Strings are tested for support and length, and
        /// every other elementary type is tested for list membership and retain support.
        /// </summary>
        private void CheckElemetaryType(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is ElementaryType)
            {
                if (varCheckInfo.Variable.DataType is StringType)
                {
                    // Any StringType in the allowed list is enough, whatever its length.
                    if (varCheckInfo.BaseTypeList.Where(t => t is StringType).FirstOrDefault() == null)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                        return;
                    }
                    // A length equal to the range's upper bound passes; one more fails.
                    if ((varCheckInfo.Variable.DataType as StringType).Length > VariableOption.GetStringTypeLengthRange.UpperBound)
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                        return;
                    }
                }
                else 
                {
                    // Non-string types must appear in the scope's allowed list. Only after that
                    // passes is the RETAIN qualifier tested, and this test is not applied to
                    // strings.
                    if (!varCheckInfo.BaseTypeList.Contains(varCheckInfo.Variable.DataType))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                        return;
                    }
                    if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                    {
                        if (!this.VariableOption.GetRatainTypeSupportList.Contains(varCheckInfo.Variable.DataType))
                        {
                            varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                        }
                    }
                }
            }
        }

        private void CheckAddressMustEmpty(VarCheckInfo varCheckInfo)
        {
            // Both null and an empty string count as no address.
            if (!string.IsNullOrEmpty(varCheckInfo.Variable.Address))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_CantAssignAddress"), "0500.1005");
            }
        }

        private void CheckDerivedTypeExist(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                DerivedType derivedType = varCheckInfo.Variable.DataType as DerivedType;
                // Only the derived type's name is checked, and it must be known to the project.
                if (!varCheckInfo.Project.IsDerivedTypeValid(derivedType.Name))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotDefined") + ": " + derivedType.Name, "0500.1002");
                }
            }
        }

        private void CheckArrayTypeValid(VarCheckInfo varCheckInfo)
        {
            // The four array tests are independent, so one array variable can receive up to four
            // copies of the same unsupported-type message.
            if (varCheckInfo.Variable.DataType is ArrayType)
            {
                ArrayType arrayType = varCheckInfo.Variable.DataType as ArrayType;
                // Catches arrays with zero dimensions as well as multi-dimensional ones.
                if (arrayType.DimensionList.Count != 1)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                }
                // Tests only the upper bound of the single dimension: 511 passes, 512 fails.
                if (arrayType.DimensionList.Count == 1 && arrayType.DimensionList[0].Upper >= 512)
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                }
                if (varCheckInfo.Variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                {
                    // For retained arrays the element type, not the array type, must be in the
                    // retain support list.
                    if (!this.VariableOption.GetRatainTypeSupportList.Contains(arrayType.BaseType))
                    {
                        varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                    }
                }
                // The element type must be in the array base list that the sheet method chose.
                if (!varCheckInfo.ArraytypeList.Contains(arrayType.BaseType))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + varCheckInfo.Variable.DataType.ToString(), "0500.1001");
                }
            }
        }

        private void CheckAddressFormatValid(VarCheckInfo varCheckInfo)
        {
            string address = varCheckInfo.Variable.Address;
            if (!string.IsNullOrEmpty(varCheckInfo.Variable.Address))
            {
                // An address for which HasAtPos returns true is rejected at once, and the
                // remaining address checks are skipped.
                if (AddressManager.HasAtPos(address, out _))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_AddressIsNotValid") + ": " + address, "0500.0332");
                    return;
                }
                // Tag validity and type matching are tested separately, so a bad address can
                // produce both messages.
                if (!AddressManager.IsValidVarAddressInTag(varCheckInfo.Variable.Address, true, varCheckInfo.Variable.IsRetain))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_AddressIsNotValid") + ": " + varCheckInfo.Variable.Address, "0500.0332");
                }
                if (!VarTypeChecker.IsValidDataTypeAddressInVarTable(varCheckInfo.Variable.DataType, varCheckInfo.Variable.Address, varCheckInfo.VarWorkSheet))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_AddressNotMatchedWithType"), "0500.1007");
                }
            }
        }

        private void CheckCantUseFBType(VarCheckInfo varCheckInfo)
        {
            if (varCheckInfo.Variable.DataType is DerivedType)
            {
                DerivedType derivedType = varCheckInfo.Variable.DataType as DerivedType;
                // PouManager decides whether the derived type is a function block. Non-derived
                // types are never reported here.
                if (varCheckInfo.Project.PouManager.IsFbDerivedType(varCheckInfo.Variable.DataType))
                {
                    varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + derivedType.Name, "0500.1001");
                }
            }
        }

        private void CheckInitialValueValid(VarCheckInfo varCheckInfo)
        {
            // Runs for every variable, even one whose type was already reported as unsupported or
            // undefined.
            if (!VarInitialValueChecker.IsValidInitialValue(varCheckInfo.Variable.DataType, varCheckInfo.Variable.InitialValue))
            {
                varCheckInfo.AddErrorMessage(language.GetString("PRG_E_Var_InitialValueNotMatchedWithType"), "0500.1008");
            }
        }
    }
}
