// Adapted from 009 (./Forms/ActionDialog/ActionTabs/TaskTabFactory.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Define.Enum;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DTask = System.Threading.Tasks.Task;
using static Obledex.Diagram.Shared.Forms.ActionDialog.TaskTabFactory_NwConfig;
using DevExpress.Utils;
using SolsaVel.Common.CustomUI;
using DevExpress.XtraDiagram;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs
{
    /// <summary>
    /// Supplies EtherCAT action tabs to TaskTabFactory_NwConfig; registration happens in the static
    /// constructor.
    /// </summary>
    public static class TaskTabFactory
    {
        static TaskTabFactory()
        {
            // Runs once, on first use of this class.
            TaskTabFactory_NwConfig.RegisterGetMethod(ProtocolType.EtherCAT, Get);
        }

        /// <summary>
        /// Empty on purpose: calling it triggers the static constructor and therefore the
        /// registration.
        /// </summary>
        public static void Register() { }

        public static (TaskGroup group, IList<TabStuffNwConfig> uiList) Get(ActionDialogDelegates actionDelegate, Guid nodeId, Guid networkId, CommunicationAction barAction)
        {
            // Only main-module nodes are supported; anything else throws.
            if (actionDelegate.GetNodeOperator(nodeId).GetMainModuleBase().IsMainModule == false)
                throw new NotImplementedException();

            var group = new TaskGroup("EtherCAT");
            var uiList = new List<TabStuffNwConfig>();

            // Each action gives exactly one tab and one task item, and the same TaskItem object
            // goes to the tab and the group.
            switch (barAction)
            {
                case CommunicationAction.Upload:
                    {
                        var taskItem = new TaskItem(Upload_VC.Caption, CommunicateType.Upload_Universal_Scan);
                        var uc = new ActionTab_General_UC(new Upload_VC(networkId, nodeId, taskItem, actionDelegate));
                        var tabNW = new TabStuffNwConfig(Upload_VC.Caption, uc, taskItem);
                        uiList.Add(tabNW);
                        group.TaskItemList.Add(taskItem);
                    }
                    break;

                case CommunicationAction.Download:
                    {
                        var taskItem = new TaskItem(Download_VC.Caption, CommunicateType.Download);
                        var uc = new ActionTab_General_UC(new Download_VC(networkId, nodeId, taskItem, actionDelegate));
                        var tabNW = new TabStuffNwConfig(Download_VC.Caption, uc, taskItem);
                        uiList.Add(tabNW);
                        group.TaskItemList.Add(taskItem);
                    }
                    break;

                case CommunicationAction.Scan:
                    {
                        var taskItem = new TaskItem(Scan_VC.Caption, CommunicateType.EtherCAT_Scan);
                        // Scan_VC takes nodeId before networkId, the reverse of the Upload and
                        // Download controllers.
                        var uc = new Scan_UC(new Scan_VC(nodeId, networkId, taskItem, actionDelegate));
                        var tabNW = new TabStuffNwConfig(Scan_VC.Caption, uc, taskItem);
                        uiList.Add(tabNW);
                        group.TaskItemList.Add(taskItem);
                    }
                    break;

                default:
                    // Only Upload, Download and Scan are handled; other actions throw.
                    throw new NotImplementedException();
            }

            return (group, uiList);
        }
    }
}
