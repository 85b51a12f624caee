/*
 * Runs an EtherNet/IP adapter scan as a single task sub-item and turns the devices it finds into
 * grid rows. Each device's identity is resolved to a device id. A row is made read-only when no id
 * is found, when its IP is already used in the network, or when the network refuses the device.
 * Only after a successful scan is PutDeviceToNetwork stored as the pending implement action; it
 * adds each checked row as a node and sets its IP, and for RTU adapters it also scans their
 * modules. List changes go through RunOnUiThread.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using System;
using System.Linq;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class AdapterScan_VC : ViewControllerBase
    {
        readonly Guid _networkId;
        /// <summary>
        /// Rows shown in the tab's grid. Each scan clears and refills them on the UI thread, and
        /// PutDeviceToNetwork reads them back.
        /// </summary>
        public BindingListEx<AdapterScan_VM> ScannedDevices { get; }

        public AdapterScan_VC(Guid? nodeId, Guid networkId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            _networkId = networkId;

            AllowSelect = false;

            GroupText = "EtherNet/IP";
            // GetViewModelList adds the scan sub-item to TaskItem, so one sub-item is registered
            // here. ScannedDevices is not set yet at this point, but only that sub-item's callback
            // uses it.
            VM_ModelList = GetViewModelList();
            ActionText = Caption;

            ScannedDevices = new BindingListEx<AdapterScan_VM>();
            // Clears the message text each time the task starts.
            TaskItem.OnStart += TaskItem_OnStart;
        }

        public static string Caption => UserInterface.EipAdapterScan;
        public event Action<Action> RunOnUiThread;

        public override object GetViewModelList()
        {
            BindingListEx<VM_Model_TreeList> vmModelList = new BindingListEx<VM_Model_TreeList>();

            TaskSubItem subTask_1 = new TaskSubItem(UserInterface.Scan, EtherNetIpScan);
            TaskItem.TaskSubItemList.Add(subTask_1);
            var eipAdapterModel_1 = new VM_Model_TreeList(subTask_1, 0);
            vmModelList.Add(eipAdapterModel_1);

            return vmModelList;
        }

        private void TaskItem_OnStart()
        {
            this.Information = string.Empty;
        }

        private bool EtherNetIpScan(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Reset first, so a failed or cancelled scan leaves no pending implement action from
            // an earlier run.
            _implementResult = null;
            RunOnUiThread?.Invoke(() =>
            {
                Information = string.Empty;
                ScannedDevices.Clear();
            });

            var tmpNetwork = ActionDelegates.GetNetwork(_networkId);
            // Any network object other than an EtherNet/IP Network fails the sub-item.
            if (!(tmpNetwork is Network eipNw)) { Information = "Internal error."; return false; }

            var rtnValue = eipNw.ScanUsingComputer(progressNotify, isTaskCanceled);
            if (!rtnValue.Result) { Information = rtnValue.ErrorMessage; return false; }

            var devices = rtnValue.ReturnValue.Item1;
            // Each message returned by the scan is appended as its own line.
            foreach (var str in rtnValue.ReturnValue.Item2)
            {
                Information += str + "\r\n";
            }

            RunOnUiThread?.Invoke(() =>
            {
                foreach (var device in devices)
                {
                    // Exact match on vendor, product type, product code and both revisions. For
                    // example, MajRev 2 and MinRev 5 give the version text "2.5".
                    var id = DiaReader.GetDiaDeviceIdByEipIdentity(device.VendCode, device.ProdType, device.ProdCode, device.MajRev, device.MinRev);
                    var version = $"{device.MajRev}.{device.MinRev}";
                    var equalEdsFileIsUsed = true;

                    if (!id.Result)
                    {
                        equalEdsFileIsUsed = false;
                        // The fallback ignores the minor revision. A hit here means a compatible
                        // description file stands in for the exact one.
                        id = DiaReader.GetDiaDeviceIdByEipIdentity(device.VendCode, device.ProdType, device.ProdCode, device.MajRev);
                        if (!id.Result)
                        {
                            // With no id at all, the row keeps DiaDeviceId -1 and is read-only, so
                            // it can never be added.
                            var vm = new AdapterScan_VM(-1, device.DeviceIP, version, device.ProdName, Message.NO_COMMUNICATION_MANAGER, isReadonly: true);
                            ScannedDevices.Add(vm);
                            continue;
                        }
                    }

                    var edsInfo = DiaReader.GetEdsInfo(id.ReturnValue);
                    // A device whose IP already exists in the network is listed but locked.
                    if (eipNw.IsIpAlreadyExists(device.DeviceIP))
                    {
                        var vm = new AdapterScan_VM(id.ReturnValue, device.DeviceIP, version, device.ProdName, Message.SAME_IP, isReadonly: true);
                        ScannedDevices.Add(vm);
                    }
                    else
                    {
                        var result = eipNw.CanJoin(edsInfo);
                        var comment = result.ErrorMessage;
                        // When the network accepts a device that was found only by major revision,
                        // the comment compares the scanned version with the description file's
                        // version, for example "2.5" against "2.3".
                        if (result.Result && !equalEdsFileIsUsed)
                        {
                            var foundVersion = $"{edsInfo.Basic.Device.MajRev}.{edsInfo.Basic.Device.MinRev}";
                            comment = string.Format(Message.CompatibleEdsFileIsUsed, version, foundVersion);
                        }
                        // Rows the network refuses stay read-only and carry the refusal message as
                        // their comment.
                        var vm = new AdapterScan_VM(id.ReturnValue, device.DeviceIP, version, device.ProdName, comment, isReadonly: !result.Result);
                        ScannedDevices.Add(vm);
                    }
                }
            });
            _implementResult = PutDeviceToNetwork;

            Information = SolsaVel.Language.Common.Finished;
            return true;
        }
        /// <summary>
        /// Adds each checked row as a node. A failed add is logged and skipped, and the method
        /// still returns true unless the network lookup itself fails.
        /// </summary>
        private bool PutDeviceToNetwork()
        {
            var tmpNetwork = ActionDelegates.GetNetwork(_networkId);
            if (!(tmpNetwork is Network network))
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, "Internal error occurred.");
                return false;
            }
            var cancelFlag = new ReferenceBool(false);
            foreach (var device in ScannedDevices)
            {
                var tmpDeviceName = $"{device.DeviceType} ({device.Ip})";

                if (device.IsActive)
                {
                    var nodeInfo = network.AddNode(device.DiaDeviceId);
                    if (nodeInfo == null) { Log.Write(SolsaVel.Define.Enum.Level.Error, $"Cannot add {tmpDeviceName} to network"); continue; }

                    // Writes the scanned IP, converted to a number, into the first port of the
                    // node's first communication module.
                    nodeInfo.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.PortList.First().IpAddress = device.Ip.IpAddressStringToUint();
                    if (nodeInfo is NodeInfo_EIP_AsRtu asRtu)
                    {
                        // RTU adapters get a TCP connector to the scanned IP so their own modules
                        // can be scanned.
                        var connector = new SolsaVel.Common.Communication.ConnectorSource.TcpConnectorSource(device.Ip);
                        asRtu.ConnectorSetting.DataSource = connector;

                        var nodeOperator = Obledex.Diagram.Shared.Operator.GetNodeOperator(asRtu.NodeInfoShell);

                        // The second phase returned through the out parameter runs only if this
                        // first scan succeeds. One cancel flag is shared by every device in the
                        // loop.
                        var result = ((NodeOperatorAS)nodeOperator).Scan(null, out Func<bool> secondPhraseOperator, cancelFlag, false, false);

                        // The splash is shown after the first scan has returned, so it covers the
                        // second phase. A failure is logged and the loop moves on to the next
                        // device.
                        MySplashScreenManager.ShowForm(string.Format(Message.Eip_ScanningRtuModules, tmpDeviceName));
                        if (!result.Result) { Log.Write(SolsaVel.Define.Enum.Level.Error, string.Format(Message.Eip_ScanningRtuModules_Failed, tmpDeviceName, result.ErrorMessage)); }
                        else { secondPhraseOperator(); }
                        MySplashScreenManager.CloseForm();
                    }
                }
            }

            return true;
        }
    }
}
