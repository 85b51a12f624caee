// Stand-in for DevExpress XtraGrid: a data grid control; it shows its data source through its main view,
// drawn by a WinForms DataGridView; a picture editor's cell shows its image.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public partial class GridControl : UserControl
    {
        public const int InvalidRowHandle = int.MinValue + 1;

        object dataSource;
        BaseView mainView;
        bool selecting;

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                BackgroundColor = System.Drawing.SystemColors.Window
            };
            Controls.Add(Grid);
            Grid.MouseDown += (s, e) => OnMouseDown(e);
            Grid.CellFormatting += OnCellFormatting;
            Grid.CellPainting += OnCellPainting;
            Grid.CellBeginEdit += OnCellBeginEdit;
            Grid.SelectionChanged += (s, e) => { if (!selecting) View?.OnSelectionChanged(CollectionChangeAction.Refresh, View.FocusedRowHandle); };
            Grid.DataError += (s, e) => e.ThrowException = false;
            Grid.EditingControlShowing += OnEditingControlShowing;
        }

        internal DataGridView Grid { get; }

        public ViewCollectionList ViewCollection { get; } = new ViewCollectionList();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        GridView View => mainView as GridView;

        public BaseView MainView
        {
            get { return mainView; }
            set { mainView = value; if (mainView != null && mainView.GridControl != this) mainView.GridControl = this; else Refresh(); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Refresh(); }
        }

        /// <summary>Rebuilds the columns from the main view and binds the data source again.</summary>
        public override void Refresh()
        {
            selecting = true;
            try
            {
                View?.Apply(Grid);
                Grid.DataSource = null;
                Grid.DataSource = dataSource;
            }
            finally
            {
                selecting = false;
            }
            base.Refresh();
        }

        public void RefreshDataSource() => Refresh();

        public void ForceInitialize() => Refresh();

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
        }

        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn column = View?.ColumnAt(e.ColumnIndex);
            if (column == null || e.RowIndex < 0) return;
            AppearanceObject appearance = View.GetCellAppearance(e.RowIndex, column);
            if (!appearance.BackColor.IsEmpty) e.CellStyle.BackColor = appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = appearance.ForeColor;
            if (appearance.Font != null) e.CellStyle.Font = appearance.Font;
        }

        /// <summary>A cell whose editor (the column's, or the one CustomRowCellEdit gives) is a picture editor shows its image.</summary>
        void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            GridColumn column = View?.ColumnAt(e.ColumnIndex);
            if (column == null || e.RowIndex < 0) return;
            var picture = View.GetCellEditor(e.RowIndex, column) as RepositoryItemPictureEdit;
            if (picture == null) return;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            e.PaintBackground(e.ClipBounds, selected);
            DevExpress.XtraTreeList.Painter.TreeListPainter.DrawCell(e.Graphics, e.CellBounds, picture, e.Value, null, e.CellStyle.Font, selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor);
            e.Handled = true;
        }

        /// <summary>
        /// Asks the view whether the cell may be edited; a combo box editor given for the cell turns the
        /// cell into a drop-down list of its items.
        /// </summary>
        void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridColumn column = View?.ColumnAt(e.ColumnIndex);
            if (column == null) return;
            bool cancel;
            RepositoryItem editor = View.BeginCellEdit(e.RowIndex, column, out cancel);
            e.Cancel = cancel;
            var combo = editor as RepositoryItemComboBox;
            if (cancel || combo == null || Grid.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell) return;
            var cell = new DataGridViewComboBoxCell { Tag = combo };
            cell.Items.AddRange(combo.Items.ToArray());
            object value = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (value != null && !cell.Items.Contains(value)) cell.Items.Add(value);
            BeginInvoke((Action)(() =>
            {
                Grid.Rows[e.RowIndex].Cells[e.ColumnIndex] = cell;
                cell.Value = value;
                Grid.BeginEdit(true);
            }));
            e.Cancel = true;
        }

        /// <summary>A choice in a cell's drop-down is told through the combo box editor's EditValueChanged.</summary>
        void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var combo = Grid.CurrentCell?.Tag as RepositoryItemComboBox;
            var box = e.Control as ComboBox;
            if (combo == null || box == null) return;
            box.SelectionChangeCommitted -= OnComboChoice;
            box.SelectionChangeCommitted += OnComboChoice;
        }

        void OnComboChoice(object sender, EventArgs e)
        {
            (Grid.CurrentCell?.Tag as RepositoryItemComboBox)?.RaiseEditValueChanged(sender);
        }

        public class ViewCollectionList : Collection<BaseView>
        {
            public void AddRange(BaseView[] views)
            {
                foreach (BaseView view in views) Add(view);
            }
        }
    }
}
