using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting
{
    /// <summary>
    /// The parameter page of a group: one row per DDF parameter of the group (name, value, range),
    /// the value edited in place. A value is taken by the parameter's own SetValue (hex text, as the
    /// upload writes it), which refuses a value outside its range: the old value stays and the range
    /// is shown.
    /// </summary>
    internal class UserControl_GeneralSetting : UserControl_TabPage
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };

        private List<IDdfParameterValue> _parameters = new List<IDdfParameterValue>();

        public UserControl_GeneralSetting()
        {
            _grid.Columns.Add("Name", "Name");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns.Add("Range", "Range");
            _grid.Columns[0].ReadOnly = true;
            _grid.Columns[2].ReadOnly = true;
            _grid.CellValidating += Grid_CellValidating;
            Controls.Add(_grid);
        }

        public UserControl_GeneralSetting(ModuleBase moduleBase, IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
            : this()
        {
            ModuleBaseData = moduleBase;
            SetDataSource(ddfParameterValueList, group);
        }

        public ModuleBase ModuleBaseData { get; }

        public void SetDataSource(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
        {
            DdfParameterValueList = ddfParameterValueList;
            Group = group;
            PageName = group.Name;
            _parameters = group.ParamNo.SplitParamNoToList()
                .Select(n => ddfParameterValueList.FirstOrDefault(x => x.Param_N == n))
                .Where(x => x != null)
                .ToList();
            foreach (var parameter in _parameters)
                parameter.PropertyChanged += (s, e) => RefreshRows();
            RefreshRows();
        }

        public override void UpdateFocus()
        {
            RefreshRows();
            _grid.Focus();
        }

        /// <summary>
        /// Takes the text typed for a parameter: decimal for 16- and 32-bit integers, a number for
        /// fl32. False (and the value unchanged) when the text is no number or out of range.
        /// </summary>
        public static bool TrySetValue(IDdfParameterValue parameter, string text)
        {
            string hex;
            switch (parameter.Type)
            {
                case "s16":
                    if (!short.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out short s16)) return false;
                    hex = s16.ToString("X");
                    break;
                case "u16":
                    if (!ushort.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort u16)) return false;
                    hex = u16.ToString("X");
                    break;
                case "u32":
                    if (!uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint u32)) return false;
                    hex = u32.ToString("X");
                    break;
                case "fl32":
                    if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float fl32)) return false;
                    hex = fl32.ToIEEE754HexString();
                    break;
                default:
                    return false;
            }
            return parameter.SetValue(hex);
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex != 1 || e.RowIndex < 0 || e.RowIndex >= _parameters.Count || !_grid.IsCurrentCellDirty)
                return;
            var parameter = _parameters[e.RowIndex];
            if (!TrySetValue(parameter, Convert.ToString(e.FormattedValue)))
            {
                MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(Convert.ToString(e.FormattedValue), parameter.Min, parameter.Max);
                e.Cancel = true;
                _grid.CancelEdit();
            }
        }

        private void RefreshRows()
        {
            if (_grid.IsCurrentCellInEditMode)
                return;
            _grid.Rows.Clear();
            foreach (var parameter in _parameters)
                _grid.Rows.Add(parameter.Parameter?.Name ?? parameter.Param_N.ToString(), parameter.GetValue(), parameter.Min + " ~ " + parameter.Max);
        }
    }
}
