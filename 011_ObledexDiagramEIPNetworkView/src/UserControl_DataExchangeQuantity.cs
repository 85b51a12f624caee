using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Quantity of one direction of a data exchange connection in the setting dialog: a number
    /// box bound to the row's quantity within its range.
    /// </summary>
    internal sealed class UserControl_DataExchangeQuantity : XtraUserControl
    {
        private readonly IDataExchangeInfoRow _row;
        private readonly NumericUpDown _numeric = new NumericUpDown { Dock = DockStyle.Fill };

        public UserControl_DataExchangeQuantity(IDataExchangeInfoRow row)
        {
            _row = row;
            _numeric.Minimum = row.Quantity.Min;
            _numeric.Maximum = row.Quantity.Max;
            _numeric.Value = row.Quantity.Value;
            _numeric.ReadOnly = row.Quantity.IsReadOnly;
            _numeric.Enabled = !row.Quantity.IsReadOnly;
            _numeric.ValueChanged += (s, e) => _row.Quantity.CheckAndSetValue(_numeric.Value);
            Controls.Add(_numeric);
        }

        /// <summary>Whether the quantity is within its range (the row keeps only values it accepts).</summary>
        public bool CheckLegth()
        {
            return _row.Quantity.Value == _numeric.Value && _numeric.Value >= _row.Quantity.Min && _numeric.Value <= _row.Quantity.Max;
        }

        public void FocusUi() => _numeric.Focus();
    }
}
