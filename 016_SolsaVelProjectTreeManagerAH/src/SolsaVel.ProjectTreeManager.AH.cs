/*
 * Builds and maintains the project-tree entries for one controller station: a station folder, a
 * hardware-configuration folder under it, one folder per rack of the master node, and one slot
 * entry per rack slot. AddStation creates the folders. AddNode subscribes to the node's rack
 * notifications and then replays the existing racks through the same add handler, so startup and
 * later edits share one path. Rack add, remove, replace, swap and insert events remove and
 * re-append or rename tree entries, so their order and labels follow rack index order. Each
 * created tree entry carries selection and right-click handlers that route to the open device
 * view, the external-software helper, the network view or station removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager.Core;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Station;
using SolsaVel.Network.Structure;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using Obledex.Diagram.AH.DeviceView;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure.Node;
using SolsaVel.Network;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Common.Interface;

namespace SolsaVel.ProjectTreeManager.AH
{
    /// <summary>控制器工程樹管理。</summary>
    public class HwProjectTreeManager_AH : ProjectManagerStationBase, IEcatBehavior
    {
        /// <summary>初始化</summary>
        public HwProjectTreeManager_AH(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            // Builds the tree right away only while global notification is not stopped; otherwise
            // the tree stays empty until Redraw is called.
            if (!GlobalMyEventHandlerNotify.IsStopNotify())
            {
                AddStation();
            }
        }

        /// <summary>重新載入資料</summary>
        public override void Redraw()
        {
            // Runs the same build as the constructor: it appends entries and subscribes to rack
            // events without first clearing anything.
            AddStation();
        }

        /// <summary>取得TreeNode Menu</summary>
        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            // Finds the tree entry by both NodeId and ModuleId, so the caller's building block has
            // to carry the module id the entry was created with (Guid.Empty for folders).
            var item = ProjectTreeCustomNodeList.OfType<AHProjectTreeCustomNode>().FirstOrDefault(x => x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId);
            if (item is null)
            {
                // Returns null, not an empty collection, when no entry matches.
                return null;
            }
            return item.GetBarItemLinkCollection(barManager, uiState);
        }

        /// <summary>開啟EtherCAT</summary>
        /// <remarks>因為PLC加了很多東西，在Core做實作會造成PLC之後的編譯出問題，故實作在衍生類別</remarks>
        public void OpenEtherCAT(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            // Uses the same NodeId/ModuleId lookup as GetBarItemLinkCollection; without a matching
            // entry nothing is opened.
            var item = ProjectTreeCustomNodeList.OfType<AHProjectTreeCustomNode>().FirstOrDefault(x => x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId);
            if (item is null)
            {
                return;
            }
            // The event arguments take rack, slot and node from the found tree entry, not from the
            // caller. The Open_ExtSoft_EcatBuilder action is then handled by the right-click
            // handler built in CreateAhProjectTreeCustomNode, which opens the EtherCAT network
            // view.
            BarButtonEventArgs args = new BarButtonEventArgs(StationBase, BarButtonActionType.Open_ExtSoft_EcatBuilder, item.NodeId, item.RackId, item.ModuleId, item.SlotIndex);
            item.Notify_BarButtonClick(args);
        }

        /// <summary>
        /// Order matters here: the hardware-configuration folder must exist before any rack is
        /// added, because AddEntityRackFolder looks it up by station and node as the parent of
        /// every rack folder.
        /// </summary>
        private void AddStation()
        {
            var stationName = StationBase.Name;
            var masterNodeId = StationBase.MasterNodeId;

            //加入工程樹的控制器站台
            var stationTreeNode = CreateAhProjectTreeCustomNode(Guid.Empty, stationName, AHStationNodeType.StationFolder, StationBase);
            // The station folder uses Guid.Empty as its parent, which makes it a top-level entry.
            ProjectTreeCustomNodeList.Add(stationTreeNode);
            //加入控制器"三合一-硬體配置節點"
            var hardwareConfigurationTreeNode = CreateAhProjectTreeCustomNode(stationTreeNode.ID, UserInterface.HWCONFIG, AHStationNodeType.HardwareConfigurationFolder, StationBase, masterNodeId);
            ProjectTreeCustomNodeList.Add(hardwareConfigurationTreeNode);
            //拿控制器的根節點加入硬體配置的機架樹節點
            AddNode(StationBase.Id, Guid.Empty, new AddedNodeEventArgs { NodeId = masterNodeId });
        }

        /// <summary>
        /// Subscribes before replaying existing racks, so later rack changes are tracked. Then it
        /// feeds every current rack id through the returned add handler. The replay arguments set
        /// only RackId, so no RackIndex is passed and each rack is appended in the order
        /// GetAllRackId returns.
        /// </summary>
        private void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs addNodeArgs)
        {
            var action = SubscribeRackEvent(stationId, networkId, addNodeArgs.NodeId);

            var listRackId = StationBase.GetNodeOperator(addNodeArgs.NodeId).GetAllRackId();
            foreach (var rackId in listRackId)
            {
                action(new AddedRackEventArgs { RackId = rackId });
            }
        }


        /// <summary>
        /// Wires one node's rack notifications to tree updates and returns the add handler so
        /// AddNode can reuse it for the initial build. The node operator is looked up once and
        /// captured by every handler.
        /// </summary>
        private Action<AddedRackEventArgs> SubscribeRackEvent(Guid stationId, Guid networkId, Guid nodeId)
        {
            var nodeOperator = StationBase.GetNodeOperatorAH(nodeId);

            var addAct = new Action<AddedRackEventArgs>(addedRackArgs =>
            {
                // With a RackIndex, the new rack is placed between existing ones. Because tree
                // entries are only ever appended, every rack after it is removed and re-added
                // after it. Example: four racks exist and one is inserted at index 1. Indexes 2 to
                // 4 are removed, then the new rack and those racks are appended in index order.
                if (addedRackArgs.RackIndex.HasValue)
                {
                    List<Guid> insertedRackIdList = new List<Guid>();
                    // The new rack is added first to the insert list so it is appended ahead of
                    // the racks that follow it.
                    insertedRackIdList.Add(addedRackArgs.RackId);
                    List<Guid> removedRackIdList = new List<Guid>();
                    //從新增節點的下一個節點開始刪除重畫，把已畫的清掉
                    for (int i = addedRackArgs.RackIndex.Value + 1; i < nodeOperator.GetAllRackId().Count(); i++)
                    {
                        removedRackIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                        insertedRackIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                    }

                    foreach (var rackId in removedRackIdList)
                    {
                        var args = new RemovedRackEventArgs { RackId = rackId };
                        RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, args);
                    }

                    foreach (var rackId in insertedRackIdList)
                    {
                        var args = new AddedRackEventArgs { RackId = rackId };
                        AddEntityRack(nodeOperator, stationId, networkId, nodeId, args);
                    }
                }
                else
                {
                    // Without a RackIndex the rack is simply appended, which is the path the
                    // initial replay in AddNode takes.
                    AddEntityRack(nodeOperator, stationId, networkId, nodeId, addedRackArgs);
                }
            });

            var removeAct = new Action<RemovedRackEventArgs>(args =>
            {
                // Removes the rack's slot entries and its folder, then renumbers the rest.
                RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, args);

                //刪除資料後，後面的機架行號要更新
                foreach (var rackFolderNode in ProjectTreeCustomNodeList.OfType<AHProjectTreeCustomNode>().Where(cn => cn.StationId == stationId && cn.NodeId == nodeId && cn.NodeType == AHStationNodeType.RackFolder).ToList())
                {
                    // Passes the folder's own NodeId, which the filter above already restricts to
                    // this node.
                    UpdateEntityRackForderName(stationId, networkId, rackFolderNode.NodeId, rackFolderNode.RackId);
                }
            });

            var replaceAct = new Action<ReplacedRackEventArgs>(args =>
            {
                //Update 第1node
                UpdateEntityRackForderName(stationId, networkId, nodeId, args.SrcRackId);

                //add 新的插槽
                UpdateSlotList(stationId, networkId, nodeId, args.SrcRackId);

                var entityRackUiInterface = nodeOperator.GetEntityRackNotify(args.DstRackId);
                // Module notifications are subscribed on the destination rack, because module add
                // or remove on the replacement rack must keep updating these slot entries.
                entityRackUiInterface.AddedModuleNotify.Subscribe(this, new Action<AddedModuleEventArgs>(addArgs =>
                {
                    UpdateSlotByModuleId(stationId, networkId, nodeId, addArgs.RackId, addArgs.ModuleId);
                }));
                entityRackUiInterface.RemoveModuleNotify.Subscribe(this, new Action<RemoveModuleEventArgs>(removeArgs =>
                {
                    UpdateSlotByIndex(stationId, networkId, nodeId, removeArgs.RackId, removeArgs.SlotIndex);
                }));
            });

            var swappedAct = new Action<SwappedRackEventArgs>(args =>
            {
                // Redraws from the lower of the two indexes to the end of the rack list, because
                // every rack from that point may have moved. Example: source 3 and destination 1
                // gives a start of 1, so racks 1 through the last are removed and re-appended.
                int startIndex = args.SrcRackIndex.Value;
                // If DstRackIndex has no value the comparison is false and the source index is
                // used.
                if (args.DstRackIndex < args.SrcRackIndex)
                {
                    startIndex = args.DstRackIndex.Value;
                }
                // The ids are collected before any removal, so the loops below work on one fixed
                // snapshot in current index order.
                var rackId = new List<Guid>();
                for (int i = startIndex; i < nodeOperator.GetAllRackId().Count(); i++)
                {
                    rackId.Add(nodeOperator.GetRackIdByRackIndex(i));
                }

                foreach (var rack in rackId)
                {
                    var args1 = new RemovedRackEventArgs { RackId = rack };
                    RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, args1);
                }

                foreach (var rack in rackId)
                {
                    var args2 = new AddedRackEventArgs { RackId = rack };
                    AddEntityRack(nodeOperator, stationId, networkId, nodeId, args2);
                }
            });

            var insertAct = new Action<InsertedRackEventArgs>(args =>
            {
                // Uses the same lowest-index rule as the swap handler, comparing the rack's
                // original and new positions. Example: original 4 and changed 2 gives a start of
                // 2.
                int startIndex = args.SrcRackOriginalIndex.Value;
                if (args.SrcRackChangedIndex < args.SrcRackOriginalIndex)
                {
                    startIndex = args.SrcRackChangedIndex.Value;
                }
                var rackId = new List<Guid>();
                for (int i = startIndex; i < nodeOperator.GetAllRackId().Count(); i++)
                {
                    rackId.Add(nodeOperator.GetRackIdByRackIndex(i));
                }

                foreach (var rack in rackId)
                {
                    var args1 = new RemovedRackEventArgs { RackId = rack };
                    RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, args1);
                }

                foreach (var rack in rackId)
                {
                    var args2 = new AddedRackEventArgs { RackId = rack };
                    AddEntityRack(nodeOperator, stationId, networkId, nodeId, args2);
                }
            });

            // The manager instance is passed as the subscriber for all five notifications.
            nodeOperator.Node.NodeInfoNotify.AddedRackNotify.Subscribe(this, addAct);
            nodeOperator.Node.NodeInfoNotify.RemovedRackNotify.Subscribe(this, removeAct);
            nodeOperator.Node.NodeInfoNotify.ReplacedRackNotify.Subscribe(this, replaceAct);
            nodeOperator.Node.NodeInfoNotify.SwappedRackNotify.Subscribe(this, swappedAct);
            nodeOperator.Node.NodeInfoNotify.InsertedRackNotify.Subscribe(this, insertAct);
            return addAct;
        }

        /// <summary>
        /// Appends the folder and its slots, then subscribes to module changes on that rack so slot
        /// labels follow later module edits.
        /// </summary>
        private void AddEntityRack(NodeOperatorAH nodeOperator, Guid stationId, Guid networkId, Guid nodeId, AddedRackEventArgs addedRackArgs)
        {
            AddEntityRackFolder(stationId, networkId, nodeId, addedRackArgs);

            //有些entityRack可能會新增模組
            var entityRackUiInterface = nodeOperator.GetEntityRackNotify(addedRackArgs.RackId);
            // Added modules are located by module id, because the notification gives the module
            // and not its slot.
            entityRackUiInterface.AddedModuleNotify.Subscribe(this, new Action<AddedModuleEventArgs>(args =>
            {
                UpdateSlotByModuleId(stationId, networkId, nodeId, args.RackId, args.ModuleId);
            }));
            entityRackUiInterface.RemoveModuleNotify.Subscribe(this, new Action<RemoveModuleEventArgs>(args =>
            {
                // Removed modules are located by slot index, because the module is no longer in
                // the rack to look up.
                UpdateSlotByIndex(stationId, networkId, nodeId, args.RackId, args.SlotIndex);
            }));
        }

        private void RemoveEntityRack(NodeOperatorAH nodeOperator, Guid stationId, Guid networkId, Guid nodeId, RemovedRackEventArgs removedRackArgs)
        {
            // List-change events are turned off during the batch removal, so bound views do not
            // refresh once per removed entry.
            ProjectTreeCustomNodeList.RaiseListChangedEvents = false;

            //刪除slot
            foreach (var treeNode in ProjectTreeCustomNodeList.Where(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == removedRackArgs.RackId && cn.NodeType == AHStationNodeType.Slot).ToList())
            {
                ProjectTreeCustomNodeList.Remove(treeNode);
            }
            //刪除機架
            foreach (var treeNode in ProjectTreeCustomNodeList.Where(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == removedRackArgs.RackId && cn.NodeType == AHStationNodeType.RackFolder).ToList())
            {
                ProjectTreeCustomNodeList.Remove(treeNode);
            }

            ProjectTreeCustomNodeList.RaiseListChangedEvents = true;
            // After events are turned back on, ResetBindings sends one reset notification so the
            // bound tree reloads once.
            ProjectTreeCustomNodeList.ResetBindings();
        }

        /// <summary>加入機架</summary>
        private void AddEntityRackFolder(Guid stationId, Guid networkId, Guid nodeId, AddedRackEventArgs addedRackArgs)
        {
            // The parent is the node's hardware-configuration folder created in AddStation.
            var parentTreeNode = ProjectTreeCustomNodeList.FirstOrDefault(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.NodeType == AHStationNodeType.HardwareConfigurationFolder);
            // The initial folder label comes from GetNodeName; later renames use the "ShowName
            // index+1 (Name)" pattern from UpdateEntityRackForderName.
            var rackName = StationBase.GetNodeOperatorAH(nodeId).GetNodeName(addedRackArgs.RackId);
            AHProjectTreeCustomNode rackFolderTreeNode = CreateAhProjectTreeCustomNode(parentTreeNode.ID, rackName, AHStationNodeType.RackFolder, StationBase, nodeId, addedRackArgs.RackId);
            ProjectTreeCustomNodeList.Add(rackFolderTreeNode);

            //加入新的slot
            AddFirstSlotList(stationId, networkId, nodeId, addedRackArgs.RackId, rackFolderTreeNode.ID);
        }

        /// <summary>加入slot</summary>
        private void AddFirstSlotList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid parentId)
        {
            // Copies the rack's slot list so positions can be taken with IndexOf.
            var slotList = ((StationBase.GetNodeOperatorAH(nodeId).GetRackInfo(rackId) as EntityRack).SlotInfoList).ToList();

            foreach (var slot in slotList)
            {
                // "NONE" stays in the label when the slot holds no module.
                string moduleName = "NONE";
                string text = string.Empty;
                var ioNubmer = GetIoNumber(slotList, slot);
                // The slot index stored on the entry is the slot's position in this list; later
                // updates find the entry through it.
                var slotIndex = slotList.IndexOf(slot);

                // A slot that supports CPU is labelled as CPU even if it also supports a power
                // module; only other slots get an "I/O n" label.
                if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU))
                {
                    //1815 CPU加入槽文字
                    text = DetailModuleType.CPU.GetDisplayName();
                }
                else if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.PowerModule))
                {
                    //1815 Power加入槽文字
                    text = DetailModuleType.PowerModule.GetDisplayName();
                }
                else
                {
                    text = $"I/O {ioNubmer}";
                }

                if (slot.ModuleInfo != null)
                {
                    moduleName = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }

                // Label format is "<slot text> (<module name>)". An empty slot gets Guid.Empty as
                // its module id.
                var slotTreeNode = CreateAhProjectTreeCustomNode(parentId, $"{text} ({moduleName})", AHStationNodeType.Slot, StationBase, nodeId, rackId, slot.ModuleInfo?.Modulebase.Id ?? Guid.Empty, slotIndex);
                ProjectTreeCustomNodeList.Add(slotTreeNode);
            }
        }

        /// <summary>取得I/O計算排除CPU與Power</summary>
        private int GetIoNumber(List<SlotInfo> slotList, SlotInfo slot)
        {
            // The number is the slot's position minus the number of CPU-capable and power-capable
            // slots in the whole list. Example: slots [Power, CPU, IO, IO] give 2-1-1=0 and
            // 3-1-1=1 for the two I/O slots. A slot that supports both types is subtracted twice.
            var slotIndex = slotList.IndexOf(slot);
            var cpuCountBeforeCurrent = slotList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU)).Count();
            var powerCountBeforeCurrent = slotList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.PowerModule)).Count();
            var ioNubmer = slotIndex - cpuCountBeforeCurrent - powerCountBeforeCurrent;
            return ioNubmer;
        }

        private void UpdateSlotByModuleId(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId)
        {
            // Turns the module id into its current slot index, then updates that slot's entry.
            var module = StationBase.GetNodeOperatorAH(nodeId).GetSlotIndex(rackId, moduleId);
            UpdateSlotByIndex(stationId, networkId, nodeId, rackId, module);
        }

        private void UpdateSlotByIndex(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, int? slotIndex)
        {
            // Reads the live rack state, so the label reflects the module now in the slot.
            var slotList = ((StationBase.GetNodeOperatorAH(nodeId).GetRackInfo(rackId) as EntityRack).SlotInfoList).ToList();
            // The slot index must have a value and be within the rack's slot list.
            var slotInfo = slotList[slotIndex.Value];

            var moduleName = "NONE";
            if (slotInfo.ModuleInfo != null)
            {
                moduleName = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            }
            var text = string.Empty;
            var ioNumber = GetIoNumber(slotList, slotInfo);
            if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU))
            {
                //1815 CPU加入槽文字
                text = DetailModuleType.CPU.GetDisplayName();
            }
            else if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.PowerModule))
            {
                //1815 Power加入槽文字
                text = DetailModuleType.PowerModule.GetDisplayName();
            }
            else
            {
                text = $"I/O {ioNumber}";
            }

            if (slotInfo.ModuleInfo != null)
            {
                moduleName = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            }


            // Edits the existing entry in place by changing its ModuleId and Text, instead of
            // replacing it, so its position in the tree stays the same.
            var slotNode = ProjectTreeCustomNodeList.OfType<AHProjectTreeCustomNode>().FirstOrDefault(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == rackId && cn.SlotIndex == slotIndex && cn.NodeType == AHStationNodeType.Slot);
            slotNode.ModuleId = slotInfo.ModuleInfo != null ? slotInfo.ModuleInfo.Modulebase.Id : Guid.Empty;
            slotNode.Text = $"{text} ({moduleName})";
        }

        /// <summary>避免機架刪除，但後面機架名稱要更新</summary>
        private void UpdateEntityRackForderName(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            // Renaming is skipped when the rack has no folder entry.
            var rackFolder = ProjectTreeCustomNodeList.FirstOrDefault(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == rackId && cn.NodeType == AHStationNodeType.RackFolder);
            if (rackFolder is null)
            {
                return;
            }
            var nodeOperator = StationBase.GetNodeOperatorAH(nodeId);
            var rackInfo = nodeOperator.GetRackInfo(rackId) as EntityRack;
            var rackIndex = nodeOperator.GetRackIndexByRackId(rackId);
            // The label number is one-based. Example: rack index 2 with ShowName "Rack" and Name
            // "R" gives "Rack 3 (R)".
            var rackName = $"{rackInfo.ShowName} {rackIndex + 1} ({rackInfo.Name})";
            rackFolder.Text = rackName;
        }

        private void UpdateSlotList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            // Without a rack folder there is no parent for slot entries, so nothing is rebuilt.
            var parentTreeNode = ProjectTreeCustomNodeList.FirstOrDefault(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == rackId && cn.NodeType == AHStationNodeType.RackFolder);
            if (parentTreeNode is null)
            {
                return;
            }
            Guid parentId = parentTreeNode.ID;
            var entityRack = (StationBase.GetNodeOperatorAH(nodeId).GetRackInfo(rackId) as EntityRack);
            var slotList = entityRack.SlotInfoList.ToList();

            //刪除多的slot
            foreach (var treeNode in ProjectTreeCustomNodeList.OfType<AHProjectTreeCustomNode>().Where(cn => cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == rackId && (cn.SlotIndex > slotList.Count() - 1) && cn.NodeType == AHStationNodeType.Slot).ToList())
            {
                ProjectTreeCustomNodeList.Remove(treeNode);
            }

            foreach (var slotInfo in slotList)
            {
                var moduleName = "NONE";
                var text = string.Empty;
                var ioNumber = GetIoNumber(slotList, slotInfo);
                var slotIndex = slotList.IndexOf(slotInfo);
                if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU))
                {
                    //1815 CPU加入槽文字
                    text = DetailModuleType.CPU.GetDisplayName();
                }
                else if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.PowerModule))
                {
                    //1815 Power加入槽文字
                    text = DetailModuleType.PowerModule.GetDisplayName();
                }
                else
                {
                    text = $"I/O {ioNumber}";
                }

                if (slotInfo.ModuleInfo != null)
                {
                    moduleName = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }

                // Any existing entry at this index is removed and a new one is appended, so each
                // slot ends up with a single entry whose label and module id are current.
                var slotTreeNode = ProjectTreeCustomNodeList.FirstOrDefault(x => x is AHProjectTreeCustomNode cn && cn.StationId == stationId && cn.NodeId == nodeId && cn.RackId == rackId && cn.SlotIndex == slotIndex && cn.NodeType == AHStationNodeType.Slot);
                if (slotTreeNode is not null)
                {
                    ProjectTreeCustomNodeList.Remove(slotTreeNode);
                }

                AHProjectTreeCustomNode newSlotTreeNode = CreateAhProjectTreeCustomNode(parentId, $"{text} ({moduleName})", AHStationNodeType.Slot, StationBase, nodeId, rackId, slotInfo.ModuleInfo?.Modulebase.Id ?? Guid.Empty, slotIndex);
                ProjectTreeCustomNodeList.Add(newSlotTreeNode);
            }
        }

        /// <summary>建立ID</summary>
        private AHProjectTreeCustomNode CreateAhProjectTreeCustomNode(Guid parentId, string name, AHStationNodeType type, StationBase station, Guid nodeId = default, Guid rackId = default, Guid moduleId = default, int? slotIndex = null)
        {
            // Each entry keeps its own node, rack, module and slot identifiers; the handlers below
            // read them back through treeNode.
            var treeNode = new AHProjectTreeCustomNode(parentId, name, type, station, nodeId, rackId, moduleId, slotIndex);

            //註冊節點事件
            treeNode.Notify_NodeSelected = () =>
            {
                // Only hardware-configuration, rack and slot entries open the device view when
                // selected; selecting the station folder does nothing.
                switch (treeNode.NodeType)
                {
                    case AHStationNodeType.HardwareConfigurationFolder or AHStationNodeType.RackFolder or AHStationNodeType.Slot:
                    {
                        GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId, treeNode.SlotIndex));
                        break;
                    }
                }
            };

            //「右鍵智能選單」動作註冊，右鍵動作每一個項目都要接，不同節點執行同一動作會有不同行為，例如：有些項目根本不提供。因此所有在這裡註冊。
            treeNode.Notify_BarButtonClick = async args =>
            {
                // Looks for the open device view of this entry's node, using the node id given at
                // creation. If none is open, uc is null and the device-view actions below do
                // nothing.
                var uc = GetDiagramControlManager?.Invoke().GetAllDiagramViews().OfType<UserControl_AH_DeviceView>().FirstOrDefault(x => x.MasterBuildingBlock.NodeId == nodeId);
                // The building block is built from the click arguments, not from the entry, so
                // callers such as OpenEtherCAT decide which rack, module and slot are acted on.
                var buildingBlock = new BuildingBlock { NodeId = args.NodeId, RackId = args.RackId, ModuleId = args.ModuleId, SlotIndex = args.SlotIndex };
                switch (args.BarButtonActionType)
                {
                    case BarButtonActionType.Add_Rack:
                    {
                        uc?.AddRack(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Add_Module:
                    {
                        uc?.AddByRackInfoFocus(buildingBlock);
                        break;
                    }
                    // 20200626 複製貼上相關調整
                    case BarButtonActionType.Copy_Module:
                    {
                        // The last argument tells copy whether it is a rack (true) or a module
                        // (false). Cut uses the same flag.
                        uc?.CopyForReal(args.RackId, args.ModuleId, args.SlotIndex, false);
                        break;
                    }
                    case BarButtonActionType.Copy_Rack:
                    {
                        uc?.CopyForReal(args.RackId, args.ModuleId, args.SlotIndex, true);
                        break;
                    }
                    case BarButtonActionType.Cut_Rack:
                    {
                        uc?.CutForReal(args.RackId, args.ModuleId, args.SlotIndex, true);
                        break;
                    }
                    case BarButtonActionType.Cut_Module:
                    {
                        uc?.CutForReal(args.RackId, args.ModuleId, args.SlotIndex, false);
                        break;
                    }
                    case BarButtonActionType.Delete_Rack:
                    {
                        uc?.DeleteRack(args.RackId);
                        break;
                    }
                    case BarButtonActionType.Delete_Module:
                    {
                        uc?.DeleteModule(args.RackId, args.ModuleId, args.SlotIndex, true);
                        break;
                    }
                    case BarButtonActionType.Paste_Rack:
                    {
                        uc?.PasteRack(args.RackId, true);
                        break;
                    }
                    case BarButtonActionType.Paste_Module:
                    {
                        uc?.PasteModule(args.RackId, args.SlotIndex, true, true);
                        break;
                    }
                    case BarButtonActionType.Replace_Module_SameType:
                    {
                        // True limits replacement to the same module type; false allows all types.
                        // Replacing a rack also passes false.
                        uc?.ReplaceContainer(buildingBlock, true);
                        break;
                    }
                    case BarButtonActionType.Replace_Module_AllTypes:
                    {
                        uc?.ReplaceContainer(buildingBlock, false);
                        break;
                    }
                    case BarButtonActionType.Replace_Rack:
                    {
                        uc?.ReplaceContainer(buildingBlock, false);
                        break;
                    }
                    case BarButtonActionType.Remove_Controller:
                    {
                        // This removes the whole station, not only the clicked entry.
                        TryRemoveStation();
                        break;
                    }
                    case BarButtonActionType.Open_Hardware_Config_Tab:
                    {
                        // Opens the device view without a slot index. The General, DataExchange
                        // and Diagnosis variants below also pass true and, for the last two, the
                        // inner tab to select.
                        GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId));
                        break;
                    }
                    case BarButtonActionType.Open_Hardware_Config_General:
                    {
                        GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true);
                        break;
                    }
                    case BarButtonActionType.Open_Hardware_Config_DataExchange:
                    {
                        GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.DataExchange);
                        break;
                    }
                    case BarButtonActionType.Open_Hardware_Config_Diagnosis:
                    {
                        GetDiagramControlManager?.Invoke().ShowDeviceView(new ShowDeviceViewEventArgs(treeNode.NodeId, treeNode.RackId, treeNode.ModuleId), true, EditAreaInnerTab.Diagnosis);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_DeviceNetBuilder:
                    {
                        ExternalSoftwareHelper.OpenDeviceNetBuilder(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_CANopenBuilder:
                    {
                        ExternalSoftwareHelper.OpenCanopenBuilder(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_EipBuilder:
                    {
                        ExternalSoftwareHelper.OpenEipBuilder(buildingBlock, false);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_EcatBuilder:
                    {
                        //20220816 Open_ExtSoft_EcatBuilder改為開啟網路設計畫面，移除ExternalSoftwareHelper.OpenEcatBuilder
                        Uc_Notify_OpenNetworkView(buildingBlock, ProtocolType.EtherCAT);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_ScmSoft:
                    {
                        ExternalSoftwareHelper.OpenScmsoft(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_EnConfig:
                    {
                        ExternalSoftwareHelper.OpenEnConfig(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_SyconNet:
                    {
                        ExternalSoftwareHelper.OpenSyconNet(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Open_ExtSoft_FwUpdateTool:
                    {
                        ExternalSoftwareHelper.OpenFirmwareUpdateTool(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Online_Set_To_Run:
                    {
                        uc?.OnlineRun(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Online_Set_To_Stop:
                    {
                        uc?.OnlineStop(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Online_Module_State:
                    {
                        uc?.OnlineModuleState(buildingBlock);
                        break;
                    }
                    case BarButtonActionType.Online_Show_Rack_Version:
                    {
                        if (uc != null)
                        {
                            // The rack-version request is awaited, and only when a device view is
                            // found.
                            await uc.OnlineShowRackVersion(buildingBlock);
                        }
                        break;
                    }
                }
            };
            return treeNode;
        }

        // 20220816 開啟網路設計畫面
        private void Uc_Notify_OpenNetworkView(BuildingBlock buildingBlock, ProtocolType protocolType)
        {
            // Returns without opening anything when the building block's rack and module have no
            // module data.
            var nodeOperator = StationBase.GetNodeOperator(buildingBlock.NodeId);
            var moudleBase = nodeOperator.GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
            if (moudleBase is null)
            {
                return;
            }
            // Gets the network for this module and protocol from the station, then opens its view.
            var network = StationBase.AddNetwork(buildingBlock, protocolType);

            var serveNode = network.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId);
            // The master-node view is chosen when the block's node is the station's master node;
            // any other node gets the slave-node view.
            var figure = buildingBlock.NodeId == StationBase.MasterNodeId ? EditAreaInnerTab.MasterNodeView : EditAreaInnerTab.SlaveNodeView;
            GetDiagramControlManager?.Invoke().ShowNetworkView(new ShowNetworkViewEventArgs(network.Id, buildingBlock.NodeId, buildingBlock.ModuleId), false, figure);
        }

        private void TryRemoveStation()
        {
            // Asks for confirmation only when prompts are enabled in the environment settings; any
            // answer other than Yes cancels the removal.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                if (MyRestrictMessageBox.ShowDialog(Message.RemoveStationConfirm, Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }
            // Clears the station, then removes it from the shared station collection.
            StationBase.Clear();
            Stations.Remove(StationBase);
        }
    }
}
