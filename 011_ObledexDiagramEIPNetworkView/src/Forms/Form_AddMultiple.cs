using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Asks how many nodes of a device to add, and on which network bus (none when the network
    /// has no bus), then hands the choice to the callback.
    /// </summary>
    public class Form_AddMultiple : XtraForm
    {
        public Form_AddMultiple(int deviceId, string deviceName, IEnumerable<(Guid, string)> networkBusList, Action<int, Guid?, uint> onAdd)
        {
            Text = deviceName;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(260, 86);
            var buses = networkBusList?.ToList() ?? new List<(Guid, string)>();
            var amount = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1, Maximum = 64, Value = 1 };
            var bus = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Visible = buses.Any() };
            bus.Items.AddRange(buses.Select(x => (object)x.Item2).ToArray());
            if (buses.Any())
                bus.SelectedIndex = 0;
            var buttonOk = new Button { Text = "OK", Dock = DockStyle.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            Controls.Add(bus);
            Controls.Add(amount);
            Controls.Add(panelButtons);
            CancelButton = buttonCancel;
            buttonOk.Click += (s, e) =>
            {
                Guid? busId = bus.SelectedIndex >= 0 ? buses[bus.SelectedIndex].Item1 : (Guid?)null;
                onAdd(deviceId, busId, (uint)amount.Value);
                DialogResult = DialogResult.OK;
            };
        }
    }
}
