/*
 * Serves as the base for device communication managers. It declares the events that report
 * finished operations, progress and communication errors to the UI side. It also declares a long
 * list of virtual Exe* operations, which by default do nothing, return a fixed value or throw
 * NotImplementedException until a subclass overrides them. A subclass does the device work,
 * usually from the loop that StartCommthread runs on a long-running task and StopCommThread
 * cancels. It reports back through the protected Invoke* helpers. Those helpers raise finish
 * events on a task and progress events on the calling thread. Logging goes through Record, which
 * adds the configured device name as a prefix only when ErrorProcessor's debug mode is on.
 */
using Google.Protobuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Text.RegularExpressions;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Record;
using System.Security.Cryptography;
using System.Reflection;
using PelreLin.DranoVel.Communication.CommProcessMgr.Base;
using System.Security.Policy;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Commgr;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    #region Give UI use the callback functions
    /// <summary>
    /// Implements IDisposable, but Dispose, Dispose(bool) and the finalizer here contain no code.
    /// Cancelling the loop through StopCommThread and releasing anything a subclass holds has to be
    /// done by the subclass or the caller.
    /// </summary>
    public class CommProcessManager : ICommunicationRecord, IDisposable
    {
        #region Event Handle Function Setting

        /// <summary>
        /// A delegate with a return value. If several handlers are attached to an event of this
        /// type, invoking the event yields only the string from the last handler.
        /// </summary>
        public delegate string GetCurrentDeviceLabelName();
        /// <summary>
        /// These are virtual field-like events. A subclass that overrides one gets its own backing
        /// delegate, so the event must be raised through the same declaration that handlers were
        /// added to, or the handlers are not called.
        /// </summary>
        public virtual event GetCurrentDeviceLabelName GetCurrentDeviceLabelNameEvent;

        /// <summary>
        /// Func handlers both receive and return a UserAction. With several subscribers, only the
        /// last handler's returned UserAction reaches whoever invokes the event.
        /// </summary>
        public virtual event Func<UserAction, UserAction> OnDiffLabelNameEvent = null;

        /// <summary>
        /// Shaped as Action&lt;bool, ResultStatus&gt;, so it fits the single-data
        /// InvokeAsyncOnFinishEvent&lt;T&gt; helper with T = bool.
        /// </summary>
        public virtual event Action<bool, ResultStatus> OnFinishLabelNameCheckEvent = null;

        public virtual event Func<UserAction, UserAction> OnDiffModuleSettingEvent = null;

        /// <summary>
        /// The run and stop results carry the CPUStatus read back with the status, and fit
        /// InvokeAsyncOnFinishEvent&lt;T&gt; with T = CPUStatus.
        /// </summary>
        public virtual event Action<CPUStatus, ResultStatus> OnFinishSetPLCRunEvent = null;
        public virtual event Action<CPUStatus, ResultStatus> OnFinishSetPLCStopEvent = null;
        /// <summary>
        /// Two status values plus the result fit the two-data helper, with T1 and T2 as the
        /// EtherNet/IP status enums.
        /// </summary>
        public virtual event Action<EtherNetIPNSStatusType, EtherNetIPMSStatusType, ResultStatus> OnFinishGetEIPSignalEvent = null;


        /// <summary>
        /// Parameterless notification raised synchronously by ScanVisibleWordRegisterEvent below.
        /// </summary>
        public delegate void ScanVisibleWordRegister();
        public event ScanVisibleWordRegister OnScanVisibleWordRegisterEvent;
        /// <summary>
        /// Runs every attached handler on the calling thread before returning. Nothing happens when
        /// no handler is attached.
        /// </summary>
        protected void ScanVisibleWordRegisterEvent()
        {
            if (OnScanVisibleWordRegisterEvent != null)
            {
                OnScanVisibleWordRegisterEvent();
            }
        }

        /// <summary>
        /// Bit-register counterpart of the word scan notification, with the same synchronous
        /// raiser.
        /// </summary>
        public delegate void ScanVisibleBitRegister();
        public event ScanVisibleBitRegister OnScanVisibleBitRegisterEvent;

        /// <summary>
        /// Same pattern as the word version: null check, then a direct synchronous call.
        /// </summary>
        protected void ScanVisibleBitRegisterEvent()
        {
            if (OnScanVisibleBitRegisterEvent != null)
            {
                OnScanVisibleBitRegisterEvent();
            }
        }

        /// <summary>
        /// Notification for the force register table, raised synchronously by the method below.
        /// </summary>
        public delegate void ScanForceRegisterTable();
        public event ScanForceRegisterTable OnScanForceRegisterTableEvent;

        /// <summary>
        /// Calls the handlers in the caller's thread, so a slow handler delays whatever code raised
        /// it.
        /// </summary>
        protected void ScanForceRegisterTableEvent()
        {
            if (OnScanForceRegisterTableEvent != null)
            {
                OnScanForceRegisterTableEvent();
            }
        }

        /// <summary>
        /// The finish events in this group differ only in payload. Each one is raised through the
        /// InvokeAsyncOnFinishEvent overload whose arity matches its Action type.
        /// </summary>
        public virtual event Action<List<string>, ResultStatus> OnFinishInitialTableInitialize = null;
        /// <summary>
        /// Five data values plus ResultStatus. This matches the five-data helper
        /// InvokeAsyncOnFinishEvent&lt;T1, T2, T3, T4, T5&gt;, the largest fixed-arity overload
        /// here.
        /// </summary>
        public virtual event Action<CPUStatus, bool, bool, long, long, ResultStatus> OnFinishReadDeviceStatusEvent = null;
        public virtual event Action<DeviceInfomation, string, ResultStatus> OnFinishGetControllerInformation = null;
        public virtual event Action<bool, ResultStatus> OnFinishHwOnlineCheckEvent = null;
        public virtual event Action<SystemInformation, IOModuleDataInfo, ResultStatus> OnFinishHwOnlineModeEvent = null;
        /// <summary>
        /// Three data values plus ResultStatus, matching InvokeAsyncOnFinishEvent&lt;T1, T2,
        /// T3&gt;. Its third value is typed object, so the handler must cast it.
        /// </summary>
        public virtual event Action<SystemInformation, IOModuleDataInfo, object, ResultStatus> OnFinishEIP_RTU_HwOnlineModeEvent = null;


        /// <summary>
        /// Most password, ID and time events pass a string message with the ResultStatus and use
        /// the single-data helper with T = string.
        /// </summary>
        public virtual event Action<string, ResultStatus> OnFinishPLCResetEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishProgramCleanEvent;
        public virtual event Action<string, ResultStatus> OnFinishPasswordSettingEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPasswordChangeEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPasswordCancelEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPasswordCompareEvent = null;
        /// <summary>
        /// Carries the lock status read from the device instead of a message string.
        /// </summary>
        public virtual event Action<PasswordLockStatus, ResultStatus> OnFinishAskPositionPasswordEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPLCIDSettingEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPLCIDCancelEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishPLCIDCompareEvent = null;
        /// <summary>
        /// The read result carries both a message and the SystemTimeInfo, so it goes through the
        /// two-data helper.
        /// </summary>
        public virtual event Action<string, SystemTimeInfo, ResultStatus> OnFinishSystemTimeReadEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishSystemTimeSetEvent = null;

        /// <summary>
        /// The log type, a message and the list of entries read, raised through the three-data
        /// helper.
        /// </summary>
        public virtual event Action<LogType, string, List<LogInformation>, ResultStatus> OnFinishLogReadEvent = null;
        public virtual event Action<LogType, string, ResultStatus> OnFinishLogClearEvent = null;


        /// <summary>
        /// Scan result and its progress counterpart. Progress events of this
        /// Action&lt;ProgressStatus, int, int&gt; shape are raised synchronously by
        /// InvokeSyncOnProgressEvent.
        /// </summary>
        public virtual event Action<IOModuleDataInfo, ResultStatus> OnFinishIOModuleScanEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressIOModuleScanEvent = null;
        public virtual event Action<IOModuleDataInfo, Object, ResultStatus> OnFinishEIP_RTU_IOModuleScanEvent = null;
        /// <summary>
        /// Progress with an object key. The matching InvokeSyncOnProgressEvent overload takes the
        /// key before the status, but passes the status first to the handler.
        /// </summary>
        public virtual event Action<ProgressStatus, Object, int, int> OnProgressEIP_RTU_IOModuleScanEvent = null;
        /// <summary>
        /// Not virtual and not an Action. It is raised only by the
        /// InvokeAsyncOnFinishEvent(ResultStatus, FailureType, Enum) overload, which returns the
        /// Task so the caller can wait for the handlers.
        /// </summary>
        public event OnFinishParameterDownloadDelegate OnFinishParameterDownload = null;

        /// <summary>
        /// Plain Action&lt;bool, int, int&gt; progress. No Invoke* helper here has this shape, so
        /// whoever raises it calls it directly or through the Delegate/List overload.
        /// </summary>
        public virtual event Action<bool, int, int> OnParameterDownloadEvent = null;
        public virtual event Action<bool, int, int> OnParameterUploadEvent = null;
        /// <summary>
        /// Delivers the uploaded CPU parameters as a list with the result status.
        /// </summary>
        public virtual event Action<List<ParameterDataInfo.CPUParameter>, ResultStatus> OnFinishParameterUploadEvent = null;
        public virtual event Action<DownloadErrorMessage, ResultStatus> OnTest;

        /// <summary>
        /// Module setting download and upload for the normal path and the EIP path. Each pairs a
        /// finish event with a synchronous progress event.
        /// </summary>
        public virtual event Action<ResultStatus> OnFinishModuleSettingDownloadEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressModuleSettingDownloadEvent = null;
        public virtual event Action<IOModuleDataInfo, ResultStatus> OnFinishModuleSettingUploadEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressModuleSettingUploadEvent = null;
        public virtual event Action<ResultStatus> OnFinishModuleSettingDownloadEIPEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressModuleSettingDownloadEIPEvent = null;
        public virtual event Action<IOModuleDataInfo, ResultStatus> OnFinishModuleSettingUploadEIPEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressModuleSettingUploadEIPEvent = null;

        /// <summary>
        /// Data exchange table events. The download finish event also carries a FailureType.
        /// </summary>
        public virtual event Action<List<DataExTableInfo>, ResultStatus> OnFinishDataExchangeTableOnlineEvent = null;
        /// <summary>
        /// Four arguments ending in ResultStatus and FailureType. Only the
        /// InvokeAsyncOnFinishEvent&lt;T1, T2&gt; overload that takes a failure type can raise it.
        /// </summary>
        public virtual event Action<string, List<DataExTableInfo>, ResultStatus, FailureType> OnFinishDownloadDataExchangeTableEvent = null;
        /// <summary>
        /// Keyed progress events, raised by the InvokeSyncOnProgressEvent overload that accepts an
        /// object key.
        /// </summary>
        public virtual event Action<ProgressStatus, Object, int, int> OnProgressDownloadDataExchangeTableEvent = null;
        public virtual event Action<string, List<DataExTableInfo>, ResultStatus> OnFinishUploadDataExchangeTableEvent = null;
        public virtual event Action<ProgressStatus, Object, int, int> OnProgressUploadDataExchangeTableEvent = null;

        /// <summary>
        /// A Func event. The value returned to the invoker comes from the last attached handler
        /// only, and invoking it with no handlers throws because the delegate is null.
        /// </summary>
        public virtual event Func<string, DataExTableInfo, Int32> GetCurrentMaxIOConnectionsEvent;

        /// <summary>
        /// Reports a flash-write progress integer for byte code.
        /// </summary>
        public delegate void Download_ByteCode_Send0002Handler(int temp);
        public event Download_ByteCode_Send0002Handler OnWriteByteCodeToFlashProgress;
        /// <summary>
        /// Asks the overridable FinishGetByteCodeToFlashProgressAct for the value only when a
        /// handler is attached, then passes it synchronously to the handlers.
        /// </summary>
        protected void GetByteCodeWriteToFlashProgress()
        {
            if (OnWriteByteCodeToFlashProgress != null)
                OnWriteByteCodeToFlashProgress(FinishGetByteCodeToFlashProgressAct());
        }
        /// <summary>
        /// Base returns 0, so handlers see 0 unless a subclass overrides this to supply the real
        /// progress.
        /// </summary>
        protected virtual int FinishGetByteCodeToFlashProgressAct()
        {
            return 0;
        }


        /// <summary>
        /// Same arrangement as the byte-code progress, for source code.
        /// </summary>
        public delegate void Download_SourceCode_Send0002Handler(int temp);
        public event Download_SourceCode_Send0002Handler OnWriteSourceCodeToFlashProgress;
        /// <summary>
        /// Calls FinishGetSourceCodeToFlashProgressAct only when someone is listening, and delivers
        /// its value on the calling thread.
        /// </summary>
        protected void GetSourceCodeWriteToFlashProgress()
        {
            if (OnWriteSourceCodeToFlashProgress != null)
                OnWriteSourceCodeToFlashProgress(FinishGetSourceCodeToFlashProgressAct());
        }
        /// <summary>
        /// Base value is 0, which is what handlers receive unless a subclass overrides this.
        /// </summary>
        protected virtual int FinishGetSourceCodeToFlashProgressAct()
        {
            return 0;
        }

        /// <summary>
        /// Completion notice for a program download, carrying a string.
        /// </summary>
        public delegate void DownloadProgramHandler(string temp);
        public event DownloadProgramHandler OnFinishDownloadProgram;
        /// <summary>
        /// Gets the string from FinishDownloadProgramAct and hands it synchronously to the
        /// handlers. The Act method is skipped when no handler is attached.
        /// </summary>
        protected void FinishDownloadProgram()
        {
            if (OnFinishDownloadProgram != null)
            {
                OnFinishDownloadProgram(FinishDownloadProgramAct());
            }
        }
        /// <summary>
        /// Base returns an empty string. Subclasses override this to supply the message the
        /// handlers receive.
        /// </summary>
        protected virtual string FinishDownloadProgramAct()
        {
            return "";
        }


        //download PLC program
        public virtual event Action<string, string, ResultStatus> OnWarningDownloadMessageEvent = null;
        /// <summary>
        /// Program download completion carries a DownloadErrorMessage rather than a string, through
        /// the single-data helper.
        /// </summary>
        public virtual event Action<DownloadErrorMessage, ResultStatus> OnFinishDownloadProgramEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishDownloadInitialTableEvent = null;

        /// <summary>
        /// One progress event per stage of a download: byte code, C byte code, source code and
        /// initial table. Each stage has separate memory-write and flash-write reporting.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToMemEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToFlashEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramCByteCodeWriteToMemEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramCByteCodeWriteToFlashEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToMemEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToFlashEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressInitialTableWriteToMemEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressInitialTableWriteToFlashEvent = null;
        /// <summary>
        /// Upload results come back as an UploadResult with the status, and the uploaded byte code
        /// and source code have their own progress events.
        /// </summary>
        public virtual event Action<UploadResult, ResultStatus> OnFinishUploadProgramEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressUploadProgramByteCodeEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressUploadProgramSourceCodeEvent = null;

        //download or upload position plan table
        public virtual event Action<string, ResultStatus> OnFinishDownloadPositionTableEvent = null;
        /// <summary>
        /// Position table events mirror the program events: a string on download finish and an
        /// UploadResult on upload finish.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressPositionTableWriteToFlashEvent = null;
        public virtual event Action<UploadResult, ResultStatus> OnFinishUploadPositionTableEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressPositionTableUploadEvent = null;

        //download or upload EIP TAG data
        public virtual event Action<string, ResultStatus> OnFinishDownloadEIPTagDataEvent = null;
        /// <summary>
        /// Flash-write progress for EIP tag data, raised synchronously like the other progress
        /// events.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressEIPTagDataWriteToFlashEvent = null;

        //dowload or upload OPCUA  data
        public virtual event Action<string, ResultStatus> OnFinishDownloadOPCUADataEvent = null;
        /// <summary>
        /// Flash-write progress for OPC UA data.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressOPCUADataWriteToFlashEvent = null;

        //ecam
        public virtual event Action<string, ResultStatus> OnFinishDownloadEcamEvent = null;
        /// <summary>
        /// Ecam table download reports memory and flash progress separately. The item-data events
        /// cover file-register and servo transfers.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressEcamWriteToMemEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressEcamWriteToFlashEvent = null;
        public virtual event Action<UploadResult, ResultStatus> OnFinishUploadEcamTableEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressUploadEcamTableEvent = null;
        public virtual event Action<UploadResult, ResultStatus> OnFinishUploadEcamItemsDataEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressUploadEcamItemsDataEvent = null;
        /// <summary>
        /// The file-register upload delivers raw bytes rather than an UploadResult.
        /// </summary>
        public virtual event Action<Byte[], ResultStatus> OnFinishUploadEcamItemDataFromFREvent = null;
        public virtual event Action<string, ResultStatus> OnFinishDownloadEcamItemDataToFREvent = null;
        public virtual event Action<string, ResultStatus> OnFinishDownloadEcamItemDataToServoEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressEcamItemDataToServoEvent = null;
        public virtual event Action<UploadResult, ResultStatus> OnFinishUploadEcamItemDataFromServoEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressUploadEcamItemDataFromServoEvent = null;

        //device monitor/forec
        public virtual event Action<ResultStatus> OnFinishMonitorRegisterEvent = null;
        /// <summary>
        /// Force, set and trigger operations report with a string message, and their progress
        /// events use the synchronous helper.
        /// </summary>
        public virtual event Action<string, ResultStatus> OnFinishForceBitValueEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishAllForceCancelEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishForceCoilTableEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressSetWordValueEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishSetWordValueEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishSetWordValueListEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressSetWordValueMethod1Event = null;
        public virtual event Action<string, ResultStatus> OnFinishSetWordValueMethod1Event = null;


        public virtual event Action<ProgressStatus, int, int> OnProgressSetBitValueEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishSetBitValueEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressSetBitValueMethod1Event = null;
        public virtual event Action<string, ResultStatus> OnFinishSetBitValueMethod1Event = null;
        public virtual event Action<string, ResultStatus> OnFinishSetBitValueListEvent = null;
        /// <summary>
        /// Checksum comparison returns a list of strings instead of one message.
        /// </summary>
        public virtual event Action<List<string>, ResultStatus> OnFinishCompareChecksumEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishWriteFileRegisterEvent = null;
        /// <summary>
        /// A file-register read delivers the raw bytes read.
        /// </summary>
        public virtual event Action<byte[], ResultStatus> OnFinishReadFileRegisterEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressWriteFileRegisterEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressReadFileRegisterEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishRegisterRisingTriggerEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishRegisterFallingTriggerEvent = null;

        //monitor and forec table register
        public virtual event Action<ProgressStatus, int, int> OnProgressWordMonitorRegisterEvent = null;
        /// <summary>
        /// Monitor and read results are dictionaries keyed by register name, with word and bit
        /// entries kept apart.
        /// </summary>
        public virtual event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressWordMonitorRegisterMethod1Event = null;
        public virtual event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterMethod1Event = null;
        public virtual event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterListEvent = null;
        public virtual event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishReadWordValueListEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressBitMonitorRegisterEvent = null;
        public virtual event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishBitMonitorRegisterEvent = null;
        public virtual event Action<ProgressStatus, int, int> OnProgressBitMonitorRegisterMethod1Event = null;
        public virtual event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishBitMonitorRegisterMethod1Event = null;
        public virtual event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishReadBitValueListEvent = null;

        //Force table 
        public delegate void FinishForceRegisterTableHandler(Dictionary<string, Boolean> temp);
        /// <summary>
        /// Raised synchronously by FinishForceBitTableRegister with the dictionary that
        /// FinishForceTableAct builds.
        /// </summary>
        public event FinishForceRegisterTableHandler OnFinishForceTableEvent;
        /// <summary>
        /// Builds the dictionary only when a handler is attached, then calls the handlers on the
        /// current thread.
        /// </summary>
        protected void FinishForceBitTableRegister()
        {
            if (OnFinishForceTableEvent != null)
                OnFinishForceTableEvent(FinishForceTableAct());
        }
        /// <summary>
        /// Base returns null, so handlers must accept a null dictionary unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual Dictionary<string, Boolean> FinishForceTableAct()
        {
            return null;
        }

        public virtual event Action<string, ResultStatus> OnFinishStartDebugEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishAddBreakpointEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishDeleteBreakpointEvent = null;
        /// <summary>
        /// Four arguments ending in ResultStatus: debug info, a flag and a message, through the
        /// three-data helper.
        /// </summary>
        public virtual event Action<DebugModeInfo, Boolean, string, ResultStatus> OnFinishNextMoveEvent = null;
        public virtual event Action<ResultStatus> OnEnterStartContinueRunEvent = null;
        /// <summary>
        /// Counts the handlers currently attached. For example, two subscriptions give 2, and no
        /// subscriptions give 0 because the null event short-circuits to the ?? default.
        /// </summary>
        public virtual int OnFinishSingleRoundOfContinueRunEventCount => OnFinishSingleRoundOfContinueRunEvent?.GetInvocationList().Length ?? 0;
        public virtual event Action<DebugModeInfo, string, ResultStatus> OnFinishSingleRoundOfContinueRunEvent = null;
        public virtual event Action<string, ResultStatus> OnFinishStopDebugEvent = null;

        public virtual event Action<string, ResultStatus> OnFinishOnlineEditSendChangeEvent = null;
        /// <summary>
        /// Carries a UInt16 and a ResultOnlineEditStatus instead of ResultStatus. It is raised by
        /// the InvokeAsyncOnFinishEvent&lt;T&gt; overload written for that status type.
        /// </summary>
        public virtual event Action<UInt16, ResultOnlineEditStatus> OnWriteOnlineChangeCodeToFlashEvent;

        public virtual event Action<ResultStatus> OnFinishTracerAutoModeSettingEvent;
        public virtual event Action<ResultStatus> OnFinishTracerTriggerModeSettingEvent;
        public virtual event Action<ResultStatus> OnFinishTracerTriggeredUploadEvent;
        /// <summary>
        /// Uploads in auto mode deliver an array of RegisterValue.
        /// </summary>
        public virtual event Action<PelreLin.DranoVel.Communication.ScopeProtocol.RegisterValue[], ResultStatus> OnFinishTracerAutoModeUploadEvent;
        /// <summary>
        /// Triggered uploads pass one array per value type plus an index. They are raised by the
        /// seven-argument InvokeAsyncOnProgressEvent on a task.
        /// </summary>
        public virtual event Action<bool[], Int16[], Int32[], Int64[], Single[], Double[], int> OnTracerTriggeredUploadEvent;
        public virtual event Action<PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState, ResultStatus> OnFinishTracerStateSettingEvent;
        /// <summary>
        /// Timestamps for triggered records, raised by the InvokeAsyncOnProgressEvent overload that
        /// takes DateTime[] and an index.
        /// </summary>
        public virtual event Action<DateTime[], int> OnTracerTriggeredUploadTimeEvent;


        public virtual event Action<ResultStatus> OnFinishLoggerAutoModeSettingEvent;
        public virtual event Action<PelreLin.DranoVel.Communication.ScopeProtocol.RegisterValue[], ResultStatus> OnFinishLoggerAutoModeUploadEvent;
        public virtual event Action<ResultStatus> OnFinishLoggerTriggeredUploadEvent;
        public virtual event Action<ResultStatus> OnFinishLoggerRecordModeSettingEvent;
        /// <summary>
        /// The logger state event passes two ActionOrState values where the tracer passes one.
        /// </summary>
        public virtual event Action<PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState, PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState, ResultStatus> OnFinishLoggerStateSettingEvent;
        /// <summary>
        /// Same seven-argument shape as the tracer's triggered upload, so it shares the same async
        /// helper.
        /// </summary>
        public virtual event Action<bool[], Int16[], Int32[], Int64[], Single[], Double[], int> OnLoggerTriggeredUploadEvent;
        public virtual event Action<DateTime[], int> OnLoggerTriggeredUploadTimeEvent;

        //CANopen
        public virtual event Action<string, ResultStatus> OnFinishScanByCANopenEvent;
        public virtual event Action<CANopenMaster, ResultStatus> OnFinishMasterInfoByCANopenEvent;
        /// <summary>
        /// A node number, the identity object and its existence flags plus the status. This fits
        /// the three-data helper.
        /// </summary>
        public virtual event Action<uint, IdentityObject, IdentityObjectExistence, ResultStatus> OnFinishSlaveInfoByCANopenEvent;
        public virtual event Action<string, ResultStatus> OnFinishSendSdoEvent;
        public virtual event Action<uint, string, ResultStatus> OnFinishSendSdoParamEvent;
        public virtual event Action<object, string, ResultStatus> OnFinishDownloadByCANopenEvent;
        public virtual event Action<string, ResultStatus> OnFinishOnlineByCANopenEvent;
        /// <summary>
        /// Reports the working mode read from the device together with a message.
        /// </summary>
        public virtual event Action<PelreLin.DranoVel.Product.DescriptionFile.WorkingMode, string, ResultStatus> OnFinishGetWorkingMode;
        public virtual event Action<string, ResultStatus> OnFinishSetWorkingMode;
        /// <summary>
        /// Upload by CANopen returns a string, the network description and a second string, so it
        /// uses the three-data helper.
        /// </summary>
        public virtual event Action<string, CANopenNetwork, string, ResultStatus> OnFinishUploadByCANopenEvent;

        //Parameter Backup
        public virtual event Action<string, string, ResultStatus> OnFinishDownloadParamBackupFile;
        /// <summary>
        /// Five arguments with ResultStatus last, matching InvokeAsyncOnFinishEvent&lt;T1, T2, T3,
        /// T4&gt;.
        /// </summary>
        public virtual event Action<short, short, short, string, ResultStatus> OnFinishGetResultDownloadParamBackupFile;

        public virtual event Action<string, ResultStatus> OnStopAllCommunicationFunction;
        //VerifyCommgr
        public virtual event Action<VerifyCommgrResultType, ResultStatus> OnFinishVerifyCommgrCommunicationEvent;

        /// <summary>
        /// The timeout and disconnect events carry CommErrorInformation instead of ResultStatus.
        /// They are raised through InvokeAsyncOnCommunicationErrorEvent.
        /// </summary>
        public virtual event Action<string, CommErrorInformation> OnTimeOutEvent;
        public virtual event Action<string, CommErrorInformation> OnDisconnectCOMMGREvent;
        //WebAPI Scan AIO Module
        public virtual event Action<string, List<ushort>, int, int, ResultStatus> OnFinishScanRightAioModuleEvent;
        public virtual event Action<string, List<ushort>, ResultStatus> OnFinishScanLeftAioModuleEvent;

        // WebAPI for CR Module
        public virtual event Action<string, ResultStatus> OnFinishSetCRValueEvent;
        /// <summary>
        /// CR reads return the module number and the register list together with a message.
        /// </summary>
        public virtual event Action<string, int, List<RegisterDataInfo>, ResultStatus> OnFinishGetCRValueEvent;
        public virtual event Action<string, Int16, ResultStatus> OnFinishGetModuleIDEvent;

        // Fftp
        public virtual event Action<string, ResultStatus> OnFinishIotFactoryResetEvent;
        public virtual event Action<string, ResultStatus> OnFinishIotPasswordChangeEvent;
        public virtual event Action<string, ResultStatus> OnFinishFftpOpcuaClearCertificateEvent;
        public virtual event Action<string, ResultStatus> OnFinishDownloadFftpSettingEvent;
        public virtual event Action<string, ResultStatus> OnFinishUploadFftpSettingEvent;
        /// <summary>
        /// Synchronous progress for the Fftp transfer. The retry event reports a message for each
        /// retry.
        /// </summary>
        public virtual event Action<ProgressStatus, int, int> OnProgressFftpSettingEvent = null;
        public virtual event Action<string, ResultStatus> OnRetryProgressFftpSettingEvent = null;

        //EtherCAT
        public virtual event Action<string, ResultStatus> OnFinishDownloadECATProjectEvent;
        public virtual event Action<string, ResultStatus> OnFinishUploadECATProjectEvent;
        public virtual event Action<string, ResultStatus> OnFinishDownloadECATCoEDictionaryEvent;
        public virtual event Action<string, ResultStatus> OnFinishUploadECATCoEDictionaryEvent;
        public virtual event Action<string, ResultStatus> OnFinishECATOnlineCompare;

        //EIPRTU
        public virtual event Action<Object, bool, int, int> OnEipRtuParameterUploadEvent;
        public virtual event Action<List<ParameterDataInfo.CPUParameter>, Object, string, ResultStatus> OnFinishEipRtuParameterUploadEvent;
        public virtual event Action<Object, bool, int, int> OnEipRtuParameterDownloadEvent;
        public virtual event Action<Object, string, ResultStatus> OnFinishEipRtuParameterDownloadEvent;
        #endregion

        #region DLL separating variables setting

        /// <summary>
        /// Backing fields for the two suspend flags. They are read and written only through
        /// Volatile, so a change made on one thread is seen by the communication loop without a
        /// lock.
        /// </summary>
        private bool _suspendCommFromCommModule = false;
        private bool _suspendCommFromUserControl = false;
        /// <summary>
        /// The getter is public, but the setter is protected, so only a subclass can raise or clear
        /// this flag.
        /// </summary>
        public bool Suspend_Comm_FromUserControl
        {
            get
            {
                return Volatile.Read(ref _suspendCommFromUserControl);
            }
            protected set
            {
                Volatile.Write(ref _suspendCommFromUserControl, value);
            }
        }

        /// <summary>
        /// Independent of the user-control flag: setting one does not change the other.
        /// </summary>
        public bool Suspend_Comm_FromCommModule
        {
            get
            {
                return Volatile.Read(ref _suspendCommFromCommModule);
            }
            protected set
            {
                Volatile.Write(ref _suspendCommFromCommModule, value);
            }
        }

        /// <summary>
        /// Read through IProcessManagerConfiguration on each access, so it throws
        /// NullReferenceException while no configuration is assigned.
        /// </summary>
        public int SlaveID
        {
            get { return this.IProcessManagerConfiguration.SlaveID; }
        }

        /// <summary>
        /// May be null. ExeCheckDeviceMatched, VerifyCommgrCommunication,
        /// ExeVerifyCommgrCommunication and Record check for that, but SlaveID, CustomDeviceName
        /// and GetIOTableCode() do not.
        /// </summary>
        public IProcessManagerConfiguration IProcessManagerConfiguration { get; set; }

        /// <summary>
        /// Same precondition as SlaveID: a configuration must be assigned before this is read.
        /// </summary>
        public string CustomDeviceName
        {
            get { return this.IProcessManagerConfiguration.CustomDeviceName; }
        }

        public Progress Progress { get; set; }

        public IDevicAddrOption deviceAddrOption { get; set; }


        #endregion

        /// <summary>
        /// InitialCommThread is virtual, so this call runs the most-derived override before that
        /// subclass's constructor body has run. An override may rely on field initializers, but not
        /// on anything the subclass constructor assigns. It does not start the loop;
        /// StartCommthread does.
        /// </summary>
        public CommProcessManager()
        {
            InitialCommThread();
        }

        #region Process Manager Virtual Function
        /// <summary>
        /// Both module-setting members throw NotImplementedException here, so only managers that
        /// override them can be asked for this work.
        /// </summary>
        public virtual void DownloadModuleSetting(IOModuleDataInfo ioModuleDataInfo, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }
        public virtual IList<PhysicalModule> UploadModuleSetting(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }
        #endregion









        #region Common Process Thread function


        /// <summary>
        /// The task running CommThreadLoop. It is null before the first start and again right after
        /// StopCommThread.
        /// </summary>
        private Task commMainThread = null;
        /// <summary>
        /// control comm thread
        /// </summary>
        private System.Threading.CancellationTokenSource cts = null;




        /// <summary>
        /// Hook called once from the constructor. The base version does nothing.
        /// </summary>
        protected virtual void InitialCommThread()
        {

        }

        /// <summary>
        /// Runs CommThreadLoop on its own task and hands it the token of a fresh
        /// CancellationTokenSource. The loop's lifetime is controlled only through that token.
        /// </summary>
        public void StartCommthread()
        {
            // A new loop is started unless the current task has not yet completed. A loop that has
            // finished, faulted or been cancelled is replaced, so calling this twice while the
            // loop is running does not start a second loop.
            if (commMainThread != null && (!commMainThread.IsCompleted))
                return;

            // The token is copied into a local so the running loop keeps watching its own source,
            // even after a later start replaces cts.
            cts = new System.Threading.CancellationTokenSource();
            var token = cts.Token;

            // The same token is passed to StartNew, so a cancel that arrives before the task
            // begins leaves the task Canceled without ever entering the loop. LongRunning asks the
            // default scheduler for a dedicated thread rather than a pool thread.
            commMainThread = Task.Factory.StartNew(() => CommThreadLoop( token)
                                                                                            , token
                                                                                            , TaskCreationOptions.LongRunning
                                                                                            , TaskScheduler.Default);
        }



        /// <summary>
        /// Only requests cancellation and does not wait. The old loop may still be running until it
        /// checks its token, even though commMainThread is already null and a new StartCommthread
        /// would start another loop at once.
        /// </summary>
        public void StopCommThread()
        {
            try
            {
                // Any exception from Cancel, such as one thrown by a registered callback, is
                // swallowed, so stopping never throws to the caller.
                cts?.Cancel();              // cancel while loop and stop Task

            }
            catch { }
            finally
            {
                // Cleared in finally so the reference is dropped even when Cancel throws.
                commMainThread = null;
            }
        }

        /// <summary>
        /// Gives subclasses the running task, for example to wait on it. It is null while no loop
        /// has been started or after a stop.
        /// </summary>
        protected Task CommMainThread
        {
            get { return commMainThread; }
        }

        /// <summary>
        /// Base loop is empty, so a started task finishes immediately unless a subclass overrides
        /// this. An override should return once the token is cancelled.
        /// </summary>
        protected virtual void CommThreadLoop(CancellationToken cts_Token)
        {

        }

        /// <summary>
        /// Splits an address into its leading letters and its trailing number, which may have a
        /// decimal part. For example, "D100" gives Location "D" and Length "100", and "X1.7" gives
        /// "X" and "1.7". Characters between the two parts are ignored, and a part that is missing
        /// comes back as Match's empty value. A null string throws from Regex.Match.
        /// </summary>
        protected Addressing GetFromNormalAddressing(string addressString)
        {
            Regex FirstPart = new Regex(@"^[a-zA-Z]+");
            // Anchored at the end, so the leftmost match that reaches the end of the string is
            // taken, starting at the first digit of the final number.
            Regex LastPart = new Regex(@"[0-9]+(\.[0-9]+)?$");
            Addressing addressing = new Addressing();
            Match matchFirstPart = FirstPart.Match(addressString);
            Match matchLastPart = LastPart.Match(addressString);
            addressing.Location = matchFirstPart.Value;
            addressing.Length = matchLastPart.Value;
            return addressing;
        }



        /// <summary>
        /// Invoke OnFinish event to UI layer.
        /// do not add try-catch here !!!!   exception event will not raize ???? 
        /// </summary>
        /// <param name="OnFinishEvent"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent(Action<ResultStatus> OnFinishEvent, ResultStatus resultStatus)
        {
            // Nothing is scheduled when no handler is attached. The delegate passed in is a
            // snapshot, so handlers added after this call are not invoked.
            if (OnFinishEvent != null)
            {
                // Returns at once. The handler runs on TaskScheduler.Current, which is the thread
                // pool unless the caller itself runs under another scheduler. An exception in the
                // handler stays inside the task and is never thrown to the caller.
                Task.Factory.StartNew(() => { OnFinishEvent?.Invoke(resultStatus); });
            }
        }

        /// <summary>
        /// Unlike the other overloads, there is no null check before scheduling. The event is read
        /// inside the task when it runs, and the returned Task lets the caller await the handlers.
        /// exceptionCode defaults to null.
        /// </summary>
        protected Task InvokeAsyncOnFinishEvent(ResultStatus status, FailureType failureType, Enum exceptionCode = null)
        {
            return Task.Run(() => { OnFinishParameterDownload?.Invoke(status, failureType, exceptionCode); });
        }

        /// <summary>
        /// Invoke OnFinish event to UI layer.
        /// do not add try-catch here !!!!   exception event will not raize ???? 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent<T>(Action<T, ResultStatus> OnFinishEvent, T data, ResultStatus resultStatus)
        {
            // Typical use passes an event together with its payload. For example,
            // OnFinishPLCResetEvent with a message string and ResultStatus runs the handler later
            // with those same two values.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() => { OnFinishEvent?.Invoke(data, resultStatus); });
            }
        }

        /// <summary>
        /// Same scheduling as the finish helpers, but the second argument is a
        /// CommErrorInformation. It serves OnTimeOutEvent and OnDisconnectCOMMGREvent.
        /// </summary>
        protected void InvokeAsyncOnCommunicationErrorEvent<T>(Action<T, CommErrorInformation> OnFinishEvent, T data, CommErrorInformation resultStatus)
        {
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() => { OnFinishEvent?.Invoke(data, resultStatus); });
            }
        }

        /// <summary>
        /// Overload for events whose status type is ResultOnlineEditStatus, such as
        /// OnWriteOnlineChangeCodeToFlashEvent.
        /// </summary>
        protected void InvokeAsyncOnFinishEvent<T>(Action<T, ResultOnlineEditStatus> OnFinishEvent, T data, ResultOnlineEditStatus resultStatus)
        {
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() => { OnFinishEvent?.Invoke(data, resultStatus); });
            }
        }

        /// <summary>
        /// use for invoke event which have more parameters, check there must be more parameter version.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent<T1, T2>(Action<T1, T2, ResultStatus> OnFinishEvent, T1 data1, T2 data2, ResultStatus resultStatus)
        {
            // For example, OnFinishSystemTimeReadEvent is raised with a message and a
            // SystemTimeInfo. The values are captured when this is called, not when the task runs.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(data1, data2, resultStatus);
                });
            }
        }

        /// <summary>
        /// use for invoke event which have more parameters and a failure type.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="resultStatus"></param>
        /// <param name="failureType"></param>
        protected void InvokeAsyncOnFinishEvent<T1, T2>(Action<T1, T2, ResultStatus, FailureType> OnFinishEvent, T1 data1, T2 data2, ResultStatus resultStatus, FailureType failureType)
        {
            // Only events ending in ResultStatus and FailureType fit here, such as
            // OnFinishDownloadDataExchangeTableEvent.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(data1, data2, resultStatus, failureType);
                });
            }
        }

        /// <summary>
        /// use for invoke event which have more parameters, check there must be more parameter version.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T3"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent<T1, T2, T3>(Action<T1, T2, T3, ResultStatus> OnFinishEvent, T1 data1, T2 data2, T3 data3, ResultStatus resultStatus)
        {
            // Serves three-data events, for example OnFinishLogReadEvent with a LogType, a message
            // and the log list.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(data1, data2, data3, resultStatus);
                });
            }
        }

        /// <summary>
        /// use for invoke event which have more parameters, check there must be more parameter version.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T3"></typeparam>
        /// <typeparam name="T4"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <param name="data4"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent<T1, T2, T3, T4>(Action<T1, T2, T3, T4, ResultStatus> OnFinishEvent, T1 data1, T2 data2, T3 data3, T4 data4, ResultStatus resultStatus)
        {
            // Serves four-data events, for example OnFinishGetResultDownloadParamBackupFile with
            // three shorts and a message.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(data1, data2, data3, data4, resultStatus);
                });
            }
        }

        /// <summary>
        /// use for invoke event which have more parameters, check there must be more parameter version.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T3"></typeparam>
        /// <typeparam name="T4"></typeparam>
        /// <typeparam name="T5"></typeparam>
        /// <param name="OnFinishEvent"></param>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <param name="data4"></param>
        /// <param name="data5"></param>
        /// <param name="resultStatus"></param>
        protected void InvokeAsyncOnFinishEvent<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5, ResultStatus> OnFinishEvent
                                                                                    , T1 data1, T2 data2, T3 data3, T4 data4, T5 data5
                                                                                    , ResultStatus resultStatus)
        {
            // Serves five-data events, for example OnFinishReadDeviceStatusEvent with a CPUStatus,
            // two flags and two longs.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(data1, data2, data3, data4, data5, resultStatus);
                });
            }
        }

        /// <summary>
        /// use for invoke event  by a Delegate and List<object> dataList)
        /// </summary>
        /// <param name="OnFinishEvent"></param>
        /// <param name="dataList"></param>
        protected void InvokeAsyncOnFinishEvent(Delegate OnFinishEvent, List<object> dataList)
        {
            // Untyped fallback for any delegate. The list must match the delegate's parameters in
            // count and type. Otherwise DynamicInvoke throws, but inside the task, so the caller
            // never sees it.
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    if (dataList != null)
                    {
                        // The list is copied to an array when the task runs, so changes made to
                        // the list before then are what the handler receives.
                        OnFinishEvent?.DynamicInvoke(dataList.ToArray());
                    }
                    else
                    {
                        // A null list means an invocation with no arguments, which only fits
                        // parameterless delegates.
                        OnFinishEvent?.DynamicInvoke(Array.Empty<Object>());
                    }
                });
            }
        }

        /// <summary>
        /// The type parameter is named ICommResult, so inside this method it stands for any type,
        /// not for the ICommResult interface. Any Action&lt;T&gt; can be passed.
        /// </summary>
        protected void InvokeAsyncOnFinishEvent<ICommResult>(Action<ICommResult> OnFinishEvent, ICommResult commResult)
        {
            if (OnFinishEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    OnFinishEvent?.Invoke(commResult);
                });
            }
        }

        /// <summary>
        /// Invoke onprogress to UI view for progressbar update
        /// do not add try-catch here !!!!   exception event will not raize 
        /// </summary>
        /// <param name="OnProgressEvent"></param>
        /// <param name="progressStatus"></param>
        /// <param name="value"></param>
        /// <param name="MaxValue"></param>
        protected void InvokeSyncOnProgressEvent(Action<ProgressStatus, int, int> OnProgressEvent, ProgressStatus progressStatus, int value, int MaxValue)
        {
            // Progress is raised on the caller's thread. The handler must return before the
            // caller's transfer goes on, and an exception from it propagates to the caller.
            if (OnProgressEvent != null)
            {
                if (OnProgressEvent != null)
                    OnProgressEvent(progressStatus, value, MaxValue);
            }
        }

        /// <summary>
        /// The key is the second parameter here, but it becomes the handler's second argument after
        /// the status. For example, (guid, Running, 3, 10) reaches the handler as (Running, guid,
        /// 3, 10).
        /// </summary>
        protected void InvokeSyncOnProgressEvent(Action<ProgressStatus, Object, int, int> OnProgressEvent, object guid, ProgressStatus progressStatus, int value, int MaxValue)
        {
            if (OnProgressEvent != null)
            {
                if (OnProgressEvent != null)
                    OnProgressEvent(progressStatus, guid, value, MaxValue);
            }
        }

        /// <summary>
        /// Unlike the other progress helpers, this runs the handler on a task. The arrays are
        /// passed by reference, so the caller must not refill them before the handler is done with
        /// them.
        /// </summary>
        protected void InvokeAsyncOnProgressEvent(Action<bool[], Int16[], Int32[], Int64[], Single[], Double[], int> OnProgressEvent
                                                                            , bool[] bitRecords, Int16[] wordRecords, Int32[] dwordRecords, Int64[] lwordRecords, Single[] realRecords, Double[] lrealRecords
                                                                            , int regIndex)
        {
            if (OnProgressEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    if (OnProgressEvent != null)
                        OnProgressEvent?.Invoke(bitRecords, wordRecords, dwordRecords, lwordRecords, realRecords, lrealRecords, regIndex);
                });
            }
        }
        /// <summary>
        /// Timestamp counterpart of the record upload helper above, also scheduled on a task.
        /// </summary>
        protected void InvokeAsyncOnProgressEvent(Action<DateTime[], int> OnProgressEvent, DateTime[] timeRecords, int regIndex)
        {
            if (OnProgressEvent != null)
            {
                Task.Factory.StartNew(() =>
                {
                    if (OnProgressEvent != null)
                        OnProgressEvent?.Invoke(timeRecords, regIndex);
                });
            }
        }
        #endregion


        #region CommmoduleFunction
        /// <summary>
        /// No-op hook for subclasses to reset their own state.
        /// </summary>
        public virtual void ResetCommProcessMgr()
        {
        }
        /// <summary>
        /// Both symbol-format builders return null in the base class, so callers must handle null
        /// unless the manager overrides them.
        /// </summary>
        public virtual byte[] CalculateCoilSymbolFormat(List<RegisterDataInfo> item)
        {
            return null;
        }
        public virtual byte[] CalculateRegisterSymbolFormat(List<RegisterDataInfo> item)
        {
            return null;
        }

        /// <summary>
        /// The Exe* members start an operation and report only through the matching finish or
        /// progress event. The base versions raise nothing, so subscribers hear nothing unless the
        /// manager overrides the operation.
        /// </summary>
        public virtual void ExeControllerRun() { }
        /// <summary>
        /// The base overload ignores the callback passed in.
        /// </summary>
        public virtual void ExeControllerRun(Action<CPUStatus, ResultStatus> result) { }
        public virtual void ExeControllerStop() { }
        public virtual void ExeControllerInformation() { }
        public virtual void ExeControllerLabelNameCheck() { }
        public virtual void ExeControllerReadLog(LogType logType) { }
        public virtual void ExeControllerClearLog(LogType logType) { }
        public virtual void ExeControllerIOModuleScan(bool scanParameter) { }
        public virtual void ExeEIP_RTU_IOModuleScan(bool scanParameter, Object guid) { }
        public virtual void ExeControllerDownloadCPUParameter(ParameterDataInfo parameterDataInfo) { }
        public virtual void ExeControllerUploadPLCParameter(ParameterDataInfo parameterDataInfo) { }
        public virtual void ExeControllerDownloadModuleSetting(IOModuleDataInfo ioModuleDataInfo) { }
        public virtual void ExeControllerUploadModuleSetting() { }
        [Obsolete("Dangerous, action parameter would override exist event and keep it until the next calling.")]
        public virtual void ExeEIP_RTU_UploadParameter(ParameterDataInfo parameterDataInfo, Action<Object, bool, int, int> onEipRtuParameterUploadEvent, Action<List<ParameterDataInfo.CPUParameter>, Object, string, ResultStatus> onFinishEipRtuParameterUploadEvent) { throw new NotImplementedException(); }
        /// <summary>
        /// Throws NotImplementedException unless overridden, unlike the empty Exe* members around
        /// it.
        /// </summary>
        public virtual void ExeEIPRtuUploadParameter(ParameterDataInfo parameterDataInfo) { throw new NotImplementedException(); }
        [Obsolete("Dangerous, action parameter would override exist event and keep it until the next calling.")]
        public virtual void ExeEIP_RTU_DownloadParameter(ParameterDataInfo parameterDataInfo, Action<Object, bool, int, int> onEipRtuParameterDownloadEvent, Action<Object, string, ResultStatus> onFinishEipRtuParameterDownloadEvent) { throw new NotImplementedException(); }
        /// <summary>
        /// Throws NotImplementedException in the base class as well.
        /// </summary>
        public virtual void ExeEIPRtuDownloadParameter(ParameterDataInfo parameterDataInfo) { throw new NotImplementedException(); }
        public virtual void ExeControllerDownloadModuleSettingEIP(IOModuleDataInfo ioModuleDataInfo) { }
        public virtual void ExeControllerUploadModuleSettingEIP() { }
        public virtual void ExeControllerHwOnlineCheck(IOModuleDataInfo ioModuleDataInfo) { }
        /// <summary>
        /// The default values come from the declaration of the static type at the call site. A call
        /// through a CommProcessManager reference uses these defaults even if an override declares
        /// others.
        /// </summary>
        public virtual void ExeControllerHwOnlineMode(bool isStartHwOnlineMode, IOModuleDataInfo ioModuleDataInfo, bool isEnableDebugMsg, int scanFrequency = 0, bool isOnlineFirst = true, bool isAutoScheduleNext = true) { }
        public virtual void ExeEIP_RTU_HwOnlineMode(IOModuleDataInfo ioModuleDataInfo, Object deviceID, bool isOnlineFirst, bool isEnableDebugMsg) { }
        
        //Loadcell
        public virtual bool ExeUploadLoadCellParameter(LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent) { return false; }
        public virtual bool ExeDownloadLoadCellParameter(LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent) { return false; }
        /// <summary>
        /// The base online call returns true without calling commResultEvent.
        /// </summary>
        public virtual bool ExeOnlineLoadCellParameter(bool isOnline, LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent) { return true; }
        /// <summary>
        /// Returns a new CommResult without contacting any device.
        /// </summary>
        public virtual ICommResult ExeSyncSetLoadCellBlockerClose(LCModuleDataInfo lcModuleDataInfo) { return new CommResult(); }
        public virtual void ExeControllerResetModule() { }
        public virtual void ExeControllerProgramClear() { }
        /// <summary>
        /// Three overloads by argument count. The base versions ignore all of them.
        /// </summary>
        public virtual void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime, PasswordLockStatus passwordLockStatus, string password) { }
        public virtual void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime, PasswordLockStatus passwordLockStatus, string originPassword, string newPassword) { }
        public virtual void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime, PasswordLockStatus passwordLockStatus, string originPassword, string newPassword, DownloadProgOption downloadProgOption) { }
        public virtual void ExeControllerPasswordCancel(string password) { }
        /// <summary>
        /// pLCId is optional and defaults to null.
        /// </summary>
        public virtual void ExeControllerPasswordComparison(string password, string pLCId = null) { }
        public virtual void ExeControllerAskPositionPassword() { }
        public virtual void ExeControllerIDSet(string PLC_ID) { }
        public virtual void ExeControllerIDCancel(string PLC_ID) { }
        public virtual void ExeControllerIDComparison(string PLC_ID) { }
        public virtual void ExeControllerReadSystemTime() { }
        public virtual void ExeControllerSetSystemTime(SystemTimeInfo systemTimeInfo) { }
        public virtual void ExeControllerSetSystemTime(SystemTimeInfo systemTimeInfo, DownloadProgOption downloadProgOption) { }
        public virtual void ExeControllerGetEIPSignal() { }
        public virtual void ExeControllerReadDeviceStatus() { }
        /// <summary>
        /// isIgroneChecksum defaults to false.
        /// </summary>
        public virtual void ExeControllerInitialValueTakeEffect(TableInitialStatus tableInitialStatus, byte[] headerCheckSum, bool isIgroneChecksum = false) { }
        public virtual void ExeControllerDownloadInitialTable(byte[] initialTable) { }
        /// <summary>
        /// Returns 0 for every register name in the base class.
        /// </summary>
        public virtual uint GetRegisterCommunicationAddress(String RegisterName) { return 0; }
        /// <summary>
        /// Converts SlaveID to a byte. In an unchecked context only the low 8 bits are kept, so 257
        /// becomes 1. This overload also needs a configuration, and the byte overload it calls
        /// throws until overridden.
        /// </summary>
        public byte[] GetIOTableCode()
        {
            return GetIOTableCode((byte)this.SlaveID);
        }
        public virtual byte[] GetIOTableCode(byte slaveId)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// All four UploadSystemData overloads throw NotImplementedException here.
        /// </summary>
        public virtual DeviceInfomation UploadSystemData()
        {
            throw new NotImplementedException();
        }
        public virtual DeviceInfomation UploadSystemData(byte slaveId)
        {
            throw new NotImplementedException();
        }
        public virtual DeviceInfomation UploadSystemData(DeviceInfomation deviceInformation)
        {
            throw new NotImplementedException();
        }
        public virtual DeviceInfomation UploadSystemData(byte slaveId, DeviceInfomation deviceInformation)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Data exchange download, upload and online mode report through their events once a
        /// subclass implements them.
        /// </summary>
        public virtual void ExeControllerDownloadDataExchangeTable(String deviceID, List<DataExTableInfo> dataExTableInfoBaseList) { }
        // used by 119: clears one port of a Modbus data exchange table on the device; false where the manager cannot
        public virtual bool ExeClearDataExchangeTable_SingleItem(PelreLin.DranoVel.Modbus.ModbusBinaryPort modbusBinaryPort) { return false; }
        public virtual void ExeControllerUploadDataExchangeTable(String deviceID, List<DataExTableInfo> curDataExTableInfoList) { }
        public virtual void ExeControllerDataExchangeTableOnlineMode(List<DataExTableInfo> dataExTableInfoList) { }
        /// <summary>
        /// Program, position table, EIP tag and OPC UA operations take option objects and report
        /// through the download and upload events declared above.
        /// </summary>
        public virtual void ExeDownloadProgramAndSourceCode(DownloadProgOption DLProgOption) { }
        public virtual void UpdateDownloadProgOption(DownloadProgOption DLProgOption) { }
        public virtual void ExeUploadProgramAndSourceCode(UploadProgOption ULProgOption) { }
        public virtual void ExeDownloadPositionPlanTable(DownloadProgOption DLProgOption) { }
        public virtual void ExeUploadPositionPlanTable(UploadProgOption ULProgOption) { }
        public virtual void ExeDownloadEIPTagData(DownloadProgOption DLProgOption) { }
        public virtual void ExeDownloadOPCUA(DownloadProgOption DLProgOption) { }
        #region Ecam
        /// <summary>
        /// Ecam Table Download Fuction : Write Ecam Table byte to Memory --> Write Memory byte to Flash + Sum_Check.
        /// </summary>
        /// <param name="DLProgOption"></param>
        public virtual void ExeDownloadEcam(DownloadProgOption DLProgOption) { }
        /// <summary>
        /// Ecam uploads and transfers. The file-register variants take a range or a value object,
        /// and the servo variants take option objects.
        /// </summary>
        public virtual void ExeUploadEcamTable(UploadProgOption ULProgOption) { }
        public virtual void ExeUploadEcamItemsData(UploadProgOption ULProgOption) { }
        public virtual void ExeDownloadEcamItemDataToFR(FileRegisterDataInfo FileRegisterValue) { }
        public virtual void ExeUploadEcamItemDataFromFR(int StartPos, int EndPos) { }
        public virtual void ExeDownloadEcamItemDataToServo(DownloadProgOption DLProgOption) { }
        public virtual void ExeUploadEcamItemDataFromServo(DownloadProgOption DLProgOption, UploadProgOption ULProgOption) { }
        #endregion Ecam
        /// <summary>
        /// Entering online mode does nothing in the base class.
        /// </summary>
        public virtual void ExeControllerEnterOnlineMode()
        {
        }
        /// <summary>
        /// Monitoring, set, read and force operations on register lists. The Method1 variants have
        /// their own progress and finish events.
        /// </summary>
        public virtual void ExeControllerStartMonit(bool isMonitringState) { }
        public virtual void ExeSetWordValue(List<RegisterDataInfo> RegisterList) { }
        public virtual void ExeSetWordValueMethod1(List<RegisterDataInfo> RegisterList) { }
        public virtual void ExeReadWordValue(List<RegisterDataInfo> RegisterList) { }
        public virtual void ExeReadWordValueMethod1(List<RegisterDataInfo> RegisterList) { }
        public virtual void ExeSetBitValue(List<RegisterDataInfo> SetBitValueDataList) { }
        public virtual void ExeSetBitValueMethod1(List<RegisterDataInfo> SetBitValueDataList) { }
        public virtual void ExeReadBitValue(List<RegisterDataInfo> GetValueDataList) { }
        public virtual void ExeReadBitValueMethod1(List<RegisterDataInfo> GetValueDataList) { }
        public virtual void ExeForceSetResetBit(List<RegisterDataInfo> ForceSetResetDataList) { }
        public virtual void ExeReleaseAllForceBitValue() { }
        public virtual void ExeReadForceCoilTable() { }
        /// <summary>
        /// Overloads for 32-bit and 16-bit checksums. An integer constant that fits in 16 bits
        /// picks the UInt16 overload, because ushort converts implicitly to uint. A uint variable
        /// picks the first overload.
        /// </summary>
        public virtual void ExeControllerCompareCheckSum(uint checksum) { }
        public virtual void ExeControllerCompareCheckSum(UInt16 checksum) { }
        /// <summary>
        /// Adds an initial-table checksum to the 32-bit comparison.
        /// </summary>
        public virtual void ExeControllerCompareCheckSum(uint checksum, byte[] initialTableChecksum) { }
        public virtual void ExeControllerWriteFileRegister(FileRegisterDataInfo FileRegisterValue) { }
        public virtual void ExeControllerReadFileRegister(int StartPos, int EndPos) { }
        public virtual void ExeControllerRegisterRisingTrigger(String RegisterName) { }
        public virtual void ExeControllerRegisterFallingTrigger(String RegisterName) { }
        /// <summary>
        /// These variants take register ranges instead of per-register lists.
        /// </summary>
        public virtual void ExeReadWordValueList(List<DVPRegisterRange> DVPRegisterRangeList) { }
        public virtual void ExeSetWordValueList(List<DVPRegisterRange> DVPRegisterRangeList) { }
        public virtual void ExeReadBitValueList(List<DVPRegisterRange> DVPRegisterRangeList) { }
        public virtual void ExeSetBitValueList(List<DVPRegisterRange> DVPRegisterRangeList) { }
        /// <summary>
        /// Debug session operations. Breakpoints are addressed by a step number.
        /// </summary>
        public virtual void ExeStartDebug() { }
        public virtual void ExeAddBreakpoint(uint step) { }
        public virtual void ExeDeleteBreakpoint(uint step) { }
        public virtual void ExeClearBreakpoints() { }
        public virtual void ExeNextBreakpoint() { }
        public virtual void ExeStepOver(uint step) { }
        public virtual void ExeStepInto() { }
        public virtual void ExeStartContinueRun() { }
        public virtual void ExeStopContinueRun() { }
        public virtual void ExeStopDebug() { }
        public virtual void ExeOnlineEditSendChange(DownloadProgOption DLProgOption) { }
        /// <summary>
        /// Tracer and logger configuration and upload. Results come back through the tracer and
        /// logger events.
        /// </summary>
        public virtual void ExeTracerAutoModeSetting(OscilloscopeDataInfo info) { }
        public virtual void ExeLoggerAutoModeSetting(OscilloscopeDataInfo info) { }
        public virtual void ExeTracerTriggerModeSetting(OscilloscopeDataInfo info) { }
        public virtual void ExeLoggerRecordModeSetting(OscilloscopeDataInfo info) { }
        public virtual void ExeTracerUploadDeviceValue(bool oscilloscopeMonitorON) { }
        public virtual void ExeLoggerUploadDeviceValue(bool oscilloscopeMonitorON) { }
        public virtual void ExeTracerUploadTriggeredDeviceValue() { }
        public virtual void ExeLoggerUploadTriggeredDeviceValue() { }
        public virtual void ExeTracerStateSetting(PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState tracerState) { }
        public virtual void ExeLoggerStateSetting(PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState loggerState) { }
        /// <summary>
        /// Starts a CANopen scan; the result is reported through OnFinishScanByCANopenEvent.
        /// </summary>
        public virtual void ExeScanByCANopen() { }

        /// <summary>
        /// 取消掃描節點的行為。
        /// </summary>
        public virtual void ExeCancelScanByCANopen() { }

        /// <summary>
        /// 掃描網路是否進行中。
        /// </summary>
        /// <returns></returns>
        public virtual bool IsScanRunning() { return false; }

        public virtual void ExeDownloadDataExchangeTableByCANopen(CANopenNetwork CanNetInfo) { }
        public virtual void ExeUpDataExchangeTableByCANopen(String deviceID) { }
        /// <summary>
        /// SDO is passed by ref, so an override may replace the caller's SDO value with the reply.
        /// </summary>
        public virtual void ExeSendSDO(ref SDO message) { }
        public virtual void ExeSendParamSDO(ref SDO message) { }
        public virtual void ExeOnlineByCANopen() { }
        public virtual void ExeGetWorkingMode() { }
        public virtual void ExeSetWorkingMode(PelreLin.DranoVel.Product.DescriptionFile.WorkingMode mode, CANopenMaster master) { }
        /// <summary>
        /// Backup download, and a separate call that fetches its result.
        /// </summary>
        public virtual void ExeDownloadParameterBackup(DownloadParameterBackupFileRequest request) { }
        public virtual void ExeGetResultDownloadParamBackupFile() { }

        /// <summary>
        /// The AIO module scans are empty in the base class; their results arrive through the scan
        /// events.
        /// </summary>
        public virtual void ExeScanRightAIOModule()
        {

        }

        public virtual void ExeScanLeftAIOModule()
        {

        }

        /// <summary>
        /// CR set and get take the module number, the module ID and the register list.
        /// </summary>
        public virtual void ExeSetCRValue(int CR_Module_No, Int16 CR_Module_ID, IList<RegisterDataInfo> RegisterList)
        {
        }

        public virtual void ExeGetCRValue(Int32 CR_Module_No, Int16 CR_Module_ID, IList<RegisterDataInfo> RegisterList)
        {
        }

        /// <summary>
        /// The module ID result is reported through OnFinishGetModuleIDEvent.
        /// </summary>
        public virtual void ExeGetModuleID_DVP_G3(Int32 CR_Module_No)
        {
        }

        /// <summary>
        /// Fftp operations take an untyped setting object, which an override must cast to what it
        /// expects.
        /// </summary>
        public virtual void ExePasswordChangeActFftp(Object setting)
        {
        }

        public virtual void ExeFactoryResetActFftp(Object setting)
        {
        }

        public virtual void ExeOpcuaClearCertificateActFftp(Object setting)
        {
        }

        public virtual void ExeDownloadFftpSetting(Object setting)
        {
        }

        public virtual void ExeUploadFftpSetting(Object setting)
        {
        }

        /// <summary>
        /// The DvpEn02 and EtherCAT project operations also take an untyped setting.
        /// </summary>
        public virtual void ExePasswordChangeActDvpEn02(Object setting) { }
        public virtual void ExeFactoryResetActDvpEn02(Object setting) { }
        public virtual void ExeDownloadECATProject(Object setting) { }
        public virtual void ExeUploadECATProject(Object setting) { }
        public virtual void ExeDownloadECATCoEDictionary(Object setting) { }
        public virtual void ExeUploadECATCoEDictionary(Object setting) { }

        /// <summary>
        /// The EtherCAT scan and SDO access report through the callback given. The base versions
        /// never call it.
        /// </summary>
        public virtual void ExeScanByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {

        }

        public virtual void ExeReadSDO_ParamsByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {

        }

        public virtual void ExeWriteSDO_ParamsByEtherCAT(EtherCAT_DataInfo etherCAT_DataInfo, Action<ICommResult> commResultEvent)
        {

        }


        /// <summary>
        /// Online comparison is reported through OnFinishECATOnlineCompare.
        /// </summary>
        public virtual void  ExeECATOnlineCompare(Object setting) { }

        /// <summary>
        /// 通知所有的TCPModbus客戶端執行Release的動作.
        /// </summary>
        /// <remarks>
        /// 通常IP/Port設定變更後會使用到.
        /// </remarks>
        public virtual void ExeStopAllCommunicationFunction() { }

        /// <summary>
        /// 關閉指定的Function
        /// </summary>
        public virtual void ExeStopSpecifyCommunicationFunction(String specifyFunctionName) { }
        #endregion

        #region Event report from DVPPLC_Com.cs

        /// <summary>
        /// 暫停，continue run 過程後續的命令會參考需不需要這個flag
        /// </summary>
        public virtual bool Pause()
        {
            return true;
        }

        /// <summary>
        /// 恢復通行
        /// </summary>
        public virtual bool Resume()
        {
            return true;
        }

        /// <summary>
        /// 新增以CommunicationMode為狀態的交通警察
        /// </summary>
        /// <returns></returns>
        public virtual bool Suspend()
        {
            return false;
        }

        #endregion


        #region ApplyProcessMgr.cs

        /// <summary>
        /// The test case members return true in the base class without calling the callbacks they
        /// are given.
        /// </summary>
        public virtual bool ExeRunTestCase1(string input, Action<Progress> OnProgressEvent, Action<string, ResultStatus> OnFinishTestCase1Event)
        {
            return true;
        }

        public virtual bool ExeRunTestCase2(Action<int, string, ResultStatus> OnFinishTestCase2Event)
        {
            return true;
        }

        public virtual bool ExeRunTestCase3(TestCaseDataTemplate input, Action<TestCaseDataTemplate, string, ResultStatus> OnFinishTestCase3Event)
        {
            return true;
        }

        /// <summary>
        /// The scan, resistance table and device operation members also return true without calling
        /// their callbacks.
        /// </summary>
        public virtual bool ExeScanDeviceType(Action<List<DVPModuleName>, Int16, Int16, ResultStatus> OnFinishScanEvent)
        {
            return true;
        }

        public virtual bool ExeDownloadResistanceTable(UpDownloadResistanceTable downloadTable, Action<ResultStatus> OnFinishDownloadTable)
        {
            return true;
        }

        public virtual bool ExeUploadResistanceTable(UpDownloadResistanceTable uploadTable, Action<UpDownloadResistanceTable, ResultStatus> OnFinishUploadTable)
        {
            return true;
        }

        public virtual bool ExeDownloadResistanceTable_Second(UpDownloadResistanceTable downloadTable, Action<ResultStatus> OnFinishDownloadTable)
        {
            return true;
        }

        public virtual bool ExeUploadResistanceTable_Second(UpDownloadResistanceTable uploadTable, Action<UpDownloadResistanceTable, ResultStatus> OnFinishUploadTable)
        {
            return true;
        }

        public virtual bool ExeReadDeviceOperation(Action<CPUStatus, ResultStatus> OnFinishReadDeviceOperation)
        {
            return true;
        }
        #endregion

        #region 前 VersionCheck CommgrCommVerify.cs
        /// <summary>
        /// 驗證Device的通訊是否正常
        /// </summary>
        /// <returns></returns>
        public virtual Boolean ExeCheckDeviceMatched()
        {
            return (this.IProcessManagerConfiguration == null ? false : this.IProcessManagerConfiguration.CheckDeviceMatched());

        }

        /// <summary>
        /// 驗證Devie的通訊類型
        /// </summary>
        /// <returns></returns>
        public virtual VerifyCommgrResultType VerifyCommgrCommunication()
        {
            if ((this.IProcessManagerConfiguration != null))
                return this.IProcessManagerConfiguration.VerifyCommgrCommunication();

            return VerifyCommgrResultType.VCAT_Undefined;
        }

        /// <summary>
        /// 非同步的方式驗證通訊元件
        /// </summary>
        public virtual void ExeVerifyCommgrCommunication()
        {
            if (this.IProcessManagerConfiguration != null)
            {
                VerifyCommgrResultType returnType = this.IProcessManagerConfiguration.VerifyCommgrCommunication();
                InvokeAsyncOnFinishEvent<VerifyCommgrResultType>(OnFinishVerifyCommgrCommunicationEvent, returnType, ResultStatus.Success);
            }
            else
            {
                InvokeAsyncOnFinishEvent<VerifyCommgrResultType>(OnFinishVerifyCommgrCommunicationEvent, VerifyCommgrResultType.VCAT_Undefined, ResultStatus.Failure);
            }
        }
        #endregion
        #region LogFunction
        /// <summary>
        /// Writes only while debug mode is on and the message is not null. With a device name of
        /// "PLC1", "send" is recorded as "[PLC1] send". Without a configuration or a name, the
        /// message is recorded unchanged.
        /// </summary>
        public void Record(string message)
        {
            if (IsEnableDebugMode && message != null)
            {
                if (this.IProcessManagerConfiguration != null && this.IProcessManagerConfiguration.CustomDeviceName != null)
                {
                    ErrorProcessor.Record("[" + this.IProcessManagerConfiguration.CustomDeviceName + "] " + message);
                }
                else
                {
                    ErrorProcessor.Record(message);
                }
            }
        }

        /// <summary>
        /// Same rules and prefix as the single-argument Record. The byte array is passed through to
        /// ErrorProcessor unchanged.
        /// </summary>
        public void Record(string message, byte[] byteArray)
        {
            if (IsEnableDebugMode && message != null)
            {
                if (this.IProcessManagerConfiguration != null && this.IProcessManagerConfiguration.CustomDeviceName != null)
                {
                    ErrorProcessor.Record("[" + this.IProcessManagerConfiguration.CustomDeviceName + "] " + message, byteArray);
                }
                else
                {
                    ErrorProcessor.Record(message, byteArray);
                }
            }
        }


        public void DebugPrint(string format, params object[] args)
        {
            if (IsEnableDebugMode)
            { }
        }

        /// <summary>
        /// Read from ErrorProcessor on each access, so a change there affects the next Record call
        /// immediately.
        /// </summary>
        public bool IsEnableDebugMode => ErrorProcessor.IsEnableDebugMode;

        #endregion

        #region Resource Release    

        ~CommProcessManager()
        {

        }

        /// <summary>
        /// The base Dispose does not call Dispose(bool), so an override of Dispose(bool) alone is
        /// not reached through this method.
        /// </summary>
        public virtual void Dispose()
        {


        }


        protected virtual void Dispose(bool disposing)
        {


        }
        #endregion

    }
}
#endregion
