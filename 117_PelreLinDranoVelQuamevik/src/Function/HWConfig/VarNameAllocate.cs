/*
 * Keeps global variables in step with hardware configuration names through GlobalVarManager.
 * GetVarName creates a new public variable and adds it to the first worksheet of the given type.
 * Removing, renaming and checking only act when a HwConfig worksheet exists.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public interface IVarNameAllocator
    {
        Variable GetVarName(string varName, string varType, GlobalVarSheetType sheetType);
        void RemoveVarName(string varName);
        string RenameVarName(string newName, string oldName);
    } // IVarNameAllocator

    public class VarNameAllocate : IVarNameAllocator
    {
        private readonly GlobalVarManager globalVarManager;

        public VarNameAllocate(GlobalVarManager globalVarManager)
        {
            this.globalVarManager = globalVarManager;
        }

        /// <summary>
        /// Returns null when the name is null or empty or no sheet of that type exists. For
        /// example, "IO-01" becomes "IO_01" and is then passed to
        /// GetVaildGlobalVarNameWithoutDuplicate before the variable is added.
        /// </summary>
        public Variable GetVarName(string varName, string varType, GlobalVarSheetType sheetType)
        {
            Variable variable = null;
            if (!string.IsNullOrEmpty(varName))
            {
                string moduldeName = NamingDashToUnderline(varName);
                if (globalVarManager.TryGetFirstVarWorkSheetByType(sheetType, out var globalVarWorkSheet))
                {
                    variable = new Variable(globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(moduldeName), new DerivedType(varType), VarScope.Public);
                    globalVarWorkSheet.AddVariable(variable);
                }
            }
            return variable;
        } // GetVarName
        private string NamingDashToUnderline(string moduleName)
        {
            return moduleName.Replace('-', '_');
        } // NamingDashToUnderline
        /// <summary>
        /// Does nothing when there is no HwConfig sheet or it has no variable with that name.
        /// </summary>
        public void RemoveVarName(string varName)
        {
            if (globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.HwConfig, out var globalVarWorkSheet)
                && globalVarWorkSheet.TryGetVariableByName(varName, out var variable))
                globalVarWorkSheet.RemoveVariable(variable);
        } // RemoveVarName

        /// <summary>
        /// The HwConfig sheet only has to exist here; both name lookups go through
        /// globalVarManager. The return value is always newName as passed in, even when nothing was
        /// renamed.
        /// </summary>
        public string RenameVarName(string newName, string oldName)
        {
            if (!string.IsNullOrEmpty(newName))
            {
                if (globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.HwConfig, out var globalVarWorkSheet))
                {
                    // A different variable that already holds newName is first given a name from
                    // GetVaildGlobalVarNameWithoutDuplicate, which frees newName for the old
                    // variable.
                    if (newName != oldName && globalVarManager.TryGetVariableByName(newName, out var globalVar))
                    {
                        globalVar.Name = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(newName);
                    };
                    if (globalVarManager.TryGetVariableByName(oldName, out var oldGlobalVar) && oldGlobalVar != null)
                    {
                        oldGlobalVar.Name = newName;
                    };
                }
            }
            return newName;
        } // RenameVarName
        /// <summary>
        /// Adds a variable only when the HwConfig sheet exists and has none by that name, and uses
        /// the name exactly as given, with no dash-to-underscore change.
        /// </summary>
        public void CheckVarNameInGlobalVariable(string varName, string varType)
        {
            if (globalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.HwConfig, out var globalVarWorkSheet) && !globalVarWorkSheet.TryGetVariableByName(varName, out var variable))
            {
                globalVarWorkSheet.AddVariable(new Variable(varName, new DerivedType(varType), VarScope.Public));
            }
        }
    } // VarNameAllocate
} // PelreLin.DranoVel.Quamevik.Function.HWConfig
