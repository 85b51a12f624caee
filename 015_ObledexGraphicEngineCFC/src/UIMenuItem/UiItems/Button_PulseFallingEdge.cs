/*
 * Falling-edge pulse button with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_PulseFallingEdge : Button_EditTool
    {
        internal Button_PulseFallingEdge(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_Falling;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_BTN_PULSE_FALLING_EDGE_TRIGGER; }
        }

        public override bool Enabled
        {
            // CanChangeRisignFalling also drives the other pulse buttons, Button_RisingFalling and
            // SubMenuItem_PulseSetting, so they enable together; Visible stays CanEdit.
            get { return _Controller.CanChangeRisignFalling; }
        }
        #endregion
    }
}
