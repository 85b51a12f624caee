/*
 * Shows one IFD station in the project tree as a station folder node with one child node for the
 * main module of its master node. It turns clicks on those nodes into diagram and station-list
 * actions. Both nodes go into the shared ProjectTreeCustomNodeList, which GetBarItemLinkCollection
 * later searches so the matching node can build its popup menu. Selecting a module node or
 * choosing hardware configuration opens the device view, and removing the controller takes the
 * station out of Stations. Redraw runs the same AddStation path as the constructor.
 */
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
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace SolsaVel.ProjectTreeManager.IFD
{
    public class HwProjectTreeManager_IFD : ProjectManagerStationBase
    {
        public HwProjectTreeManager_IFD(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<IProjectTreeManager.ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            // 如果不是在 MyEventHandlerNotify 的事件處理程式中執行，需要手動新增模組
            if (GlobalMyEventHandlerNotify.IsStopNotify() == false)
                AddStation();
        }

        public override void Redraw()
        {
            this.AddStation();
        }

        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            // Matches on both ids and only among IFD nodes. The folder node carries an empty
            // module id, so a building block with the main module's id resolves to the module
            // node. With no match the method returns null.
            var treeNode = (from x in this.ProjectTreeCustomNodeList.OfType<IfdProjectTreeCustomNode>()
                            where x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId
                            select x).FirstOrDefault();
            if (treeNode == null) return null;
            return treeNode.GetBarItemLinkCollection(barManager, uiState);
        }

        private void AddStation()
        {
            var stationName = this.StationBase.Name;
            var masterNodeId = this.StationBase.MasterNodeId;
            // The folder is a root node with an empty parent and empty rack and module ids, keyed
            // by the master node id.
            var stationNode = CreateIfdProjectTreeCustomNode(Guid.Empty, stationName, this.StationBase, IfdStationNodeType.StationFolder, masterNodeId, Guid.Empty, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(stationNode);

            var op = this.StationBase.GetNodeOperatorIFD(masterNodeId);
            var mainModule = op.GetMainModuleBase();
            // The module node is placed on the rack at index 0 of the master node.
            var rackId = op.GetRackIdByRackIndex(0);
            var moduleDisplayText = this.GenerateModuleDisplayTextInTreeList(mainModule);
            // This must follow the folder's creation, since the module node uses stationNode.ID as
            // its parent.
            this.ProjectTreeCustomNodeList.Add(CreateIfdProjectTreeCustomNode(stationNode.ID, moduleDisplayText, this.StationBase, IfdStationNodeType.Module, masterNodeId, rackId, mainModule.Id));
        }

        private IfdProjectTreeCustomNode CreateIfdProjectTreeCustomNode(Guid parentId, string name, StationBase station, IfdStationNodeType type, Guid nodeId, Guid rackId, Guid moduleId)
        {
            var treeNode = new IfdProjectTreeCustomNode(parentId, station, name, type, nodeId, rackId, moduleId);

            // Captures treeNode so the callback reads this node's own ids. Selecting a folder does
            // nothing, and the call is skipped when no diagram manager getter was given. It passes
            // false where the hardware-configuration action passes true.
            treeNode.Notify_NodeSelected = () =>
            {
                if (treeNode.NodeType == IfdStationNodeType.Module)
                    this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), false, EditAreaInnerTab.Hardware);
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

        private void TryRemoveStation()
        {
            // When confirmation is enabled, any answer other than Yes leaves the station
            // untouched.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                var result = MyRestrictMessageBox.ShowDialog(Message.RemoveStationConfirm, Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result != DialogResult.Yes)
                    return;
            }

            // The station is cleared before it is removed from the shared Stations collection.
            this.StationBase.Clear();
            this.Stations.Remove(this.StationBase);
        }

        private string GenerateModuleDisplayTextInTreeList(Network.DeviceBase.ModuleBase moduleBase)
        {
            var productInfo = moduleBase.FieldBus.HardwareConfiguration.ProductInfo;
            var productType = productInfo.GetModuleTypeName();
            var productName = productInfo.Name;
            // For example, a module type name X and product name Y give X (Y).
            return $"{productType} ({productName})";
        }
    }
}
