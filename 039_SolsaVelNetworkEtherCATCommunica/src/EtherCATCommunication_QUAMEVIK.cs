/*
 * Connects a QUAMEVIK EtherCAT network model to a notify interface that carries the bus traffic:
 * it scans slaves, uploads CoE object-dictionary values into each slave's parameter list, and
 * downloads those values back to the devices. Upload and download follow the same path. A watcher
 * task polls the cancel flag and raises a stop request. The target node picks one slave, or every
 * slave in station-address order. QuamevikEcatParameterDataPackage turns each slave's parameters
 * into a read or write package, and each package is sent in turn through
 * RaiseNotify_ObjectDictionary. Each finally block cancels the watcher so it ends with the call,
 * and a small gzip helper compresses and expands byte arrays in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.IO.Compression;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Communication.EtherCAT;


namespace SolsaVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Network的通訊功能，會有一個和Project溝通的窗口(進行上下線)
    /// </summary>
    public class EtherCATCommunication_QUAMEVIK: IEtherCATCommunication
    {
        /// <summary>
        /// Network model whose master node and slave list choose which parameters are packaged. The
        /// constructor fills it with an `as` cast, so a network of any other type leaves this null,
        /// and the parameter methods then fail when they first read MasterNode.
        /// </summary>
        private readonly Network_QUAMEVIK _network;
        /// <summary>
        /// Receives every bus request (scan, object-dictionary read or write, stop), so all device
        /// traffic of this class goes through this one object.
        /// </summary>
        private IEtherCATQuamevikCommunicationNotify _etherCATQuamevikCommunicationNotify;

        /// <summary>
        ///  Network的通訊功能，會有一個和Project溝通的窗口(進行上下線)
        /// </summary>
        public EtherCATCommunication_QUAMEVIK(Network network, IEtherCATQuamevikCommunicationNotify etherCATCommunicationQuamevik)
        {
            // Precondition: the network passed in must be a Network_QUAMEVIK, or this field stays
            // null.
            this._network = network as Network_QUAMEVIK;
            _etherCATQuamevikCommunicationNotify = etherCATCommunicationQuamevik;
        }

        /// <summary>
        /// Network Communication掃描Node
        /// </summary>
        /// <param name="progressNotify"> 進度顯示 </param>
        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // 監控Task是否取消
            var isFinishedToken = new CancellationTokenSource();
            // Background watcher that checks the shared cancel flag every 300 ms. When the flag is
            // set, it asks the notify side to stop the scan and then exits at once. The finally
            // block below cancels the token so the watcher also ends after a normal return.
            Task.Run(() =>
            {
                // The loop only ends when the scan finishes (the token is cancelled) or the user
                // cancels, so a scan call that never returns keeps this watcher alive as well.
                while (isFinishedToken.IsCancellationRequested == false)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.Scan);
                        //依MS-X通訊限制，不可等待REPLY，直接結束
                        return;
                    }
                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            try
            {
                // One blocking call does the whole scan. It returns a status code, an error text
                // and the raw slave list, and any status other than 1 is reported as a failure
                // carrying that text.
                var (scanResult, scanErrorMessage, scanInfos) = _etherCATQuamevikCommunicationNotify.RaiseNotify_ScanEvent();
                if (scanResult != 1)
                {
                    return MyResult<IEnumerable<Scan_VM>>.Failure(scanErrorMessage);
                }

                var scaninfos = new List<Scan_VM>();

                // Each raw slave becomes one Scan_VM, and its modules are attached below it in the
                // order the scan reported them.
                foreach (var slave in scanInfos)
                {
                    var scaninfo = new Scan_VM(slave);

                    foreach (var module in slave.Modules)
                    {
                        var moduleinfo = new ScanModuleInfo.Module
                        {
                            ModuleIdent = module.ModuleIdent,
                            SlotIndex = module.SlotIndex
                        };

                        // Module slots whose ModuleIdent is zero are not added, so a slave whose
                        // slots are all zero yields a Scan_VM with no modules.
                        if (moduleinfo.ModuleIdent != 0)
                        {
                            // Each module is tied to its parent slave's vendor, product code and
                            // revision, not to values of its own.
                            var esiDevice = new EsiDevice
                            {
                                VendorId = slave.VendorId,
                                ProductCode = slave.ProductCode,
                                RevisionNo = slave.RevisionNo
                            };

                            scaninfo.Modules.Add(new Scan_VM_Module(moduleinfo, esiDevice));
                        }
                    }

                    scaninfos.Add(scaninfo);
                }

                return MyResult<IEnumerable<Scan_VM>>.OK(scaninfos);
            }
            finally
            {
                // Runs on every exit path, including the failure return and exceptions, so the
                // watcher loop always stops with the scan.
                isFinishedToken.Cancel();
            }
        }

        /// <summary>
        /// This master keeps the UI project on the PC side only: no project upload or download.
        /// </summary>
        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            // Always throws NotSupportedException; callers must not offer this operation for this
            // master.
            throw new NotSupportedException();
        }

        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            // Project download is also unsupported and always throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 上傳網路上的Node與其子層相關的Parameter資訊
        /// </summary>
        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // 監控Task是否取消
            var isFinishedToken = new CancellationTokenSource();
            // Same 300 ms cancel watcher as in ScanSlaves, here raising the stop request for an
            // upload.
            Task.Run(() =>
            {
                while (isFinishedToken.IsCancellationRequested == false)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.UploadParameter);
                        //依MS-X通訊限制，不可等待REPLY，直接結束
                        return;
                    }
                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);
            
            // Holds the failure that the finally block logs. The success path returns a fresh OK
            // result and never changes this, so nothing is logged on success.
            var myResult = MyResult.OK();
            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify(Language.Message.UploadingCoeObjectDictionary);
                }
                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                // Without a master module no request is sent at all.
                if (_network.MasterNode.IsMasterModuleExists == false)
                {
                    myResult = MyResult.Failure(Language.Message.EcatUnknownMasterDevice);
                    return myResult;
                }

                var objectDictionaryArgs = new List<ObjectDictionaryArg>();
                // Passing the master's Id means the whole network, and any other Id must match one
                // slave. An unknown Id fails with CannotFindSlave before any bus traffic.
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        myResult = MyResult.Failure(Language.Message.CannotFindSlave);
                        return myResult;
                    }

                    // Builds a read package (isRead true), which lists index, subindex and bit
                    // size for readable entries but carries no data.
                    var objectDictionaryArgResult = QuamevikEcatParameterDataPackage(slave,true);
                    if (objectDictionaryArgResult.Result == false)
                    {
                        myResult = MyResult.Failure(objectDictionaryArgResult.ErrorMessage);
                        return myResult;
                    }
                    objectDictionaryArgs.Add(objectDictionaryArgResult.ReturnValue);
                }
                else
                {
                    // Slaves are packaged, and later read, in ascending station address. The first
                    // slave whose package fails stops the whole upload.
                    foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        var objectDictionaryArgResult = QuamevikEcatParameterDataPackage(slave,true);
                        if (objectDictionaryArgResult.Result == false)
                        {
                            myResult = MyResult.Failure(objectDictionaryArgResult.ErrorMessage);
                            return myResult;
                        }
                        objectDictionaryArgs.Add(objectDictionaryArgResult.ReturnValue);
                    }
                }

                // An empty package list, for example when the master is chosen and the network has
                // no slaves, fails here before any request is sent.
                if (objectDictionaryArgs.Any() == false 
                    || objectDictionaryArgs.Select(x=>x.ObjectDictionaryItems).Any() == false)
                {
                    myResult = MyResult.Failure(Language.Message.NoAnyItemToDownload);
                    return myResult;
                }

                foreach (var cc in objectDictionaryArgs)
                {
                    // Cancellation is checked only between slaves. The slave being read finishes
                    // first, and the early return still reports the current result, which is OK at
                    // this point.
                    if (isTaskCanceled.Value == true)
                    {
                        return myResult;
                    }

                    // Sends one slave's read package and gets back one result per requested item,
                    // each carrying the item and the data read.
                    var ParameterCommunicationResults = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(cc);

                    foreach (var parameterCommunicationResult in ParameterCommunicationResults)
                    {
                        // Items that the notify side marks NOT_READ_SLAVE are skipped, so the
                        // matching parameter keeps its old Value.
                        if (parameterCommunicationResult.CommuncationResult == CommuncationResult.NOT_READ_SLAVE)
                        {
                            continue;
                        }
                        // The top-level parameter is found by Index alone, so for an index that
                        // appears more than once the first entry in the list wins.
                        var parameterInfo = cc.Slave.Parameter.ParameterList.FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index);

                        // A result with no matching parameter is only logged as a warning, and the
                        // upload goes on.
                        if (parameterInfo == null)
                        {
                            string errorMessage = string.Format(Language.Message.CannotFindCoEObjectDictionary, cc.Slave.Information.StationAddress.ToString(),
                                  "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" + parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                            Log.Write(Level.Warn, errorMessage);
                        }
                        else
                        {
                            var parameterInfo1 = parameterInfo;
                            // Subindex 0 writes into the top-level parameter itself. Any other
                            // subindex must match an entry in its ParameterSubInfo with the same
                            // index and subindex, or it is logged and skipped.
                            if (parameterCommunicationResult.ObjectDictionaryItem.SubIndex != 0)
                            {
                                var parameterSubInfo = parameterInfo.ParameterSubInfo.FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index && x.SubIndex == parameterCommunicationResult.ObjectDictionaryItem.SubIndex);
                                if (parameterSubInfo == null)
                                {
                                    string errorMessage = string.Format(Language.Message.CannotFindCoEObjectDictionary, cc.Slave.Information.StationAddress.ToString(), "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" + parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                                    Log.Write(Level.Warn, errorMessage);
                                    continue;
                                }
                                parameterInfo1 = parameterSubInfo;
                            }

                            // Decodes the raw bytes into the parameter's value in hex form. Data
                            // must hold a byte array, or the cast throws.
                            var resultHex = parameterInfo1.GetValueByCommunicationValue((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data, false, global::SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);

                            if (resultHex.Result == false)
                            {
                                var str = ((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data).ByteArrayToHexString();
                                // Builds the label for the log. An entry with a non-zero subindex
                                // or with sub entries gets a three-digit subindex, while a plain
                                // entry gets only its index. For example, index 0x1018 with sub
                                // entries and subindex 0 gives "0x1018:000", and a plain 0x2000
                                // gives "0x2000".
                                var msg = parameterInfo1.SubIndex != 0 || parameterInfo1.ParameterSubInfo.Count != 0
                                    ? "0x" + parameterInfo1.Index.ToString("X") + ":" + parameterInfo1.SubIndex.ToString("000")
                                    : "0x" + parameterInfo1.Index.ToString("X");
                                var errorMessage = string.Format(Language.Message.SetCoEObjectDictionaryValueFailed, cc.Slave.Information.StationAddress.ToString(), msg, str);
                                Log.Write(Level.Warn, errorMessage);
                                // When decoding fails, the value is cleared instead of keeping
                                // stale data, and the failure is only a warning, so the upload
                                // still returns OK.
                                parameterInfo1.Value = null;
                            }
                            else
                            {
                                parameterInfo1.Value = resultHex.ReturnValue;
                            }
                        }
                    }

                }
                if (progressNotify != null)
                {
                    progressNotify(100);
                }
                return MyResult.OK();
            }
            finally
            {
                isFinishedToken.Cancel();
                if (myResult.Result == false)
                {
                    // Failures are logged once here with the upload-failed heading, whichever
                    // early return produced them.
                    Log.Write(Level.Error, Language.Message.UploadFailed + Environment.NewLine + myResult.ErrorMessage);
                }
            }

        }

        /// <summary>
        /// 下載網路上的Node與其子層相關的Parameter資訊
        /// </summary>
        public MyResult DownloadParameter(Guid nodeId
            ,Action<string> descriptionNotify
            ,Action<int> progressNotify
            ,ReferenceBool isTaskCanceled)
        {
            // 監控Task是否取消
            var isFinishedToken = new CancellationTokenSource();
            // Same 300 ms cancel watcher, raising a stop request while the download runs.
            Task.Run(() =>
            {
                while (isFinishedToken.IsCancellationRequested == false)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.UploadParameter);
                        //依MS-X通訊限制，不可等待REPLY，直接結束
                        return;
                    }
                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            // Unlike upload, this result gathers item-level write failures across slaves and is
            // what the method returns at the end.
            var myResult = MyResult.OK();
            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify(Language.Message.DownloadingCoeObjectDictionary);
                }
                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                if (_network.MasterNode.IsMasterModuleExists == false)
                {
                    myResult = MyResult.Failure(Language.Message.EcatUnknownMasterDevice);
                    return myResult;
                }

                var objectDictionaryArgs = new List<ObjectDictionaryArg>();
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        myResult = MyResult.Failure(Language.Message.CannotFindSlave);
                        return myResult;
                    }

                    // Builds a write package (isRead false), in which each item carries the
                    // encoded bytes of its parameter's current Value.
                    var objectDictionaryArgResult = QuamevikEcatParameterDataPackage(slave, false);
                    if (objectDictionaryArgResult.Result == false)
                    {
                        myResult = MyResult.Failure(objectDictionaryArgResult.ErrorMessage);
                        return myResult;
                    }
                    objectDictionaryArgs.Add(objectDictionaryArgResult.ReturnValue);
                }
                else
                {
                    foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        // Slaves are written in ascending station address. An encoding failure in
                        // any slave's package stops the download before anything is sent.
                        var objectDictionaryArgResult = QuamevikEcatParameterDataPackage(slave,false);
                        if (objectDictionaryArgResult.Result == false)
                        {
                            myResult = MyResult.Failure(objectDictionaryArgResult.ErrorMessage);
                            return myResult;
                        }
                        objectDictionaryArgs.Add(objectDictionaryArgResult.ReturnValue);
                    }
                }

                if (objectDictionaryArgs.Any() == false
                    || objectDictionaryArgs.Select(x => x.ObjectDictionaryItems).Any() == false)
                {
                    myResult = MyResult.Failure(Language.Message.NoAnyItemToDownload);
                    return myResult;
                }

                foreach (var cc in objectDictionaryArgs)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        // Cancelling between slaves returns whatever failures have already been
                        // gathered, and the finally block logs them.
                        return myResult;
                    }

                    // Item-level write failures make the result a failure, while the remaining
                    // slaves are still written.
                    var failedItems = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(cc)
                        .Where(x => x.CommuncationResult == CommuncationResult.Failure)
                        .Select(x => "0x" + x.ObjectDictionaryItem.Index.ToString("X") + ":" + x.ObjectDictionaryItem.SubIndex.ToString("000"))
                        .ToList();
                    // The first failing slave starts the failure text, and each later one is added
                    // on a new line. For example, station 1001 with failures at 0x6060:000 and
                    // 0x607A:000 adds "1001: 0x6060:000, 0x607A:000".
                    if (failedItems.Any())
                    {
                        string errorMessage = cc.Slave.Information.StationAddress.ToString() + ": " + string.Join(", ", failedItems);
                        myResult = myResult.Result ? MyResult.Failure(errorMessage) : MyResult.Failure(myResult.ErrorMessage + Environment.NewLine + errorMessage);
                    }
                }
                if (progressNotify != null)
                {
                    progressNotify(100);
                }
                return myResult;
            }
            finally
            {
                isFinishedToken.Cancel();
                if (myResult.Result == false)
                {
                    // Logs all gathered write failures, or the early-return failure, under the
                    // download-failed heading.
                    Log.Write(Level.Error, Language.Message.DownloadFailed + Environment.NewLine + myResult.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// 生成MSX ECAT通訊所需資料
        /// </summary>
        /// <param name="isRead">true:uploadParameter, false:downloadParameter</param>
        public MyResult<ObjectDictionaryArg> QuamevikEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead)
        {
            // Builds one package per slave. The Id and Slave fields let the notify side and the
            // upload code find the node, and the action field tells the notify side whether to
            // read or write.
            var objectDictionaryArg = new ObjectDictionaryArg();
            objectDictionaryArg.Id = slave.Id;
            objectDictionaryArg.Slave = slave;
            var ObjectDictionaryItemList = new List<ObjectDictionary>();
            objectDictionaryArg.ObjectDictionaryItems = ObjectDictionaryItemList;
            objectDictionaryArg.CommuncationAction = (isRead) ? ParameterAction.Read : ParameterAction.Write;
         

            // Items follow ParameterList order, and each parameter's own item, if it qualifies,
            // comes before its sub entries. A top-level entry is checked separately from its sub
            // entries, so a skipped parent can still have its sub entries packaged.
            foreach (var par in slave.Parameter.ParameterList)
            {
                var objectDictionaryItem = new ObjectDictionary();
                objectDictionaryItem.Name = par.Name;
                objectDictionaryItem.Index = par.Index;
                objectDictionaryItem.SubIndex = par.SubIndex;
                objectDictionaryItem.BitSize = par.BitSize;

                if (isRead)
                {
                    // Read filter: the entry must be enabled, must not be write-only, and its type
                    // name must not contain "ARRAY". Read items carry no Data.
                    if ((par.IsEnabled) &&
                       (par.FlagAccess != AccessType.WO) &&
                       (!par.Type.Contains("ARRAY")))
                    {
                        ObjectDictionaryItemList.Add(objectDictionaryItem);
                    }

                    foreach (var subPar in par.ParameterSubInfo)
                    {
                        if ((subPar.IsEnabled) &&
                           (subPar.FlagAccess != AccessType.WO) &&
                           (!subPar.Type.Contains("ARRAY")))
                        {
                            var objectDictionaryItem2 = new ObjectDictionary();
                            objectDictionaryItem2.Name = subPar.Name;
                            objectDictionaryItem2.Index = subPar.Index;
                            objectDictionaryItem2.SubIndex = subPar.SubIndex;
                            objectDictionaryItem2.BitSize = subPar.BitSize;
                            ObjectDictionaryItemList.Add(objectDictionaryItem2);
                        }
                    }
                }
                else
                {
                    // Write filter: the entry must be enabled, must not be read-only, its type
                    // must contain neither "ARRAY" nor "STRING", and it must have a non-empty
                    // Value to send.
                    if ((par.IsEnabled) &&
                        (par.FlagAccess != AccessType.RO) &&
                        (!par.Type.Contains("ARRAY")) &&
                        (!par.Type.Contains("STRING")) &&
                        (!string.IsNullOrEmpty(par.Value)))
                    {
                        // Encodes the stored Value into the bytes sent to the device. One encoding
                        // failure rejects the whole slave's package, and nothing from it is
                        // written.
                        var result = par.GetCommunicationValue(par.Value, false);
                        if (result.Result == false)
                        {
                            // Same label rule as in upload: a three-digit subindex for entries
                            // with a non-zero subindex or with sub entries, and the index alone
                            // otherwise.
                            var msg = par.SubIndex != 0 || par.ParameterSubInfo.Count != 0
                                    ? "0x" + par.Index.ToString("X") + ":" + par.SubIndex.ToString("000")
                                    : "0x" + par.Index.ToString("X");
                            var errorMessage = string.Format(Language.Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(),msg);
                            return MyResult<ObjectDictionaryArg>.Failure(errorMessage);
                        }

                        objectDictionaryItem.Data = result.ReturnValue;
                        ObjectDictionaryItemList.Add(objectDictionaryItem);
                    }

                    foreach (var subPar in par.ParameterSubInfo)
                    {
                        // Sub entries use the same write filter and encoding as their parent and
                        // get their own item object, so parent and child data stay separate.
                        if ((subPar.IsEnabled) &&
                            (subPar.FlagAccess != AccessType.RO) &&
                            (!subPar.Type.Contains("ARRAY")) &&
                            (!subPar.Type.Contains("STRING")) &&
                            (!string.IsNullOrEmpty(subPar.Value)))
                        {
                            var objectDictionaryItem2 = new ObjectDictionary();
                            objectDictionaryItem2.Name = subPar.Name;
                            objectDictionaryItem2.Index = subPar.Index;
                            objectDictionaryItem2.SubIndex = subPar.SubIndex;
                            objectDictionaryItem2.BitSize = subPar.BitSize;
                            var result = subPar.GetCommunicationValue(subPar.Value, false);
                            if (result.Result == false)
                            {
                                var msg = subPar.SubIndex != 0 || subPar.ParameterSubInfo.Count != 0
                                        ? "0x" + subPar.Index.ToString("X") + ":" + subPar.SubIndex.ToString("000")
                                        : "0x" + subPar.Index.ToString("X");
                                var errorMessage = string.Format(Language.Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(), msg);
                                return MyResult<ObjectDictionaryArg>.Failure(errorMessage);
                            }
                            objectDictionaryItem2.Data = result.ReturnValue;
                            ObjectDictionaryItemList.Add(objectDictionaryItem2);
                        }
                    }
                }
            }
            // The package may hold no items when nothing passes the filters. Callers still send
            // it, because their emptiness check looks only at the package list.
            return MyResult<ObjectDictionaryArg>.OK(objectDictionaryArg);
        }
    }


    internal static class GzipHelper
    {
        /// <summary>
        /// Gzip-compresses a whole byte array in memory and returns the compressed bytes.
        /// </summary>
        public static byte[] Compress(byte[] src)
        {
            byte[] data;

            using (var destStream = new MemoryStream())
            {
                using (var srcStream = new MemoryStream(src))
                {
                    // The gzip stream must be disposed before the output is read, because
                    // disposing writes the final block and trailer. ToArray still returns the
                    // contents after this stream has closed the memory stream beneath it.
                    using (var zipStream = new GZipStream(destStream, CompressionMode.Compress))
                    {
                        srcStream.CopyTo(zipStream);
                    }
                }

                data = destStream.ToArray();
            }

            return data;
        }

        /// <summary>
        /// Expands a complete gzip byte array into a new array. Input that is not valid gzip data
        /// makes the gzip stream throw.
        /// </summary>
        public static byte[] Decompress(byte[] src)
        {
            byte[] data;

            using (var destStream = new MemoryStream())
            {
                using (var srcStream = new MemoryStream(src))
                {
                    using (var zipStream = new GZipStream(srcStream, CompressionMode.Decompress))
                    {
                        // Reads the whole decompressed stream into memory at once, so the output
                        // size is bounded only by available memory.
                        zipStream.CopyTo(destStream);
                        data = destStream.ToArray();
                    }
                }
            }

            return data;
        }
    }
}
