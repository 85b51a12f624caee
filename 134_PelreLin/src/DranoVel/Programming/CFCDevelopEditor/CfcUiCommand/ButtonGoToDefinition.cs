/*
 * Menu button that opens the definition of a selected function block's type. Visible holds every
 * condition, and the click handler evaluates it again before passing the block's type name to the
 * view model. The private click method repeats the same steps as the registered handler.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonGoToDefinition : AppImpBarSubItemButton
    {
        #region Constructor
        internal ButtonGoToDefinition(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_GoToDefinition.ico");
            this.OnButtonClickEvt += () =>
            {
                // Visible is re-evaluated at click time, so a selection that no longer qualifies
                // does nothing.
                if (Visible)
                {
                    var fbelm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVFBGraphic;
                    if (fbelm != null)
                    {
                        vModel.GoToFunctionBlockDefinitionExecute(fbelm.Block.TypeName);
                    }
                }
            };
        }



        #endregion


        public override bool Visible
        {
            get
            {
                Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                // Rejects an empty selection, any non-function-block element, and a graphic with
                // no block; the cast in the last test runs only after the type test has passed.
                if (baseElm == null || !(baseElm is CAVFBGraphic) || ((CAVFBGraphic)baseElm).Block == null)
                    return false;
                var fbElm = baseElm as CAVFBGraphic;
                // Only blocks with instance naming enabled qualify.
                if (!((CAVFBGraphic)baseElm).Block.IsEnableInstanceName)
                    return false;
                PelreLin.DranoVel.Programming.Project.Type.POU InstPou;
                // The block's type name must resolve to an FB POU in the project. A type name with
                // no matching FB POU, or a match whose library flag tested here is set, hides the
                // button.
                if (!vModel.Project.PouManager.TryGetFbPouByName(fbElm.Block.TypeName, out InstPou) || InstPou.IsDeltaLib)
                    return false;

                return true;

            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_GoToDefinition");


        /// <summary>
        /// Repeats the steps of the click handler registered in the constructor.
        /// </summary>
        void BtnGotoDefinition_Click()
        {
            if (Visible)
            {
                var fbelm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVFBGraphic;
                if (fbelm != null)
                {
                    vModel.GoToFunctionBlockDefinitionExecute(fbelm.Block.TypeName);
                }
            }
        }
    }
}
