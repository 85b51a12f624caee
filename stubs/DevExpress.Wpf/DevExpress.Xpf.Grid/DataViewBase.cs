// Stand-in for DevExpress Xpf.Grid: the view of a data control (table or tree), which lays out its cells.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class DataViewBase : Control
    {
        public DataControlBase DataControl { get; internal set; }

        /// <summary>The element that shows the cell; the stand-in draws no cells, so none is found.</summary>
        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, ColumnBase column)
        {
            return null;
        }
    }

    public class TableView : DataViewBase
    {
    }

    public class TreeListView : DataViewBase
    {
    }
}
