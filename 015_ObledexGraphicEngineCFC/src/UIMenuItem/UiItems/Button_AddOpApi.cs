/*
 * Edit-tool button that sets no image or caption here, so it carries only the inherited CanEdit
 * rule for Enabled and Visible.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_AddOpApi : Button_EditTool
    {
     
        internal Button_AddOpApi(Controller controller)
            : base(controller)
        {
       }
    }
}
