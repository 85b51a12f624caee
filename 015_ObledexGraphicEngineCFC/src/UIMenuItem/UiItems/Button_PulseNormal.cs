/*
 * Normal pulse button; the image and localized caption are set here, and its state comes from the
 * controller.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_PulseNormal : Button_EditTool
    {
        internal Button_PulseNormal(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_ContactNO;
        }

 
        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_BTN_PULSE_NORMAL; }
        }

        public override bool Enabled
        {
            // Shares CanChangeRisignFalling with the edge buttons, while Visible follows the base
            // CanEdit rule, so the button may show disabled.
            get { return _Controller.CanChangeRisignFalling; }
        }
        #endregion
    }
}
