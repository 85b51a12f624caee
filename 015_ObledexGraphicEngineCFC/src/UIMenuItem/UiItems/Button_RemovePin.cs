/*
 * Toolbar button for removing an input pin, with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_RemovePin : Button_EditTool
    {
        internal Button_RemovePin(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_RemovePin;
        }


        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_REMOVE_INPUTPIN; }
        }

        public override bool Enabled
        {
            // Enabled asks CanDeleteInPin, while Button_AddPin reads CanAddInPin; Visible keeps
            // the CanEdit rule, so the button can show while disabled.
            get { return _Controller.CanDeleteInPin; }
        }

        #endregion
    }
}
