/*
 * Auto-arrange toolbar button that sets an image and a localized caption; Enabled and Visible are
 * inherited, so the button is usable and shown only while the controller's CanEdit is true.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AutoArrange : Button_EditTool
    {
        internal Button_AutoArrange(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_AutoArrange;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_AUTO_ARRANGE; }
        }
        #endregion
    }
}
