// Adapted from 009 (./Forms/Forms.Dialogs.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    /// <summary>A small dialog: a list to choose from, OK and Cancel; OK runs the choice and closes when it succeeds.</summary>
    public class Form_ChooseFromList : Form
    {
        protected readonly ListBox ListBoxItems = new ListBox { Dock = DockStyle.Fill };
        protected readonly Button ButtonOk = new Button { Text = SolsaVel.Language.Common.OK, DialogResult = DialogResult.None };

        protected Form_ChooseFromList(string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            Width = 360;
            Height = 300;
            var cancel = new Button { Text = SolsaVel.Language.Common.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ButtonOk);
            Controls.Add(ListBoxItems);
            Controls.Add(buttons);
            CancelButton = cancel;
            ButtonOk.Click += (s, e) =>
            {
                if (ListBoxItems.SelectedItem == null) return;
                var result = Run(ListBoxItems.SelectedItem);
                if (!result.Result)
                {
                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
                DialogResult = DialogResult.OK;
            };
        }

        protected virtual MyResult Run(object item) => MyResult.OK();
    }

    /// <summary>Pastes the copied device onto the chosen port of a node.</summary>
    public class Form_PasteDevice : Form_ChooseFromList
    {
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly Guid _nodeId;

        public Form_PasteDevice(global::PelreLin.DranoVel.Network.EtherCAT.Network network, Guid nodeId) : base("Paste")
        {
            _network = network;
            _nodeId = nodeId;
            // The node's ports whose physics type matches the copied device's input port.
            var physicsType = network.GetCopyCutPhysicsTypePortA();
            var node = (NodeInfo_ECAT_Base)network.Slaves.FirstOrDefault(x => x.Id == nodeId) ?? network.MasterNode;
            foreach (var port in node.Ports.Where(x => x.Port != Port.NONE && x.PhysicsType != PhysicsType.None && x.PhysicsType == physicsType))
                ListBoxItems.Items.Add(port.Port);
        }

        protected override MyResult Run(object item) => _network.PasteCopyNode(_nodeId, (Port)item, true);
    }

    /// <summary>Attaches a non-fixed hot-connect group to one of the ports it may be connected to.</summary>
    public class Form_AttachHotConnectGroup : Form_ChooseFromList
    {
        private readonly Func<(Guid FromGroupMasterNodeId, Port FromPort, Guid toPrimaryNodeId), MyResult> _attach;
        private readonly Guid _groupHeaderId;
        private readonly List<ConnectTo> _ports;

        public Form_AttachHotConnectGroup(Func<(Guid FromGroupMasterNodeId, Port FromPort, Guid toPrimaryNodeId), MyResult> attach, IEnumerable<ConnectTo> availablePorts, Guid groupHeaderId)
            : base("Attach Group")
        {
            _attach = attach;
            _groupHeaderId = groupHeaderId;
            _ports = availablePorts.ToList();
            foreach (var port in _ports)
                ListBoxItems.Items.Add($"{port.Node.UserDefinedName} : {port.Port}");
        }

        protected override MyResult Run(object item)
        {
            var port = _ports[ListBoxItems.SelectedIndex];
            return _attach((port.Node.Id, port.Port, _groupHeaderId));
        }
    }

    /// <summary>Scans the EtherCAT slaves with a progress bar; OK when the scan ran to its end.</summary>
    public class Form_DiaProgress : Form
    {
        private readonly IEtherCATCommunication _communication;
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Top, Maximum = 100 };
        private readonly ReferenceBool _isCanceled = new ReferenceBool();
        private MyResult<IEnumerable<Scan_VM>> _result;

        public Form_DiaProgress(IEtherCATCommunication communication)
        {
            _communication = communication;
            Text = SolsaVel.Language.UserInterface.Scan;
            StartPosition = FormStartPosition.CenterParent;
            Width = 360;
            Height = 110;
            var cancel = new Button { Text = SolsaVel.Language.Common.Cancel, Dock = DockStyle.Bottom };
            cancel.Click += (s, e) => _isCanceled.Value = true;
            Controls.Add(_progress);
            Controls.Add(cancel);
            Shown += async (s, e) =>
            {
                _result = await Task.Run(() => _communication.ScanSlaves(p => BeginInvoke(new Action(() => _progress.Value = Math.Max(0, Math.Min(100, p)))), _isCanceled));
                DialogResult = _isCanceled.Value ? DialogResult.Cancel : DialogResult.OK;
            };
        }

        public MyResult<IEnumerable<Scan_VM>> GetResult() => _result;
    }
}
