/*
 * Connects an EtherCAT communication interface to a communication process manager. The constructor
 * subscribes to the interface's scan, object-dictionary and stop events, and Dispose removes those
 * subscriptions. An object-dictionary request first needs a working connection; it then becomes an
 * SDO read or write request that packs each Index/SubIndex pair into one 32-bit address. The
 * manager answers through a callback, a background task matches each answer back to its requested
 * item and posts per-item errors, and the caller blocks until both are done. A scan targets a
 * fixed master position, is waited on for up to 300 seconds, and ends by collecting a scan result
 * file into a per-device folder.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using Path = System.IO.Path;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public class QuamevikEtherCATCommunication : IDisposable
    {
        #region Members

        /// <summary>
        /// DeviceID sent with every scan request in ScanECAT; per-parameter requests instead use
        /// the position code looked up for the target device.
        /// </summary>
        private const int MASTER_POSITION_ID = 12288;
        /// <summary>
        /// Supplies the connection check, the device ID that names the scan folder, and the
        /// download and upload managers used on the scan path.
        /// </summary>
        private IQuamevikEtherCATScanningResource scanningResource = null;
        /// <summary>
        /// Resolves a device Id both to the position code parsed into the request's DeviceID and to
        /// the station address shown in messages.
        /// </summary>
        private DeviceInfoManager _deviceInfoManager = default(DeviceInfoManager);
        private readonly IEtherCATCommunication _etherCATCommunication = null;
        /// <summary>
        /// Runs the scan, SDO read/write and stop operations; Position also reads its device name
        /// and falls back to an empty string when this field is null.
        /// </summary>
        private CommProcessManager CommunicaitonProcessManager = null;
        /// <summary>
        /// Set once Dispose has run, so later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue;

        #endregion Members

        #region Constructor

        /// <summary>
        /// Held for the whole of ObjectDictionaryCommuncation, so read and write requests on one
        /// instance run one at a time, including their blocking waits.
        /// </summary>
        private object communicationLock = new object();

        /// <summary>
        /// Program and Position label each error-list entry; the read and write paths copy both
        /// into locals before the callback runs.
        /// </summary>
        public string Program => "EtherCAT";

        public string Position => this.CommunicaitonProcessManager?.CustomDeviceName ?? string.Empty;

        /// <summary>
        /// Handlers are attached only when a communication interface is given; the resource and
        /// process manager are stored as passed either way.
        /// </summary>
        public QuamevikEtherCATCommunication(IEtherCATCommunication communication, DeviceInfoManager deviceInfoManager, IQuamevikEtherCATScanningResource resource, CommProcessManager comProcessManager)
        {
            this._deviceInfoManager = deviceInfoManager;
            this._etherCATCommunication = communication;
            if (this._etherCATCommunication != null)
            {
                // ScanEvent and ObjectDictionaryCommuncation are handlers that return values to
                // whoever raises them: a ScanResult and the per-parameter results.
                this._etherCATCommunication.ScanEvent += this.EtherCATCommunication_ScanEvent;
                this._etherCATCommunication.ObjectDictionaryCommuncation += this.ObjectDictionaryCommuncation;
                this._etherCATCommunication.StopCommunication += StopCommunication;
            }
            this.scanningResource = resource;
            this.CommunicaitonProcessManager = comProcessManager;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Maps the requested communication type to the manager function names to stop. A scan
        /// stops the EtherCAT scan function, a data exchange stops both the SDO read and SDO write
        /// functions, and any other type stops nothing.
        /// </summary>
        private void StopCommunication(CommunicationType obj)
        {
            string factionCommunication = string.Empty;
            switch (obj)
            {
                case CommunicationType.Scan:
                    factionCommunication = "ExeScanByEtherCAT";
                    this.CommunicaitonProcessManager.ExeStopSpecifyCommunicationFunction(factionCommunication);
                    break;

                case CommunicationType.DataExchanged:
                    factionCommunication = "ExeReadSDO_ParamsByEtherCAT";
                    this.CommunicaitonProcessManager.ExeStopSpecifyCommunicationFunction(factionCommunication);
                    factionCommunication = "ExeWriteSDO_ParamsByEtherCAT";
                    this.CommunicaitonProcessManager.ExeStopSpecifyCommunicationFunction(factionCommunication);
                    break;
            }
        }

        #region Object dictionary

        /// <summary>
        /// 300 * 1000 milliseconds, that is 300 seconds, the unit SpinWait.SpinUntil and Task.Wait
        /// take.
        /// </summary>
        private const int SCANNING_TIMEOUT_INTERVAL = 300 * 1000;

        private const int PARAMETER_TIMEOUT_INTERVAL = 300 * 1000;

        /// <summary>
        /// Entry point for object-dictionary reads and writes. The connection is verified first; on
        /// failure its message goes to the error list, the list is shown, and null is returned
        /// rather than an empty list. A null argument, or an action other than Read or Write, also
        /// yields null because no switch case matches.
        /// </summary>
        private IEnumerable<ParameterCommunicationResult> ObjectDictionaryCommuncation(ObjectDictionaryArg arg)
        {
            lock (this.communicationLock)
            {
                IEnumerable<ParameterCommunicationResult> result = null;
                string message;
                if (this.VerifyCommunicationResult(out message) == false)
                {
                    #region Communication not connected

                    UIFrameworkManager.ErrorListManager.AddItem(
                        ErrorListType.Compiler,
                        ErrorListItemType.Error,
                        message,
                        this.Program,
                        this.Position, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);

                    #endregion Communication not connected

                    return result;
                }

                switch (arg?.CommuncationAction)
                {
                    case ParameterAction.Read:
                        result = this.DoReadParameter(arg);
                        break;

                    case ParameterAction.Write:
                        result = this.DoWriteParameter(arg);
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Prefix for every log line this class writes.
        /// </summary>
        private const string ERROR_TITLE_NAME = "[QuamevikEtherCATCommunication]";

        /// <summary>
        /// Read object dictionary
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private IEnumerable<ParameterCommunicationResult> DoReadParameter(ObjectDictionaryArg arg)
        {
            // Set in the callback's finally block, so it becomes true whether the callback started
            // a result task, skipped a result of another type, or threw.
            bool isFinish = false;
            // Filled by the background task that the callback starts; this method reads it only
            // after that task has been waited on.
            List<ParameterCommunicationResult> parameterCommunicationResultList = new List<ParameterCommunicationResult>();
            // One request carries the whole batch: the DeviceID plus one ParameterData per
            // requested item.
            EtherCAT_DataInfo GetDataInfo = new EtherCAT_DataInfo();

            // The position code must parse as a ushort; otherwise nothing is sent and an empty
            // list is returned, with no error-list entry and no ShowLayout call.
            if (ushort.TryParse(this._deviceInfoManager.GetPositionCode(arg.Id), out ushort deviceId))
            {
                GetDataInfo.DeviceID = deviceId;
            }
            else
            {
                LogService.Error($"{ERROR_TITLE_NAME}Can't get the position code");
                return parameterCommunicationResultList;
            }
            // Example: Index 0x6040 with SubIndex 5 packs to 0x60400005. BitSize 32 gives Quantity
            // 4, BitSize 12 gives 1 by integer division, and any BitSize below 8 gives 1.
            foreach (var item in arg.ObjectDictionaryItems)
            {
                EtherCAT_DataInfo.ParameterData parameterData = new EtherCAT_DataInfo.ParameterData
                {
                    // Bit31 ~ Bit16 : Index
                    // Bit15 ~ Bit00 : SubIndex
                    StartingDeviceAddress = (uint)((item.Index & 0xFFFF) << 16) | ((item.SubIndex & 0xFFFF) << 0),
                    Quantity = item.BitSize > 7 ? (ushort)(item.BitSize / 8) : (ushort)1
                };
                GetDataInfo.ParameterDataList.Add(parameterData);
            }
            // Used only in messages; a device Id missing from DeviceList shows as station address
            // 0.
            uint stationAddress = this._deviceInfoManager.DeviceList.FirstOrDefault(x => x.Id == arg.Id)?.StationAddress ?? 0;
            string program = Program;
            string position = Position;
            Task msgTask = null;
            // The manager reports through this callback. The per-item work goes onto msgTask, so
            // the callback itself only starts that task and marks completion.
            CommunicaitonProcessManager.ExeReadSDO_ParamsByEtherCAT(GetDataInfo, commResult =>
            {
                try
                {
                    // A result of any other type starts no task, so the list stays empty and no
                    // success message follows.
                    if (commResult is EtherCAT_DataInfo etherCAT && etherCAT != null)
                    {
                        msgTask = Task.Run(() =>
                        {
                            string message = UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED");
                            foreach (var item in etherCAT.ParameterDataList)
                            {
                                // Unpacks the returned address the same way it was packed:
                                // 0x60400005 gives index 0x6040 and subIndex 5, which print later
                                // as 6040 and 005 (three decimal digits).
                                ulong index = (item.StartingDeviceAddress & 0xFFFF0000) >> 16;
                                uint subIndex = (uint)(item.StartingDeviceAddress & 0x0000FFFF);
                                // Answers are matched to requested items by Index and SubIndex; if
                                // the request held the same pair twice, each answer for it maps to
                                // the first such item.
                                var result = arg.ObjectDictionaryItems.FirstOrDefault(x => x.Index == index && x.SubIndex == subIndex);
                                if (result != null)
                                {
                                    // A read succeeds only when the packet succeeded and returned
                                    // at least one byte. The bytes are copied into the requested
                                    // item's own Data, so the caller's item holds the value
                                    // afterwards.
                                    if (item.PacketResult == PacketResult.SUCCESS && item.Data?.Count() > 0)
                                    {
                                        result.Data = new byte[item.Data.Length];
                                        Buffer.BlockCopy(item.Data, 0, result.Data, 0, item.Data.Length);
                                        parameterCommunicationResultList.Add(new ParameterCommunicationResult
                                        {
                                            ObjectDictionaryItem = result,
                                            CommuncationResult = CommuncationResult.Success
                                        });
                                    }
                                    else
                                    {
                                        // The failure is recorded before deciding whether to post
                                        // an error entry, so every failed item counts against the
                                        // overall success check.
                                        parameterCommunicationResultList.Add(new ParameterCommunicationResult
                                        {
                                            ObjectDictionaryItem = result,
                                            CommuncationResult = CommuncationResult.Failure
                                        });

                                        // The localized failure text receives the station address,
                                        // the index as four hex digits and the subIndex as three
                                        // decimal digits, in that order.
                                        string errorMessage = string.Format(message,
                                                    stationAddress,
                                                    index.ToString("X4"),
                                                    subIndex.ToString("D3"));

                                        var packetErrorResult = UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_ERROR_DESCRIPTION");
                                        int packetValue = (int)item.PacketResult;
                                        ushort packetExceptionValue = 0;
                                        // Reads the first two data bytes as a big-endian value. On
                                        // a little-endian host, bytes 0x12, 0x34 give 0x3412 from
                                        // BitConverter, and the swap turns that into 0x1234. With
                                        // fewer than two bytes the value stays 0.
                                        if (item?.Data?.Length >= 2)
                                        {
                                            ushort bigEndianValue = BitConverter.ToUInt16(item.Data, 0);
                                            packetExceptionValue = (ushort)(((bigEndianValue & 0xFF) << 8) | ((bigEndianValue & 0xFF00) >> 8));
                                        }

                                        // An entry whose PacketResult casts to -1 stays recorded
                                        // as a failure but adds nothing to the error list.
                                        if ((int)item.PacketResult != -1)
                                        {
                                            // The condition never becomes true, so this only
                                            // blocks the task for about 5 ms before each error
                                            // entry is added.
                                            SpinWait.SpinUntil(() => false, 5);
                                            var packetText = string.Format(packetErrorResult, item.ErrorDescription, "0x" + packetValue.ToString("X"), "0x" + packetExceptionValue.ToString("X"));
                                            // The packet description is appended only when the
                                            // item carries an error code; it holds the error
                                            // description, the result code and the two-byte value,
                                            // both in hex.
                                            string errorResult = !string.IsNullOrEmpty(item.ErrorCode) ? (errorMessage + "\n" + packetText) : errorMessage;
                                            UIFrameworkManager.ErrorListManager.AddItem(
                                                ErrorListType.Compiler,
                                                ErrorListItemType.Error,
                                                errorResult,
                                                program,
                                                position,
                                                item?.ErrorCode ?? string.Empty);
                                        }
                                    }
                                }
                                else
                                {
                                    // An answer whose Index/SubIndex matches no requested item is
                                    // only logged and adds no result, so the returned list can be
                                    // shorter than the request.
                                    string loggerMessage = string.Format("Can't mapping to the corresponding parameter. index:0x{0}, subIndex: {1}",
                                        index.ToString("X4"),
                                        subIndex.ToString("D3"));
                                    LogService.Error($"{ERROR_TITLE_NAME}{loggerMessage}");
                                }
                            }
                            // Checked after the per-item pass, so per-item errors are posted
                            // before the overall failure. Only the exception code tested here also
                            // adds the detailed abort summary and the manager's error message;
                            // every failure is logged.
                            if (commResult.ResultStatus == ResultStatus.Failure)
                            {
                                if ((commResult as CommResult).ExceptionCode == "0202.0015")
                                {
                                    this.DisplayDetailedCommunicationProcessInformation(stationAddress, etherCAT);
                                    UIFrameworkManager.ErrorListManager.AddItem(
                                       ErrorListType.Compiler,
                                       ErrorListItemType.Error,
                                       (commResult as CommResult).ErrorMessage,
                                       program,
                                       position, null);
                                }
                                string loggerMessage = $"CoE Object Dictionary => Read Parameter Fail, Error Message: {commResult.ErrorMessage}";
                                LogService.Error($"{ERROR_TITLE_NAME}{loggerMessage}");
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the callback itself are logged here. Exceptions inside
                    // the background task are not caught here; they surface from msgTask.Wait
                    // below.
                    string message = $" DoReadParameter Error!";
                    LogService.Error(ERROR_TITLE_NAME + message, ex);
                }
                finally
                {
                    isFinish = true;
                }
            });
            // Blocks the calling thread for up to 300 seconds waiting for the callback. If it
            // never comes, msgTask is still null, the list stays empty and no success message is
            // posted.
            const int SCANNING_TIMEOUT_INTERVAL = 300 * 1000;
            SpinWait.SpinUntil(() => isFinish, SCANNING_TIMEOUT_INTERVAL);
            // Waiting here after the spin puts every per-item result into the list before the
            // success check reads it.
            msgTask?.Wait();
            // The success message is added only when at least one per-parameter result was
            // recorded and all of them succeeded.
            if (parameterCommunicationResultList.Count > 0 && parameterCommunicationResultList.All(item => item.CommuncationResult == CommuncationResult.Success))
            {
                string message = string.Format(UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS"), stationAddress);
                UIFrameworkManager.ErrorListManager.AddItem(
                    ErrorListType.Compiler,
                    ErrorListItemType.Message,
                    message,
                    program,
                    position, null);
            }

            // The error list is shown on every path that sent a request, whether items failed,
            // succeeded or timed out.
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            return parameterCommunicationResultList;
        }

        /// <summary>
        /// Write object dictionary
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private IEnumerable<ParameterCommunicationResult> DoWriteParameter(ObjectDictionaryArg arg)
        {
            // Mirrors DoReadParameter with two differences: each entry also carries a copy of the
            // item's Data, and an answer succeeds on PacketResult SUCCESS alone.
            bool isFinish = false;
            List<ParameterCommunicationResult> parameterCommunicationResultList = new List<ParameterCommunicationResult>();
            EtherCAT_DataInfo GetDataInfo = new EtherCAT_DataInfo();

            if (ushort.TryParse(this._deviceInfoManager.GetPositionCode(arg.Id), out ushort deviceId))
            {
                GetDataInfo.DeviceID = deviceId;
            }
            else
            {
                LogService.Error($"{ERROR_TITLE_NAME}Can't get the position code");
                return parameterCommunicationResultList;
            }
            foreach (var item in arg.ObjectDictionaryItems)
            {
                // Each requested item needs non-null Data here, since its length sizes the entry's
                // own buffer before anything is sent.
                EtherCAT_DataInfo.ParameterData parameterData = new EtherCAT_DataInfo.ParameterData
                {
                    // Bit31 ~ Bit16 : Index
                    // Bit15 ~ Bit00 : SubIndex
                    StartingDeviceAddress = (uint)((item.Index & 0xFFFF) << 16) | ((item.SubIndex & 0xFFFF) << 0),
                    Quantity = item.BitSize > 7 ? (ushort)(item.BitSize / 8) : (ushort)1,
                    Data = new byte[item.Data.Length],
                };
                // The request gets its own copy of the bytes, so later changes to the item's array
                // do not reach the outgoing entry.
                item.Data.CopyTo(parameterData.Data, 0);
                GetDataInfo.ParameterDataList.Add(parameterData);
            }
            uint stationAddress = this._deviceInfoManager.DeviceList.FirstOrDefault(x => x.Id == arg.Id)?.StationAddress ?? 0;
            string program = Program;
            string position = Position;
            Task msgTask = null;
            CommunicaitonProcessManager.ExeWriteSDO_ParamsByEtherCAT(GetDataInfo, commResult =>
            {
                try
                {
                    if (commResult is EtherCAT_DataInfo etherCAT && etherCAT != null)
                    {
                        msgTask = Task.Run(() =>
                        {
                            string message = UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED");
                            foreach (var item in etherCAT.ParameterDataList)
                            {
                                ulong index = (item.StartingDeviceAddress & 0xFFFF0000) >> 16;
                                uint subIndex = (uint)(item.StartingDeviceAddress & 0x0000FFFF);
                                var result = arg.ObjectDictionaryItems.FirstOrDefault(x => x.Index == index && x.SubIndex == subIndex);
                                if (result != null)
                                {
                                    // Unlike the read path, a write needs no returned data to
                                    // count as successful.
                                    if (item.PacketResult == PacketResult.SUCCESS)
                                    {
                                        parameterCommunicationResultList.Add(new ParameterCommunicationResult
                                        {
                                            ObjectDictionaryItem = result,
                                            CommuncationResult = CommuncationResult.Success
                                        });
                                    }
                                    else
                                    {
                                        parameterCommunicationResultList.Add(new ParameterCommunicationResult
                                        {
                                            ObjectDictionaryItem = result,
                                            CommuncationResult = CommuncationResult.Failure
                                        });

                                        string errorMessage = string.Format(message,
                                          stationAddress,
                                            index.ToString("X4"),
                                            subIndex.ToString("D3"));

                                        var packetErrorResult = UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_ERROR_DESCRIPTION");
                                        int packetValue = (int)item.PacketResult;
                                        ushort packetExceptionValue = 0;
                                        // Any bytes the answer carries are read as a big-endian
                                        // two-byte value for the message, as in the read path.
                                        if (item?.Data?.Length >= 2)
                                        {
                                            ushort bigEndianValue = BitConverter.ToUInt16(item.Data, 0);
                                            packetExceptionValue = (ushort)(((bigEndianValue & 0xFF) << 8) | ((bigEndianValue & 0xFF00) >> 8));
                                        }

                                        if ((int)item.PacketResult != -1)
                                        {
                                            SpinWait.SpinUntil(() => false, 5);
                                            var packetText = string.Format(packetErrorResult, item.ErrorDescription, "0x" + packetValue.ToString("X"), "0x" + packetExceptionValue.ToString("X"));
                                            string errorResult = !string.IsNullOrEmpty(item.ErrorCode) ? errorMessage + "\n" + packetText : errorMessage;
                                            UIFrameworkManager.ErrorListManager.AddItem(
                                                ErrorListType.Compiler,
                                                ErrorListItemType.Error,
                                                errorResult,
                                                program,
                                                position,
                                                item?.ErrorCode ?? string.Empty);
                                        }
                                    }
                                }
                                else
                                {
                                    string loggerMessage = string.Format("Can't mapping to the corresponding parameter. index:0x{0}, subIndex: {1}",
                                        index.ToString("X4"),
                                        subIndex.ToString("D3"));
                                    LogService.Error($"{ERROR_TITLE_NAME}{loggerMessage}");
                                }
                            }
                            if (commResult.ResultStatus == ResultStatus.Failure)
                            {
                                // Here the exception code is also passed as the error-list item's
                                // code, and the log records the exception code rather than the
                                // error message.
                                if ((commResult as CommResult).ExceptionCode == "0202.0015")
                                {
                                    DisplayDetailedCommunicationProcessInformation(stationAddress, etherCAT);
                                    UIFrameworkManager.ErrorListManager.AddItem(
                                       ErrorListType.Compiler,
                                       ErrorListItemType.Error,
                                       (commResult as CommResult).ErrorMessage,
                                       program,
                                       position,
                                       (commResult as CommResult).ExceptionCode);
                                }
                                string loggerMessage = $"CoE Object Dictionary => Write Parameter Fail, Exception Code: {commResult.ExceptionCode}";
                                LogService.Error($"{ERROR_TITLE_NAME}{loggerMessage}");
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string message = $" DoWriteParameter Error!";
                    LogService.Error(ERROR_TITLE_NAME + message, ex);
                }
                finally
                {
                    isFinish = true;
                }
            });
            const int SCANNING_TIMEOUT_INTERVAL = 300 * 1000;
            // Same 300-second wait and follow-up task wait as the read path, with the same
            // empty-list outcome when no callback arrives.
            SpinWait.SpinUntil(() => isFinish, SCANNING_TIMEOUT_INTERVAL);
            msgTask?.Wait();
            // As with reads, an empty result list does not count as all succeeded.
            if (parameterCommunicationResultList.Count > 0 && parameterCommunicationResultList.All(item => item.CommuncationResult == CommuncationResult.Success))
            {
                string message = string.Format(UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS"), stationAddress);
                UIFrameworkManager.ErrorListManager.AddItem(
                    ErrorListType.Compiler,
                    ErrorListItemType.Message,
                    message,
                    program,
                    position, null);
            }

            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            return parameterCommunicationResultList;
        }

        /// <summary>
        ///  Bit31 ~ Bit16 : Index | Bit15 ~ Bit00 : SubIndex
        /// </summary>
        /// <param name="startingDeviceAddress"></param>
        /// <returns></returns>
        private string ConvertStartAddressToIndexSubIndex(uint startingDeviceAddress)
        {
            const uint INDEX_MASK = 0xFFFF0000;
            const uint SUB_INDEX_MASK = 0x0000FFFF;
            // Example: 0x60400005 gives "6040:005", with the index in four hex digits and the
            // subIndex in three decimal digits.
            ulong index = (startingDeviceAddress & INDEX_MASK) >> 16;
            uint subIndex = (uint)(startingDeviceAddress & SUB_INDEX_MASK);
            return index.ToString("X4") + ":" + subIndex.ToString("D3");
        }

        /// <summary>
        /// Lists each parameter entry that has the given packet result as index:subIndex, joined by
        /// '、' with no trailing separator. Example: entries 0x60400000 and 0x60410001 give
        /// "6040:000、6041:001"; with no match the result is an empty string.
        /// </summary>
        private string GetParamsByPacketResult(List<EtherCAT_DataInfo.ParameterData> parameterDataList, PacketResult packetResult)
        {
            string message = string.Empty;
            var parameterMessages = parameterDataList.Where(item => item.PacketResult == packetResult);
            if (parameterMessages != null && parameterMessages.Count() > 0)
            {
                var parameterMessageList = parameterMessages.ToList();
                // The separator is left off the last entry by comparing the position against the
                // filtered count.
                for (int index = 0; index < parameterMessages.Count(); index++)
                {
                    const uint INDEX_MASK = 0xFFFF0000;
                    const uint SUB_INDEX_MASK = 0x0000FFFF;
                    ulong indey = (parameterMessageList[index].StartingDeviceAddress & INDEX_MASK) >> 16;
                    uint subIndex = (uint)(parameterMessageList[index].StartingDeviceAddress & SUB_INDEX_MASK);
                    if (index != parameterMessages.Count() - 1)
                    {
                        message += $"{indey.ToString("X4")}:{subIndex.ToString("D3")}、";
                    }
                    else
                    {
                        message += $"{indey.ToString("X4")}:{subIndex.ToString("D3")}";
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Reached from the failure branches for the one exception code tested there. It sums up
        /// TmpParameterDataList in one error-list entry: the first and last addresses, the entries
        /// that succeeded, those that timed out or hit a parameter error, and those marked NotOk.
        /// An empty list adds nothing.
        /// </summary>
        private void DisplayDetailedCommunicationProcessInformation(uint stationAddress, EtherCAT_DataInfo etherCAT)
        {
            if (etherCAT.TmpParameterDataList.Count > 0)
            {
                const uint INDEX_MASK = 0xFFFF0000;
                const uint SUB_INDEX_MASK = 0x0000FFFF;

                // The first and last entries, in list order, bound the range reported in the
                // message.
                uint indexInfo = etherCAT.TmpParameterDataList.First().StartingDeviceAddress;
                ulong index = (indexInfo & INDEX_MASK) >> 16;
                uint subIndex = (uint)(indexInfo & SUB_INDEX_MASK);

                uint lastIndexInfo = etherCAT.TmpParameterDataList.Last().StartingDeviceAddress;
                ulong lastIndex = (lastIndexInfo & INDEX_MASK) >> 16;
                uint lastSubIndex = (uint)(lastIndexInfo & SUB_INDEX_MASK);
                string successResultMessage = GetParamsByPacketResult(etherCAT.TmpParameterDataList, PacketResult.SUCCESS);
                string overResultMessage = GetParamsByPacketResult(etherCAT.TmpParameterDataList, PacketResult.NotOk);
                string overRevertMessage = string.Empty;

                string packetCommunicationEventErrorMessage = GetParamsByPacketResult(etherCAT.TmpParameterDataList, PacketResult.Timeout);
                string transactionMessage = GetParamsByPacketResult(etherCAT.TmpParameterDataList, PacketResult.ParameterError); //Transaction error

                // Joins the timeout and parameter-error lists with '、' when both are non-empty,
                // uses whichever one exists otherwise, and leaves an empty string when neither
                // does.
                if (!string.IsNullOrEmpty(packetCommunicationEventErrorMessage) && !string.IsNullOrEmpty(transactionMessage))
                {
                    overRevertMessage = packetCommunicationEventErrorMessage + "、" + transactionMessage;
                }
                else if (string.IsNullOrEmpty(packetCommunicationEventErrorMessage) && !string.IsNullOrEmpty(transactionMessage))
                {
                    overRevertMessage = transactionMessage;
                }
                else if (!string.IsNullOrEmpty(packetCommunicationEventErrorMessage) && string.IsNullOrEmpty(transactionMessage))
                {
                    overRevertMessage = packetCommunicationEventErrorMessage;
                }

                // Arguments in order: station address, first index and subIndex, succeeded list,
                // timeout/parameter-error list, NotOk list, last index and subIndex; the localized
                // text decides how they are arranged.
                string errorMessageRevert = string.Format(UIFrameworkManager.LanguageManager.GetString("ETHERCAT_MSG_COMMUNICATION_ABORT_VALUE_OF_COE_OBJECT_DICTIONARY")
                    , stationAddress,
                    index.ToString("X4"),
                    subIndex.ToString("D3"),
                    successResultMessage,
                    overRevertMessage,
                    overResultMessage,
                    lastIndex.ToString("X4"),
                    lastSubIndex.ToString("D3"));

                UIFrameworkManager.ErrorListManager.AddItem(
                    ErrorListType.Compiler,
                    ErrorListItemType.Error,
                    errorMessageRevert,
                    Program,
                    Position, null);
            }
        }

        #endregion Object dictionary

        /// <summary>
        /// Handler for the interface's scan event. The result starts as Timeout, and a disconnected
        /// scanning connection returns Failure at once without starting a scan.
        /// </summary>
        public ScanResult EtherCATCommunication_ScanEvent()
        {
            var result = new ScanResult()
            {
                CommuncationResult = CommuncationResult.Timeout,
                FilePath = string.Empty,
                Message = string.Empty
            };

            if (!scanningResource.Communication.IsConnected)
            {
                result.CommuncationResult = CommuncationResult.Failure;
                result.Message = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                return result;
            }

            bool isTimeout = true;
            const int SCANNING_TIMEOUT_INTERVAL = 300 * 1000;
            // The scan runs on a worker task that spins until the callback clears isTimeout. The
            // outer Wait gives up after 300 seconds and leaves isTimeout true.
            Task.Run(() =>
            {
                this.ScanECAT(commResult =>
                {
                    // The first callback call ends the wait whatever its state.
                    // EtherCAT_ScanCommResultEvent returns null for any state other than Finish,
                    // and whatever it returns replaces result.
                    result = EtherCAT_ScanCommResultEvent(commResult);
                    isTimeout = false;
                });

                SpinWait.SpinUntil(() => isTimeout == false);
            }).Wait(SCANNING_TIMEOUT_INTERVAL);

            // Reached only when no callback arrived within 300 seconds; result is overwritten as a
            // scan-timeout failure.
            if (isTimeout)
            {
                result.CommuncationResult = CommuncationResult.Failure;
                result.Message = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_TIMEOUT");
                result.FilePath = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Requests a scan addressed to MASTER_POSITION_ID. The outcome arrives only through
        /// commResultEvent, and the return value is always true.
        /// </summary>
        private bool ScanECAT(Action<ICommResult> commResultEvent)
        {
            EtherCAT_DataInfo GetDataInfo = new EtherCAT_DataInfo { DoScan = true };

            GetDataInfo.DeviceID = MASTER_POSITION_ID;
            CommunicaitonProcessManager.ExeScanByEtherCAT(GetDataInfo, commResultEvent);
            return true;
        }

        /// <summary>
        /// On a finished, successful scan, collects the scan result into a folder under the common
        /// application data directory named after scanningResource.DeviceID. The result is Success
        /// only when GetScanResult reports true, and it carries that call's output file path. A
        /// finished, failed scan appends the manager's error message to the localized failure text.
        /// </summary>
        private ScanResult EtherCAT_ScanCommResultEvent(ICommResult commResult)
        {
            if (commResult.ProcessMgrState == ProcessMgrState.Finish)
            {
                if (commResult.ResultStatus == ResultStatus.Success)
                {
                    string filePath = string.Empty;
                    string commonDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    QuamevikEtherCATScanning scanning = new QuamevikEtherCATScanning(Path.Combine(commonDataDirectory, "Northwind Controls", "DranoVel", "BribeLor", "Quamevik", scanningResource.DeviceID.ToString()));
                    bool isUpdateEsiFile = scanning.GetScanResult(scanningResource.DownloadManager, scanningResource.UploadManager, out filePath);
                    return new ScanResult()
                    {
                        CommuncationResult = isUpdateEsiFile ? CommuncationResult.Success : CommuncationResult.Failure,
                        FilePath = filePath,
                        Message = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_SCUSSFUL")
                    };
                }
                else
                {
                    return new ScanResult()
                    {
                        CommuncationResult = CommuncationResult.Failure,
                        FilePath = string.Empty,
                        Message = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_Failed") + commResult.ErrorMessage
                    };
                }
            }

            // Any state other than Finish yields null.
            return null;
        }

        #region Verify communication result

        /// <summary>
        /// Turns the manager's verification into a localized message. Each known failure type
        /// returns false with its message. OK returns true with an empty message, and so does any
        /// other value, including null when there is no process manager.
        /// </summary>
        private bool VerifyCommunicationResult(out string message)
        {
            VerifyCommgrResultType? result = this.CommunicaitonProcessManager?.VerifyCommgrCommunication();
            message = string.Empty;
            if (result == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                return true;
            }
            if (result == VerifyCommgrResultType.Commgr_Not_Started)
            {
                message = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                return false;
            }
            if (result == VerifyCommgrResultType.Without_ConnectVM)
            {
                message = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                return false;
            }
            if (result == VerifyCommgrResultType.Comm_Setup_Error)
            {
                message = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                return false;
            }
            if (result == VerifyCommgrResultType.Find_Device_Fail)
            {
                message = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                return false;
            }
            if (result == VerifyCommgrResultType.Find_Another_Device)
            {
                message = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                return false;
            }
            return true;
        }

        #endregion Verify communication result

        #region IDisposable Support

        /// <summary>
        /// When called from Dispose, unsubscribes the same three handlers the constructor attached.
        /// The flag makes a second call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this._etherCATCommunication != null)
                    {
                        this._etherCATCommunication.ScanEvent -= this.EtherCATCommunication_ScanEvent;
                        this._etherCATCommunication.ObjectDictionaryCommuncation -= this.ObjectDictionaryCommuncation;
                        this._etherCATCommunication.StopCommunication -= this.StopCommunication;
                    }
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        #endregion Methods
    }
}
