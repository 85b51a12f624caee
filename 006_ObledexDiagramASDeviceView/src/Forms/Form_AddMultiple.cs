using DevExpress.XtraEditors;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView.Forms
{
    /// <summary>
    /// Asks how many of one device to add to the focused rack; OK hands the rack and the amount to
    /// the caller's add action.
    /// </summary>
    public class Form_AddMultiple : XtraForm
    {
        private readonly NumericUpDown _numericAmount = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1, Maximum = 64, Value = 1 };

        public Form_AddMultiple(DiagramView diagramView, int deviceId, NodeInfoShell nodeInfoShell, BuildingBlock focus, bool isMainView, Action<Guid, uint> onAdd)
        {
            DiagramView = diagramView;
            DeviceId = deviceId;
            NodeInfoShell = nodeInfoShell;
            IsMainView = isMainView;

            Text = "Add Multiple";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(260, 60);
            var buttonOk = new Button { Text = "OK", Dock = DockStyle.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            Controls.Add(_numericAmount);
            Controls.Add(panelButtons);
            CancelButton = buttonCancel;

            buttonOk.Click += (s, e) =>
            {
                onAdd(focus.RackId, (uint)_numericAmount.Value);
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        public DiagramView DiagramView { get; }

        public int DeviceId { get; }

        public NodeInfoShell NodeInfoShell { get; }

        public bool IsMainView { get; }
    }
}
