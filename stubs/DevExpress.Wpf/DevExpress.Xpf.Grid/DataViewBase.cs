// Stand-in for DevExpress Xpf.Grid: the view of a data control (table or tree), which lays out its cells.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class DataViewBase : Control
    {
        /// <summary>The view's search box.</summary>
        public DevExpress.Xpf.Editors.SearchControl SearchControl { get; } = new DevExpress.Xpf.Editors.SearchControl();

        /// <summary>The cell element under the mouse: the element hit, or the cell element around it.</summary>
        public FrameworkElement GetCellElementByMouseEventArgs(System.Windows.Input.MouseEventArgs e)
        {
            var hit = e?.OriginalSource as DependencyObject;
            while (hit != null && !(hit is LightweightCellEditor))
            {
                hit = System.Windows.Media.VisualTreeHelper.GetParent(hit);
            }
            return hit as FrameworkElement ?? e?.OriginalSource as FrameworkElement;
        }

        public DataControlBase DataControl { get; internal set; }

        /// <summary>The row shown at the top; the stand-in does not scroll, so the first.</summary>
        public int TopRowIndex { get; set; }

        /// <summary>The number of rows (tree nodes) of the control.</summary>
        public int TotalNodesCount => DataControl?.VisibleRowCount ?? 0;

        /// <summary>The editor open in the focused cell; the stand-in draws no cells, so none is open.
        /// Dynamic because the stand-in's editors stand on different WPF bases (BaseEdit on TextBox,
        /// ComboBoxEdit on ComboBox), while callers cast it to either.</summary>
        public dynamic ActiveEditor { get; private set; }

        /// <summary>Opens the focused cell's editor; the stand-in draws no cells, so there is none to open.</summary>
        public void ShowEditor()
        {
        }

        public void ShowEditor(bool selectAll)
        {
        }

        /// <summary>True while a cell editor is open; the stand-in opens none.</summary>
        public bool IsEditing => ActiveEditor != null;

        /// <summary>Closes the cell editor, keeping its value; none is open in the stand-in.</summary>
        public void CloseEditor()
        {
        }

        /// <summary>Writes the open editor's value to the cell; none is open in the stand-in.</summary>
        public void PostEditor()
        {
        }

        /// <summary>Posts the open editor's value; none is open in the stand-in.</summary>
        public bool CommitEditing()
        {
            return true;
        }

        public void MoveNextRow()
        {
            if (DataControl != null && FocusedRowHandle + 1 < DataControl.VisibleRowCount) FocusedRowHandle = FocusedRowHandle + 1;
        }

        /// <summary>Moves the current cell one column on; from the last column to the next row's first.</summary>
        public void MoveNextCell()
        {
            var control = DataControl;
            if (control == null || control.Columns.Count == 0) return;
            int index = control.Columns.IndexOf(control.CurrentColumn);
            if (index + 1 < control.Columns.Count)
            {
                control.CurrentColumn = control.Columns[index + 1];
                return;
            }
            MoveNextRow();
            control.CurrentColumn = control.Columns[0];
        }

        public void MovePrevRow()
        {
            if (FocusedRowHandle > 0) FocusedRowHandle = FocusedRowHandle - 1;
        }

        /// <summary>Prints the view; the stand-in has no printing system, so nothing is printed.</summary>
        public void Print()
        {
        }

        public void ShowPrintPreviewDialog(Window owner, string documentName, string title)
        {
        }

        /// <summary>The column whose cell holds the element; the stand-in draws no cells, so none is found.</summary>
        public ColumnBase GetColumnByTreeElement(DependencyObject d)
        {
            return null;
        }

        /// <summary>The cell that holds the element; the stand-in draws no cells, so none is found.</summary>
        public DependencyObject GetCellElementByTreeElement(DependencyObject d)
        {
            return null;
        }

        /// <summary>The handle of the focused row (its index), -1 when none is focused.</summary>
        public int FocusedRowHandle
        {
            get
            {
                for (int i = 0; DataControl != null && i < DataControl.VisibleRowCount; i++)
                {
                    if (Equals(DataControl.GetRow(i), FocusedRow)) return i;
                }
                return -1;
            }
            set { FocusedRow = DataControl?.GetRow(value); }
        }

        /// <summary>The element that shows the cell; the stand-in draws no cells, so none is found.</summary>
        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, GridColumnBase column)
        {
            return null;
        }

        /// <summary>The element that shows the row; the stand-in draws no rows, so none is found.</summary>
        public FrameworkElement GetRowElementByRowHandle(int rowHandle)
        {
            return null;
        }

        /// <summary>The handle of the row whose item the element shows (its DataContext); -1 when it shows none.</summary>
        public int GetRowHandleByTreeElement(DependencyObject d)
        {
            object item = (d as FrameworkElement)?.DataContext ?? (d as FrameworkContentElement)?.DataContext;
            for (int i = 0; DataControl != null && i < DataControl.VisibleRowCount; i++)
            {
                if (Equals(DataControl.GetRow(i), item)) return i;
            }
            return -1;
        }

        object focusedRow;

        public object FocusedRow
        {
            get { return focusedRow; }
            set
            {
                object old = focusedRow;
                focusedRow = value;
                if (!Equals(old, value)) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, value));
            }
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        /// <summary>Brings the row into view; the stand-in shows all rows, so there is nothing to scroll.</summary>
        public void ScrollIntoView(int rowHandle)
        {
        }

        /// <summary>Brings the row of the item into view; nothing to scroll, as above.</summary>
        public void ScrollIntoView(object row)
        {
        }

        public bool AllowDragDrop { get; set; }
        public event RowDoubleClickEventHandler RowDoubleClick;
        public event DevExpress.Xpf.Core.StartRecordDragEventHandler StartRecordDrag;
        public event DevExpress.Xpf.Core.DropRecordEventHandler DropRecord;
        public event DevExpress.Xpf.Core.DragRecordOverEventHandler DragRecordOver;
        public event DevExpress.Xpf.Core.CompleteRecordDragDropEventHandler CompleteRecordDragDrop;
        public bool ShowDragDropHint { get; set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public FocusedRowChangedEventArgs(object oldRow, object newRow)
        {
            OldRow = oldRow;
            NewRow = newRow;
        }

        public object OldRow { get; }
        public object NewRow { get; }
    }

    public class TableView : DataViewBase
    {
        public event CustomRowAppearanceEventHandler CustomRowAppearance;
        public bool AllowEditing { get; set; } = true;
        public bool AutoWidth { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowTotalSummary { get; set; }
        public BestFitArea BestFitArea { get; set; }

        /// <summary>The first row shown; the stand-in shows all rows, so it only keeps the index.</summary>
        public int TopRowIndex { get; set; }

        /// <summary>The selected rows: the focused one.</summary>
        public System.Collections.IList SelectedRows => FocusedRow == null ? new object[0] : new[] { FocusedRow };

        public event CustomCellAppearanceEventHandler CustomCellAppearance;
        public event ShowingEditorEventHandler ShowingEditor;
        public event EditorEventHandler ShownEditor;
        public event EditorEventHandler HiddenEditor;
        public event GridCellValidationEventHandler ValidateCell;
        public GridViewNavigationStyle NavigationStyle { get; set; } = GridViewNavigationStyle.Cell;
        public event CustomBestFitEventHandler CustomBestFit;
        public event ColumnHeaderClickEventHandler ColumnHeaderClick;
        public event CopyingToClipboardEventHandler CopyingToClipboard;
        public event PastingFromClipboardEventHandler PastingFromClipboard;

        /// <summary>The grid that the view lays out.</summary>
        public GridControl Grid => DataControl as GridControl;
        public bool AllowSorting { get; set; } = true;
        public event CellValueChangedEventHandler CellValueChanging;

        /// <summary>The column of the focused cell (084's data exchange tables).</summary>
        public GridColumn FocusedColumn { get; set; }

        /// <summary>Sizes the columns to their content; the stand-in draws no cells, so the widths stay.</summary>
        public void BestFitColumns()
        {
        }

        /// <summary>The width the column's content needs; the stand-in draws no cells, so it is the column's width.</summary>
        public double CalcColumnBestFitWidth(ColumnBase column)
        {
            return column?.Width ?? 0;
        }

        public void BestFitColumn(ColumnBase column)
        {
        }

        /// <summary>What lies under the element: a cell of the row whose item it shows, else the data area.</summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            int rowHandle = GetRowHandleByTreeElement(d);
            return new TableViewHitInfo
            {
                RowHandle = rowHandle,
                HitTest = rowHandle >= 0 ? TableViewHitTest.RowCell : TableViewHitTest.DataArea,
            };
        }
    }

    public class TreeListView : DataViewBase
    {
        /// <summary>Expands every node; the stand-in shows all rows, so there is nothing to expand.</summary>
        public void ExpandAllNodes()
        {
        }

        /// <summary>Collapses every node; the stand-in shows all rows, so there is nothing to collapse.</summary>
        public void CollapseAllNodes()
        {
        }

        /// <summary>Checks every node of the tree.</summary>
        public void CheckAllNodes() => SetCheckState(Nodes, true);

        /// <summary>Clears the check of every node of the tree.</summary>
        public void UncheckAllNodes() => SetCheckState(Nodes, false);

        private static void SetCheckState(TreeListNodeCollection nodes, bool isChecked)
        {
            foreach (TreeListNode node in nodes)
            {
                node.IsChecked = isChecked;
                SetCheckState(node.Nodes, isChecked);
            }
        }

        /// <summary>What lies under the point; the stand-in draws no cells, so it is the data area.</summary>
        public TreeListViewHitInfo CalcHitInfo(Point point)
        {
            return new TreeListViewHitInfo { HitTest = TreeListViewHitTest.DataArea };
        }

        /// <summary>Expands the nodes down to the level; the stand-in shows all rows, so there is nothing to expand.</summary>
        public void ExpandToLevel(int level)
        {
        }

        /// <summary>The row element under the mouse: the stand-in has no row elements of its own, so the
        /// element hit counts as a row when it shows a data item, and null when it shows the view's own data.</summary>
        public FrameworkElement GetRowElementByMouseEventArgs(System.Windows.Input.MouseEventArgs e)
        {
            FrameworkElement hit = e?.OriginalSource as FrameworkElement;
            return hit != null && hit.DataContext != null && !Equals(hit.DataContext, DataContext) ? hit : null;
        }

        public event TreeList.TreeListNodeFilterEventHandler CustomNodeFilter;
        public event TreeList.TreeListShowingEditorEventHandler ShowingEditor;

        /// <summary>The selected rows: the focused one.</summary>
        public System.Collections.IList SelectedRows => FocusedRow == null ? new object[0] : new[] { FocusedRow };
        public event TreeListEditorEventHandler ShownEditor;
        public event TreeList.TreeListNodeChangedEventHandler NodeChanged;
        public string ChildNodesPath { get; set; }
        public bool ShowCheckboxes { get; set; }
        public string CheckBoxFieldName { get; set; }
        public event TreeListNodeAllowEventHandler NodeExpanding;
        public event TreeList.TreeListNodeEventHandler NodeCheckStateChanged;
        public TreeListNodeCollection Nodes { get; } = new TreeListNodeCollection();
        public TreeDerivationMode TreeDerivationMode { get; set; }
        public ShowSearchPanelMode ShowSearchPanelMode { get; set; }

        /// <summary>The selected cells; the stand-in draws no cells, so none is selected.</summary>
        public System.Collections.Generic.IList<TreeListCell> GetSelectedCells()
        {
            return new System.Collections.Generic.List<TreeListCell>();
        }
        public event TreeListEditorEventHandler HiddenEditor;
        public bool AllowEditing { get; set; } = true;
        public event CustomCellAppearanceEventHandler CustomCellAppearance;
        public bool AutoWidth { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; } = GridViewNavigationStyle.Cell;

        /// <summary>The first row shown; the stand-in shows all rows, so it only keeps the index.</summary>
        public int TopRowIndex { get; set; }

        readonly System.Collections.Generic.Dictionary<object, TreeListNode> nodes = new System.Collections.Generic.Dictionary<object, TreeListNode>();

        /// <summary>The node of the focused row (one node kept per row), null when no row is focused.</summary>
        public TreeListNode FocusedNode
        {
            get
            {
                if (FocusedRow == null) return null;
                if (!nodes.TryGetValue(FocusedRow, out TreeListNode node)) nodes[FocusedRow] = node = new TreeListNode { Content = FocusedRow };
                return node;
            }
            // Focusing a node focuses its row (084's PDO setting view refocuses a node after sorting).
            set { FocusedRow = value?.Content; }
        }

        /// <summary>The items added to a cell's context menu.</summary>
        public System.Collections.ObjectModel.ObservableCollection<DevExpress.Xpf.Bars.BarItem> RowCellMenuCustomizations { get; } = new System.Collections.ObjectModel.ObservableCollection<DevExpress.Xpf.Bars.BarItem>();
    }

    public enum BestFitArea
    {
        None,
        Header,
        Rows,
        All
    }
}
