// Stand-in for DevExpress XtraGrid: what the EtherNet/IP network view's tables use besides the rest: row count,
// update brackets, row and cell events, find-panel and filter options, column widths and summaries, and the
// embedded navigator's settings (the stand-in shows no navigator).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowFilterEventHandler CustomRowFilter;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CellMergeEventHandler CellMerge;
        public event EventHandler ShownEditor;
        public event MouseEventHandler MouseDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler DoubleClick;
        public event EventHandler Click;

        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();

        /// <summary>The column that takes the spare width.</summary>
        public GridColumn AutoFillColumn { get; set; }

        public int RowCount => Grid?.Rows.Count ?? 0;

        public int SelectedRowsCount => Grid?.SelectedRows.Count ?? 0;

        public void BeginUpdate() => Grid?.SuspendLayout();

        public void EndUpdate()
        {
            if (Grid == null) return;
            Grid.ResumeLayout();
            Grid.Invalidate();
        }

        public void LayoutChanged() => GridControl?.Refresh();

        public void MakeRowVisible(int rowHandle)
        {
            if (Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count) Grid.FirstDisplayedScrollingRowIndex = rowHandle;
        }
    }

    public class GridOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
    }

    public partial class GridOptionsView
    {
        public bool AllowCellMerge { get; set; }
    }

    public partial class GridOptionsSelection
    {
        public DefaultBoolean EnableAppearanceHotTrackedRow { get; set; } = DefaultBoolean.Default;
    }

    public partial class GridViewAppearances
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>The settings of the navigator a grid can show under its rows.</summary>
    public class ControlNavigator
    {
        public string AccessibleDescription { get; set; }
        public string AccessibleName { get; set; }
        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        public AnchorStyles Anchor { get; set; }
        public Image BackgroundImage { get; set; }
        public ImageLayout BackgroundImageLayout { get; set; }
        public ImeMode ImeMode { get; set; }
        public Size MaximumSize { get; set; }
        public DevExpress.XtraEditors.NavigatorButtonsTextLocation TextLocation { get; set; }
        public string ToolTip { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }
        public string ToolTipTitle { get; set; }
    }

    public partial class GridControl
    {
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public DefaultBoolean UseDirectXPaint { get; set; }

        public void BeginUpdate() => SuspendLayout();

        public void EndUpdate()
        {
            ResumeLayout();
            Refresh();
        }
    }

    public class GridSummaryItem
    {
        public DevExpress.Data.SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
    }

    public class GridColumnSummaryItemCollection : System.Collections.ObjectModel.Collection<GridSummaryItem>
    {
        public void AddRange(GridSummaryItem[] items)
        {
            foreach (var item in items) Add(item);
        }
    }
}

namespace DevExpress.XtraEditors
{
    public enum NavigatorButtonsTextLocation { None, Begin, Center, End }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public GridColumnSummaryItemCollection Summary { get; } = new GridColumnSummaryItemCollection();

        /// <summary>The editor the column's cells use: its own, else a text editor.</summary>
        public RepositoryItem RealColumnEdit => ColumnEdit ?? new RepositoryItemTextEdit();

        /// <summary>The width the caption needs (about 7 pixels a character and a margin).</summary>
        public int GetHeaderBestWidth() => TextRenderer.MeasureText(GetCaption(), SystemFonts.DefaultFont).Width + 10;

        public int GetBestWidth() => Math.Max(GetHeaderBestWidth(), MinWidth);
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public partial class OptionsColumn
    {
        public bool FixedWidth { get; set; }
        public bool AllowSize { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
    }

    public partial class GridColumnCollection
    {
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}
