/*
 * Clears and downloads PLC data-exchange tables through each device's communication process
 * manager, and resets the per-device state kept in NetworkNodeMappedInfoDict. The clear path
 * builds a table list for the chosen fieldbus types. It then removes CPU function-card entries
 * according to what occupies slots 0 and 1, and adds entries for NIO modules. On a worker thread
 * it clears each CANopen item with one command and each Modbus item port by port. The EtherNetIP
 * path reads the CPU status and stops a running CPU first. It takes the table from the matching
 * view model and blocks until the device's download-finished event reports a result. Project
 * download records its progress on a DownloadItem and ends by resetting the device's mapped state
 * through ClearAllMappedInfoValue.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Threading;
using System.Threading.Tasks;

using PelreLin.DIAStudio.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DIAStudio.Vfd;
using PelreLin.DranoVel.Vfd;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Network.Configuration
{
    internal partial class DataExTableUploadDownloadManager
    {
        /// <summary>
        /// Resets the upload and download results kept for one device id, so the next operation
        /// starts clean; the entry itself stays in NetworkNodeMappedInfoDict. An unknown id leaves
        /// the dictionary untouched, but LabelDifferentStillExecuteIsChecked, which is not stored
        /// per device, is still reset.
        /// </summary>
        private void ClearAllMappedInfoValue(string deviceId)
        {
            UploadDownloadMappedDeviceDict upDownMapInfo = null;
            if (NetworkNodeMappedInfoDict.ContainsKey(deviceId))
                upDownMapInfo = NetworkNodeMappedInfoDict[deviceId];
            if(upDownMapInfo != null)
            {
                upDownMapInfo.IsExistCommonTable = null;
                upDownMapInfo.IsExistCANOpenTable = null;
                // A default KeyValuePair leaves both Key and Value null. The clear loop calls
                // Value.Contains and Value.Add on the CANopen result, so a real list must be
                // assigned before that loop runs.
                upDownMapInfo.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>();
                upDownMapInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>();
                // Reset to true, the same starting value
                // DownloadDeviceEventForProjectDownloadAsync gives an existing entry before a
                // download.
                upDownMapInfo.IsAllDataExDataFormatCorrect = true;
                upDownMapInfo.UploadItem = null;
                upDownMapInfo.DownloadItem = null;
            }
            // Cleared even when deviceId has no entry, because this flag is a single value shared
            // by all devices.
            LabelDifferentStillExecuteIsChecked = null;
        }

        /// <summary>
        /// Clears every supported fieldbus table on the device, with no way to cancel.
        /// </summary>
        private Task ExeClearDataExchangeTableFromDeviceAsync(UploadDownloadMappedDeviceDict upDownMapInfo)
        {
            return ExeClearDataExchangeTableFromDeviceAsync(upDownMapInfo, null, default(CancellationToken));
        }

        /// <summary>
        /// Clears every supported fieldbus table; the null passed for the fieldbus selects all
        /// types in the main overload.
        /// </summary>
        private Task ExeClearDataExchangeTableFromDeviceAsync(UploadDownloadMappedDeviceDict upDownMapInfo, CancellationToken cancellationToken)
        {
            return ExeClearDataExchangeTableFromDeviceAsync(upDownMapInfo, null, cancellationToken);
        }

        /// <summary>
        /// Runs on a thread-pool thread through Task.Run; if the token is already cancelled before
        /// the work starts, the returned task is cancelled and nothing is cleared. A null
        /// fieldbusType selects CANopen, CoE, CPU, EtherNetIP and Modbus together as combined
        /// flags, while a given value limits the list to that type. Results are written back into
        /// each item's IsClear and IsSuccess.
        /// </summary>
        private async Task ExeClearDataExchangeTableFromDeviceAsync(UploadDownloadMappedDeviceDict upDownMapInfo, FieldbusType? fieldbusType = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            await Task.Run(() =>
            {
                List<DataExTableInfo> dataExTableInfoList = new List<DataExTableInfo>();
                // The list is built first, so the CPU card check that follows can search the
                // entries InitSpecificDataExchangeTableItem created, and the NIO check then
                // appends its module entries behind them.
                InitSpecificDataExchangeTableItem(ref dataExTableInfoList, fieldbusType == null ? FieldbusType.CANopen | FieldbusType.CoE | FieldbusType.CPU | FieldbusType.EtherNetIP | FieldbusType.Modbus : fieldbusType.Value, upDownMapInfo.ProjectDevice, false);
                CheckAndSetDataExchangeTableForCPUFunctionCardCase(upDownMapInfo, ref dataExTableInfoList);
                CheckAndSetDataExchangeTableForNIOFunctionCardCase(upDownMapInfo, ref dataExTableInfoList);
                foreach (DataExTableInfo item in dataExTableInfoList)
                {
                    if(item.Fieldbus == DataExTableInfo.FieldbusType.CANopen)
                    {
                        // Cancellation here returns from the whole worker lambda, so later items
                        // of any fieldbus stay untouched; in the Modbus port loop it only breaks
                        // out of the current item.
                        if (cancellationToken.IsCancellationRequested)
                            return;
                        DeviceBase deviceBase = upDownMapInfo.ProjectDevice as DeviceBase;
                        // The CANopen clear is skipped when the result list already contains the
                        // device's sub-family name. When the device is not a DeviceBase or has no
                        // ModelingFamily, the name of FamilySeriesType.Undefined is looked up
                        // instead.
                        if (!upDownMapInfo.OnFinishResults_CANOpen.Value.Contains((deviceBase != null && deviceBase.ModelingFamily != null) ? deviceBase.ModelingFamily.SubFamily : FamilySeriesType.Undefined.ToString()))
                        {
                            if(item.IsCPUorNIO)
                            {
                                // A CPU or NIO item adds its module name to the CANopen result
                                // list before its clear runs; an empty name is not added.
                                if(!string.IsNullOrEmpty(item.ModuleName))
                                {
                                    upDownMapInfo.OnFinishResults_CANOpen.Value.Add(item.ModuleName);
                                }    
                                // CPU or NIO items use the CANopen-Modbus clear command and other
                                // items use the NIO01 CANopen command. IsSuccess is only ever
                                // raised here, so a failed clear leaves whatever value it already
                                // held.
                                item.IsClear = ((upDownMapInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr as PLCDeviceCommunicationProcessManagerBase).ExeClearDataExchangeTable_CanOpenModbusItem();
                                if (item.IsClear == true)
                                    item.IsSuccess = true;
                            }
                            else
                            {
                                item.IsClear = ((upDownMapInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr as PLCDeviceCommunicationProcessManagerBase).ExeClearDataExchangeTable_NIO01CanOpenItem();
                                if (item.IsClear == true)
                                    item.IsSuccess = true;
                            }    
                        }    
                        // CANopen items never fall through to the Modbus handling below.
                        continue;
                    }
                    // Any entry that is neither CANopen nor Modbus is passed over without a clear
                    // command.
                    if (item.Fieldbus != DataExTableInfo.FieldbusType.Modbus)
                    {
                        continue;
                    }
                    // The helper maps the item onto one or more binary ports, and the array is
                    // read at index 0, so it must hold at least one port. A null CombinePortNumber
                    // on that first port means there is nothing to clear for the item.
                    Modbus.ModbusBinaryPort[] binaryPorts = ModbusBase.CalculationModbusBinaryPortNumber(item);
                    if (binaryPorts[0].CombinePortNumber == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < binaryPorts.Length; i++)
                    {
                        Modbus.ModbusBinaryPort modbusBinaryPort = binaryPorts[i];
                        // Cancellation stops only this item's port loop; the foreach then moves
                        // on, and the next CANopen entry returns on the same token.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                        // Ports are cleared one at a time, and the first failed port sets IsClear
                        // to false and abandons the rest. Example with three ports where the
                        // second fails: port one sets IsClear and IsSuccess to true, port two sets
                        // IsClear to false and stops the loop, and the item ends with IsClear
                        // false and IsSuccess true.
                        if (!(upDownMapInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.ExeClearDataExchangeTable_SingleItem(modbusBinaryPort))
                        {
                            item.IsClear = false;
                            break;
                        }

                        item.IsClear = true;
                        item.IsSuccess = true;
                    }
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Removes CPU function-card entries for slots A and B whose card cannot carry them, based
        /// on the first two slots of the main rack's function card manager. Nothing changes when
        /// the device has no HWCONFIG function or the main module has no card manager.
        /// ProjectDevice must be a PLCDeviceBase, because the cast result is dereferenced directly.
        /// Each FindIndex and RemoveAt pair drops at most the first matching entry.
        /// </summary>
        private void CheckAndSetDataExchangeTableForCPUFunctionCardCase(UploadDownloadMappedDeviceDict upDownMapInfo, ref List<DataExTableInfo> dataExTableInfoList)
        {
            if((upDownMapInfo.ProjectDevice as PLCDeviceBase).FunctionNode.ContainsKey("HWCONFIG"))
            {
                HardwareConfiguration hwConfigFunc = (upDownMapInfo.ProjectDevice as PLCDeviceBase).FunctionNode["HWCONFIG"] as HardwareConfiguration;
                IVirtualRack virtualRackInfo = hwConfigFunc.NW_GetVirtualRackInfo_MainRack();
                if (virtualRackInfo.MainDeviceModule.FunctionCardManager != null)
                {
                    // Only slot 0 (SlotA) and slot 1 (SlotB) have rules; higher slots are visited
                    // but change nothing.
                    for (int index = 0; index < virtualRackInfo.MainDeviceModule.FunctionCardManager.CardSlotQuan; index++)
                    {
                        var funCardInfo = virtualRackInfo.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(index);
                        if(funCardInfo != null)
                        {
                            // Among occupied slots only slot 1 has rules, so an occupied slot 0
                            // keeps its SlotA entry.
                            if (index == 1)
                            {
                                // A slot-1 card whose module name reads "None" counts as empty, so
                                // both the SlotB Modbus and the SlotB CANopen entries are removed.
                                if (funCardInfo.UserSelectItem.ModuleName == "None")
                                {
                                    int dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.Modbus && item.IsCPUorNIO);
                                    if (dataExIndex != -1)
                                        dataExTableInfoList?.RemoveAt(dataExIndex);
                                    dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.CANopen && item.IsCPUorNIO);
                                    if (dataExIndex != -1)
                                        dataExTableInfoList?.RemoveAt(dataExIndex);
                                }
                                else if (funCardInfo.UserSelectItem.ModuleName == "AS-FPFN02")
                                {
                                    // With AS-FPFN02 in slot B, the CANopen entry stays and only
                                    // the Modbus entry is removed.
                                    int dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.Modbus && item.IsCPUorNIO);
                                    if (dataExIndex != -1)
                                        dataExTableInfoList?.RemoveAt(dataExIndex);
                                }    
                                else
                                {
                                    // Any other card in slot B keeps the Modbus entry and drops
                                    // the CANopen entry; for example, AS-F485 leaves only SlotB
                                    // Modbus in the list.
                                    int dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.CANopen && item.IsCPUorNIO);
                                    if (dataExIndex != -1)
                                        dataExTableInfoList?.RemoveAt(dataExIndex);
                                }    
                            }
                        }
                        else
                        {
                            // An empty slot 0 removes the SlotA Modbus entry; there is no SlotA
                            // CANopen rule.
                            if(index == 0)
                            {
                                int dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotA && item.Fieldbus == DataExTableInfo.FieldbusType.Modbus && item.IsCPUorNIO);
                                if (dataExIndex != -1)
                                    dataExTableInfoList.RemoveAt(dataExIndex);
                            }    
                            else if(index == 1)
                            {
                                // An empty slot 1 removes both SlotB entries, the same as a slot
                                // holding "None".
                                int dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.Modbus && item.IsCPUorNIO);
                                if (dataExIndex != -1)
                                    dataExTableInfoList.RemoveAt(dataExIndex);
                                dataExIndex = dataExTableInfoList.FindIndex((DataExTableInfo item) => item.FunCard == DataExTableInfo.FunCardType.SlotB && item.Fieldbus == DataExTableInfo.FieldbusType.CANopen && item.IsCPUorNIO);
                                if (dataExIndex != -1)
                                    dataExTableInfoList.RemoveAt(dataExIndex);
                            }    
                        }    
                    }
                }
            }// end of CPU plc function card
        }

        /// <summary>
        /// Appends entries for each module in the main rack's module list that is neither null nor
        /// a dummy. Serial cards on ASSCM modules become Modbus entries and DVPEN02SL modules
        /// become embedded ModbusTcp entries. Unlike the CPU check, this method only adds entries
        /// and never removes any.
        /// </summary>
        private void CheckAndSetDataExchangeTableForNIOFunctionCardCase(UploadDownloadMappedDeviceDict upDownMapInfo, ref List<DataExTableInfo> dataExTableInfoList)
        {
            if ((upDownMapInfo.ProjectDevice as PLCDeviceBase).FunctionNode.ContainsKey("HWCONFIG"))
            {
                HardwareConfiguration hwConfigFunc = (upDownMapInfo.ProjectDevice as PLCDeviceBase).FunctionNode["HWCONFIG"] as HardwareConfiguration;
                IVirtualRack virtualRackInfo = hwConfigFunc.NW_GetVirtualRackInfo_MainRack();
                foreach (IControllerModuleBase item in virtualRackInfo.ModuleLists)
                {
                    if (item != null && !item.IsDummyModule)
                    {
                        if (item.IsASSCMModule)
                        {
                            // The guard tests the main device module's card manager, while the
                            // slot lookups below use this module's own FunctionCardManager.
                            if (virtualRackInfo.MainDeviceModule.FunctionCardManager != null)
                            {
                                // rackCount is never changed, so the port number is the card's
                                // SlotIndex plus one: SlotIndex 0 gives port 1 and SlotIndex 1
                                // gives port 2.
                                int rackCount = 0;
                                var portInfo1 = item.FunctionCardManager.GetFCInfoBySlot(0);
                                var portInfo2 = item.FunctionCardManager.GetFCInfoBySlot(1);
                                // Only the AS-F232, AS-F422 and AS-F485 cards produce a Modbus
                                // entry; any other card or an empty slot adds nothing.
                                if (portInfo1 != null && (portInfo1.UserSelectItem.ModuleName == "AS-F232" || portInfo1.UserSelectItem.ModuleName == "AS-F422" || portInfo1.UserSelectItem.ModuleName == "AS-F485"))
                                {
                                    // Each new entry is configured through Last(), so each Add
                                    // must come right before its assignments. RackNo is fixed at 1
                                    // and SlotNo comes from the module's Index.
                                    dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.Modbus, false, DataExTableInfo.FunCardType.SlotA, false));
                                    dataExTableInfoList.Last().RackNo = 1;
                                    dataExTableInfoList.Last().SlotNo = item.Index;
                                    dataExTableInfoList.Last().DataExInfo.SetPortNumber(rackCount + portInfo1.SlotIndex + 1);
                                }
                                if (portInfo2 != null)
                                {
                                    if (portInfo2.UserSelectItem.ModuleName == "AS-F232" || portInfo2.UserSelectItem.ModuleName == "AS-F422"
                                        || portInfo2.UserSelectItem.ModuleName == "AS-F485")
                                    {
                                        // Slot 1 produces a SlotB entry in the same way as slot 0.
                                        dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.Modbus, false, DataExTableInfo.FunCardType.SlotB, false));
                                        dataExTableInfoList.Last().RackNo = 1;
                                        dataExTableInfoList.Last().SlotNo = item.Index;
                                        dataExTableInfoList.Last().DataExInfo.SetPortNumber(rackCount + portInfo2.SlotIndex + 1);
                                    }
                                }
                            }
                        }
                        else if (item.IsDVPEN02SLModule)
                        {
                            // DVPEN02SL entries take rack and slot from GetModuleLocation and use
                            // the fixed DVPEN02_SL_PORT_ID instead of a card-based port.
                            dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.ModbusTcp, false, DataExTableInfo.FunCardType.Embeeded, true));
                            item.GetModuleLocation(out int rackNo, out int slotNo);
                            dataExTableInfoList.Last().RackNo = rackNo;
                            dataExTableInfoList.Last().SlotNo = slotNo;
                            dataExTableInfoList.Last().DataExInfo.SetPortNumber(ModbusTableBase.DVPEN02_SL_PORT_ID);
                        }
                    }
                }
            }// nio function card
        }
        /// <summary>
        /// Reads the CPU status synchronously and stops the CPU first when it is running. The
        /// EtherNetIP table is downloaded only once the CPU is in STOP, whether it was already
        /// stopped or a stop succeeded. Any other status, a failed read or a failed stop returns
        /// false without downloading. The calling thread waits in a loop until one of the handlers
        /// sets deRegister.
        /// </summary>
        internal bool PreDownloadDeviceEventForEthernetIP(IDevice curSelectedDevice, NetworkNodeInfo selectedDeviceModel)
        {
            // These locals are captured by the two handlers, which may run on another thread, and
            // are read by the wait loop and the finally block.
            bool isRun = false, deRegister = false, reqeustPlcStop = false, rtnVal = false;
            bool isNeedDownloadEIP = false;
            // A successful stop allows the download and a failed one does not, but either result
            // ends the wait.
            Action<CPUStatus, ResultStatus> FinishSetPLCStopEvent = delegate (CPUStatus cpuStatus, ResultStatus resultStatus)
            {
                if (resultStatus == ResultStatus.Success)
                {
                    isNeedDownloadEIP = true;
                }
                deRegister = true;
            };
            // RUN chains into a stop request, whose handler ends the wait later; STOP allows the
            // download at once; any other status or a failed read ends the wait with no download.
            Action<CPUStatus, bool, bool, long, long, ResultStatus> OnFinishReadDeviceStatusEventHandler = delegate (CPUStatus cpuStatus, bool hasError, bool hasWarning, long errorCode, long warnCode, ResultStatus resultStatus)
            {
                if (resultStatus == ResultStatus.Success)
                {
                    if (cpuStatus == CPUStatus.RUN)
                    {
                        isRun = true;
                        // Records that the stop handler is attached, so the finally block detaches
                        // it. The handler is attached before ExeControllerStop so that a quick
                        // completion is not missed.
                        reqeustPlcStop = true;
                        (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishSetPLCStopEvent += FinishSetPLCStopEvent;
                        (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.ExeControllerStop();
                    }
                    else if (cpuStatus == CPUStatus.STOP)
                    {
                        isNeedDownloadEIP = true;
                        deRegister = true;
                    }
                    else
                    {
                        deRegister = true;
                    }
                }
                else
                {
                    deRegister = true;
                }
            };
            // The status handler is attached before the read is issued, so its completion event
            // cannot fire unobserved.
            try
            {
                (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishReadDeviceStatusEvent += OnFinishReadDeviceStatusEventHandler;
                (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.ExeControllerReadDeviceStatus();
                // SpinUntil with a predicate that always returns false just waits out its 1 ms
                // timeout, so this loop checks deRegister about once per millisecond. It ends only
                // when a handler sets deRegister.
                while (!deRegister)
                {
                    SpinWait.SpinUntil(() =>
                    {
                        return false;
                    }, 1);
                }
            }
            finally
            {
                (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishReadDeviceStatusEvent -= OnFinishReadDeviceStatusEventHandler;
                // The stop handler is detached only if it was attached; the status handler is
                // always detached.
                if (reqeustPlcStop)
                    (curSelectedDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishSetPLCStopEvent -= FinishSetPLCStopEvent;
                // The download runs after both handlers are detached; rtnVal stays false when no
                // handler allowed it.
                if (isNeedDownloadEIP)
                {
                    rtnVal = DownloadDeviceEventForEthernetIP(curSelectedDevice, selectedDeviceModel, isRun);
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// Builds the EtherNetIP table and sends it. Each EtherNetIP port of each connection is
        /// matched to a DataExchangeTableViewModel by device id, port id and fieldbus type, and
        /// DataExDownloadExecute produces the download data and checks its format. A format error
        /// returns false at once; when several ports match, the last one's output is used. Without
        /// node info or usable output, the device-side list is downloaded as built.
        /// </summary>
        private bool DownloadDeviceEventForEthernetIP(IDevice curSelectedDevice, NetworkNodeInfo curNetworkNodeInfo, bool isRun)
        {
            object dataExTableDownlaodInfo;
            bool isDataExDataFormatCorrect = false;
            if (curNetworkNodeInfo != null)
            {
                dataExTableDownlaodInfo = null;
                foreach (IConnectionInfo item in curNetworkNodeInfo.ConnectionStatus.Connections)
                {
                    foreach (NetworkInfo portInfo in (item as ConnectionInfo).ConnectedPortInfoCollection)
                    {
                        if (portInfo.FieldbusType == FieldbusType.EtherNetIP)
                        {
                            if (networkTreeNodeManager.DicDataExchangeInstances.TryGetValue((curNetworkNodeInfo.DeviceId, (item as ConnectionInfo).PortID, portInfo.FieldbusType), out DataExchangeTableViewModel dataExchangeTableVM))
                            {
                                // The view model is called through the application's UI
                                // dispatcher, and its result and out value are read once
                                // SafeInvoke returns.
                                Application.Current.Dispatcher.SafeInvoke(() =>
                                {
                                    isDataExDataFormatCorrect = dataExchangeTableVM.DataExDownloadExecute(out dataExTableDownlaodInfo);
                                });
                                if (!isDataExDataFormatCorrect)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                if (dataExTableDownlaodInfo != null)
                {
                    try
                    {
                        // The view model output is wrapped as a one-item list; output that is not
                        // a DataExTableInfo becomes a null element through the as cast.
                        List<DataExTableInfo> dataExTableDownloadInfoList = new List<DataExTableInfo> { dataExTableDownlaodInfo as DataExTableInfo };
                        List<DataExTableInfo> dataExTableFromDevice = null;
                        InitSpecificDataExchangeTableItem(ref dataExTableFromDevice, FieldbusType.EtherNetIP, curSelectedDevice, true);
                        // The device-side list is built with the same EtherNetIP selection, then
                        // merged with the view model data by ApplyCurDataExTableInfoList before
                        // the download.
                        List<DataExTableInfo> dataExTableInfoList = ApplyCurDataExTableInfoList(dataExTableFromDevice, dataExTableDownloadInfoList, curSelectedDevice);
                        return DoDownloadDataExchangeTableForEthernetIP(curSelectedDevice, dataExTableInfoList);
                    }
                    catch (Exception)
                    {
                        // An exception while building, merging or downloading is reported as a
                        // data-transform format error in the Network error list. The list is then
                        // shown and the method returns false.
                        string caption = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string errorVariable = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR");
                        ErrorListManager.AddItem(ErrorListType.Network, ErrorListItemType.Error, errorVariable, caption, curNetworkNodeInfo.DeviceName, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Network);
                        return false;
                    }
                }
                else
                {
                    // No view model produced output, so the device-side list is downloaded as
                    // built.
                    List<DataExTableInfo> dataExTableFromDevice = null;
                    InitSpecificDataExchangeTableItem(ref dataExTableFromDevice, FieldbusType.EtherNetIP, curSelectedDevice, true);
                    return DoDownloadDataExchangeTableForEthernetIP(curSelectedDevice, dataExTableFromDevice);
                }
            }
            else
            {
                // Without node info there is no view model to ask, so the device-side list is
                // downloaded directly.
                List<DataExTableInfo> dataExTableFromDevice = null;
                InitSpecificDataExchangeTableItem(ref dataExTableFromDevice, FieldbusType.EtherNetIP, curSelectedDevice, true);
                return DoDownloadDataExchangeTableForEthernetIP(curSelectedDevice, dataExTableFromDevice);
            }
        }

        /// <summary>
        /// Sends a table list to a PLC and blocks the calling thread until the download-finished
        /// event reports. It returns true only for ResultStatus.Success, and returns false at once
        /// when the device is not a PLCDeviceBase.
        /// </summary>
        private bool DoDownloadDataExchangeTableForEthernetIP(IDevice curDevice, List<DataExTableInfo> inputData)
        {
            PLCDeviceBase curPLCDevice = curDevice as PLCDeviceBase;

            if (curPLCDevice == null)
            {
                return false;
            }

            // TrySetResult keeps the first reported result, and later events do not throw.
            var tcs = new TaskCompletionSource<bool>();
            Action<string, List<DataExTableInfo>, ResultStatus, FailureType> OnFinishDownloadDataExchangeTableEventHandler = delegate (string deviceId, List<DataExTableInfo> list, ResultStatus resultStatus, FailureType type)
            {
                tcs.TrySetResult(resultStatus == ResultStatus.Success);
            };
            // Both handlers are attached before the download call, so a completion raised during
            // the call is still seen. They are detached in finally, so repeated downloads do not
            // stack handlers.
            curPLCDevice.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent += CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
            curPLCDevice.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent += OnFinishDownloadDataExchangeTableEventHandler;
            try
            {
                // The device ID is passed in its string form.
                curPLCDevice.CommunicationProcessMgr.ExeControllerDownloadDataExchangeTable(((object)(curDevice.ID)).ToString(), inputData);

                // Task.Result blocks until the finish handler sets the result; no timeout is
                // applied.
                return tcs.Task.Result;
            }
            finally
            {
                curPLCDevice.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent -= OnFinishDownloadDataExchangeTableEventHandler;
                curPLCDevice.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent -= CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
            }
        }

        /// <summary>
        /// Downloads one PLC's data-exchange tables as part of a project download and records the
        /// outcome on the given DownloadItem. A non-PLC device returns at once, without logging.
        /// The device's mapped entry is created if missing and reset at the end through
        /// ClearAllMappedInfoValue. LabelDifferentStillExecuteIsChecked holds the caller's value
        /// only while this call runs.
        /// </summary>
        internal async Task DownloadDeviceEventForProjectDownloadAsync(IDevice selectedDeviceModel, DownloadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default(CancellationToken))
        {
            PLCDeviceBase plc = selectedDeviceModel as PLCDeviceBase;
            if (plc == null)
            {
                return;
            }
            LogService.Info((object)("[" + selectedDeviceModel.Name + "] - DataExTableUploadDownloadManager.DownloadDeviceEventForProjectDownloadAsync(): Started"));
            isCancelCommunicate = false;
            LabelDifferentStillExecuteIsChecked = labelDifferentStillExecuteIsChecked;
            UploadDownloadMappedDeviceDict upDownMapInfo;
            // Entries are keyed by the device ID as a string. An existing entry keeps its other
            // state, but its format flag is reset to true.
            if (NetworkNodeMappedInfoDict.TryGetValue(((object)((DeviceBase)plc).ID).ToString(), out upDownMapInfo))
            {
                upDownMapInfo.IsAllDataExDataFormatCorrect = true;
            }
            else
            {
                upDownMapInfo = new UploadDownloadMappedDeviceDict();
                NetworkNodeMappedInfoDict.Add(((object)((DeviceBase)plc).ID).ToString(), upDownMapInfo);
            }
            // With no DownloadItem nothing is downloaded, but the mapped state is still reset
            // below.
            if (dataExchangeTable != null)
            {
                upDownMapInfo.DownloadItem = dataExchangeTable;
                ErrorProcessor.Record("DownloadDeviceEventForProjectDownload: Start to download");
                // The status moves from Downloading to Success or Failure; on failure the
                // description carries the message returned by IsAllResultsSuccess.
                dataExchangeTable.SetStatus(DownloadStatus.Downloading);
                dataExchangeTable.Description = string.Empty;
                await ExeDownloadDeviceEventAsync(plc, upDownMapInfo, cancellationToken);
                ErrorProcessor.Record("DownloadDeviceEventForProjectDownloadAsync: End to download");
                string errMsg;
                // IsAllResultsSuccess reads the results ExeDownloadDeviceEventAsync left on
                // upDownMapInfo, so it must run before ClearAllMappedInfoValue wipes them.
                if (IsAllResultsSuccess(out errMsg, upDownMapInfo))
                {
                    dataExchangeTable.SetStatus(DownloadStatus.Success);
                }
                else
                {
                    dataExchangeTable.SetStatus(DownloadStatus.Failure);
                    dataExchangeTable.Description = errMsg;
                }
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
            // Uses the same ID string as the lookup above, so it resets the entry just used, along
            // with the shared label flag.
            ClearAllMappedInfoValue(((object)selectedDeviceModel.ID).ToString());
            LogService.Info((object)("[" + selectedDeviceModel.Name + "] - DataExTableUploadDownloadManager.DownloadDeviceEventForProjectDownloadAsync(): Ended"));
        }
    }
}
