/*
 * Menu button that opens the high-speed counter dialog. The view model's CanOpenHighSpeedCounter
 * decides visibility and is read again at click time to decide whether the dialog opens.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonHighSpeedCounter : AppImpBarSubItemButton
    {
        #region Constructor

        internal ButtonHighSpeedCounter(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_HighSpeed counter_32x32.ico");

            this.OnButtonClickEvt += () =>
            {
                // Re-checked on click, so a state change after the menu was shown does not open
                // the dialog.
                if (vModel.CanOpenHighSpeedCounter)
                {
                    vModel.ShowHighSpeedCounterDialog();
                }
            };
        }
        #endregion


        public override bool Visible => vModel.CanOpenHighSpeedCounter;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("HPC_UI_TitleName");
    }
}
