/*
 * Check button for negation, with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// Negate
    /// </summary>    
    public class CheckButton_Negate : CheckButton_EditTool
    {
        internal CheckButton_Negate(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_Negate;
        }


        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_NEGATE; }
        }

        public override bool Enabled
        {
            // Enabled follows CanChangeNegate, while Visible stays the inherited CanEdit check.
            get { return _Controller.CanChangeNegate; }
        }

        public override bool Down
        {
            get
            {
                // The pressed look mirrors IsPinNegate on the controller; nothing is cached in the
                // button, so it reflects whatever the controller reports when read.
                return _Controller.IsPinNegate;
            }
        }
        #endregion
    }
}
