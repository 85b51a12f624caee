/*
 * Cut toolbar button with the cut image; Enabled is read live from CanCut and Visible from the
 * inherited CanEdit, so it can show while disabled.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_Cut : Button_EditTool
    {
        internal Button_Cut(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.BOP_Cut;
        }

        #region Public Method

        public override bool Enabled
        {
            get { return _Controller.CanCut; }
        }
        #endregion      
    }
}
