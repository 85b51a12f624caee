/*
 * Menu button that opens the variable-prefix popup for a function block graphic selected in the
 * CFC editor. Visible requires edit permission and a function block as the selected element, and
 * the click handler repeats both checks before opening the popup.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonEnterPrefixVars : AppImpBarSubItemButton
    {
        #region Constructor

        internal ButtonEnterPrefixVars(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.OnButtonClickEvt += () =>
            {
                // Unlike Visible, this chain uses no null-conditional access, so the container,
                // graphic control and designer must exist when the button is clicked.
                Dalssoft.DiagramNet.BaseElement baseElm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement;
                if (!this.pController.CanEdit || baseElm == null || !(baseElm is CAVFBGraphic))
                    return;

                vModel.OnPopupVariablePrefixView();
            };
        }
        #endregion

        public override bool Visible
        {
            get
            {
                if (!this.pController.CanEdit)
                    return false;

                Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (baseElm == null || !(baseElm is CAVFBGraphic))
                    return false;


                return true;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("BOP_INPUT_WORDS_BY_PREFIX");
    }
}
