// Adapted from 009 (./EditAreaPage/InitCommands/UserControl_InitCommands.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands
{
    /// <summary>
    /// The init-command page of the edit area: the focused slave's init commands, added through
    /// Form_InitCommand and removed from the slave's init-command behaviour.
    /// </summary>
    public class UserControl_InitCommands : XtraUserControl, ICaption
    {
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        private readonly SimpleButton _add = new SimpleButton { Text = "Add", Dock = DockStyle.Left };
        private readonly SimpleButton _remove = new SimpleButton { Text = "Remove", Dock = DockStyle.Left };
        private NodeInfo_ECAT_DeviceBase _device;

        public UserControl_InitCommands(global::PelreLin.DranoVel.Network.EtherCAT.Network network)
        {
            _network = network;
            var buttons = new Panel { Dock = DockStyle.Top, Height = 28 };
            buttons.Controls.Add(_remove);
            buttons.Controls.Add(_add);
            Controls.Add(_list);
            Controls.Add(buttons);
            _list.Format += (s, e) => { if (e.ListItem is PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand c) e.Value = $"0x{c.Index:X4}:{c.SubIndex} {c.Comment}"; };
            _add.Click += (s, e) =>
            {
                if (_device == null) return;
                using (var form = new Form_InitCommand(_device.ObjectDictionary, _device.InitCommandBehavior, Guid.Empty))
                    form.ShowDialog(this);
                Fill();
            };
            _remove.Click += (s, e) =>
            {
                if (_device == null || !(_list.SelectedItem is PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand command)) return;
                _device.InitCommandBehavior.RemoveInitCommand(command);
                Fill();
            };
        }

        public string Caption => "Init Commands";

        public void UpdateFocus(BuildingBlock currentFocus, UiState uiState)
        {
            _device = currentFocus == null ? null : _network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId) as NodeInfo_ECAT_DeviceBase;
            Fill();
        }

        private void Fill()
        {
            _list.Items.Clear();
            if (_device == null) return;
            bool editable = _device.InitCommandBehavior.IsEditable;
            _add.Enabled = _remove.Enabled = editable;
            foreach (var command in _device.InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol != ModifySymbol.Remove))
                _list.Items.Add(command);
        }
    }
}
