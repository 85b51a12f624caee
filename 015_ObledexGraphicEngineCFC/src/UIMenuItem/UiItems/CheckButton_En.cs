/*
 * Check button for the En state, with its own image and localized caption.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// En
    /// </summary>
    public class CheckButton_En : CheckButton_EditTool
    {
        internal CheckButton_En(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_EN;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_EN; }
        }

        public override bool Enabled
        {
            // Enabled reads CanSetEnState; Visible keeps CanEdit from the base.
            get { return _Controller.CanSetEnState; }
        }

        public override bool Down
        {
            get
            {
                // The pressed state comes from SelectedBlocksHaveEn, read fresh on each access
                // rather than stored in the item.
                return _Controller.SelectedBlocksHaveEn;
            }
        }
        #endregion

    }
}
