/*
 * Output-node toolbar button that sets the add-output image and a localized caption, while Enabled
 * and Visible come from the base and track the controller's CanEdit.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddOutVariable : Button_EditTool
    {
        internal Button_AddOutVariable(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_CFC_AddOutput;
        }



        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_OUTPUTNODE; }
        }
    }
}
