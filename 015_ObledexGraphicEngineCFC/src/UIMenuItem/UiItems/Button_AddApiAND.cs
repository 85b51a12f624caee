/*
 * Edit-tool button whose visibility has an extra switch: it appears only when its own mVisible
 * flag and the controller's CanEdit are both true, while Enabled stays the CanEdit rule inherited
 * from Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_AddApiAND : Button_EditTool
    {
        internal Button_AddApiAND(Controller controller)
            : base(controller)
        {         
        }
     

        public override bool Visible
        {
            get { return mVisible && base.Visible; }
        }

        /// <summary>
        /// Visible is included in the change notices raised here.
        /// </summary>
        public override void UpdateItemStatus()
        {      
            OnPropertyChanged("Caption");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visible");
        }

        public void SetVisible(bool visible)
        {
            // Only stores the flag; nothing is announced until UpdateItemStatus runs.
            mVisible = visible;
        }
    }
}
