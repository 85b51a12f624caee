/*
 * Sends IO-module write packets through ModbusComm and records each parameter's outcome in an
 * EtherCAT_DataInfo. For the 25-Kbyte packet type it resends entries that come back with result 1.
 * Controller error words are turned into error codes and localized descriptions. The Exe methods
 * do no I/O: they store their arguments in shared fields such as debugInfo and etherCAT_DataInfo,
 * raise boolean flags and return. CommThreadLoop calls CheckMainActionStatus about every
 * millisecond until cancelled and resets the manager after any exception, while
 * ExeStopSpecifyCommunicationFunction lets a caller set StopCommunicationFromUserControl.
 */
using System;
using ParameterData = PelreLin.DranoVel.Communication.CommProcessMgr.EtherCAT_DataInfo.ParameterData;
using System.Collections.Generic;
using System.Threading;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;
using System.Linq;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.ErrorCodeDefinition;
using static PelreLin.DranoVel.Communication.CommProcessMgr.EtherCAT_DataInfo;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Returns true only when every packet in rawDataList was sent and answered without an
        /// early return. On a bad response, a user stop or (for IOModuleDataWrite) a parameter
        /// failure, it fills dataInfo.ExceptionCode and ErrorMessage and returns false. Packets go
        /// out one by one in list order, and startIdx walks dataInfo.ParameterDataList in that same
        /// order, so the list must hold the parameters in packet order.
        /// </summary>
        public Boolean DoIOModuleDataWrite(PacketType type, List<Byte[]> rawDataList, ref EtherCAT_DataInfo dataInfo)
        {
            Boolean result = false;
            // Offset of the current packet's first parameter in ParameterDataList; it moves only
            // when a 25-Kbyte packet finishes, by the widest response seen for that packet.
            int startIdx = 0;
            for (int i = 0; i < rawDataList.Count; i++)
            {
                var request = rawDataList[i];
                // Set once any entry is left to resend and never cleared, so the inner loop for a
                // 25-Kbyte packet ends only by break or return, while other types pass through it
                // once.
                Boolean drFlag = false;
                // Largest response entry count seen for this packet, used as the width of the
                // parameter window so that shorter resend responses still search all of the
                // packet's parameters.
                int maxReceivedNumOfParameter = 0;

                do
                {

                    Byte[] receivedData;
                    ModbusComm.SendAndReceive(request, request.Length, out receivedData);

                    // The function code is the two bytes at offsets 1 and 2 of the request, and
                    // CheckResponseData checks the reply against it.
                    Byte[] funcode = new Byte[2];

                    Buffer.BlockCopy(request, 1, funcode, 0, 2);

                    string exceptionCode = "";
                    string errorMessage = "";

                    if (CheckResponseData(funcode, receivedData, ref exceptionCode, ref errorMessage))
                    {
                        IOModuleDataWriteResponse responsePacket = new IOModuleDataWriteResponse();
                        responsePacket.UnPackData(receivedData);

                        // Only the 25-Kbyte type resends; the plain IOModuleDataWrite type checks
                        // the reply once, and any other type is accepted as soon as
                        // CheckResponseData passes.
                        if (type == PacketType.IOModuleDataWrite25Kbytes)
                        {
                            if (maxReceivedNumOfParameter < responsePacket.WriteDataList.Count)
                            {
                                maxReceivedNumOfParameter = responsePacket.WriteDataList.Count;
                            }

                            IOModuleDataWriteRequest request1 = new IOModuleDataWriteRequest();
                            request1.UnPackData(request); // base on the request to know if some data have been handled or not.
                            // Walking backwards lets RemoveAt(j) drop an entry without shifting
                            // the indices j-1 down to 0 that are still to be visited.
                            for (int j = responsePacket.WriteDataList.Count - 1; j >= 0; j--)
                            {
                                IOModuleDataWriteResponse.WriteData writeData = responsePacket.WriteDataList[j];
                                // Response entry j is paired with request entry j by position, so
                                // the response must list entries in request order and must not
                                // hold more entries than the request.
                                uint serverStartingDeviceAddress = request1.WriteDataList[j].startingDeviceAddress;
                                UpdateEtherCAT_DataResultToTheCorrespondParameter(dataInfo.ParameterDataList, startIdx, maxReceivedNumOfParameter, serverStartingDeviceAddress, (PacketResult)writeData.result, writeData.data);
                                // Entries with result 1 stay in request1 to be sent again; any
                                // other result removes the entry. Example: results 1, 2, 1, 3 on
                                // four entries leave two entries, which are repacked and resent;
                                // when a later reply has no result 1, request1 empties and
                                // startIdx grows by 4.
                                if (writeData.result != 1)
                                {
                                    if (writeData.result == 3 || writeData.result == 2)
                                    {
                                        request1.WriteDataList.RemoveAt(j);
                                    }
                                    else
                                    {
                                        request1.WriteDataList.RemoveAt(j);
                                    }
                                }
                            }

                            // On a user stop, the parameters in this packet's window are copied to
                            // TmpParameterDataList, and the method returns false with a fixed
                            // exception code and its localized text.
                            if (dataInfo.StopCommunicationFromUserControl)
                            {
                                for (var i2 = 0; i2 < maxReceivedNumOfParameter; i2++)
                                {
                                    var idx = i2 + startIdx;
                                    dataInfo.TmpParameterDataList.Add(dataInfo.ParameterDataList[idx]);
                                }

                                var ec = "0202.0015";
                                dataInfo.ExceptionCode = ec;
                                dataInfo.ErrorMessage = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(ec));
                                return result;
                            }

                            if (request1.WriteDataList.Count > 0)
                            {
                                drFlag = true;
                                // Only the first packed packet is taken, so the entries that
                                // remain must fit into one packet under
                                // QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE and
                                // QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT.
                                request = request1.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT).First();
                            }
                            else
                            {
                                // Advance past this packet's parameters so the next packet's
                                // window starts right after them.
                                startIdx += maxReceivedNumOfParameter;
                                break;
                            }
                        }
                        else if (type == PacketType.IOModuleDataWrite)
                        {
                            // Only MachineSateError and IAFailed results count as failures here;
                            // other results let the loop go on to the next packet. The stop check
                            // below runs before the failure check, so a user stop takes priority.
                            Boolean haveParameterFail = responsePacket.WriteDataList.Count(item => item.result == (byte)PacketResult.MachineSateError || item.result == (byte)PacketResult.IAFailed) > 0;

                            if (dataInfo.StopCommunicationFromUserControl)
                            {
                                var ec = "0202.0015";
                                dataInfo.ExceptionCode = ec;
                                dataInfo.ErrorMessage = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(ec));
                                return result;
                            }

                            if (haveParameterFail)
                            {
                                if (responsePacket.WriteDataList.Count > 0)
                                {
                                    // IOModuleDataWriteiResponse.WriteData 只有回傳一個Parameter錯誤訊息
                                    EtherCAT_ErrorCodeParser((PacketResult)responsePacket.WriteDataList[0].result, responsePacket.WriteDataList[0].data, out string errCode, out string errDescription);
                                    dataInfo.ExceptionCode = errCode;
                                    dataInfo.ErrorMessage = errDescription;
                                }
                                else
                                {
                                    LogService.Error($"[Writing] EtherCAT Scan Result: Unknown error");
                                }

                                return false;
                            }
                        }
                    }
                    else // CheckResponseData failed
                    {
                        // A response that fails CheckResponseData ends the whole write at once,
                        // and the later packets in rawDataList are not sent.
                        dataInfo.ExceptionCode = exceptionCode;
                        dataInfo.ErrorMessage = errorMessage;
                        return result;
                    }
                } while (drFlag);
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Applies one response entry to every parameter in [startIdx, startIdx + count) whose
        /// StartingDeviceAddress matches, so duplicate addresses all get the same result. SUCCESS
        /// stores the result and data, ParaFailed leaves the entry unchanged, and any other result
        /// also stores the parsed error code and description. A window running past the end of the
        /// list throws inside the try, which is logged and turned into false.
        /// </summary>
        private Boolean UpdateEtherCAT_DataResultToTheCorrespondParameter(List<ParameterData> parameterDataList, int startIdx, int count, uint startDeviceAddress, PacketResult packetResult, Byte[] rawData)
        {
            try
            {
                for (var i = 0; i < count; i++)
                {
                    var idx = i + startIdx;
                    if (parameterDataList[idx].StartingDeviceAddress == startDeviceAddress)
                    {
                        if (packetResult == PacketResult.SUCCESS)
                        {
                            parameterDataList[idx].PacketResult = packetResult;
                            parameterDataList[idx].Data = rawData;
                        }
                        else if (packetResult != PacketResult.ParaFailed)
                        {
                            parameterDataList[idx].PacketResult = packetResult;
                            parameterDataList[idx].Data = rawData;
                            // The parsed code stays empty when rawData has fewer than two bytes or
                            // the result is neither MachineSateError nor IAFailed.
                            EtherCAT_ErrorCodeParser(packetResult, rawData, out string errCode, out string errDescription);
                            parameterDataList[idx].ErrorCode = errCode;
                            parameterDataList[idx].ErrorDescription = errDescription;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Turns the first two bytes of data into an error number, maps it to an error code string
        /// and fetches the description from the language manager. Only MachineSateError and
        /// IAFailed are mapped; for any other result, or for data that is null or shorter than two
        /// bytes, both outputs stay empty strings.
        /// </summary>
        private void EtherCAT_ErrorCodeParser(PacketResult packetResult, Byte[] data, out string errCode, out string errDescription)
        {
            int iErrorCode = 0;
            errCode = string.Empty;
            errDescription = string.Empty;
            if (data != null && data.Count() >= 2)
            {
                // BitConverter reads the two bytes in the machine's byte order, and ReverseBytes
                // is applied to that value before it is matched against the cases.
                iErrorCode = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(data, 0));
            }
            else
            {
                return;
            }

            if (packetResult == PacketResult.MachineSateError)
            {
                // Numbers not listed fall to the default code, so an unknown value still gets a
                // code and a description.
                switch (iErrorCode)
                {
                    case 0x01:
                        {
                            errCode = "0200.0032";

                            break;
                        }
                    case 0x02:
                        {
                            errCode = "0200.0033";

                            break;
                        }
                    case 0x03:
                        {
                            errCode = "0200.0034";

                            break;
                        }
                    case 0x04:
                        {
                            errCode = "0200.0035";

                            break;
                        }
                    case 0x05:
                        {
                            errCode = "0200.0036";

                            break;
                        }
                    case 0x06:
                        {
                            errCode = "0200.0037";

                            break;
                        }
                    case 0x07:
                        {
                            errCode = "0200.0038";

                            break;
                        }
                    case 0x5300:
                        {
                            errCode = "0200.0042";

                            break;
                        }
                    case 0x5400:
                        {
                            errCode = "0200.0043";

                            break;
                        }
                    case 0x5401:
                        {
                            errCode = "0200.0044";

                            break;
                        }
                    case 0x5402:
                        {
                            errCode = "0200.0045";

                            break;
                        }
                    case 0x5403:
                        {
                            errCode = "0200.0046";

                            break;
                        }
                    case 0x5404:
                        {
                            errCode = "0200.0047";

                            break;
                        }
                    case 0x5405:
                        {
                            errCode = "0200.0048";

                            break;
                        }
                    case 0x6100:
                        {
                            errCode = "0200.0049";

                            break;
                        }
                    case 0x6101:
                        {
                            errCode = "0200.0050";

                            break;
                        }
                    case 0x6102:
                        {
                            errCode = "0200.0051";

                            break;
                        }
                    case 0x6200:
                        {
                            errCode = "0200.0052";

                            break;
                        }
                    case 0x6441:
                        {
                            errCode = "0200.0053";

                            break;
                        }
                    case 0x6442:
                        {
                            errCode = "0200.0054";

                            break;
                        }
                    case 0x6443:
                        {
                            errCode = "0200.0055";

                            break;
                        }
                    case 0x6447:
                        {
                            errCode = "0200.0056";

                            break;
                        }
                    case 0x6600:
                        {
                            errCode = "0200.0057";

                            break;
                        }
                    case 0x6710:
                        {
                            errCode = "0200.0058";

                            break;
                        }
                    case 0x6712:
                        {
                            errCode = "0200.0059";

                            break;
                        }
                    case 0x6713:
                        {
                            errCode = "0200.0060";

                            break;
                        }
                    case 0x6911:
                        {
                            errCode = "0200.0061";

                            break;
                        }
                    case 0x6930:
                        {
                            errCode = "0200.0062";

                            break;
                        }
                    case 0x6931:
                        {
                            errCode = "0200.0063";

                            break;
                        }
                    case 0x6932:
                        {
                            errCode = "0200.0064";

                            break;
                        }
                    case 0x6936:
                        {
                            errCode = "0200.0065";

                            break;
                        }
                    case 0x8000:
                        {
                            errCode = "0200.0066";

                            break;
                        }
                    case 0x8020:
                        {
                            errCode = "0200.0067";

                            break;
                        }
                    case 0x8021:
                        {
                            errCode = "0200.0068";

                            break;
                        }
                    case 0x8022:
                        {
                            errCode = "0200.0069";

                            break;
                        }
                    case 0x8023:
                        {
                            errCode = "0200.0070";

                            break;
                        }
                    default:
                        {
                            errCode = "0200.0018";

                            break;
                        }
                }
                errDescription = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(errCode));

                return;
            }
            else if (packetResult == PacketResult.IAFailed)
            {
                // Same lookup with a separate, shorter table for IAFailed; unlisted numbers also
                // take the default code.
                switch (iErrorCode)
                {
                    case 0x01:
                        {
                            errCode = "0200.0039";

                            break;
                        }
                    case 0x02:
                        {
                            errCode = "0200.0040";

                            break;
                        }
                    case 0x03:
                        {
                            errCode = "0200.0041";
                            break;
                        }
                    default:
                        {
                            errCode = "0200.0018";

                            break;
                        }
                }
                errDescription = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(errCode));

                return;
            }
        }

        /// <summary>
        /// Fails only when ModbusComm is null, putting the CanNotConnect text from GetExceptionInfo
        /// into csException.
        /// </summary>
        private ResultStatus CheckConnect(ref string csException)
        {
            if (CanConnect == false)
            {
                csException = GetExceptionInfo(E_CornerCommunicationExceptionType.CanNotConnect, null);

                return ResultStatus.Failure;
            }

            return ResultStatus.Success;
        }
        /// <summary>
        /// True whenever a ModbusComm object exists; it does not test the link itself.
        /// </summary>
        protected Boolean CanConnect
        {
            get
            {
                if (ModbusComm == null)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// The getter calls OnGetActivedTaskName directly, and the setter forwards to
        /// OnSetActivedTaskName only when a handler is attached.
        /// </summary>
        public string activeTaskName
        {
            get
            {
                return OnGetActivedTaskName.Invoke();
            }
            set
            {
                OnSetActivedTaskName?.Invoke(value);
            }
        }

        
        /// <summary>
        /// (UI event) read manual control task status from controller -> update to UI Control
        /// </summary>
        private void fnUpdateAllTaskStatus()
        {
            // ToList takes a snapshot, so the loop iterates over a copy and changes to m_taskList
            // made in the callbacks do not break the enumeration.
            foreach (KeyValuePair<string, CornerTask> t in m_pollingInfo.m_taskList.ToList())
            {
                OnSetTaskStatus?.Invoke(t.Value.taskName, (int)t.Value.runState);
            }
        }

        /// <summary>
        /// The run, stop and debug commands only raise flags and return; nothing is sent here, and
        /// a second call before the flag is cleared just sets it again.
        /// </summary>
        public override void ExeControllerRun()
        {
            ControllerRun = true;
        }
        public override void ExeControllerStop()
        {
            ControllerStop = true;
        }
        public override void ExeStartDebug()
        {
            StartDebug = true;
            // Clearing m_preTaskName means no previous task name is carried into a new debug
            // session.
            m_preTaskName = "";
        }
        /// <summary>
        /// Stores step and file in debugInfo, then SetRstBreakpoint stores them again and sets
        /// AddBreakpoint to true.
        /// </summary>
        public void ExeAddBreakpoint(UInt32 step, string fileName = "")
        {
            debugInfo.StepNumber = step;
            debugInfo.FileName = fileName;
            SetRstBreakpoint(true, step, fileName);
        }
        /// <summary>
        /// Shared by add, delete and clear: SetRstBreakPoint marks a breakpoint change as pending,
        /// and AddBreakpoint tells a set from a reset. The values live in the single debugInfo, so
        /// a second call overwrites the step and file of the first.
        /// </summary>
        void SetRstBreakpoint(bool set, UInt32 step, string fileName = "")
        {
            SetRstBreakPoint = true;
            debugInfo.StepNumber = step;
            debugInfo.FileName = fileName;
            AddBreakpoint = set;
        }
        public void ExeDeleteBreakpoint(UInt32 step, string fileName = "")
        {
            debugInfo.StepNumber = step;
            debugInfo.FileName = fileName;
            SetRstBreakpoint(false, step, fileName);
        }

        public override void ExeClearBreakpoints()
        {
            // Clearing is a reset request carrying step UInt32.MaxValue and an empty file name.
            UInt32 step = UInt32.MaxValue;
            SetRstBreakpoint(false, step);
        }

        public void ExeQueryAllTask()
        {
            DebugQueryAllTask = true;
        }
        /// <summary>
        /// Raises the same StartContinueRun flag as ExeStartContinueRun.
        /// </summary>
        public override void ExeNextBreakpoint()
        {
            StartContinueRun = true;
        }

        /// <summary>
        /// Unlike step into and step out, step over also records a target step and file in
        /// debugInfo.
        /// </summary>
        public void ExeStepOver(UInt32 step, string fileName = "")
        {
            DebugToStepOver = true;
            debugInfo.StepNumber = step;
            debugInfo.FileName = fileName;
        }
        public override void ExeStepInto()
        {
            DebugToStepInto = true;
        }
        public void ExeStepOut()
        {
            DebugToStepOut = true;
        }

        public override void ExeStartContinueRun()
        {
            StartContinueRun = true;
        }
        public override void ExeStopContinueRun()
        {
            StopContinueRun = true;
        }
        public override void ExeStopDebug()
        {
            StopDebug = true;
        }

        /// <summary>
        /// All three EtherCAT requests share the single etherCAT_DataInfo field, so a new request
        /// replaces the data of any earlier one; each request keeps its own callback field and
        /// flag.
        /// </summary>
        public override void ExeScanByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {
            this.etherCAT_DataInfo = etherCAT_DataInfo;

            etherCAT_ScanCommResultEvent = commResultEvent;
            ScanByEtherCAT = true;

        }
        public override void ExeReadSDO_ParamsByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {
            this.etherCAT_DataInfo = etherCAT_DataInfo;

            etherCAT_ReadSDO_CommResultEvent = commResultEvent;
            ReadSDOByEtherCAT = true;
        }

        public override void ExeWriteSDO_ParamsByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {

            this.etherCAT_DataInfo = etherCAT_DataInfo;

            etherCAT_WriteSDO_CommResultEvent = commResultEvent;
            WriteSDOByEtherCAT = true;
        }

        /// <summary>
        /// The outer loop restarts the polling loop after an exception, so the thread stops only
        /// when cts_Token is cancelled.
        /// </summary>
        protected override void CommThreadLoop(CancellationToken cts_Token)
        {
            do
            {
            try
            {
                var languageManager = UIFrameworkManager.LanguageManager;

                do
                {
                    // The thread's UI culture is set to the language manager's culture whenever
                    // they differ, so a language change is picked up on the next pass.
                    if (System.Threading.Thread.CurrentThread.CurrentUICulture != languageManager.CurrentCulture)
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = languageManager.CurrentCulture;
                    }
                    CheckMainActionStatus();
                    // Sleeping 1 ms between passes keeps the loop from spinning a core while it
                    // polls.
                    Thread.Sleep(1);
                } while (!cts_Token.IsCancellationRequested);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                LogService.Error("[Title]ASCommProcessMgr\n" + "[Function]CommThreadLoop\n" + "Exception", e);
                base.Record("Title: ASCommProcessMgr, Function: CommThreadLoop, Exception: " + e);
                try
                {
                    // Recovery sets the failure sub-action, runs it, rechecks the main action,
                    // raises the timeout handling and resets the manager, in that order. An
                    // exception during recovery is only logged, so the loop goes on.
                    CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    CheckMainActionStatus();
                    OnTimeoutFromCommunicationModule();
                    ResetCommProcessMgr();
                }
                catch (Exception recoveryException)
                {
                    LogService.Error("[Title]ASCommProcessMgr\n" + "[Function]CommThreadLoop\n" + "Exception", recoveryException);
                }
                // After a failure the state is reset and the outer loop enters the polling loop
                // again.
            }
            } while (!cts_Token.IsCancellationRequested);

        }
        /// <summary>
        /// Both actions are set to none before the control and flag lists are cleared, and
        /// CheckMainAction runs last on that reset state.
        /// </summary>
        protected override void InitialCommThread()
        {
            /*启动主线程Action*/
            CurrentSubAct = SubAction.Sub_NoAction;
            CurrentMainAct = MainAction.Main_NoAction;
            InitialThreadControl();
            InitialThreadFlag();
            CheckMainAction();
        }

        /// <summary>
        /// Creates 95 false entries on the first call; later calls keep the list and its count and
        /// only set every entry back to false.
        /// </summary>
        protected void InitialThreadControl()
        {
            if (ListThread_Control == null)
            {
                ListThread_Control = new List<Boolean>();
                for (int i = 0; i < 95; i++)
                {
                    ListThread_Control.Add(false);
                }
            }
            else
            {
                for (int i = 0; i < ListThread_Control.Count(); i++)
                {
                    ListThread_Control[i] = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as InitialThreadControl, with 7 entries.
        /// </summary>
        private void InitialThreadFlag()
        {
            if (ListThread_Flag == null)
            {
                ListThread_Flag = new List<Boolean>();
                for (int i = 0; i < 7; i++)
                {
                    ListThread_Flag.Add(false);
                }
            }
            else
            {
                for (int i = 0; i < ListThread_Flag.Count(); i++)
                {
                    ListThread_Flag[i] = false;
                }
            }
        }

        /// <summary>
        /// CheckPreExecuteStatus runs first on every pass. A next main action is picked when
        /// Controller_Check_NextMainAct is set or when no main action is current; otherwise nothing
        /// more happens on this pass.
        /// </summary>
        private void CheckMainActionStatus()
        {
            CheckPreExecuteStatus();
            if (Controller_Check_NextMainAct)
            {
                CheckNextMainAction();
            }
            else if (CurrentMainAct == MainAction.Main_NoAction)
            {
                CheckNextMainAction();
            }
        }

        /// <summary>
        /// Only the three EtherCAT operations can be stopped, and any other name is ignored. The
        /// stop only sets a flag on the current etherCAT_DataInfo and does not interrupt a send in
        /// progress; DoIOModuleDataWrite checks StopCommunicationFromUserControl on its dataInfo
        /// after each good response.
        /// </summary>
        public override void ExeStopSpecifyCommunicationFunction(string specifyFunctionName)
        {
            if (specifyFunctionName == nameof(ExeReadSDO_ParamsByEtherCAT)
                || specifyFunctionName == nameof(ExeWriteSDO_ParamsByEtherCAT)
                || specifyFunctionName == nameof(ExeScanByEtherCAT))
            {
                if (etherCAT_DataInfo != null)
                {
                    etherCAT_DataInfo.StopCommunicationFromUserControl = true;
                }
            }
        }
    }
}
