/*
 * Check-button counterparts of the edit-tool bases: CheckButton_ControllerBase keeps the
 * Controller handed to its constructor on a TBarSubItemCheckButton, and CheckButton_EditTool
 * returns CanEdit for both Enabled and Visible, leaving subclasses to override Enabled or Down.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class CheckButton_ControllerBase : TBarSubItemCheckButton
    {
        protected Controller _Controller;

        internal CheckButton_ControllerBase(Controller controller)
        {
            _Controller = controller;
        }

    }
    public class CheckButton_EditTool : CheckButton_ControllerBase
    {

        internal CheckButton_EditTool(Controller controller)
            : base(controller)
        {
        }


        /// <summary>
        /// 當前是否可用
        /// </summary>
        public override bool Enabled
        {
            get { return _Controller.CanEdit; }
        }

        /// <summary>
        /// 當前是否可顯示
        /// </summary>
        public override bool Visible
        {
            get { return _Controller.CanEdit; }
        }

    }
}
