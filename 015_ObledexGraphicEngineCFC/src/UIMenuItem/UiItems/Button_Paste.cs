/*
 * Paste toolbar button with the paste image; Enabled asks the controller's CanPaste on each read,
 * and Visible keeps the CanEdit check from Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_Paste : Button_EditTool
    {
        internal Button_Paste(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.BOP_Paste;
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanPaste; }
        }

        #endregion     
    }
}
