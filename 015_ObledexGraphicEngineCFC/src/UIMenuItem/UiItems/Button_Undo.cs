/*
 * Undo button whose Enabled follows the controller's CanUndo, while visibility needs both its own
 * mVisible flag and the CanEdit check of Button_EditTool.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    internal class Button_Undo : Button_EditTool
    {
        internal Button_Undo(Controller controller)
            : base(controller)
        {
        }

        #region Public Method

        public override bool Enabled
        {
            get
            {
                return _Controller.CanUndo;
            }
        }

        public override bool Visible
        {
            // Example: CanEdit true with mVisible false hides the button, and in that case &&
            // never reads CanEdit.
            get { return mVisible && base.Visible; }
        }

        /// <summary>
        /// Caption, Enabled and Visible are re-announced here.
        /// </summary>
        public override void UpdateItemStatus()
        {
            OnPropertyChanged("Caption");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visible");
        }

        public void SetVisible(bool visible)
        {
            // Stores the flag only; run UpdateItemStatus to announce it.
            mVisible = visible;
        }
        #endregion

    }
}
