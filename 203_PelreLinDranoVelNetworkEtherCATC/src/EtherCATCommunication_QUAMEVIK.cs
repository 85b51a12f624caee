/*
 * Runs EtherCAT scans and CoE parameter uploads and downloads by raising requests on an
 * IEtherCATQuamevikCommunicationNotify and turning its replies into scan view models or parameter
 * values. While a scan or parameter transfer runs, a background watcher polls the caller's cancel
 * flag every 300 ms, raises a stop request at most once, and is ended by the operation's finally
 * block. Parameter transfers first build one ObjectDictionaryArg per slave with
 * QuamevikEcatParameterDataPackage, then send each package in turn. Upload writes decoded replies
 * back into the slave's parameter tree, while download gathers item-level failures into its
 * result. Project upload and download throw NotSupportedException.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class EtherCATCommunication_QUAMEVIK : IEtherCATCommunication
    {
        /// <summary>
        /// Provides the master node and slave list that parameter transfers read from and write
        /// back into.
        /// </summary>
        private readonly Network_QUAMEVIK _network;
        /// <summary>
        /// Every bus action in this class is a RaiseNotify_ call on this object, so it must be
        /// non-null before any scan or transfer.
        /// </summary>
        private IEtherCATQuamevikCommunicationNotify _etherCATQuamevikCommunicationNotify;

        public EtherCATCommunication_QUAMEVIK(PelreLin.DranoVel.Network.EtherCAT.Network network, IEtherCATQuamevikCommunicationNotify etherCATCommunicationQuamevik)
        {
            // Stays null when the given network is not a Network_QUAMEVIK, and every parameter call
            // then fails on _network.
            _network = network as Network_QUAMEVIK;
            _etherCATQuamevikCommunicationNotify = etherCATCommunicationQuamevik;
        }

        #region Scan
        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Cancelling this source in the finally block ends the watcher loop once the scan
            // returns or throws.
            var source = new CancellationTokenSource();
            Task.Run(() =>
            {
                while (!source.IsCancellationRequested)
                {
                    // A set cancel flag raises exactly one stop request for the scan and then ends
                    // the watcher, so later polls do not repeat it.
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.Scan);
                        return;
                    }

                    // Polls every 300 ms, so a stop request can follow the flag by up to that
                    // long.
                    Thread.Sleep(300);
                }
            }, source.Token);

            try
            {
                // The reply is a tuple of status code, error message and the scanned device
                // objects, in that order.
                var result = _etherCATQuamevikCommunicationNotify.RaiseNotify_ScanEvent();
                var state = result.Item1;
                var errMessage = result.Item2;
                var jsonObjs = result.Item3;

                // Only a status of 1 counts as success; any other value returns a failure that
                // carries the reply's message.
                if (state != 1)
                {
                    return MyResult<IEnumerable<Scan_VM>>.Failure(errMessage);
                }

                var list = new List<Scan_VM>();
                foreach (var jsonObj in jsonObjs)
                {
                    var item = new Scan_VM(jsonObj);
                    foreach (var module in jsonObj.Modules)
                    {
                        var moduleInfo = new ScanModuleInfo.Module()
                        {
                            ModuleIdent = module.ModuleIdent,
                            SlotIndex = module.SlotIndex,
                        };
                        // Modules reported with ModuleIdent 0 are not added to the device's module
                        // list.
                        if (moduleInfo.ModuleIdent != 0)
                        {
                            // Each module is paired with its parent device's vendor ID, product
                            // code and revision, so every module of one device carries the same
                            // identity.
                            var deviceInfo = new EsiDevice
                            {
                                VendorId = jsonObj.VendorId,
                                ProductCode = jsonObj.ProductCode,
                                RevisionNo = jsonObj.RevisionNo,
                            };
                            item.Modules.Add(new Scan_VM_Module(moduleInfo, deviceInfo));
                        }
                    }
                    list.Add(item);
                }

                return MyResult<IEnumerable<Scan_VM>>.OK(list);
            }
            finally
            {
                // Runs on success, on the early failure return and on exceptions, so the watcher
                // never outlives the scan.
                source.Cancel();
            }
        }
        #endregion

        #region Upload & Download Ui project
        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            throw new NotSupportedException();
        }

        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Parameter
        /// <summary>
        /// Reads CoE values from one slave, or from every slave when nodeId is the master's ID, and
        /// stores the decoded values in each slave's parameter entries.
        /// </summary>
        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var isFinishedToken = new CancellationTokenSource();
            Task.Run(() =>
            {
                while (!isFinishedToken.IsCancellationRequested)
                {
                    //isTaskCanceled是ReferenceBool，isTaskCanceled.Value是bool
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.UploadDownload_Parameter);
                        return;
                    }

                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            // Holds the failure to report; the finally block logs it at Fatal level, so each early
            // exit assigns it before returning.
            var analysisResult = MyResult.OK();

            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify(Message.UploadingCoeObjectDictionary);
                }

                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                // With no master module, nothing is packaged or sent.
                if (!_network.MasterNode.IsMasterModuleExists)
                {
                    analysisResult = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return analysisResult;
                }

                var objectDictionaryArgList = new List<ObjectDictionaryArg>();
                // Choosing the master node means a whole-network transfer; any other ID must match
                // a slave or the call fails with CannotFindSlave.
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        analysisResult = MyResult.Failure(Message.CannotFindSlave);
                        return analysisResult;
                    }
                    var createObjectDictionaryResult = QuamevikEcatParameterDataPackage(slave, isRead: true);
                    if (!createObjectDictionaryResult.Result)
                    {
                        analysisResult = MyResult.Failure(createObjectDictionaryResult.ErrorMessage);
                        return analysisResult;
                    }
                    objectDictionaryArgList.Add(createObjectDictionaryResult.ReturnValue);
                }
                else
                {
                    // Slaves are packaged and later sent in ascending station-address order.
                    var slaves = _network.Slaves.OrderBy(x => x.Information.StationAddress);
                    foreach (var slave in slaves)
                    {
                        var createObjectDictionaryResult = QuamevikEcatParameterDataPackage(slave, isRead: true);
                        if (!createObjectDictionaryResult.Result)
                        {
                            analysisResult = MyResult.Failure(createObjectDictionaryResult.ErrorMessage);
                            return analysisResult;
                        }
                        objectDictionaryArgList.Add(createObjectDictionaryResult.ReturnValue);
                    }
                }

                // Fails when no slave yielded any readable object, for example when every entry is
                // disabled, write-only or an ARRAY type.
                if (!objectDictionaryArgList.Any() || !objectDictionaryArgList.SelectMany(x => x.ObjectDictionaryItems).Any())
                {
                    analysisResult = MyResult.Failure(Message.NoAnyItemToDownload);
                    return analysisResult;
                }

                foreach (var item in objectDictionaryArgList)
                {
                    // A cancel between slaves returns the current result, which is still OK at
                    // this point, so no failure is logged.
                    if (isTaskCanceled.Value == true)
                    {
                        return analysisResult;
                    }

                    // Returns one result per requested object; for a read, each non-failed entry
                    // carries the read bytes in its Data.
                    var result = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(item);
                    foreach (var parameterCommunicationResult in result)
                    {
                        // Failed reads are skipped without logging, and the matching parameter
                        // keeps its previous value.
                        if (parameterCommunicationResult.CommuncationResult != CommuncationResult.Failure)
                        {
                            // The first top-level parameter with a matching Index is taken; the
                            // sub-index is resolved in the next step.
                            var corrrespondParameterInfo = item.Slave.Parameter.ParameterList
                                .FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index);
                            if (corrrespondParameterInfo == null)
                            {
                                // The object is written as uppercase hex index and three-digit
                                // decimal sub-index, so index 0x1A00 with sub-index 3 appears as
                                // "0x1A00:003".
                                var logMsg = string.Format(Message.CannotFindCoEObjectDictionary,
                                    item.Slave.Information.StationAddress.ToString(),
                                    "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" +
                                    parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                                Log.Write(SolsaVel.Define.Enum.Level.Error, logMsg);
                                continue;
                            }
                            else
                            {
                                var corrrespondPrarmeter = corrrespondParameterInfo;
                                // Sub-index 0 targets the top-level entry itself; any other
                                // sub-index must match a sub-entry with the same Index and
                                // SubIndex, or the item is logged and skipped.
                                if (parameterCommunicationResult.ObjectDictionaryItem.SubIndex != 0)
                                {
                                    var correspondSubParameterInfo = corrrespondParameterInfo.ParameterSubInfo
                                        .FirstOrDefault(x => x.Index == parameterCommunicationResult.ObjectDictionaryItem.Index && x.SubIndex == parameterCommunicationResult.ObjectDictionaryItem.SubIndex);
                                    if (correspondSubParameterInfo == null)
                                    {
                                        var logMsg = string.Format(Message.CannotFindCoEObjectDictionary,
                                            item.Slave.Information.StationAddress.ToString(),
                                            "0x" + parameterCommunicationResult.ObjectDictionaryItem.Index.ToString("X") + ":" +
                                            parameterCommunicationResult.ObjectDictionaryItem.SubIndex.ToString("000"));
                                        Log.Write(SolsaVel.Define.Enum.Level.Error, logMsg);
                                        continue;
                                    }
                                    else
                                    {
                                        corrrespondPrarmeter = correspondSubParameterInfo;
                                    }
                                }

                                // Decodes the raw bytes as a decimal value; a decoding failure
                                // logs the bytes as hex and clears the stored value.
                                var getValueResult = corrrespondPrarmeter.GetValueByCommunicationValue((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data, false, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                                if (!getValueResult.Result)
                                {
                                    var hexStringValue = ((byte[])parameterCommunicationResult.ObjectDictionaryItem.Data).ByteArrayToHexString();
                                    // A plain parameter without sub-entries is shown as "0x6040";
                                    // one with sub-entries, or any sub-entry, gets the
                                    // ":000"-style suffix.
                                    var indexStr = (corrrespondPrarmeter.SubIndex == 0 && corrrespondPrarmeter.ParameterSubInfo.Count == 0) ?
                                        "0x" + corrrespondPrarmeter.Index.ToString("X") : "0x" + corrrespondPrarmeter.Index.ToString("X") + ":" + corrrespondPrarmeter.SubIndex.ToString("000");
                                    var logMsg = string.Format(Message.SetCoEObjectDictionaryValueFailed,
                                        item.Slave.Information.StationAddress.ToString(),
                                        indexStr,
                                        hexStringValue);
                                    Log.Write(SolsaVel.Define.Enum.Level.Error, logMsg);
                                    // Clearing the value marks it unknown instead of keeping a
                                    // stale value beside a logged read error.
                                    corrrespondPrarmeter.Value = null;
                                }
                                else
                                {
                                    corrrespondPrarmeter.Value = getValueResult.ReturnValue;
                                }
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
                // Stops the cancel watcher first, then logs any recorded failure at Fatal level.
                isFinishedToken.Cancel();
                if (!analysisResult.Result)
                {
                    Log.Write(SolsaVel.Define.Enum.Level.Fatal, Message.UploadFailed + Environment.NewLine + analysisResult.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Writes the configured CoE values to one slave, or to every slave when nodeId is the
        /// master's ID; it follows the same packaging and cancel steps as UploadParameter.
        /// </summary>
        public MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var isFinishedToken = new CancellationTokenSource();
            Task.Run(() =>
            {
                while (!isFinishedToken.IsCancellationRequested)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        _etherCATQuamevikCommunicationNotify.RaiseNotify_StopCommunication(CommunicationType.UploadDownload_Parameter);
                        return;
                    }

                    Thread.Sleep(300);
                }
            }, isFinishedToken.Token);

            var analysisResult = MyResult.OK();

            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify(Message.DownloadingCoeObjectDictionary);
                }

                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                if (!_network.MasterNode.IsMasterModuleExists)
                {
                    analysisResult = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return analysisResult;
                }

                var objectDictionaryArgList = new List<ObjectDictionaryArg>();
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        analysisResult = MyResult.Failure(Message.CannotFindSlave);
                        return analysisResult;
                    }
                    // With isRead false, packaging fails on the first value that cannot be
                    // converted to bytes, and no slave is written.
                    var createObjectDictionaryResult = QuamevikEcatParameterDataPackage(slave, isRead: false);
                    if (!createObjectDictionaryResult.Result)
                    {
                        analysisResult = MyResult.Failure(createObjectDictionaryResult.ErrorMessage);
                        return analysisResult;
                    }
                    objectDictionaryArgList.Add(createObjectDictionaryResult.ReturnValue);
                }
                else
                {
                    var slaves = _network.Slaves.OrderBy(x => x.Information.StationAddress);
                    foreach (var slave in slaves)
                    {
                        var createObjectDictionaryResult = QuamevikEcatParameterDataPackage(slave, isRead: false);
                        if (!createObjectDictionaryResult.Result)
                        {
                            analysisResult = MyResult.Failure(createObjectDictionaryResult.ErrorMessage);
                            return analysisResult;
                        }
                        objectDictionaryArgList.Add(createObjectDictionaryResult.ReturnValue);
                    }
                }

                if (!objectDictionaryArgList.Any() || !objectDictionaryArgList.SelectMany(x => x.ObjectDictionaryItems).Any())
                {
                    analysisResult = MyResult.Failure(Message.NoAnyItemToDownload);
                    return analysisResult;
                }

                foreach (var item in objectDictionaryArgList)
                {
                    // A cancel between slaves keeps the failures already recorded, so a partly
                    // failed download is still logged.
                    if (isTaskCanceled.Value == true)
                    {
                        return analysisResult;
                    }

                    // Item-level write failures make the result a failure, while the remaining
                    // slaves are still written.
                    var failedItems = _etherCATQuamevikCommunicationNotify.RaiseNotify_ObjectDictionary(item)
                        .Where(x => x.CommuncationResult == CommuncationResult.Failure)
                        .Select(x => "0x" + x.ObjectDictionaryItem.Index.ToString("X") + ":" + x.ObjectDictionaryItem.SubIndex.ToString("000"))
                        .ToList();
                    if (failedItems.Any())
                    {
                        var logMsg = item.Slave.Information.StationAddress.ToString() + ": " + string.Join(", ", failedItems);
                        // The first failing slave replaces the OK result; later ones are appended
                        // on new lines, giving e.g. "1: 0x6060:000, 0x607A:000" followed by "2:
                        // 0x1C12:001".
                        analysisResult = analysisResult.Result ? MyResult.Failure(logMsg) : MyResult.Failure(analysisResult.ErrorMessage + Environment.NewLine + logMsg);
                    }
                }

                // Progress reaches 100 even when some items failed; the returned result carries
                // the failures.
                if (progressNotify != null)
                {
                    progressNotify(100);
                }

                return analysisResult;
            }
            finally
            {
                isFinishedToken.Cancel();
                if (!analysisResult.Result)
                {
                    Log.Write(SolsaVel.Define.Enum.Level.Fatal, Message.DownloadFailed + Environment.NewLine + analysisResult.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Builds the request for one slave: with isRead true it lists readable objects with no
        /// data; otherwise it lists writable objects with their values converted to bytes.
        /// </summary>
        public MyResult<ObjectDictionaryArg> QuamevikEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead)
        {
            var item = new ObjectDictionaryArg();
            item.Id = slave.Id;
            item.Slave = slave;
            var IrtObjList = new List<ObjectDictionary>();
            item.ObjectDictionaryItems = IrtObjList;
            // The action tells the notify handler whether to read or write every listed object.
            item.CommuncationAction = isRead ? ParameterAction.Read : ParameterAction.Write;
            foreach (var parameter in slave.Parameter.ParameterList)
            {
                // This top-level entry is built for each parameter but only added when the filters
                // below accept it.
                var irtObj = new ObjectDictionary();
                irtObj.Name = parameter.Name;
                irtObj.Index = parameter.Index;
                irtObj.SubIndex = parameter.SubIndex;
                irtObj.BitSize = parameter.BitSize;

                if (isRead)
                {
                    // Reads skip disabled, write-only and ARRAY-typed entries; the "ARRAY" check
                    // is a case-sensitive substring match on the type name.
                    if (parameter.IsEnabled && parameter.FlagAccess != AccessType.WO && !parameter.Type.Contains("ARRAY"))
                    {
                        IrtObjList.Add(irtObj);
                    }
                    // Sub-entries are filtered on their own, so they can be listed even when their
                    // parent is not.
                    foreach (var subParameter in parameter.ParameterSubInfo)
                    {
                        if (subParameter.IsEnabled && subParameter.FlagAccess != AccessType.WO && !subParameter.Type.Contains("ARRAY"))
                        {
                            var subJsonObjectDictionary = new ObjectDictionary();
                            subJsonObjectDictionary.Name = subParameter.Name;
                            subJsonObjectDictionary.Index = subParameter.Index;
                            subJsonObjectDictionary.SubIndex = subParameter.SubIndex;
                            subJsonObjectDictionary.BitSize = subParameter.BitSize;

                            IrtObjList.Add(subJsonObjectDictionary);
                        }
                    }
                }
                else
                {
                    // Writes also skip read-only and STRING-typed entries and those whose Value is
                    // null or empty, so a blank value is never sent.
                    if (parameter.IsEnabled && parameter.FlagAccess != AccessType.RO && !parameter.Type.Contains("ARRAY") && !parameter.Type.Contains("STRING") && !string.IsNullOrEmpty(parameter.Value))
                    {
                        var getDataResult = parameter.GetCommunicationValue(parameter.Value, false);
                        if (!getDataResult.Result)
                        {
                            var indexStr = (parameter.SubIndex == 0 && parameter.ParameterSubInfo.Count == 0) ?
                                            "0x" + parameter.Index.ToString("X") : "0x" + parameter.Index.ToString("X") + ":" + parameter.SubIndex.ToString("000");
                            // One unconvertible value fails the whole package, and no partial
                            // object list is returned.
                            return MyResult<ObjectDictionaryArg>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(), indexStr));
                        }
                        
                        irtObj.Data = getDataResult.ReturnValue;
                        IrtObjList.Add(irtObj);
                    }

                    foreach (var subParameter in parameter.ParameterSubInfo)
                    {
                        // The same write filters apply to each sub-entry on its own.
                        if (subParameter.IsEnabled && subParameter.FlagAccess != AccessType.RO && !subParameter.Type.Contains("ARRAY") && !subParameter.Type.Contains("STRING") && !string.IsNullOrEmpty(subParameter.Value))
                        {
                            var subJsonObjectDictionary = new ObjectDictionary();
                            subJsonObjectDictionary.Name = subParameter.Name;
                            subJsonObjectDictionary.Index = subParameter.Index;
                            subJsonObjectDictionary.SubIndex = subParameter.SubIndex;
                            subJsonObjectDictionary.BitSize = subParameter.BitSize;

                            var getDataResult = subParameter.GetCommunicationValue(subParameter.Value, false);
                            if (!getDataResult.Result)
                            {
                                var indexStr = (subParameter.SubIndex == 0 && subParameter.ParameterSubInfo.Count == 0) ?
                                               "0x" + subParameter.Index.ToString("X") : "0x" + subParameter.Index.ToString("X") + ":" + subParameter.SubIndex.ToString("000");
                                return MyResult<ObjectDictionaryArg>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, slave.Information.StationAddress.ToString(), indexStr));
                            }

                            subJsonObjectDictionary.Data = getDataResult.ReturnValue;
                            IrtObjList.Add(subJsonObjectDictionary);
                        }
                    }
                }
            }

            // The list can be empty when every entry was filtered out; callers detect this through
            // the NoAnyItemToDownload check.
            return MyResult<ObjectDictionaryArg>.OK(item);
        }
        #endregion
    }
}
