/*
 * Edit-tool button with no image or caption of its own; Enabled reads
 * CanSetTopologyExecutionOrder, and Visible keeps the CanEdit rule inherited from Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// Topology
    /// </summary>
    internal class Button_Topology : Button_EditTool
    {
        internal Button_Topology(Controller controller)
            : base(controller)
        {
        }


        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanSetTopologyExecutionOrder; }
        }
       
        #endregion
    }
}
