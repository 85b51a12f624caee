// Stand-in for DevExpress XtraGrid.Views.Base: a view that a grid control shows its data through.
using System.ComponentModel;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum
    {
        Default,
        ShowAlways,
        ShowForFocusedCell
    }

    public enum ScrollVisibility
    {
        Auto,
        Never,
        Always
    }

    public class BaseView : Component
    {
        GridControl gridControl;

        public string Name { get; set; } = string.Empty;

        public GridControl GridControl
        {
            get { return gridControl; }
            set { gridControl = value; OnGridControlChanged(); }
        }

        protected virtual void OnGridControlChanged() { }
    }
}
