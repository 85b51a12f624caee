using DevExpress.XtraEditors;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView.Forms
{
    /// <summary>
    /// Sets the working mode of the CPU's built-in CAN port (the CPU's working-mode parameter).
    /// OK writes the chosen mode; Cancel leaves the CPU as it was and tells the caller not to go on.
    /// </summary>
    public class Form_SetAsCpuCanPort : XtraForm
    {
        private readonly ModuleBase _cpuModule;
        private readonly ComboBox _comboWorkingMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public Form_SetAsCpuCanPort(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase cpuModule, int? functionCardPhysicalPortId)
        {
            NodeInfoShell = nodeInfoShell;
            NodeId = nodeId;
            _cpuModule = cpuModule;
            FunctionCardPhysicalPortId = functionCardPhysicalPortId;

            Text = "CPU CAN Port";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 70);
            var buttonOk = new Button { Text = "OK", Dock = DockStyle.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            Controls.Add(_comboWorkingMode);
            Controls.Add(panelButtons);
            CancelButton = buttonCancel;

            _comboWorkingMode.DataSource = Enum.GetValues(typeof(ASCanPortWorkingMode)).Cast<ASCanPortWorkingMode>().Distinct().ToList();
            var hardwareConfiguration = _cpuModule.FieldBus.HardwareConfiguration;
            int parameterNo = hardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
            var current = hardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameterNo);
            if (current != null)
                _comboWorkingMode.SelectedItem = (ASCanPortWorkingMode)current.Value.ConvertHexStringToInt32();

            buttonOk.Click += (s, e) =>
            {
                if (_comboWorkingMode.SelectedItem is ASCanPortWorkingMode mode && hardwareConfiguration.RtuBehavior.SetWorkingModeParameterNo((int)mode))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
        }

        public NodeInfoShell NodeInfoShell { get; }

        public Guid NodeId { get; }

        public int? FunctionCardPhysicalPortId { get; }
    }
}
