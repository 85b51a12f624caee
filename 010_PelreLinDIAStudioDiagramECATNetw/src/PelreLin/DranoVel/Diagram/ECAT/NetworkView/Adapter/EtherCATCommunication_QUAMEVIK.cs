/*
 * Adapts a QUAMEVIK EtherCAT network to the IEtherCATCommunication contract and hands all bus work
 * to an IEtherCATQuamevikCommunicationNotify callback: scanning slaves and reading or writing CoE
 * object dictionary entries. Parameter uploads and downloads first pick either one slave or, when
 * the master node's id is passed, every slave in station-address order.
 * QuamevikEcatParameterDataPackage then turns each slave's parameter list into an
 * ObjectDictionaryArg. Reads store the converted values back into the slave's parameter objects,
 * and writes collect per-item failures. Each long operation runs a background watcher that turns
 * the caller's cancel flag into a stop notification, and a finally block stops that watcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionaryBrowser;
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using Logger = SolsaVel.Common.Logger;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter
{
    /// <summary>
    /// Does no bus I/O itself; every scan, object dictionary transfer and stop request goes through
    /// the notify callback passed to the constructor.
    /// </summary>
    public class EtherCATCommunication_QUAMEVIK : IEtherCATCommunication
    {
        /// <summary>
        /// Holds the parameter source: the master node decides whether a node id means one slave or
        /// all slaves, and each slave's Parameter.ParameterList supplies the entries to transfer.
        /// </summary>
        private readonly Network_QUAMEVIK _network;
        /// <summary>
        /// Callback that performs the actual communication and returns scan data or per-item object
        /// dictionary results.
        /// </summary>
        private IEtherCATQuamevikCommunicationNotify _etherCATQuamevikCommunicationNotify;

        public EtherCATCommunication_QUAMEVIK(PelreLin.DranoVel.Network.EtherCAT.Network network, IEtherCATQuamevikCommunicationNotify etherCATCommunicationQuamevik)
        {
            // The network is used through its Network_QUAMEVIK members (MasterNode, Slaves), so the
            // parameter methods depend on this cast succeeding.
            _network = network as Network_QUAMEVIK;
            _etherCATQuamevikCommunicationNotify = etherCATCommunicationQuamevik;
        }

        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Signals the watcher loop below to end once scanning returns; the finally block
            // cancels it on both the success path and the failure path.
            var cancellationTokenSource = new CancellationTokenSource();
            // Watcher: checks the shared cancel flag every 300 ms and, the first time it is set,
            // raises a single Scan stop notification and exits. Once the token is cancelled, it
            // ends after at most one more sleep.
            Task.Run(() =>
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    if (isTaskCanceled.Value)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.Scan);
                        return;
                    }

                    Thread.Sleep(300);
                }
            }, cancellationTokenSource.Token);
            try
            {
                (var result, var errMsg, var scanInfos) = _etherCATQuamevikCommunicationNotify.RaiseNotify_ScanEvent();
                // The callback reports success as result 1; any other value returns its error
                // message and builds no view models.
                if (result != 1) return MyResult<IEnumerable<Scan_VM>>.Failure(errMsg);
                var scanVMs = new List<Scan_VM>();
                foreach (var slave in scanInfos)
                {
                    var scanVM = new Scan_VM(slave);
                    foreach (var module in slave.Modules)
                    {
                        var moduleInformation = new ScanModuleInfo.Module { ModuleIdent = module.ModuleIdent, SlotIndex = module.SlotIndex };
                        // Modules whose ident is 0 get no Scan_VM_Module, so a slave can end up
                        // with fewer modules than it reported.
                        if (moduleInformation.ModuleIdent == 0) continue;
                        // Every module of a slave is paired with an EsiDevice built from that
                        // slave's vendor id, product code and revision number, not from module
                        // data.
                        var esiDevice = new EsiDevice { VendorId = slave.VendorId, ProductCode = slave.ProductCode, RevisionNo = slave.RevisionNo };
                        scanVM.Modules.Add(new Scan_VM_Module(moduleInformation, esiDevice));
                    }
                    scanVMs.Add(scanVM);
                }
                return MyResult<IEnumerable<Scan_VM>>.OK(scanVMs);
            }
            finally
            {
                cancellationTokenSource.Cancel();
            }
        }

        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            // 因為UI功能的Project 讀寫都只做寫入UI，而沒有讀到PLC, 故Communication不需實作UploadUiProject() / DownloadProject()
            throw new NotSupportedException();
        }
        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            // 因為UI功能的Project 讀寫都只做寫入UI，而沒有讀到PLC, 故Communication不需實作UploadUiProject() / DownloadProject()
            throw new NotSupportedException();
        }
        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var isFinishedToken = new CancellationTokenSource();
            // Same watcher pattern as in ScanSlaves, but it raises a Parameter stop notification
            // so that the callback aborts the object dictionary transfer.
            Task.Run(() =>
            {
                while (!isFinishedToken.IsCancellationRequested)
                {
                    if (isTaskCanceled.Value)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.Parameter);
                        return;
                    }

                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            // Every failing return below assigns this variable first, because the finally block
            // reads it to decide whether to log an upload error.
            var result = MyResult.OK();
            try
            {
                descriptionNotify?.Invoke(Message.UploadingCoeObjectDictionary);
                progressNotify?.Invoke(0);
                // Without a master module, nothing is read and no slave is looked up.
                if (!this._network.MasterNode.IsMasterModuleExists)
                {
                    result = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return result;
                }
                var objectDictionaryArgs = new List<ObjectDictionaryArg>();
                // Any id other than the master's selects one slave. The master's own id means
                // upload from every slave.
                if (nodeId != this._network.MasterNode.Id)
                {
                    var slave = this._network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        result = MyResult.Failure(Message.CannotFindSlave);
                        return result;
                    }
                    // true asks for read packaging: entries that are not write-only, with no data
                    // attached.
                    var requestItems = QuamevikEcatParameterDataPackage(slave, true);
                    if (!requestItems.Result)
                    {
                        result = MyResult.Failure(requestItems.ErrorMessage);
                        return result;
                    }
                    objectDictionaryArgs.Add(requestItems.ReturnValue);
                }
                else
                {
                    // Slaves are visited by ascending station address. The first slave whose
                    // packaging fails stops the whole upload before any communication starts.
                    foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        var requestItems = QuamevikEcatParameterDataPackage(slave, true);
                        if (!requestItems.Result)
                        {
                            result = MyResult.Failure(requestItems.ErrorMessage);
                            return result;
                        }
                        objectDictionaryArgs.Add(requestItems.ReturnValue);
                    }
                }
                // Fails with NoAnyItemToDownload when no slave was packaged, for example when the
                // master is chosen on a network without slaves.
                if (!objectDictionaryArgs.Any() || !objectDictionaryArgs.Select(x => x.ObjectDictionaryItems).Any())
                {
                    result = MyResult.Failure(Message.NoAnyItemToDownload);
                    return result;
                }

                foreach (var objectDictionaryArg in objectDictionaryArgs)
                {
                    // 開始通訊前，先檢測取消標籤的有效性，避免底層已進行過Abort，又執行通訊導致錯誤發生。
                    if (isTaskCanceled.Value)
                    {
                        // Returns the result as it stands, and the remaining slaves are not read.
                        return result;
                    }

                    var parameterCommunicationResults = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(objectDictionaryArg);
                    foreach (var parameterCommunicationResult in parameterCommunicationResults)
                    {
                        // Only Failed items are skipped without a message; every other outcome is
                        // treated as data to apply.
                        if (parameterCommunicationResult.CommuncationResult != CommuncationResult.Failed)
                        {
                            // Matches on Index only and takes the first parameter with that index;
                            // sub-entries are resolved in the next step.
                            var paramInfo = objectDictionaryArg.Slave.Parameter.ParameterList.FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index);
                            if (paramInfo == null)
                            {
                                // Builds the key as hex index plus three-digit subindex, for
                                // example index 0x6040 with subindex 1 gives "0x6040:001"; the
                                // item is then skipped with a warning.
                                var message = string.Format(Message.CannotFindCoEObjectDictionary, objectDictionaryArg.Slave.Information.StationAddress.ToString()
                                    , "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" + parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                                Logger.Log.Write(Level.Warning, message);
                                continue;
                            }
                            var paramInfoForValue = paramInfo;
                            // A subindex of 0 writes to the top-level parameter. A non-zero
                            // subindex must match a ParameterSubInfo with the same index and
                            // subindex.
                            if (parameterCommunicationResult.ObjectDictionaryItem.SubIndex != 0)
                            {
                                var paramInfoSub = paramInfo.ParameterSubInfo.FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index && x.SubIndex == parameterCommunicationResult.ObjectDictionaryItem.SubIndex);
                                if (paramInfoSub == null)
                                {
                                    var message = string.Format(Message.CannotFindCoEObjectDictionary, objectDictionaryArg.Slave.Information.StationAddress.ToString()
                                        , "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" + parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                                    Logger.Log.Write(Level.Warning, message);
                                    continue;
                                }
                                paramInfoForValue = paramInfoSub;
                            }

                            // Converts the raw bytes returned by the callback into the parameter's
                            // value representation; Data is expected to be a byte array here.
                            var valueResult = paramInfoForValue.GetValueByCommunicationValue((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data);

                            if (!valueResult.Result)
                            {
                                var readValue = ((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data).ByteArrayToHexString();
                                // Short key when the entry has subindex 0 and no sub entries, for
                                // example "0x1000". Otherwise the full key, for example
                                // "0x1018:002".
                                var cooIndex = (paramInfoForValue.SubIndex == 0 && paramInfoForValue.ParameterSubInfo.Count == 0)
                                               ? "0x" + paramInfoForValue.Index.ToString("X")
                                               : "0x" + paramInfoForValue.Index.ToString("X") + ":" + paramInfoForValue.SubIndex.ToString("000");
                                var message = string.Format(Message.SetCoEObjectDictionaryValueFailed, objectDictionaryArg.Slave.Information.StationAddress.ToString(), cooIndex, readValue);
                                Logger.Log.Write(Level.Warning, message);
                                // A failed conversion clears the stored value and logs the raw
                                // data in hex instead of keeping the old value.
                                paramInfoForValue.Value = null;
                            }
                            else
                            {
                                paramInfoForValue.Value = valueResult.ReturnValue;
                            }
                        }
                    }
                }
                progressNotify?.Invoke(100);
                // Per-item lookup and conversion problems only produce warnings, so a completed
                // loop always reports success.
                return MyResult.OK();
            }
            finally
            {
                // Stops the watcher whichever way the method leaves, so it cannot raise a stop
                // notification for a finished operation.
                isFinishedToken.Cancel();
                if (!result.Result)
                {
                    Logger.Log.Write(Level.Error, Message.UploadFailed + Environment.NewLine + result.ErrorMessage);
                }
            }
        }
        public MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var isFinishedToken = new CancellationTokenSource();
            // Watcher identical to the one in UploadParameter: it polls the cancel flag every 300
            // ms and raises one Parameter stop notification.
            Task.Run(() =>
            {
                while (!isFinishedToken.IsCancellationRequested)
                {
                    if (isTaskCanceled.Value)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.Parameter);
                        return;
                    }

                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            // Starts as OK. Per-slave write failures below turn it into a failure, and the finally
            // block logs it when it is not OK.
            var result = MyResult.OK();
            try
            {
                descriptionNotify?.Invoke(Message.DownloadingCoeObjectDictionary);
                progressNotify?.Invoke(0);
                if (!this._network.MasterNode.IsMasterModuleExists)
                {
                    result = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return result;
                }
                var objectDictionaryArgs = new List<ObjectDictionaryArg>();
                if (nodeId != this._network.MasterNode.Id)
                {
                    var slave = this._network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        result = MyResult.Failure(Message.CannotFindSlave);
                        return result;
                    }
                    // false asks for write packaging: entries that are not read-only, non-string,
                    // with a non-empty value converted to communication bytes.
                    var requestItems = QuamevikEcatParameterDataPackage(slave, false);
                    if (!requestItems.Result)
                    {
                        result = MyResult.Failure(requestItems.ErrorMessage);
                        return result;
                    }
                    objectDictionaryArgs.Add(requestItems.ReturnValue);
                }
                else
                {
                    foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        // A value that cannot be converted on any slave aborts the download before
                        // any slave is written.
                        var requestItems = QuamevikEcatParameterDataPackage(slave, false);
                        if (!requestItems.Result)
                        {
                            result = MyResult.Failure(requestItems.ErrorMessage);
                            return result;
                        }
                        objectDictionaryArgs.Add(requestItems.ReturnValue);
                    }
                }
                if (!objectDictionaryArgs.Any() || !objectDictionaryArgs.Select(x => x.ObjectDictionaryItems).Any())
                {
                    result = MyResult.Failure(Message.NoAnyItemToDownload);
                    return result;
                }

                foreach (var objectDictionaryArg in objectDictionaryArgs)
                {
                    // 開始通訊前，先檢測取消標籤的有效性，避免底層已進行過Abort，又執行通訊導致錯誤發生。
                    if (isTaskCanceled.Value)
                    {
                        // Stops before any further slave is written; slaves already processed keep
                        // what was written.
                        return result;
                    }

                    // Item-level write failures are collected per slave and make the returned
                    // result a failure, while the remaining slaves are still written.
                    var parameterCommunicationResults = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(objectDictionaryArg);
                    // Failed items become keys such as "0x6060:000", one per item the callback
                    // reported as Failed.
                    var failedItems = parameterCommunicationResults
                        .Where(x => x.CommuncationResult == CommuncationResult.Failed)
                        .Select(x => "0x" + x.ObjectDictionaryItem.Index.ToString("X") + ":" + x.ObjectDictionaryItem.SubIndex.ToString("000"))
                        .ToList();
                    if (failedItems.Any())
                    {
                        var errorMessage = objectDictionaryArg.Slave.Information.StationAddress.ToString() + ": " + string.Join(", ", failedItems);
                        // The first failing slave creates the error, and each later one is
                        // appended on a new line, for example "2: 0x6040:000" followed by "3:
                        // 0x6060:000, 0x607A:000".
                        result = result.Result ? MyResult.Failure(errorMessage) : MyResult.Failure(result.ErrorMessage + Environment.NewLine + errorMessage);
                    }
                }
                progressNotify?.Invoke(100);
                // Returns the accumulated failure when any item failed. Otherwise it returns a
                // fresh OK.
                return result.Result ? MyResult.OK() : result;
            }
            finally
            {
                isFinishedToken.Cancel();
                if (!result.Result)
                {
                    Logger.Log.Write(Level.Error, Message.DownloadFailed + Environment.NewLine + result.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Builds the request for one slave from its parameter list. isRead chooses the Read or
        /// Write action and the filter for each entry. Reads carry no data, while writes carry each
        /// entry's value converted to communication bytes. Returns a failure naming the slave and
        /// entry as soon as one write value cannot be converted.
        /// </summary>
        public MyResult<ObjectDictionaryArg> QuamevikEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead)
        {
            var objectDictionaryArg = new ObjectDictionaryArg
            {
                Id = slave.Id,
                Slave = slave
            };
            var objectDictionaryItems = new List<ObjectDictionary>();
            // The list is attached before it is filled, so the items added below are already part
            // of the returned argument.
            objectDictionaryArg.ObjectDictionaryItems = objectDictionaryItems;
            objectDictionaryArg.CommuncationAction = isRead ? ParameterAction.Read : ParameterAction.Write;

            foreach (var param in slave.Parameter.ParameterList)
            {
                // An item is built for every parameter but is added only when that parameter
                // passes the read or write filter.
                var objectDictionaryItem = new ObjectDictionary
                {
                    Name = param.Name,
                    Index = param.Index,
                    SubIndex = param.SubIndex,
                    BitSize = param.BitSize
                };
                if (isRead)
                {
                    // Read filter: enabled, not write-only, and type not containing "ARRAY". ARRAY
                    // parameters are therefore never read as a whole.
                    if (param.IsEnabled && (param.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.Write)
                                        && !param.Type.Contains("ARRAY"))
                    {
                        objectDictionaryItems.Add(objectDictionaryItem);
                    }
                    // Sub entries are filtered on their own, so a parent excluded for being an
                    // ARRAY can still have its individual sub entries read.
                    foreach (var paramSubInfo in param.ParameterSubInfo)
                    {
                        if (paramSubInfo.IsEnabled && (paramSubInfo.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.Write)
                                                   && !paramSubInfo.Type.Contains("ARRAY"))
                        {
                            var subObjectDictionaryItem = new ObjectDictionary
                            {
                                Name = paramSubInfo.Name,
                                Index = paramSubInfo.Index,
                                SubIndex = paramSubInfo.SubIndex,
                                BitSize = paramSubInfo.BitSize
                            };
                            objectDictionaryItems.Add(subObjectDictionaryItem);
                        }
                    }
                }
                else
                {
                    // Write filter: enabled, not read-only, not ARRAY or STRING, and a non-empty
                    // value. Parameters without a value are left out rather than written as empty.
                    if (param.IsEnabled && (param.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.Read)
                                        && !param.Type.Contains("ARRAY") && !param.Type.Contains("STRING") 
                                        && !string.IsNullOrEmpty(param.Value))
                    {
                        // Converts the stored value text to the bytes sent on the bus. A failure
                        // ends the packaging for this slave with no partial result.
                        var valueResult = param.GetCommunicationValue(param.Value);
                        if (!valueResult.Result)
                        {
                            // Same key format as in the upload messages, for example "0x1000" for
                            // a plain entry or "0x1018:002" otherwise.
                            var cooIndex = (param.SubIndex == 0 && param.ParameterSubInfo.Count == 0)
                                           ? "0x" + param.Index.ToString("X")
                                           : "0x" + param.Index.ToString("X") + ":" + param.SubIndex.ToString("000");
                            return MyResult<ObjectDictionaryArg>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(), cooIndex));
                        }

                        objectDictionaryItem.Data = valueResult.ReturnValue;
                        objectDictionaryItems.Add(objectDictionaryItem);
                    }

                    // Sub entries of a parameter use the same write filter and conversion as their
                    // parent, checked independently of whether the parent was included.
                    foreach (var paramSubInfo in param.ParameterSubInfo)
                    {
                        if (paramSubInfo.IsEnabled && (paramSubInfo.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.Read)
                                                   && !paramSubInfo.Type.Contains("ARRAY") && !paramSubInfo.Type.Contains("STRING") 
                                                   && !string.IsNullOrEmpty(paramSubInfo.Value))
                        {
                            var subObjectDictionaryItem = new ObjectDictionary
                            {
                                Name = paramSubInfo.Name,
                                Index = paramSubInfo.Index,
                                SubIndex = paramSubInfo.SubIndex,
                                BitSize = paramSubInfo.BitSize
                            };
                            // The first sub-entry value that cannot be converted discards
                            // everything collected for this slave, including entries of earlier
                            // parameters.
                            var valueResult = paramSubInfo.GetCommunicationValue(paramSubInfo.Value);
                            if (!valueResult.Result)
                            {
                                var cooIndex = (paramSubInfo.SubIndex == 0 && paramSubInfo.ParameterSubInfo.Count == 0)
                                               ? "0x" + paramSubInfo.Index.ToString("X")
                                               : "0x" + paramSubInfo.Index.ToString("X") + ":" + paramSubInfo.SubIndex.ToString("000");
                                return MyResult<ObjectDictionaryArg>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(), cooIndex));
                            }

                            subObjectDictionaryItem.Data = valueResult.ReturnValue;
                            objectDictionaryItems.Add(subObjectDictionaryItem);
                        }
                    }
                }

            }
            // May return an argument with an empty item list when no entry passes the filters; the
            // callers still send it.
            return MyResult<ObjectDictionaryArg>.OK(objectDictionaryArg);
        }
    }
}
