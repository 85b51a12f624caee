/*
 * Creates, finds, retypes and removes the global variables behind ECAM tables and tappets, always
 * in the first Motion-type global variable worksheet of the resource's GlobalVarManager. Tables
 * and tappets are declared as one-dimensional arrays whose element type is a DerivedType named
 * after the EcamVariableType value, indexed from 0 to amount-1. If no Motion sheet exists, the add
 * and lookup methods return null and RemoveVariable returns false. Name checks combine
 * ValidationNameHelper, a 256-character cap and the keyword manager. Duplicate resolution is
 * handed to the global var manager after the name passes through
 * VariableUtility.NamingDashWhiteSpaceToUnderline.
 */
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    public class QuamevikEcamVarManager
    {
        private IQuamevikECAMResource ecamResource;

        private GlobalVarManager globalVarManager;
        private KeyWordManager keyWordManager;

        public QuamevikEcamVarManager(IQuamevikECAMResource ecamResource)
        {
            this.ecamResource = ecamResource;
            this.globalVarManager = ecamResource.GlobalVarManager;
            this.keyWordManager = ecamResource.KeyWordManager;
        }

        /// <summary>
        /// The name is made unique before the variable is created, so the returned variable's name
        /// can differ from varName. The new variable is appended at the end of the sheet.
        /// </summary>
        public Variable AddEcamTableVariable(string varName, int amount, EcamVariableType ecamVarType)
        {
            Variable variable = null;
            varName = GetValidRenameGlobalVarNameWithoutDuplicate(varName);

            GlobalVarWorkSheet globalVarWorkSheet;
            if (this.globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Motion, out globalVarWorkSheet))
            {
                DerivedType derivedType = new DerivedType(ecamVarType.ToString());
                // The dimension spans 0 to amount-1. For example, amount 10 gives bounds 0..9,
                // which is 10 elements.
                ArrayType arrayType = new ArrayType(new List<Dimension>() { new Dimension(0, amount - 1) }, derivedType);
                variable = new Variable(varName, arrayType, VarScope.VAR_GLOBAL);
                globalVarWorkSheet.AddVariable(variable);
            }
            return variable;
        }

        /// <summary>
        /// Unlike AddEcamTableVariable, this method uses varName exactly as given. It places the
        /// tappet directly after its table variable so the pair stays adjacent in sheet order.
        /// </summary>
        public Variable AddEcamTappetVariable(Variable tableVar, string varName, int amount, EcamVariableType ecamVarType)
        {
            Variable variable = null;

            GlobalVarWorkSheet globalVarWorkSheet;
            if (this.globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Motion, out globalVarWorkSheet))
            {
                DerivedType derivedType = new DerivedType(ecamVarType.ToString());
                ArrayType arrayType = new ArrayType(new List<Dimension>() { new Dimension(0, amount - 1) }, derivedType);
                variable = new Variable(varName, arrayType, VarScope.VAR_GLOBAL);
                
                // Finds the table by comparing entries with ==. If tableVar is null or not in this
                // sheet, index is -1 and the tappet is appended instead.
                int index = globalVarWorkSheet.VariableWorkSheet.FindIndex(x => x == tableVar);
                if (index >= 0)
                {
                    // If the table sits at index 3, the tappet goes to 4 and every later entry
                    // shifts down by one.
                    globalVarWorkSheet.VariableWorkSheet.Insert(index + 1, variable);
                }
                else
                {
                    globalVarWorkSheet.AddVariable(variable);
                }
            }
            return variable;
        }

        public Variable GetExistingVariable(string varName)
        {
            GlobalVarWorkSheet globalVarWorkSheet;
            Variable variable = null;
            if (this.globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Motion, out globalVarWorkSheet))
            {
                globalVarWorkSheet.TryGetVariableByName(varName, out variable);
            }
            return variable;
        }

        /// <summary>
        /// Takes the variable by ref so the caller's reference is set to null only when the removal
        /// succeeds. It returns false for a null variable, a missing Motion sheet, or a variable
        /// not in that sheet.
        /// </summary>
        public bool RemoveVariable(ref Variable variable)
        {
            bool isPass = false;

            GlobalVarWorkSheet globalVarWorkSheet;
            if (variable != null && this.globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Motion, out globalVarWorkSheet))
            {
                // The null-conditional with == true also treats a null VariableWorkSheet as not
                // containing the variable.
                if (globalVarWorkSheet.VariableWorkSheet?.Contains(variable) == true)
                {
                    globalVarWorkSheet.VariableWorkSheet.Remove(variable);
                    variable = null;
                    isPass = true;
                }

            }
            return isPass;
        }

        /// <summary>
        /// MC_EQUIDISTANT_CAM_POINT_DATA becomes a plain derived type. Every other type becomes an
        /// array from 0 to amount-1, so amount is ignored for the equidistant type.
        /// </summary>
        public bool ChangeVariableType (Variable variable, EcamVariableType newType, int amount)
        {
            bool isPass = false;

            DerivedType newDerivedType = new DerivedType(newType.ToString());
            BaseType newVarDataType = newDerivedType;
            if (newType != EcamVariableType.MC_EQUIDISTANT_CAM_POINT_DATA)
            {
                newVarDataType = new ArrayType(new List<Dimension>() { new Dimension(0, amount - 1) }, newDerivedType);
            }
            variable.DataType = newVarDataType;

            return isPass;
        }


        public bool ChangeInitialValue(Variable variable, string initialValue)
        {
            bool isPass = false;

            // Parses the text through InitialValueParser and replaces the variable's initial value
            // with the result.
            variable.InitialValue = InitialValueParser.SetInitialValue(initialValue);

            return isPass;
        }

        public bool CheckVariableNameIsValid(string varName)
        {
            bool isValid = false;
            int varMaxLength = 256;
            // The name is rejected if any of these holds: the name helper reports an error, the
            // name is longer than 256 characters, keyWordManager.IsValidObjectName returns true,
            // or the name is null or empty.
            if (ValidationNameHelper.GetNameError(varName, 42) != null || varName.Length > varMaxLength || this.keyWordManager.IsValidObjectName(varName) || string.IsNullOrEmpty(varName))
            {
                isValid = false;
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        public bool IsVariableNameDuplicate(string varName)
        {
            bool isDuplicate = false;
            // Reports a duplicate whenever the returned name differs from the input. Any change
            // from the underscore normalization or from the uniqueness step therefore counts as a
            // duplicate.
            if (GetValidRenameGlobalVarNameWithoutDuplicate(varName) == varName)
            {
                isDuplicate = false;

            }
            else
            {
                isDuplicate = true;
            }
            return isDuplicate;
        }

        public string GetValidRenameGlobalVarNameWithoutDuplicate(string varName)
        {
            // Reads GlobalVarManager from ecamResource on each call rather than from the cached
            // field. The two refer to the same manager that the constructor copied.
            return this.ecamResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(varName));
        }
    }
}
