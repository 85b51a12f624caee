/*
 * Creates, retypes, removes and name-checks axis variables in the global variable sheet named
 * "Motion_Tag_Table". It uses the global variable manager and keyword manager taken from the
 * axis-setting resource at construction. Every variable it creates or retypes gets the derived
 * type DL_MC.AXIS_REF, whatever axis type is passed. AddAxisVariable adds the given name as is, so
 * name checks happen apart from it. Duplicate detection relies on
 * GetValidRenameGlobalVarNameWithoutDuplicate, which rewrites the name and asks the manager for
 * one that does not clash.
 */
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxesVarManager
    {
        private IQuamevikAxisSettingResource axisResource = null;
        private GlobalVarManager globalVarManager;
        /// <summary>
        /// Get-only auto-properties, assigned once in the constructor from the resource.
        /// </summary>
        private Configuration.ModuleSetting.ModelQUAMEVIK.Definitions.IModuleSetting hwConfigModuleSetting
        {
            get;
        }

        private KeyWordManager keyWordManager
        {
            get;
        }
        /// <summary>
        /// Type name given to every axis variable, independent of the CornerAxisType argument.
        /// </summary>
        private readonly string VariableType_AXIS_REF = "DL_MC.AXIS_REF";

        public QuamevikAxesVarManager(IQuamevikAxisSettingResource motionResource)
        {
            this.axisResource = motionResource;
            hwConfigModuleSetting = motionResource.HWConfigModuleSetting;
            globalVarManager = motionResource.GlobalVarManager;
            keyWordManager = motionResource.KeyWordManager;
        }

        public Variable AddAxisVariable(string varName, CornerAxisType axistype)
        {
            Variable var = null;
            // Returns null and adds nothing when the sheet is missing; the new variable has global
            // scope and is neither validated nor de-duplicated here.
            if (globalVarManager.TryGetVarWorkSheetByName("Motion_Tag_Table", out GlobalVarWorkSheet axisVarWorkSheet))
            {
                DerivedType type = new DerivedType(VariableType_AXIS_REF);
                var = new Variable(varName, type, VarScope.VAR_GLOBAL);
                ((VarWorkSheet)axisVarWorkSheet).AddVariable(var);
            }
            return var;
        }

        public bool ChangeVariableType(Variable axisVar, CornerAxisType axistype)
        {
            bool isChanged = false;

            if (axisVar != null)
            {
                DerivedType type = new DerivedType(VariableType_AXIS_REF);
                // Any non-null variable is set to AXIS_REF and reported as changed, even if it
                // already had that type; a null variable returns false.
                axisVar.DataType = type;
                isChanged = true;
            }

            return isChanged;
        }

        public bool RemoveAxisVariable(Variable variable)
        {
            bool isRemoved = false;

            if (globalVarManager.TryGetVarWorkSheetByName("Motion_Tag_Table", out GlobalVarWorkSheet axisVarWorkSheet))
            {
                // The ?. with == true treats a null VariableWorkSheet like an absent variable, so
                // the method returns false instead of throwing.
                if (((VarWorkSheet)axisVarWorkSheet).VariableWorkSheet?.Contains(variable) == true)
                {
                    ((VarWorkSheet)axisVarWorkSheet).VariableWorkSheet.Remove(variable);
                    isRemoved = true;
                }
            }

            return isRemoved;
        }

        public bool CheckVariableNameIsValid(string varName)
        {
            bool isValid = false;
            int maxVarLength = 256;

            // Valid only when all four tests pass: GetNameError returns null, the length is at
            // most 256, IsValidObjectName returns false, and the name is not null or empty; for
            // example, a 257-character name fails on length.
            if (ValidationNameHelper.GetNameError(varName, maxVarLength) != null
                || varName.Length > maxVarLength
                || keyWordManager.IsValidObjectName(varName)
                || string.IsNullOrEmpty(varName))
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

            // Any difference between the input and the suggested name counts as a duplicate,
            // including a difference made only by the character rewrite before the manager's
            // check.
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
            string varNameNew = VariableUtility.NamingDashWhiteSpaceToUnderline(varName);

            // Reads GlobalVarManager through axisResource on each call rather than using the field
            // cached at construction.
            return axisResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(varNameNew);
        }

    }
}
