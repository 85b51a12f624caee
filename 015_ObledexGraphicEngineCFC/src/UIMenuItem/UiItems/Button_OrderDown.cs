/*
 * Order button whose Enabled reads CanSetGroupExcutionOrder, like the Back, Front and Up buttons,
 * so they enable as a set; Visible stays the inherited CanEdit rule.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// Down
    /// </summary>
    internal class Button_OrderDown : Button_EditTool
    {
        internal Button_OrderDown(Controller controller)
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
