/*
 * Uses the same visibility scheme as the AND button: Visible needs both mVisible and CanEdit, and
 * SetVisible changes only the first of them.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_AddApiOR : Button_EditTool
    {
        internal Button_AddApiOR(Controller controller)
            : base(controller)
        {
        }


        public override bool Visible
        {
            get { return mVisible && base.Visible; }
        }

        /// <summary>
        /// Announces Caption, Enabled and Visible, the same pattern as undo and redo.
        /// </summary>
        public override void UpdateItemStatus()
        {
            OnPropertyChanged("Caption");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visible");
        }

        public void SetVisible(bool visible)
        {
            // Call UpdateItemStatus after this, since storing the flag raises no notice by itself.
            mVisible = visible;
        }
    }
}
