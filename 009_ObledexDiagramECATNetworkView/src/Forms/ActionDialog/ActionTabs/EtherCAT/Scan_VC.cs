/*
 * Runs an EtherCAT slave scan as a task step and, once applied, rebuilds the network diagram from
 * the result. The constructor registers ECATScan as the sub-task. ECATScan queries the network's
 * communication layer, repairs alias addresses, publishes the devices in ScannedDevices through
 * the RunOnUiThread event, reports missing ESI descriptions and wiring faults in Information, and
 * stores PutDeviceToNetwork in _implementResult. PutDeviceToNetwork repeats the checks, asks for
 * confirmation, clears the network, then walks the scanned topology depth first from the first
 * slave with ScanInfoIntoEcatNetwork and AddFromScanInfo. CheckNetworkConnectRule walks the same
 * topology to collect wiring errors, and the rebuild finds parent slaves by alias address, so
 * aliases must be unique first.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Network;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.Communication;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ecatLanguage = SolsaVel.Language;
using diagramLanguage = SolsaVel.Common.Communication.Language;

namespace Obledex.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT
{
    public class Scan_VC : ViewControllerBase
    {
        /// <summary>
        /// Identifies the network that each method fetches again through
        /// ActionDelegates.GetNetwork; the network object itself is not kept in a field.
        /// </summary>
        private readonly Guid _networkId;

        /// <summary>
        /// Value a scanned device reports in PortSlave_A when its upstream neighbour is the master;
        /// the device carrying it is the first slave and the root of every topology walk.
        /// </summary>
        private static readonly int AH_MASTER_SLAVE_ID = 0x00010000;

        public Scan_VC(Guid? nodeId, Guid networkId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates) 
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            _networkId = networkId;
            AllowSelect = false;
            GroupText = EnumExtension.GetDisplayName(ProtocolType.EtherCAT);
            ScannedDevices = new BindingListEx<Scan_VM>();
            // GetViewModelList also appends the scan sub-task to TaskItem, so this call is what
            // ties ECATScan into the task.
            VM_ModelList = GetViewModelList();
            ActionText = ecatLanguage.UserInterface.Scan;
        }

        public static string Caption { get { return ecatLanguage.UserInterface.Scan; } }

        public BindingListEx<Scan_VM> ScannedDevices { get; }

        /// <summary>
        /// Subscribers are expected to run the given action on the UI thread; with no subscriber
        /// the clearing and filling of ScannedDevices in ECATScan are skipped and the list stays as
        /// it was.
        /// </summary>
        public event Action<Action> RunOnUiThread;

        public override object GetViewModelList()
        {
            BindingListEx<VM_Model> result = new BindingListEx<VM_Model>();

            // Each call adds another sub-task to TaskItem.TaskSubItemList; the constructor calls
            // it once.
            TaskSubItem subTaskInfo = new TaskSubItem(ecatLanguage.UserInterface.Scan, ECATScan)
            {
            };
            TaskItem.TaskSubItemList.Add(subTaskInfo);

            VM_Model practiceInfo = new VM_Model(subTaskInfo)
            {
            };
            result.Add(practiceInfo);

            return result;
        }

        /// <summary>
        /// Task body: returns false on a missing network, cancellation or scan failure, otherwise
        /// true even when warnings were written to Information. progressNotify and isTaskCanceled
        /// are passed straight through to the scan.
        /// </summary>
        public bool ECATScan(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Cleared first and assigned only on the last line, so every early return leaves no
            // rebuild step stored.
            _implementResult = null;

            // Reset on the UI thread so a rerun starts from an empty device list and message.
            RunOnUiThread?.Invoke(() =>
            {
                Information = string.Empty;
                ScannedDevices.Clear();
            });

            // Any NetworkBase that is not the EtherCAT Network type yields null here and is
            // reported as an internal error.
            Network ecatNw = ActionDelegates.GetNetwork(_networkId) as Network;
            if (ecatNw == null)
            {
                Information = diagramLanguage.InternalError;
                return false;
            }

            #region Scan
            // Cancellation is checked on both sides of the scan; a cancelled run returns false
            // without writing Information.
            if (isTaskCanceled.Value) return false;
            // The Result flag and ErrorMessage decide the outcome; ReturnValue is read only when
            // Result is true.
            MyResult<IEnumerable<Scan_VM>> result = ecatNw.EtherCATCommunication.ScanSlaves(progressNotify, isTaskCanceled);
            if (isTaskCanceled.Value) return false;

            if (!result.Result)
            {
                Information = result.ErrorMessage;
                return false;
            }
            IEnumerable<Scan_VM> scanInfos = result.ReturnValue;

            // Alias repair changes the scanned objects before they are added to ScannedDevices,
            // all inside the same UI-thread action.
            RunOnUiThread?.Invoke(() =>
            {
                // scan時因應第一台掃描結果為0一律象徵性套用，由第二台裝置起處理碰撞機制
                foreach (Scan_VM device in scanInfos.Where(x => x.AliasAddr == 0))
                {
                    device.AliasAddr = 1;
                }

                // Walks from the last device back, so earlier devices keep their alias and later
                // duplicates move. Example: aliases 0, 0, 5 become 1, 1, 5; the second device
                // clashes with the first and gets 5 + 1 = 6, the first is then unique, giving 1,
                // 6, 5.
                foreach (Scan_VM scanData in scanInfos.Reverse())
                {
                    if (scanInfos.Any(x => x != scanData && x.AliasAddr == scanData.AliasAddr))
                    {
                        // 有站號衝突的狀況，將站號設為目前最大站號加1。
                        scanData.AliasAddr = (ushort)(scanInfos.Max(x => x.AliasAddr) + 1);
                    }
                }

                // Devices are published to the list only after their aliases are repaired.
                scanInfos.ForEach(x => ScannedDevices.Add(x));
            });
            #endregion

            #region 檢查掃描到的設備是否有對應的ESI
            string noInDescription = string.Empty;
            List<(uint, uint, uint)> checkedESIIDs = new List<(uint, uint, uint)>();
            List<(uint, uint, uint, uint)> checkedESIModuleIDs = new List<(uint, uint, uint, uint)>();

            // Reads ScannedDevices, so it relies on the UI-thread action above having filled the
            // list before this point.
            foreach (Scan_VM device in ScannedDevices)
            {
                if (!device.HasEsiFile)
                {
                    // Each missing identity is reported once: two devices with the same vendor,
                    // product and revision add a single line.
                    if (!checkedESIIDs.Any(x => x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo))
                    {
                        checkedESIIDs.Add((device.VendorId, device.ProductCode, device.RevisionNo));
                        noInDescription += Environment.NewLine + 
                            string.Format(ecatLanguage.Message.ESIIdentifications, $"0x{device.VendorId:X}", $"0x{device.ProductCode:X}", $"0x{device.RevisionNo:X}");
                    }
                }

                foreach (Scan_VM_Module module in device.Modules)
                {
                    if (!module.HasEsiFile)
                    {
                        // Modules are deduplicated by the parent's identity plus the module ident,
                        // so the same module in two identical devices is listed once.
                        if (!checkedESIModuleIDs.Any(x => x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo && x.Item4 == module.ModuleIdent))
                        {
                            checkedESIModuleIDs.Add((device.VendorId, device.ProductCode, device.RevisionNo, module.ModuleIdent));
                            noInDescription += Environment.NewLine + 
                                string.Format(ecatLanguage.Message.ESIModuleIdentifications, 
                                    $"0x{device.VendorId:X}", $"0x{device.ProductCode:X}", $"0x{device.RevisionNo:X}", $"0x{module.ModuleIdent:X}");
                        }
                    }
                }
            }

            // Missing-ESI lines are only advisory here; PutDeviceToNetwork refuses to apply if any
            // device or module still lacks an ESI file.
            if (!string.IsNullOrEmpty(noInDescription))
            {
                Information = Information + ecatLanguage.Message.CannotRestoreECATAndRetryCommunication + 
                    noInDescription + Environment.NewLine;
            }
            #endregion

            // 檢查接線規則
            List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
            // Without a device attached to the master there is no root to walk, so only the
            // wiring-error text is added.
            Scan_VM firstScanInfo = ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
            if (firstScanInfo == null)
            {
                Information = Information + $"{diagramLanguage.WiringError2}{Environment.NewLine}";
            }
            else
            {
                // errorConnectSlaves is filled by the recursive walk, and its count sets how many
                // error lines follow.
                if (!CheckNetworkConnectRule(firstScanInfo, ref errorConnectSlaves))
                {
                    string errorSlaveString = string.Empty;
                    // One wiring-error line is appended per recorded pair; the devices in the pair
                    // are not printed.
                    foreach (var errSlave in errorConnectSlaves)
                    {
                        errorSlaveString += diagramLanguage.WiringError;
                        errorSlaveString += Environment.NewLine;
                    }

                    Information += errorSlaveString;
                }
            }

            // An empty scan still returns true; PutDeviceToNetwork then returns at once without
            // touching the network.
            if (!ScannedDevices.Any())
            {
                Information = Information + diagramLanguage.ScanNoDevice + Environment.NewLine;
            }
            Information += string.Format(ecatLanguage.Common.TaskFinished_Format_WithoutColon, ecatLanguage.UserInterface.Scan);

            // The network is not changed here; the rebuild is only stored as a Func<bool> in
            // _implementResult.
            _implementResult = new Func<bool>(PutDeviceToNetwork);
            return true;
        }

        /// <summary>
        /// 用掃描到的裝置建立一個新的網路，所以要比對原先和掃描結果，並確認是否要覆蓋原先的網路架構。
        /// </summary>
        private bool PutDeviceToNetwork()
        {
            // Nothing scanned means nothing to apply; this counts as success and the existing
            // network is left as is.
            if (!ScannedDevices.Any()) return true;

            NetworkBase network = ActionDelegates.GetNetwork(_networkId);
            Network ecatNw = network as Network;
            if (ecatNw == null)
            {
                Log.Write(Level.Error, diagramLanguage.InternalError);
                return false;
            }

            // Only the QUAMEVIK and ASFECAT network types pass showInLog as true. ShowMessage ignores
            // that value and always shows a dialog.
            bool isQUAMEVIK = network is Network_QUAMEVIK || network is Network_ASFECAT;

            // The finally block raises AfterBuildingNetwork and Normal on every exit, including
            // the validation returns that happen before BeforeBuildingNetwork is raised.
            try
            {
                #region 檢查掃描結果是否合理

                // 基本掃描結果檢查
                if (ScannedDevices.GroupBy(x => x.AliasAddr).Any(x => x.Count() > 1))
                {
                    // Duplicate aliases must stop the rebuild because AddFromScanInfo and the
                    // module loop below find slaves by alias address and would pick the first
                    // match.
                    ShowMessage(
                        diagramLanguage.StationConflict, 
                        isQUAMEVIK, 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Exclamation);
                    return false;
                }
                if (ScannedDevices.Any(x => !x.HasEsiFile))
                {
                    ShowMessage(
                        diagramLanguage.SomeDeviceDoNotHaveEsi,
                        isQUAMEVIK,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }
                foreach (var x in ScannedDevices)
                {
                    if (x.Modules.Any(y => !y.HasEsiFile))
                    {
                        ShowMessage(
                            diagramLanguage.SomeDeviceDoNotHaveEsi,
                            isQUAMEVIK,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return false;
                    }
                }

                // 接線規則確認
                Scan_VM firstScanInfo = ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
                if (firstScanInfo == null)
                {
                    MyRestrictMessageBox.ShowDialog(
                        diagramLanguage.NotFoundFirstSlave, 
                        diagramLanguage.Error, 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error, 
                        MessageBoxDefaultButton.Button1
                    );
                    return false;
                }
                var errorConnectRule = new List<Tuple<Scan_VM, Scan_VM>>();
                if (!CheckNetworkConnectRule(firstScanInfo, ref errorConnectRule))
                {
                    ShowMessage(
                        diagramLanguage.DevicesWiringError,
                        isQUAMEVIK,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }

                // Answering No returns false before anything is cleared; this prompt is the last
                // step before the network is emptied and rebuilt.
                if (MyRestrictMessageBox.ShowDialog(
                    diagramLanguage.ReplaceNetwork,
                    ecatLanguage.Message.Confirm,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }
                #endregion

                // 觸發Clear前先通知網路開始重建
                ecatNw.StateChanged?.Invoke(Network.StateType.BeforeBuildingNetwork);

                // Captured before Clear so existing device objects can be reused; AddFromScanInfo
                // matches them by index against the number of slaves already inserted.
                var oldSlaves = ecatNw.GetAllSlaveConnectedToSpecificPort(ecatNw.MasterNode.PortB);

                ecatNw.Clear();

                // The first slave is attached to the master's port B, then ScanInfoIntoEcatNetwork
                // adds the rest depth first; && skips the walk if the first insert fails.
                bool successScan = AddFromScanInfo(firstScanInfo, Port.B, oldSlaves) && ScanInfoIntoEcatNetwork(firstScanInfo, oldSlaves);
                if (!successScan)
                {
                    ShowMessage(
                        diagramLanguage.ErrorOccur,
                        isQUAMEVIK,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }

                // 掃描結果已經存入網路，將掃描到的模組加入對應裝置的插槽。
                foreach (Scan_VM scanInfo in ScannedDevices)
                {
                    // Slaves are found by alias address, which is set to the scanned alias for both
                    // newly built and reused old slaves. A reused old slave keeps its previous
                    // station address, so the station address cannot be used here.
                    NodeInfo_ECAT_DeviceBase newSlave =
                        ecatNw.Slaves.FirstOrDefault(x => x.Information.AliasAddress == scanInfo.AliasAddr);

                    // Relies on each scanned alias having a slave in the network, since
                    // AddFromScanInfo wrote the scanned alias onto every inserted or reused slave.
                    foreach (Scan_VM_Module module in scanInfo.Modules)
                    {
                        newSlave.AddModuleToSlot((uint)module.SlotIndex, module.ModuleIdent);
                    }
                }

                // 新加入的裝置若站號與其他裝置衝突，改為目前最大站號加1
                foreach (NodeInfo_ECAT_DeviceBase newSlave in ecatNw.Slaves.Reverse())
                {
                    // Only newly built slaves are renumbered; reused old slaves keep their station
                    // address. Example: an old slave at station 1 and a new slave also at 1 gives
                    // the new one 1 + 1 = 2.
                    if (!oldSlaves.Any(x => x == newSlave) &&
                        ecatNw.Slaves.Any(x => x != newSlave && x.Information.StationAddress == newSlave.Information.StationAddress))
                    {
                        newSlave.Information.StationAddress = (ushort)(ecatNw.Slaves.Max(x => x.Information.StationAddress) + 1);
                    }
                }
                return true;
                #region Local Function
                // Picks the caption from the icon: the Warning text for Exclamation, the Error
                // text for Error, the scan title for anything else.
                void ShowMessage(string msg, bool showInLog, MessageBoxButtons btns, MessageBoxIcon icon)
                {
                    if (icon == MessageBoxIcon.Exclamation)
                    {
                        MyRestrictMessageBox.ShowDialog(
                            msg, 
                            diagramLanguage.Warning, 
                            btns, 
                            icon, 
                            MessageBoxDefaultButton.Button1);
                    }
                    else if (icon == MessageBoxIcon.Error)
                    {
                        MyRestrictMessageBox.ShowDialog(
                            msg, 
                            diagramLanguage.Error, 
                            btns, 
                            icon, 
                            MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialog(
                            msg, 
                            ecatLanguage.UserInterface.Scan, 
                            btns, 
                            icon, 
                            MessageBoxDefaultButton.Button1);
                    }
                }
                #endregion
            }
            finally
            {
                ecatNw.StateChanged?.Invoke(Network.StateType.AfterBuildingNetwork);
                ecatNw.StateChanged?.Invoke(Network.StateType.Normal);
            }
        }

        /// <summary>
        /// Depth-first walk: finds the devices linked below previousScanInfo on its ports B, C and
        /// D, inserts each on the matching port and descends into it before the next port, which
        /// fixes the insertion order AddFromScanInfo relies on when matching old slaves by index.
        /// </summary>
        private bool ScanInfoIntoEcatNetwork(Scan_VM previousScanInfo, List<NodeInfo_ECAT_DeviceBase> oldSlaves)
        {
            #region 呼叫前確認
            // A child must agree from both ends: its PortSlave_A must be this device and this
            // device's PortSlave_B must be the child; a one-sided link is skipped.
            Scan_VM IsConnectedDevicePortAScanInfo = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
            Scan_VM IsConnectedDevicePortBScanInfo = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
            Scan_VM IsConnectedDevicePortCScanInfo = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);
            bool success = true;
            if (IsConnectedDevicePortAScanInfo != null)
            {
                success = AddFromScanInfo(IsConnectedDevicePortAScanInfo, Port.B, oldSlaves);
                if (!success) return false;

                // A failure deep in any branch stops the walk.
                if (!ScanInfoIntoEcatNetwork(IsConnectedDevicePortAScanInfo, oldSlaves)) return false;
            }
            if (IsConnectedDevicePortBScanInfo != null)
            {
                success = AddFromScanInfo(IsConnectedDevicePortBScanInfo, Port.C, oldSlaves);
                if (!success) return false;

                if (!ScanInfoIntoEcatNetwork(IsConnectedDevicePortBScanInfo, oldSlaves)) return false;
            }
            // The last branch's result is returned directly, so a false from any depth reaches the
            // caller.
            if (IsConnectedDevicePortCScanInfo != null)
            {
                success = AddFromScanInfo(IsConnectedDevicePortCScanInfo, Port.D, oldSlaves);
                if (!success) return false;

                success = ScanInfoIntoEcatNetwork(IsConnectedDevicePortCScanInfo, oldSlaves);
            }
            return success;
            #endregion
        }

        /// <summary>
        /// port為前一個裝置連接此裝置所使用的port
        /// </summary>
        private bool AddFromScanInfo(Scan_VM connectedScanInfo, Port port, List<NodeInfo_ECAT_DeviceBase> oldSlaves)
        {
            #region 將掃描到的裝置加入網路
            Network ecatNw;
            NetworkBase network = ActionDelegates.GetNetwork(_networkId);
            ecatNw = network as Network;
            if (ecatNw == null)
            {
                Information = diagramLanguage.InternalError;
                return false;
            }

            // The scanned identity is compared with old slaves' EsiDevice and used to look up the
            // device definition for a new slave.
            EsiDevice esiDevice = new EsiDevice()
            {
                VendorId = connectedScanInfo.VendorId,
                ProductCode = connectedScanInfo.ProductCode,
                RevisionNo = connectedScanInfo.RevisionNo
            };

            #region 接線
            // 前一個裝置的掃描資訊
            uint previousSlaveId = connectedScanInfo.PortSlave_A;
            Guid previousNodeId;
            // The parent is resolved from the scanned PortSlave_A: the master node directly,
            // otherwise the scanned device with that SlaveId and then the inserted slave with its
            // alias, so the parent must already be in the network.
            if (previousSlaveId == AH_MASTER_SLAVE_ID)
            {
                // Master
                previousNodeId = ecatNw.MasterNode.Id;
            }
            else
            {
                // Slave
                Scan_VM previousScannedDevices = ScannedDevices.FirstOrDefault(x => x.SlaveId == previousSlaveId);
                previousNodeId = ecatNw.Slaves.FirstOrDefault(x =>
                    x.Information.AliasAddress == previousScannedDevices.AliasAddr)
                    .Id;
            }
            NodeInfo_ECAT_Base previousNode = ecatNw.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);

            // Reuse test by position: Slaves.Count is the index of the slave about to be added.
            // Example: with old slaves A and B and one slave inserted, Count is 1, 1 + 1 <= 2
            // holds and the identity is compared with B's; a third device finds no old entry and
            // is built new.
            bool isOldDevice = ecatNw.Slaves.Count + 1 <= oldSlaves.Count && esiDevice.Equals(oldSlaves[ecatNw.Slaves.Count].DeviceInfo.EsiDevice);
            #endregion

            #region 前一個裝置的port已連接子裝置時，只更新位址
            // Expects previousNode to have a port entry for port. If that port already leads to a
            // NodeInfo_ECAT_SubDevice, nothing is inserted and only the connected node's addresses
            // change: alias only for an old device, station and alias otherwise.
            if(previousNode != null && previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo != null
                && previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node is NodeInfo_ECAT_SubDevice)
            {
                if (isOldDevice)
                {
                    (previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                    return true;
                }

                NodeInfo_ECAT_DeviceBase newSlave = previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
                newSlave.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                newSlave.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                return true;
            }
            #endregion

            #region 插入裝置：與舊網路相同的裝置沿用舊裝置，否則依ESI建立新裝置
            if (isOldDevice)
            {
                // The old device object is inserted again, so it keeps its earlier settings and
                // station address; only its alias is overwritten with the scanned one.
                NodeInfo_ECAT_Device oldDeviceInfo = oldSlaves[ecatNw.Slaves.Count] as NodeInfo_ECAT_Device;

                MyResult<Guid> insertResult = ecatNw.InsertSlave(oldDeviceInfo, previousNode, port);
                if (insertResult.Result)
                {
                    ecatNw.Slaves.FirstOrDefault(x => x.Id == insertResult.ReturnValue).Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                }
                return insertResult.Result;
            }

            // The device id comes from the ESI lookup for the scanned vendor, product and
            // revision; PutDeviceToNetwork has already stopped if any device lacks an ESI file.
            int buildDeviceId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice).ReturnValue;
            var insertResult2 = ecatNw.InsertSlave(previousNodeId, buildDeviceId, port);
            if (insertResult2.Result)
            {
                NodeInfo_ECAT_DeviceBase newSlave = ecatNw.Slaves.FirstOrDefault(x => x.Id == insertResult2.ReturnValue);
                // A new slave takes the scanned alias as both station and alias address; station
                // clashes are settled afterwards in PutDeviceToNetwork.
                newSlave.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                newSlave.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
            }
            return insertResult2.Result;
            #endregion
            #endregion
        }

        /// <summary>
        /// Collects wiring faults below previousScanInfo into the shared list and recurses into
        /// each correctly linked child; nested return values are ignored because the final check on
        /// the shared list covers the whole walk.
        /// </summary>
        private bool CheckNetworkConnectRule(Scan_VM previousScanInfo, ref List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves)
        {
            #region 接線規則確認

            // 找出A port連接到本裝置的所有裝置
            List<Scan_VM> devicesWhoIsNotPortA = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList();
            // 其中由本裝置B、C、D port連接的裝置為正確接線
            Scan_VM previousScannedDevicesB = devicesWhoIsNotPortA.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
            Scan_VM previousScannedDevicesC = devicesWhoIsNotPortA.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
            Scan_VM previousScannedDevicesD = devicesWhoIsNotPortA.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

            // 移除正確接線的裝置
            devicesWhoIsNotPortA.Remove(previousScannedDevicesB);
            // Remove with a null argument matches nothing and returns false, so ports without a
            // child do no harm here.
            devicesWhoIsNotPortA.Remove(previousScannedDevicesC);
            devicesWhoIsNotPortA.Remove(previousScannedDevicesD);

            // 剩下的裝置為接線錯誤
            foreach (var device in devicesWhoIsNotPortA)
            {
                // Example: Z names this device as its port A neighbour but this device lists Y,
                // not Z, on B, C and D, so the pair of this device and Z is recorded.
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, device));
            }

            // 其他裝置的B、C、D port連接到本裝置，且不是本裝置A port所連接的裝置，亦為接線錯誤
            Scan_VM slaveBAndIsConnectToSlave = ScannedDevices.FirstOrDefault(y => y.PortSlave_B == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));
            // At most one such device per port is caught in each call, since FirstOrDefault stops
            // at the first match.
            Scan_VM slaveCAndIsConnectToSlave = ScannedDevices.FirstOrDefault(y => y.PortSlave_C == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));
            Scan_VM slaveDAndIsConnectToSlave = ScannedDevices.FirstOrDefault(y => y.PortSlave_D == previousScanInfo.SlaveId && !(previousScanInfo.PortSlave_A == y.SlaveId));
            if (slaveBAndIsConnectToSlave != null)
            {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, slaveBAndIsConnectToSlave));
            }
            if (slaveCAndIsConnectToSlave != null)
            {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, slaveCAndIsConnectToSlave));
            }
            if (slaveDAndIsConnectToSlave != null)
            {
                errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, slaveDAndIsConnectToSlave));
            }

            // 遞迴
            if (previousScannedDevicesB != null)
            {
                CheckNetworkConnectRule(previousScannedDevicesB, ref errorConnectSlaves);
            }
            if (previousScannedDevicesC != null)
            {
                CheckNetworkConnectRule(previousScannedDevicesC, ref errorConnectSlaves);
            }
            if (previousScannedDevicesD != null)
            {
                CheckNetworkConnectRule(previousScannedDevicesD, ref errorConnectSlaves);
            }

            // True only when nothing was recorded by this call or by any earlier or nested call
            // sharing the list.
            return !errorConnectSlaves.Any();

            #endregion 接線規則確認
        }
    }
}
