/*
 * Handles teardown, reset, event declarations and text-payload building for this communication
 * process manager. Dispose runs InitialCommThread and, when disposing, stops the base
 * communication thread. It then disposes the option, result and register-data objects the class
 * holds and sets each field to null. ResetCommProcessMgr clears the error strings and the schedule
 * list, then runs InitialCommThread again. The two Calculate methods turn a list of
 * RegisterDataInfo items into a semicolon-separated "name,count,0xvalue" text, encode it with
 * Encoding.Default, and return whatever bytes asCommunication produces from that text through an
 * out parameter.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using Tracer = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using Logger = PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using SystemInformation = PelreLin.DranoVel.Communication.CommProcessMgr.SystemInformation;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;


namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Teardown in three stages: InitialCommThread, then a guarded thread stop only when
        /// disposing is true, then the field clearing. The clearing stage runs for both values of
        /// disposing. Each field is null-checked and then set to null, so a second call to Dispose
        /// finds nothing left to clear and skips every block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs before the disposing check, so it executes on both the explicit path and the
            // finalizer path.
            InitialCommThread();

            if (disposing)
            {
                try
                {
                    // Any exception from stopping the thread is caught and dropped so that the
                    // clearing steps below still run.
                    base.StopCommThread();
                }
                catch (System.Exception)
                {

                }
            }
            #region Clear Variable
            // From here on, fields that hold disposable objects are disposed before their
            // reference is dropped. Fields without a Dispose call are only set to null.
            if (ProjectDownloadOption != null)
            {
                ProjectDownloadOption.Dispose();
                ProjectDownloadOption = null;
            }
            // This field is set to null without a Dispose call, unlike ProjectDownloadOption
            // above.
            if (ProjectUploadOption != null)
            {
                ProjectUploadOption = null;
            }
            if (ProjectUploadResult != null)
            {
                ProjectUploadResult.Dispose();
                ProjectUploadResult = null;
            }

            if (ProjectEIPDownloadOption != null)
            {
                ProjectEIPDownloadOption.Dispose();
                ProjectEIPDownloadOption = null;
            }

            if (PPTDownloadOption != null)
            {
                PPTDownloadOption.Dispose();
                PPTDownloadOption = null;
            }
            
            // As with ProjectUploadOption, only the reference is released here; PPTUploadResult
            // below is disposed.
            if (PPTUploadOption != null)
            {
                PPTUploadOption = null;
            }
            if (PPTUploadResult != null)
            {
                PPTUploadResult.Dispose();
                PPTUploadResult = null;
            }

            if (OnlineEditSendChangeOption != null)
            {
                OnlineEditSendChangeOption.Dispose();
                OnlineEditSendChangeOption = null;
            }

            // The utility reference is released; no Dispose call is made on it here.
            if (CommProcUtil != null)
            {
                CommProcUtil = null;
            }

            #region Clear Register Variable
            // Each register list below follows the same pattern: every element is disposed, then
            // the list field is set to null. Dispose is called on each element with no check, so
            // the lists are expected to hold no null entries; a null element would throw and stop
            // the remaining cleanup. An empty list skips the loop and is simply set to null.
            if (PrepareToSetValueData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToSetValueData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToSetValueData = null;
            }
            // The Method1 lists are cleared separately from their plain counterparts because they
            // are distinct fields.
            if (PrepareToSetValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToSetValueDataMethod1)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToSetValueDataMethod1 = null;
            }
            if (PrepareToReadValueData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToReadValueData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToReadValueData = null;
            }
            if (PrepareToReadValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToReadValueDataMethod1)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToReadValueDataMethod1 = null;
            }

            if (PrepareToSetBitValueData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToSetBitValueData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToSetBitValueData = null;
            }
            if (PrepareToSetBitValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToSetBitValueDataMethod1)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToSetBitValueDataMethod1 = null;
            }
            if (PrepareToReadBitValueData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToReadBitValueData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToReadBitValueData = null;
            }
            // The force lists are cleared the same way as the set and read lists above.
            if (PrepareToForceSetResetBitData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToForceSetResetBitData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToForceSetResetBitData = null;
            }

            if (PrepareToForceAlltBitData != null)
            {
                foreach (RegisterDataInfo planeSetValueData in PrepareToForceAlltBitData)
                {
                    planeSetValueData.Dispose();
                }
                PrepareToForceAlltBitData = null;
            }

            // Unlike the lists, WriteFileRegisterValue is a single disposable object.
            if (WriteFileRegisterValue != null)
            {
                WriteFileRegisterValue.Dispose();
                WriteFileRegisterValue = null;
            }
            #endregion

            // Only the buffer reference is dropped; no element-wise cleanup is needed for it.
            if (SendDataBuf != null)
            {
                SendDataBuf = null;
            }
            #endregion
        }

        /// <summary>
        /// These events override declarations in AHProtocol_ProcessMgr. As field-like events, each
        /// stays null until a handler subscribes, so any code raising them must allow for a null
        /// value.
        /// </summary>
        public override event GetCurrentDeviceLabelName GetCurrentDeviceLabelNameEvent;
        public override event Func<UserAction, UserAction> OnDiffLabelNameEvent;
        public override event Func<UserAction, UserAction> OnDiffModuleSettingEvent;
        /// <summary>
        /// Controller query results arrive together with a ResultStatus, so handlers can tell a
        /// failed request from an empty result.
        /// </summary>
        public override event Action<DeviceInfomation, string, ResultStatus> OnFinishGetControllerInformation;
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCRunEvent;
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCStopEvent;

        public override event Action<Protocol.QipLib.EtherNetIPNSStatusType, Protocol.QipLib.EtherNetIPMSStatusType, ResultStatus> OnFinishGetEIPSignalEvent;
        /// <summary>
        /// Read-device-status results carry a CPUStatus, two flags and two long values alongside
        /// the ResultStatus.
        /// </summary>
        public override event Action<CPUStatus, bool, bool, long, long, ResultStatus> OnFinishReadDeviceStatusEvent;

        public override event Action<SystemInformation, IOModuleDataInfo, ResultStatus> OnFinishHwOnlineModeEvent;
        public override event Action<SystemInformation, IOModuleDataInfo, object, ResultStatus> OnFinishEIP_RTU_HwOnlineModeEvent;
        public override event Action<string, ResultStatus> OnFinishProgramCleanEvent;
        public override event Action<string, ResultStatus> OnFinishPLCResetEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordSettingEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordChangeEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordCancelEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordCompareEvent;
        public override event Action<PasswordLockStatus, ResultStatus> OnFinishAskPositionPasswordEvent;
        public override event Action<string, ResultStatus> OnFinishPLCIDSettingEvent;

        public override event Action<string, ResultStatus> OnFinishPLCIDCancelEvent;
        public override event Action<string, ResultStatus> OnFinishPLCIDCompareEvent;
        public override event Action<string, SystemTimeInfo, ResultStatus> OnFinishSystemTimeReadEvent;
        public override event Action<string, ResultStatus> OnFinishSystemTimeSetEvent;

        /// <summary>
        /// Log read results carry the log type, a string and the list of read entries; log clearing
        /// reports only the type, a string and the status.
        /// </summary>
        public override event Action<LogType, string, List<LogInformation>, ResultStatus> OnFinishLogReadEvent;
        public override event Action<LogType, string, ResultStatus> OnFinishLogClearEvent;

        public override event Action<IOModuleDataInfo, ResultStatus> OnFinishIOModuleScanEvent;
        /// <summary>
        /// Progress events pass a ProgressStatus plus two integers, while the matching finish event
        /// reports the final result.
        /// </summary>
        public override event Action<ProgressStatus, int, int> OnProgressIOModuleScanEvent;

        public override event Action<IOModuleDataInfo, object, ResultStatus> OnFinishEIP_RTU_IOModuleScanEvent;
        public override event Action<ProgressStatus, object, int, int> OnProgressEIP_RTU_IOModuleScanEvent;
        public override event Action<bool, int, int> OnParameterDownloadEvent;
        /// <summary>
        /// Declared without override, so this event belongs to this class alone. Callers holding
        /// only a base-class reference cannot subscribe to it.
        /// </summary>
        public event Action<ResultStatus> OnFinishParameterDownloadEvent;

        public override event Action<bool, int, int> OnParameterUploadEvent;
        /// <summary>
        /// Parameter upload progress uses a bool and two ints; the finish event hands back the
        /// uploaded CPU parameter list.
        /// </summary>
        public override event Action<List<ParameterDataInfo.CPUParameter>, ResultStatus> OnFinishParameterUploadEvent;

        public override event Action<ResultStatus> OnFinishModuleSettingDownloadEvent;
        public override event Action<ProgressStatus, int, int> OnProgressModuleSettingDownloadEvent;
        public override event Action<IOModuleDataInfo, ResultStatus> OnFinishModuleSettingUploadEvent;
        public override event Action<ProgressStatus, int, int> OnProgressModuleSettingUploadEvent;

        public override event Action<ResultStatus> OnFinishModuleSettingDownloadEIPEvent;
        public override event Action<ProgressStatus, int, int> OnProgressModuleSettingDownloadEIPEvent;
        public override event Action<IOModuleDataInfo, ResultStatus> OnFinishModuleSettingUploadEIPEvent;
        public override event Action<ProgressStatus, int, int> OnProgressModuleSettingUploadEIPEvent;

        public override event Action<List<DataExTableInfo>, ResultStatus> OnFinishDataExchangeTableOnlineEvent;

        public override event Action<string, List<DataExTableInfo>, ResultStatus, FailureType> OnFinishDownloadDataExchangeTableEvent;
        public override event Action<ProgressStatus, object, int, int> OnProgressDownloadDataExchangeTableEvent;
        public override event Action<string, List<DataExTableInfo>, ResultStatus> OnFinishUploadDataExchangeTableEvent;
        public override event Action<ProgressStatus, object, int, int> OnProgressUploadDataExchangeTableEvent;
        /// <summary>
        /// A Func event: the class asks a subscriber for a value and uses the int it returns. With
        /// no subscriber the event is null, and invoking it would throw.
        /// </summary>
        public override event Func<string, DataExTableInfo, int> GetCurrentMaxIOConnectionsEvent;

        /// <summary>
        /// Gives the base class the current byte-code flash-write progress value held in
        /// ByteCodeWriteToFlashLengthProgress.
        /// </summary>
        protected override int FinishGetByteCodeToFlashProgressAct()
        {
            return ByteCodeWriteToFlashLengthProgress;
        }

        /// <summary>
        /// Same role as above, for the source-code flash write.
        /// </summary>
        protected override int FinishGetSourceCodeToFlashProgressAct()
        {
            return SourceCodeWriteToFlashLengthProgress;
        }

        /// <summary>
        /// Returns the last download error text. ResetCommProcessMgr sets it back to an empty
        /// string.
        /// </summary>
        protected override string FinishDownloadProgramAct()
        {
            return DownloadLastErrorMsg;
        }

        /// <summary>
        /// Program download and upload events: one finish event plus separate progress events for
        /// byte code and source code, each phase reported on its own.
        /// </summary>
        public override event Action<DownloadErrorMessage, ResultStatus> OnFinishDownloadProgramEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToMemEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToFlashEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToMemEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToFlashEvent;
        public override event Action<UploadResult, ResultStatus> OnFinishUploadProgramEvent;
        public override event Action<ProgressStatus, int, int> OnProgressUploadProgramByteCodeEvent;
        public override event Action<ProgressStatus, int, int> OnProgressUploadProgramSourceCodeEvent;

        /// <summary>
        /// Position table download and upload use the same finish-plus-progress pairing as program
        /// transfer.
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishDownloadPositionTableEvent;
        public override event Action<ProgressStatus, int, int> OnProgressPositionTableWriteToFlashEvent;
        public override event Action<UploadResult, ResultStatus> OnFinishUploadPositionTableEvent;
        public override event Action<ProgressStatus, int, int> OnProgressPositionTableUploadEvent;

        //EIPTag上傳下載事件宣告
        public override event Action<string, ResultStatus> OnFinishDownloadEIPTagDataEvent;
        public override event Action<ProgressStatus, int, int> OnProgressEIPTagDataWriteToFlashEvent;

        /// <summary>
        /// Register monitoring and forcing results; force results report a string alongside the
        /// status.
        /// </summary>
        public override event Action<ResultStatus> OnFinishMonitorRegisterEvent;
        public override event Action<string, ResultStatus> OnFinishForceBitValueEvent;
        public override event Action<string, ResultStatus> OnFinishAllForceCancelEvent;
        public override event Action<string, ResultStatus> OnFinishForceCoilTableEvent;

        public override event Action<List<string>, ResultStatus> OnFinishCompareChecksumEvent;

        /// <summary>
        /// File register write reports progress and a string result; the read finish event hands
        /// back the raw bytes read.
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishWriteFileRegisterEvent;
        public override event Action<ProgressStatus, int, int> OnProgressWriteFileRegisterEvent;
        public override event Action<Byte[], ResultStatus> OnFinishReadFileRegisterEvent;
        public override event Action<ProgressStatus, int, int> OnProgressReadFileRegisterEvent;

        /// <summary>
        /// Each set or monitor operation has a plain variant and a Method1 variant with separate
        /// progress and finish events. These line up with the separate PrepareTo...Method1 lists
        /// cleared in Dispose.
        /// </summary>
        public override event Action<ProgressStatus, int, int> OnProgressSetWordValueEvent;
        public override event Action<string, ResultStatus> OnFinishSetWordValueEvent;
        public override event Action<ProgressStatus, int, int> OnProgressSetWordValueMethod1Event;
        public override event Action<string, ResultStatus> OnFinishSetWordValueMethod1Event;

        public override event Action<ProgressStatus, int, int> OnProgressSetBitValueEvent;
        public override event Action<string, ResultStatus> OnFinishSetBitValueEvent;
        public override event Action<ProgressStatus, int, int> OnProgressSetBitValueMethod1Event;
        public override event Action<string, ResultStatus> OnFinishSetBitValueMethod1Event;

        public override event Action<ProgressStatus, int, int> OnProgressWordMonitorRegisterEvent;
        /// <summary>
        /// Word monitor results are keyed by string into WordRegisterEntry values; bit monitor
        /// results below use BitRegisterEntry.
        /// </summary>
        public override event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterEvent;
        public override event Action<ProgressStatus, int, int> OnProgressWordMonitorRegisterMethod1Event;
        public override event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterMethod1Event;

        public override event Action<ProgressStatus, int, int> OnProgressBitMonitorRegisterEvent;
        public override event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishBitMonitorRegisterEvent;
        public override event Action<ProgressStatus, int, int> OnProgressBitMonitorRegisterMethod1Event;
        public override event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishBitMonitorRegisterMethod1Event;

        /// <summary>
        /// 讀取結束後會回傳強制表的清單
        /// </summary>
        /// <returns></returns>
        protected override Dictionary<string, bool> FinishForceTableAct()
        {
            // Returns the ForceTableDictionary field itself rather than a copy, so the caller and
            // this class share the same instance.
            return ForceTableDictionary;
        }

        public override event Action<string, ResultStatus> OnFinishRegisterRisingTriggerEvent;
        public override event Action<string, ResultStatus> OnFinishRegisterFallingTriggerEvent;

        public override event Action<string, ResultStatus> OnFinishStartDebugEvent;
        public override event Action<string, ResultStatus> OnFinishAddBreakpointEvent;
        public override event Action<string, ResultStatus> OnFinishDeleteBreakpointEvent;

        /// <summary>
        /// Debug stepping results carry a DebugModeInfo snapshot plus a flag and a message.
        /// </summary>
        public override event Action<DebugModeInfo, Boolean, string, ResultStatus> OnFinishNextMoveEvent;
        public override event Action<ResultStatus> OnEnterStartContinueRunEvent;
        public override event Action<DebugModeInfo, string, ResultStatus> OnFinishSingleRoundOfContinueRunEvent;
        public override event Action<string, ResultStatus> OnFinishStopDebugEvent;

        public override event Action<string, ResultStatus> OnFinishOnlineEditSendChangeEvent;
        public override event Action<UInt16, ResultOnlineEditStatus> OnWriteOnlineChangeCodeToFlashEvent;

        public override event Action<ResultStatus> OnFinishTracerAutoModeSettingEvent;
        /// <summary>
        /// Like OnFinishParameterDownloadEvent, the ExtMon events here are not overrides and exist
        /// only on this class.
        /// </summary>
        public event Action<ResultStatus> OnFinishExtMonSettingEvent;
        public override event Action<ResultStatus> OnFinishTracerTriggerModeSettingEvent;
        public override event Action<ResultStatus> OnFinishTracerTriggeredUploadEvent;
        public override event Action<RegisterValue[], ResultStatus> OnFinishTracerAutoModeUploadEvent;
        public event Action<List<ScopeProtocol.ExtendedMonitor.ExtMonRegValue[]>, String, ResultStatus> OnFinishExtMonUploadEvent;

        /// <summary>
        /// Triggered-upload data arrives as one array per value type plus an int; the separate time
        /// event delivers DateTime stamps with an int.
        /// </summary>
        public override event Action<bool[], short[], int[], long[], float[], double[], int> OnTracerTriggeredUploadEvent;
        public override event Action<Tracer.ActionOrState, ResultStatus> OnFinishTracerStateSettingEvent;
        public override event Action<DateTime[], int> OnTracerTriggeredUploadTimeEvent;

        public override event Action<ResultStatus> OnFinishLoggerAutoModeSettingEvent;
        public override event Action<RegisterValue[], ResultStatus> OnFinishLoggerAutoModeUploadEvent;
        public override event Action<ResultStatus> OnFinishLoggerTriggeredUploadEvent;
        public override event Action<ResultStatus> OnFinishLoggerRecordModeSettingEvent;
        /// <summary>
        /// Logger state results report two ActionOrState values with the status.
        /// </summary>
        public override event Action<Logger.ActionOrState, Logger.ActionOrState, ResultStatus> OnFinishLoggerStateSettingEvent;

        public override event Action<bool[], short[], int[], long[], float[], double[], int> OnLoggerTriggeredUploadEvent;
        public override event Action<DateTime[], int> OnLoggerTriggeredUploadTimeEvent;

        public override event Action<string, ResultStatus> OnFinishScanByCANopenEvent;
        public override event Action<CANopenMaster, ResultStatus> OnFinishMasterInfoByCANopenEvent;
        /// <summary>
        /// CANopen slave info reports a UInt32, the identity object and its existence flags
        /// together.
        /// </summary>
        public override event Action<UInt32, IdentityObject, IdentityObjectExistence, ResultStatus> OnFinishSlaveInfoByCANopenEvent;
        public override event Action<string, ResultStatus> OnFinishSendSdoEvent;
        public override event Action<object, string, ResultStatus> OnFinishDownloadByCANopenEvent;
        public override event Action<string, ResultStatus> OnFinishOnlineByCANopenEvent;

        public override event Action<PelreLin.DranoVel.Product.DescriptionFile.WorkingMode, string, ResultStatus> OnFinishGetWorkingMode;
        public override event Action<string, ResultStatus> OnFinishSetWorkingMode;

        public override event Action<string, string, ResultStatus> OnFinishDownloadParamBackupFile;
        public override event Action<string, ResultStatus> OnStopAllCommunicationFunction;

        public override event Action<VerifyCommgrResultType, ResultStatus> OnFinishVerifyCommgrCommunicationEvent;

        /// <summary>
        /// Timeout and disconnect notifications carry a string and a CommErrorInformation, not a
        /// ResultStatus.
        /// </summary>
        public override event Action<string, CommErrorInformation> OnTimeOutEvent;
        public override event Action<string, CommErrorInformation> OnDisconnectCOMMGREvent;

        #region 重設
        /// <summary>
        /// Returns the manager to an idle state: error strings are emptied, scheduled work in
        /// ScheduleList is discarded, then InitialCommThread runs. Any pending entries in
        /// ScheduleList are lost by this call.
        /// </summary>
        public override void ResetCommProcessMgr()
        {
            exceptionCode = "";
            DownloadLastErrorMsg = "";
            ScheduleList.Clear();
            InitialCommThread();
        }
        #endregion

        #region 轉換功能
        /// <summary>
        /// Builds one "name,1,0x00;" or "name,1,0x01;" entry per item, joins them, encodes the text
        /// and passes it through Get4203FuncRawData. For example, X0 with value [0x00] and Y1 with
        /// value [0x05] give "X0,1,0x00;Y1,1,0x01;". An empty list produces an empty string, so
        /// zero bytes are passed on.
        /// </summary>
        public override Byte[] CalculateCoilSymbolFormat(List<RegisterDataInfo> itemList)
        {
            String readTeamparwString = "";
            String itemRead = "";

            foreach (RegisterDataInfo symbol in itemList)
            {
                itemRead = "";
                // Only the first byte decides the state: zero becomes 0x00, and any nonzero value
                // becomes 0x01. The value array must hold at least one byte.
                if (symbol.getRegisterValueHex()[0] == 0)
                {
                    itemRead = symbol.RegisterName + ",1,0x00;";
                }
                else
                {
                    itemRead = symbol.RegisterName + ",1,0x01;";
                }
                readTeamparwString += itemRead;
            }
            // Encoding.Default is used, so the byte form of register names follows the process's
            // default text encoding.
            Byte[] combineFormat = Encoding.Default.GetBytes(readTeamparwString);
            // The out argument replaces combineFormat with the array produced by
            // Get4203FuncRawData, and that array is what the method returns.
            asCommunication.Get4203FuncRawData(combineFormat, out combineFormat);
            return combineFormat;
        }

        /// <summary>
        /// Formats each item by its ValueByteLength: 2 bytes gives one 16-bit word, 4 bytes gives
        /// one or two words, and 8 bytes gives four words. Within each word the two stored bytes
        /// are swapped, so the high byte is printed first. Any other length leaves itemRead empty,
        /// and that item is silently left out of the text.
        /// </summary>
        public override Byte[] CalculateRegisterSymbolFormat(List<RegisterDataInfo> itemList)
        {
            String readTeamparwString = "";
            String itemRead = "";
            Byte[] readTeamparwByte;
            foreach (RegisterDataInfo symbol in itemList)
            {
                itemRead = "";
                // The new 8-byte array is replaced at once by the returned value. The returned
                // array must therefore hold at least ValueByteLength bytes, or the indexing below
                // throws.
                Byte[] value = new Byte[8];
                value = symbol.getRegisterValueHex();
                int length = symbol.ValueByteLength;
                switch (length)
                {
                    case 2:
                        // Swaps the two bytes. For example, D0 with [0x34, 0x12] becomes "1234"
                        // after BitConverter.ToString and dash removal, giving "D0,1,0x1234;".
                        Byte[] tempValue = new Byte[] { 0x00, value[0] };
                        tempValue[0] = value[1];
                        String convertToString = BitConverter.ToString(tempValue).Replace("-", string.Empty);
                        itemRead = symbol.RegisterName + ",1,0x" + convertToString + ";";
                        break;
                    case 4:
                        // Splits four bytes into two byte-swapped words. For example, [0x78, 0x56,
                        // 0x34, 0x12] gives convertToString1 "5678" and convertToString2 "1234".
                        Byte[] tempValue1 = new Byte[2];
                        Byte[] tempValue2 = new Byte[2];
                        tempValue1[1] = value[0];
                        tempValue1[0] = value[1];
                        String convertToString1 = BitConverter.ToString(tempValue1).Replace("-", string.Empty);
                        tempValue2[1] = value[2];
                        tempValue2[0] = value[3];
                        String convertToString2 = BitConverter.ToString(tempValue2).Replace("-", string.Empty);

                        // Names starting with "HC" in any case are sent as one 32-bit value with
                        // the high word first, e.g. "HC0,1,0x12345678;". Other names are sent as
                        // two words, low word first, e.g. "D0,2,0x5678,0x1234;". Substring(0, 2)
                        // throws for names shorter than two characters.
                        if (symbol.RegisterName.Substring(0, 2).ToUpper() == "HC")
                        {
                            itemRead = symbol.RegisterName + ",1,0x" + convertToString2 + convertToString1 + ";";
                        }
                        else
                        {
                            itemRead = symbol.RegisterName + ",2,0x" + convertToString1 + ",0x" + convertToString2 + ";";
                        }
                        break;
                    // Four byte-swapped words are listed in ascending order. For example,
                    // [0x01,0x00,0x02,0x00,0x03,0x00,0x04,0x00] gives
                    // "name,4,0x0001,0x0002,0x0003,0x0004;".
                    case 8:
                        Byte[] tempValue3 = new Byte[2];
                        Byte[] tempValue4 = new Byte[2];
                        Byte[] tempValue5 = new Byte[2];
                        Byte[] tempValue6 = new Byte[2];
                        tempValue3[1] = value[0];
                        tempValue3[0] = value[1];
                        String convertToString3 = BitConverter.ToString(tempValue3).Replace("-", string.Empty);
                        tempValue4[1] = value[2];
                        tempValue4[0] = value[3];
                        String convertToString4 = BitConverter.ToString(tempValue4).Replace("-", string.Empty);
                        tempValue5[1] = value[4];
                        tempValue5[0] = value[5];
                        String convertToString5 = BitConverter.ToString(tempValue5).Replace("-", string.Empty);
                        tempValue6[1] = value[6];
                        tempValue6[0] = value[7];
                        String convertToString6 = BitConverter.ToString(tempValue6).Replace("-", string.Empty);

                        itemRead = symbol.RegisterName + ",4,0x" + convertToString3 + ",0x" + convertToString4 + ",0x" + convertToString5 + ",0x" + convertToString6 + ";";
                        break;
                }
                // Entries are appended in list order with no separator beyond each entry's own
                // trailing semicolon.
                readTeamparwString += itemRead;
            }
            readTeamparwByte = Encoding.Default.GetBytes(readTeamparwString);
            // As in the coil version, the out argument overwrites readTeamparwByte with the array
            // produced by Get4204FuncRawData, and that array is returned.
            asCommunication.Get4204FuncRawData(readTeamparwByte, out readTeamparwByte);

            return readTeamparwByte;
        }
        #endregion
    }
}
