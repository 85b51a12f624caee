/*
 * Non-active falling-edge pulse button that sets its image and a localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_PulseFallingEdge_NonActive : Button_EditTool
    {
        internal Button_PulseFallingEdge_NonActive(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_Falling_NonActive;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_BTN_PULSE_FALLING_EDGE_NONACTIVE_TRIGGER; }
        }

        public override bool Enabled
        {
            // This is the same CanChangeRisignFalling flag used by the rest of the pulse buttons
            // and the pulse submenu, so all of them are enabled or greyed out at once; Visible is
            // inherited.
            get { return _Controller.CanChangeRisignFalling; }
        }
        #endregion
    }
}
