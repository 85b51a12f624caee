/*
 * Order button that shares CanSetGroupExcutionOrder with the Back, Down and Front buttons for
 * Enabled, and keeps the CanEdit rule for Visible.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// Up
    /// </summary>
    internal class Button_OrderUp : Button_EditTool
    {
        internal Button_OrderUp(Controller controller)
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
