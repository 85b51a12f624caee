/*
 * Submenu item for the rising/falling pulse settings. SubMenuItem_ControllerBase derives from
 * TBarSubItemButton directly rather than from Button_EditTool, so it only keeps the Controller and
 * adds no CanEdit rule.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class SubMenuItem_ControllerBase : TBarSubItemButton
    {
        protected Controller _Controller;

        internal SubMenuItem_ControllerBase(Controller controller)
        {
            _Controller = controller;
        }

    }
    public class SubMenuItem_PulseSetting : SubMenuItem_ControllerBase
    {
        internal SubMenuItem_PulseSetting(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_RisingFalling;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_MENU_RISING_FALLING_SETTING; }
        }

        public override bool Enabled
        {
            // Enabled shares CanChangeRisignFalling with the pulse buttons; Visible is not
            // overridden here, so it comes from TBarSubItemButton.
            get { return _Controller.CanChangeRisignFalling; }
        }
        #endregion
    }
}
