/*
 * Backs the dialog that adds an axes-variable worksheet to a motion project. The constructor
 * proposes a default name, and Check validates whatever name is entered. OnConfirm builds the
 * worksheet, appends it to the project's AxesVarManager list and then raises AddAxesVarWorkSheet
 * with it. Enter confirms only when CanConfirm allows it, while Escape always cancels.
 */
using System;
using System.Text;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    public class AddAxesVarWorkSheetViewModel : AddItemViewModel
    {
        private MotionProject motionProject;

        private KeyWordManager keyWordManager;

        /// <summary>
        /// Passed unchanged to the constructor of every AxesVarWorkSheet this dialog creates.
        /// </summary>
        private UInt32 userAxisID;

        public AddAxesVarWorkSheetViewModel(MotionProject motionProject, KeyWordManager keyWordManager, UInt32 userAxisID)
        {
            this.motionProject = motionProject;
            this.keyWordManager = keyWordManager;
            this.userAxisID = userAxisID;
            supportComment = true;
            // The name is seeded only when none is set yet. The localized "MOT_Axis" text goes
            // through GetVaildNameWithoutDuplicate so the proposal avoids names already in the
            // project.
            if (string.IsNullOrEmpty(newItemName))
            {
                newItemName = this.motionProject.GetVaildNameWithoutDuplicate(UIFrameworkManager.LanguageManager.GetString("MOT_Axis"));
            }
        }

        public event Action<AxesVarWorkSheet> AddAxesVarWorkSheet;

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                if (CanConfirm())
                {
                    OnConfirm();
                }
            }
        }

        protected override void OnConfirm()
        {
            AxesVarWorkSheet axisVar = new AxesVarWorkSheet(userAxisID);
            axisVar.Name = newItemName;
            axisVar.Comment = comment;
            // The sheet is appended before the event fires, so handlers that receive it already
            // find it in AxesVarWorkSheetList.
            this.motionProject.AxesVarManager.AxesVarWorkSheetList.Add(axisVar);

            this.AddAxesVarWorkSheet?.Invoke(axisVar);
        }

        protected override string Check()
        {
            // The checks run in order (syntax, then length, then duplicate) and return at the
            // first failure. For example, a name that is too long and already in use gets the
            // invalid-name text, not the duplicate one. Success returns the text of
            // CheckResult.Success rather than an empty string.
            string errMsg = string.Empty;

            // name syntax check
            if (!IdentifierPattern.IsValidMultiLangIdentifier(this.newItemName))
            {
                errMsg = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                return errMsg;
            }

            if (!IdentifierPattern.IsLengthUnderLimit(this.newItemName))
            {
                errMsg = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                return errMsg;
            }

            if (this.motionProject.CheckIsObjectNameDuplicated(this.newItemName))
            {
                errMsg = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                return errMsg;
            }

            return CheckResult.Success.ToString();
        }
    }
}
