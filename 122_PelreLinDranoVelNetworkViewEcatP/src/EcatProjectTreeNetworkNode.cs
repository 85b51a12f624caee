/*
 * A project tree node standing for one EtherCAT network of a station. Its slave and slot ids are
 * always empty, so the inherited SlaveInfo and SlotInfo resolve to null here. In edit mode its
 * context menu holds a single remove-network entry, which asks for confirmation and then removes
 * the matching network from the station's list. Selecting the node shows the network view without
 * switching tabs.
 */
using Obledex.Diagram.IControlManager;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Station;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public class EcatProjectTreeNetworkNode : EcatProjectTreeNodeBase
    {
        public EcatProjectTreeNetworkNode(Func<IDiagramControlManager> diagramControlManager, Guid parentId, string text, StationBase station, Guid networkId, int networkUiId)
            : base(diagramControlManager, parentId, text, station)
        {
            NetworkId = networkId;
            NetworkUiId = networkUiId;
        }

        /// <summary>
        /// Reported as SlotsFolder, which the base maps to the network icon.
        /// </summary>
        public override EcatNodeType EcatNodeType => EcatNodeType.SlotsFolder;

        public int NetworkUiId { get; }

        public override Guid NetworkId { get; }

        public override Guid SlaveId => Guid.Empty;

        public override Guid SlotId => Guid.Empty;

        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            _barItemLinks.Clear();

            // The collection is cleared first and only gets items in edit mode, so every other
            // state shows an empty menu.
            if(uiState != UiState.Edit)
            {
                return _barItemLinks;
            }

            base.AddButtonItemToPopupMenu(UserInterface.Popup_RemoveNetwork, RemoveNetwork_ItemClick, beginGroup: false);

            return _barItemLinks;
        }

        protected override void NotifyNodeSelected()
        {
            DiagramControlManager?.Invoke().ShowNetworkView(new Obledex.Diagram.Shared.ShowNetworkViewEventArgs(NetworkId, Guid.Empty, Guid.Empty), isNeedToSwitchTab: false, innerTab: EditAreaInnerTab.SlotsNetworkView);
        }

        protected override void BarButtonClick(BarButtonEventArgs e)
        {
            
        }

        private void RemoveNetwork_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ConfirmToRemoveNetwork, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo
                , MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            // The network is looked up by id at click time; if it is already gone from the
            // station, the click does nothing.
            var findNetwork = Station.Networks.FirstOrDefault(x => x.Id == NetworkId);

            if (findNetwork == null)
            {
                return;
            }

            Station.Networks.Remove(findNetwork);
        }
    }
}
