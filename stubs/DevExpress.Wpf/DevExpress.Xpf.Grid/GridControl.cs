// Stand-in for DevExpress Xpf.Grid: the data grid and the tree list.
using DevExpress.Xpf.Grid.Native;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataControlBase
    {
        public GridControl()
        {
        }

        /// <summary>A grid made for a detail element; the stand-in shows no details, so the element is not kept.</summary>
        public GridControl(IDataControlOriginationElement dataControlOriginationElement)
        {
        }

        public MultiSelectMode SelectionMode { get; set; }

        /// <summary>The column of the focused cell.</summary>
        public new GridColumnBase CurrentColumn
        {
            get { return base.CurrentColumn; }
            set { base.CurrentColumn = (ColumnBase)value; }
        }

        /// <summary>The column models from which ColumnGeneratorTemplate makes the columns.</summary>
        public System.Collections.IEnumerable ColumnsSource { get; set; }

        public System.Windows.DataTemplate ColumnGeneratorTemplate { get; set; }

        public event CopyingToClipboardEventHandler CopyingToClipboard;
        public event PastingFromClipboardEventHandler PastingFromClipboard;
        public event CurrentColumnChangedEventHandler CurrentColumnChanged;
        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomGroupDisplayTextEventHandler CustomGroupDisplayText;
        public event GridSelectionChangedEventHandler SelectionChanged;

        /// <summary>The selected rows, bound to a list of the view model.</summary>
        public System.Collections.IList SelectedItems { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<GridSummaryItem> TotalSummary { get; } = new System.Collections.ObjectModel.ObservableCollection<GridSummaryItem>();

        /// <summary>Redraws the row; the stand-in draws no cells, so there is nothing to redraw.</summary>
        /// <summary>Handles of the selected rows (the rows of SelectedItems, else the focused row).</summary>
        public int[] GetSelectedRowHandles()
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                var handles = new System.Collections.Generic.List<int>();
                for (int handle = 0; handle < VisibleRowCount; handle++)
                {
                    if (SelectedItems.Contains(GetRow(handle))) handles.Add(handle);
                }
                return handles.ToArray();
            }
            return View != null && IsValidRowHandle(View.FocusedRowHandle) ? new[] { View.FocusedRowHandle } : new int[0];
        }

        public void RefreshRow(int rowHandle)
        {
        }

        /// <summary>The field names the rows are grouped by, in order.</summary>
        public System.Collections.Generic.List<string> GroupedFieldNames { get; } = new System.Collections.Generic.List<string>();

        /// <summary>Groups the rows by the column of that field name.</summary>
        public void GroupBy(string fieldName)
        {
            if (!GroupedFieldNames.Contains(fieldName))
            {
                GroupedFieldNames.Add(fieldName);
            }
        }

        /// <summary>Rereads the rows; the stand-in draws no cells, so there is nothing to redraw.</summary>
        public void RefreshData()
        {
        }
    }

    public class TreeListControl : DataControlBase
    {
        public MultiSelectMode SelectionMode { get; set; }

        /// <summary>The rows selected.</summary>
        public System.Collections.IList SelectedItems { get; } = new System.Collections.ObjectModel.ObservableCollection<object>();

        /// <summary>Rereads the nodes; the stand-in draws no cells, so there is nothing to redraw.</summary>
        public void RefreshData()
        {
        }
    }
}
