/*
 * Recovers CANopen network state after an upload or a hardware scan, and moves RTUs that hang off
 * a master. After an upload, callers can re-attach a slave device to its network line, reconcile
 * the master's DS301 data when the device's master/slave role changed, and re-map PDO tag names
 * for the master's programming device. When the data exchange table is deleted, the reset methods
 * disable data exchange on CANopen slaves and reduce each PDO list to its first entry.
 * Event_HWScanUploadStatus_Changed runs in two phases: a call with isHwScanningUploading true
 * records the master node id, the per-slot module names and sets
 * isHwScanOrUploadCase_ClonedFunctionCard. A later call with false reads those records to restore
 * the master, reroute lines and drop stale cloned card connections.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Eip;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.UIFramework.Commands;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        #region Public functions
        /// <summary>
        /// Returns false when no diagram device matches the slave or the device is already on the
        /// line. Returns true after the device is added to the line's index, its connection status
        /// is set and the vertical connector is drawn.
        /// </summary>
        public bool RecoverNetworkConnectionAfterCANopenUpload(CANopenSlave canopenSlave, NetworkLineInfo networkLine)
        {
            if (canopenSlave == null)
            {
                throw new ArgumentNullException(nameof(canopenSlave), "canopenSlave is null.");
            }

            if (networkLine == null)
            {
                throw new ArgumentNullException(nameof(networkLine), "networkLine is null.");
            }

            // A device matches only when both its DeviceId and its CANopen station match as
            // strings. For example, a slave with DeviceId 5 and NodeId 3 matches the device "5"
            // whose first CANopen entry has StationInfo "3".
            NetworkNodeInfo slaveDevice = this.NetworkDevices.FirstOrDefault((x) =>
            {
                if (!string.Equals(x.DeviceId, canopenSlave.DeviceId.ToString()))
                {
                    return false;
                }

                // Only the first CANopen entry from GetNetworkInfoList is checked. Item2 is its
                // network info, and Item1 of the same list is used as a port index in
                // ChangeConnectedLineForRTU.
                NetworkInfo canopenSlavePortConnectionBase = NetworkDataAPI.GetNetworkInfoList(x, FieldbusType.CANopen).FirstOrDefault().Item2;
                if (canopenSlavePortConnectionBase == null)
                {
                    return false;
                }

                return string.Equals(canopenSlavePortConnectionBase.StationInfo, canopenSlave.NodeId.ToString());
            });

            if (slaveDevice == null)
            {
                return false;
            }

            // A device already on this line is rejected before the Add below, so the same DeviceId
            // is never entered twice in DeviceIndexDictionary.
            if (networkLine.DeviceIndexDictionary.ContainsKey(slaveDevice.DeviceId))
            {
                return false;
            }

            // The port index is the first key of NetworkInfoCollectionDict, not the port of the
            // CANopen entry matched above.
            int slaveDevicePortIndex = slaveDevice.NetworkInfoCollectionDict.FirstOrDefault().Key;
            // The line's index is updated before SetConnectionStatus and before the connector is
            // drawn, so both see the device already registered on the line.
            networkLine.DeviceIndexDictionary.Add(slaveDevice.DeviceId, slaveDevicePortIndex);
            NetworkDataAPI.SetConnectionStatus(slaveDevicePortIndex, networkLine, slaveDevice);

            // The diagram connector is found by matching its Uid to the line ID, ignoring case. If
            // none matches, null is passed on to ConnectVerticalLineWithPortId.
            var lineCon = this.Items.OfType<DiagramConnector>().FirstOrDefault(conn => string.Equals(conn.Uid, networkLine.NetworkLineID, StringComparison.OrdinalIgnoreCase));
            this.ConnectVerticalLineWithPortId(lineCon, slaveDevice, networkLine, slaveDevicePortIndex);
            return true;
        }
        /// <summary>
        /// Chooses one of four paths from the device's role before and after the upload. Master to
        /// master reloads the master data. Master to slave re-runs SetMasterExecute without a
        /// master. Slave to master first makes the device master and then loads the data. Slave to
        /// slave changes nothing. A null network or device returns false. Despite its name,
        /// networkNodeInfo is the network line.
        /// </summary>
        public bool RecoverCANopenInfoAfterCANopenUpload(bool isOriginalMaster, bool isNowMaster, CANopenNetwork network, NetworkNodeInfo currentDev, NetworkLineInfo networkNodeInfo)
        {
            // The &= steps below do not short-circuit, so the second call on the slave-to-master
            // path still runs after the first one returns false. The result is false if either
            // call failed.
            bool result = true;
            if (network != null && currentDev != null)
            {
                if (isOriginalMaster)
                {
                    if (isNowMaster)
                    {
                        // 原為主站，現為主站
                        result &= this.UpdateCANoopenDS301MasterData(currentDev, network);
                    }
                    else
                    {
                        // 原為主站，現為從站
                        result &= this.UpdateCANopenDS301TabDataToMasterDataOrSlaveData(false, currentDev, networkNodeInfo);
                    }
                }
                else
                {
                    if (isNowMaster)
                    {
                        // 原為從站，現為主站
                        result &= this.UpdateCANopenDS301TabDataToMasterDataOrSlaveData(true, currentDev, networkNodeInfo);
                        // The DS301 master data is loaded only after the device has been made
                        // master by the call above.
                        result &= this.UpdateCANoopenDS301MasterData(currentDev, network);
                    }
                    else
                    {
                        // 原為從站，現為從站
                        result = true;
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Both calls use the programming device mapped to the master, one with the flag pair
        /// (true, false) and one with (false, true). Returns false when either argument is null or
        /// the master has no entry in NetworkModelMappedIDeviceDic.
        /// </summary>
        public bool RecoverCANopenDataExchangTagName(CANopenSlave canopenSlave, NetworkNodeInfo masterDev)
        {
            bool result = true;
            if (canopenSlave != null && masterDev != null && this.NetworkModelMappedIDeviceDic.ContainsKey(masterDev))
            {
                // The 'as' cast gives null when the mapped device is not an IProgrammingDevice,
                // and that null is passed to both calls.
                IProgrammingDevice pd = this.NetworkModelMappedIDeviceDic[masterDev] as IProgrammingDevice;

                result &= UpdateDataExchangePdoMappingTagName(canopenSlave, pd, true, false);
                result &= UpdateDataExchangePdoMappingTagName(canopenSlave, pd, false, true);
            }
            else
            {
                result = false;
            }

            return result;
        }
        #endregion
        #region Private functions

        /// <summary>
        /// Builds a CANopen DataExNetworkInfo for the line and hands it to SetMasterExecute. Master
        /// is filled only when switching to master; otherwise it keeps its initial value. The
        /// result is false only for a null currentDev and does not reflect what SetMasterExecute
        /// did.
        /// </summary>
        private bool UpdateCANopenDS301TabDataToMasterDataOrSlaveData(bool isChangeToMaster, NetworkNodeInfo currentDev, NetworkLineInfo networkLine)
        {
            bool result = true;
            if (currentDev != null)
            {
                DataExNetworkInfo dataExNetworkInfo = new DataExNetworkInfo
                {
                    FieldbusType = FieldbusType.CANopen,
                    NetworkLine = networkLine
                };
                if (isChangeToMaster)
                {
                    dataExNetworkInfo.Master = currentDev;
                }
                SetMasterExecute(dataExNetworkInfo);
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Copies the network's master and slave list into the device's CANopen config, then
        /// updates the station id and bit rate. Returns false, with nothing written, if the
        /// network, the device, its FieldbusConfigInfoModel or its CANopenConfigInfos is null.
        /// </summary>
        private bool UpdateCANoopenDS301MasterData(NetworkNodeInfo masterDevModel, CANopenNetwork cANopenNetwork)
        {
            bool result = false;
            if (cANopenNetwork != null && masterDevModel != null && masterDevModel.FieldbusConfigInfoModel != null && masterDevModel.FieldbusConfigInfoModel.CANopenConfigInfos != null)
            {

                // The master's identity is overwritten when its DeviceId differs from the node's
                // or its name is empty. If network.Master is null nothing is overwritten.
                if (cANopenNetwork.Master != null &&
                    (!object.Equals(masterDevModel.DeviceId, cANopenNetwork.Master?.DeviceId) ||
                    string.IsNullOrEmpty(cANopenNetwork.Master?.Name)))
                {
                    // The network's master takes the node's DeviceId and DeviceName, so the config
                    // stored below names this node.
                    cANopenNetwork.Master.DeviceId = masterDevModel.DeviceId;
                    cANopenNetwork.Master.Name = masterDevModel.DeviceName;
                }
                // A null network Master is stored here as is, because the identity update above
                // was skipped for it.
                masterDevModel.FieldbusConfigInfoModel.CANopenConfigInfos.CANopenMaster = cANopenNetwork.Master;
                // The master node id is set to the device's DeviceId, not to a CANopen node
                // number.
                masterDevModel.FieldbusConfigInfoModel.CANopenMasterNodeId = masterDevModel.DeviceId;
                masterDevModel.FieldbusConfigInfoModel.CANopenConfigInfos.CANopenSlaveList = cANopenNetwork.Slaves;
                this.UpdateCANopenMasterStationIdAndBitRate(masterDevModel.DeviceId, cANopenNetwork.Master);


                // This runs after the config fields have been replaced, so the tab refreshed next
                // reads the new master and slave list.
                this.UnsubscribeCANopenMasterSlaveVM(masterDevModel);
                this.NetworkTableViewModel.RefreshCANopenTab(masterDevModel);
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Resets every non-null slave in CANopenNetworkInfos: data exchange is turned off, both
        /// PDO start offsets become -1 and all mapping tag names are cleared. Only the first PDO of
        /// each list stays enabled. It always returns true.
        /// </summary>
        public bool InitialCANopenConfigInfoAfterDataExchangeTableDeleted()
        {
            bool result = true;

            foreach (CANopenSlave __slave in this.CANopenNetworkInfos.Slaves)
            {
                if (__slave == null) continue;

                __slave.EnableDataExchangement = false;
                __slave.RxPdoStartOffset = -1;
                __slave.TxPdoStartOffset = -1;
                if (__slave.RxPdos != null && __slave.RxPdos.Count > 0)
                {
                    // 清除 RxPdo 設定
                    foreach (PDO __pdo in __slave.RxPdos)
                    {
                        if (__pdo != null)
                        {
                            // A PDO is enabled only when it is the list's first element. For
                            // example, with four RxPdos, Rx[0] ends up enabled and Rx[1] to Rx[3]
                            // disabled.
                            if (__slave.RxPdos.FirstOrDefault() == __pdo)
                            {
                                __pdo.Enable = true;
                            }
                            else
                            {
                                __pdo.Enable = false;
                            }
                            if (__pdo.PdoMappings != null && __pdo.PdoMappings.Count > 0)
                            {
                                foreach (PdoMapping __mapping in __pdo.PdoMappings)
                                {
                                    __mapping.TagName = string.Empty;
                                }
                            }
                        }
                    }
                }
                if (__slave.TxPdos != null && __slave.TxPdos.Count > 0)
                {
                    // 清除 TxPdo 設定
                    foreach (PDO __pdo in __slave.TxPdos)
                    {
                        // The TxPdo list follows the same first-only rule as the RxPdo list above.
                        if ( __slave.TxPdos.FirstOrDefault() == __pdo)
                        {
                            __pdo.Enable = true;
                        }
                        else
                        {
                            __pdo.Enable = false;
                        }
                        if (__pdo.PdoMappings != null && __pdo.PdoMappings.Count > 0)
                        {
                            foreach (PdoMapping __mapping in __pdo.PdoMappings)
                            {
                                __mapping.TagName = string.Empty;
                            }
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// If node is the CANopen master, compared by DeviceId string, every slave is reset.
        /// Otherwise only the slave whose DeviceId string equals node.DeviceId is reset. When
        /// CANopenNetworkInfos.Master is null, the single-slave branch runs. It always returns
        /// true.
        /// </summary>
        public bool InitialCANopenConfigInfoAfterDataExchangeTableDeleted(NetworkNodeInfo node, IConnectionInfo connectionInfo)
        {
            bool result = true;
            // The master's DeviceId is converted to a string before comparison because
            // node.DeviceId is a string.
            if (this.CANopenNetworkInfos.Master != null && node.DeviceId == this.CANopenNetworkInfos.Master.DeviceId.ToString())
            {
                // if This node is PLC, clear all slaves' pdo
                foreach (CANopenSlave __slave in this.CANopenNetworkInfos.Slaves)
                {
                    if (__slave == null) continue;

                    __slave.EnableDataExchangement = false;
                    __slave.RxPdoStartOffset = -1;
                    __slave.TxPdoStartOffset = -1;
                    if (__slave.RxPdos != null && __slave.RxPdos.Count > 0)
                    {
                        // 清除 RxPdo 設定
                        foreach (PDO __pdo in __slave.RxPdos)
                        {
                            if (__pdo != null)
                            {
                                if (__slave.RxPdos.FirstOrDefault() == __pdo)
                                {
                                    __pdo.Enable = true;
                                }
                                else
                                {
                                    __pdo.Enable = false;
                                }
                                if (__pdo.PdoMappings != null && __pdo.PdoMappings.Count > 0)
                                {
                                    foreach (PdoMapping __mapping in __pdo.PdoMappings)
                                    {
                                        __mapping.TagName = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                    if (__slave.TxPdos != null && __slave.TxPdos.Count > 0)
                    {
                        // 清除 TxPdo 設定
                        foreach (PDO __pdo in __slave.TxPdos)
                        {
                            if (__slave.TxPdos.FirstOrDefault() == __pdo)
                            {
                                __pdo.Enable = true;
                            }
                            else
                            {
                                __pdo.Enable = false;
                            }
                            if (__pdo.PdoMappings != null && __pdo.PdoMappings.Count > 0)
                            {
                                foreach (PdoMapping __mapping in __pdo.PdoMappings)
                                {
                                    __mapping.TagName = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // else, clear related slave
                foreach (CANopenSlave __slave in this.CANopenNetworkInfos.Slaves)
                {
                    if (__slave != null)
                    {
                        // Slaves with a different DeviceId are skipped. Each matching slave gets
                        // the same reset as in the master branch.
                        if (__slave.DeviceId.ToString() == node.DeviceId)
                        {
                            __slave.EnableDataExchangement = false;
                            __slave.RxPdoStartOffset = -1;
                            __slave.TxPdoStartOffset = -1;
                            if (__slave.RxPdos != null && __slave.RxPdos.Count > 0)
                            {
                                // 清除 RxPdo 設定
                                foreach (PDO rp in __slave.RxPdos)
                                {
                                    if (rp != null)
                                    {
                                        // The first RxPdo is left enabled and the rest are
                                        // disabled, as in the master branch.
                                        if (__slave.RxPdos.FirstOrDefault() == rp)
                                        {
                                            rp.Enable = true;
                                        }
                                        else
                                        {
                                            rp.Enable = false;
                                        }
                                        if (rp.PdoMappings != null && rp.PdoMappings.Count > 0)
                                        {
                                            foreach (PdoMapping __mapping in rp.PdoMappings)
                                            {
                                                __mapping.TagName = string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            if (__slave.TxPdos != null && __slave.TxPdos.Count > 0)
                            {
                                // 清除 TxPdo 設定
                                foreach (PDO tp in __slave.TxPdos)
                                {
                                    // The first TxPdo is left enabled and the rest are disabled,
                                    // as in the master branch.
                                    if (__slave.TxPdos.FirstOrDefault() == tp)
                                    {
                                        tp.Enable = true;
                                    }
                                    else
                                    {
                                        tp.Enable = false;
                                    }
                                    if (tp.PdoMappings != null && tp.PdoMappings.Count > 0)
                                    {
                                        foreach (PdoMapping __mapping in tp.PdoMappings)
                                        {
                                            __mapping.TagName = string.Empty;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Must be called with isHwScanningUploading true before the scan or upload and with false
        /// afterwards, because the second call reads the temp fields written by the first. A null
        /// or empty deviceId, or a null controllerModule, makes the call do nothing.
        /// </summary>
        public void Event_HWScanUploadStatus_Changed(string deviceId, IControllerModuleBase controllerModule, bool isHwScanningUploading)
        {
            #region 判斷現在是否為 AS-FCOPM，是則換線
            if (!string.IsNullOrEmpty(deviceId) && controllerModule != null)
            {
                if (isHwScanningUploading)
                {
                    // 硬體掃瞄前，保留原先的模組結構和 CANopen Master

                    #region 記住掃瞄前的 CANopen Master
                    if (deviceId == this.CANopenMasterNodeId)
                    {
                        // 只有當 Master NodeId 剛好等於硬體掃瞄 DevId 時才記住
                        this.temp_CANopenMasterId_BeforeHWScan = this.CANopenMasterNodeId; 
                    }
                    #endregion

                    #region 記住掃瞄前的模組結構
                    // The device that was scanned is looked up in the diagram by DeviceId. A null
                    // NetworkDevices gives null through ?. and skips the snapshot.
                    var device = this.NetworkDevices?.FirstOrDefault((netDevInfo) => string.Equals(netDevInfo.DeviceId, deviceId));
                    if (device != null)
                    {
                        // The snapshot is taken only for a device whose ControllerModule supports
                        // extension cards. A null ControllerModule counts as unsupported.
                        if (device.ControllerModule?.IsSupportExtenCard ?? false)
                        {
                            // 有支援擴充卡才處理
                            this.temp_DeviceFunctionCardInfo_HwScanOrUploadCase = new Dictionary<int, string>();
                            // A new dictionary replaces any earlier snapshot. If
                            // FunctionCardManager is null, the lifted comparison index < null is
                            // false and the loop does not run, leaving the snapshot empty.
                            for (int index = 0; index < controllerModule.FunctionCardManager?.CardSlotQuan; index++)
                            {
                                var tempFuncCardInfo = controllerModule.FunctionCardManager.GetFCInfoBySlot(index);
                                if (tempFuncCardInfo != null)
                                {
                                    // 硬體掃瞄前的結構
                                    this.temp_DeviceFunctionCardInfo_HwScanOrUploadCase.Add(index, tempFuncCardInfo.UserSelectItem?.ModuleName);
                                }
                            }
                        }
                    }
                    #endregion
                    // 硬體掃瞄前，保險變數設為 true
                    this.isHwScanOrUploadCase_ClonedFunctionCard = true;
                }
                else
                {
                    // 硬體掃瞄後，比較 CANopen 網路連線是否合適，並決定是否進行自動換線功能

                    // 硬體掃瞄後，把 isHwScanOrUploadCase flag 設為 false (下次再遇到其他操作就會有差異)
                    this.isHwScanOrUploadCase_ClonedFunctionCard = false;

                    // The same device is looked up again in the post-scan phase.
                    var device = this.NetworkDevices?.FirstOrDefault((netDevInfo) => string.Equals(netDevInfo.DeviceId, deviceId));
                    if (device != null)
                    {
                        // The scanned module is stored only when the device has none yet. The cast
                        // throws if controllerModule is not a ControllerModuleBase.
                        if (device.ControllerModule == null) device.ControllerModule = (ControllerModuleBase)controllerModule; // 傳入並寫入最新的 硬體掃瞄進來結果
                        // Support is checked on the device's module, but the slots are read from
                        // the controllerModule argument.
                        if (device.ControllerModule?.IsSupportExtenCard ?? false)
                        {
                            // 有支援擴充卡才處理
                            for (int index = 0; index < controllerModule.FunctionCardManager?.CardSlotQuan; index++)
                            {
                                var tempFuncCardInfo = controllerModule.FunctionCardManager.GetFCInfoBySlot(index);

                                #region 重新設定 CANopen Master
                                if (tempFuncCardInfo != null)
                                {
                                    // Master and line recovery apply only to slots holding the
                                    // "AS-FCOPM" module, and only when the device sits on some
                                    // network line.
                                    if (tempFuncCardInfo.UserSelectItem?.ModuleName == "AS-FCOPM")
                                    {
                                        var networkLine = this.NetworkLines.FirstOrDefault((line) => line.DeviceIndexDictionary.ContainsKey(deviceId));
                                        if (networkLine != null)
                                        {
                                            // The pre-scan master id is restored only when the
                                            // device works in DS301 mode and an id was recorded.
                                            // Dispatcher.Invoke runs the assignment on the UI
                                            // thread and waits for it to finish.
                                            if (CheckASCANopenWorkingModeIsDS301(FieldbusType.CANopen, device)
                                                && !string.IsNullOrEmpty(this.temp_CANopenMasterId_BeforeHWScan))
                                            {
                                                // if: FCOPM，要重新設定 CANopen Master Node Id
                                                Application.Current.Dispatcher.Invoke(() =>
                                                this.CANopenMasterNodeId = this.temp_CANopenMasterId_BeforeHWScan);
                                            }
                                            // If the connection is no longer a valid CANopen
                                            // connection after the scan, the PLC and its related
                                            // remote RTUs are moved to another line.
                                            if (!CheckIsValidCANopenConnect(device, networkLine))
                                            {
                                                // if: 硬體掃瞄後，連線為不合法連線類型，則回復原連線
                                                ChangeConnectedLineForCANopenPLCAndRelatedRemoteRTU(device, networkLine);
                                            }
                                        }
                                    }
                                    #endregion

                                    #region 硬體掃瞄後與 HwScanOrUpload 前的最新模組結構，用來讓[拔插模組/模組序號改變]判定為改變狀態
                                    // This check runs only for slots that hold a card now and only
                                    // when the snapshot has entries. A slot that is empty after
                                    // the scan is never treated as changed here.
                                    if (temp_DeviceFunctionCardInfo_HwScanOrUploadCase != null
                                        && temp_DeviceFunctionCardInfo_HwScanOrUploadCase.Count > 0)
                                    {
                                        // A slot that was empty before the scan but now holds a
                                        // card counts as changed.
                                        if (!temp_DeviceFunctionCardInfo_HwScanOrUploadCase.TryGetValue(index, out string moduleNameBeforeScan)
                                            || moduleNameBeforeScan != tempFuncCardInfo.UserSelectItem?.ModuleName)
                                        {
                                            // Takes the first cloned connection whose key has this
                                            // slot's SlotId. It is null when there is none or when
                                            // ClonedFunctionCardConnectionInfos is null.
                                            var tempCopyConn = device.ClonedFunctionCardConnectionInfos?.Where((x) => index == x.Key.SlotId)
                                                                                                        .FirstOrDefault().Key;
                                            // The flag was set to false at the start of this
                                            // phase, so only the null test decides whether the
                                            // cloned entry is removed.
                                            if (tempCopyConn != null && !this.isHwScanOrUploadCase_ClonedFunctionCard)
                                            {
                                                // For example, a snapshot of {0:"A", 1:"B"} followed
                                                // by a scan showing 1:"C" and 2:"D" removes the
                                                // cloned entries for slots 1 and 2 but keeps slot 0.
                                                device.ClonedFunctionCardConnectionInfos.Remove(tempCopyConn);
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }
        #region RTU Function
        /// <summary>
        /// Sync delete rtu to hw.
        /// </summary>
        /// <param name="masterDevice">The master device.</param>
        /// <returns>The hardware configuration access model action whether is success.</returns>
        public bool SyncDeleteRTUToHw(NetworkNodeInfo masterDevice)
        {
            // Returns false only for a null master. It returns true even when no RTU belongs to
            // the master or no handler is attached to the event.
            bool result = true;
            if (masterDevice != null)
            {
                // RTUs are selected from RTUMasterRelationDict by master DeviceId. ToList copies
                // the matches first, so event handlers that change the dictionary do not break
                // this loop.
                foreach (var rtu in this.RTUMasterRelationDict.Where(s => string.Equals(s.Value, masterDevice.DeviceId)).ToList())
                {
                    var networkNodeInfo = this.NetworkDevices.FirstOrDefault(s => s.DeviceId == rtu.Key);
                    if (networkNodeInfo != null)
                    {
                        // The event is raised only for RTUs present in the diagram and only when
                        // the master has a mapped device. It passes that device, CANopen and the
                        // RTU's ControllerModule.
                        if (this.NetworkModelMappedIDeviceDic.ContainsKey(masterDevice))
                        {
                            // Delete RTU
                            this.SyncDeleteRTUToHWEvent?.Invoke(this.NetworkModelMappedIDeviceDic[masterDevice], FieldbusType.CANopen, networkNodeInfo.ControllerModule);
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Changes the connected line for rtu.
        /// </summary>
        /// <param name="masterDevice">The master device.</param>
        /// <param name="netNetworkLine">The network line.</param>
        /// <param name="fieldbusType">Type of the fieldbus.</param>
        /// <returns>True or false for check the change connected line is success or fail.</returns>
        public bool ChangeConnectedLineForRTU(NetworkNodeInfo masterDevice, NetworkLineInfo netNetworkLine, FieldbusType fieldbusType)
        {
            if (masterDevice == null)
            {
                throw new ArgumentNullException(nameof(masterDevice));
            }
            else if (netNetworkLine == null)
            {
                throw new ArgumentNullException(nameof(netNetworkLine));
            }

            bool bResult = false;
            // Every RTU whose recorded master is masterDevice is moved to netNetworkLine. RTUs
            // with no diagram node or no network info entries are skipped.
            foreach (var rtu in this.RTUMasterRelationDict.Where(s => string.Equals(s.Value, masterDevice.DeviceId)))
            {
                var networkNodeInfo = this.NetworkDevices.FirstOrDefault(s => s.DeviceId == rtu.Key);
                if (networkNodeInfo != null
                    && networkNodeInfo.NetworkInfoCollectionDict != null
                    && networkNodeInfo.NetworkInfoCollectionDict.Count > 0)
                {
                    // The port used on the new line is Item1 of the RTU's first network info for
                    // fieldbusType. RTUs without such an entry are skipped.
                    var netInfoList = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, fieldbusType);
                    if (netInfoList.Any())
                    {
                        int portID = netInfoList.First().Item1;

                        // Delete Related Line
                        var relatedConn = networkNodeInfo.ConnectionStatus.Connections.Find(s => s != null && s.FieldbusType == fieldbusType);
                        if (relatedConn != null)
                        {
                            this.DeleteSingleVerticalConnectorAndUpdateModel(networkNodeInfo, relatedConn);
                        }

                        // The connector for the target line is found by Uid, ignoring case.
                        var ConnectionNodeEntity = this.Items.OfType<DiagramConnector>().FirstOrDefault(conn => string.Equals(conn.Uid, netNetworkLine.NetworkLineID, StringComparison.OrdinalIgnoreCase));

                        // The RTU is added to the line's index before SetConnectionStatus runs, as
                        // in RecoverNetworkConnectionAfterCANopenUpload.
                        netNetworkLine.DeviceIndexDictionary.Add(rtu.Key, portID);
                        NetworkDataAPI.SetConnectionStatus(portID, netNetworkLine, networkNodeInfo);

                        // The connection is looked up again because SetConnectionStatus has just
                        // created the one to draw on the new line.
                        relatedConn = networkNodeInfo.ConnectionStatus.Connections.Find(s => s != null && s.FieldbusType == fieldbusType);
                        this.ConnectVerticalLineWithConnInfo(ConnectionNodeEntity, networkNodeInfo, netNetworkLine, relatedConn);

                        bResult = true;
                    }
                }
            }

            // The layout is rearranged once, and only when at least one RTU was moved.
            if (bResult)
            {
                ArrangeNetworkDevicesUI();
            }

            return bResult;
        }
        #endregion
        #endregion
    }
}
