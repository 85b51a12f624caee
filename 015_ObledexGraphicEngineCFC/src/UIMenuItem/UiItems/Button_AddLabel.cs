/*
 * Label toolbar button that only supplies an image and a localized caption; whether it is usable
 * or shown is left to the CanEdit rule of Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddLabel : Button_EditTool
    {
        internal Button_AddLabel(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_Label;
        }



        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_LABEL; }
        }
    }
}
