 using System;
 using System.Collections.Generic;
 using System.Threading;
 using System.Collections.Concurrent;
 using System.Net.Sockets;
 using System.Net.NetworkInformation;
 using PelreLin.DranoVel.Communication.CommProcessUtility;
 using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
 using PelreLin.DranoVel.Communication.ScopeProtocol;
 using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
 using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
 using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
 using Tracer = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
 using Logger = PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
 using PelreLin.DranoVel.Communication.CommProcessMgr;
 using PelreLin.DranoVel.Communication.Commgr;
 using PelreLin.DranoVel.Communication.Tunnel.AS;

 namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region PublicVariable

        /// <summary>
        /// The configuration passed to the constructor. The constructor also hands it to the base
        /// class as IProcessManagerConfiguration, so both views refer to the same object.
        /// </summary>
        private IProcessManagerConfiguration processManagerConfiguration;
        /// <summary>
        /// Replaced by a new Progress on each IO module scan, EIP RTU scan, module setting download
        /// and module setting upload request, so counts from an earlier operation never carry into
        /// the next one.
        /// </summary>
        private Progress progress;
        private ASSystemInformation asSystemInformation;
        private GetPLCAccessCodeResponse getPLCAccessCodeResponse;
        private ParameterReadResponse parameterReadResponse;
        private ForceSetResetResponse forceSetResetResponse;
        private ForceSetResetAllCancelResponse forceSetResetAllCancelResponse;
        private SystemTimeReadResponse systemTimeReadResponse;
        private SystemErrorLogReadResponse systemErrorLogReadResponse;
        private SystemLogReadResponse systemLogReadResponse;
        private SystemTimeInfo systemTimeInfo;
        private List<LogInformation> logInfoList;
        private ASIOModuleDataInfo asIOModuleDataInfo;
        /// <summary>
        /// Set from the guid argument of ExeEIP_RTU_IOModuleScan before the scan call, so the value
        /// is already in place while that scan runs. It is held as object and its type is not
        /// checked here.
        /// </summary>
        private object eipRtuScanGuid;
        /// <summary>
        /// Starts as an empty list rather than null, so it can be enumerated or added to without a
        /// null check.
        /// </summary>
        private List<ASHwOnlineDataInfo> asHwOnlineDataInfoList = new List<ASHwOnlineDataInfo>();
        /// <summary>
        /// Both strings start empty rather than null, so string operations on them need no null
        /// guard before their first assignment.
        /// </summary>
        private string responseBlock = "";
        private string exceptionCode = "";
        private ParameterDataInfo parameterDataInfo;
        private ParameterDataInfo commParaDataInfo;
        private ASHwOnlineDataInfo asHwOnlineDataInfo;
        /// <summary>
        /// Set by ExeControllerReadLog and by ExeControllerClearLog just before their slots are
        /// raised. One field serves both requests, so a later call of either overwrites the type
        /// stored by the earlier one.
        /// </summary>
        private LogType logType;

        /// <summary>
        /// Four-byte buffer allocated with the object; its length is fixed here, so any code
        /// writing into it must stay within four bytes.
        /// </summary>
        private byte[] tmpAccessCode = new byte[4];

        #region Data Exchange Table
        private ASDataExTableInfo asDataExTableInfo;
        /// <summary>
        /// Starts empty rather than null, so it can be filled or enumerated without a null check.
        /// </summary>
        private List<ASDataExTableInfo> asDataExTableInfoList = new List<ASDataExTableInfo>();
        #endregion
        private string CommunicationMsg = "";

        #endregion

        #region ASDL_Scan_Parameter

        private const int AS_DL_MAX_SIZE = 220;
        private const int PLC_LABEL_LEN = 32;
        private const int PLC_LABEL_LEN_AS = 16;

        /// <summary>
        /// Options for a project download, created with the manager. They are kept apart from
        /// ProjectEIPDownloadOption, PPTDownloadOption and OnlineEditSendChangeOption, so each kind
        /// of transfer holds its own settings.
        /// </summary>
        private DownloadProgOption ProjectDownloadOption = new DownloadProgOption();
        /// <summary>
        /// Two-byte buffer whose length is fixed when the object is created.
        /// </summary>
        private byte[] DownLoadCode = new byte[2];

        /// <summary>
        /// Start position and size for a project download. Both are plain ints and start at zero.
        /// </summary>
        private int DLStartPos;
        private int DLCodeSize;
        private int ByteCodeWriteToFlashLengthProgress;
        private int SourceCodeWriteToFlashLengthProgress;

        /// <summary>
        /// Starts as an empty string rather than null until an error text is stored.
        /// </summary>
        private string DownloadLastErrorMsg = "";
        private UploadProgOption ProjectUploadOption = new UploadProgOption();
        /// <summary>
        /// Unlike PPTUploadResult, this field has no initializer and starts null, so readers must
        /// check it before use.
        /// </summary>
        private UploadResult ProjectUploadResult;

        /// <summary>
        /// Upload counterpart of DLStartPos and DLCodeSize, kept in separate fields so that a
        /// download and an upload do not share positions.
        /// </summary>
        private int ULStartPos;
        private int ULCodeSize;
        private int UploadExecCodeSize;
        private int UploadSourceCodeSize;
        private const int F_EXEC_DL_HEADER = 64;
        private const int F_SC_DL_HEADER = 32;

        private string UploadLastErrorMsg = "";

        private DownloadProgOption ProjectEIPDownloadOption = new DownloadProgOption();

        /// <summary>
        /// The position-plan-table transfer keeps its own download options, upload options and
        /// upload result, all created with the manager and so never null.
        /// </summary>
        private DownloadProgOption PPTDownloadOption = new DownloadProgOption();
        private UploadProgOption PPTUploadOption = new UploadProgOption();
        private UploadResult PPTUploadResult = new UploadResult();
        /// <summary>
        /// Start and size for the position-plan-table transfer, separate from DLStartPos and
        /// DLCodeSize, so the two kinds of download never overwrite each other's positions.
        /// </summary>
        private int DL_PositionPlanTable_StartPos;
        private int DL_PositionPlanTable_CodeSize;
        private int PositionPlanTable_WriteToFlashLengthProgress;

        private int UL_PositionPlanTable_StartPos;
        private int UL_PositionPlanTable_CodeSize;

        #endregion

        #region Monitor_Register_Scan_Parameter

        private uint CompareChecksum;
        /// <summary>
        /// The three Finish flags start false here and are set false again in the constructor.
        /// </summary>
        private bool FinishMonitoringWordRegister = false;
        private bool FinishMonitoringBitRegister = false;
        private bool FinishMonitoringForceTable = false;
        /// <summary>
        /// Word writes and word reads each keep a start position and two lists, one plain and one
        /// for the Method1 form. These match the ControllerSetValue/ControllerSetValueMethod1 and
        /// ControllerGetValue/ControllerGetValueMethod1 slot pairs.
        /// </summary>
        private int PrepareToSetValueDataStartPos;
        private int PrepareToReadValueDataStartPos;
        private List<RegisterDataInfo> PrepareToSetValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToSetValueDataMethod1 = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadValueDataMethod1 = new List<RegisterDataInfo>();
        /// <summary>
        /// Has no initializer and stays null until it is assigned, so a lookup made before then
        /// throws NullReferenceException.
        /// </summary>
        private Dictionary<string, WordRegisterEntry> MonitorWordDictionary;
        /// <summary>
        /// Bit counterpart of the word-register fields above, with the same plain/Method1 split
        /// tied to the SetBitValue and GetBitValue slots.
        /// </summary>
        private int PrepareToSetBitValueDataStartPos;
        private int PrepareToReadBitValueDataStartPos;
        private List<RegisterDataInfo> PrepareToSetBitValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToSetBitValueDataMethod1 = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadBitValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadBitValueDataMethod1 = new List<RegisterDataInfo>();
        /// <summary>
        /// Like MonitorWordDictionary, this field stays null until it is assigned.
        /// </summary>
        private Dictionary<string, BitRegisterEntry> MonitorBitDictionary;

        /// <summary>
        /// Force requests keep one start position and one list each: one pair for set/reset of
        /// single bits and one pair tied to the ForceAllBit slot.
        /// </summary>
        private int PrepareToForceSetResetBitDataStartPos;
        private int PrepareToForceAlltBitDataStartPos;
        private List<RegisterDataInfo> PrepareToForceSetResetBitData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToForceAlltBitData = new List<RegisterDataInfo>();
        /// <summary>
        /// Null until assigned, in the same way as the two monitor dictionaries.
        /// </summary>
        private Dictionary<string, bool> ForceTableDictionary;
        /// <summary>
        /// Created with the manager, so unlike systemTimeInfo above it is never null.
        /// </summary>
        private SystemTimeInfo systemTimeInformation = new SystemTimeInfo();
        private DevicePasswordInformation passwordInformation = new DevicePasswordInformation();

        #endregion

        #region Onlie & Debug Mode  Parameter

        /// <summary>
        /// Both helper objects are created once for each manager instance.
        /// </summary>
        private ASCommRegisterAddress CommRegisterAddress = new ASCommRegisterAddress();
        private AddressToRegName AddressToRegName = new AddressToRegName();
        private int currentStartAddress;
        private int currentReadAmountDevice;
        private int restReadAmountDevice;
        /// <summary>
        /// Created with the manager, so a file-register write fills an existing object rather than
        /// a null field.
        /// </summary>
        private FileRegisterDataInfo WriteFileRegisterValue = new FileRegisterDataInfo();
        /// <summary>
        /// Fixed 210-byte send buffer allocated once. Any index kept in SendDataBufPt must stay
        /// below 210, or a write into the buffer throws IndexOutOfRangeException.
        /// </summary>
        private byte[] SendDataBuf = new byte[210];
        private int WriteFileReg_SendPt;
        private int WriteFileReg_EndPost;
        private int WriteFileReg_SendPtAddend;
        private uint SendDataBufPt;
        /// <summary>
        /// The read side keeps an _Original start/end pair next to the working pair, so the first
        /// range and the current one can both be held at the same time.
        /// </summary>
        private int ReadFileReg_SendPt_Original;
        private int ReadFileReg_EndPost_Original;
        private int ReadFileReg_SendPt;
        private int ReadFileReg_EndPost;
        private int ReadFileReg_SendPtAddend;
        private int ReadFileReg_ReceiveBytePos;
        /// <summary>
        /// Not allocated here, so it stays null until assigned.
        /// </summary>
        private byte[] ReadFileReg;
        private string RisingTriggerRegisterName;
        private string FallingTriggerRegisterName;

        private bool AddBreakpoint;
        private bool HasTriggeredStopContinueRun;
        /// <summary>
        /// A readonly instance field, so it is fixed once construction ends and cannot be changed
        /// later.
        /// </summary>
        private readonly ushort SCAN_TIME_STOP_CONTI_RUN = 1;
        private int StartAddr;

        /// <summary>
        /// The online-edit transfer uses its own start, size and progress fields. The progress
        /// counter is a ushort, so it holds values only up to 65535.
        /// </summary>
        private int OLE_StartPos;
        private int OLE_CodeSize;
        private ushort OLE_WriteToFlashLengthProgress;
        private bool OLE_HasDel;

        /// <summary>
        /// Created with the manager, so it is never null.
        /// </summary>
        private DebugModeInfo debugInfo = new DebugModeInfo();

        /// <summary>
        /// Download options kept apart from the project and position-plan-table options, so an
        /// online-edit send does not change their settings.
        /// </summary>
        private DownloadProgOption OnlineEditSendChangeOption = new DownloadProgOption();

        #endregion

        #region Oscilloscope Parameter 

        /// <summary>
        /// Created with the manager, so it is never null.
        /// </summary>
        private OscilloscopeDataInfo oscilloscopeDataInfo = new OscilloscopeDataInfo();

        /// <summary>
        /// Current batch of extended monitor values. A whole list of this shape is the element type
        /// that extMonDeviceValuesQueueBuffer stores.
        /// </summary>
        private List<ExtMonRegValue[]> extMonDeviceValues = new List<ExtMonRegValue[]>();
        /// <summary>
        /// The tracer and logger value arrays are not allocated here and stay null until assigned.
        /// </summary>
        private RegisterValue[] tracerDeviceValues;
        private RegisterValue[] loggerDeviceValues;

        /// <summary>
        /// Tracer.ActionOrState and Logger.ActionOrState are two distinct enum types, reached
        /// through the aliases in the using list. Each state starts at its Get...State value.
        /// </summary>
        Tracer.ActionOrState tracerState = Tracer.ActionOrState.Act_GetTracerState;
        Logger.ActionOrState loggerState = Logger.ActionOrState.Act_GetLoggerState;

        /// <summary>
        /// ConcurrentQueue lets one thread enqueue and another dequeue without an explicit lock.
        /// Each element is a whole list of value arrays, not a single reading.
        /// </summary>
        private ConcurrentQueue<List<ExtMonRegValue[]>> extMonDeviceValuesQueueBuffer = new ConcurrentQueue<List<ExtMonRegValue[]>>();
        /// <summary>
        /// A private lock object, so only code inside this class can take this lock.
        /// </summary>
        private object oscillo_Lock = new object();
        /// <summary>
        /// Starts false when the manager is created.
        /// </summary>
        private bool oscilloscopeMonitorON = false;

        #endregion

        /// <summary>
        /// Public, and replaced on every Connected event, so a reference copied out of this field
        /// earlier can point to an older instance.
        /// </summary>
        public AsCommunication asCommunication;

        #region Multi_Thread_Mechanism

        /// <summary>
        /// The constructor makes sure ScheduleList exists and is empty. CurrentMainAct and
        /// CurrentSubAct have no initializer and start null.
        /// </summary>
        private List<MainAction> ScheduleList;
        private MainAction CurrentMainAct;
        private SubAction CurrentSubAct;
        /// <summary>
        /// ListThread_Control backs every Controller and debug request property below. It must hold
        /// one entry for each ThreadControlInfo index in use; if it does not, those accessors throw
        /// ArgumentOutOfRangeException, and while it is null they throw NullReferenceException.
        /// </summary>
        private List<bool> ListThread_Control;
        /// <summary>
        /// ListThread_Flag backs the ThreadFlag_ properties in the same way, indexed by
        /// ThreadFlagInfo.
        /// </summary>
        private List<bool> ListThread_Flag;

        #endregion


        /// <summary>
        /// Both helpers are built once in the constructor, on the AsCommunication instance that
        /// exists at that moment.
        /// </summary>
        private ASCANopenProcessMgr CANopenCommMgr;
        private ASParamBackupProcessMgr ParamBackupProcessMgr;
        private const int MaxSetWordCount = 20;
        private const int MaxSetBitCount = 20;
        private const int MaxReadWordCount = 35;
        private const int MaxReadBitCount = 35;
        private const int MaxForceSetResetCount = 35;
        private const int MaxForceCoilAddressCount = 49;

        #region ASCommProcessMgr
        /// <summary>
        /// Builds the first link, wires the configuration and link events, stores the
        /// configuration, resets the schedule and monitor flags and calls InitialDictionary. It
        /// then creates the CANopen and parameter-backup helpers. The event handlers are attached
        /// before the fields are assigned.
        /// </summary>
        public ASCommProcessMgr(IProcessManagerConfiguration processManagerConfiguration)
        {
            // The first link is built from the ModbusSetup value at construction time. The helper
            // managers created at the end of the constructor receive this instance.
            asCommunication = new AsCommunication(processManagerConfiguration.ModbusSetup, this);

            // The lambda captures the constructor parameter, which shadows the field, and reads
            // ModbusSetup again each time the event fires. A changed setup is therefore used on
            // reconnect. Both event arguments are ignored.
            processManagerConfiguration.Connected += (connInterfaceType, eventArgs) =>
            {
                asCommunication = new AsCommunication(processManagerConfiguration.ModbusSetup, this);
            };
            // Subscribed with an empty body, so a Commgr connection has no effect here.
            processManagerConfiguration.CommgrConnected += () =>
            {
            };
            // Runs the disconnect handler and then the timeout handler, in that order. A lost
            // Commgr link therefore also goes through the same timeout path that a timeout report
            // from the link uses.
            processManagerConfiguration.CommgrDisconnected += () =>
            {
                OnDisconnectCOMMGRFromCommunicationModule();
                OnTimeoutFromCommunicationModule();
            };

            // Subscribed on the instance built at the start of the constructor. The received data
            // passed to the handler is not used.
            asCommunication.CommgrTimeout += (recvData) =>
            {
                OnTimeoutFromCommunicationModule();
            };

            // The field has the same name as the parameter, hence the this prefix. The same object
            // is also stored on the base class.
            this.processManagerConfiguration = processManagerConfiguration;
            base.IProcessManagerConfiguration = processManagerConfiguration;

            // The field has no initializer, so in the constructor it is null and a new empty list
            // is made. The Clear branch runs only if the field is already set.
            if (ScheduleList == null)
                ScheduleList = new List<MainAction>();

            else
                ScheduleList.Clear();

            FinishMonitoringWordRegister = false;
            FinishMonitoringBitRegister = false;
            FinishMonitoringForceTable = false;

            // Called before the two helper managers are created.
            InitialDictionary();
            // The CANopen helper receives both the configuration and the link, while the backup
            // helper receives only the link.
            CANopenCommMgr = new ASCANopenProcessMgr(processManagerConfiguration, asCommunication);
            ParamBackupProcessMgr = new ASParamBackupProcessMgr(asCommunication);
        }
        #endregion ASCommProcessMgr

        #region Protected variable
        /// <summary>
        /// Each property in this region gives a name to one ListThread_Control slot. Setting it to
        /// true records a request, and reading it reports whether the slot is still set. The
        /// accessors take no lock.
        /// </summary>
        protected bool ControllerRun
        {
            set { ListThread_Control[(int)ThreadControlInfo.Run] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.Run]; }
        }
        /// <summary>
        /// Run and Stop are separate slots, so setting one does not clear the other.
        /// </summary>
        protected bool ControllerStop
        {
            set { ListThread_Control[(int)ThreadControlInfo.Stop] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.Stop]; }
        }
        /// <summary>
        /// Reads and writes the GetEIPSignal slot.
        /// </summary>
        protected bool ControllerEIPSignal
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetEIPSignal] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetEIPSignal]; }
        }
        protected bool ControllerReadDeviceStatus
        {
            set { ListThread_Control[(int)ThreadControlInfo.ReadDeviceStatus] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ReadDeviceStatus]; }
        }
        /// <summary>
        /// Reads and writes the ReadInformation slot, the one ExeControllerInformation raises.
        /// </summary>
        protected bool ControllerInformation
        {
            set { ListThread_Control[(int)ThreadControlInfo.ReadInformation] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ReadInformation]; }
        }
        /// <summary>
        /// Read log and clear log use separate slots but share the logType field, which their Exe
        /// methods set before raising the slot.
        /// </summary>
        protected bool ControllerReadLog
        {
            set { ListThread_Control[(int)ThreadControlInfo.ReadLog] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ReadLog]; }
        }
        protected bool ControllerClearLog
        {
            set { ListThread_Control[(int)ThreadControlInfo.ClearLog] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ClearLog]; }
        }
        /// <summary>
        /// Uses the ModuleScan slot, which ExeControllerIOModuleScan raises after it prepares
        /// asIOModuleDataInfo and progress.
        /// </summary>
        protected bool ControllerIOModuleScan
        {
            set { ListThread_Control[(int)ThreadControlInfo.ModuleScan] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ModuleScan]; }
        }
        protected bool ControllerDownloadCPUParameter
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadCPUParameter] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadCPUParameter]; }
        }
        /// <summary>
        /// The property name says PLC while its slot is UploadCPUParameter, the counterpart of the
        /// DownloadCPUParameter slot used by ControllerDownloadCPUParameter.
        /// </summary>
        protected bool ControllerUploadPLCParameter
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadCPUParameter] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadCPUParameter]; }
        }
        protected bool ControllerDownloadModuleSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadModuleSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadModuleSetting]; }
        }
        protected bool ControllerUploadModuleSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadModuleSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadModuleSetting]; }
        }
        /// <summary>
        /// The EIP variants use their own DownloadModuleSettingEip and UploadModuleSettingEip
        /// slots, separate from the plain module setting slots above.
        /// </summary>
        protected bool ControllerDownloadModuleSettingEIP
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadModuleSettingEip] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadModuleSettingEip]; }
        }
        protected bool ControllerUploadModuleSettingEIP
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadModuleSettingEip] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadModuleSettingEip]; }
        }
        protected bool ControllerHwOnlineMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.HwOnlineMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.HwOnlineMode]; }
        }
        protected bool ControllerResetMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.Reset] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.Reset]; }
        }
        protected bool ControllerProgramCleanMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.ProgramClean] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ProgramClean]; }
        }
        /// <summary>
        /// Password setting, change, cancel and comparison each have their own slot, and so do the
        /// PLC ID requests below.
        /// </summary>
        protected bool ControllerPasswordSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.PasswordSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PasswordSetting]; }
        }
        protected bool ControllerPasswordChange
        {
            set { ListThread_Control[(int)ThreadControlInfo.PasswordChange] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PasswordChange]; }
        }
        protected bool ControllerPasswordCancel
        {
            set { ListThread_Control[(int)ThreadControlInfo.PasswordCancel] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PasswordCancel]; }
        }
        protected bool ControllerPasswordComparison
        {
            set { ListThread_Control[(int)ThreadControlInfo.PasswordComparison] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PasswordComparison]; }
        }
        /// <summary>
        /// Uses the PositionPassword slot, despite the Ask in the property name.
        /// </summary>
        protected bool ControllerAskPositionPassword
        {
            set { ListThread_Control[(int)ThreadControlInfo.PositionPassword] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PositionPassword]; }
        }
        protected bool ControllerPLCIDSet
        {
            set { ListThread_Control[(int)ThreadControlInfo.PLCIDSet] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PLCIDSet]; }
        }
        protected bool ControllerPLCIDCancel
        {
            set { ListThread_Control[(int)ThreadControlInfo.PLCIDCancel] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PLCIDCancel]; }
        }
        protected bool ControllerPLCIDComparison
        {
            set { ListThread_Control[(int)ThreadControlInfo.PLCIDComparison] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.PLCIDComparison]; }
        }
        /// <summary>
        /// System time read and set are separate slots, so either can be pending without the other.
        /// </summary>
        protected bool ControllerReadSystemTime
        {
            set { ListThread_Control[(int)ThreadControlInfo.SystemTimeRead] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SystemTimeRead]; }
        }
        protected bool ControllerSetSystemTime
        {
            set { ListThread_Control[(int)ThreadControlInfo.SystemTimeSet] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SystemTimeSet]; }
        }

        /// <summary>
        /// Data exchange table download, upload and online mode map to three separate slots; the
        /// enum name DataExchangeTableDownlaod is used as it stands.
        /// </summary>
        protected bool ControllerDownloadDataExchangeTable
        {
            set { ListThread_Control[(int)ThreadControlInfo.DataExchangeTableDownlaod] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DataExchangeTableDownlaod]; }
        }
        protected bool ControllerUploadDataExchangeTable
        {
            set { ListThread_Control[(int)ThreadControlInfo.DataExchangeTableUpload] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DataExchangeTableUpload]; }
        }
        protected bool ControllerDataExchangeTableOnlineMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.DataExchangeTableOnline] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DataExchangeTableOnline]; }
        }
        /// <summary>
        /// Program-with-source download and upload, and the position-plan-table transfers below,
        /// each have their own slot.
        /// </summary>
        protected bool ControllerDownloadProgramAndSourceCode
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadProg_SC] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadProg_SC]; }
        }
        protected bool ControllerUploadProgramAndSourceCode
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadProg_SC] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadProg_SC]; }
        }
        protected bool ControllerDownloadPositionPlanTable
        {
            set { ListThread_Control[(int)ThreadControlInfo.DLPositionPlanTable] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DLPositionPlanTable]; }
        }
        protected bool ControllerUploadPositionPlanTable
        {
            set { ListThread_Control[(int)ThreadControlInfo.ULPositionPlanTable] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ULPositionPlanTable]; }
        }
        protected bool ControllerDownloadEIPTagData
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadEipTagData] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadEipTagData]; }
        }
        /// <summary>
        /// Word and bit set/get requests each come in a plain and a Method1 form with separate
        /// slots. These match the plain and Method1 data lists in the monitor region.
        /// </summary>
        protected bool ControllerSetValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.SetValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SetValue]; }
        }
        protected bool ControllerSetValueMethod1
        {
            set { ListThread_Control[(int)ThreadControlInfo.SetValueMethod1] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SetValueMethod1]; }
        }
        protected bool ControllerGetValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetValue]; }
        }
        protected bool ControllerGetValueMethod1
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetValueMethod1] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetValueMethod1]; }
        }
        protected bool ControllerSetBitValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.SetBitValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SetBitValue]; }
        }
        protected bool ControllerSetBitValueMethod1
        {
            set { ListThread_Control[(int)ThreadControlInfo.SetBitValueMethod1] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SetBitValueMethod1]; }
        }
        protected bool ControllerGetBitValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetBitValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetBitValue]; }
        }
        protected bool ControllerGetBitValueMethod1
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetBitValueMethod1] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetBitValueMethod1]; }
        }
        /// <summary>
        /// Force set/reset of single bits and force-all are separate slots, matching the two force
        /// data lists.
        /// </summary>
        protected bool ControllerForceSetResetBit
        {
            set { ListThread_Control[(int)ThreadControlInfo.ForceSetResetBit] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ForceSetResetBit]; }
        }
        protected bool ControllerForceAllBit
        {
            set { ListThread_Control[(int)ThreadControlInfo.ForceAllBit] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ForceAllBit]; }
        }
        /// <summary>
        /// Reads and writes the ReadForceCoilTable slot.
        /// </summary>
        protected bool ControllerReadForceCoilTable
        {
            set { ListThread_Control[(int)ThreadControlInfo.ReadForceCoilTable] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ReadForceCoilTable]; }
        }
        protected bool ControllerEnterOnlineMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.EnterOnlineMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.EnterOnlineMode]; }
        }
        protected bool ControllerStartMonitor
        {
            set { ListThread_Control[(int)ThreadControlInfo.StartMonitor] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.StartMonitor]; }
        }
        /// <summary>
        /// The property named for checksum comparison uses the CheckConsistency slot. The
        /// CompareChecksum field holds the value on the data side.
        /// </summary>
        protected bool ControllerCompareChecksum
        {
            set { ListThread_Control[(int)ThreadControlInfo.CheckConsistency] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.CheckConsistency]; }
        }
        /// <summary>
        /// File register write and read use their own slots. The rising and falling trigger
        /// properties below use the FileRegisterRisingTrigger and FileRegisterFallingTrigger slots.
        /// </summary>
        protected bool ControllerWriteFileRegister
        {
            set { ListThread_Control[(int)ThreadControlInfo.FileRegisterWriteValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.FileRegisterWriteValue]; }
        }
        protected bool ControllerReadFileRegister
        {
            set { ListThread_Control[(int)ThreadControlInfo.FileRegisterReadValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.FileRegisterReadValue]; }
        }
        protected bool ControllerRegisterRisingTrigger
        {
            set { ListThread_Control[(int)ThreadControlInfo.FileRegisterRisingTrigger] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.FileRegisterRisingTrigger]; }
        }
        protected bool ControllerRegisterFallingTrigger
        {
            set { ListThread_Control[(int)ThreadControlInfo.FileRegisterFallingTrigger] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.FileRegisterFallingTrigger]; }
        }
        /// <summary>
        /// The debug-mode properties drop the Controller prefix but use the same ListThread_Control
        /// list as the other requests.
        /// </summary>
        protected bool StartDebug
        {
            set { ListThread_Control[(int)ThreadControlInfo.StartDebugMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.StartDebugMode]; }
        }
        protected bool SetRstBreakPoint
        {
            set { ListThread_Control[(int)ThreadControlInfo.DebugModeRstBreakPoint] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DebugModeRstBreakPoint]; }
        }
        protected bool DebugNextBreakPoint
        {
            set { ListThread_Control[(int)ThreadControlInfo.DebugModeNextBreakPoint] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DebugModeNextBreakPoint]; }
        }
        protected bool DebugToStepOver
        {
            set { ListThread_Control[(int)ThreadControlInfo.DebugModeToStepOver] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DebugModeToStepOver]; }
        }
        protected bool DebugToStepInto
        {
            set { ListThread_Control[(int)ThreadControlInfo.DebugModeToStepInto] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DebugModeToStepInto]; }
        }
        protected bool StartContinueRun
        {
            set { ListThread_Control[(int)ThreadControlInfo.DebugModeStartContinueRun] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DebugModeStartContinueRun]; }
        }
        protected bool StopDebug
        {
            set { ListThread_Control[(int)ThreadControlInfo.StopDebugMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.StopDebugMode]; }
        }
        /// <summary>
        /// Uses the DLOnlineEditSendChange slot, which sits alongside the
        /// OnlineEditSendChangeOption and OLE_ fields.
        /// </summary>
        protected bool ControllerOnlineEditSendChange
        {
            set { ListThread_Control[(int)ThreadControlInfo.DLOnlineEditSendChange] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DLOnlineEditSendChange]; }
        }
        /// <summary>
        /// Tracer, logger and extended monitor setting downloads each have their own slot, and so
        /// do the state settings further down.
        /// </summary>
        protected bool ControllerDownloadTracerAutoModeSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadTracerAutoMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadTracerAutoMode]; }
        }
        protected bool ControllerDownloadExtMonSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadExtMonSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadExtMonSetting]; }
        }
        protected bool ControllerDownloadLoggerAutoModeSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadLoggerAutoMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadLoggerAutoMode]; }
        }
        protected bool ControllerDownloadTracerTriggerModeSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadTracerTriggerMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadTracerTriggerMode]; }
        }
        protected bool ControllerDownloadLoggerRecordModeSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadLoggerRecordMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadLoggerRecordMode]; }
        }
        /// <summary>
        /// Uses the UploadTracerDeviceGronp1Value slot, with the enum name as it stands.
        /// </summary>
        protected bool ControllerUploadTracerDeviceValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadTracerDeviceGronp1Value] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadTracerDeviceGronp1Value]; }
        }
        protected bool ControllerUploadExtMonDeviceValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadExtMonDeviceValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadExtMonDeviceValue]; }
        }
        protected bool ControllerUploadLoggerDeviceValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadLoggerDeviceValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadLoggerDeviceValue]; }
        }
        protected bool ControllerUploadTracerTriggeredDeviceValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadTracerTriggeredDeviceValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadTracerTriggeredDeviceValue]; }
        }
        protected bool ControllerUploadLoggerTriggeredDeviceValue
        {
            set { ListThread_Control[(int)ThreadControlInfo.UploadLoggerTriggeredDeviceValue] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.UploadLoggerTriggeredDeviceValue]; }
        }
        protected bool ControllerTracerStateSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.TracerStateSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.TracerStateSetting]; }
        }
        protected bool ControllerLoggerStateSetting
        {
            set { ListThread_Control[(int)ThreadControlInfo.LoggerStateSetting] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.LoggerStateSetting]; }
        }
        /// <summary>
        /// CANopen-related requests also live in this list, although CANopenCommMgr is a separate
        /// object.
        /// </summary>
        protected bool ScanByCANopen
        {
            set { ListThread_Control[(int)ThreadControlInfo.ScanCANopenDevice] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ScanCANopenDevice]; }
        }
        protected bool DownloadDataExchangeTableByCANopen
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadCANopenOutputTable] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadCANopenOutputTable]; }
        }
        protected bool SendSDO
        {
            set { ListThread_Control[(int)ThreadControlInfo.SendSDO] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SendSDO]; }
        }
        protected bool OnlineByCANopen
        {
            set { ListThread_Control[(int)ThreadControlInfo.OnlineByCANopen] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.OnlineByCANopen]; }
        }
        /// <summary>
        /// GetWorkingMode and SetWorkingMode are bool properties despite their verb names. Each one
        /// only reads or writes its slot.
        /// </summary>
        protected bool GetWorkingMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.GetWorkingMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.GetWorkingMode]; }
        }
        protected bool SetWorkingMode
        {
            set { ListThread_Control[(int)ThreadControlInfo.SetWorkingMode] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.SetWorkingMode]; }
        }

        /// <summary>
        /// Reads and writes the DownloadParamBackup slot; ParamBackupProcessMgr is a separate
        /// object built in the constructor.
        /// </summary>
        protected bool DownloadParamBackup
        {
            set { ListThread_Control[(int)ThreadControlInfo.DownloadParamBackup] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.DownloadParamBackup]; }
        }
        /// <summary>
        /// The last two slots, CheckNextMainAct and ExecuteNextSubAct, are named for the main and
        /// sub actions that ScheduleList, CurrentMainAct and CurrentSubAct hold.
        /// </summary>
        protected bool Controller_Check_NextMainAct
        {
            set { ListThread_Control[(int)ThreadControlInfo.CheckNextMainAct] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.CheckNextMainAct]; }
        }
        protected bool Controller_Execute_NextSubAct
        {
            set { ListThread_Control[(int)ThreadControlInfo.ExecuteNextSubAct] = value; }
            get { return ListThread_Control[(int)ThreadControlInfo.ExecuteNextSubAct]; }
        }
        #endregion

        #region Protected Thread Flag variable
        /// <summary>
        /// The flag properties index ListThread_Flag with ThreadFlagInfo. This is a different list
        /// from the control slots, so a flag index never selects a control entry even when the two
        /// enums share a numeric value.
        /// </summary>
        protected bool ThreadFlag_OnLineMode
        {
            get { return ListThread_Flag[(int)ThreadFlagInfo.IsInOnlineMode]; }
            set { ListThread_Flag[(int)ThreadFlagInfo.IsInOnlineMode] = value; }
        }
        protected bool ThreadFlag_JustMonit
        {
            get { return ListThread_Flag[(int)ThreadFlagInfo.JustMonit]; }
            set { ListThread_Flag[(int)ThreadFlagInfo.JustMonit] = value; }
        }
        protected bool ThreadFlag_MonitorFg
        {
            get { return ListThread_Flag[(int)ThreadFlagInfo.MonitorFg]; }
            set { ListThread_Flag[(int)ThreadFlagInfo.MonitorFg] = value; }
        }
        protected bool ThreadFlag_OL_EditModeFg
        {
            get { return ListThread_Flag[(int)ThreadFlagInfo.OnlineEditFg]; }
            set { ListThread_Flag[(int)ThreadFlagInfo.OnlineEditFg] = value; }
        }
        protected bool ThreadFlag_DebugModeFg
        {
            get { return ListThread_Flag[(int)ThreadFlagInfo.DebugModeFg]; }
            set { ListThread_Flag[(int)ThreadFlagInfo.DebugModeFg] = value; }
        }
        #endregion
        #region OtherOverride

        /// <summary>
        /// Each Exe method without arguments only sets its slot to true and returns; nothing is
        /// sent and nothing waits here. A second call before the slot is cleared leaves it true, so
        /// the request is recorded once.
        /// </summary>
        public override void ExeControllerRun()
        {
            ControllerRun = true;
        }
        public override void ExeControllerStop()
        {
            ControllerStop = true;
        }
        public override void ExeControllerGetEIPSignal()
        {
            ControllerEIPSignal = true;
        }
        public override void ExeControllerReadDeviceStatus()
        {
            ControllerReadDeviceStatus = true;
        }
        public override void ExeControllerInformation()
        {
            ControllerInformation = true;
        }
        /// <summary>
        /// Stores the log type before raising the slot, so once the slot reads true the matching
        /// type is already in place. ExeControllerClearLog writes the same field.
        /// </summary>
        public override void ExeControllerReadLog(LogType logType)
        {
            this.logType = logType;
            ControllerReadLog = true;
        }
        public override void ExeControllerClearLog(LogType logType)
        {
            this.logType = logType;
            ControllerClearLog = true;
        }
        /// <summary>
        /// Builds a fresh module info from scanParameter and a new Progress before raising the
        /// slot. It then records the method name through ErrorProcessor.Record.
        /// </summary>
        public override void ExeControllerIOModuleScan(bool scanParameter)
        {
            asIOModuleDataInfo = new ASIOModuleDataInfo(scanParameter);
            progress = new Progress(10);
            ControllerIOModuleScan = true;
            // MethodBase.GetCurrentMethod().Name returns the name of the running method, so the
            // record made here reads ExeControllerIOModuleScan.
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Unlike the slot-based methods, this one runs RTU_IOModuleScan directly on the calling
        /// thread. It first stores guid and a fresh module info, so that call can read both.
        /// </summary>
        public override void ExeEIP_RTU_IOModuleScan(bool scanParameter, Object guid)
        {
            eipRtuScanGuid = guid;
            asIOModuleDataInfo = new ASIOModuleDataInfo(scanParameter);
            RTU_IOModuleScan();
            // Progress is replaced only after RTU_IOModuleScan returns, so during that call the
            // field still holds the earlier Progress object, or null if none was ever made.
            progress = new Progress(4);
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        public override void ExeControllerDownloadCPUParameter(ParameterDataInfo parameterDataInfo)
        {
            // Download and upload share the parameterDataInfo field; if both are requested before
            // either is served, only the later argument stays stored.
            this.parameterDataInfo = parameterDataInfo;
            ControllerDownloadCPUParameter = true;
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        public override void ExeControllerUploadPLCParameter(ParameterDataInfo parameterDataInfo)
        {
            this.parameterDataInfo = parameterDataInfo;
            ControllerUploadPLCParameter = true;
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        public override void ExeControllerDownloadModuleSetting(IOModuleDataInfo ioModuleDataInfo)
        {

            // Builds a new module info with false and takes only CPUModuleList and RTUGroupList
            // from the argument; no other part of ioModuleDataInfo is read.
            asIOModuleDataInfo = new ASIOModuleDataInfo(false);
            asIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
            asIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
            progress = new Progress(7);
            ControllerDownloadModuleSetting = true;
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        public override void ExeControllerUploadModuleSetting()
        {
            // Takes no argument; the upload starts from an empty module info built with false and
            // a new Progress, then raises the UploadModuleSetting slot.
            asIOModuleDataInfo = new ASIOModuleDataInfo(false);
            progress = new Progress(5);
            ControllerUploadModuleSetting = true;
            ErrorProcessor.Record(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        #endregion
    }
}
