/*
 * Downloads a PLC device's data exchange tables, taken from the network topology view, to the
 * device, and treats CANopen tables in a separate later step. The tables come from the device's
 * own topology node and from the nodes of non-dummy ASSCM or DVPEN02SL modules in its main rack.
 * Non-CANopen tables are merged into a full table set and handed to the device's communication
 * process manager. Each download waits on a TaskCompletionSource that the finish event or
 * cancellation completes, and the event handlers are removed in finally blocks. When nothing is
 * found, ExeClearDataExchangeTableFromDeviceAsync runs instead, for common tables and for CANopen.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Vfd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PelreLin.DranoVel.Network.Configuration
{
    partial class DataExTableUploadDownloadManager
    {
        #region Exe Download Device
        /// <summary>
        /// ExeDownloadDataExchangeTable.
        /// </summary>
        async Task ExeDownloadDeviceEventAsync(PLCDeviceBase curDevice, UploadDownloadMappedDeviceDict mappedDeviceDict, System.Threading.CancellationToken cancellationToken = default)
        {
            // Stays null when the topology view is missing or no node has this device's ID, which
            // is compared as a string with DeviceId.
            NetworkNodeInfo curDeviceNetworkNodeInfo = null;
            List<NetworkNodeInfo> coupleWithCurDeviceCTRNetworkNodeInfoList = new List<NetworkNodeInfo>();

            // If any link in this chain is null, no nodes are collected, and the method ends in
            // the clear branch at the bottom.
            var networkDeviceList = this.networkTreeNodeManager.NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices;
            if (networkDeviceList != null)
            {
                curDeviceNetworkNodeInfo = networkDeviceList.FirstOrDefault(x => x.DeviceId == curDevice.ID.ToString());

                // Devices without a "HWCONFIG" function node are not scanned for coupled modules,
                // so only their own node can supply tables.
                if (curDevice.FunctionNode.ContainsKey("HWCONFIG"))
                {
                    HardwareConfiguration hardwareConfiguration = curDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                    IVirtualRack virtualRackInfo = hardwareConfiguration.NW_GetVirtualRackInfo_MainRack();
                    // Only main-rack modules are examined. Null and dummy entries are skipped, and
                    // only ASSCM or DVPEN02SL modules are kept.
                    var nw_IControllerModuleBaseList = virtualRackInfo.ModuleLists.Where(x =>
                                                                                          {
                                                                                              return x != null && x.IsDummyModule == false && (x.IsASSCMModule || x.IsDVPEN02SLModule);
                                                                                          });
                    foreach (IControllerModuleBase module in nw_IControllerModuleBaseList)
                    {
                        //找出交握位址的設備
                        NetworkNodeInfo ctrNetworkNodeInfo = networkDeviceList.FirstOrDefault(x => x.ControllerModule?.ID == module.ID);

                        // A module that has no node in the topology adds nothing and raises no
                        // error.
                        if (ctrNetworkNodeInfo != null)
                        {
                            coupleWithCurDeviceCTRNetworkNodeInfoList.Add(ctrNetworkNodeInfo);
                        }
                    }
                }
            }

            // Started before any branch, so the clear paths also run with the loading decorator
            // shown.
            UIFrameworkManager.LoadingDecoratorManager.Start();
            mappedDeviceDict.ProjectDevice = curDevice;

            // Either source is enough. For example, with no own node but one coupled ASSCM node,
            // only that module's tables are downloaded.
            if ((curDeviceNetworkNodeInfo != null) || (coupleWithCurDeviceCTRNetworkNodeInfoList.Count > 0))
            {
                //要下載的峰節表
                var device = mappedDeviceDict.ProjectDevice as PLCDeviceBase ?? throw new System.NotSupportedException();
                // Typed as object because it holds both DataExTableInfo entries and CANopenNetwork
                // entries, which are split apart further down.
                List<object> dataExTableDownlaodInfoList = new List<object>();
                //取得"拓樸圖"中的交換表，並加到dataExTableDownlaodInfoList中
                if ((curDeviceNetworkNodeInfo != null) && !FindAllOfTheExistedDataExchangeTables(mappedDeviceDict, curDeviceNetworkNodeInfo, ref dataExTableDownlaodInfoList))
                {
                    // A false result from the finder ends the whole method, with no clear call and
                    // no CANopen step.
                    return;
                }

                //取得"交握位址設為此設備"的交換表。
                foreach (NetworkNodeInfo ctrNetworkNodeInfo in coupleWithCurDeviceCTRNetworkNodeInfoList)
                {
                    // Coupled nodes add their tables to the same list, and any single failure
                    // stops the whole method.
                    if (!FindAllOfTheExistedDataExchangeTables(mappedDeviceDict, ctrNetworkNodeInfo, ref dataExTableDownlaodInfoList))
                    {
                        return;
                    }
                }

                //step 1: 開始下載交換表.
                if (dataExTableDownlaodInfoList.Count > 0)
                {
                    //載設去同步
                    List<DataExTableInfo> dataExchangeTableInfoList = dataExTableDownlaodInfoList.OfType<DataExTableInfo>().ToList();
                    // If every collected entry is CANopen, no common download runs and the clear
                    // call in the else branch is made instead.
                    if (dataExchangeTableInfoList.Any())
                    {
                        mappedDeviceDict.IsExistCommonTable = true;
                        mappedDeviceDict.OnFinishResults_Common = default;
                        // Turns the event-based finish callback into something this method can
                        // await.
                        TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                        // Cancellation completes the task with false instead of throwing, so the
                        // await returns and the finally block still unsubscribes. The registration
                        // is disposed when this block's scope ends.
                        using var _ = cancellationToken.Register(() => tcs.TrySetResult(false));
                        // The lambda is kept in a local variable so the same delegate instance can
                        // be removed in finally.
                        Action<string, List<DataExTableInfo>, ResultStatus, FailureType> onFinished = (deviceId, list, resultStatus, type) =>
                         {
                             CommunicationProcessMgr_OnFinishDownloadDataExchangeTableEvent(deviceId, list, resultStatus, type);
                             // TrySetResult ignores a second completion, for example cancellation
                             // arriving after the finish event. The original handler runs first.
                             tcs.TrySetResult(resultStatus == ResultStatus.Success);
                         };

                        //step 2: 根據回來的交換表做分類；若是一般交換表，繼續做一般交換表到device的同步動作；若是RTC交換表，再做RTC交換表到device的同步動作。將結果訊息陸續放到mappedDevice中.
                        device.CommunicationProcessMgr.OnDiffLabelNameEvent += CommunicationProcessMgr_Download_OnDiffLabelNameEvent;
                        device.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent += CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                        device.CommunicationProcessMgr.OnProgressDownloadDataExchangeTableEvent += CommunicationProcessMgr_OnProgressDownloadDataExchangeTableEvent;
                        device.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent += onFinished;
                        try
                        {
                            //1. 初始化全交換表.
                            List<DataExTableInfo> allDataExTableList = InitAllDataExchangeTableItems(mappedDeviceDict.ProjectDevice);

                            //2. 將module_A的資料，覆蓋module_B的資料
                            var displayDataExTable = ApplyCurDataExTableInfoList(allDataExTableList, dataExchangeTableInfoList, curDevice);

                            //step 3: 開始區分下載的DataExchangeTable RTC/非RTC
                            device.CommunicationProcessMgr.ExeControllerDownloadDataExchangeTable(mappedDeviceDict.ProjectDevice.ID.ToString(), displayDataExTable);
                            // The boolean result is not read here. The await only holds this
                            // method until the finish event or cancellation arrives.
                            await tcs.Task;
                        }
                        catch (Exception)
                        {
                            // curDeviceNetworkNodeInfo is null when the tables came only from
                            // coupled controller modules; the device's own name is used then.
                            this.ErrorListManager.AddItem(UIFramework.Modules.ErrorList.ErrorListType.Table, UIFramework.Modules.ErrorList.ErrorListItemType.Exception, Language.NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR, Language.NWC_DataExTable, curDeviceNetworkNodeInfo?.DeviceName ?? curDevice.Name, string.Empty, null, null, null, null);
                            // Any exception from building, merging or downloading the tables is
                            // reported as a format error in the Table error list, and that list is
                            // then shown.
                            UIFrameworkManager.ErrorListManager.ShowLayout(UIFramework.Modules.ErrorList.ErrorListType.Table);
                        }
                        finally
                        {
                            // Runs on success, on cancellation and on exception, so handlers do
                            // not stay attached and fire again during a later download through the
                            // same manager.
                            device.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent -= onFinished;
                            device.CommunicationProcessMgr.OnProgressDownloadDataExchangeTableEvent -= CommunicationProcessMgr_OnProgressDownloadDataExchangeTableEvent;
                            device.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent -= CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                            device.CommunicationProcessMgr.OnDiffLabelNameEvent -= CommunicationProcessMgr_Download_OnDiffLabelNameEvent;
                        }
                    }
                    else
                    {
                        // Reached when the collected entries are only CANopen networks.
                        await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, cancellationToken);
                    }

                    //canopen 比較特別在後面額外處理。
                    var networkList = dataExTableDownlaodInfoList.Where(item => item is CANopenNetwork)?.ToList();
                    // The CANopen step runs even after a caught failure in the common download.
                    if (networkList?.Count > 0)
                    {
                        try
                        {
                            mappedDeviceDict.IsExistCANOpenTable = true;
                            mappedDeviceDict.OnFinishResults_CANOpen = default;
                            // Only the first CANopenNetwork in the list is downloaded.
                            CANopenNetwork canOpenCoNetwork = networkList.OfType<CANopenNetwork>().FirstOrDefault();

                            //因為暫時沒有準備模擬器做canopen通訊，所以這邊直接塞一個結果回去
                            if (this.IsSimulator(curDevice))
                            {
                                // On a simulator nothing is sent. The finish path is called
                                // directly with a fixed code string and the default ResultStatus.
                                this.FinishCANopenDownloadBySimulator(curDevice.ID, "0200.0093", default(ResultStatus));
                            }
                            else
                            {
                                // Same await pattern as the common download: cancellation yields
                                // false, and the handler is removed in finally.
                                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                                using var _ = cancellationToken.Register(() => tcs.TrySetResult(false));
                                Action<object, string, ResultStatus> onFinished = (object deviceId, string errorCode, ResultStatus resultStatus) =>
                                {
                                    CommunicationProcessMgr_OnFinishDownloadByCANopenEvent(deviceId, errorCode, resultStatus);
                                    tcs.TrySetResult(resultStatus == ResultStatus.Success);
                                };
                                device.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent += onFinished;
                                try
                                {
                                    device.CommunicationProcessMgr.ExeDownloadDataExchangeTableByCANopen(canOpenCoNetwork);
                                    // Waits until OnFinishDownloadByCANopenEvent fires or the
                                    // token is cancelled.
                                    await tcs.Task;
                                }
                                finally
                                {
                                    device.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent -= onFinished;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Same error entry as for common tables, prefixed with "CANopen ".
                            this.ErrorListManager.AddItem(UIFramework.Modules.ErrorList.ErrorListType.Table, UIFramework.Modules.ErrorList.ErrorListItemType.Exception, "CANopen " + Language.NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR, Language.NWC_DataExTable, curDeviceNetworkNodeInfo?.DeviceName ?? curDevice.Name, string.Empty, null, null, null, null);
                            UIFrameworkManager.ErrorListManager.ShowLayout(UIFramework.Modules.ErrorList.ErrorListType.Table);
                        }
                    }
                    else
                    {
                        //清一下DVPACM module上面的資料。
                        await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, FieldbusType.CANopen, cancellationToken);
                    }
                }
                else
                {
                    // Nodes exist but yielded no tables: ExeClearDataExchangeTableFromDeviceAsync
                    // is called for common tables, then for CANopen.
                    await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, cancellationToken);
                    await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, FieldbusType.CANopen, cancellationToken);
                }
            }
            else
            {
                // No own node and no coupled module nodes were found: the same two calls are made.
                await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, cancellationToken);
                await ExeClearDataExchangeTableFromDeviceAsync(mappedDeviceDict, FieldbusType.CANopen, cancellationToken);
            }
        }

        /// <summary>
        /// Returns false when the device's Communication is not a PlcCommunication or has no
        /// CommgrSetup. Otherwise the answer comes from the commgr helper, judged by the setup's
        /// driver name.
        /// </summary>
        private bool IsSimulator(PLCDeviceBase projectDevice)
        {
            IModbusCommgrSetup iModbusCommgrSetup = (projectDevice.Communication as PlcCommunication)?.CommgrSetup;
            if (iModbusCommgrSetup == null)
            {
                return false;
            }

            return iModbusCommgrSetup.CommgrHelper.IsSimulator(iModbusCommgrSetup.SetupData.DriverName);
        }
        #endregion
    }
}
