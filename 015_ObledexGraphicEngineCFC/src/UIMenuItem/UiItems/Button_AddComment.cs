/*
 * Line-comment toolbar button that sets its image and a localized caption and inherits Enabled and
 * Visible, so it is active and shown only while the controller's CanEdit holds.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddComment : Button_EditTool
    {
        internal Button_AddComment(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_LineComment;
        }

        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_COMMENT; }
        }
    }
}
