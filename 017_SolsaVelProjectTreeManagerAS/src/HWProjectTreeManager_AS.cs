/*
 * Builds and maintains the project tree rows for one AS station inside a shared, flat list of tree
 * nodes, where each row records its parent ID, station, node, rack and module. Building adds a
 * station folder, an optional PLC tag row and a hardware configuration folder, then replays every
 * rack of the master node through the same handler that later rack notifications use. That handler
 * adds a rack folder and its module rows, then subscribes to that rack's module add, insert and
 * remove notifications, so later edits are reflected in the list. Row order in the list decides
 * where modules appear, so inserts are placed relative to sibling rows. Every row carries
 * selection and context-menu callbacks that open views through the diagram control manager, start
 * external tools or remove the station.
 */
namespace SolsaVel.ProjectTreeManager.AS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Network.Structure.Node;
    using SolsaVel.Station;
    using DevExpress.Utils;
    using Network.DeviceBase;
    using Network.EtherNetIP;
    using Network.Operator;
    using Network.Structure;
    using IProjectTreeManager;
    using Obledex.Diagram.IControlManager;
    using Define.Project;
    using Define.Enum;
    using ProjectFile.V0008;
    using Language;
    using Common.CustomUI;
    using Obledex.Diagram.Shared;
    using Obledex.Diagram.AS.DeviceView;
    using SolsaVel.Common.Utility.Extension;
    using DevExpress.XtraBars;
    using Message = SolsaVel.Language.Message;

    /// <summary>
    /// Tree manager for AS stations; all rows it creates are ASProjectTreeCustomNode entries added
    /// to the shared ProjectTreeCustomNodeList from the base class.
    /// </summary>
    public class HWProjectTreeManager_AS : ProjectManagerStationBase
    {
        #region Initialize

        /// <summary>
        /// The base class receives the station, the station collection, the shared node list, the
        /// diagram manager factory and the external software helper. While global notifications are
        /// stopped, no rows are added here, and the tree stays empty for this station until Redraw
        /// is called.
        /// </summary>
        public HWProjectTreeManager_AS(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(
            stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            if (!GlobalMyEventHandlerNotify.IsStopNotify())
            {
                this.AddStation();
            }
        }

        /// <summary>
        /// Runs the same build as the constructor, but without checking the notification-stop flag.
        /// </summary>
        public override void Redraw()
        {
            this.AddStation();
        }


        #endregion

        /// <summary>
        /// Finds the first AS row whose node and module IDs match the building block (rack and
        /// station are not compared) and returns that row's context menu for the UI state, or null
        /// when no row matches.
        /// </summary>
        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            var node = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                .FirstOrDefault(x =>
                    x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId);
            if (node == null)
            {
                return null;
            }
            return node.GetBarItemLinkCollection(barManager, uiState);
        }


        #region Private
        /// <summary>
        /// Order matters here: the hardware configuration folder must be in the list before AddNode
        /// runs, because AddVirtualRackFolder looks it up by node ID and type to use as the parent
        /// of each rack folder.
        /// </summary>
        private void AddStation()
        {
            var stationId = this.StationBase.Name;
            var nodeId = this.StationBase.MasterNodeId;
            // The station folder is the root row: parent Guid.Empty, text is the station name, and
            // node, rack and module IDs are all Guid.Empty.
            var stationNode = CreateAsProjectTreeCustomNode(Guid.Empty, stationId, this.StationBase, ASStationNodeType.StationFolder, Guid.Empty, Guid.Empty, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(stationNode);

            // The PLC tag row is added only for a logic-project startup, and only when the master
            // node's main module hardware configuration is not an As524cVariantCpuBase.
            if (ProjectInfo.StartupType == AppStartupMethod.LogicProject && !(this.StationBase.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase))
            {
                var plcTagNode = CreateAsProjectTreeCustomNode(stationNode.ID, Language.UserInterface.PLCTag, this.StationBase, ASStationNodeType.PlcTag, nodeId, Guid.Empty, Guid.Empty);
                this.ProjectTreeCustomNodeList.Add(plcTagNode);
            }

            // Both child folders carry the master node ID, which later lookups use to find this
            // station's hardware folder.
            var hardwareConfigFolderNode = CreateAsProjectTreeCustomNode(stationNode.ID, Language.UserInterface.HWCONFIG, this.StationBase, ASStationNodeType.HardwareConfigurationFolder, nodeId, Guid.Empty, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(hardwareConfigFolderNode);

            // The network ID is Guid.Empty for the master node, and AddNode uses only the node ID
            // from the event args.
            this.AddNode(this.StationBase.Id, Guid.Empty, new AddedNodeEventArgs { NodeId = nodeId });
        }

        /// <summary>
        /// Subscribes to rack notifications first, then feeds each rack that already exists through
        /// the same added-rack handler. Existing racks and racks added later therefore produce rows
        /// the same way.
        /// </summary>
        private void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs addNodeArgs)
        {
            var addedRackHandler = this.SubscribeRackEvent(stationId, networkId, addNodeArgs.NodeId);
            var addedRackIdList = this.StationBase.GetNodeOperator(addNodeArgs.NodeId).GetAllRackId();
            foreach (var addedRackId in addedRackIdList)
            {
                addedRackHandler(new AddedRackEventArgs { RackId = addedRackId });
            }
        }

        /// <summary>
        /// Local functions capture stationId, networkId, nodeId and nodeOperator, so each
        /// subscription stays bound to this node. Only the added-rack handler is returned, so that
        /// AddNode can replay existing racks with it.
        /// </summary>
        private Action<AddedRackEventArgs> SubscribeRackEvent(Guid stationId, Guid networkId, Guid nodeId)
        {
            var nodeOperator = this.StationBase.GetNodeOperatorAS(nodeId);
           


            // Per rack, the folder is added first, then module rows in the order
            // GetAllModuleBasesInRack returns them, and only then the rack's module notifications
            // are subscribed. Modules already handled here are skipped later by AppendModule's
            // existence check.
            void addVirtualRackHandlerInRuntime(AddedRackEventArgs addedRackArgs)
            {
                this.AddVirtualRackFolder(stationId, networkId, nodeId, addedRackArgs.RackId);
                var moduleBases = nodeOperator.GetAllModuleBasesInRack(addedRackArgs.RackId);

                foreach (var moduleBase in moduleBases)
                {
                    // AddMainModule ignores this rack ID. It uses rack index 0 and the first rack
                    // folder found for the node as the parent.
                    if (moduleBase.IsMainModule)
                    {
                        this.AddMainModule(stationId, networkId, nodeId);
                    }
                    else
                    {
                        // Left extension modules go Front. In AppendModule this means directly
                        // after the first row of this rack, which is the rack folder. Example:
                        // rows [folder, CPU, M1] plus left extension L gives [folder, L, CPU, M1];
                        // a second left extension L2 then gives [folder, L2, L, CPU, M1].
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ==
                            DetailModuleType.ExtensionModuleLeft)
                        {
                            this.AppendModule(stationId, networkId, nodeId, addedRackArgs.RackId,
                                moduleBase.Id, AppendDirection.Front);
                        }
                        else
                        {
                            this.AppendModule(stationId, networkId, nodeId, addedRackArgs.RackId,
                                moduleBase.Id, AppendDirection.Behind);
                        }
                    }
                }

                // These subscriptions use this manager as the subscriber for the rack's module
                // notifications. The handlers are local functions that share the captured IDs.
                var virtualRackNotify = nodeOperator.GetVirtualRackNotify(addedRackArgs.RackId);
                virtualRackNotify.AddedFirstModuleNotify.Subscribe(this, appendModuleHandlerInRuntime);
                virtualRackNotify.AppendedModuleNotify.Subscribe(this, appendModuleHandlerInRuntime2);
                virtualRackNotify.InsertedModuleNotify.Subscribe(this, insertModuleHandlerInRuntime);
                virtualRackNotify.RemoveModuleNotify.Subscribe(this, removeModuleHandlerInRuntime);
            }

            // The first module placed in an empty rack is always appended at the end.
            void appendModuleHandlerInRuntime(AddedFirstModuleEventArgs args)
            {
                this.AppendModule(stationId, networkId, nodeId, args.RackId, args.ModuleId,
                    AppendDirection.Behind);
            }
            // Appended modules keep the direction reported by the event, which AppendModule maps
            // to front or end placement.
            void appendModuleHandlerInRuntime2(AppendedModuleEventArgs args)
            {
                this.AppendModule(stationId, networkId, nodeId, args.RackId, args.ModuleId,
                    args.Direction);
            }

            // Places the new source module row next to the existing destination module row and
            // gives it the same parent. Example: destination row at index 5 with Behind inserts at
            // index 6, and with Front inserts at index 5, pushing the destination to 6. Any other
            // direction inserts nothing. If no destination row is found, nothing happens.
            void insertModuleHandlerInRuntime(InsertedModuleEventArgs args)
            {
                var node = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                    .FirstOrDefault(x =>
                        x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == args.RackId &&
                        x.ModuleId == args.DstModuleId);
                if (node == null)
                {
                    return;
                }

                var moduleBase = this.GetModuleBase(nodeId, args.RackId, args.SrcModuleId);
                var displayName = this.GenerateModuleDisplayTextInTreeList(moduleBase);
                var insertNode = this.CreateAsProjectTreeCustomNode(node.ParentID.Value, displayName,
                    this.StationBase, ASStationNodeType.Module, nodeId, args.RackId, args.SrcModuleId);

                var oldDstModuleIndex = this.ProjectTreeCustomNodeList.IndexOf(node);
                switch (args.Direction)
                {
                    case AppendDirection.Front:
                        this.ProjectTreeCustomNodeList.Insert(oldDstModuleIndex, insertNode);
                        break;
                    case AppendDirection.Behind:
                        var newSrcModuleIndex = oldDstModuleIndex + 1;
                        this.ProjectTreeCustomNodeList.Insert(newSrcModuleIndex, insertNode);
                        break;
                }
            }

            // Removes only the first row that matches station, node, rack and module. A missing
            // row is ignored.
            void removeModuleHandlerInRuntime(RemoveModuleEventArgs args)
            {
                var node = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                    .FirstOrDefault(x =>
                        x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == args.RackId &&
                        x.ModuleId == args.ModuleId);
                if (node == null)
                {
                    return;
                }

                this.ProjectTreeCustomNodeList.Remove(node);
            }

            // Removes the rack's module rows, then its folder rows, then refreshes the text of
            // every remaining rack folder of this node from the node operator.
            void removedRackHandlerInRuntime(RemovedRackEventArgs args)
            {
                // ToList takes a snapshot first, because removing rows from the list while
                // enumerating a live query over it would throw.
                var removedVirtualRackNodes = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                    .Where(x => x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == args.RackId &&
                                x.NodeType == ASStationNodeType.Module)
                    .ToList();
                foreach (var removedVirtualRackNode in removedVirtualRackNodes)
                {
                    this.ProjectTreeCustomNodeList.Remove(removedVirtualRackNode);
                }

                var removedVirtualRackFolderNodes = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                    .Where(x => x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == args.RackId &&
                                x.NodeType == ASStationNodeType.GroupFolder).ToList();
                foreach (var removedVirtualRackFolderNode in removedVirtualRackFolderNodes)
                {
                    this.ProjectTreeCustomNodeList.Remove(removedVirtualRackFolderNode);
                }

                //整理virtual rack in hardware config folder
                var needReorderVirtualRackNodes = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                    .Where(x => x.Station == this.StationBase && x.NodeType == ASStationNodeType.GroupFolder &&
                                x.NodeId == nodeId).ToList();
                foreach (var needReorderVirtualRackNode in needReorderVirtualRackNodes)
                {
                    this.UpdateVirtualRackForderName(stationId, networkId, needReorderVirtualRackNode.NodeId, needReorderVirtualRackNode.RackId);
                }
            }

            // Rack add and remove notifications come from the node itself. Module notifications
            // are subscribed per rack inside addVirtualRackHandlerInRuntime.
            var nodeInfoNotify = nodeOperator.Node.NodeInfoNotify;

            var addedRackHandler = new Action<AddedRackEventArgs>(addVirtualRackHandlerInRuntime);
            nodeInfoNotify.AddedRackNotify.Subscribe(this, addedRackHandler);
            var removedRackHandler = new Action<RemovedRackEventArgs>(removedRackHandlerInRuntime);
            nodeInfoNotify.RemovedRackNotify.Subscribe(this, removedRackHandler);
            return addedRackHandler;
        }

        /// <summary>
        /// Requires that the hardware configuration folder row for this node already exists,
        /// because its ID becomes the parent. The folder text is the name the node operator reports
        /// for the rack ID, and the row is appended to the end of the list.
        /// </summary>
        private void AddVirtualRackFolder(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            var parentNode = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                .FirstOrDefault(x =>
                    x.Station == this.StationBase && x.NodeId == nodeId &&
                    x.NodeType == ASStationNodeType.HardwareConfigurationFolder);
            var nodeOperator = this.StationBase.GetNodeOperator(nodeId);
            var virtualRackName = nodeOperator.GetNodeName(rackId);
            var node = this.CreateAsProjectTreeCustomNode(parentNode.ID, virtualRackName, this.StationBase, ASStationNodeType.GroupFolder,
                nodeId, rackId, Guid.Empty);
            this.ProjectTreeCustomNodeList.Add(node);
        }

        /// <summary>
        /// The main module row uses the rack ID at index 0 and the first rack folder of this node.
        /// Its text includes the PLC label when that parameter has a value.
        /// </summary>
        private void AddMainModule(Guid stationId, Guid networkId, Guid nodeId)
        {
            var nodeOperator = this.StationBase.GetNodeOperatorAS(nodeId);
            var moduleBase = nodeOperator.GetMainModuleBase();
            var masterRackId = nodeOperator.GetRackIdByRackIndex(0);
            var moduleId = moduleBase.Id;

            var text = this.GenerateCpuDisplayTextInTreeList(moduleBase);

            var virtualRackNode = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                .FirstOrDefault(x =>
                    x.Station == this.StationBase && x.NodeId == nodeId && x.NodeType == ASStationNodeType.GroupFolder);
            this.ProjectTreeCustomNodeList.Add(this.CreateAsProjectTreeCustomNode(virtualRackNode.ID, text, this.StationBase, ASStationNodeType.Module, nodeId, masterRackId, moduleId));

            var hardwareConfig = moduleBase.FieldBus.HardwareConfiguration;
            // If the hardware configuration exposes change notifications, the row text is
            // regenerated whenever a specific parameter changes, so the label shown tracks the PLC
            // label parameter. Unsubscribing this manager first comes before each new
            // subscription.
            if (hardwareConfig is IEvent e)
            {
                e.ChangeSpecificParameterEventNotify.Unsubscribe(this);
                e.ChangeSpecificParameterEventNotify.Subscribe(this, arg =>
                {
                    // The lookup matches on module ID alone. If no row is found, the null
                    // assignment throws and the empty catch discards it, as it does for any
                    // failure while building the text.
                    try
                    {
                        this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                            .FirstOrDefault(x => x.ModuleId == moduleBase.Id).Text =
                            this.GenerateCpuDisplayTextInTreeList(moduleBase);
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Produces "type (name)", for example a type "CPU" with product name "X" gives "CPU (X)".
        /// </summary>
        private string GenerateModuleDisplayTextInTreeList(ModuleBase moduleBase)
        {
            var productInfo = moduleBase.FieldBus.HardwareConfiguration.ProductInfo;
            var type = productInfo.GetModuleTypeName();
            var name = productInfo.Name;
            return $"{type} ({name})";
        }

        /// <summary>
        /// Get cpu display text in project tree.
        /// Cpu label is linked to the hardware config PLC label parameter value : "{type} ({name}) - {label}"
        /// </summary>
        /// <param name="moduleBase"> cpu module base</param>
        /// <returns>cpu display text.</returns>
        private string GenerateCpuDisplayTextInTreeList(ModuleBase moduleBase)
        {
            var hardwareConfig = moduleBase.FieldBus.HardwareConfiguration;
            var productInfo = hardwareConfig.ProductInfo;
            var type = productInfo.GetModuleTypeName();
            var name = productInfo.Name;

            // The label parameter number comes from the parameter behavior. The first DDF value
            // with that number supplies the label, for example "CPU (X) - Line1". When no value
            // has that number, the text falls back to the form without a label.
            var labelNameParaNo = hardwareConfig.ParameterBehavior.GetPLCLabelParamN();

            var labelParamValue = hardwareConfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == labelNameParaNo);

            if (labelParamValue != null)
            {
                return $"{type} ({name}) - {labelParamValue.GetValue()}";
            }
            else
            {
                return $"{type} ({name})";
            }
        }

        /// <summary>
        /// Adds one module row under its rack folder unless a row with the same station, node, rack
        /// and module already exists. This keeps replayed racks and later notifications from
        /// producing duplicates.
        /// </summary>
        private void AppendModule(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId, AppendDirection direction)
        {
            if (this.IsExistProjectList(stationId, networkId, nodeId, rackId, moduleId))
            {
                return;
            }

            var moduleBase = this.GetModuleBase(nodeId, rackId, moduleId);

            // The rack folder for this rack must already exist, because its ID is the new row's
            // parent.
            var virtualRackNode = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                .FirstOrDefault(x =>
                    x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == rackId &&
                    x.NodeType == ASStationNodeType.GroupFolder);

            ASProjectTreeCustomNode refNode;
            // Front and Left use the first row of this station, node and rack as the anchor, which
            // is normally the rack folder. Behind and Right look up the last such row.
            switch (direction)
            {
                case AppendDirection.Front:
                case AppendDirection.Left:
                    refNode = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                        .FirstOrDefault(x =>
                            x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == rackId);
                    break;
                case AppendDirection.Behind:
                case AppendDirection.Right:
                    refNode = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>()
                        .LastOrDefault(x =>
                            x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == rackId);
                    break;
                default:
                    throw new NotImplementedException("Unknown module appending direction");
            }

            // Front and Left insert right after the anchor. Behind and Right append to the end of
            // the whole shared list, not directly after the anchor row.
            var displayName = this.GenerateModuleDisplayTextInTreeList(moduleBase);
            var newNode = this.CreateAsProjectTreeCustomNode(virtualRackNode.ID, displayName, this.StationBase, ASStationNodeType.Module,
                nodeId, rackId, moduleId);
            switch (direction)
            {
                case AppendDirection.Front:
                case AppendDirection.Left:
                    var index = this.ProjectTreeCustomNodeList.IndexOf(refNode);
                    this.ProjectTreeCustomNodeList.Insert(index + 1, newNode);
                    break;
                case AppendDirection.Behind:
                case AppendDirection.Right:
                    this.ProjectTreeCustomNodeList.Add(newNode);
                    break;
                default:
                    throw new NotImplementedException("Unknown module appending direction");
            }
        }

        /// <summary>
        /// True when any AS row matches this station, node, rack and module. Matching uses the
        /// manager's own StationBase for the station.
        /// </summary>
        private bool IsExistProjectList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId)
        {
            return this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>().Any(x =>
                x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == rackId &&
                x.ModuleId == moduleId);
        }

        /// <summary>
        /// Finds this rack's folder row and sets its text to the name the node operator currently
        /// reports. Nothing happens when the folder is absent.
        /// </summary>
        private void UpdateVirtualRackForderName(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            var isExist = this.ProjectTreeCustomNodeList.OfType<ASProjectTreeCustomNode>().FirstOrDefault(x =>
                x.Station == this.StationBase && x.NodeId == nodeId && x.RackId == rackId &&
                x.NodeType == ASStationNodeType.GroupFolder);
            if (isExist == null)
            {
                return;
            }

            var nodeOperator = this.StationBase.GetNodeOperatorAS(nodeId);
            isExist.Text = nodeOperator.GetNodeName(rackId);
        }

        /// <summary>
        /// Looks up the module through the node operator for the node, using the rack and module
        /// IDs.
        /// </summary>
        private ModuleBase GetModuleBase(Guid nodeId, Guid rackId, Guid moduleId)
        {
            var nodeOperator = this.StationBase.GetNodeOperator(nodeId);
            var moduleBase = nodeOperator.GetModuleBase(rackId, moduleId);
            return moduleBase;
        }

        /// <summary>
        /// Builds a row and attaches two callbacks that capture the row and the given node ID.
        /// Selection handles PLC tag, hardware folder, rack folder and module rows; a station
        /// folder row does nothing on selection. Folder rows pass Guid.Empty for the module, and
        /// the hardware folder also passes Guid.Empty for the rack.
        /// </summary>
        private ASProjectTreeCustomNode CreateAsProjectTreeCustomNode(Guid parentId, string name, StationBase station, ASStationNodeType type, Guid nodeId, Guid rackId, Guid moduleId)
        {
            var treeNode = new ASProjectTreeCustomNode(parentId, name, station, type, nodeId, rackId, moduleId);
            treeNode.Notify_NodeSelected = () =>
            {
                switch (treeNode.NodeType)
                {
                    case ASStationNodeType.PlcTag:
                        // The null-conditional skips the call only when no diagram manager factory
                        // is set.
                        this.GetDiagramControlManager?.Invoke()
                            .ShowPLCTagView(new ShowPLCTagViewEventArgs(treeNode.Station.Id));
                        break;
                    case ASStationNodeType.HardwareConfigurationFolder:
                    case ASStationNodeType.GroupFolder:
                    case ASStationNodeType.Module:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(
                            new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId));
                        break;
                }
            };

            treeNode.Notify_BarButtonClick = args =>
            {
                // The device view is chosen by the node ID captured when the row was created. The
                // module and online commands below do nothing when no matching view is open.
                var deviceView = this.GetDiagramControlManager?.Invoke().GetAllDiagramViews().OfType<UserControl_AS_DeviceView>()
                    .FirstOrDefault(x => x.MasterBuildingBlock.NodeId == nodeId);

                // The building block is built from the click arguments, not from the row. Slot
                // index is left null.
                var buildingBlock = new BuildingBlock
                {
                    NodeId = args.NodeId,
                    RackId = args.RackId,
                    ModuleId = args.ModuleId,
                    SlotIndex = null
                };

                // View-opening commands use the row's own IDs; external tools and module commands
                // use the click arguments. Action types not listed here do nothing.
                switch (args.BarButtonActionType)
                {
                    case BarButtonActionType.Remove_Controller:
                        // Removes this manager's whole station, not just the clicked row.
                        this.TryRemoveStation();
                        break;
                    case BarButtonActionType.Open_Hardware_Config:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId));
                        break;
                    case BarButtonActionType.Open_Hardware_Config_General:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Device_GeneralConfig);
                        break;
                    case BarButtonActionType.Open_Hardware_Config_DataExchange:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Device_DataExchange);
                        break;
                    case BarButtonActionType.Open_Hardware_Config_Diagnosis:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Device_Diagnosis);
                        break;
                    case BarButtonActionType.Open_IO_LINK:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Device_AsfIOLinkClient);
                        break;
                    case BarButtonActionType.Open_Hardware_AsFFTP01:
                        this.GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Device_AsFFTP01);
                        break;

                    case BarButtonActionType.Open_ExtSoft_DeviceNetBuilder:
                        this.ExternalSoftwareHelper.OpenDeviceNetBuilder(buildingBlock);
                        break;
                    case BarButtonActionType.Open_ExtSoft_CANopenBuilder:
                        this.ExternalSoftwareHelper.OpenCanopenBuilder(buildingBlock);
                        break;
                    case BarButtonActionType.Open_ExtSoft_EipBuilder:
                        // EtherNet/IP and EtherCAT open a network view inside the application
                        // rather than an external tool.
                        this.Uc_Notify_OpenNetworkView(buildingBlock, ProtocolType.EtherNetIp);
                        break;
                    case BarButtonActionType.Open_ExtSoft_EcatBuilder:
                        this.Uc_Notify_OpenNetworkView(buildingBlock, ProtocolType.EtherCAT);
                        break;
                    case BarButtonActionType.Open_ExtSoft_ScmSoft:
                        this.ExternalSoftwareHelper.OpenScmsoft(buildingBlock);
                        break;
                    case BarButtonActionType.Open_ExtSoft_LCWizard:
                        this.ExternalSoftwareHelper.OpenAsLcWizard(buildingBlock);
                        break;
                    case BarButtonActionType.Copy_Module:
                        deviceView?.CopyForReal(args.RackId, args.ModuleId);
                        break;
                    case BarButtonActionType.Cut_Module:
                        deviceView?.CutForReal(args.RackId, args.ModuleId);
                        break;
                    case BarButtonActionType.Delete_Module:
                        deviceView?.DeleteModule(args.RackId, args.ModuleId);
                        break;
                    case BarButtonActionType.Paste_Module:
                        deviceView?.PasteForReal(args.RackId, args.ModuleId);
                        break;
                    case BarButtonActionType.Replace_Module_SameType:
                        deviceView?.ReplaceContainer(buildingBlock, true);
                        break;
                    case BarButtonActionType.Replace_Module_AllTypes:
                        deviceView?.ReplaceContainer(buildingBlock, false);
                        break;
                    case BarButtonActionType.Online_Set_To_Run:
                        deviceView?.OnlineRun();
                        break;
                    case BarButtonActionType.Online_Set_To_Stop:
                        deviceView?.OnlineStop();
                        break;
                    case BarButtonActionType.Online_Module_State:
                        deviceView?.OnlineModuleState(buildingBlock);
                        break;
                }
            };
            return treeNode;
        }

        /// <summary>
        /// The confirmation dialog is shown only when prompt confirmation is enabled, and any
        /// answer other than Yes cancels. The station is cleared before it is removed from the
        /// station collection.
        /// </summary>
        private void TryRemoveStation()
        {
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation &&
                MyRestrictMessageBox.ShowDialog(Message.RemoveStationConfirm, Common.Confirm,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return;
            }

            //移除station中的network
            this.StationBase.Clear();

            //移除station
            this.Stations.Remove(this.StationBase);
        }

        /// <summary>
        /// Looks up the clicked module, which must exist. For EtherNet/IP, it also needs EDS
        /// support whenever the module has a hardware configuration, or an error dialog is shown.
        /// It then adds a network for the building block, and may connect the first node's first
        /// port to a new bus. Finally, it opens the network view.
        /// </summary>
        private void Uc_Notify_OpenNetworkView(BuildingBlock buildingBlock,
            ProtocolType protocolType)
        {
            var moduleBase = StationBase.GetNodeOperator(buildingBlock.NodeId)
                .GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
            if (moduleBase == null)
            {
                return;
            }

            if (moduleBase.FieldBus.HardwareConfiguration != null)
            {
                if (protocolType == ProtocolType.EtherNetIp &&
                    !moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportEds)
                {
                    var module = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                    MyRestrictMessageBox.ShowDialog(string.Format(Message.EdsHasNotImported
                        , module), Common.HWCONFIG, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            // Read before AddNetwork, so it reflects whether the station had an EtherNet/IP
            // network before this call.
            var existEthernet = StationBase.Networks.Any(x => x.Protocol == ProtocolType.EtherNetIp);
            void ConnectMainModuleToNewBus(Network nw)
            {
                // Connects port 0 of the first module of the first node to a freshly added bus. A
                // network without nodes is left without a bus.
                var firstNode = nw.GetNodeBasicInfoList().FirstOrDefault();
                if (firstNode != null)
                {
                    var moduleBasic = firstNode.ModuleBasicInfoList.FirstOrDefault();
                    //default connect to the first port
                    var port = moduleBasic.PortBasicInfoList[0];
                    //add bus
                    Guid busId = nw.AddBus();
                    // A failed connection is only logged; the network view still opens.
                    var result = nw.AddConnection(busId, port.PortBuildingBlock);
                    if (result.Result == false)
                    {
                        Log.Write(Level.Error, result.ErrorMessage);
                    }
                }
            }

            var network = StationBase.AddNetwork(buildingBlock, protocolType);
            // The bus is connected only when the result is a Network and no EtherNet/IP network
            // existed before, whatever protocolType was requested.
            if (network is Network ethernetNetwork && !existEthernet)
            {
                ConnectMainModuleToNewBus(ethernetNetwork);
            }

            // The master node gets the master topology tab, and any other node gets the regular
            // topology tab.
            var tab = buildingBlock.NodeId == StationBase.MasterNodeId ? EditAreaInnerTab.Network_TopologyMaster : EditAreaInnerTab.Network_Topology;
            this.GetDiagramControlManager?.Invoke()
                .ShowNetworkView(new ShowNetworkViewEventArgs(network.Id, buildingBlock.NodeId, buildingBlock.ModuleId), false,
                    tab);
        }

        #endregion
    }
}
