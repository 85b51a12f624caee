using System;
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.Station;

namespace SolsaVel.ProjectTreeManager.Eip
{
    /// <summary>
    /// One entry of a station's EtherNet/IP tree: a network folder, its Connected or Disconnected
    /// folder, or a device node. Menu clicks of a device node are passed to the owner via
    /// Notify_BarButtonClick.
    /// </summary>
    public class EipProjectTreeCustomNode : ProjectTreeCustomNodeBase
    {
        /// <summary>
        /// Unset means menu clicks do nothing.
        /// </summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        public EipProjectTreeCustomNode(Guid parentId, string name, EipNodeType type, StationBase station, Guid networkId, int networkUiId, Guid nodeId, Guid moduleId) : base(parentId, name)
        {
            Station = station;
            NodeType = type;
            NetworkId = networkId;
            NetworkUiId = networkUiId;
            NodeId = nodeId;
            ModuleId = moduleId;

            // Folders start expanded so the devices of the network are visible.
            ExpandedAtInitial = type != EipNodeType.NodeFolder;
        }

        public StationBase Station { get; }
        public EipNodeType NodeType { get; }
        public Guid NetworkId { get; }

        /// <summary>Position of the network in the station's network list.</summary>
        public int NetworkUiId { get; }
        public Guid NodeId { get; }
        public Guid ModuleId { get; }

        /// <summary>
        /// Folders have no menu. A device offers its pages always, and copy, cut, paste and delete
        /// only while editing.
        /// </summary>
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            if (NodeType != EipNodeType.NodeFolder)
            {
                return _barItemLinks;
            }

            if (uiState == UiState.Edit)
            {
                AddButtonItemToPopupMenu(UserInterface.Popup_Copy, (s, e) => Raise(BarButtonActionType.Copy));
                AddButtonItemToPopupMenu(UserInterface.Popup_Cut, (s, e) => Raise(BarButtonActionType.Cut));
                AddButtonItemToPopupMenu(UserInterface.Popup_Paste, (s, e) => Raise(BarButtonActionType.Paste));
                AddButtonItemToPopupMenu(UserInterface.Popup_Delete, (s, e) => Raise(BarButtonActionType.Delete));
            }
            AddButtonItemToPopupMenu(UserInterface.Popup_HardwareConfiguration, (s, e) => Raise(BarButtonActionType.Open_Hardware_Config), true);
            AddButtonItemToPopupMenu(UserInterface.Popup_DataExchange, (s, e) => Raise(BarButtonActionType.Open_DataExchange));
            AddButtonItemToPopupMenu(UserInterface.EipParameter, (s, e) => Raise(BarButtonActionType.Open_EipParameter));
            AddButtonItemToPopupMenu(UserInterface.DeviceParameter, (s, e) => Raise(BarButtonActionType.Open_DeviceParameter));
            AddButtonItemToPopupMenu(UserInterface.ParamBackup, (s, e) => Raise(BarButtonActionType.Open_Parameter_Backup));
            AddButtonItemToPopupMenu(UserInterface.Information, (s, e) => Raise(BarButtonActionType.Open_Information));
            return _barItemLinks;
        }

        private void Raise(BarButtonActionType actionType)
        {
            Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(Station.Id, NetworkId, NodeId, actionType));
        }
    }
}
