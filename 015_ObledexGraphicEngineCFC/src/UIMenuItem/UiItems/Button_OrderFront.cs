/*
 * Order button with no image or caption set here; Enabled follows CanSetGroupExcutionOrder and
 * Visible follows CanEdit through Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_OrderFront : Button_EditTool
    {
        internal Button_OrderFront(Controller controller)
            : base(controller)
        {
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanSetGroupExcutionOrder; }
        }
        #endregion
    }
}
