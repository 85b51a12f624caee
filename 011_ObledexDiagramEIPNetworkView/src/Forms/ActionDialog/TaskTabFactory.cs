/*
 * Builds the tabs and task items for the action dialog of an EtherNetIp network, choosing them by
 * the communication action picked. The static constructor registers Get with
 * TaskTabFactory_NwConfig under ProtocolType.EtherNetIp, so the shared factory reaches this code
 * through that registration. Get fills one TaskGroup and a list of tab entries in step: each
 * TaskItem it creates goes into a tab entry and into the group's TaskItemList, in the same order.
 * Optional tabs depend on the nodes of the network fetched through the dialog delegates.
 */
using DevExpress.XtraEditors;
using Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.EtherNetIP.Node;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.DescriptionFile.Manager;
using static Obledex.Diagram.Shared.Forms.ActionDialog.TaskTabFactory_NwConfig;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog
{
    public static class TaskTabFactory
    {
        /// <summary>
        /// Runs once, before the class is first used, so Get is registered a single time.
        /// </summary>
        static TaskTabFactory()
        {
            TaskTabFactory_NwConfig.RegisterGetMethod(ProtocolType.EtherNetIp, Get);
        }

        /// <summary>
        /// Has an empty body; calling it makes the static constructor run, which registers Get.
        /// </summary>
        public static void Register() { }

        /// <summary>
        /// Returns the group and the tab list for UploadFromPlc, RestoreToPlc or AdapterScan, and
        /// throws for any other action.
        /// </summary>
        public static (TaskGroup TaskGroup, IList<TaskTabFactory_NwConfig.TabStuffNwConfig> TabStuff)
            Get(ActionDialogDelegates actionDelegate, Guid nodeId, Guid networkId, CommunicationAction barAction)
        {
            // The group name comes from the NodeConfig display name, whatever the action.
            TaskGroup taskGroup = new TaskGroup(BuilderType.NodeConfig.GetDisplayName());
            List<TaskTabFactory_NwConfig.TabStuffNwConfig> tabStuffList = new List<TaskTabFactory_NwConfig.TabStuffNwConfig>();

            switch (barAction)
            {
                case CommunicationAction.UploadFromPlc:
                    {
                        // The upload tab is always added for this action, before any check on the
                        // nodes.
                        TaskItem taskItem = new TaskItem(Upload_VC.Caption, CommunicateType.UpdateModuleStatus);
                        var item = new TabStuffNwConfig(Upload_VC.Caption, new UserControl_ActionTab_TreeList(new Upload_VC(networkId, nodeId, taskItem, actionDelegate)), taskItem);
                        tabStuffList.Add(item);
                        taskGroup.TaskItemList.Add(taskItem);

                        var network = actionDelegate.GetNetwork(networkId);
                        var list = new List<NodeInfo_EIP_Base>();
                        // Keeps the nodes whose first communication module has EDS info that
                        // supports parameter backup. The list is only tested for emptiness, so one
                        // such node is enough to add the backup tab.
                        foreach (var node in network.Nodes)
                        {
                            var baseNode = node as NodeInfo_EIP_Base;
                            if (EdsReader.IsSupportParameterBackup(baseNode.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo))
                            {
                                list.Add(baseNode);
                            }
                        }

                        if (list.Any())
                        {
                            // The taskItem and item variables are reused, so the backup tab gets
                            // its own TaskItem and entry.
                            taskItem = new TaskItem(ParamBackupToDevice_VC.Caption, CommunicateType.XmlTransfer);
                            item = new TabStuffNwConfig(ParamBackupToDevice_VC.Caption, new ParamBackupToDevice_UC(new ParamBackupToDevice_VC(networkId, nodeId, taskItem, actionDelegate)), taskItem);
                            tabStuffList.Add(item);

                            taskGroup.TaskItemList.Add(taskItem);
                        }

                        break;
                    }

                case CommunicationAction.RestoreToPlc:
                    {
                        TaskItem taskItem = new TaskItem(Download_VC.Caption, CommunicateType.DownloadPlc);
                        var downloadPlcMode = new Download_VC(networkId, nodeId, taskItem, actionDelegate);

                        // Unlike upload, the download tab is added only when its view model
                        // reports at least one task. The parameter tabs below are decided on their
                        // own, so the group can hold them without a download tab.
                        if (downloadPlcMode.HasAnyTask)
                        {
                            var item = new TabStuffNwConfig(Download_VC.Caption, new UserControl_ActionTab_TreeList(downloadPlcMode), taskItem);
                            tabStuffList.Add(item);
                            taskGroup.TaskItemList.Add(taskItem);
                        }

                        var network = actionDelegate.GetNetwork(networkId);
                        var list = new List<NodeInfo_EIP_Base>();
                        foreach (var node in network.Nodes)
                        {
                            var baseNode = node as NodeInfo_EIP_Base;
                            if (EdsReader.IsSupportParameterBackup(baseNode.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo))
                            {
                                list.Add(baseNode);
                            }
                        }

                        // When any node supports parameter backup, two tabs follow in this order:
                        // restore to the PLC, then restore and backup to the device, each with its
                        // own XmlTransfer TaskItem.
                        if (list.Any())
                        {
                            // 回寫PLC
                            taskItem = new TaskItem(ParamRestoreToPlc_VC.Caption, CommunicateType.XmlTransfer);
                            var item = new TabStuffNwConfig(ParamRestoreToPlc_VC.Caption, new ParamRestoreToPlc_UC(new ParamRestoreToPlc_VC(networkId, nodeId, taskItem, actionDelegate)), taskItem);
                            tabStuffList.Add(item);

                            taskGroup.TaskItemList.Add(taskItem);

                            // 回寫和備份
                            taskItem = new TaskItem(ParamRestoreToDevice_VC.Caption, CommunicateType.XmlTransfer);
                            item = new TabStuffNwConfig(ParamRestoreToDevice_VC.Caption, new ParamRestoreToDevice_UC(new ParamRestoreToDevice_VC(networkId, nodeId, taskItem, actionDelegate)), taskItem);
                            tabStuffList.Add(item);

                            taskGroup.TaskItemList.Add(taskItem);
                        }

                        break;
                    }

                case CommunicationAction.AdapterScan:
                    {
                        TaskItem taskItem = new TaskItem(AdapterScan_VC.Caption, CommunicateType.AdapterScan);
                        // AdapterScan_VC takes nodeId before networkId, unlike the other view
                        // models built here.
                        var item = new TabStuffNwConfig(AdapterScan_VC.Caption, new AdapterScan_UC(new AdapterScan_VC(nodeId, networkId, taskItem, actionDelegate)), taskItem);
                        tabStuffList.Add(item);
                        taskGroup.TaskItemList.Add(taskItem);

                        var network = actionDelegate.GetNetwork(networkId);
                        // Only AhRtu or AsRtu nodes are candidates for the RTU I/O scan tab.
                        var nodeList = network.Nodes.Where(x => x is NodeInfo_EIP_AhRtu || x is NodeInfo_EIP_AsRtu).ToList();

                        var showTheModule = false;
                        foreach (var node in nodeList)
                        {
                            // The loop stops at the first RTU connected to a master node. For
                            // example, with three RTUs where only the second is connected, two
                            // checks are made and the tab is shown.
                            if (((SolsaVel.Network.EtherNetIP.Network)network).CheckIsConnectMasterNode(node))
                            {
                                showTheModule = true;
                                break;
                            }
                        }

                        if (showTheModule)
                        {
                            taskItem = new TaskItem(RtuIoScan_VC.Caption, CommunicateType.XmlTransfer);
                            item = new TabStuffNwConfig(RtuIoScan_VC.Caption, new UserControl_ActionTab_TreeList(new RtuIoScan_VC(networkId, nodeId, taskItem, actionDelegate)), taskItem);
                            tabStuffList.Add(item);

                            taskGroup.TaskItemList.Add(taskItem);
                        }

                        break;
                    }
                default:
                    // Any action other than the three cases above ends here and yields no tabs.
                    throw new ArgumentOutOfRangeException(nameof(barAction));
            }

            // The group and the list hold the same TaskItems, so callers can pair them by
            // position.
            return (taskGroup, tabStuffList);
        }
    }
}
