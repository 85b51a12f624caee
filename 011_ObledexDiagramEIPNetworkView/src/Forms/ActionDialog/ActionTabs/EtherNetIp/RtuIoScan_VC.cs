/*
 * Runs an EtherNet/IP remote I/O scan for each RTU node connected to the network's master node,
 * and applies the results afterwards. GetViewModelList rebuilds the task's sub-items through
 * InitList, one per connected RTU, and each sub-item's delegate calls DoRtuScan for its own node.
 * A successful scan appends a status line to Information and queues the apply function it returned
 * in _rtuImplementResult. ImplementRtuIoScanResult, registered as _implementResult, later runs
 * that queue in scan order. Information is cleared when the task starts and then gains one line
 * per scanned node.
 */
using Message = SolsaVel.Language.Message;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class RtuIoScan_VC : ViewControllerBase
    {
        private readonly NetworkBase _network;
        private readonly Guid _networkId;
        private BindingListEx<ParamBackup_VM> _vmModels;
        /// <summary>
        /// Pairs a module display name with the apply delegate returned by a successful scan;
        /// DoRtuScan fills this list and ImplementRtuIoScanResult runs it in insertion order.
        /// </summary>
        private List<(string moduleName, Func<bool> funcApplyRtuIoScan)> _rtuImplementResult;

        public RtuIoScan_VC(Guid? networkId, Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // networkId must have a value, since reading Value on a null Guid? throws
            // InvalidOperationException.
            _networkId = networkId.Value;
            _network = ActionDelegates.GetNetwork(_networkId);
            ActionText = UserInterface.Download;
            VM_ModelList = GetViewModelList();
            TaskItem.OnStart += TaskItem_OnStart;
        }
        public static string Caption => UserInterface.EipRtuIoScan;
        public override object GetViewModelList()
        {
            _vmModels = new BindingListEx<ParamBackup_VM>();
            // The apply step is cleared first, so a network that isn't an EtherNet/IP Network
            // returns an empty list with no apply step; the step is set again only after the
            // sub-items are rebuilt.
            _implementResult = null;
            _rtuImplementResult = new List<(string moduleName, Func<bool> funcApplyRtuIoScan)>();
            if (_network is not Network eipNw)
            {
                Information = "Internal error.";
                return _vmModels;
            }

            InitList(eipNw);

            // Builds one plain VM_Model per sub-item created by InitList, in the same order.
            BindingListEx<VM_Model> vmModelList = new BindingListEx<VM_Model>();
            foreach (TaskSubItem item in TaskItem.TaskSubItemList)
            {
                var model = new VM_Model(item);
                vmModelList.Add(model);
            }

            _implementResult = ImplementRtuIoScanResult;

            return vmModelList;
        }

        private void InitList(Network eipNw)
        {
            // Clearing the sub-items first means a repeated call rebuilds the list instead of
            // adding duplicate nodes.
            TaskItem.TaskSubItemList.Clear();

            List<IFieldBusNode> rtuNodeList = _network.Nodes
                .Where(x => x is NodeInfo_EIP_AsRtu)
                .ToList();

            Information = string.Empty;

            foreach (NodeInfo_EIP_AsRtu node in rtuNodeList)
            {
                // RTU nodes that are not connected to the master node get no sub-item and are
                // never scanned.
                bool isConnect = (_network as Network).CheckIsConnectMasterNode(node);

                if (!isConnect)
                {
                    continue;
                }

                string userDefine = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;

                // The label is NodeName followed by the first module's user-defined name, e.g.
                // "Rtu1 (StationA)"; the lambda captures this node, so each sub-item scans only
                // its own node.
                var item = new TaskSubItem<NodeInfo_EIP_Base>(
                    $"{node.NodeName} ({userDefine})",
                    (progressNotify, isTaskCanceled) =>
                    {
                        return DoRtuScan(node, progressNotify, isTaskCanceled);
                    });

                TaskItem.TaskSubItemList.Add(item);
            }
        }

        private void TaskItem_OnStart()
        {
            Information = string.Empty;
        }

        private bool DoRtuScan(NodeInfo_EIP_AsRtu node, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            string userDefine = node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;

            var nodeOperator = ActionDelegates.GetNodeOperatorAS(node.Id);

            // An invalid connector setting shows a warning and sets the shared isTaskCanceled
            // flag, marking the whole task canceled rather than only failing this node.
            if (nodeOperator.ConnectorSetting.IsSettingValid().Item1 == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting,
                    Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            // This connector setting is looked up by the controller's _nodeId, not by the scanned
            // node's Id.
            ConnectorSetting connectorSetting = ActionDelegates.GetNodeConnectorSetting(_nodeId);

            nodeOperator.GetMainModuleBase();

            AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connectorSetting.GetConnector());


            try
            {
                // applyRtuIoScan is not run here; it is queued only on success and invoked later
                // by ImplementRtuIoScanResult.
                var checkResult = nodeOperator.Scan(progressNotify, out var applyRtuIoScan, isTaskCanceled, false, false);
                if (checkResult.Result == false)
                {
                    // Each node adds one line ending in a newline, e.g. two nodes give "A -
                    // Finished" followed by "B - <error text>".
                    Information += userDefine + " - " + checkResult.ErrorMessage + Environment.NewLine;
                    return false;
                }

                Information += userDefine + " - " + Common.Finished + Environment.NewLine;
                _rtuImplementResult.Add(
                    (userDefine, applyRtuIoScan));
            }
            catch (Exception ex)
            {
                // An exception is shown in a dialog, and the method still goes on to return true
                // with nothing queued for this node.
                MyRestrictMessageBox.ShowDialog(string.Format(Message.FailedToSaveFile, ex.ToString()),
                    Common.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            return true;
        }

        private bool ImplementRtuIoScanResult()
        {
            // Failures of individual apply delegates are only logged as warnings; the loop
            // continues and the method returns true regardless.
            foreach (var (name, funcApplyRtuIoScan) in _rtuImplementResult)
            {
                if (funcApplyRtuIoScan() == false)
                {
                    Log.Write(Level.Warn, $"Cannot add I/O scan result to {name}");
                }
            }
            return true;
        }

        private class RtuIoScanItem
        {
            public RtuIoScanItem(List<int> ddfParaRWList)
            {
                DdfParameterRWIdList = ddfParaRWList;
            }
            public List<int> DdfParameterRWIdList { get; set; }
        }
    }
}
