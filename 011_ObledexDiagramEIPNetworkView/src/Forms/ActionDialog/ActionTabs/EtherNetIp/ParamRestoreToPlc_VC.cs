/*
 * Builds one restore task for each EtherNetIP node whose EDS declares parameter backup support,
 * and exposes those tasks as ParamBackup_VM rows for ParamRestoreToPlc_UC. The constructor
 * resolves the network through ActionDelegates before calling GetViewModelList. That method adds
 * one TaskSubItem per node to TaskItem.TaskSubItemList and gives each row a button editor that
 * opens Form_ParameterBackupRestore. Each sub item's delegate runs later, when the processing form
 * executes the task. It checks the communication setting, the restore settings, the file path and
 * the PLC address, then calls DownloadParamBackupToCpu and writes its outcome into Information.
 */
using Message = SolsaVel.Language.Message;
using Obledex.Diagram.EIP.NetworkView.Properties;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class ParamRestoreToPlc_VC : ViewControllerBase, IDisposable
    {
        private readonly Guid _networkId;
        private NetworkBase _network;
        /// <summary>
        /// The list is kept in this field so that Dispose can reach every row.
        /// </summary>
        private BindingListEx<ParamBackup_VM> _vmModels;

        /// <summary>
        /// Raised just before each settings dialog is shown.
        /// </summary>
        public event Action BeforeShowSettingDialog;

        public static string Caption => UserInterface.ParamRestore + " " + UserInterface.To + " PLC";

        public ParamRestoreToPlc_VC(Guid? networkId, Guid? nodeId, TaskItem taskItem, Shared.Forms.ActionDialog.ActionDialogDelegates actionDialogDelegates) : base(nodeId, taskItem, actionDialogDelegates)
        {
            // networkId must have a value. Calling Value on a null Guid? throws
            // InvalidOperationException.
            _networkId = networkId.Value;
            _network = ActionDelegates.GetNetwork.Invoke(_networkId);

            AllowSelect = true;
            GroupText = UserInterface.ParamRestore;
            // This must come after _network is assigned, because GetViewModelList reads it.
            VM_ModelList = GetViewModelList();
            ActionText = UserInterface.ParamRestore;
        }

        public override object GetViewModelList()
        {
            _vmModels = new BindingListEx<ParamBackup_VM>();
            NetworkBase network = _network;
            // Any network that is not the EtherNetIP Network type gets an empty list and an error
            // message.
            if (!(network is Network eipNw))
            {
                Information = "Internal error.";
                return _vmModels;
            }

            var supportParamBackupRestoreNodes = new List<NodeInfo_EIP_Base>();
            foreach (var node in _network.Nodes)
            {
                var eipNode = node as NodeInfo_EIP_Base;
                // Support is read from the EDS of the node's first module. Every node must
                // therefore be a NodeInfo_EIP_Base with at least one module.
                if (EdsReader.IsSupportParameterBackup(eipNode.AllModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo))
                {
                    supportParamBackupRestoreNodes.Add(eipNode);
                }
            }

            Information = string.Empty;
            foreach (var node in supportParamBackupRestoreNodes)
            {
                // This port name appears in the row label, and also prefixes the file-path
                // messages.
                string portName = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;
                // The label joins node and port names: node "N1" on port "P1" gives "N1(P1)". The
                // lambda body runs only when the task executes, not now.
                TaskSubItem<NodeInfo_EIP_Base> subItem = new TaskSubItem<NodeInfo_EIP_Base>(node.NodeName + "(" + portName + ")", (progressNotify, isTaskCanceled) =>
                {
                    // The run for the first node clears messages left by an earlier run. The runs
                    // for later nodes append to them.
                    if (node == supportParamBackupRestoreNodes.FirstOrDefault())
                    {
                        Information = string.Empty;
                    }

                    NodeOperatorAS nodeOperator = ActionDelegates.GetNodeOperatorAS.Invoke(_nodeId);
                    // An invalid connector setting warns the user, marks the whole task as
                    // cancelled and fails this item.
                    if (!nodeOperator.ConnectorSetting.IsSettingValid().Item1)
                    {
                        MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        Information = UserInterface.ErrorMessage;
                        isTaskCanceled.Value = true;
                        return false;
                    }

                    ParameterBackupRestore_Qip parameterBackUp = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.ParameterBackupRestoreSettings;
                    // Missing restore settings also cancel the task, without showing a message
                    // box.
                    if (parameterBackUp == null)
                    {
                        Information = UserInterface.ErrorMessage;
                        isTaskCanceled.Value = true;
                        return false;
                    }

                    string restorePath = parameterBackUp.RestorePath;
                    // A blank path or a missing file fails only this item and appends a message.
                    // Cancellation is not set, unlike the checks above.
                    if (string.IsNullOrWhiteSpace(restorePath))
                    {
                        Information += portName + " - " + Message.NoFilePath + Environment.NewLine;
                        return false;
                    }

                    if (!File.Exists(restorePath))
                    {
                        Information += portName + " - " + Message.RestoreFileNotExist + Environment.NewLine;
                        return false;
                    }

                    var nodeConnectorSetting = ActionDelegates.GetNodeConnectorSetting.Invoke(_nodeId);
                    ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();

                    // If no port on the main module gives a non-blank address string, Information
                    // is replaced rather than appended.
                    if (!GetPlcIp(mainModuleBase.FieldBus.EtherNetIp, out string ipAddress))
                    {
                        Information = "Plc " + Message.CONNECT_FAIL;
                        return false;
                    }

                    try
                    {
                        // The download targets the numeric IP of the first port on this node's
                        // first communication module.
                        uint ipAddr = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList.First().IpAddress;

                        MyResult<IList<string>> result = eipNw.DownloadParamBackupToCpu(ipAddr, progressNotify, isTaskCanceled, parameterBackUp);

                        // On success "Finished" is appended. On failure the returned error text is
                        // appended and the item fails.
                        if (result.Result)
                        {
                            Information += Common.Finished;
                        }
                        else
                        {
                            Information += result.ErrorMessage;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception shows a message and fails the item.
                        MyRestrictMessageBox.ShowDialog(string.Format(Message.FailedToSaveFile, ex.ToString()), Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return false;
                    }

                    return true;
                })
                { Data = node };

                TaskItem.TaskSubItemList.Add(subItem);
            }

            // The loop covers the whole TaskSubItemList, so every entry there must be a
            // TaskSubItem<NodeInfo_EIP_Base>, or the cast throws.
            foreach (TaskSubItem<NodeInfo_EIP_Base> subItem in TaskItem.TaskSubItemList)
            {
                // The text box is hidden, so the cell shows only the editor's button.
                var rui = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit
                {
                    TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor,
                };

                // Clicking the editor body and pressing its button both open the same settings
                // dialog for this row's node.
                rui.Click += (s, e) =>
                {
                    // The building block names the node by _nodeId and the module by the node's
                    // first communication module.
                    var bb = new BuildingBlock
                    {
                        NodeId = _nodeId,
                        ModuleId = subItem.Data.CommunicationModuleBaseList.FirstOrDefault().Id
                    };
                    var form = new Form_ParameterBackupRestore(subItem.Data, bb, _network);

                    // Raised before ShowDialog so the grid closes its editor before the modal form
                    // takes focus.
                    BeforeShowSettingDialog?.Invoke();
                    form.ShowDialog();
                };

                rui.ButtonClick += (s, e) =>
                    {
                        var bb = new BuildingBlock
                        {
                            NodeId = _nodeId,
                            ModuleId = subItem.Data.CommunicationModuleBaseList.FirstOrDefault().Id
                        };
                        var form = new Form_ParameterBackupRestore(subItem.Data, bb, _network);

                        BeforeShowSettingDialog?.Invoke();
                        form.ShowDialog();
                    };

                // Each row wraps its sub item together with this editor. The control's
                // CustomRowCellEdit hands the editor back for the path cell.
                ParamBackup_VM paramBackup_Vm = new ParamBackup_VM(subItem, rui);
                _vmModels.Add(paramBackup_Vm);
            }

            return _vmModels;
        }

        public void Dispose()
        {
            // _vmModels is filled in the constructor, so every row built there is disposed here.
            foreach (ParamBackup_VM item in _vmModels)
            {
                item.Dispose();
            }
        }

        private bool GetPlcIp(EtherNetIP etherNetIP, out string ipAddr)
        {
            // The ports are scanned in order, and the first non-blank address string wins. If the
            // first port's string is blank and the second's is not, the second port's address is
            // returned.
            var ports = etherNetIP.PortList;
            for (int i = 0; i < ports.Count(); i++)
            {
                string ipString = ports.ElementAt(i).IpAddress.ToIpAddressString();
                if (!string.IsNullOrWhiteSpace(ipString))
                {
                    ipAddr = ipString;
                    return true;
                }
            }
            // If no port qualifies, the out value is an empty string and the method returns false.
            ipAddr = string.Empty;
            return false;
        }
    }
}
