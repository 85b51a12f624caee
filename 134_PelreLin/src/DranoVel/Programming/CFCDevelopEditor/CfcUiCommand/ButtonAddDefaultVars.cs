/*
 * Menu button that auto-adds variables to the variable worksheet for a function block graphic
 * selected in the CFC editor. Visible requires edit permission and a function block as the primary
 * selected element. The click handler checks again before calling the view model, this time
 * scanning the whole multi-selection.
 */
using System.Linq;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonAddDefaultVars : AppImpBarSubItemButton
    {
        internal ButtonAddDefaultVars(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.OnButtonClickEvt += () =>
            {
                var fbList = vModel.CfcContainer.GraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>();
                // Count() enumerates the OfType filter, so any function block anywhere in the
                // selection is enough here, while Visible looks only at the single
                // SelectedElement.
                if (!this.pController.CanEdit || fbList.Count() == 0)
                    return;

                vModel.AutoAddVariablesToVarWorkSheetOnBlock(string.Empty);
            };
        }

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

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("BOP_GENERATE_BY_DEFAULT");
    }
}
