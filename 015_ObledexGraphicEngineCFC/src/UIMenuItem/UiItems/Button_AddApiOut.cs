/*
 * Edit-tool button that can be hidden or shown through SetVisible on top of the CanEdit rule;
 * Enabled is the inherited CanEdit check.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_AddApiOut : Button_EditTool
    {
        internal Button_AddApiOut(Controller controller)
            : base(controller)
        {
        }


        public override bool Visible
        {
            // True only when mVisible is true and CanEdit is true; any other pair hides the
            // button.
            get { return mVisible && base.Visible; }
        }

        /// <summary>
        /// Refreshes Caption, Enabled and Visible.
        /// </summary>
        public override void UpdateItemStatus()
        {
            OnPropertyChanged("Caption");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visible");
        }

        public void SetVisible(bool visible)
        {
            mVisible = visible;
        }
    }
}
