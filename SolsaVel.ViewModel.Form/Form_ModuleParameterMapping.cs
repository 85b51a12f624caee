using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// Maps a module parameter onto device registers: the start address (decimal) in the
    /// register area of the data type, checked to be free in the node. An empty box removes the
    /// mapping (StartAddress null).
    /// </summary>
    internal sealed class Form_ModuleParameterMapping : MyRestoreXtraForm
    {
        private readonly NodeInfoShell _nodeInfoShell;
        private readonly IDdfParameterValue _parameter;
        private readonly DataType _dataType;
        private readonly TextBox _startAddress;

        public Form_ModuleParameterMapping(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDdfParameterValue parameter, DataType dataType)
        {
            _nodeInfoShell = nodeInfoShell;
            _parameter = parameter;
            _dataType = dataType;
            Text = parameter?.Parameter?.Name ?? string.Empty;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            _startAddress = new TextBox { Width = 120 };
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (sender, e) => Apply();
            table.Controls.Add(new Label { Text = dataType.ToString(), AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(_startAddress);
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public uint? StartAddress { get; private set; }

        public DataType MappingDataType => _dataType;

        private void Apply()
        {
            if (string.IsNullOrWhiteSpace(_startAddress.Text))
            {
                StartAddress = null;
                DialogResult = DialogResult.OK;
                return;
            }

            if (!uint.TryParse(_startAddress.Text.Trim(), out var start)
                || !((NodeInfoBase)_nodeInfoShell).IsSpaceAvailable(_dataType, start, _parameter.Size, null).Result)
            {
                MyRestrictMessageBox.ShowDialog(_startAddress.Text);
                return;
            }

            StartAddress = start;
            DialogResult = DialogResult.OK;
        }
    }
}
