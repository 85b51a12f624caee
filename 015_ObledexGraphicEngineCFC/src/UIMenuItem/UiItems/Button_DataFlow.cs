/*
 * Edit-tool button without an image or caption of its own; Enabled follows
 * CanSetDataflowExecutionOrder and Visible follows the inherited CanEdit, so the two can differ.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// DataFlow
    /// </summary>
    internal class Button_DataFlow : Button_EditTool
    {
        internal Button_DataFlow(Controller controller)
            : base(controller)
        {
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanSetDataflowExecutionOrder; }
        }

        #endregion
    }
}
