/*
 * A tree node for one module in a slave's slot, built from a SlotInfo whose Index and Id it keeps
 * as SlotIndex and SlotId. It shows no context menu and ignores menu actions. Selecting it opens
 * the network view focused on its network, slave and slot, and switches to the slave modules tab.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Station;
using System;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public class EcatProjectTreeModuleNode : EcatProjectTreeSlotNode
    {
        public EcatProjectTreeModuleNode(Func<IDiagramControlManager> diagramControlManager, Guid parentId, string text, StationBase station, Guid networkId, int networkUiId
            , Guid slaveId, SlotInfo slotInfo)
            : base(diagramControlManager, parentId, text, station, networkId, networkUiId, slaveId)
        {
            SlotIndex = slotInfo.Index;
            SlotId = slotInfo.Id;
        }

        public override EcatNodeType EcatNodeType => EcatNodeType.Module;

        /// <summary>
        /// Overrides the empty slot id of the slot-folder parent so the base SlotInfo lookup finds
        /// this module's slot in the slave's slot list.
        /// </summary>
        public override Guid SlotId { get; }

        public UInt32 SlotIndex { get; }

        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            _barItemLinks.Clear();

            return _barItemLinks;
        }

        protected override void NotifyNodeSelected()
        {
            DiagramControlManager?.Invoke().ShowNetworkView(new Obledex.Diagram.Shared.ShowNetworkViewEventArgs(NetworkId, SlaveId, SlotId), isNeedToSwitchTab: true, innerTab: EditAreaInnerTab.SlaveModules);
        }

        protected override void BarButtonClick(BarButtonEventArgs e)
        {
            
        }
    }
}
