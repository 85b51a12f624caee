/*
 * Copy toolbar button that sets the copy image, takes Enabled from the controller's CanCopy on
 * each read, and stays visible only while CanEdit holds.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_Copy : Button_EditTool
    {
        internal Button_Copy(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.BOP_Copy;
        }

        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanCopy; }
        }
        #endregion
    }
}
