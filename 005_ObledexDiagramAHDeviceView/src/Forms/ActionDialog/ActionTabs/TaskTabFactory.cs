/*
 * Builds the communication-dialog tabs for AH500 devices and registers that builder with
 * TaskGroupFactory_Hwconfig from the static constructor, so the mapping exists once this type is
 * first touched. Get resolves the node's operator and main module, then builds one TaskGroup plus
 * a list of tabs for the requested action. Each tab wraps a general action-tab control around a
 * view controller that shares the TaskItem added to the group. Upload and device scan always give
 * one tab, while download gives zero, one or two tabs depending on what the modules support. Any
 * other action, or a root module that is not a main module, throws NotImplementedException.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Network.Operator;
using SolsaVel.Define.Enum;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AH;
using ViewController = Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs.ViewControllerBase;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using System.Collections.Generic;
using static Obledex.Diagram.Shared.Forms.ActionDialog.TaskGroupFactory_Hwconfig;
using System;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.DeviceBase;
using System.Linq;

namespace Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs
{
    public static class TaskTabFactory
    {
        /// <summary>
        /// Registers Get as the tab builder for DeviceType.AH500 when the class is first used.
        /// </summary>
        static TaskTabFactory()
        {
            // Because registration happens in the type initializer, it runs before the first
            // access to any static member, such as Register or Get.
            TaskGroupFactory_Hwconfig.RegisterGetMethod(DeviceType.AH500, Get);
        }

        public static void Register() { } // Empty method just to make sure the static constructor has run.

        /// <summary>
        /// Each branch adds a tab and then its TaskItem, so position i in the tab list always
        /// matches position i in taskGroup.TaskItemList.
        /// </summary>
        public static (TaskGroup, IList<TabStuffHwconfig>) Get(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction)
        {
            NodeOperator nodeOperator = actionDelegate.GetNodeOperator(nodeId);
            ModuleBase rootModuleBase = nodeOperator.GetMainModuleBase();

            // Only a root module flagged IsMainModule is handled; any other root module throws
            // before a group or any tabs are created.
            bool isMailboxMaster = rootModuleBase.IsMainModule;
            if (!isMailboxMaster)
            {
                throw new NotImplementedException();
            }

            // The group title is the display name of BuilderType.ARM, whatever the action is.
            TaskGroup taskGroup = new TaskGroup(BuilderType.ARM.GetDisplayName());
            List<TabStuffHwconfig> tabStuffs = new List<TabStuffHwconfig>();

            switch (barAction)
            {
                case CommunicationAction.Upload:
                    {
                        var taskItem = new TaskItem(ViewControllerUpload.Caption, CommunicateType.Upload);
                        TabStuffHwconfig ts = new TabStuffHwconfig(ViewControllerUpload.Caption, new UserControl_ActionTab_General(new ViewControllerUpload(nodeId, taskItem, actionDelegate)), taskItem);
                        tabStuffs.Add(ts);
                        taskGroup.TaskItemList.Add(taskItem);
                    }
                    break;
                case CommunicationAction.Download:
                    {
                        // The parameter download tab is offered only when the main module's
                        // parameter menu has at least one entry; an empty menu skips it.
                        var supportParamFactoryResetRes = rootModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu().Any();
                        if (supportParamFactoryResetRes)
                        {
                            var taskItem = new TaskItem(ViewControllerGeneralDownload.Caption, CommunicateType.GeneralDownload);
                            // The download controllers get a reference to the shared taskGroup;
                            // the upload and scan controllers do not.
                            TabStuffHwconfig ts = new TabStuffHwconfig(ViewControllerGeneralDownload.Caption, new UserControl_ActionTab_General(new ViewControllerGeneralDownload(nodeId, taskItem, actionDelegate)
                            {
                                TaskGroup = taskGroup
                            }), taskItem);
                            tabStuffs.Add(ts);
                            taskGroup.TaskItemList.Add(taskItem);
                        }

                        // The rack is found through the main module's building block, so the
                        // sub-module check below looks only at modules in that same rack.
                        var rackId = nodeOperator.GetBuildingBlockByModuleBase(rootModuleBase).RackId;
                        var allModuleBase = nodeOperator.GetAllModuleBasesInRack(rackId);
                        var supportDataExchange = rootModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().Any();
                        // The main module is excluded here because its own support comes from its
                        // data exchange menu; for example, an empty menu with one rack I/O module
                        // reporting IsSupportDataExchange still adds the tab.
                        bool subModuleSupportDataExchange = allModuleBase.Any(x => !x.IsMainModule && x.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange);

                        if (supportDataExchange || subModuleSupportDataExchange)
                        {
                            var taskItem = new TaskItem(ViewControllerDataExchangeDownload.Caption, CommunicateType.DataExchangeDownload);
                            TabStuffHwconfig ts = new TabStuffHwconfig(ViewControllerDataExchangeDownload.Caption, new UserControl_ActionTab_General(new ViewControllerDataExchangeDownload(nodeId, taskItem, actionDelegate)
                            {
                                TaskGroup = taskGroup
                            }), taskItem);
                            tabStuffs.Add(ts);
                            taskGroup.TaskItemList.Add(taskItem);
                        }
                    }
                    break;
                case CommunicationAction.DevScan:
                    {
                        var taskItem = new TaskItem(ViewControllerScan.Caption, CommunicateType.DeviceScan);
                        TabStuffHwconfig ts = new TabStuffHwconfig(ViewControllerScan.Caption, new UserControl_ActionTab_General(new ViewControllerScan(nodeId, taskItem, actionDelegate)), taskItem);
                        tabStuffs.Add(ts);
                        taskGroup.TaskItemList.Add(taskItem);
                        break;
                    }
                default:
                    // Actions other than Upload, Download and DevScan have no tab layout for this
                    // device, so they fail.
                    throw new NotImplementedException();
            }

            return (taskGroup, tabStuffs);
        }
    }
}
