// 122's project-tree entry on 120's EtherCAT network; the same class as 032's EcatProjectTreeCustomNode (SolsaVel network), which the manager here calls.
using System;
using System.Linq;
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Station.Core;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    /// <summary>
    /// One entry of a station's EtherCAT tree: the network folder, a master or slave device
    /// (NodeFolder), a slave's slots folder or a module. Menu clicks are passed to the owner via
    /// Notify_BarButtonClick.
    /// </summary>
    public class EcatProjectTreeCustomNode : ProjectTreeCustomNodeBase
    {
        private readonly StyleParameters _styleParameters;

        /// <summary>Unset means menu clicks do nothing.</summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        public EcatProjectTreeCustomNode(Guid id, Guid parentId, string name, EcatNodeType type, INetworkStation station,
            Guid networkId, int networkUiId, Guid nodeId, Guid moduleId, uint slotIndexId, string recreationTag, StyleParameters styleParameters)
            : base(id, parentId, name)
        {
            Station = station;
            NodeType = type;
            NetworkId = networkId;
            NetworkUiId = networkUiId;
            NodeId = nodeId;
            ModuleId = moduleId;
            SlotIndexId = slotIndexId;
            RecreationTag = recreationTag;
            _styleParameters = styleParameters ?? new StyleParameters();
            ExpandedAtInitial = type != EcatNodeType.SlotsFolder;
        }

        public INetworkStation Station { get; }
        public EcatNodeType NodeType { get; }
        public Guid NetworkId { get; }

        /// <summary>Position of the network in the station's network list.</summary>
        public int NetworkUiId { get; }
        public Guid NodeId { get; }
        public Guid ModuleId { get; }
        public uint SlotIndexId { get; }

        /// <summary>Told apart the entries that share all the other identities (for example the groups of a network).</summary>
        public string RecreationTag { get; }

        private Network.EtherCAT.Network Network => Station.Networks.FirstOrDefault(x => x.Id == NetworkId) as Network.EtherCAT.Network;

        /// <summary>
        /// Only device entries have a menu: Insert Device, the hot-connect group items, copy,
        /// paste and delete while editing, then the pages of the master or the slave.
        /// </summary>
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            if (NodeType != EcatNodeType.NodeFolder)
                return _barItemLinks;

            var network = Network;
            var isMaster = network != null && network.MasterNode.Id == NodeId;
            var slave = network?.Slaves.FirstOrDefault(x => x.Id == NodeId);
            var editable = uiState == UiState.Edit;

            if (editable)
            {
                AddButtonItemToPopupMenu(UserInterface.Popup_InsertDevice, (s, e) => Raise(BarButtonActionType.Insert_Device));
                if (_styleParameters.ShowHotConnect && slave != null)
                {
                    if (slave.Group == null)
                        AddButtonItemToPopupMenu(UserInterface.Popup_AddGroup, (s, e) => Raise(BarButtonActionType.Add_Group));
                    else if (slave.Group.IsGroupMaster)
                        AddButtonItemToPopupMenu(UserInterface.Popup_RemoveGroup, (s, e) => Raise(BarButtonActionType.Remove_Group));
                }
                if (!isMaster)
                    AddButtonItemToPopupMenu(UserInterface.Popup_Copy, (s, e) => Raise(BarButtonActionType.Copy), true);
                AddButtonItemToPopupMenu(UserInterface.Popup_Paste, (s, e) => Raise(BarButtonActionType.Paste), isMaster);
                if (!isMaster)
                    AddButtonItemToPopupMenu(UserInterface.Popup_Delete, (s, e) => Raise(BarButtonActionType.Delete));
            }

            if (isMaster)
            {
                if (_styleParameters.ShowHardwareConfigurationLink)
                    AddButtonItemToPopupMenu(UserInterface.Popup_HardwareConfiguration, (s, e) => Raise(BarButtonActionType.HardwareConfiguration), true);
                AddButtonItemToPopupMenu(UserInterface.General, (s, e) => Raise(BarButtonActionType.EditArea_Master_General), true);
                if (_styleParameters.ShowIoMappingLink)
                    AddButtonItemToPopupMenu(UserInterface.IOMapping, (s, e) => Raise(BarButtonActionType.EditArea_Master_IOMapping));
                AddButtonItemToPopupMenu(UserInterface.AdvancedOption, (s, e) => Raise(BarButtonActionType.EditArea_Master_AdvancedOption));
                AddButtonItemToPopupMenu(UserInterface.Parameter, (s, e) => Raise(BarButtonActionType.EditArea_Master_Parameter));
            }
            else
            {
                AddButtonItemToPopupMenu(UserInterface.General, (s, e) => Raise(BarButtonActionType.EditArea_Slave_General), true);
                AddButtonItemToPopupMenu(UserInterface.Module, (s, e) => Raise(BarButtonActionType.EditArea_Slave_Modules));
                if (_styleParameters.ShowIoMappingLink)
                    AddButtonItemToPopupMenu(UserInterface.IOMapping, (s, e) => Raise(BarButtonActionType.EditArea_Slave_IOMapping));
                AddButtonItemToPopupMenu(UserInterface.AdvancedOption, (s, e) => Raise(BarButtonActionType.EditArea_Slave_AdvancedOption));
                AddButtonItemToPopupMenu(UserInterface.DistributedClocks, (s, e) => Raise(BarButtonActionType.EditArea_Slave_DistributedClocks));
                AddButtonItemToPopupMenu(UserInterface.Parameter, (s, e) => Raise(BarButtonActionType.EditArea_Slave_Parameter));
            }
            return _barItemLinks;
        }

        private void Raise(BarButtonActionType actionType)
        {
            Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(Station.Id, NetworkId, NodeId, actionType));
        }
    }
}
