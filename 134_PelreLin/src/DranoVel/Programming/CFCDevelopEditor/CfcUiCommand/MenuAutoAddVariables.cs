/*
 * Builds a submenu holding two variable-adding buttons, and shows it only while editing is allowed
 * outside online edit mode with a CAVFBGraphic selected in the designer.
 */
using System.Collections.Generic;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class MenuAutoAddVariables : AppImpBarSubItemMenu
    {
        internal MenuAutoAddVariables(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.BtnAddDefaultVars = new ButtonAddDefaultVars(cfcViewModel);
            this.BtnEnterPrefixVars = new ButtonEnterPrefixVars(cfcViewModel);
            this.AddMenuItemRange(new List<IMenuItem>()
            {
                this.BtnAddDefaultVars,
                this.BtnEnterPrefixVars,
            });
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_AUTO_GENERATE_SYMBOLS");
            }
        }


        public override bool Visible
        {
            get
            {
                // A null view model or device info does not hide the menu here, since the
                // null-conditional chain yields null rather than true.
                if (!this.pController.CanEdit || vModel?.DeviceInfoObject?.IsOnlineEditMode == true)
                {
                    return false;
                }
                // Any null link in this chain leaves element null, which hides the menu.
                var element = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (element == null || !(element is Obledex.GraphicEngine.CFC.UiComponent.CAVFBGraphic))
                {
                    return false;
                }
                return true;
            }
        }

        internal IMenuItem BtnAddDefaultVars { get; }

        internal IMenuItem BtnEnterPrefixVars { get; }
    }
}
