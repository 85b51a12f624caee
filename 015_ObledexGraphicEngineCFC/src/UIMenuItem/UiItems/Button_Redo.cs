using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    /// <summary>
    /// Redo command. Besides the CanEdit visibility rule, the caller can hide it through
    /// SetVisible.
    /// </summary>
    internal class Button_Redo : Button_EditTool
    {
        internal Button_Redo(Controller controller)
            : base(controller)
        {          
        }


        #region Public Method

        public override bool Enabled
        {
            get
            {
                return _Controller.CanRedo;
            }
        }

        /// <summary>
        /// Shown only when both the flag set by SetVisible and the inherited CanEdit rule allow it.
        /// Either one alone can hide the item.
        /// </summary>
        public override bool Visible
        {
            get { return mVisible && base.Visible; }
        }

        /// <summary>
        /// Raises change notices for Caption, Enabled and Visible, so a change made through
        /// SetVisible is announced by this method.
        /// </summary>
        public override void UpdateItemStatus()
        {
            OnPropertyChanged("Caption");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visible");
        }

        /// <summary>
        /// Stores the flag without raising a change notice. The new visibility takes effect on the
        /// next read of Visible.
        /// </summary>
        public void SetVisible(bool visible)
        {
            mVisible = visible;
        }
        #endregion   
    }
}
