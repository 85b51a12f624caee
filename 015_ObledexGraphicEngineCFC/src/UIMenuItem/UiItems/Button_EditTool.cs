/*
 * Base classes for toolbar items that read their state from a Controller: Button_ControllerBase
 * keeps the controller passed to its constructor, and Button_EditTool makes Enabled and Visible
 * both return CanEdit, so subclasses override only the property that differs.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC.UIMenuItem.UiItems

{
    public class Button_ControllerBase : TBarSubItemButton
    {
        protected Controller _Controller;

        internal Button_ControllerBase(Controller controller)
        {
            _Controller = controller;
        }

    }
    public class Button_EditTool : Button_ControllerBase
    {

        internal Button_EditTool(Controller controller)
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
