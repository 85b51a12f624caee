// Adapted from 009 (./EditAreaPage/HotConnect/UserControl_HotConnect.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.HotConnect
{
    /// <summary>
    /// The hot-connect page of a group master: the group name (read only) and its identification value and
    /// offset, written back to the group.
    /// </summary>
    public class UserControl_HotConnect : XtraUserControl, ICaption
    {
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
        private readonly NumericUpDown _value = new NumericUpDown { Dock = DockStyle.Top, Maximum = ushort.MaxValue };
        private readonly NumericUpDown _offset = new NumericUpDown { Dock = DockStyle.Top, Maximum = ulong.MaxValue, Hexadecimal = true };
        private PelreLin.DranoVel.Network.EtherCAT.HotConnect.Group _group;

        public UserControl_HotConnect(global::PelreLin.DranoVel.Network.EtherCAT.Network network)
        {
            _network = network;
            Controls.Add(_offset);
            Controls.Add(_value);
            Controls.Add(_name);
            _value.ValueChanged += (s, e) => { if (_group != null) _group.IdentificationValue = (ushort)_value.Value; };
            _offset.ValueChanged += (s, e) => { if (_group != null) _group.IdentificationOffset = (ulong)_offset.Value; };
        }

        public string Caption => "Hot Connect";

        public void UpdateFocus(BuildingBlock currentFocus, UiState uiState)
        {
            var device = currentFocus == null ? null : _network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId) as NodeInfo_ECAT_DeviceBase;
            _group = null;
            var group = device?.Group as PelreLin.DranoVel.Network.EtherCAT.HotConnect.Group;
            if (group == null) return;
            _name.Text = group.GroupName;
            _value.Value = group.IdentificationValue;
            _offset.Value = group.IdentificationOffset;
            _group = group;
        }
    }
}
