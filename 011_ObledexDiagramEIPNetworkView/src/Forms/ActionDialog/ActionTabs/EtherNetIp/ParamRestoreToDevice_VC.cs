/*
 * Builds the task rows that download saved parameter sets into EtherNet/IP devices. The
 * constructor resolves the network and calls GetViewModelList. That method keeps the nodes whose
 * EDS info supports parameter backup, adds one TaskSubItem per node to the shared TaskItem, and
 * wraps each sub-item with a settings button in a ParamBackup_VM. When a sub-item runs, it pings
 * the node's ports, builds a ParamBackupInfo from the node's saved settings and calls
 * DownloadRestore over TCP. Information collects a finished or error message per node, and each
 * row's button opens the backup/restore settings form.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Language;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Communication.Qip;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class ParamRestoreToDevice_VC : ViewControllerBase, IDisposable
    {
        readonly Guid _networkId;
        NetworkBase _network;
        /// <summary>
        /// Given to the grid through VM_ModelList, replaced on each GetViewModelList call, and
        /// disposed item by item in Dispose.
        /// </summary>
        BindingListEx<ParamBackup_VM> _vmModels;

        public ParamRestoreToDevice_VC(Guid? networkId, Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // networkId must have a value, because Nullable.Value throws InvalidOperationException
            // on null; the network fetched here is reused by every row's settings dialog.
            this._networkId = networkId.Value;
            this._network = ActionDelegates.GetNetwork(this._networkId);

            this.AllowSelect = true;
            this.GroupText = UserInterface.ParamRestore;
            this.VM_ModelList = this.GetViewModelList();
            // ActionText 必需要在VM Model之後才絕後賦值
            this.ActionText = UserInterface.ParamRestore;
        }
        /// <summary>
        /// Raised by both click handlers just before the settings form opens modally, so
        /// subscribers run before ShowDialog blocks.
        /// </summary>
        public event Action BeforeShowSettingDialog;
        /// <summary>
        /// Joins three localized strings with spaces; being static, it needs no instance.
        /// </summary>
        public static string Caption => $"{UserInterface.ParamRestore} {UserInterface.To} {UserInterface.Device}";
        public override object GetViewModelList()
        {
            _vmModels = new BindingListEx<ParamBackup_VM>();
            // If the network is not an EtherNet/IP network, no sub-items are created, Information
            // carries the error and an empty list is returned.
            if (!(this._network is SolsaVel.Network.EtherNetIP.Network network)) 
            {
                this.Information = "Internal error.";
                return _vmModels;
            }

            var supportParamBackupRestoreNodes = new List<NodeInfo_EIP_Base>();
            foreach (var node in this._network.Nodes)
            {
                var nodeInfoEIPBase = node as NodeInfo_EIP_Base;
                // Restore uses the same EDS capability check as backup; each node must be a
                // NodeInfo_EIP_Base with at least one module, or the cast or First() fails.
                if (EdsReader.IsSupportParameterBackup(nodeInfoEIPBase.AllModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo))
                {
                    supportParamBackupRestoreNodes.Add(nodeInfoEIPBase);
                }
            }

            this.Information = string.Empty;
            foreach (var node in supportParamBackupRestoreNodes)
            {
                var userDefineName = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;

                // The row label is the node name followed by its user-defined name in parentheses;
                // each closure captures its own node from this loop.
                var taskSubItem = new TaskSubItem<NodeInfo_EIP_Base>($"{node.NodeName}({userDefineName})", (progressNotify, isTaskCanceled) =>
                {
                    // Messages from each node are appended to Information, so the text is cleared
                    // only when the task of the first supporting node starts.
                    if (node == supportParamBackupRestoreNodes.FirstOrDefault())
                        this.Information = string.Empty;

                    var eip = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp;

                    // 判斷內部 Slave Ip是否Ping的到(自訂議題)
                    if (!PingPlcIp(eip, out var plcIp))
                    {
                        // On failure plcIp holds every address that was tried, joined by commas,
                        // so the message names all of them.
                        var message = string.Format(Message.CannotFindSlaveAddress, plcIp);
                        this.Information += message;
                        return false;
                    }

                    // A new TCP connector is created on each run, aimed at the first port address
                    // that answered the ping.
                    var paramCommunication = new ParamBackupRestoreCommunication(new TcpConnectorSource(plcIp).GenerateConnector(), plcIp, eip.UserDefineName);
                    var backupInfo = GetBackupInfo();

                    // The ParamBackupInfo, including RestorePath and the compatibility choices,
                    // goes to DownloadRestore; a false result appends the communication object's
                    // last error and fails the sub-item.
                    if (paramCommunication.DownloadRestore(backupInfo, progressNotify))
                    {
                        this.Information += Common.Finished;
                    }
                    else
                    {
                        this.Information += paramCommunication.LastErrorMessage;
                        return false;
                    }

                    return true;

                    // Local function that reads the captured eip settings; it returns null when
                    // the node has no ParameterBackupRestoreSettings.
                    ParamBackupInfo GetBackupInfo()
                    {
                        var setting = eip.ParameterBackupRestoreSettings;
                        if (setting == null)
                            return null;

                        var compatibility = new Compatibility();
                        switch (setting.CompatibilityCheck)
                        {
                            case CompatibilityCheckOption.Partial:
                                compatibility.CompatibilitySelect = CompatibilitySelect.All;
                                break;
                            case CompatibilityCheckOption.Full:
                                compatibility.CompatibilitySelect = CompatibilitySelect.Network;
                                break;
                            case CompatibilityCheckOption.None:
                                compatibility.CompatibilitySelect = CompatibilitySelect.None;
                                break;
                        }

                        // All four copy flags start false, and each Ignore condition below turns
                        // one on independently, so any combination of flags can be set.
                        compatibility.DiffSeriesCopy = false;
                        compatibility.DiffVersionCopy = false;
                        compatibility.DiffHorsepowerCopy = false;
                        compatibility.AllowFactoryCopy = false;

                        if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreVoltageParameterCheck))
                        {
                            compatibility.AllowFactoryCopy = true;
                        }
                        if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreSeriesCheck))
                        {
                            compatibility.DiffSeriesCopy = true;
                        }
                        if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreVersionCheck))
                        {
                            compatibility.DiffVersionCopy = true;
                        }
                        if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnorePowerSectionParameterCheck))
                        {
                            compatibility.DiffHorsepowerCopy = true;
                        }

                        // The password is passed as its string form, and the station number is
                        // passed unchanged as StationId.
                        return new ParamBackupInfo()
                        {
                            BackupPath = eip.ParameterBackupRestoreSettings.BackupPath,
                            RestorePath = eip.ParameterBackupRestoreSettings.RestorePath,
                            Password = setting.Password.ToString(),
                            StationId = setting.StationNumber,
                            CompatibilityCheck = compatibility
                        };
                    }
                })
                {
                    Data = node
                };
                this.TaskItem.TaskSubItemList.Add(taskSubItem);
            }

            // Walks the whole TaskSubItemList rather than only the items added above, so any
            // sub-item already in the list also gets a row; the foreach cast requires each item to
            // be a TaskSubItem<NodeInfo_EIP_Base>.
            foreach (TaskSubItem<NodeInfo_EIP_Base> subItem in this.TaskItem.TaskSubItemList)
            {
                // HideTextEditor leaves only the button visible in the grid cell.
                var repositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit() { TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor };
                repositoryItem.Click += (s, e) =>
                {
                    // The building block pairs this controller's node id with the first
                    // communication module of the row's node.
                    var buildingBlock = new SolsaVel.ProjectFile.V0008.BuildingBlock()
                    {
                        NodeId = this._nodeId,
                        ModuleId = subItem.Data.CommunicationModuleBaseList.FirstOrDefault().Id,
                    };

                    var f = new Form_ParameterBackupRestore(subItem.Data, buildingBlock, this._network);
                    this.BeforeShowSettingDialog?.Invoke();
                    f.ShowDialog();
                };
                // ButtonClick runs the same steps as Click, opening a new settings form for this
                // row's node.
                repositoryItem.ButtonClick += (s, e) =>
                {
                    var buildingBlock = new SolsaVel.ProjectFile.V0008.BuildingBlock()
                    {
                        NodeId = this._nodeId,
                        ModuleId = subItem.Data.CommunicationModuleBaseList.FirstOrDefault().Id,
                    };

                    var f = new Form_ParameterBackupRestore(subItem.Data, buildingBlock, this._network);
                    this.BeforeShowSettingDialog?.Invoke();
                    f.ShowDialog();
                };
                // One view model per sub-item; the VM takes the repository item and is disposed
                // with the controller.
                var vm = new ParamBackup_VM(subItem, repositoryItem);
                _vmModels.Add(vm);
            }

            return _vmModels;
        }

        public void Dispose()
        {
            // Valid after construction, because the constructor always assigns _vmModels through
            // GetViewModelList.
            foreach (var vm in _vmModels)
            {
                vm.Dispose();
            }
        }

        bool GetPlcIp(EtherNetIP etherNetIP, out string ipAddr)
        {
            var eRegisterPorts = etherNetIP.PortList;
            for (var i = 0; i < eRegisterPorts.Count(); i++)
            {
                string eRegisterIpAddr = eRegisterPorts.ElementAt(i).IpAddress.ToIpAddressString();
                if (!string.IsNullOrWhiteSpace(eRegisterIpAddr))
                {
                    ipAddr = eRegisterIpAddr;
                    return true;
                }
            }
            ipAddr = string.Empty;
            return false;
        }

        /// <summary>
        /// Tries each port in list order with a timeout of 1000 and returns the first address that
        /// answers. For example, if ports A and B both fail, allIp becomes "A,B," and ipAddr
        /// becomes "A,B"; with no ports, ipAddr is empty and the result is false.
        /// </summary>
        internal static bool PingPlcIp(EtherNetIP etherNetIP, out string ipAddr)
        {
            var eRegisterPorts = etherNetIP.PortList;
            var allIp = string.Empty;
            for (var i = 0; i < eRegisterPorts.Count(); i++)
            {
                string eRegisterIpAddr = eRegisterPorts.ElementAt(i).IpAddress.ToIpAddressString();
                if (EipCommunication.EIPPing(eRegisterIpAddr, 1000))
                {
                    ipAddr = eRegisterIpAddr;
                    return true;
                }

                // Failed addresses are collected only to build the error text returned on failure.
                allIp += $"{eRegisterIpAddr},";
            }

            ipAddr = allIp.Trim(',');
            return false;
        }
    }
}
