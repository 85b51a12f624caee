/*
 * Runs an EtherCAT slave scan as an action-dialog task and, once the user confirms, rebuilds the
 * network's slave topology from what was found. ECATScan fills ScannedDevices through the
 * UI-thread callback, makes alias addresses unique and builds an information text that reports
 * devices or modules without ESI data and wiring mismatches found by CheckNetworkConnectRule. A
 * finished scan stores PutDeviceToNetwork as the pending result step. That step validates again,
 * clears the network and rebuilds it depth-first from the device attached to the master, through
 * ScanInfoIntoEcatNetwork and AddFromScanInfo. Links are read from SlaveId and PortSlave_A to
 * PortSlave_D, where PortSlave_A names the upstream device.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT {
    using System;
    using System.Linq;
    using MoreLinq;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.DescriptionFile.Structure.ESI;
    using SolsaVel.Language;
    using SolsaVel.Network.Structure;
    using SolsaVel.ProjectFile.V0008;
    using Obledex.Diagram.Shared.Forms.ActionDialog;
    using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
    using PelreLin.DranoVel.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT.Communication;
    using Message = SolsaVel.Language.Message;

    public class Scan_VC : ViewControllerBase {
        /// <summary>
        /// PortSlave_A value that marks a device attached directly to the master; AddFromScanInfo
        /// maps it to the master node's Id instead of looking up a scanned slave.
        /// </summary>
        private static readonly int AH_MASTER_SLAVE_ID = 65536;
        /// <summary>
        /// Every network lookup in this class fetches the network again through
        /// ActionDelegates.GetNetwork with this id, rather than holding a reference.
        /// </summary>
        private readonly Guid _networkId;

        /// <summary>
        /// Building the view-model list here also registers the scan sub-task on the task item, so
        /// each instance adds exactly one Scan sub-item.
        /// </summary>
        public Scan_VC(Guid? nodeId, Guid networkId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates) : base(nodeId, taskItem, actionDialogDelegates) {
            this._networkId = networkId;
            this.AllowSelect = false;
            this.GroupText = ((Enum)ProtocolType.EtherCAT).GetDisplayName();
            this.ScannedDevices = new BindingListEx<Scan_VM>();
            this.VM_ModelList = this.GetViewModelList();
            this.ActionText = UserInterface.Scan;
        }

        #region Event

        /// <summary>
        /// ECATScan runs its list and Information updates through this handler; with no handler
        /// attached those blocks never run and ScannedDevices stays empty.
        /// </summary>
        public event Action<Action> RunOnUiThread;

        #endregion

        #region Static property

        public static string Caption => UserInterface.Scan;

        #endregion

        #region Property

        /// <summary>
        /// Filled only by ECATScan and read by every later step, including the validation and
        /// rebuild in PutDeviceToNetwork.
        /// </summary>
        public BindingListEx<Scan_VM> ScannedDevices { get; }

        #endregion

        #region Method

        // override ViewControllerBase abstrct method
        public override object GetViewModelList() {
            var vm_Model = new BindingListEx<VM_Model>();

            // ECATScan becomes the sub-task's work delegate and receives the progress callback and
            // the shared cancel flag.
            var T1 = new TaskSubItem(UserInterface.Scan, this.ECATScan);

            this.TaskItem.TaskSubItemList.Add(T1);

            VM_Model VM = new VM_Model(T1);
            vm_Model.Add(VM);
            return vm_Model;
        }

        public bool ECATScan(Action<int> progressNotify, ReferenceBool isTaskCanceled) {
            // The result step is cleared first and set again only at the end of a completed scan,
            // so a failed or cancelled scan leaves no apply step behind.
            this._implementResult = null;
            this.RunOnUiThread?.Invoke(() => {
                base.Information = string.Empty;
                this.ScannedDevices.Clear();
            });

            // Only the EtherCAT network type can scan; any other result of the lookup reports an
            // internal error and fails the task.
            if (!(this.ActionDelegates.GetNetwork.Invoke(this._networkId) is PelreLin.DranoVel.Network.EtherCAT.Network ecatNw)) {
                base.Information = SolsaVel.Common.Communication.Language.InternalError;
                return false;
            }

            // Cancellation is checked both before and after the scan call, so a cancel during
            // scanning discards the result without touching the list.
            if (isTaskCanceled.Value) {
                return false;
            }

            // The returned result carries a success flag, an error message for the Information
            // text, and the scanned device list.
            var result = ecatNw.EtherCATCommunication.ScanSlaves(progressNotify, isTaskCanceled);

            if (isTaskCanceled.Value) {
                return false;
            }

            if (!result.Result) {
                base.Information = result.ErrorMessage;
                return false;
            }

            var scanInfos = result.ReturnValue;
            
            // The alias rules below need the whole list, so they run before any device is added to
            // ScannedDevices.
            this.RunOnUiThread?.Invoke(() => {
                // 將未命名的設定 站名 為 1
                foreach (var info in scanInfos.Where(x => x.AliasAddr == 0)) {
                    // Zero is treated as no alias, so every such device first gets alias 1 and the
                    // duplicate pass below separates them.
                    info.AliasAddr = 1;
                }

                // 站名 相同者後面的 +1
                foreach (var scanData in scanInfos.Reverse()) {
                    // Walking from the end, each device whose alias is still shared gets the
                    // current maximum plus one. For example, aliases 3, 3, 3 become 3, 3, 4, then
                    // 3, 5, 4, and the first device is then unique and keeps 3.
                    if (scanInfos.Any(x => x != scanData && x.AliasAddr == scanData.AliasAddr)) {
                        scanData.AliasAddr = (ushort)(scanInfos.Max(x => x.AliasAddr) + 1);
                    }
                }

                scanInfos.ForEach(x => {
                    this.ScannedDevices.Add(x);
                });
            });

            // Identities already reported are remembered so a device type that appears many times
            // produces one line, not one per device.
            var errorInfo = string.Empty;
            var logIdentifications = new List<(uint VendorId, uint ProductCode, uint RevisionNo)>();
            var logModuleIdentifications = new List<(uint VendorId, uint ProductCode, uint RevisionNo, uint ModuleIdent)>();

            foreach (var device in this.ScannedDevices) {
                // The key is the vendor, product and revision triple, each written in hex, so
                // vendor id 2 appears as 0x2.
                if (device.HasEsiFile == false && logIdentifications.Any(x => x.VendorId == device.VendorId && x.ProductCode == device.ProductCode && x.RevisionNo == device.RevisionNo) == false) {
                    logIdentifications.Add((device.VendorId, device.ProductCode, device.RevisionNo));
                    errorInfo = errorInfo + Environment.NewLine + string.Format(Message.ESIIdentifications, "0x" + device.VendorId.ToString("X"), "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"));
                }

                foreach (var module in device.Modules) {
                    // Modules are keyed by their parent's identity plus the module ident, so the
                    // same module under two different device types is reported twice.
                    if (module.HasEsiFile == false && logModuleIdentifications.Any(x => x.VendorId == device.VendorId && x.ProductCode == device.ProductCode && x.RevisionNo == device.RevisionNo && x.ModuleIdent == module.ModuleIdent) == false) {
                        logModuleIdentifications.Add((device.VendorId, device.ProductCode, device.RevisionNo, module.ModuleIdent));
                        errorInfo = errorInfo + Environment.NewLine + string.Format(Message.ESIModuleIdentifications, "0x" + device.VendorId.ToString("X"), "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"), "0x" + module.ModuleIdent.ToString("X"));
                    }
                }
            }

            // The ESI lines are appended under a single header and only when at least one device
            // or module lacks ESI data.
            if (string.IsNullOrEmpty(errorInfo) == false) {
                base.Information = base.Information + Message.CannotRestoreECATAndRetryCommunication + errorInfo + Environment.NewLine;
            }

            var errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
            // The rebuild starts from this device; without one neither the wiring check nor
            // PutDeviceToNetwork can proceed.
            var firstMaster = this.ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);

            if (firstMaster == null) {
                base.Information = base.Information + SolsaVel.Common.Communication.Language.WiringError2 + Environment.NewLine;
            } else {
                // The check gathers every bad link into errorConnectSlaves across the whole tree,
                // not only below the first branch.
                var canConnect = this.CheckNetworkConnectRule(firstMaster, ref errorConnectSlaves);
                if (!canConnect) {
                    var tempError = string.Empty;
                    // One wiring-error line is written per recorded pair, so the number of lines
                    // matches the number of bad links.
                    foreach (var errorConnectSlave in errorConnectSlaves) {
                        tempError += SolsaVel.Common.Communication.Language.WiringError;
                        tempError += Environment.NewLine;
                    }

                    base.Information += tempError;
                }
            }

            // With an empty list the task still succeeds; PutDeviceToNetwork then returns true
            // without changing the network.
            if (!this.ScannedDevices.Any()) {
                base.Information = base.Information + SolsaVel.Common.Communication.Language.ScanNoDevice + Environment.NewLine;
            }

            base.Information += string.Format(Common.TaskFinished_Format_WithoutColon, UserInterface.Scan);

            // The scan itself returns true even when ESI or wiring problems were reported; those
            // problems block the rebuild in PutDeviceToNetwork instead.
            this._implementResult = this.PutDeviceToNetwork;
            return true;
        }

        /// <summary>
        /// Checks run in this order: duplicate aliases, missing ESI data, no device on the master,
        /// wiring errors, then the user's Yes or No. Any failure returns false before the network
        /// is changed.
        /// </summary>
        private bool PutDeviceToNetwork() {
            if (!this.ScannedDevices.Any()) {
                return true; // 直接關閉視窗（不帶入任何設備）
            }

            // 判斷是否是拓樸編輯的掃描
            Func<string, bool, MessageBoxButtons, MessageBoxIcon, DialogResult?> showMessage = (msg, showInLog, btns, icon) => {
                // The dialog caption follows the icon: Warning, Error, or the scan caption for
                // anything else.
                if (icon == MessageBoxIcon.Warning) {
                    return MyRestrictMessageBox.ShowDialog(msg, SolsaVel.Common.Communication.Language.Warning, btns, icon, MessageBoxDefaultButton.Button1);
                }

                if (icon == MessageBoxIcon.Error) {
                    return MyRestrictMessageBox.ShowDialog(msg, SolsaVel.Common.Communication.Language.Error, btns, icon, MessageBoxDefaultButton.Button1);
                }

                return MyRestrictMessageBox.ShowDialog(msg, UserInterface.Scan, btns, icon, MessageBoxDefaultButton.Button1);
            };

            var originalNetwork = this.ActionDelegates.GetNetwork.Invoke(this._networkId);

            if (!(originalNetwork is PelreLin.DranoVel.Network.EtherCAT.Network ecatNw)) {
                SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, SolsaVel.Common.Communication.Language.InternalError);
                return false;
            }

            try {
                var isTopAssistantCaller = (originalNetwork is Network_QUAMEVIK || originalNetwork is Network_ASFECAT);

                // Aliases are checked again because the rebuild finds parent slaves by alias, and
                // a shared alias would match the wrong node.
                if (this.ScannedDevices.GroupBy(x => x.AliasAddr).Any(x => x.Count() > 1)) {
                    showMessage(SolsaVel.Common.Communication.Language.StationConflict, isTopAssistantCaller, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                foreach (var device in this.ScannedDevices) {
                    if (device.HasEsiFile == false) {
                        showMessage(SolsaVel.Common.Communication.Language.SomeDeviceDoNotHaveEsi, isTopAssistantCaller, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    foreach (var module in device.Modules) {
                        if (module.HasEsiFile == false) {
                            showMessage(SolsaVel.Common.Communication.Language.SomeDeviceDoNotHaveEsi, isTopAssistantCaller, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }

                // Same lookup as in ECATScan: the device whose PortSlave_A carries the master
                // marker.
                var firstMaster = this.ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);

                if (firstMaster == null) {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.NotFoundFirstSlave, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }

                var errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
                if (!this.CheckNetworkConnectRule(firstMaster, ref errorConnectSlaves)) {
                    showMessage(SolsaVel.Common.Communication.Language.DevicesWiringError, isTopAssistantCaller, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Answering No leaves the network untouched, since Clear has not yet been called.
                if (MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.ReplaceNetwork, Message.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) {
                    return false;
                }

                // The finally block below raises Change and Scan_End even for the early validation
                // returns above, which occur before Scan_Start is raised.
                ecatNw.StateChanged?.Invoke(Network.StateType.Scan_Start);

                // The old slaves are captured before Clear so AddFromScanInfo can reinsert the
                // matching objects in place of new ones.
                var oldSlaves = ecatNw.GetAllSlaveConnectedToSpecificPort(ecatNw.MasterNode.PortB, 0);

                ecatNw.Clear();

                // The first device is placed on master port B, then its subtree is walked; if
                // either step fails the network stays partly rebuilt and an error is shown.
                if (!this.AddFromScanInfo(firstMaster, Port.B, oldSlaves) || !this.ScanInfoIntoEcatNetwork(firstMaster, oldSlaves)) {
                    showMessage(SolsaVel.Common.Communication.Language.ErrorOccur, isTopAssistantCaller, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Modules are added only after the whole topology exists. Slaves are found by
                // alias address, which every slave, new or reused, took from the scan.
                foreach (var scanInfo in this.ScannedDevices) {
                    // The lookup works only because every slave's alias was set from its scanned
                    // device during the rebuild.
                    var node = ecatNw.Slaves.FirstOrDefault(x => x.Information.AliasAddress == scanInfo.AliasAddr);

                    foreach (var module in scanInfo.Modules) {
                        node.AddModuleToSlot((uint)module.SlotIndex, module.ModuleIdent, false);
                    }
                }

                // Id 可能在連線時產生重複，需要在建立完後，再進行一次更正
                // 但如果是再次掃描的話，不處理重複ID
                foreach (var newSlave in ecatNw.Slaves.Reverse()) {
                    // Only slaves created in this rebuild are renumbered; reused old slaves keep
                    // their station address even if it collides. For example, new slaves at 1 and
                    // 1 with a maximum of 4 give the later one 5.
                    if (oldSlaves.Any(x => x == newSlave) == false && ecatNw.Slaves.Any(x => x != newSlave && x.Information.StationAddress == newSlave.Information.StationAddress)) {
                        newSlave.Information.StationAddress = (ushort)(ecatNw.Slaves.Max(x => x.Information.StationAddress) + 1);
                    }
                }

                return true;
            } finally {
                // Change is raised before Scan_End on every path out of the try block.
                ecatNw.StateChanged?.Invoke(Network.StateType.Change);
                ecatNw.StateChanged?.Invoke(Network.StateType.Scan_End);
            }
        }

        /// <summary>
        /// The walk is depth-first in port order B, C, D from each device. AddFromScanInfo matches
        /// each device against oldSlaves by how many slaves exist already, so this order decides
        /// which old slave each device is compared with.
        /// </summary>
        private bool ScanInfoIntoEcatNetwork(Scan_VM previousScanInfo, List<NodeInfo_ECAT_DeviceBase> oldSlaves) {
            // A child must list this device on its port A and be the device named on this device's
            // port B, so a link seen from only one side is not followed.
            var measureScanMode_VM1 = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
            var measureScanMode_VM2 = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
            var measureScanMode_VM3 = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

            var result = true;

            if (measureScanMode_VM1 != null) {
                result = this.AddFromScanInfo(measureScanMode_VM1, Port.B, oldSlaves);
                if (result == false) {
                    return false;
                }

                // A false result from the add or from a deeper branch stops the walk early.
                if (!this.ScanInfoIntoEcatNetwork(measureScanMode_VM1, oldSlaves)) {
                    return false;
                }
            }

            if (measureScanMode_VM2 != null) {
                result = this.AddFromScanInfo(measureScanMode_VM2, Port.C, oldSlaves);
                if (result == false) {
                    return false;
                }

                if (!this.ScanInfoIntoEcatNetwork(measureScanMode_VM2, oldSlaves)) {
                    return false;
                }
            }

            // For port D the result of the deeper walk becomes the return value directly, rather
            // than returning early.
            if (measureScanMode_VM3 != null) {
                result = this.AddFromScanInfo(measureScanMode_VM3, Port.D, oldSlaves);
                if (result == false) {
                    return false;
                }

                result = this.ScanInfoIntoEcatNetwork(measureScanMode_VM3, oldSlaves);
            }

            return result;
        }

        /// <summary>
        /// Attaches one scanned device to its parent's given port and sets its addresses from the
        /// scanned alias. The parent must already be in the network with its alias set, which the
        /// parent-before-child walk ensures.
        /// </summary>
        private bool AddFromScanInfo(Scan_VM connectedScanInfo, Port port, List<NodeInfo_ECAT_DeviceBase> oldSlaves) {
            var network = this.ActionDelegates.GetNetwork.Invoke(this._networkId);

            if (!(network is PelreLin.DranoVel.Network.EtherCAT.Network ecatNw)) {
                base.Information = SolsaVel.Common.Communication.Language.InternalError;
                return false;
            }

            // Only the vendor, product and revision triple is filled in; it is used for comparison
            // with an old slave and for the description-file lookup.
            var esi = new EsiDevice {
                VendorId = connectedScanInfo.VendorId,
                ProductCode = connectedScanInfo.ProductCode,
                RevisionNo = connectedScanInfo.RevisionNo
            };

            var previousSlaveId = connectedScanInfo.PortSlave_A;
            var previousNodeId = GetPreviousNodeId();

            // A parent other than the master is found in two steps: its scanned entry by SlaveId,
            // then the network slave carrying that entry's alias.
            Guid GetPreviousNodeId() {
                Guid id;

                if (previousSlaveId == AH_MASTER_SLAVE_ID) {
                    id = ecatNw.MasterNode.Id;
                } else {
                    var previousScannedDevices = this.ScannedDevices.FirstOrDefault(x => x.SlaveId == previousSlaveId);
                    var previousNode = ecatNw.Slaves.FirstOrDefault(x => x.Information.AliasAddress == previousScannedDevices.AliasAddr);
                    id = previousNode.Id;
                }

                return id;
            }

            var previousNode1 = ecatNw.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);
            // The n-th slave added is compared with the n-th old slave by ESI identity. For
            // example, with 2 slaves added and 3 old ones, 3 <= 3 holds and oldSlaves[2] is
            // checked; the count test runs first and keeps the index in range.
            var correspondingSlaveExist = ecatNw.Slaves.Count + 1 <= oldSlaves.Count && esi.Equals(oldSlaves[ecatNw.Slaves.Count].DeviceInfo.EsiDevice);

            // If the parent's port already holds a sub-device node, that node is reused and
            // nothing is inserted.
            if (previousNode1 != null && previousNode1.Ports.FirstOrDefault(x => x.Port == port).ConnectTo != null && previousNode1.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node is NodeInfo_ECAT_SubDevice) {
                // A reused node that matches the old slave at this position keeps its station
                // address and only takes the scanned alias.
                if (correspondingSlaveExist) {
                    (previousNode1.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                    return true;
                } else {
                    // Otherwise the reused node gets both its station and alias addresses from the
                    // scanned alias.
                    var previousNode2 = previousNode1.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node as NodeInfo_ECAT_DeviceBase;

                    previousNode2.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                    previousNode2.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;

                    return true;
                }
            } else {
                if (correspondingSlaveExist) {
                    // The old slave object itself is reinserted, so it keeps its settings and
                    // station address; only the alias is updated.
                    var matchSlave = oldSlaves[ecatNw.Slaves.Count] as NodeInfo_ECAT_Device;
                    var result = ecatNw.InsertSlave(matchSlave, previousNode1, port);

                    if (result.Result) {
                        ecatNw.Slaves.FirstOrDefault(x => x.Id == result.ReturnValue).Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                    }

                    return result.Result;
                } else {
                    // A new slave is created from the description-file device id found for the
                    // scanned ESI identity.
                    var productCode = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esi).ReturnValue;
                    var result = ecatNw.InsertSlave(previousNodeId, productCode, port);

                    if (result.Result) {
                        var target = ecatNw.Slaves.FirstOrDefault(x => x.Id == result.ReturnValue);
                        target.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                        target.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                    }

                    return result.Result;
                }
            }
        }

        /// <summary>
        /// For one device, any device listing it on port A but not named on its ports B to D, and
        /// any device naming it on B, C or D that is not its port-A parent, is recorded as a bad
        /// pair. Then each confirmed child is checked in turn.
        /// </summary>
        private bool CheckNetworkConnectRule(Scan_VM previousScanInfo, ref List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves) {
            // Candidate children are all devices whose port A points back to this device.
            var toBeCheckScanInfo = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList();

            var firstVM = toBeCheckScanInfo.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
            var secondVM = toBeCheckScanInfo.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
            var thirdVM = toBeCheckScanInfo.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

            // Removing a null lookup result matches nothing, so a port with no child leaves the
            // candidates unchanged.
            toBeCheckScanInfo.Remove(firstVM);
            toBeCheckScanInfo.Remove(secondVM);
            toBeCheckScanInfo.Remove(thirdVM);

            foreach (var intput in toBeCheckScanInfo) {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, intput));
            }

            // Each of these finds a device that claims this one on a downstream port while this
            // device's port A names something else.
            var measureScanMode_VM1 = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_B == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));
            var measureScanMode_VM2 = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_C == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));
            var measureScanMode_VM3 = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_D == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));

            if (measureScanMode_VM1 != null) {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, measureScanMode_VM1));
            }

            if (measureScanMode_VM2 != null) {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, measureScanMode_VM2));
            }

            if (measureScanMode_VM3 != null) {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, measureScanMode_VM3));
            }

            // 遞迴下去所有分支檢查
            if (firstVM != null) {
                // The nested results are ignored; the shared list carries their errors up to the
                // top-level return.
                this.CheckNetworkConnectRule(firstVM, ref errorConnectSlaves);
            }

            if (secondVM != null) {
                this.CheckNetworkConnectRule(secondVM, ref errorConnectSlaves);
            }

            if (thirdVM != null) {
                this.CheckNetworkConnectRule(thirdVM, ref errorConnectSlaves);
            }

            // True only when no bad pair has been recorded in the list, including pairs that were
            // already in it when the call began.
            return !errorConnectSlaves.Any();
        }

        #endregion
    }
}
