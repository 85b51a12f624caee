/*
 * Delete toolbar button with the delete image; Enabled comes from the controller's CanDelete and
 * Visible from CanEdit through Button_EditTool, each read whenever the property is asked.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_Delete : Button_EditTool
    {
        internal Button_Delete(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.BOP_Delete;
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanDelete; }
        }

        #endregion
    }
}
