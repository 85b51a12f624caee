/*
 * Select-all button whose Enabled override returns CanEdit, the same value Button_EditTool already
 * gives, so it is enabled and shown under one condition.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_SelectAll : Button_EditTool
    {
        internal Button_SelectAll(Controller controller)
            : base(controller)
        {
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanEdit; }
        }
        #endregion

    }
}
