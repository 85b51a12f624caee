/*
 * A slot-folder node under a slave, reusing the slave node's ids but reporting SlotsFolder, so the
 * base shows the network icon. It clears the menu and leaves BarButtonClick empty, so the slave
 * node's context menu and actions don't apply here. Selecting it opens the network view for the
 * slave with no slot and switches to the slave modules tab. Module nodes derive from it.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Station;
using System;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public class EcatProjectTreeSlotNode : EcatProjectTreeSlaveNode
    {
        public EcatProjectTreeSlotNode(Func<IDiagramControlManager> diagramControlManager, Guid parentId, string text, StationBase station, Guid networkId, int networkUiId
            , Guid slaveId)
            : base(diagramControlManager, parentId, text, station, networkId, networkUiId, slaveId)
        {
        }

        public override EcatNodeType EcatNodeType => EcatNodeType.SlotsFolder;

        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            _barItemLinks.Clear();

            return _barItemLinks;
        }

        protected override void NotifyNodeSelected()
        {
            DiagramControlManager?.Invoke().ShowNetworkView(new Obledex.Diagram.Shared.ShowNetworkViewEventArgs(NetworkId, SlaveId, Guid.Empty), isNeedToSwitchTab: true, innerTab: EditAreaInnerTab.SlaveModules);
        }

        protected override void BarButtonClick(BarButtonEventArgs e)
        {
            
        }
    }
}
