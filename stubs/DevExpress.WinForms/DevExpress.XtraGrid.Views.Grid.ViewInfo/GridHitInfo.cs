// Stand-in for DevExpress XtraGrid.Views.Grid.ViewInfo: what lies under a point of a grid view.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public partial class GridHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InRow => RowHandle >= 0;
        public bool InRowCell => InRow && Column != null;
    }
}
