/*
 * Holds the working state of a process manager that talks to a device through a tunnel
 * communication object, and builds that object and its helper managers when it is constructed. The
 * constructor first creates the tunnel communication and a second-protocol library from the same
 * Modbus setup. It then wires the configuration's connect event and the tunnel's timeout event to
 * this manager's handlers, stores the configuration and empties the action schedule. Finally it
 * clears the three monitoring-finished flags and hands the one tunnel object to the CANopen and
 * parameter-backup managers. Most fields hold in-progress state for a single kind of operation:
 * download and upload positions and sizes, monitor request lists with their start indexes,
 * file-register read and write pointers, and tracer and logger buffers. The many protected bool
 * properties are named views onto two shared lists, ListThread_Control and ListThread_Flag, each
 * reading or writing the slot at its enum index.
 */
using System;
using TunCCommunicationCorner = PelreLin.DranoVel.Communication.Tunnel.Corner.CornerCommunication;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : CommProcessMgr.AHProtocol_ProcessMgr
    {
        #region "V1.4.0.0 restruce class"
        /// <summary>
        /// Public and created at construction, so it is non-null when the object is new, but any
        /// caller can replace or null it afterwards.
        /// </summary>
        public PollingInfo m_pollingInfo = new PollingInfo();
        #endregion

        #region 作業中工作變數
        //實體類別
        private CornerSystemInformation asSystemInformation;
        /// <summary>
        /// List fields like this one are created empty at construction, while the single-item
        /// fields beside them start null; code that walks the list can rely on it existing, but
        /// code that reads a single item must allow for null.
        /// </summary>
        private List<CornerIOModuleDataInfo> asIOModuleDataInfoList = new List<CornerIOModuleDataInfo>();
        /// <summary>
        /// This field and the response fields that follow have no initializer, so each holds null
        /// until a value is assigned to it.
        /// </summary>
        private Tunnel.Corner.GetPLCAccessCodeResponse getPLCAccessCodeResponse;
        private Tunnel.Corner.ParameterReadResponse parameterReadResponse;
        private Tunnel.Corner.ForceSetResetResponse forceSetResetResponse;
        private Tunnel.Corner.ForceSetResetAllCancelResponse forceSetResetAllCancelResponse;
        private Tunnel.Corner.SystemTimeReadResponse systemTimeReadResponse;
        private Tunnel.Corner.SystemErrorLogReadResponse systemErrorLogReadResponse;
        private Tunnel.Corner.SystemLogReadResponse systemLogReadResponse;
        private CommProcessMgr.SystemTimeInfo systemTimeInfo;
        /// <summary>
        /// Unlike the list fields that have initializers, logInfoList starts null, so it must be
        /// assigned before it is enumerated or added to.
        /// </summary>
        private List<CommProcessMgr.LogInformation> logInfoList;
        /// <summary>
        /// A bool field without an initializer starts false, so the label names count as
        /// inconsistent until this is set.
        /// </summary>
        private bool isLabelNameConsistent;
        private CommProcessMgr.TableInitialStatus tableInitialStatus;
        private List<CornerHwOnlineDataInfo> asHwOnlineDataInfoList = new List<CornerHwOnlineDataInfo>();
        /// <summary>
        /// initialTable, initialTableChecksum and initialValueHeader are byte arrays with no
        /// initializer; each is null, not zero-length, until assigned, so reading its Length first
        /// throws NullReferenceException.
        /// </summary>
        private byte[] initialTable;
        /// <summary>
        /// Starts false, so checksums are not ignored unless this is set.
        /// </summary>
        private bool isIgroneChecksum;
        private byte[] initialTableChecksum;
        /// <summary>
        /// Starts null like the other uninitialized reference fields; adding to it before it is
        /// assigned throws NullReferenceException.
        /// </summary>
        private List<string> errChecksum;
        private byte[] initialValueHeader;
        private CornerIOModuleDataInfo asIOModuleDataInfo;
        private CommProcessMgr.ParameterDataInfo parameterDataInfo;
        private CommProcessMgr.ParameterDataInfo commParaDataInfo;
        private CommProcessMgr.ParameterDataInfo eipRtuParaDataInfo;
        /// <summary>
        /// Together with asIOModuleDataInfo, this single-item field starts null while its matching
        /// list field is created empty.
        /// </summary>
        private CornerHwOnlineDataInfo asHwOnlineDataInfo;
        //Add 3 v2.0.0.0 below
        private CommProcessMgr.LogType logType; // Scan_Time_Stop_Conti_Run not yet, only for Reset command
        //Add code end 
        private byte[] tmpAccessCode;
        /// <summary>
        /// Single-item counterpart of asDataExTableInfoList; it starts null while that list starts
        /// empty.
        /// </summary>
        private CornerDataExTableInfo asDataExTableInfo;
        private List<CornerDataExTableInfo> asDataExTableInfoList = new List<CornerDataExTableInfo>();
        //Download program begin
        CommProcessUtility.DownloadProgOption ProjectDownloadOption = new CommProcessUtility.DownloadProgOption();
        /// <summary>
        /// A two-element array that starts with both bytes zero; indexes outside 0 and 1 throw
        /// IndexOutOfRangeException.
        /// </summary>
        byte[] DownLoadCode = new byte[2];
        //Download program end

        int DLStartPos; // Download start position in file
        /// <summary>
        /// DLStartPos and DLCodeSize have no initializer and so start at 0, the same as if they
        /// were set explicitly.
        /// </summary>
        int DLCodeSize; // Download size (byte)
        /// <summary>
        /// Both write-progress counters start at 0 and are plain int fields, so each can reach
        /// int.MaxValue before wrapping in an unchecked context.
        /// </summary>
        int ByteCodeWriteToFlashLengthProgress = 0;
        int SourceCodeWriteToFlashLengthProgress = 0;
        /// <summary>
        /// Starts false, so the initial table counts as not yet finished until this is set.
        /// </summary>
        bool isFinishDownloadInitailTable = false;
        // UploadPLC_Project start
        CommProcessUtility.UploadResult ProjectUploadResult = new CommProcessUtility.UploadResult();
        /// <summary>
        /// ULStartPos, ULCodeSize and the two upload size fields start at 0 because they have no
        /// initializer.
        /// </summary>
        int ULStartPos; // Download start position in file
        int ULCodeSize; // Download size (byte)
        int UploadExecCodeSize;
        int UploadSourceCodeSize;
        /// <summary>
        /// A const is fixed at compile time; the exec header value is twice the source-code header
        /// value (64 against 32 bytes).
        /// </summary>
        const int F_EXEC_DL_HEADER = 0x40;  // 64 bytes
        const int F_SC_DL_HEADER = 0x20;    // 32 bytes
        /// <summary>
        /// Starts at 0 as a private counter that only this class can change.
        /// </summary>
        private int EIPTag0002Count = 0;
        // UploadPLC_Project end
        #endregion

        #region Corner Added
        // Add for PositionPlanCode 
        int DL_PositionPlanTable_StartPos;
        /// <summary>
        /// The position-plan download start position and size have no initializer and start at 0,
        /// like the program download pair above.
        /// </summary>
        int DL_PositionPlanTable_CodeSize;
        /// <summary>
        /// Starts at 0, matching the starting value of the other write-to-flash progress counters.
        /// </summary>
        int PositionPlanTable_WriteToFlashLengthProgress = 0;
        // Add for UL PositionPlanTable
        int UL_PositionPlanTable_StartPos; // Download start position in file
        /// <summary>
        /// Paired with UL_PositionPlanTable_StartPos; both start at 0.
        /// </summary>
        int UL_PositionPlanTable_CodeSize; // Download size (byte)
        #endregion

        #region Corner Download Checksum
        // Add for Checksum 
        uint CompareChecksum;
        #endregion

        #region Monitor Variables
        /// <summary>
        /// All three flags start false here, and the constructor assigns false to them again before
        /// it calls InitialDictionary.
        /// </summary>
        bool FinishMonitoringWordRegister = false;
        bool FinishMonitoringBitRegister = false;
        bool FinishMonitoringForceTable = false;
        /// <summary>
        /// Both start positions begin at 0, the first index of their list, so a pass through a
        /// request list starts from its first entry.
        /// </summary>
        int PrepareToSetValueDataStartPos = 0;
        int PrepareToReadValueDataStartPos = 0;
        /// <summary>
        /// Starts false, so monitoring counts as not started when the object is new.
        /// </summary>
        bool isStartMonitor = false;                                                  
        /// <summary>
        /// Created with the default string comparer, which compares keys ordinally and
        /// case-sensitively: "D0" and "d0" are two different keys. Add with a key that is already
        /// present throws ArgumentException, while assigning through the indexer replaces the
        /// stored entry.
        /// </summary>
        Dictionary<string, CommProcessMgr.WordRegisterEntry> MonitorWordDictionary = new Dictionary<string, CommProcessMgr.WordRegisterEntry>();
        #endregion
        #region Corner BitRegister
        /// <summary>
        /// Bit counterparts of the word start positions above; both begin at 0.
        /// </summary>
        int PrepareToSetBitValueDataStartPos = 0;
        int PrepareToReadBitValueDataStartPos = 0;
        /// <summary>
        /// Same key rules as MonitorWordDictionary: ordinal, case-sensitive string keys, with Add
        /// throwing on a duplicate key.
        /// </summary>
        Dictionary<string, CommProcessMgr.BitRegisterEntry> MonitorBitDictionary = new Dictionary<string, CommProcessMgr.BitRegisterEntry>();
        #endregion

        #region Corner ForceSetReset/Readcoil/Forcecoil
        /// <summary>
        /// Both force start positions begin at 0.
        /// </summary>
        int PrepareToForceSetResetBitDataStartPos = 0;               //V1.1.0.9 Coil fix
        int PrepareToForceAlltBitDataStartPos = 0;                   //V1.1.0.9 Coil fix
        /// <summary>
        /// Maps a string key to a bool with the default ordinal comparer; reading a key that is
        /// absent through the indexer throws KeyNotFoundException, while TryGetValue returns false
        /// instead.
        /// </summary>
        Dictionary<string, bool> ForceTableDictionary = new Dictionary<string, bool>();    //V1.1.0.9 Coil fix
        #endregion

        #region AutoRead Variables
        //register
        int currentStartAddress = -1;
        /// <summary>
        /// Starts at 0 together with restReadAmountDevice, while currentStartAddress starts at -1.
        /// </summary>
        int currentReadAmountDevice = 0;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        int restReadAmountDevice = 0;
        #endregion

        #region Corner File Write Download
        // for Write File
        int WriteFileReg_SendPt = 0;
        /// <summary>
        /// WriteFileReg_EndPost and WriteFileReg_SendPtAddend have no initializer and start at 0,
        /// like WriteFileReg_SendPt.
        /// </summary>
        int WriteFileReg_EndPost;
        int WriteFileReg_SendPtAddend;
        /// <summary>
        /// Unsigned, so it cannot hold a negative value; subtracting past 0 in an unchecked context
        /// wraps around to a very large number instead.
        /// </summary>
        uint SendDataBufPt;
        /// <summary>
        /// Created at construction, so it is non-null when the object is new.
        /// </summary>
        CommProcessMgr.FileRegisterDataInfo WriteFileRegisterValue = new CommProcessMgr.FileRegisterDataInfo();
        /// <summary>
        /// A fixed 210-byte buffer that starts zero-filled; valid indexes run from 0 to 209, and
        /// any write outside that range throws IndexOutOfRangeException.
        /// </summary>
        byte[] SendDataBuf = new byte[210];
        /// <summary>
        /// A compile-time constant; it is larger than the 210-byte SendDataBuf declared just above.
        /// </summary>
        const int MAX_FILE_DATA_SINGLE_PACKET_LENGTH = 896;
        #endregion
        #region Corner File Read
        // for Read File
        // Read File Reg
        int ReadFileReg_SendPt_Original = 0;          // unit is Byte
        /// <summary>
        /// The original end position and the other read pointers that have no initializer start at
        /// 0.
        /// </summary>
        int ReadFileReg_EndPost_Original;          // unit is Byte
        int ReadFileReg_SendPt = 0;          // unit is Byte
        /// <summary>
        /// ReadFileReg_EndPost has no initializer and starts at 0.
        /// </summary>
        int ReadFileReg_EndPost;          // unit is Byte
        /// <summary>
        /// Starts at 0 like the other read pointers.
        /// </summary>
        int ReadFileReg_SendPtAddend;          // unit is Byte
        /// <summary>
        /// Starts at 0.
        /// </summary>
        int ReadFileReg_ReceiveBytePos = 0;          // unit is Byte
        /// <summary>
        /// Starts null until assigned; reading an element before that throws
        /// NullReferenceException.
        /// </summary>
        byte[] ReadFileReg;                        // Modify for onlineEdit find, Temporary for performance
        #endregion
        // Trigger_LogicSW
        //註冊事件
        #region Corner timerid, MonitorWordRegister.Elements(timerid), registerTrigger
        private string RisingTriggerRegisterName = "";
        /// <summary>
        /// Both trigger register names start as empty strings, not null, so string methods can be
        /// called on them before they are assigned.
        /// </summary>
        private string FallingTriggerRegisterName = "";
        #endregion

        #region Offline Simulation
        // Breakpoint
        bool AddBreakpoint = false;
        /// <summary>
        /// Both flags start false.
        /// </summary>
        bool HasTriggeredStopContinueRun = false;
        /// <summary>
        /// Starts false.
        /// </summary>
        bool HasTriggeredContinueRunRelatedEvent = false;
        #endregion

        #region Hardware
        // OnlineEdit Change and Send
        int StartAddr = 0;
        /// <summary>
        /// StartAddr and OLE_StartPos start at 0, and OLE_CodeSize has no initializer, so it also
        /// starts at 0.
        /// </summary>
        int OLE_StartPos = 0;
        int OLE_CodeSize;
        /// <summary>
        /// A ushort holds 0 to 65535; adding to it and casting back in an unchecked context wraps,
        /// so 65535 + 1 becomes 0.
        /// </summary>
        ushort OLE_WriteToFlashLengthProgress = 0;
        /// <summary>
        /// Starts false.
        /// </summary>
        bool OLE_HasDel = false;
        /// <summary>
        /// Created at construction, separately from ProjectDownloadOption, so settings changed on
        /// one option object do not change the other.
        /// </summary>
        CommProcessUtility.DownloadProgOption OnlineEditSendChangeOption = new CommProcessUtility.DownloadProgOption();
        #endregion
        //V1.2.0.0 corner tracer
        private PelreLin.DranoVel.Communication.ScopeProtocol.RegisterValue[] tracerDeviceValues;
        /// <summary>
        /// Both device value arrays start null until assigned.
        /// </summary>
        private PelreLin.DranoVel.Communication.ScopeProtocol.RegisterValue[] loggerDeviceValues;
        /// <summary>
        /// The tracer and logger data info objects are created at construction, so they are
        /// non-null when the object is new.
        /// </summary>
        private CommProcessMgr.OscilloscopeDataInfo tracerDataInfo = new CommProcessMgr.OscilloscopeDataInfo();
        private CommProcessMgr.OscilloscopeDataInfo loggerDataInfo = new CommProcessMgr.OscilloscopeDataInfo();
        /// <summary>
        /// The tracer and logger states both start at ActSt_Stop.
        /// </summary>
        private ScopeProtocol.Tracer.ActionOrState tracerState = ScopeProtocol.Tracer.ActionOrState.ActSt_Stop;
        private ScopeProtocol.Logger.ActionOrState loggerState = ScopeProtocol.Logger.ActionOrState.ActSt_Stop;
        //V1.2.0.0 Logger
        #region Member Variable
        TunCCommunicationCorner asCommunication;
        /// <summary>
        /// Built in the constructor from the same Modbus setup as asCommunication.
        /// </summary>
        PelreLin.DranoVel.Communication.SecondProtocol.SecondProtocolLib secondProtocolLib;
        /// <summary>
        /// Created or cleared in the constructor, so the schedule is empty once construction
        /// finishes.
        /// </summary>
        private List<MainAction> ScheduleList;
        /// <summary>
        /// The current main and sub action start null until a value is assigned to them.
        /// </summary>
        private MainAction CurrentMainAct;
        private SubAction CurrentSubAct;
        /// <summary>
        /// Has no initializer and is not created in the constructor shown here; every Controller…
        /// and command property indexes into it, so it must be assigned and long enough before any
        /// of them is read or written.
        /// </summary>
        private List<bool> ListThread_Control;
        /// <summary>
        /// Backs the ThreadFlag_… properties and has the same precondition as ListThread_Control:
        /// it must be assigned and long enough before any flag property is used.
        /// </summary>
        private List<bool> ListThread_Flag;
        /// <summary>
        /// Created at construction, so the password information object exists before any
        /// password-related operation.
        /// </summary>
        private CommProcessMgr.DevicePasswordInformation passwordInformation = new CommProcessMgr.DevicePasswordInformation(); //V2.4.20 add for plc password
        /// <summary>
        /// Created at construction.
        /// </summary>
        private CornerCommRegisterAddress CommRegisterAddress = new CornerCommRegisterAddress();
        /// <summary>
        /// Created at construction.
        /// </summary>
        private CommProcessUtility.AddressToRegName AddressToRegName = new CommProcessUtility.AddressToRegName();//v1.1.0.9 TableIO
        /// <summary>
        /// Created at construction, so it is non-null, unlike the systemTimeInfo field, which
        /// starts null.
        /// </summary>
        private CommProcessMgr.SystemTimeInfo systemTimeInformation = new CommProcessMgr.SystemTimeInfo();
        /// <summary>
        /// Created at construction.
        /// </summary>
        private CommProcessUtility.Structure.DebugModeInfo debugInfo = new CommProcessUtility.Structure.DebugModeInfo();//V1.2.0.6 for Debug
        #region Download Initial Table
        /// <summary>
        /// responseBlock, exceptionCode and CommunicationMsg start as empty strings rather than
        /// null.
        /// </summary>
        string responseBlock = "";
        string exceptionCode = "";
        private string CommunicationMsg = "";
        #endregion

        #region DLPrograms
        /// <summary>
        /// The EIP and OPC UA download options are separate instances from ProjectDownloadOption,
        /// so each download kind keeps its own settings.
        /// </summary>
        CommProcessUtility.DownloadProgOption ProjectEIPDownloadOption = new CommProcessUtility.DownloadProgOption();
        CommProcessUtility.DownloadProgOption ProjectOPCUADownloadOption = new CommProcessUtility.DownloadProgOption();
        /// <summary>
        /// Created at construction.
        /// </summary>
        CommProcessUtility.Structure.DownloadErrorMessage ProjectDownloadErrorMessage = new CommProcessUtility.Structure.DownloadErrorMessage();
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        string DownloadLastErrorMsg = "";
        #endregion

        #region ULPrograms
        /// <summary>
        /// Created at construction.
        /// </summary>
        CommProcessUtility.UploadProgOption ProjectUploadOption = new CommProcessUtility.UploadProgOption();
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        string UploadLastErrorMsg = "";
        #endregion
        #region PositionPlanTable Download
        /// <summary>
        /// The position-plan download option is its own instance, independent of the program
        /// download options.
        /// </summary>
        CommProcessUtility.DownloadProgOption PPTDownloadOption = new CommProcessUtility.DownloadProgOption();
        #endregion
        #region PositionPlanTable Upload
        /// <summary>
        /// The position-plan upload option and result are created at construction, separately from
        /// ProjectUploadOption and ProjectUploadResult.
        /// </summary>
        CommProcessUtility.UploadProgOption PPTUploadOption = new CommProcessUtility.UploadProgOption();
        CommProcessUtility.UploadResult PPTUploadResult = new CommProcessUtility.UploadResult();
        #endregion
        #region Online DataExchange Table
        #endregion
        #endregion

        #region Corner Member Function
        //For 簡易Monitor
        List<CommProcessMgr.RegisterDataInfo> PrepareToSetValueData = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Each PrepareTo… list is created empty at construction, so adding to one never needs a
        /// null check while the field keeps its starting object.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToSetValueDataMethod1 = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Holds read requests; it starts empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToReadValueData = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Starts empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToReadValueDataMethod1 = new List<CommProcessMgr.RegisterDataInfo>(); //V2.4.27 add for speed up

        /// <summary>
        /// Bit-value set and read lists, each with a Method1 twin; all four start empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToSetBitValueData = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Starts empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToSetBitValueDataMethod1 = new List<CommProcessMgr.RegisterDataInfo>(); //V2.4.27 add for speed up
        /// <summary>
        /// Starts empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToReadBitValueData = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Starts empty.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToReadBitValueDataMethod1 = new List<CommProcessMgr.RegisterDataInfo>(); //V2.4.27 add for speed up
        //V1.1.0.9 Coil fix begin
        List<CommProcessMgr.RegisterDataInfo> PrepareToForceSetResetBitData = new List<CommProcessMgr.RegisterDataInfo>();
        /// <summary>
        /// Starts empty like PrepareToForceSetResetBitData.
        /// </summary>
        List<CommProcessMgr.RegisterDataInfo> PrepareToForceAlltBitData = new List<CommProcessMgr.RegisterDataInfo>();
        //V1.1.0.9 Coil fix end
       
        const int AS_DL_MAX_SIZE = 220;
        /// <summary>
        /// A compile-time constant of 32.
        /// </summary>
        const int PLC_LABEL_LEN = 32;  // Checksum is 32 bytes
        /// <summary>
        /// Half of PLC_LABEL_LEN: 16 against 32.
        /// </summary>
        const int PLC_LABEL_LEN_AS = 16;
        /// <summary>
        /// The set limits are 20 for both words and bits, while the read limits below are 35.
        /// </summary>
        const int MaxSetWordCount = 20;
        const int MaxSetBitCount = 20;
        /// <summary>
        /// 35 for word reads, which is larger than the 20 allowed for word sets.
        /// </summary>
        const int MaxReadWordCount = 35;
        const int MaxReadBitCount = 35;
        /// <summary>
        /// Matches the 35 used for the read limits, while MaxForceCoilAddressCount is 49.
        /// </summary>
        const int MaxForceSetResetCount = 35; //V1.1.0.9 Coil fix
        const int MaxForceCoilAddressCount = 49; //V1.1.0.9 Coil fix
        // 規錯報告讀取
        string m_csException;
        #endregion
        #region EtherCAT
        /// <summary>
        /// Starts null until assigned.
        /// </summary>
        private CommProcessMgr.EtherCAT_DataInfo etherCAT_DataInfo;
        /// <summary>
        /// Starts null, not empty, because it has no initializer.
        /// </summary>
        string m_preTaskName;
        #endregion
        // V1.1.0.0 Add scenariomerger auto create mnemony table
        Action<CommProcessMgr.ICommResult> etherCAT_ScanCommResultEvent;
        /// <summary>
        /// The three EtherCAT callbacks start null until assigned; invoking a null delegate throws
        /// NullReferenceException.
        /// </summary>
        Action<CommProcessMgr.ICommResult> etherCAT_ReadSDO_CommResultEvent;
        /// <summary>
        /// Starts null like the two callbacks above.
        /// </summary>
        Action<CommProcessMgr.ICommResult> etherCAT_WriteSDO_CommResultEvent;

        //+++++++++++++CANOpen+++++++++++++++
        CornerCANopenProcessMgr CANopenCommMgr;
        /// <summary>
        /// volatile makes each read and write go straight to memory, so other threads see the
        /// latest value, but a read-modify-write such as ++ on it is still not atomic.
        /// </summary>
        private volatile int SdoParamCountGoingToBeExecuted;
        /// <summary>
        /// Created empty at construction.
        /// </summary>
        private List<CommProcessMgr.SDO> SdoParamMsgList = new List<CommProcessMgr.SDO>();
        #region CornerParamBackupCommand
        /// <summary>
        /// Built last in the constructor from asCommunication, so it shares the same tunnel object
        /// as this manager.
        /// </summary>
        CornerParamBackupProcessMgr ParamBackupProcessMgr;

        #endregion

        #region Corner Member Function Body
        /// <summary>
        /// Constructor
        /// </summary>
        /// CommMgr.AHProtocol_ProcessMgr.AHProtocol_ProcessMgr(ModbusSetting p_Setting)
        /// <param name="processManagerConfiguration"></param>
        public CornerCommProcessMgr(CommProcessMgr.IProcessManagerConfiguration processManagerConfiguration)
        {
            // Created first because the timeout subscription and both helper managers below need
            // this instance; it receives this manager as its second argument.
            asCommunication = new TunCCommunicationCorner(processManagerConfiguration.ModbusSetup, this);
            //V1.2.0.0 Add Logger Comm
            secondProtocolLib = new PelreLin.DranoVel.Communication.SecondProtocol.SecondProtocolLib(processManagerConfiguration.ModbusSetup, this);
            // The lambda captures this, so the configuration object holds a reference to this
            // manager for as long as the handler stays subscribed.
            processManagerConfiguration.CommgrConnected += () => { OnConnectCOMMGRFromCommunicationModule(); };
            processManagerConfiguration.CommgrDisconnected += () => { };
            // Timeouts raised by the tunnel object go to OnTimeoutFromCommunicationModule; this
            // line depends on asCommunication already existing.
            asCommunication.CommgrTimeout += () => OnTimeoutFromCommunicationModule();
            // Keeps the same configuration that was used to build both communication objects.
            this.IProcessManagerConfiguration = processManagerConfiguration;

            // After this if/else, ScheduleList exists and is empty whichever branch runs.
            if (ScheduleList == null)
            {
                ScheduleList = new List<MainAction>();
            }
            else
            {
                ScheduleList.Clear();
            }
            // Corner, InitializeTableAndParameter, the List internal setting is false
            FinishMonitoringWordRegister = false;
            // The three monitoring flags are false when InitialDictionary runs.
            FinishMonitoringBitRegister = false;
            FinishMonitoringForceTable = false;
            InitialDictionary();

            // Gets the same configuration and the same asCommunication instance, so it must come
            // after that object is created.
            CANopenCommMgr = new CornerCANopenProcessMgr(processManagerConfiguration, asCommunication);

            // Also receives the shared asCommunication instance.
            ParamBackupProcessMgr = new CornerParamBackupProcessMgr(asCommunication);
        }
        #region Controller
        /// <summary>
        /// Each Controller… property reads and writes one slot of ListThread_Control, chosen by
        /// casting its ThreadControlIndex member to int; setting one property changes only that
        /// slot.
        /// </summary>
        protected bool ControllerRun
        {
            get
            {
                // No bounds check: if ListThread_Control holds 10 entries and the cast yields 12,
                // this throws ArgumentOutOfRangeException instead of returning false; if the list
                // is null it throws NullReferenceException.
                return ListThread_Control[(int)ThreadControlIndex.ControllerRun];
            }

            set
            {
                // Writes only this slot; other properties keep their values unless their enum
                // members cast to the same index.
                ListThread_Control[(int)ThreadControlIndex.ControllerRun] = value;
            }
        }

        /// <summary>
        /// Same pattern as ControllerRun, with its own ThreadControlIndex member; if ControllerStop
        /// were the enum's second member with default numbering, the cast would give 1 and it would
        /// use the list's second element.
        /// </summary>
        protected bool ControllerStop
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerStop];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerStop] = value;
            }
        }

        /// <summary>
        /// Same single-slot pattern; the stored value is a plain bool with no other state tied to
        /// it.
        /// </summary>
        protected bool ControllerEIPSignal
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerEIPSignal];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerEIPSignal] = value;
            }
        }

        protected bool ControllerReadDeviceStatus//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerReadDeviceStatus];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerReadDeviceStatus] = value;
            }
        }

        protected bool ControllerTableInitialStatus//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerTableInitialStatus];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerTableInitialStatus] = value;
            }
        }

        protected bool ControllerInformation//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerInformation];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerInformation] = value;
            }
        }

        protected bool ControllerLabelNameCheck//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerLabelNameCheck];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerLabelNameCheck] = value;
            }
        }

        protected bool ControllerReadLog//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerReadLog];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerReadLog] = value;
            }
        }

        protected bool ControllerClearLog//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerClearLog];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerClearLog] = value;
            }
        }

        protected bool ControllerIOModuleScan//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerIOModuleScan];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerIOModuleScan] = value;
            }
        }

        /// <summary>
        /// The CPU parameter, PLC parameter and module setting properties below each map to their
        /// own enum member and slot in the same list.
        /// </summary>
        protected bool ControllerDownloadCPUParameter
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadCPUParameter];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadCPUParameter] = value;
            }
        }

        protected bool ControllerUploadPLCParameter
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadPLCParameter];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadPLCParameter] = value;
            }
        }


        protected bool ControllerDownloadModuleSetting
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadModuleSetting];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadModuleSetting] = value;
            }
        }

        protected bool ControllerUploadModuleSetting
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadModuleSetting];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadModuleSetting] = value;
            }
        }

        /// <summary>
        /// The two Rtu properties use the same ListThread_Control list, even though their names do
        /// not start with Controller.
        /// </summary>
        protected bool RtuDownloadParameter
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.RtuDownloadParameter];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.RtuDownloadParameter] = value;
            }
        }

        protected bool RtuUploadParameter
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.RtuUploadParameter];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.RtuUploadParameter] = value;
            }
        }

        protected bool ControllerDownloadModuleSettingEIP
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadModuleSettingEIP];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadModuleSettingEIP] = value;
            }
        }

        protected bool ControllerUploadModuleSettingEIP
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadModuleSettingEIP];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadModuleSettingEIP] = value;
            }
        }

        /// <summary>
        /// The online check and online mode properties each map to their own slot.
        /// </summary>
        protected bool ControllerHwOnlineCheck
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerHwOnlineCheck];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerHwOnlineCheck] = value;
            }
        }

        protected bool ControllerHwOnlineMode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerHwOnlineMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerHwOnlineMode] = value;
            }
        }

        protected bool ControllerResetMode//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerResetMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerResetMode] = value;
            }
        }

        protected bool ControllerProgramCleanMode//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerProgramCleanMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerProgramCleanMode] = value;
            }
        }

        /// <summary>
        /// The four password properties and ControllerAskPositionPassword each map to a separate
        /// slot, so setting one does not change another.
        /// </summary>
        protected bool ControllerPasswordSetting//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPasswordSetting];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPasswordSetting] = value;
            }
        }

        protected bool ControllerPasswordChange//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPasswordChange];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPasswordChange] = value;
            }
        }

        protected bool ControllerPasswordCancel//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPasswordCancel];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPasswordCancel] = value;
            }
        }

        protected bool ControllerPasswordComparison//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPasswordComparison];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPasswordComparison] = value;
            }
        }

        protected bool ControllerAskPositionPassword//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerAskPositionPassword];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerAskPositionPassword] = value;
            }
        }

        /// <summary>
        /// The PLC ID set, cancel and comparison properties follow the same single-slot pattern.
        /// </summary>
        protected bool ControllerPLCIDSet//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDSet];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDSet] = value;
            }
        }

        protected bool ControllerPLCIDCancel//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDCancel];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDCancel] = value;
            }
        }

        protected bool ControllerPLCIDComparison//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDComparison];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerPLCIDComparison] = value;
            }
        }

        /// <summary>
        /// Reading and setting the system time use two separate slots.
        /// </summary>
        protected bool ControllerReadSystemTime//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerReadSystemTime];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerReadSystemTime] = value;
            }
        }

        protected bool ControllerSetSystemTime//V1.2.0.0 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerSetSystemTime];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerSetSystemTime] = value;
            }
        }
        /// <summary>
        /// The three data exchange table properties each map to their own slot.
        /// </summary>
        protected bool ControllerDownloadDataExchangeTable//v1.1.0.9 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadDataExchangeTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadDataExchangeTable] = value;
            }
        }

        protected bool ControllerUploadDataExchangeTable //v1.1.0.9 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadDataExchangeTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadDataExchangeTable] = value;
            }
        }

        protected bool ControllerDataExchangeTableOnlineMode //v1.1.0.9 Tracer
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDataExchangeTableOnlineMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDataExchangeTableOnlineMode] = value;
            }
        }

        /// <summary>
        /// The initial table, program and source code, and position-plan download and upload
        /// properties all follow the same pattern.
        /// </summary>
        protected bool ControllerDownloadInitialTable
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadInitialTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadInitialTable] = value;
            }
        }
        protected bool ControllerDownloadProgramAndSourceCode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadProgramAndSourceCode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadProgramAndSourceCode] = value;
            }
        }
        protected bool ControllerUploadProgramAndSourceCode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadProgramAndSourceCode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadProgramAndSourceCode] = value;
            }
        }


        protected bool ControllerDownloadPositionPlanTable
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadPositionPlanTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadPositionPlanTable] = value;
            }
        }

        protected bool ControllerUploadPositionPlanTable
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerUploadPositionPlanTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerUploadPositionPlanTable] = value;
            }
        }

        /// <summary>
        /// The EIP tag data and OPC UA download properties each have their own slot.
        /// </summary>
        protected bool ControllerDownloadEIPTagData
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadEIPTagData];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadEIPTagData] = value;
            }
        }

        protected bool ControllerDownloadOPCUA
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadOPCUA];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerDownloadOPCUA] = value;
            }
        }

        /// <summary>
        /// Set and get come as plain and Method1 pairs, and each member of a pair has its own slot,
        /// so setting ControllerSetValue leaves ControllerSetValueMethod1 unchanged.
        /// </summary>
        protected bool ControllerSetValue
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerSetValue];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerSetValue] = value;
            }
        }
        protected bool ControllerSetValueMethod1
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerSetValueMethod1];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerSetValueMethod1] = value;
            }
        }        

        protected bool ControllerGetValue
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerGetValue];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerGetValue] = value;
            }
        }
        protected bool ControllerGetValueMethod1
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerGetValueMethod1];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerGetValueMethod1] = value;
            }
        }

        /// <summary>
        /// Bit-value counterparts of the word set and get pairs, again one slot per property.
        /// </summary>
        protected bool ControllerSetBitValue
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerSetBitValue];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerSetBitValue] = value;
            }
        }
        protected bool ControllerSetBitValueMethod1
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerSetBitValueMethod1];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerSetBitValueMethod1] = value;
            }
        }        

        protected bool ControllerGetBitValue
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerGetBitValue];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerGetBitValue] = value;
            }
        }
        protected bool ControllerGetBitValueMethod1
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerGetBitValueMethod1];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerGetBitValueMethod1] = value;
            }
        }

        /// <summary>
        /// The three force-related properties each read and write one slot.
        /// </summary>
        protected bool ControllerForceSetResetBit//V1.1.0.9 Coil fix
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerForceSetResetBit];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerForceSetResetBit] = value;
            }
        }

        protected bool ControllerForceAllBit//V1.1.0.9 Coil fix
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerForceAllBit];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerForceAllBit] = value;
            }
        }

        protected bool ControllerReadForceCoilTable//V1.1.0.9 Coil fix
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerReadForceCoilTable];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerReadForceCoilTable] = value;
            }
        }

        protected bool ControllerEnterOnlineMode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ControllerEnterOnlineMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ControllerEnterOnlineMode] = value;
            }
        }

        /// <summary>
        /// Written in the compact one-line form but otherwise identical to the properties above.
        /// </summary>
        protected bool ControllerStartMonitor
        {
            get { return  ListThread_Control[(int)ThreadControlIndex.ControllerStartMonitor]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerStartMonitor] = value ; }
        }

        protected bool ControllerCompareChecksum
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerCompareChecksum]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerCompareChecksum] = value; }
        }

        protected bool ControllerWriteFileRegister
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerWriteFileRegister]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerWriteFileRegister] = value; }
        }

        protected bool ControllerReadFileRegister
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerReadFileRegister]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerReadFileRegister] = value; }
        }

        protected bool ControllerRegisterRisingTrigger
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerRegisterRisingTrigger]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerRegisterRisingTrigger] = value; }
        }

        protected bool ControllerRegisterFallingTrigger
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerRegisterFallingTrigger]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerRegisterFallingTrigger] = value; }
        }
        #region Debug
        /// <summary>
        /// The debug control properties use the same ListThread_Control list and the same
        /// single-slot pattern.
        /// </summary>
        protected bool StartDebug
        {
            get { return ListThread_Control[(int)ThreadControlIndex.StartDebug]; }

            set { ListThread_Control[(int)ThreadControlIndex.StartDebug] = value; }
        }

        protected bool SetRstBreakPoint
        {
            get { return ListThread_Control[(int)ThreadControlIndex.SetRstBreakPoint]; }

            set { ListThread_Control[(int)ThreadControlIndex.SetRstBreakPoint] = value; }
        }

        protected bool DebugNextBreakPoint
        {
            get { return ListThread_Control[(int)ThreadControlIndex.DebugNextBreakPoint]; }

            set { ListThread_Control[(int)ThreadControlIndex.DebugNextBreakPoint] = value; }
        }

        protected bool DebugToStepOver
        {
            get { return ListThread_Control[(int)ThreadControlIndex.DebugToStepOver]; }

            set { ListThread_Control[(int)ThreadControlIndex.DebugToStepOver] = value; }
        }

        protected bool DebugToStepInto
        {
            get { return ListThread_Control[(int)ThreadControlIndex.DebugToStepInto]; }

            set { ListThread_Control[(int)ThreadControlIndex.DebugToStepInto] = value; }
        }

        protected bool DebugToStepOut
        {
            get { return ListThread_Control[(int)ThreadControlIndex.DebugToStepOut]; }

            set { ListThread_Control[(int)ThreadControlIndex.DebugToStepOut] = value; }
        }

        protected bool StartContinueRun
        {
            get { return ListThread_Control[(int)ThreadControlIndex.StartContinueRun]; }

            set { ListThread_Control[(int)ThreadControlIndex.StartContinueRun] = value; }
        }

        protected bool StopContinueRun
        {
            get { return ListThread_Control[(int)ThreadControlIndex.StopContinueRun]; }

            set { ListThread_Control[(int)ThreadControlIndex.StopContinueRun] = value; }
        }

        protected bool StopDebug
        {
            get { return ListThread_Control[(int)ThreadControlIndex.StopDebug]; }

            set { ListThread_Control[(int)ThreadControlIndex.StopDebug] = value; }
        }

        protected bool DebugQueryAllTask
        {
            get { return ListThread_Control[(int)ThreadControlIndex.DebugQueryAllTask]; }

            set { ListThread_Control[(int)ThreadControlIndex.DebugQueryAllTask] = value; }
        }
        /// <summary>
        /// A readonly field, not a const: it is set once when the object is created and cannot be
        /// reassigned afterwards.
        /// </summary>
        private readonly ushort SCAN_TIME_STOP_CONTI_RUN = 0x01;
        #endregion

        /// <summary>
        /// Same single-slot pattern.
        /// </summary>
        protected bool ControllerOnlineEditSendChange
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerOnlineEditSendChange]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerOnlineEditSendChange] = value; }
        }

        /// <summary>
        /// The tracer and logger settings, device-value uploads and state-setting properties come
        /// in tracer and logger pairs, each with its own slot.
        /// </summary>
        protected bool ControllerDownloadTracerAutoModeSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadTracerAutoModeSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerDownloadTracerAutoModeSetting] = value; }
        }

        protected bool ControllerDownloadLoggerAutoModeSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadLoggerAutoModeSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerDownloadLoggerAutoModeSetting] = value; }
        }

        protected bool ControllerDownloadTracerTriggerModeSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadTracerTriggerModeSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerDownloadTracerTriggerModeSetting] = value; }
        }

        protected bool ControllerDownloadLoggerRecordModeSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerDownloadLoggerRecordModeSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerDownloadLoggerRecordModeSetting] = value; }
        }

        protected bool ControllerUploadTracerDeviceValue
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerUploadTracerDeviceValue]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerUploadTracerDeviceValue] = value; }
        }

        protected bool ControllerUploadLoggerDeviceValue
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerUploadLoggerDeviceValue]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerUploadLoggerDeviceValue] = value; }
        }

        protected bool ControllerUploadTracerTriggeredDeviceValue
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerUploadTracerTriggeredDeviceValue]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerUploadTracerTriggeredDeviceValue] = value; }
        }

        protected bool ControllerUploadLoggerTriggeredDeviceValue
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerUploadLoggerTriggeredDeviceValue]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerUploadLoggerTriggeredDeviceValue] = value; }
        }

        protected bool ControllerTracerStateSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerTracerStateSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerTracerStateSetting] = value; }
        }

        protected bool ControllerLoggerStateSetting
        {
            get { return ListThread_Control[(int)ThreadControlIndex.ControllerLoggerStateSetting]; }

            set { ListThread_Control[(int)ThreadControlIndex.ControllerLoggerStateSetting] = value; }
        }
        #endregion
        #region Command
        /// <summary>
        /// The CANopen, SDO, working-mode and parameter-backup properties use the same
        /// ListThread_Control list as the Controller… properties.
        /// </summary>
        protected bool ScanByCANopen
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.ScanByCANopen];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.ScanByCANopen] = value;
            }
        }

        protected bool DownloadDataExchangeTableByCANopen
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.DownloadDataExchangeTableByCANopen];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.DownloadDataExchangeTableByCANopen] = value;
            }
        }

        protected bool SendSDO
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.SendSDO];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.SendSDO] = value;
            }
        }

        protected bool SendParamSDO
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.SendParamSDO];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.SendParamSDO] = value;
            }
        }

        protected bool OnlineByCANopen
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.OnlineByCANopen];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.OnlineByCANopen] = value;
            }
        }

        protected bool GetWorkingMode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.GetWorkingMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.GetWorkingMode] = value;
            }
        }

        protected bool SetWorkingMode
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.SetWorkingMode];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.SetWorkingMode] = value;
            }
        }

        protected bool DownloadParamBackup
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.DownloadParamBackup];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.DownloadParamBackup] = value;
            }
        }

        protected bool GetResultDownloadParamBackupFile
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.GetResultDownloadParamBackupFile];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.GetResultDownloadParamBackupFile] = value;
            }
        }

        /// <summary>
        /// The next-main-action check and next-sub-action execute properties also live in
        /// ListThread_Control, next to the command slots.
        /// </summary>
        protected bool Controller_Check_NextMainAct
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.Controller_Check_NextMainAct];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.Controller_Check_NextMainAct] = value;
            }
        }

        protected bool Controller_Execute_NextSubAct
        {
            get
            {
                return ListThread_Control[(int)ThreadControlIndex.Controller_Execute_NextSubAct];
            }

            set
            {
                ListThread_Control[(int)ThreadControlIndex.Controller_Execute_NextSubAct] = value;
            }
        }

        #endregion
        #region ThreadFlag

        /// <summary>
        /// The ThreadFlag_… properties index ListThread_Flag through ThreadFlagIndex instead, so
        /// even if a ThreadFlagIndex member and a ThreadControlIndex member both cast to 0, they
        /// read and write different lists.
        /// </summary>
        protected bool ThreadFlag_OnLineMode
        {
            get
            {
                // Throws ArgumentOutOfRangeException if ListThread_Flag has fewer entries than the
                // cast index, and NullReferenceException if the list is null.
                return ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_OnLineMode];
            }

            set
            {
                ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_OnLineMode] = value;
            }
        }

        /// <summary>
        /// Same pattern on ListThread_Flag, with its own slot.
        /// </summary>
        protected bool ThreadFlag_JustMonit
        {
            get
            {
                return ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_JustMonit];
            }

            set
            {
                ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_JustMonit] = value;
            }
        }

        /// <summary>
        /// Same pattern on ListThread_Flag.
        /// </summary>
        protected bool ThreadFlag_MonitorFg
        {
            get
            {
                return ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_MonitorFg];
            }

            set
            {
                ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_MonitorFg] = value;
            }
        }


        /// <summary>
        /// The last flag property; like the others, it changes only its own slot in
        /// ListThread_Flag.
        /// </summary>
        protected bool ThreadFlag_OL_EditModeFg
        {
            get
            {
                return ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_OL_EditModeFg];
            }

            set
            {
                ListThread_Flag[(int)ThreadFlagIndex.ThreadFlag_OL_EditModeFg] = value;
            }
        }
        #endregion
        #endregion
    }
}
