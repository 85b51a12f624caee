/*
 * Menu button that launches the instruction wizard from the CFC editor. Its shortcut, icon and
 * caption key come from the application's registered instruction-wizard command, fetched once
 * through the Caliburn.Micro IoC container in the constructor. The view model decides visibility
 * and whether a click runs the wizard.
 */
using System;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonInstructionWizard : AppImpBarSubItemButton
    {
        #region Constructor

        internal ButtonInstructionWizard(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            // The command must be registered, since its key gesture, glyph and caption key are all
            // read from it.
            _instructionWizardCmd = commandManager.GetCommand(typeof(InstructionWizardCommand));
            this.ShortCutKey = KeyGestureToFormKeys(_instructionWizardCmd.KeyGesture);
            this.Image = BitmapImageToBitmap(_instructionWizardCmd.Glyph);
            this.OnButtonClickEvt += () =>
            {
                if (vModel.CanInvokeInstructionWizard)
                {
                    vModel.OnInvokeInstructionWizard();
                }
            };
        }
        #endregion

        #region Attribute
        CommandViewModel _instructionWizardCmd;
        #endregion

        public override bool Visible => vModel.CanInvokeInstructionWizard;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString(_instructionWizardCmd.Key);
    }
}
