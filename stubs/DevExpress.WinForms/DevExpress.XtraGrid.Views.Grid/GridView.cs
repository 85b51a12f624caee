// Stand-in for DevExpress XtraGrid.Views.Grid: the table view of a grid control: its columns, options, rows,
// focus and selection, shown through the grid control's data grid.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView : BaseView
    {
        int rowHeight = -1;
        ScrollVisibility horzScrollVisibility, vertScrollVisibility;

        public GridView() { }

        public GridView(GridControl gridControl)
        {
            GridControl = gridControl;
        }

        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event CancelEventHandler ShowingEditor;
        public event SelectionChangedEventHandler SelectionChanged;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public int DetailHeight { get; set; } = 350;

        DataGridView Grid => GridControl?.Grid;

        public int RowHeight
        {
            get { return rowHeight; }
            set { rowHeight = value; if (Grid != null && value > 0) Grid.RowTemplate.Height = value; }
        }

        public ScrollVisibility HorzScrollVisibility { get { return horzScrollVisibility; } set { horzScrollVisibility = value; UpdateScrollBars(); } }
        public ScrollVisibility VertScrollVisibility { get { return vertScrollVisibility; } set { vertScrollVisibility = value; UpdateScrollBars(); } }

        void UpdateScrollBars()
        {
            if (Grid == null) return;
            bool h = horzScrollVisibility != ScrollVisibility.Never, v = vertScrollVisibility != ScrollVisibility.Never;
            Grid.ScrollBars = h && v ? ScrollBars.Both : h ? ScrollBars.Horizontal : v ? ScrollBars.Vertical : ScrollBars.None;
        }

        protected override void OnGridControlChanged()
        {
            GridControl?.Refresh();
        }

        /// <summary>Builds the data grid's columns from the visible columns, in visible-index order.</summary>
        internal void Apply(DataGridView grid)
        {
            grid.Columns.Clear();
            int totalWidth = Math.Max(1, Columns.Where(c => c.Visible).Sum(c => c.Width));
            foreach (GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                var gridColumn = new DataGridViewTextBoxColumn
                {
                    Name = column.Name.Length > 0 ? column.Name : column.FieldName,
                    DataPropertyName = column.FieldName,
                    HeaderText = column.GetCaption(),
                    Width = column.Width,
                    FillWeight = Math.Max(1f, column.Width * 1000f / totalWidth), // the data grid's weights may sum to 65535 at most
                    MinimumWidth = Math.Max(2, column.MinWidth),
                    ReadOnly = !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly,
                    SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
                    Tag = column
                };
                grid.Columns.Add(gridColumn);
            }
            // As the view's columns fill its width by default (no code here turns that off), in proportion to their widths.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            if (rowHeight > 0) grid.RowTemplate.Height = rowHeight;
            if (Appearance.SelectedRow.Options.UseBackColor) grid.DefaultCellStyle.SelectionBackColor = Appearance.SelectedRow.BackColor;
            if (Appearance.SelectedRow.Options.UseForeColor) grid.DefaultCellStyle.SelectionForeColor = Appearance.SelectedRow.ForeColor;
            else if (Appearance.SelectedRow.Options.UseBackColor) grid.DefaultCellStyle.SelectionForeColor = grid.DefaultCellStyle.ForeColor; // a selected row's own back colour keeps the text colour
            UpdateScrollBars();
        }

        internal GridColumn ColumnAt(int columnIndex) => Grid == null || columnIndex < 0 ? null : Grid.Columns[columnIndex].Tag as GridColumn;

        public object GetRow(int rowHandle)
        {
            return Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count ? Grid.Rows[rowHandle].DataBoundItem : null;
        }

        public int FocusedRowHandle
        {
            get { return Grid?.CurrentCell?.RowIndex ?? GridControl.InvalidRowHandle; }
            set
            {
                if (Grid == null || value < 0 || value >= Grid.Rows.Count || Grid.Columns.Count == 0) return;
                Grid.CurrentCell = Grid.Rows[value].Cells[Math.Max(0, Grid.CurrentCell?.ColumnIndex ?? 0)];
            }
        }

        public GridColumn FocusedColumn
        {
            get { return ColumnAt(Grid?.CurrentCell?.ColumnIndex ?? -1); }
            set
            {
                if (Grid == null || value == null || Grid.CurrentCell == null) return;
                DataGridViewColumn column = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == value);
                if (column != null) Grid.CurrentCell = Grid.Rows[Grid.CurrentCell.RowIndex].Cells[column.Index];
            }
        }

        public Control ActiveEditor => Grid?.EditingControl;

        public int[] GetSelectedRows() => Grid == null ? new int[0] : Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();

        public void SelectAll()
        {
            Grid?.SelectAll();
        }

        public void ClearSelection()
        {
            Grid?.ClearSelection();
        }

        public void UnselectRow(int rowHandle)
        {
            if (Grid == null || rowHandle < 0 || rowHandle >= Grid.Rows.Count || !Grid.Rows[rowHandle].Selected) return;
            Grid.Rows[rowHandle].Selected = false;
        }

        public void ShowEditor() => Grid?.BeginEdit(true);

        public bool PostEditor() => Grid == null || Grid.CommitEdit(DataGridViewDataErrorContexts.Commit);

        public void CloseEditor() => Grid?.EndEdit();

        public GridHitInfo CalcHitInfo(Point point)
        {
            var hit = new GridHitInfo();
            if (Grid == null) return hit;
            DataGridView.HitTestInfo test = Grid.HitTest(point.X, point.Y);
            hit.RowHandle = test.RowIndex;
            hit.Column = ColumnAt(test.ColumnIndex);
            return hit;
        }

        internal void OnSelectionChanged(CollectionChangeAction action, int row) => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, row));

        /// <summary>The appearance of a cell: the column's, then the RowStyle and RowCellStyle handlers.</summary>
        internal AppearanceObject GetCellAppearance(int rowHandle, GridColumn column)
        {
            var appearance = new AppearanceObject();
            appearance.Assign(column.AppearanceCell);
            RowStyle?.Invoke(this, new RowStyleEventArgs(rowHandle, appearance));
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, column, appearance));
            return appearance;
        }

        /// <summary>Whether the cell may be edited, and with which editor settings.</summary>
        internal RepositoryItem BeginCellEdit(int rowHandle, GridColumn column, out bool cancel)
        {
            var e = new CancelEventArgs();
            ShowingEditor?.Invoke(this, e);
            RepositoryItem editor = e.Cancel ? column.ColumnEdit : GetCellEditor(rowHandle, column);
            cancel = e.Cancel || (editor?.ReadOnly ?? false);
            return editor;
        }

        /// <summary>The editor that draws and edits the cell: the column's, or the one CustomRowCellEdit gives.</summary>
        internal RepositoryItem GetCellEditor(int rowHandle, GridColumn column)
        {
            var edit = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, edit);
            return edit.RepositoryItem;
        }
    }
}
