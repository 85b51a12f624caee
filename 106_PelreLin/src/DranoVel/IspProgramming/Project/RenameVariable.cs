/*
 * Holds one row of the variable rename dialog: a variable to rename, the POU that owns it (null
 * for a global variable), the proposed new name and the rename range. Changing the proposed name
 * calls back into the owning dialog so it can re-check every row.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class RenameVariable : ViewModelBase
    {
        private Variable variable;
        private POU pou;
        /// <summary>
        /// Set by the owning dialog to its validation method, so that editing any row re-checks all
        /// rows and updates the OK button.
        /// </summary>
        public Action DisableOkBtnIfInvalid { get; set; }

        public string POUName
        {
            get
            {
                if (this.pou != null)
                {
                    return pou.Name;
                }
                // Global rows have no POU, so they show an empty POU name.
                return string.Empty;
            }
        }

        public POU POU
        {
            get { return pou; }
        }

        public string VariableName
        {
            get { return variable.Name; }
        }

        public string NewName
        {
            get { return this.GetProperty(() => NewName); }
            set
            {
                // The callback runs only when the value actually changes, so assigning the same
                // name again does not trigger re-validation.
                if (this.NewName != value)
                {
                    this.SetProperty(() => NewName, value);
                    DisableOkBtnIfInvalid?.Invoke();
                }
            }
        }

        public RenameVarRange RenameVarRange
        {
            get { return this.GetProperty(() => RenameVarRange); }
            set { this.SetProperty(() => RenameVarRange, value); }
        }

        public RenameVariable(Variable var, POU pou,RenameVarRange range)
        {
            variable = var;
            this.RenameVarRange = range;
            this.pou = pou;
        }
    }
}
