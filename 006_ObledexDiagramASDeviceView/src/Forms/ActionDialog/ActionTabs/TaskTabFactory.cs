/*
 * Builds the tabs and task list for the communication-action dialog of an AS300 main module,
 * choosing tabs by the requested action and by what the module and its racks support. The static
 * constructor registers Get with TaskGroupFactory_Hwconfig under the AS300 device type, and
 * calling the empty Register method is enough to make that registration happen. Get creates one
 * TaskGroup and a matching list of tab entries. Each tab wraps a view controller built from the
 * node id, its own TaskItem and the dialog delegates, and that same TaskItem is added to both
 * collections together. Upload and Scan each produce one tab, while Download produces up to four.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using TaskModel = Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs
{
    public static class TaskTabFactory
    {
        /// <summary>
        /// The runtime runs a static constructor once, before the class is first used, so the
        /// registration below is done at most once per application domain.
        /// </summary>
        static TaskTabFactory()
        {
            TaskGroupFactory_Hwconfig.RegisterGetMethod(SolsaVel.Define.Enum.DeviceType.AS300, // the dialog looks it up by the main module's product info
                   new TaskGroupFactory_Hwconfig.TaskGroupGenerationDelegate(Get));
        }
        /// <summary>
        /// The body is empty; calling it only makes sure the static constructor, and so the
        /// registration, has run.
        /// </summary>
        public static void Register()
        {
        }

        /// <summary>
        /// Both collections are filled in the same order, so entry i of the tab list pairs with
        /// entry i of the group's TaskItemList.
        /// </summary>
        public static (TaskModel.TaskGroup, IList<TaskGroupFactory_Hwconfig.TabStuffHwconfig>)
            Get(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction)
        {
            //有列的才加 有亮的才加
            var operatorNode = actionDelegate.GetNodeOperator(nodeId);
            var baseModule = operatorNode.GetMainModuleBase();
            // Only a main module is accepted; for any other module base, Get throws
            // NotSupportedException before building any tab.
            if (!baseModule.IsMainModule)
            {
                throw new NotSupportedException();
            }

            var taskGroup = new TaskModel.TaskGroup(BuilderType.Main.GetDisplayName());
            var tabstuffHwconfig = new List<TaskGroupFactory_Hwconfig.TabStuffHwconfig>();

            //本體視圖控制
            switch (barAction)
            {
                case CommunicationAction.Upload:
                    var viewControllerUpload = new TaskModel.TaskItem(Forms.ActionDialog.ActionTabs.HWCONFIG_AS.ViewControllerUpload.Caption,
                            TaskModel.CommunicateType.Upload);

                    var UserControl_ActionTab_UploadRef = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(HWCONFIG_AS.ViewControllerUpload.Caption,
                        new UserControl_ActionTab_General(new HWCONFIG_AS.ViewControllerUpload(nodeId, viewControllerUpload, actionDelegate)), viewControllerUpload);

                    tabstuffHwconfig.Add(UserControl_ActionTab_UploadRef);
                    taskGroup.TaskItemList.Add(viewControllerUpload);
                    break;
                case CommunicationAction.Download:
                    // The general parameter tab appears only when the main module's parameter
                    // behavior reports at least one menu entry; with an empty menu it is skipped
                    // and the data-exchange check still runs.
                    var parammenues = baseModule.FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu();
                    if (parammenues.Any())
                    {
                        var ParameterGeneralDownload = new TaskModel.TaskItem(Forms.ActionDialog.ActionTabs.HWCONFIG_AS.ViewControllerGeneralDownload.Caption,
                            TaskModel.CommunicateType.General);

                        // The general and data-exchange download controllers get the whole task
                        // group through their TaskGroup property; the upload, scan, function-card
                        // and IO-Link controllers do not.
                        var UserControl_ActionTab_GeneralDownloadRef = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(HWCONFIG_AS.ViewControllerGeneralDownload.Caption,
                            new UserControl_ActionTab_General(new HWCONFIG_AS.ViewControllerGeneralDownload(nodeId, ParameterGeneralDownload, actionDelegate)
                            { TaskGroup = taskGroup }), ParameterGeneralDownload);

                        tabstuffHwconfig.Add(UserControl_ActionTab_GeneralDownloadRef);
                        taskGroup.TaskItemList.Add(ParameterGeneralDownload);
                    }

                    // The main module's building block supplies the rack id, so the
                    // expansion-module check below looks only at modules in that one rack.
                    var rackId = operatorNode.GetBuildingBlockByModuleBase(baseModule).RackId;
                    var moduleBases = operatorNode.GetAllModuleBasesInRack(rackId);

                    bool hasDataExchangeMenu = baseModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().Any();
                    // The main module is left out here because its own contribution is decided by
                    // the menu check above. For example, a main module with an empty data-exchange
                    // menu still gets the tab if one expansion module in its rack supports data
                    // exchange.
                    bool hasdataExchangeExModule = moduleBases.Any(x => !x.IsMainModule && x.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange);

                    if (hasDataExchangeMenu || hasdataExchangeExModule)
                    {
                        var ParameterDataExchangeDownload = new TaskModel.TaskItem(Forms.ActionDialog.ActionTabs.HWCONFIG_AS.ViewControllerDataExchangeDownload.Caption,
                        TaskModel.CommunicateType.Datalink);

                        var UserControl_ActionTab_DataLinkRef = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(HWCONFIG_AS.ViewControllerDataExchangeDownload.Caption,
                        new UserControl_ActionTab_General(new HWCONFIG_AS.ViewControllerDataExchangeDownload(nodeId, ParameterDataExchangeDownload, actionDelegate)
                        { TaskGroup = taskGroup }), ParameterDataExchangeDownload);

                        tabstuffHwconfig.Add(UserControl_ActionTab_DataLinkRef);
                        taskGroup.TaskItemList.Add(ParameterDataExchangeDownload);
                    }
                    break;
                case CommunicationAction.Scan:
                    {
                        var viewControllerScan = new TaskModel.TaskItem(Forms.ActionDialog.ActionTabs.HWCONFIG_AS.ViewControllerScan.Caption,
                                TaskModel.CommunicateType.Scan);
                        var UserControl_ActionTab_ScanRef = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(HWCONFIG_AS.ViewControllerScan.Caption,
                            new UserControl_ActionTab_General(new HWCONFIG_AS.ViewControllerScan(nodeId, viewControllerScan, actionDelegate)), viewControllerScan);

                        tabstuffHwconfig.Add(UserControl_ActionTab_ScanRef);
                        taskGroup.TaskItemList.Add(viewControllerScan);
                        break;
                    }

                // Any action other than Upload, Download or Scan throws, so only those three reach
                // the extra tabs below.
                default:
                    throw new NotSupportedException();
            }

            //功能卡視圖控制
            var internetOfThings = baseModule.FieldBus.HardwareConfiguration.GetIndustrialInternetOfThings();
            // The function-card tab is added only for Download and only when the hardware
            // configuration returns an IoT object. That object's ToString result is used as both
            // the task caption and the tab title.
            if (internetOfThings != null && barAction == CommunicationAction.Download)
            {
                {
                    // This uses TaskModel.CommunicateType.General, the same type as the parameter download,
                    // so it is told apart only by its caption.
                    var AsFardedgeFtpDownload = new TaskModel.TaskItem(internetOfThings.ToString(), TaskModel.CommunicateType.General);
                    var UserControl_AsFardedgeFtp_DownloadRef = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(internetOfThings.ToString(),
                    new UserControl_ActionTab_General(new FunctionCard_AsFFTP01.ViewControllerDownload(nodeId, AsFardedgeFtpDownload, actionDelegate)), AsFardedgeFtpDownload);

                    tabstuffHwconfig.Add(UserControl_AsFardedgeFtp_DownloadRef);
                    taskGroup.TaskItemList.Add(AsFardedgeFtpDownload);
                }
            }

            //IOLink視圖控制
            if (HasIoLinkMaster(operatorNode, baseModule) && barAction == CommunicationAction.Download)
            {
                {
                    {
                        // This tab is added only on Download when HasIoLinkMaster finds IO-Link
                        // support. Because it is added after the function-card tab, it comes last
                        // in both lists.
                        var viewControllerDownload = new TaskModel.TaskItem(HWCONFIG_IOLINK.ViewControllerDownload.Caption,
                        TaskModel.CommunicateType.IOLink);
                        var UserControl_ActionTab_IoLinkDownload = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(HWCONFIG_IOLINK.ViewControllerDownload.Caption,
                            new UserControl_ActionTab_General(new HWCONFIG_IOLINK.ViewControllerDownload(nodeId, viewControllerDownload, actionDelegate)), viewControllerDownload);

                        tabstuffHwconfig.Add(UserControl_ActionTab_IoLinkDownload);
                        taskGroup.TaskItemList.Add(viewControllerDownload);
                    }
                }
            }

            return (taskGroup, tabstuffHwconfig);
        }

        /// <summary>
        /// For a non-main module this returns that module's own IO-Link flag. For a main module it
        /// searches every rack of the node, not just the main module's own rack, and returns true
        /// as soon as any module base reports IO-Link support. With no racks, or no supporting
        /// module, it returns false.
        /// </summary>
        private static bool HasIoLinkMaster(SolsaVel.Network.Operator.NodeOperator nodeOperator, SolsaVel.Network.DeviceBase.ModuleBase moduleBase)
        {
            if (!moduleBase.IsMainModule)
            {
                return moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink;
            }

            foreach (var rack in nodeOperator.GetAllRackId())
            {
                // Any stops at the first matching module in a rack, and the early return skips the
                // remaining racks.
                if (nodeOperator.GetRackInfo(rack).GetModuleBaseList().Any(x => x.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
