/*
 * Check button that toggles the controller's ShowToolTipsStatus; unlike the other edit-tool check
 * buttons, it is always enabled and shown and ignores CanEdit.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class CheckButton_ShowSymbolComment : CheckButton_EditTool
    {
        internal CheckButton_ShowSymbolComment(Controller controller)
            : base(controller)
        {
            this.Image = Properties.Resources.PRG_ShowHideallDeviceComment.ToBitmap();
        }

        /// <summary>
        /// 文字顯示
        /// </summary>
        public override string Caption
        {
            get { return ResourceProgramminigEditor.PRG_CFC_TOOLBAR_SHOWCOMMENT; }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public override bool Visible
        {
            get { return true; }
        }

        public override bool Down
        {
            // Down reads and writes the controller's ShowToolTipsStatus, so the state lives there;
            // the setter raises a Down change notice only after storing the value.
            get { return _Controller.ShowToolTipsStatus; }
            set {
                _Controller.ShowToolTipsStatus = value;
                OnPropertyChanged(nameof(Down));
            }
        }

    }
}
