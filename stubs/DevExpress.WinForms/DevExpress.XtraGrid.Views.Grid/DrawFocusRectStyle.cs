// Stand-in for DevExpress XtraGrid.Views.Grid: how a grid view outlines the focused cell or row.
namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public partial class GridViewAppearances
    {
        public DevExpress.Utils.AppearanceObject SelectedRow { get; } = new DevExpress.Utils.AppearanceObject();
    }
}
