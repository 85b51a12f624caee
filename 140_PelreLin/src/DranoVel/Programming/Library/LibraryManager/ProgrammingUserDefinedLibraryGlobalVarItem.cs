/*
 * Shows a global variable worksheet from a user-defined library as a leaf in the library tree;
 * renames write to the worksheet's Name and the label is refreshed from it.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingUserDefinedLibraryGlobalVarItem : PLCLibraryItem
    {
        private GlobalVarWorkSheet varWorkSheet;
        public ProgrammingUserDefinedLibraryGlobalVarItem(GlobalVarWorkSheet varWorkSheet)
        {
            this.varWorkSheet = varWorkSheet;
            // The worksheet must not be null, because its Name is read here.
            this.SetDisplayName(varWorkSheet.Name);
        }

        public GlobalVarWorkSheet VarWorkSheet
        {
            get
            {
                return varWorkSheet;
            }
        }
        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return varWorkSheet.Name; }
            set
            {
                varWorkSheet.Name = value;
                SetDisplayName(this.EditName);
            }
        }
        private void SetDisplayName(string name)
        {
            // A fixed suffix marks the kind, so a worksheet named Foo shows as "Foo (Global
            // Variable)".
            this.DisplayName = name + " (Global Variable)";
        }
    }
}
