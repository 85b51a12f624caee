/*
 * Downloads a PLC device's data exchange tables and records the outcome on the passed mapping
 * object, where the caller reads it afterwards. For any fieldbus other than CANopen, including
 * none, it builds the table items and starts the download on the device's communication manager.
 * It then waits on a completion source that either the finish event or the cancellation token
 * completes. For CANopen it gets the network from the open topology view or from a master-only
 * fallback, and checks the mode parameter and hardware configuration. It then either completes
 * through the simulator helper or uses the same event-and-wait pattern, with handlers attached
 * before each download and detached in finally blocks.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Network.Configuration
{
    internal partial class DataExTableUploadDownloadManager
    {
        /// <summary>
        /// 上傳和下載數據交換表，由 NetworkTopologyView操作
        /// </summary>
        /// <param name="upDownMapInfo"></param>
        internal async Task UploadDownloadDataExTableAsync(UploadDownloadMappedDeviceDict upDownMapInfo, FieldbusType? fieldbusType, CancellationToken cancellationToken)
        {
            // Only PLC devices own the communication manager and parameter settings used below, so
            // any other device type stops here with NotSupportedException.
            if (!(upDownMapInfo.ProjectDevice is PLCDeviceBase plcDevice))
            {
                throw new NotSupportedException();
            }

            // A null fieldbus type also takes this branch, so only an explicit CANopen request
            // reaches the CANopen synchronisation below.
            if (fieldbusType != FieldbusType.CANopen)
            {
                upDownMapInfo.IsExistCommonTable = true;
                // Resetting to the default pair gives a null success flag and a null list, which
                // stays in place if the download never finishes.
                upDownMapInfo.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>();
                var dataExInfo = this.InitAllDataExchangeTableItems(upDownMapInfo.ProjectDevice);
                // https://stackoverflow.com/questions/23972479/cancellation-token-cancel-async-methods
                var tcs = new TaskCompletionSource<bool>();
                // Cancelling the token moves the completion source to the canceled state, so the
                // await below throws TaskCanceledException instead of waiting forever; disposing
                // the registration at the end of the scope stops a later cancel from touching it.
                using var registration = cancellationToken.Register(() => tcs.TrySetCanceled());

                // Finish handler: it stores whether the result was Success plus one label per
                // finished item, built from fieldbus, master port and slave description, for
                // example fieldbus X, port 1, description N gives "[X].[1].[N]".
                void OnFinish(string deviceId, List<DataExTableInfo> dataExFinishItem, ResultStatus result, FailureType failureType)
                {
                    upDownMapInfo.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>(
                                                             result == ResultStatus.Success,
                                                             dataExFinishItem.Select(f => $"[{f.Fieldbus.ToString()}].[{f.DataExInfo.MasterPortNumber}].[{f.DataExInfo.SlaveNodeDescription}]")
                                                                             .ToList());

                    // TrySetResult rather than SetResult, so a finish event that arrives after
                    // cancellation does not throw.
                    tcs.TrySetResult(true);
                }

                // All four handlers are attached before the download starts, so a finish event
                // raised during the start call is not missed.
                plcDevice.CommunicationProcessMgr.OnDiffLabelNameEvent += CommunicationProcessMgr_Download_OnDiffLabelNameEvent;
                plcDevice.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent += CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                plcDevice.CommunicationProcessMgr.OnProgressDownloadDataExchangeTableEvent += CommunicationProcessMgr_OnProgressDownloadDataExchangeTableEvent;
                plcDevice.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent += OnFinish;

                try
                {
                    // The download is started with the device ID as text; the result only arrives
                    // through the finish event awaited next.
                    plcDevice.CommunicationProcessMgr.ExeControllerDownloadDataExchangeTable(upDownMapInfo.ProjectDevice.ID.ToString(), dataExInfo);
                    await tcs.Task;
                }
                finally
                {
                    // The finally block detaches every handler, in reverse order, even on
                    // cancellation or failure. Without it, handlers would build up on the device's
                    // shared communication manager and later downloads would complete stale
                    // completion sources.
                    plcDevice.CommunicationProcessMgr.OnFinishDownloadDataExchangeTableEvent -= OnFinish;
                    plcDevice.CommunicationProcessMgr.OnProgressDownloadDataExchangeTableEvent -= CommunicationProcessMgr_OnProgressDownloadDataExchangeTableEvent;
                    plcDevice.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent -= CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                    plcDevice.CommunicationProcessMgr.OnDiffLabelNameEvent -= CommunicationProcessMgr_Download_OnDiffLabelNameEvent;
                }
            }
            else
            {
                #region CANopen Master(AS-FCOPM) 的 Nodeialist 11bit 索引設定同步下載
                // 由於 NetworkTopoLogyViewModel 內有包含所有 Collection 數據, 所以需先將 Ethernet Tree Topology 版面開啟, 產生該 ViewModel 數據
                try
                {
                    // Stays false unless the mode and module checks below select a CANopen
                    // download, so a skipped CANopen step reads as "no table".
                    upDownMapInfo.IsExistCANOpenTable = false;
                    CANopenNetwork canOpenNetwork = null;
                    // The view model exists only after the topology view has been opened, hence
                    // the null-conditional access and the fallback below.
                    var topologyVM = this.networkTreeNodeManager.NetworkTopologyView?.NetworkTopologyViewModel;
                    var plcPara = plcDevice.ParameterSetting;
                    int cmd = (int)CanOpenBitIndex11Parameter.Mode;
                    // The mode parameter is read up front because its buffered text decides
                    // further down whether any CANopen download happens.
                    IParameterItem param = plcPara.GetParameterById(cmd.ToString(), true);

                    if (topologyVM is null || topologyVM.CANopenNetworkInfos is null)
                    {
                        // Without the topology data, a network holding only this PLC as master is
                        // built, with its name and the buffered backup device ID.
                        uint backupDeviceID = 0;
                        IParameterItem backupParam = plcPara.GetParameterById(((int)CanOpenBitIndex11Parameter.BackupDeviceId).ToString(), true);
                        // Empty backup text leaves the ID at 0. Non-numeric text makes
                        // Convert.ToUInt32 throw, which ends in the general catch below and the
                        // format error entry.
                        if (!string.IsNullOrEmpty(backupParam.BufferValueText))
                        {
                            backupDeviceID = Convert.ToUInt32(backupParam.BufferValueText);
                        }
                        canOpenNetwork = new CANopenNetwork();
                        canOpenNetwork.AddMaster(plcDevice.ID, backupDeviceID, plcDevice.Name);
                    }
                    else
                    {
                        canOpenNetwork = topologyVM.CANopenNetworkInfos;
                    }

                    // The download goes ahead only when the network's master is this device and a
                    // mode value has been buffered; otherwise the method ends with
                    // IsExistCANOpenTable false.
                    if (canOpenNetwork?.Master?.DeviceId?.ToString() == upDownMapInfo.ProjectDevice.ID.ToString() && !string.IsNullOrEmpty(param.BufferValueText))
                    {
                        string modeIndex = string.Empty;
                        // The buffered text is a display key whose mapped value is the mode index.
                        // An unknown key leaves it empty, and empty matches neither "2" nor "3",
                        // so no download runs.
                        if (param.ComboboxItem.ContainsKey(param.BufferValueText))
                        {
                            modeIndex = param.ComboboxItem[param.BufferValueText].ToString();
                        }

                        var pageKeyValue = param.ComboboxItem.FirstOrDefault();
                        // Without a hardware configuration node there is nothing to check the main
                        // rack against, so the CANopen step is skipped.
                        if (upDownMapInfo.ProjectDevice.FunctionNode.ContainsKey("HWCONFIG"))
                        {
                            var hardwareConfiguration = upDownMapInfo.ProjectDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                            var rack0 = hardwareConfiguration.NW_GetVirtualRackInfo_MainRack();
                            // When the main module has a function card manager, the card in slot 1
                            // must be the named module. Without a manager, the else branch below
                            // decides by mode alone.
                            if (rack0.MainDeviceModule.FunctionCardManager is not null)
                            {
                                var fcInfo = rack0.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(1);
                                // Only mode indexes "2" and "3" lead to a download, and only with
                                // the named module in slot 1.
                                if (fcInfo is not null && fcInfo.UserSelectItem.ModuleName == "AS-FCOPM" && (modeIndex == "2" || modeIndex == "3"))
                                {
                                    upDownMapInfo.IsExistCANOpenTable = true;
                                    upDownMapInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>();

                                    // #150982 - 因不存在實體設備，此部分直接在此處直接模擬，返回模擬成功
                                    // 應聯機存在實體設備時，進行 Toolbox/Uploaddownload_LineControl else _CommMng OnFinish 做法一致
                                    if (IsSimulator(plcDevice))
                                    {
                                        // On a simulator the result is completed at once through
                                        // the helper with Success, and the return ends the whole
                                        // method without touching the communication manager.
                                        FinishCANopenDownloadBySimulator(canOpenNetwork?.Master?.DeviceId, "0200.0093", ResultStatus.Success);
                                        return;
                                    }

                                    // https://stackoverflow.com/questions/23972479/cancellation-token-cancel-async-methods
                                    var tcs = new TaskCompletionSource<bool>();

                                    // Records success and a single label built from the settings'
                                    // REMODE constant, then releases the await.
                                    void OnFinish(object deviceId, string key, ResultStatus result)
                                    {
                                        upDownMapInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>((result == ResultStatus.Success),
                                                                                                                            new List<string>() { $"[{CANopenConfigSettingsInfo.REMODE}]" });
                                        tcs.TrySetResult(true);
                                    }

                                    // Here the cancellation registration is made before the
                                    // handler is attached; either order works because the
                                    // completion source is completed only through its Try methods.
                                    using var registration = cancellationToken.Register(() => tcs.TrySetCanceled());
                                    plcDevice.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent += OnFinish;
                                    try
                                    {
                                        plcDevice.CommunicationProcessMgr.ExeDownloadDataExchangeTableByCANopen(canOpenNetwork);
                                        await tcs.Task;
                                    }
                                    finally
                                    {
                                        // Detaching here stops this local handler from also
                                        // completing on the next CANopen download from the same
                                        // device.
                                        plcDevice.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent -= OnFinish;
                                    }
                                }
                            }
                            else if (modeIndex == "2" || modeIndex == "3")
                            {
                                upDownMapInfo.IsExistCANOpenTable = true;
                                upDownMapInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>();

                                // #150982 - 因不存在實體設備，此部分直接在此處直接模擬，返回模擬成功
                                // 應聯機存在實體設備時，進行 Toolbox/Uploaddownload_LineControl else _CommMng OnFinish 做法一致
                                if (IsSimulator(plcDevice))
                                {
                                    FinishCANopenDownloadBySimulator(canOpenNetwork?.Master?.DeviceId, "0200.0093", ResultStatus.Success);
                                    return;
                                }

                                // https://stackoverflow.com/questions/23972479/cancellation-token-cancel-async-methods
                                var tcs = new TaskCompletionSource<bool>();

                                void OnFinish(object deviceId, string key, ResultStatus result)
                                {
                                    upDownMapInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>((result == ResultStatus.Success),
                                                                                                                        new List<string>() { $"[{CANopenConfigSettingsInfo.REMODE}]" });
                                    tcs.TrySetResult(true);
                                }

                                using var registration = cancellationToken.Register(() => tcs.TrySetCanceled());
                                plcDevice.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent += OnFinish;
                                try
                                {
                                    plcDevice.CommunicationProcessMgr.ExeDownloadDataExchangeTableByCANopen(canOpenNetwork);
                                    await tcs.Task;
                                }
                                finally
                                {
                                    plcDevice.CommunicationProcessMgr.OnFinishDownloadByCANopenEvent -= OnFinish;
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown so the caller sees it as a cancel rather than as an
                    // error list entry from the catch below.
                    throw;
                }
                catch (Exception)
                {
                    // Any other exception in the CANopen branch is reported as a data format
                    // error rather than rethrown.
                    this.ErrorListManager.AddItem(ErrorListType.Errors,
                                                  ErrorListItemType.Error,
                                                  "CANopen " + Language.NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR,
                                                  Language.NWC_DataExTable,
                                                  upDownMapInfo.ProjectDevice.Name,
                                                  string.Empty);
                    // Brings the error list forward so the user sees the entry just added.
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Errors);
                }
                #endregion
            }
        }
    }
}
