/*
 * Non-active rising-edge pulse button that sets its image and a localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_PulseRisingEdge_NonActive : Button_EditTool
    {
        internal Button_PulseRisingEdge_NonActive(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_Rising_NonActive;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_BTN_PULSE_RISING_EDGE_NONACTIVE_TRIGGER; }
        }

        public override bool Enabled
        {
            // Enabled is the same CanChangeRisignFalling check used by the other pulse buttons and
            // the pulse submenu; Visible is inherited from Button_EditTool as CanEdit.
            get { return _Controller.CanChangeRisignFalling; }
        }
        #endregion
    }
}
