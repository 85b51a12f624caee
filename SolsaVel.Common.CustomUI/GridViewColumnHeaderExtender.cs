using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace SolsaVel.Common.CustomUI
{
    public class ColumnCheckedChangedEventArgs : EventArgs
    {
        public ColumnCheckedChangedEventArgs(GridColumn column, bool @checked)
        {
            Column = column;
            Checked = @checked;
        }

        public GridColumn Column { get; }
        public bool Checked { get; }
    }

    /// <summary>
    /// Puts a "select all" check box into the headers of chosen grid columns. The state is set by
    /// code (from the rows) or toggled by the user; a toggle by the user raises ColumnCheckedChanged.
    /// </summary>
    public class GridViewColumnHeaderExtender
    {
        private readonly Dictionary<GridColumn, CheckState> _checkStates = new Dictionary<GridColumn, CheckState>();

        public GridView View { get; set; }
        public bool DrawCheckBoxByDefault { get; set; }
        public bool IsCheckBoxReadOnly { get; private set; }

        public event EventHandler<ColumnCheckedChangedEventArgs> ColumnCheckedChanged;

        public void AddCheckboxColumn(GridColumn column)
        {
            if (column != null && !_checkStates.ContainsKey(column))
            {
                _checkStates.Add(column, CheckState.Unchecked);
            }
        }

        public void SetCheckBoxReadOnly(bool readOnly) => IsCheckBoxReadOnly = readOnly;

        public CheckState GetCheckBoxCheckState(GridColumn column) =>
            column != null && _checkStates.TryGetValue(column, out var state) ? state : CheckState.Unchecked;

        public void SetCheckBoxCheckState(GridColumn column, CheckState state)
        {
            if (column != null && _checkStates.ContainsKey(column))
            {
                _checkStates[column] = state;
            }
        }

        /// <summary>The user clicked the header box: anything but Checked becomes Checked, Checked becomes Unchecked.</summary>
        public void ToggleCheckBox(GridColumn column)
        {
            if (IsCheckBoxReadOnly || column == null || !_checkStates.ContainsKey(column))
            {
                return;
            }
            bool isChecked = _checkStates[column] != CheckState.Checked;
            _checkStates[column] = isChecked ? CheckState.Checked : CheckState.Unchecked;
            ColumnCheckedChanged?.Invoke(this, new ColumnCheckedChangedEventArgs(column, isChecked));
        }

        public void ChangeSkin() => View?.GridControl?.Invalidate();
    }
}
