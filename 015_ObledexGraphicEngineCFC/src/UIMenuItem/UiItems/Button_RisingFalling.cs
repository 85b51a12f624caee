/*
 * Rising/falling toolbar button with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_RisingFalling : Button_EditTool
    {
        internal Button_RisingFalling(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_RisingFalling;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_RISING_FALLING; }
        }

        public override bool Enabled
        {
            // Uses CanChangeRisignFalling like the pulse buttons and SubMenuItem_PulseSetting,
            // which also shows this image, so they enable together; Visible stays CanEdit.
            get { return _Controller.CanChangeRisignFalling; }
        }

        #endregion
    }
}
