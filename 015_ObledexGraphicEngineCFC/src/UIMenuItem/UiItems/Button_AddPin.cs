/*
 * Toolbar button for adding an input pin, with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddPin : Button_EditTool
    {
        internal Button_AddPin(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_AddPin;
        }


        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_ADD_INPUTPIN; }
        }

        public override bool Enabled
        {
            // Enabled asks CanAddInPin while Visible still uses CanEdit from the base, so the
            // button can be shown yet greyed out.
            get { return _Controller.CanAddInPin; }
        }
        #endregion

      
    }
}
