/*
 * Rising-edge pulse button with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_PulseRisingEdge : Button_EditTool
    {
        internal Button_PulseRisingEdge(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_Rising;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_BTN_PULSE_RISING_EDGE_TRIGGER; }
        }

        public override bool Enabled
        {
            // Reads CanChangeRisignFalling, the flag of every pulse button here, so they all
            // switch together; Visible still comes from CanEdit.
            get { return _Controller.CanChangeRisignFalling; }
        }

        #endregion
    }
}
