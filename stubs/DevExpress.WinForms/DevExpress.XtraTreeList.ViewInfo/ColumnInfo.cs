// Stand-in for DevExpress XtraTreeList.ViewInfo: a column header and its rectangle; the set of them, found by column.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class ColumnInfo
    {
        public ColumnInfo(TreeListColumn column, Rectangle bounds)
        {
            Column = column;
            Bounds = bounds;
        }

        public TreeListColumn Column { get; }
        public Rectangle Bounds { get; }
    }

    public class ColumnsInfo : List<ColumnInfo>
    {
        public ColumnInfo this[TreeListColumn column] => Find(c => c.Column == column);
    }
}
