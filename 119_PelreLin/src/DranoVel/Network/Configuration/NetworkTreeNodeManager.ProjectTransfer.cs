/*
 * Connects the network topology view and the project transfer flows to the data exchange tables in
 * DicDataExchangeInstances, whose keys are (device ID, port, fieldbus type). When the topology
 * view reports that a controller has gone online or offline, that change reaches the table view
 * models of the controller and of the modules whose MasterIdOfModule points at it. EtherNetIP lamp
 * updates reach only views that have already been created. For project download and upload, the
 * code builds per-device table lists, combines the pre-download checks, compares the tables with
 * the device and posts any mismatch to the network error list. The transfers themselves go to
 * dataExTableUploadDownloadManager, and saving and loading go through XML.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using Caliburn.Micro;

#endregion

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        #region Local Method
        /// <summary>
        /// Handle the SyncMonitorAdaptorInfoToDataExchangeTableEvent
        /// From networkTopologyViewModel to NetworkTreeNodeManager
        /// </summary>
        private void NetworkTopologyViewModel_SyncMonitorAdaptorInfoToDataExchangeTableEvent(NetworkNodeInfo updatedNodeInfo, List<KeyValuePair<string, int>> currentEIPDevIdPortList)
        {
            #region Modules

            // With no table instances, the device and child-module lookups are skipped and nothing
            // changes.
            if (DicDataExchangeInstances.Count > 0)
            {
                // The match compares the device ID's string form with DeviceId; if no device
                // matches or it is not a PLCDeviceBase, both the device info object and the
                // communication manager passed on below are null.
                PLCDeviceBase plcDevice = _projectDevices.Find(dev => string.Equals($"{dev.ID}", updatedNodeInfo.DeviceId)) as PLCDeviceBase;
                DeviceInfoObject deviceInfoObject = plcDevice?.ProgrammingProjectFunction.DeviceInfoObject;
                CommProcessManager plcCommProcessManager = plcDevice?.CommunicationProcessMgr;

                ObservableCollection<NetworkNodeInfo> behindModuleDevices = NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices;

                // Modules behind this controller carry its ID in MasterIdOfModule, and their
                // tables follow its online state. The query is deferred and runs again for every
                // key checked in the loop below.
                IEnumerable<NetworkNodeInfo> childNodes = behindModuleDevices?
                    .Where(item => item.MasterIdOfModule != null &&
                                   item.MasterIdOfModule == updatedNodeInfo.DeviceId);

                // Keys are taken when Item1 is the updated device or one of its child modules;
                // e.g. with keys (A,1,X) and (M,2,Y) and module M mastered by A, both keys are
                // picked when A changes.
                List<(string, int, FieldbusType)> dataExchangeKeys = new List<(string, int, FieldbusType)>();
                foreach (var item in DicDataExchangeInstances.Keys)
                {
                    if (string.Equals(item.Item1, updatedNodeInfo.DeviceId))
                    {
                        dataExchangeKeys.Add(item);
                    }
                    else if (childNodes != null && childNodes.Any(x => string.Equals(x.DeviceId, item.Item1)))
                    {
                        dataExchangeKeys.Add(item);
                    }
                }

                foreach (var dataExchangeKey in dataExchangeKeys)
                {
                    DataExchangeTableViewModel tableViewModel = GetDataExchangeTableViewModel(dataExchangeKey);
                    if (tableViewModel != null)
                    {
                        // Every selected table, including tables of child modules, gets the
                        // controller's communication manager and device info.
                        tableViewModel.OnlineModeTrigger(updatedNodeInfo.IsOnline, plcCommProcessManager, deviceInfoObject);

                        // Going online subscribes to the table's online status; going offline
                        // clears duplicate highlighting in the table's topology view and then
                        // unsubscribes.
                        if (updatedNodeInfo.IsOnline)
                        {
                            tableViewModel.OnlineStatusEvent += DataExchangeTableVM_OnlineStatusEvent;
                        }
                        else
                        {
                            var networkTopologyViewModel = GetDataExchangeNetworkTopologyViewModel(dataExchangeKey);
                            networkTopologyViewModel?.ClearHighlightDuplicate(null);
                            tableViewModel.OnlineStatusEvent -= DataExchangeTableVM_OnlineStatusEvent;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Upload Event After Pressed
        /// From main view to NetworkTreeNodeManager
        /// </summary>
        public Task NetworkTreeNodeManager_DataExTableUploadFromDeviceEventForProjectUploadAsync(IDevice inTargetDevice, UploadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default)
        {
            // The returned task comes straight from the upload/download manager, so errors and
            // cancellation surface through it.
            return dataExTableUploadDownloadManager.UploadDeviceEventForProjectUploadAsync(inTargetDevice, dataExchangeTable, labelDifferentStillExecuteIsChecked, cancellationToken);
        }

        /// <summary>
        /// Sync DataEx Table Simple Info To DiaDevice
        /// From projectDataExchange File Info and ignore table info
        /// </summary>
        public Tuple<bool?, string> NetworkTreeNodeManager_SyncDataExTableInfoForProjectDownload(object inTargetDeviceID)
        {
            // A null argument leaves targetDeviceID null, so only keys whose Item1 is null match
            // below and no PLC is found.
            string targetDeviceID = null;
            if (inTargetDeviceID != null)
            {
                targetDeviceID = inTargetDeviceID.ToString();
            }

            List<KeyValuePair<string, string>> dataexTableInfoList = new List<KeyValuePair<string, string>>();
            foreach (var key in DicDataExchangeInstances.Keys.Where(key => key.Item1 == targetDeviceID))
            {
                // The key joins device ID, port and fieldbus type with SLASH; for key ("5", 2,
                // EtherNetIP) the label is "Port 2 : EtherNetIP".
                string strDevID = $"{key.Item1}{SLASH}{key.Item2}{SLASH}{key.Item3.ToString()}";
                string valueFieldbusType = $"Port {key.Item2} : {key.Item3.ToString()}";
                KeyValuePair<string, string> pair = new KeyValuePair<string, string>(strDevID, valueFieldbusType);
                dataexTableInfoList.Add(pair);
            }

            PLCDeviceBase targetPLC = _projectDevices.OfType<PLCDeviceBase>()
                .FirstOrDefault(dev => dev.ID.ToString() == targetDeviceID);
            // The list is set even when empty, so a PLC without tables receives an empty list; if
            // no PLC matches, nothing is set.
            targetPLC?.SetDataExTableInfoList(dataexTableInfoList);
            var tableInfo = DicDataExchangeInstances.Where(item => item.Key.Item1 == targetDeviceID);

            // With no tables, or no table manager, the result stays (true, empty string).
            bool? ret = true;
            var warningMsg = string.Empty;
            if (tableInfo.Any())
            {
                foreach (var keyValuePair in tableInfo)
                {
                    var viewModel = GetDataExchangeTableViewModel(keyValuePair.Key);
                    if (viewModel != null)
                    {
                        if (viewModel.IDataExchangeTableManager != null)
                        {
                            bool? thisRet = viewModel.IDataExchangeTableManager.PreCheckForDownload(out var warningTextList);
                            // Because ?: binds looser than ||, false sticks once seen, null
                            // replaces true and is replaced only by false, and true is replaced by
                            // anything; e.g. results true, null, true give null, and true, null,
                            // false give false.
                            ret = ret.GetValueOrDefault() || (!thisRet.GetValueOrDefault() && ret == null) ? thisRet : ret;
                            // Each table's warnings are appended to warningMsg in the order the
                            // tables are visited.
                            warningMsg += warningTextList;
                        }
                    }
                }
            }

            return Tuple.Create<bool?, string>(ret, warningMsg);
        }

        /// <summary>
        /// Sync DataEx Table Online Information 
        /// From networkTopologyViewModel
        /// </summary>
        public IDataExTableInfo NetworkTreeNodeManager_SyncDataExTableOnlineInfoFromNW(object inTargetDeviceID)
        {
            // A new OnlineCheckInfo is made on every call; callers read the results through the
            // instance returned at the end.
            OnlineCheckInfo = new OnlineCheckInfo();

            string targetDeviceID = null;
            if (inTargetDeviceID != null)
            {
                targetDeviceID = inTargetDeviceID.ToString();

                OnlineCheckInfo.DeviceID = targetDeviceID;
            }

            IEnumerable<NetworkNodeInfo> behindModuleDevices = null;
            if (DicDataExchangeInstances.Count > 0)
            {
                ObservableCollection<NetworkNodeInfo> filterDevices = NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices;
                // string.Equals treats two nulls as equal, so with a null target ID the modules
                // whose MasterIdOfModule is null are selected.
                behindModuleDevices = filterDevices?
                    .Where(item => string.Equals(item.MasterIdOfModule, targetDeviceID));

                List<(string, int, FieldbusType)> dataExchangeKeys = new List<(string, int, FieldbusType)>();
                foreach (var item in DicDataExchangeInstances.Keys)
                {
                    if (string.Equals(item.Item1, targetDeviceID))
                    {
                        dataExchangeKeys.Add(item);
                    }
                    else if (behindModuleDevices != null && behindModuleDevices.Any(x => string.Equals(x.DeviceId, item.Item1)))
                    {
                        dataExchangeKeys.Add(item);
                    }
                }

                foreach (var dataExchangeKey in dataExchangeKeys)
                {
                    DataExchangeTableViewModel tableViewModel = GetDataExchangeTableViewModel(dataExchangeKey);
                    if (tableViewModel != null)
                    {
                        // The controller's communication manager is used for every key,
                        // child-module keys included.
                        CommProcessManager commProcessManager =
                            (_projectDevices.Find(dev => string.Equals($"{dev.ID}", targetDeviceID)) as
                                PLCDeviceBase)?.CommunicationProcessMgr;
                        // isConsistent comes from the table comparing its settings with those read
                        // through this manager.
                        bool isConsistent =
                            tableViewModel.IsTheSameConfigSettingFromDevice(commProcessManager);

                        // behindModuleDevices is only null when the topology view gives no device
                        // list. Then no child key can have been collected, and the lookup
                        // gives null.
                        var parentDeviceInfo = behindModuleDevices?.FirstOrDefault(x =>
                                string.Equals(x.DeviceId, dataExchangeKey.Item1));
                        // A key owned by a child module is recorded with false and the module's
                        // ControllerModule.Index. A key of the controller itself is recorded with
                        // true and 0. The error list below tells them apart by IsCPUorNIO and
                        // SlotNo.
                        if (parentDeviceInfo != null)
                        {
                            OnlineCheckInfo.Add(
                                new CheckData($"{dataExchangeKey.Item3.ToString()}"
                                    , $"{dataExchangeKey.Item2}"
                                    , false
                                    , parentDeviceInfo.ControllerModule.Index
                                    , isConsistent));
                        }
                        else
                        {
                            OnlineCheckInfo.Add(
                                new CheckData($"{dataExchangeKey.Item3.ToString()}"
                                    , $"{dataExchangeKey.Item2}"
                                    , true
                                    , 0
                                    , isConsistent));
                        }
                    }
                }
            }

            ObservableCollection<NetworkNodeInfo> topologyDevices = NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices;
            // If the target device is not in the topology, null is returned; then OnlineCheckInfo
            // has been filled but no difference check or error list entry follows.
            NetworkNodeInfo networkNodeInfo = topologyDevices?.FirstOrDefault(x => string.Equals(x.DeviceId, targetDeviceID));

            if (networkNodeInfo != null)
            {
                // The manager adds its own comparison of the node against OnlineCheckInfo before
                // IsConsistent is read.
                dataExTableUploadDownloadManager.IsDiffConfigFromDevice(networkNodeInfo, OnlineCheckInfo );
                #region Error List
                if (OnlineCheckInfo.IsConsistent == false)
                {
                    foreach (CheckData onlineCheckInfoCheckDataItem in OnlineCheckInfo.CheckList)
                    {
                        if (!onlineCheckInfoCheckDataItem.IsConsistent)
                        {
                            // The fieldbus type was stored as the enum's name string, and
                            // Enum.Parse turns it back into FieldbusType.
                            FieldbusType fieldbusType = (FieldbusType)Enum.Parse(typeof(FieldbusType), onlineCheckInfoCheckDataItem.FieldbusType);
                            string sourceDeviceName = String.Empty;
                            if (onlineCheckInfoCheckDataItem.IsCPUorNIO)
                            {
                                sourceDeviceName = networkNodeInfo.DeviceName;
                            }
                            else
                            {
                                // A module entry takes its name from the module behind the
                                // controller whose slot index equals SlotNo; if none matches, the
                                // name is empty.
                                sourceDeviceName =
                                    behindModuleDevices?.FirstOrDefault(x => x.ControllerModule.Index == onlineCheckInfoCheckDataItem.SlotNo)
                                        ?.DeviceName ?? string.Empty;
                            }

                            string displayName = DataHandling.GetDataExchangeTableDisplayName(sourceDeviceName, fieldbusType, onlineCheckInfoCheckDataItem.PortID);
                            // One warning is added for each inconsistent table, and the network
                            // error list layout is shown once after the loop.
                            string message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_FOR_ERROR_LIST_TABLE_IS_INCONSISTENT_WITH_THE_DEVICE_PLEASE_DOWNLOAD_IT_FIRST"), displayName);
                            string sourceSection = UIFrameworkManager.LanguageManager.GetString($"NWC_DataExTable");
                            string sourceDevice = sourceDeviceName;
                            UIFrameworkManager.ErrorListManager.AddItem(
                                ErrorListType.Network,
                                ErrorListItemType.Warning,
                                message,
                                sourceSection,
                                sourceDevice, "");
                        }
                    }

                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Network);
                }
                #endregion
                // The manager itself is returned as IDataExTableInfo, so the caller reads the
                // OnlineCheckInfo built above.
                return this;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// PreDownload Event After Pressed
        /// From main view to NetworkTreeNodeManager
        /// </summary>
        public Task NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForProjectDownloadAsync(IDevice inTargetDevice, DownloadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default)
        {
            return dataExTableUploadDownloadManager.DownloadDeviceEventForProjectDownloadAsync(inTargetDevice, dataExchangeTable, labelDifferentStillExecuteIsChecked, cancellationToken);
        }

        /// <summary>
        /// PreDownload ForEIP Event After Pressed CDM
        /// From main view to NetworkTreeNodeManager
        /// </summary>
        public bool NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForEIP(object inTargetDevice)
        {
            // An argument that is not an IDevice returns false without calling the manager.
            if (inTargetDevice is IDevice projDev)
            {
                NetworkNodeInfo networkNodeInfo = null;
                ObservableCollection<NetworkNodeInfo> devices = NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices;
                if (devices != null)
                {
                    // networkNodeInfo stays null when the topology gives no device list or no
                    // match, and that null is passed on as is.
                    networkNodeInfo = devices.FirstOrDefault(x => string.Equals(x.DeviceId, $"{projDev.ID}"));
                }
                return dataExTableUploadDownloadManager.PreDownloadDeviceEventForEthernetIP(projDev, networkNodeInfo);
            }
            return false;
        }

        private void NetworkTopologyViewModel_SyncEIPMSNSLampInfoToDataExchangeTableEvent(NetworkNodeInfo updatedNodeInfo, IDevice projDev, List<KeyValuePair<string, int>> currentEIPDevIdPortList)
        {
            // Only views that have already been created receive lamp updates.
            if (DicDataExchangeViewCreated.Count == 0)
            {
                return;
            }

            foreach (var pair in currentEIPDevIdPortList)
            {
                // Each pair gives a device ID and port, matched only against EtherNetIP keys.
                foreach (var kvp in DicDataExchangeViewCreated.Where(iter => iter.Key.Item1 == pair.Key && iter.Key.Item2 == pair.Value && iter.Key.Item3 == FieldbusType.EtherNetIP))
                {
                    NetworkTopologyViewModel networkTopologyViewModel = GetDataExchangeNetworkTopologyViewModel(kvp.Key);
                    // The lamp UI is updated only for topology view models marked as used for data
                    // exchange.
                    if( networkTopologyViewModel != null && networkTopologyViewModel.IsUsedForDataExchange)
                    {
                        networkTopologyViewModel.UpdateEIPMSNSLampUI(updatedNodeInfo, projDev);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// AppendDataExchangeTable
        /// </summary>
        public XElement AppendDataExchangeTable(object inTargetDeviceID)
        {
            // Every instance is written whatever inTargetDeviceID is; each AppendXml adds its
            // content under the shared root element.
            var xml = new XElement(DataExchangeTableOpenXMLTag.FILENAME);

            foreach (var item in DicDataExchangeInstances)
            {
                item.Value.AppendXml(xml);
            }

            return xml;
        }

        /// <summary>
        /// ParseDataExchangeTable: the counterpart of AppendDataExchangeTable; the saved tables are loaded
        /// into the instances. The device ID argument does not filter, as in AppendDataExchangeTable.
        /// </summary>
        public void ParseDataExchangeTable(object inTargetDeviceID, XElement xElement)
        {
            dataExTableSaveLoadManager.LoadDataExchangeTable(xElement);
        }

        /// <summary>
        /// Handle the RestoreDataExchangeInstanceEvent
        /// From Offline Mode/ Online Mode in Network Configuration.
        /// </summary>
        private void NetworkTopologyViewModel_RestoreDataExchangeInstanceEvent_CDM(DataExNetworkInfo dataExNetworkInfo, XElement projectDataExchange = null, bool needClear = false)
        {
            #region Modules
            // This check stands outside the try block, so a null argument reaches the caller
            // instead of being logged.
            if (dataExNetworkInfo == null)
                throw new ArgumentNullException(nameof(dataExNetworkInfo));
            try
            {
                // needClear drops the cached views and view models before the restore.
                if (needClear)
                {
                    _dataExchangeViewDict.Clear();
                    _dataExchangeViewModelDict.Clear();
                }

                // The devices connected for this fieldbus type, network line and master are
                // gathered. They are then restored with the master port, the line and the CANopen
                // network infos.
                var currentConnectIndustrialNetwork = NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableConnectedDeviceModel(dataExNetworkInfo.FieldbusType, dataExNetworkInfo.NetworkLine, dataExNetworkInfo.Master.DeviceId).ToList();
                RestoreDataExchangeInstance(dataExNetworkInfo.FieldbusType, currentConnectIndustrialNetwork, dataExNetworkInfo.MasterPortId, dataExNetworkInfo.NetworkLine, dataExNetworkInfo.CANopenNetworkInfos);

                if (projectDataExchange != null)
                {
                    // Saved table content is loaded only after the instances for this network have
                    // been restored.
                    dataExTableSaveLoadManager.LoadDataExchangeTable(projectDataExchange);
                }
            }
            catch (Exception e)
            {
                // Any exception thrown in the block, including one from a null topology view, is
                // written to the log and not rethrown.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_RESTORE_DATAEX_ERROR"), e);
            }
            #endregion
        }
    }
}
