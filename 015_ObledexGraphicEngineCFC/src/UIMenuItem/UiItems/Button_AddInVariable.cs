/*
 * Input-node toolbar button that sets the add-input image and a localized caption, and leaves
 * Enabled and Visible to the base, where both follow the controller's CanEdit.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddInVariable : Button_EditTool
    {
        internal Button_AddInVariable(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_AddInput;
        }


        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_INPUTNODE; }
        }
    }
}
