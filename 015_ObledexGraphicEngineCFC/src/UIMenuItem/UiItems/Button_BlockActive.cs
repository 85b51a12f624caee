/*
 * Edit-tool button with no image or caption set here; Enabled reads the controller's
 * CanSetBlockEnable on each access, while Visible keeps the inherited CanEdit rule.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_BlockActive : Button_EditTool
    {
        internal Button_BlockActive(Controller controller)
            : base(controller)
        {
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanSetBlockEnable; }
        }
        #endregion

    }
}
