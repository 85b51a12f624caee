/*
 * Edit-tool button with no image or caption of its own; Enabled reads CanSetGroupExcutionOrder,
 * the flag shared with the Down, Front and Up order buttons, so all four switch together.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// 後移
    /// </summary>
    internal class Button_OrderBack : Button_EditTool
    {
        internal Button_OrderBack(Controller controller)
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
