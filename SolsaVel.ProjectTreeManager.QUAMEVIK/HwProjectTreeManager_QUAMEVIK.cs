using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using DevExpress.XtraBars;
using System;
using System.Linq;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace SolsaVel.ProjectTreeManager.QUAMEVIK
{
    /// <summary>
    /// Hardware tree of a QUAMEVIK station: the station folder, its hardware configuration folder,
    /// one folder per rack and the rack's modules, as the AS station's tree shows them.
    /// </summary>
    public class HwProjectTreeManager_QUAMEVIK : ProjectManagerStationBase
    {
        public HwProjectTreeManager_QUAMEVIK(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<IProjectTreeManager.ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            // While notifications are stopped, no tree nodes are built here. Redraw builds them
            // later.
            if (!GlobalMyEventHandlerNotify.IsStopNotify())
            {
                this.AddStation();
            }
        }

        /// <summary>
        /// Redraw appends nodes without clearing old ones, so it relies on the list already being
        /// empty of this station's nodes.
        /// </summary>
        public override void Redraw()
        {
            this.AddStation();
        }

        /// <summary>
        /// Returns null when no node of this station matches both the node id and module id of the
        /// building block.
        /// </summary>
        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            var treeNode = this.ProjectTreeCustomNodeList.OfType<QuamevikProjectTreeCustomNode>()
                .FirstOrDefault(x => x.Station == this.StationBase && x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId);
            if (treeNode == null) return null;
            return treeNode.GetBarItemLinkCollection(barManager, uiState);
        }

        /// <summary>
        /// The folders are added before their children, whose parent is the folder's ID.
        /// </summary>
        private void AddStation()
        {
            var nodeId = this.StationBase.MasterNodeId;
            var stationNode = CreateQuamevikProjectTreeCustomNode(Guid.Empty, this.StationBase.Name, QuamevikStationNodeType.StationFolder, nodeId, Guid.Empty, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(stationNode);

            var hardwareConfigFolderNode = CreateQuamevikProjectTreeCustomNode(stationNode.ID, UserInterface.HWCONFIG, QuamevikStationNodeType.HardwareConfigurationFolder, nodeId, Guid.Empty, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(hardwareConfigFolderNode);

            var nodeOperator = this.StationBase.GetNodeOperatorQUAMEVIK(nodeId);
            foreach (var rackId in nodeOperator.GetAllRackId())
            {
                var rackNode = CreateQuamevikProjectTreeCustomNode(hardwareConfigFolderNode.ID, nodeOperator.GetNodeName(rackId), QuamevikStationNodeType.GroupFolder, nodeId, rackId, Guid.Empty);
                this.ProjectTreeCustomNodeList.Add(rackNode);
                foreach (var moduleBase in nodeOperator.GetAllModuleBasesInRack(rackId))
                {
                    this.ProjectTreeCustomNodeList.Add(CreateQuamevikProjectTreeCustomNode(rackNode.ID, GenerateModuleDisplayTextInTreeList(moduleBase), QuamevikStationNodeType.Module, nodeId, rackId, moduleBase.Id));
                }
            }
        }

        private QuamevikProjectTreeCustomNode CreateQuamevikProjectTreeCustomNode(Guid parentId, string name, QuamevikStationNodeType type, Guid nodeId, Guid rackId, Guid moduleId)
        {
            var treeNode = new QuamevikProjectTreeCustomNode(parentId, this.StationBase, name, type, nodeId, rackId, moduleId);

            // Selecting the station folder opens nothing; the hardware, rack and module nodes open
            // the device view at their own node, rack and module.
            treeNode.Notify_NodeSelected = () =>
            {
                if (treeNode.NodeType != QuamevikStationNodeType.StationFolder)
                    this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId));
            };

            treeNode.Notify_BarButtonClick = (args) =>
            {
                switch (args.BarButtonActionType)
                {
                    case BarButtonActionType.Remove_Controller:
                        this.TryRemoveStation();
                        break;
                    case BarButtonActionType.Open_Hardware_Config:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Hardware);
                        break;
                }
            };

            return treeNode;
        }

        /// <summary>
        /// When prompting is enabled, anything but Yes cancels, including closing the dialog.
        /// </summary>
        private void TryRemoveStation()
        {
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation &&
                MyRestrictMessageBox.ShowDialog(Message.RemoveStationConfirm, Language.Common.Confirm,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return;
            }

            // The station is cleared before it leaves the collection, so handlers reacting to the
            // removal see an already emptied station.
            this.StationBase.Clear();
            this.Stations.Remove(this.StationBase);
        }

        /// <summary>
        /// Gives text like "type (name)" from the module's product info.
        /// </summary>
        private string GenerateModuleDisplayTextInTreeList(Network.DeviceBase.ModuleBase moduleBase)
        {
            var productInfo = moduleBase.FieldBus.HardwareConfiguration.ProductInfo;
            return $"{productInfo.GetModuleTypeName()} ({productInfo.Name})";
        }
    }
}
