// Adapted from 009 (./EditAreaPage/PdoMapping/UserControl_PdoMapping.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping
{
    /// <summary>
    /// The PDO page of the edit area: the RxPDO table above the TxPDO table of the focused slave.
    /// </summary>
    public class UserControl_PdoMapping : XtraUserControl, ICaption
    {
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly UserControl_PdoMappingTable _rxTable = new UserControl_PdoMappingTable { Dock = DockStyle.Fill };
        private readonly UserControl_PdoMappingTable _txTable = new UserControl_PdoMappingTable { Dock = DockStyle.Fill };

        public UserControl_PdoMapping(global::PelreLin.DranoVel.Network.EtherCAT.Network network)
        {
            _network = network;
            _rxTable.MappingType = PdoMappingType.RxPdo;
            _txTable.MappingType = PdoMappingType.TxPdo;
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(_rxTable);
            split.Panel2.Controls.Add(_txTable);
            Controls.Add(split);
        }

        public string Caption => "PDO Mapping";

        public void UpdateFocus(BuildingBlock currentFocus, UiState uiState)
        {
            var device = currentFocus == null ? null : _network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId) as NodeInfo_ECAT_DeviceBase;
            _rxTable.UpdateFocus(device, uiState);
            _txTable.UpdateFocus(device, uiState);
        }
    }
}
