// Stand-in for DevExpress Xpf.Grid: what lies under a point of a table or tree-list view. The stand-in
// draws no cells of its own, so an element that shows a row's item counts as that row's cell.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public enum TableViewHitTest
    {
        None,
        DataArea,
        Row,
        RowCell,
        ColumnHeader,
        ColumnHeaderPanel
    }

    public enum TreeListViewHitTest
    {
        None,
        EmptySpace,
        DataArea,
        Row,
        Cell,
        ColumnHeader,
        ColumnHeaderPanel
    }

    public class TableViewHitInfo
    {
        public TableViewHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = -1;
        public ColumnBase Column { get; set; }
        public bool InRow => HitTest == TableViewHitTest.Row || HitTest == TableViewHitTest.RowCell;
        public bool InRowCell => HitTest == TableViewHitTest.RowCell;
        public bool InColumnHeader => HitTest == TableViewHitTest.ColumnHeader;
    }

    public class TreeListViewHitInfo
    {
        public TreeListViewHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = -1;
        public ColumnBase Column { get; set; }
        public bool InRowCell => HitTest == TreeListViewHitTest.Cell;
    }

    /// <summary>Finds the rows of a data control by their items.</summary>
    public class DataController
    {
        readonly DataControlBase owner;

        public DataController(DataControlBase owner)
        {
            this.owner = owner;
        }

        /// <summary>The handle of the row that shows the item; -1 when none does.</summary>
        public int FindRowByRowValue(object value, int startRowHandle)
        {
            for (int i = System.Math.Max(0, startRowHandle); i < owner.VisibleRowCount; i++)
            {
                if (Equals(owner.GetRow(i), value)) return i;
            }
            return -1;
        }
    }

    /// <summary>The grid's sorted columns.</summary>
    public class GridSortInfoCollection : System.Collections.ObjectModel.ObservableCollection<GridSortInfo>
    {
        public void ClearSorting()
        {
            Clear();
        }
    }

    public class GridSortInfo
    {
        public string FieldName { get; set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
    }

    public class BaseColumn : FrameworkContentElement
    {
    }
}
