/*
 * Set/reset toolbar button with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_SetReset : Button_EditTool
    {
        internal Button_SetReset(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_SetReset;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_SET_RESET; }
        }

        public override bool Enabled
        {
            // Enabled reads CanSetReset on each access, while Visible comes from CanEdit in the
            // base, so the two can differ.
            get { return _Controller.CanSetReset; }
        }
        #endregion
    }
}
