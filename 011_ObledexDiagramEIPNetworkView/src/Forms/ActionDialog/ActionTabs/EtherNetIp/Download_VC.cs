/*
 * Builds and runs the EtherNet/IP download step of an action dialog: a flat list of task rows
 * linked by ID and ParentID, whose leaf rows are sub-tasks also added to TaskItem.TaskSubItemList.
 * The constructor builds this list from the network fetched through ActionDelegates, with AS RTU
 * parameter tasks under their bus and CPU data exchange table tasks under a header of their own.
 * When the task starts, TaskItem_OnStart may ask the user to confirm an IP address change and can
 * cancel the run. Each sub-task then calls back into a download method here, which appends its
 * outcome to Information. Checking or unchecking a row raises PropertyChanged, which recomputes
 * the check state of every ancestor row.
 */
using SolsaVel.Define.Enum;
using As00ScmFEN02 = SolsaVel.Communication.AsSeries.As00ScmFEN02;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Communication.Eip;
using SolsaVel.Communication.Qip;
using SolsaVel.Define;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network;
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
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    /// <summary>
    /// View controller for the download tab; each leaf row is built from a TaskSubItem that is also
    /// registered in TaskItem.TaskSubItemList, so the two lists must be kept in step.
    /// </summary>
    internal class Download_VC : ViewControllerBase
    {
        #region Data member declaration

        /// <summary>
        /// ID and ParentID of the root row; the root is its own parent, which is how
        /// SyncParentModelCheckState knows where to stop.
        /// </summary>
        private const int TREELIST_NODE_ID_ROOT = 0;

        /// <summary>
        /// Fixed at construction; every later lookup fetches the network again by this id through
        /// ActionDelegates.GetNetwork instead of keeping the Network object.
        /// </summary>
        private readonly Guid _networkId;

        /// <summary>
        /// Flat list shown as a tree, where each row points to its parent by ParentID; it is
        /// replaced each time GetViewModelList_SolsaVel runs.
        /// </summary>
        private BindingListEx<VM_Model_TreeList> _vM_Models;

        #endregion Data member declaration

        #region Constructors

        /// <summary>
        /// networkId must have a value, because .Value throws InvalidOperationException on null.
        /// The row list is built here, so the network must already resolve through
        /// ActionDelegates.GetNetwork when this controller is created.
        /// </summary>
        public Download_VC(Guid? networkId, Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates) : base(nodeId, taskItem, actionDialogDelegates)
        {
            _networkId = networkId.Value;
            AllowSelect = true;
            GroupText = "EtherNet/IP";
            VM_ModelList = GetViewModelList();
            ActionText = SolsaVel.Language.UserInterface.Download;
            // Subscribing to OnStart lets the IP address check run before any sub-task downloads,
            // and lets it cancel the whole run.
            TaskItem.OnStart += TaskItem_OnStart;
        }
        #endregion Constructors

        #region PublicProperties

        public static string Caption => SolsaVel.Language.UserInterface.Download;

        public bool HasAnyTask => _vM_Models.Count > 2;              // Root node + task node >= 1

        #endregion PublicProperties

        /// <summary>
        /// Logs an error and returns null when the id does not resolve to a Network; otherwise
        /// returns a freshly built row list.
        /// </summary>
        public override object GetViewModelList()
        {
            var eipNw = ActionDelegates.GetNetwork.Invoke(_networkId) as Network;
            if (eipNw == null)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, "Internal error occurred.");
                return null;
            }

            return GetViewModelList_SolsaVel(eipNw);
        }
        /// <summary>
        /// Row order is root first, then the AS RTU bus group, then the data exchange group; each
        /// group header is added only when it gets at least one child.
        /// </summary>
        private object GetViewModelList_SolsaVel(Network eipNw)
        {
            _vM_Models = new BindingListEx<VM_Model_TreeList>();
            _vM_Models.Add(new VM_Model_TreeList("EtherNet/IP",
                                                 TREELIST_NODE_ID_ROOT)
            {
                ID = TREELIST_NODE_ID_ROOT,
                ParentID = TREELIST_NODE_ID_ROOT,
                IsActive = true
            });

            AppendViewModelList_AsRtu(eipNw);
            AppendViewModelList_DataExchange(eipNw);

            return _vM_Models;
        }

        /// <summary>
        /// Adds one sub-task for each EtherNet/IP port of a master-node communication module that
        /// has a data exchange table for that port, all under a single data exchange header row.
        /// </summary>
        private void AppendViewModelList_DataExchange(Network eipNw)
        {
            var isTopNodeAdded = false;
            // Created up front but added to _vM_Models only together with its first child, so a
            // network without tables shows no empty header; parent ID 0 places it under the root.
            var dataExchangeTaskItem = new VM_Model_TreeList(SolsaVel.Language.UserInterface.DataExchange + $" ({SolsaVel.Language.UserInterface.PLCTag})",
                                                             0)
            {
                IsActive = true
            };

            // Master node operator, used only to find a non-main module's rack and slot for its
            // task name.
            foreach (var module in eipNw.MasterNode.CommunicationModuleBaseList)
            {
                var nwOperator = ActionDelegates.GetNodeOperator.Invoke(eipNw.MasterNode.NodeInfoBase.Id);

                // i is the port's position in PortList and becomes the P number in the task name,
                // so the third port is labelled "(P2)".
                for (var i = 0; i < module.FieldBus.EtherNetIp.PortList.Count(); i++)
                {
                    var port = module.FieldBus.EtherNetIp.PortList.ToList()[i];

                    // Ports without a data exchange table get no task.
                    if (module.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.PortId == port.Id) == null)
                    {
                        continue;
                    }

                    string taskName;
                    TaskSubItem taskSubItem;
                    if (module.IsMainModule)
                    {
                        taskName = $"{module.FieldBus.EtherNetIp.UserDefineName} (P{i})";
                        switch (eipNw.MasterNode.NodeInfoBase)
                        {
                            case NodeInfo_AS _:
                                taskSubItem = new TaskSubItem(taskName,
                                    (progressNotify, isTaskCanceled) => DownloadDataExchangeTable_ObledexAsSeriesCpu(taskName, port.Id, progressNotify, isTaskCanceled));
                                break;

                            default:
                                throw new NotImplementedException("Not implemented for this type of CPU");
                        }
                    }
                    else
                    {
                        nwOperator.GetModuleLocation(module, out var rackNo, out var slotNo);
                        taskName = $"{module.FieldBus.EtherNetIp.UserDefineName} (R{rackNo}:S{slotNo}:P{i})";
                        throw new NotImplementedException("Not implemented for this type of CPU");
                    }

                    // Same wiring as AddSubTaskItem, done inline so the header row can be added
                    // just before its first child.
                    taskSubItem.PropertyChanged += SubTaskItem_PropertyChanged;

                    if (!isTopNodeAdded)
                    {
                        _vM_Models.Add(dataExchangeTaskItem);
                        isTopNodeAdded = true;
                    }

                    _vM_Models.Add(new VM_Model_TreeList(taskSubItem, dataExchangeTaskItem.ID));
                    TaskItem.TaskSubItemList.Add(taskSubItem);
                }
            }
        }

        /// <summary>
        /// Collects the AS RTU nodes on the bus reached from the CPU's first EtherNet/IP port and
        /// adds, for each RTU, a row with one sub-task per parameter menu of its main module.
        /// Nothing is added when the master is not an AS node, there are no connections, that port
        /// has no EtherNet/IP connection or bus, or no AS RTU sits on that bus.
        /// </summary>
        private void AppendViewModelList_AsRtu(Network eipNw)
        {
            var nodeInfoAs = eipNw.MasterNode.NodeInfoBase as NodeInfo_AS;
            if (nodeInfoAs == null) { return; }

            var cpuModuleBase = nodeInfoAs.GetMainModuleBase();
            var cpuPortEipList = cpuModuleBase.FieldBus.EtherNetIp.PortList;

            if (!eipNw.Connections.Any()) { return; }

            // Only the first CPU port is considered, and First() requires the port list to be
            // non-empty.
            var cpuPortBuildingBlock = cpuPortEipList.First();
            var conn = eipNw.Connections.FirstOrDefault(x => x.BuildingBlock.NodeId == nodeInfoAs.Id &&
                                                             x.BuildingBlock.ModuleId == cpuModuleBase.Id &&
                                                             x.BuildingBlock.PortId == cpuPortBuildingBlock.Id &&
                                                             x.BuildingBlock.Protocol == ProtocolType.EtherNetIp);
            if (conn == null) { return; }

            var cpuBusId = conn.BusId;
            var bus = eipNw.Buses.FirstOrDefault(x => x.Id == cpuBusId);
            if (bus == null) { return; }

            // This set includes the CPU's own connection; the type test below drops every node
            // that is not a NodeInfo_EIP_AsRtu.
            var rtuBusNodeConnList = eipNw.Connections.Where(x => x.BusId == cpuBusId);
            var nodeInfoEipAsRtuList = new List<NodeInfo_EIP_AsRtu>();

            foreach (var conn2 in rtuBusNodeConnList)
            {
                if (eipNw.Nodes.FirstOrDefault(x => x.Id == conn2.BuildingBlock.NodeId) is NodeInfo_EIP_AsRtu nodeInfoEipAsRtu)
                {
                    nodeInfoEipAsRtuList.Add(nodeInfoEipAsRtu);
                }
            }

            if (!nodeInfoEipAsRtuList.Any())
            {
                return;
            }

            // Group header named after the bus, placed under the root through parent ID 0.
            var cpuTask = new VM_Model_TreeList(bus.UserDefineName, 0) { IsActive = true };
            _vM_Models.Add(cpuTask);

            foreach (var asrtu in nodeInfoEipAsRtuList)
            {
                // The RTU's shell node supplies the main module whose name, id and parameter menus
                // are used below.
                var ss = asrtu.NodeInfoShell is NodeInfo_AS ss2 ? ss2 : null;
                var rtuMainModuleBase = ss.GetMainModuleBase();
                var rtuTask1 = new VM_Model_TreeList($"{rtuMainModuleBase.FieldBus.EtherNetIp.UserDefineName} ({asrtu.NodeName})",
                                                     cpuTask.ID)
                {
                    IsActive = true
                };
                _vM_Models.Add(rtuTask1);

                foreach (var paramMenu in rtuMainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu())
                {
                    // Every menu of the same RTU gets a sub-task bound to the same
                    // DownloadScmParameter_AsRtu call; that method downloads once per module and
                    // lets later menus reuse the result.
                    var ss3 = new TaskSubItem<DdfParameterDownloadItem>(paramMenu.Name, (progressNotify, isTaskCanceled) => DownloadScmParameter_AsRtu(asrtu, progressNotify, isTaskCanceled));

                    var rwIdList = new List<int>();
                    // The menu's parameter RW ids are stored as ints so SetDownloadFlagFromUi and
                    // the adapter checks can match them.
                    rwIdList.AddRange(paramMenu.ParamRwList.Select(x => (int)x.Id));
                    ss3.Data = new DdfParameterDownloadItem(rtuMainModuleBase.Id, rwIdList);
                    AddSubTaskItem(ss3, rtuTask1.ID);
                }
            }
        }

        /// <summary>
        /// Downloads the data exchange table of one CPU port and reports one of three outcomes to
        /// Information: the error message on failure, each returned message when there are any, or
        /// the task-finished text otherwise. The boolean result of the download is returned
        /// unchanged.
        /// </summary>
        private bool DownloadDataExchangeTable_ObledexAsSeriesCpu(string taskName, int portId, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var eipNw = ActionDelegates.GetNetwork.Invoke(_networkId) as Network;
            if (eipNw == null)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, "Internal error occurred.");
                AppendInformation($"{taskName}: Internal error occurred.");
                return false;
            }

            var result = eipNw.DownloadToCpu(portId, progressNotify, isTaskCanceled, false);
            if (!result.Result)
            {
                AppendInformation($"{taskName}: {result.ErrorMessage}");
            }
            else if (result.ReturnValue != null && result.ReturnValue.Any())
            {
                foreach (var message in result.ReturnValue)
                {
                    AppendInformation($"{taskName}: {message}");
                }
            }
            else
            {
                AppendInformation(string.Format(SolsaVel.Language.Common.TaskFinished_Format, taskName));
            }

            return result.Result;
        }

        /// <summary>
        /// Downloads the SCM parameters of one AS RTU. One download carries the flags of all menus
        /// of the module, so only the first menu sub-task to run does the work and later ones
        /// return the stored outcome. After a successful download, for an active menu containing RW
        /// id 2 whose parameter 68 reads "0", the RTU port address in the project is updated from
        /// parameter 64.
        /// </summary>
        private bool DownloadScmParameter_AsRtu(NodeInfo_EIP_AsRtu asrtu, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var iRealRtuModuleBase = ((NodeInfo_AS)asrtu.NodeInfoShell).GetMainModuleBase();
            if (iRealRtuModuleBase == null)
            {
                AppendInformation("EIP AS RTU Parameter downloading is not implemented yet");
                return false;
            }

            var moduleId = iRealRtuModuleBase.Id;
            // 確認在這次Download task若已經完成特定的 AS RTU 模組參數下載，則該task不做下載，回傳上次Download的結果
            if (TaskItem.TaskSubItemList.Any(x => (x as TaskSubItem<DdfParameterDownloadItem>)?.Data.ModuleId == moduleId && x.Result != null))
            {
                progressNotify(100);

                // True when any already-run menu of this module succeeded; stored results of
                // {true} give true, {false} give false.
                var ss = TaskItem.TaskSubItemList.Any(x =>
                {
                    var model = x as TaskSubItem<DdfParameterDownloadItem>;

                    if (model != null && model.Data.ModuleId == moduleId)
                    {
                        if (x.Result != null)
                        {
                            return (bool)x.Result;
                        }
                    }

                    return false;
                });
                return ss;
            }

            // Checked after the reuse branch, so a cancelled run still reports earlier results for
            // this module.
            if (isTaskCanceled.Value) { return false; }

            var rtuUserName = ((NodeInfo_AS)asrtu.NodeInfoShell).GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
            // Copies the active state of every menu row of this RTU into the packet's IsDownload
            // flags before the packet is sent.
            var sss = SetDownloadFlagFromUi(asrtu);

            var nwOperator = ActionDelegates.GetNodeOperatorAS.Invoke(asrtu.Id) as NodeOperatorAsRtu;
            if (nwOperator == null)
            {
                AppendInformation(rtuUserName + ": Internal error occurred.");
                return false;
            }

            // An invalid connector setting warns the user and sets the cancel flag this call was
            // given, so later calls that test the flag stop before downloading.
            if (!nwOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.InvalidCommunicationSetting,
                                                SolsaVel.Language.Common.Warning,
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
                AppendInformation(rtuUserName + ": " + SolsaVel.Language.UserInterface.ErrorMessage);
                isTaskCanceled.Value = true;
                return false;
            }

            // The RTU's slave ID is passed as the unit id, narrowed to short.
            var unitId = (short)asrtu.ConnectorSetting.SlaveID;
            // The device structure data and the flag packet are sent through the AS-series
            // business logic; on failure its LastErrorMessage is reported.
            var dev = nwOperator.GetAsStructureDeviceDataAndCheck(iRealRtuModuleBase);
            var SCM = nwOperator.GetAsSeriesBusinessLogic() as As00ScmFEN02;
            var bb = SCM.DownloadEipRtuScmParameters(unitId, dev, sss, isTaskCanceled);
            if (!bb)
            {
                AppendInformation(string.Format(SolsaVel.Language.Message.Eip_CannotDownloadParameters_Format, rtuUserName, SCM.LastErrorMessage));
                return false;
            }

            // Pass over this module's menu sub-tasks after the download; the inner breaks stop at
            // the first data exchange entry whose building block node is this RTU.
            foreach (var subTaskItem in TaskItem.TaskSubItemList)
            {
                var model = subTaskItem as TaskSubItem<DdfParameterDownloadItem>;
                if (model == null || model.Data.ModuleId != moduleId) { continue; }

                foreach (var ddfParaRW in model.Data.DdfParameterRWIdList)
                {
                    if (ddfParaRW != 2) { continue; }                                  // NOTE: ADAPTER_2
                    if (!model.IsActive) { continue; }

                    var ss11 = iRealRtuModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 68);
                    // Only a parameter 68 value of exactly "0" leads to the address update; a
                    // missing parameter or any other value skips it.
                    if (ss11 == null || ss11.GetValue() != "0") { continue; }

                    var ss22 = iRealRtuModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 64);
                    if (ss22 == null) { continue; }

                    var LSC_Data_IP_address = ss22.GetValue();                 
                    var nodeOperator = ActionDelegates.GetNetwork.Invoke(_networkId) as Network;
                    if (nodeOperator == null)
                    {
                        AppendInformation(rtuUserName + ": Internal error occurred.");
                        return false;
                    }

                    var isNeedToFind_CPU_DataExchgTable = false;
                    var CPU_DataExchgTable_IpAddress = string.Empty;
                    IDataExchangeInfo dataExchangeInfo = null;

                    foreach (var module in nodeOperator.MasterNode.CommunicationModuleBaseList)
                    {
                        for (var i = 0; i < module.FieldBus.EtherNetIp.PortList.Count(); i++)
                        {
                            var port = module.FieldBus.EtherNetIp.PortList.ToList()[i];
                            var dataExchangeTable = module.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.PortId == port.Id);
                            if (dataExchangeTable != null)
                            {
                                dataExchangeInfo = dataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.BuildingBlock.NodeId == asrtu.Id);
                                if (dataExchangeInfo != null)
                                {
                                    CPU_DataExchgTable_IpAddress = dataExchangeInfo.AdapterIpAddress.ToIpAddressString();
                                    // Written only when the texts differ: the parameter 64 string
                                    // is converted with IpAddressStringToUint and stored on the
                                    // RTU port whose id matches the entry's building block port.
                                    if (LSC_Data_IP_address != CPU_DataExchgTable_IpAddress)
                                    {
                                        iRealRtuModuleBase.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == dataExchangeInfo.BuildingBlock.PortId).IpAddress = LSC_Data_IP_address.IpAddressStringToUint();
                                    }

                                    isNeedToFind_CPU_DataExchgTable = true;
                                }

                                if (isNeedToFind_CPU_DataExchgTable) { break; }
                            }
                        }

                        if (isNeedToFind_CPU_DataExchgTable) { break; }
                    }
                }
            }

            progressNotify?.Invoke(100);
            AppendInformation(string.Format(SolsaVel.Language.Common.TaskFinished_Format, rtuUserName));
            return true;
        }

        /// <summary>
        /// Builds the hardware configuration download packet for the RTU and sets IsDownload on
        /// each CPU-slot parameter whose id appears in a menu sub-task of the RTU's main module,
        /// copying that sub-task's IsActive state. Parameters not listed in any menu keep the value
        /// the packet was built with. Returns null when the packet has no CpuSlotInfo.
        /// </summary>
        private AsSeriesInfo SetDownloadFlagFromUi(NodeInfo_EIP_AsRtu asrtu)
        {
            var nodeOperator = ActionDelegates.GetNodeOperatorAS.Invoke(asrtu.Id);
            var rtuModuleBase = nodeOperator.GetMainModuleBase();
            var asSeriesInfo = nodeOperator.AsPacketHWCONFIGDownload();
            if (asSeriesInfo.CpuSlotInfo == null) { return null; }

            foreach (var subTaskItem in TaskItem.TaskSubItemList)
            {
                var model = subTaskItem as TaskSubItem<DdfParameterDownloadItem>;
                if (model == null || model.Data.ModuleId != rtuModuleBase.Id) { continue; }

                foreach (var ddfParameterId in model.Data.DdfParameterRWIdList)
                {
                    var asParamInfo = asSeriesInfo.CpuSlotInfo.ParameterInfoList.FirstOrDefault(x => x.Id == ddfParameterId);
                    if (asParamInfo != null)
                    {
                        asParamInfo.IsDownload = model.IsActive;
                    }
                }
            }

            return asSeriesInfo;
        }

        /// <summary>
        /// Runs at task start: clears Information, then for each active AS RTU menu sub-task
        /// containing RW id 2 compares the adapter's parameter 64 address with the CPU data
        /// exchange table's adapter address. On a mismatch the user is asked; No cancels the run
        /// through TaskItem.IsTaskCanceled, and Yes ends the scan.
        /// </summary>
        private void TaskItem_OnStart()
        {
            Information = string.Empty;
            var eipNw = ActionDelegates.GetNetwork.Invoke(_networkId) as Network;
            if (eipNw == null)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, "Internal error occurred.");
                return;
            }

            foreach (var subTaskItem in TaskItem.TaskSubItemList)
            {
                var model = subTaskItem as TaskSubItem<DdfParameterDownloadItem>;

                // Check Download task start条件，SCLientData IP address 是否要寫到對應 RTU 的 IP Address 欄位
                if (model != null && subTaskItem.IsActive)
                {
                    // FirstOrDefault yields 0 when 2 is absent, so this holds only when the list
                    // contains 2; for example {1,3} gives 0 and {1,2} gives 2.
                    if (model.Data.DdfParameterRWIdList.FirstOrDefault(x => x == 2) == 2)                       // NOTE: ADAPTER_2
                    {
                        var isFound = false;
                        var CPU_DataExchgTable_IpAddress = string.Empty;
                        IDataExchangeInfo dataExchangeInfo = null;
                        foreach (var module in eipNw.MasterNode.CommunicationModuleBaseList)
                        {
                            for (var i = 0; i < module.FieldBus.EtherNetIp.PortList.Count(); i++)
                            {
                                var port = module.FieldBus.EtherNetIp.PortList.ToList()[i];
                                var dataExchangeTable = module.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.PortId == port.Id);
                                if (dataExchangeTable != null && dataExchangeTable.DataExchangeInfoList.Any())
                                {
                                    // The table entry is matched by module id here, and its node
                                    // id then selects the AS node operator below.
                                    dataExchangeInfo = dataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.BuildingBlock.ModuleId == model.Data.ModuleId);
                                    if (dataExchangeInfo != null)
                                    {
                                        CPU_DataExchgTable_IpAddress = dataExchangeInfo.AdapterIpAddress.ToIpAddressString();
                                        isFound = true;
                                    }

                                    if (isFound) { break; }
                                }
                            }

                            if (isFound) { break; }
                        }

                        if (dataExchangeInfo != null)
                        {
                            var ifp = ActionDelegates.GetNodeOperatorAS.Invoke(dataExchangeInfo.BuildingBlock.NodeId).GetMainModuleBase();
                            var ss3 = ifp.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 68);
                            if (ss3 != null && ss3.GetValue() == "0")
                            {
                                // NOTE: Auto get IP from CPU will only show dialog box once
                                var ss4 = ifp.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 64);
                                if (ss4 != null)
                                {
                                    var LSC_IP_address = ss4.GetValue();
                                    // Sub-tasks that already hold a Result from an earlier run are
                                    // not asked about again.
                                    if (!subTaskItem.Result.HasValue)
                                    {
                                        if (LSC_IP_address != CPU_DataExchgTable_IpAddress)
                                        {
                                            if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.AsRtuIpChanged,
                                                                                SolsaVel.Language.Common.Warning,
                                                                                MessageBoxButtons.YesNo,
                                                                                MessageBoxIcon.Question) == DialogResult.No)
                                            {
                                                Information = SolsaVel.Language.Message.CancelDownload;
                                                TaskItem.IsTaskCanceled.Value = true;
                                                return;
                                            }

                                            // Leaves the loop over sub-tasks after a Yes, so at
                                            // most one question is asked each time the task
                                            // starts.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the row built from the changed sub-task and passes its check state upward.
        /// </summary>
        private void SubTaskItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var subItem = sender as TaskSubItem;
            var model = _vM_Models.FirstOrDefault(x => x.IsSameTaskSubItem(subItem));

            SyncParentModelCheckState(model);
        }

        /// <summary>
        /// Sets the parent's IsActive from every row sharing that parent, the changed row included:
        /// all true gives true, all false gives false, and any mix or null gives null. It then
        /// recurses on the parent up to the root. Example: menus true, true and false under an RTU
        /// row make that row null, and that null then makes its bus row null.
        /// </summary>
        private void SyncParentModelCheckState(VM_Model_TreeList model)
        {
            // 1. node itself
            // 2. parent node
            // 3. brother node of 1.
            //                                1
            //                          2            2
            //                   3      3      3      3      3      3
            //                 4   4  4   4  4   4  4    4 4   4   4  4 4   4 

            if (model.ID == TREELIST_NODE_ID_ROOT) { return; }            // Root node son't have parent node

            var parentModel = _vM_Models.FirstOrDefault(x => x.ID == model.ParentID);
            // The second test stops recursion at a row that is its own parent.
            if (parentModel != null && parentModel != model)
            {
                // The root is its own parent, so excluding the parent's ID keeps the root out of
                // its own child list.
                var brotherModels = _vM_Models.Where(x => x.ID != parentModel.ID && x.ParentID == parentModel.ID);
                if (brotherModels.All(x => x.IsActive.HasValue && x.IsActive.Value))
                {
                    parentModel.IsActive = true;
                }
                else if (brotherModels.All(x => x.IsActive.HasValue && !x.IsActive.Value))
                {
                    parentModel.IsActive = false;
                }
                else
                {
                    parentModel.IsActive = null;
                }

                SyncParentModelCheckState(parentModel);
            }
        }

        // NOTE: Cannot use TreeListNode.Add(), because TreeListNode in TreeList.VirtualTreeGetChildNodes is read only
        private void AddSubTaskItem(TaskSubItem subTaskItem, int parentId)
        {
            // Registers the sub-task with the task runner, subscribes to its check changes and
            // adds its row under parentId.
            TaskItem.TaskSubItemList.Add(subTaskItem);
            subTaskItem.PropertyChanged += SubTaskItem_PropertyChanged;
            _vM_Models.Add(new VM_Model_TreeList(subTaskItem, parentId));
        }

        /// <summary>
        /// Appends text to Information, with CRLF in between when Information already holds
        /// non-blank text; "" then "A" then "B" gives "A\r\nB". With newLine false the text is
        /// joined without a separator.
        /// </summary>
        private void AppendInformation(string text, bool newLine = true)
        {
            if (newLine && !string.IsNullOrWhiteSpace(Information))
            {
                Information += "\r\n";
            }

            Information += text;
        }

        /// <summary>
        /// Data carried by each AS RTU menu sub-task: the main module id that groups the menus of
        /// one RTU, and the RW ids of that menu's parameters.
        /// </summary>
        private class DdfParameterDownloadItem
        {
            public DdfParameterDownloadItem(Guid moduleId, List<int> ddfParaRWList)
            {
                ModuleId = moduleId;
                DdfParameterRWIdList = ddfParaRWList;
            }

            public Guid ModuleId { get; }
            public List<int> DdfParameterRWIdList { get; }
        }
    }
}
