/*
 * Option toolbar button that sets the general-setting image and a localized caption; it inherits
 * Enabled and Visible, so it is usable and shown only while CanEdit holds.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_Option : Button_EditTool
    {
        internal Button_Option(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.BOP_GeneralSetting;
        }

        #region Public Method

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_OPTION; }
        }
        #endregion
    }
}
