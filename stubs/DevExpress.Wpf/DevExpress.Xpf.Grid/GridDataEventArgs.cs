// Stand-in for DevExpress Xpf.Grid: the grid's selection and navigation modes and the data of its column,
// clipboard, current-item and row events.
using System;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode
    {
        None,
        Row,
        MultipleRow,
        Cell
    }

    public enum GridViewNavigationStyle
    {
        None,
        Row,
        Cell
    }

    public delegate void CopyingToClipboardEventHandler(object sender, CopyingToClipboardEventArgs e);

    /// <summary>Raised before the selected cells are copied; Handled skips the grid's own copy.</summary>
    public class CopyingToClipboardEventArgs : RoutedEventArgs
    {
    }

    public delegate void PastingFromClipboardEventHandler(object sender, PastingFromClipboardEventArgs e);

    /// <summary>Raised before the clipboard is pasted; Handled skips the grid's own paste.</summary>
    public class PastingFromClipboardEventArgs : RoutedEventArgs
    {
    }

    public delegate void CurrentColumnChangedEventHandler(object sender, CurrentColumnChangedEventArgs e);

    public class CurrentColumnChangedEventArgs : RoutedEventArgs
    {
        public CurrentColumnChangedEventArgs(ColumnBase oldColumn, ColumnBase newColumn)
        {
            OldColumn = oldColumn;
            NewColumn = newColumn;
        }

        public ColumnBase OldColumn { get; }
        public ColumnBase NewColumn { get; }
    }

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);

    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
        public CurrentItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    /// <summary>Asks for the text shown for a cell's Value; a handler sets DisplayText.</summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public ColumnBase Column { get; set; }
        public object Row { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomGroupDisplayTextEventHandler(object sender, CustomGroupDisplayTextEventArgs e);

    /// <summary>Asks for the caption of a group row of Column with group Value; a handler sets DisplayText.</summary>
    public class CustomGroupDisplayTextEventArgs : EventArgs
    {
        public ColumnBase Column { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    /// <summary>Asks how two values of a column with SortMode Custom compare; a handler sets Result and Handled.</summary>
    public class CustomColumnSortEventArgs : EventArgs
    {
        public ColumnBase Column { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void TreeListCustomColumnSortEventHandler(object sender, TreeListCustomColumnSortEventArgs e);

    public class TreeListCustomColumnSortEventArgs : CustomColumnSortEventArgs
    {
    }

    public delegate void CustomBestFitEventHandler(object sender, CustomBestFitEventArgs e);

    /// <summary>Raised when a column is sized to its content.</summary>
    public class CustomBestFitEventArgs : RoutedEventArgs
    {
        public ColumnBase Column { get; set; }
    }

    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);

    public class RowDoubleClickEventArgs : RoutedEventArgs
    {
        /// <summary>What was double-clicked: the row and the column of the cell.</summary>
        public GridViewHitInfoBase HitInfo { get; set; } = new GridViewHitInfoBase();
    }

    /// <summary>A row handle (int.MinValue when no row was hit) and the column hit.</summary>
    public class GridViewHitInfoBase
    {
        public int RowHandle { get; set; } = int.MinValue;

        public ColumnBase Column { get; set; }
    }

    public delegate void TreeListEditorEventHandler(object sender, TreeListEditorEventArgs e);

    public class TreeListEditorEventArgs : EditorEventArgs
    {
    }
}
