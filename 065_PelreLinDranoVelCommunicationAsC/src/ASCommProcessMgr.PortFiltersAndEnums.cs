/*
 * Nested helpers inside the partial ASCommProcessMgr compare data-exchange table entries by master
 * port number, one filter class per protocol info type (ModbusInfo, ModbusTCPInfo, EIPInfo). Each
 * filter holds a current entry and tests other DataExTableInfo objects against its
 * MasterPortNumber. The integer enums define the codes for main actions, sub actions, thread
 * control slots and thread flags. Some members have explicit values and others are numbered
 * implicitly, so their order fixes their numbers. ASCommRegisterAddress adds one helper that
 * offsets a register number by a fixed amount.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System;
namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        private sealed partial class ModbusPortFilter
        {
            /// <summary>
            /// Reports whether dataEx carries a ModbusInfo whose MasterPortNumber equals the one in
            /// curModbusInfo; dataEx itself must not be null, since its DataExInfo is read
            /// directly.
            /// </summary>
            internal bool IsSameMasterPort(DataExTableInfo dataEx)
            {
                // If DataExInfo is not a ModbusInfo, or is null, the as-cast and ?. turn the left
                // side into null instead of throwing, so the comparison is false whenever the
                // current port number is not null.
                return (dataEx.DataExInfo as DataExTableInfo.ModbusInfo)?.MasterPortNumber == curModbusInfo.MasterPortNumber;
            }
        }

        /// <summary>
        /// Same port test as the Modbus filter, but only entries whose DataExInfo is a
        /// ModbusTCPInfo can match.
        /// </summary>
        private sealed class ModbusTCPPortFilter
        {
            /// <summary>
            /// The entry that every other entry is compared against; IsSameMasterPort reads it on
            /// each call, so it is assigned before the filter is used.
            /// </summary>
            public DataExTableInfo.ModbusTCPInfo curModbusTCPInfo;

            internal bool IsSameMasterPort(DataExTableInfo dataEx)
            {
                // An entry of another protocol becomes null through the as-cast and ?., so it does
                // not match a non-null current port number.
                return (dataEx.DataExInfo as DataExTableInfo.ModbusTCPInfo)?.MasterPortNumber == curModbusTCPInfo.MasterPortNumber;
            }
        }

        /// <summary>
        /// Same port test for entries whose DataExInfo is an EIPInfo; entries of any other info
        /// type fall out through the as-cast.
        /// </summary>
        private sealed class EIPPortFilter
        {
            /// <summary>
            /// Reference entry for the EIPInfo comparison, read on every IsSameMasterPort call, so
            /// it is set first.
            /// </summary>
            public DataExTableInfo.EIPInfo curEIPInfo;

            internal bool IsSameMasterPort(DataExTableInfo dataEx)
            {
                return (dataEx.DataExInfo as DataExTableInfo.EIPInfo)?.MasterPortNumber == curEIPInfo.MasterPortNumber;
            }
        }

        #region 整數型態常數
        /// <summary>
        /// Codes for the top-level action requested of the process manager. Values 2 to 9 are not
        /// used: Control_EMBU_Read is 1 and the next member starts at 10.
        /// </summary>
        private enum MainAction:int {
            /// <summary>
            /// Zero is the default value of the enum, so an unset MainAction reads as
            /// Main_NoAction.
            /// </summary>
            Main_NoAction = 0,
            Control_EMBU_Read = 1,
            Control_RunAct = 10,
            Control_StopAct = 11,
            Control_EIPSignalAct = 12,
            Control_ReadDeviceStatusAct = 13,
            Control_MonitorAct = 14,
            Control_CompareChecksumAct = 15,
            Control_WriteFileRegisterAct = 16,
            Control_ReadFileRegisterAct = 17,
            Control_RegisterRisingTriggerAct = 18,
            Control_RegisterFallingTriggerAct = 19,
            Control_InfoAct = 20,
            Control_ReadLogAct = 21,
            Control_ClearLogAct = 22,
            Control_SetValueAct = 23,
            Control_SetValueMethod1Act = 24,
            Control_GetValueAct = 25,
            Control_GetValueMethod1Act = 26,
            Control_SetBitValueAct = 27,
            Control_SetBitValueMethod1Act = 28,
            Control_GetBitValueAct = 29,
            Control_GetBitValueMethod1Act = 30,
            Control_ForceSetResetBit = 31,
            Control_ForceAllBit = 32,
            Control_GetForceTable = 33,
            Control_DownloadProgramAndSourceCodeAct = 34,
            Control_UploadProgramAndSourceCodeAct = 35,
            Control_DownloadPositionPlanTableAct = 36,
            Control_UploadPositionPlanTableAct = 37,
            Control_DownloadEIPTagDataAct=38,
            Control_DownloadDataExchangeTableAct = 39,
            Control_UploadDataExchangeTableAct = 40,
            Control_DataExchangeTableOnlineModeAct = 41,
            Control_ScanAct_CANopen = 42,
            Control_DownloadDataExchangeTableAct_CANopen = 43,
            Control_SendSDO_CANopen = 44,
            Control_OnLine_CANopen = 45,
            Control_GetWorkingMode = 46,
            Control_SetWorkingMode = 47,
            Control_IOModuleScanAct = 48,
            Control_DownloadCPUParameterAct = 49,
            Control_UploadPLCParameterAct = 50,
            Control_DownloadModuleSettingAct = 51,
            Control_UploadModuleSettingAct = 52,
            Control_DownloadModuleSettingEIPAct=53,
            Control_UploadModuleSettingEIPAct=54,
            Control_HwOnlineModeAct = 55,
            Control_ResetPLCModeAct = 56,
            Control_CleanProgramAct = 57,
            Control_PasswordSetAct=58,
            Control_PasswordChangeAct = 59,
            Control_PasswordCancelAct = 60,
            Control_PasswordCompareAct = 61,
            Control_AskPositionPasswordAct=62,
            Control_IDSetAct=63,
            Control_IDCancelAct=64,
            Control_IDCompareAct=65,
            Control_ReadTimeAct = 66,
            Control_SetTimeAct = 67,
            Control_MemFormat = 68,
            Control_Initial = 69,
            Control_GetCalendar = 70,
            Control_SetCalendar = 71,
            Control_Detect = 72,
            Control_Read_PasswordAct = 73,
            Control_Set_PasswordAct = 74,
            Control_UploadAct = 75,
            Control_DownloadAct = 76,
            Control_OnLineInsertAct = 77,
            Control_OnLineDeleteAct = 78,

            Control_StartDebug = 79,
            Control_SetRstBreakPoint = 80,
            Control_DebugToBreakPoint = 81,
            Control_DebugToStepOver = 82,
            Control_DebugToStepInto = 83,
            Control_StartContinueRun = 84,
            Control_StopDebug = 85,
            Control_OnlineEditSendChange =86,

            /// <summary>
            /// From here on, members take the previous value plus one: this member is 87,
            /// Controller_DownloadTracerAutoModeSettingAct is 88 and
            /// Controller_LoggerStateSettingAct is 99. Inserting a member anywhere below shifts the
            /// numbers of every later one.
            /// </summary>
            Control_DownloadParamBackup,    //參數備份

            //Extended Function
            Controller_DownloadTracerAutoModeSettingAct,
            Controller_DownloadExtMonSettingAct,
            Controller_DownloadTracerTriggerModeSettingAct,
            Controller_UploadTracerDeviceValueAct,
            Controller_UploadExtMonDeviceValueAct,
            Controller_UploadTracerTriggeredDeviceValueAct,
            Controller_TracerStateSettingAct,
            Controller_DownloadLoggerAutoModeSettingAct,
            Controller_UploadLoggerDeviceValueAct,
            Controller_DownloadLoggerRecordModeSettingAct,
            Controller_UploadLoggerTriggeredDeviceValueAct,
            Controller_LoggerStateSettingAct,

            /// <summary>
            /// Implicit numbering continues, so EIP_RTU_IOModuleScanAct is 100 and
            /// EIP_RTU_HwOnlineModeAct is 101.
            /// </summary>
            EIP_RTU_IOModuleScanAct,
            EIP_RTU_HwOnlineModeAct,
        };
        /// <summary>
        /// Step and result codes that run under a main action. Values 0 to 94 are explicit and
        /// gap-free, and everything after InvalidResponse is numbered implicitly.
        /// </summary>
        private enum SubAction:int {
            Sub_NoAction = 0,
            /// <summary>
            /// Failure and Success sit in the same value space as the step codes, so a single
            /// SubAction value can hold either a result or the next step.
            /// </summary>
            Failure = 1,
            Success = 2,
            PollingAction = 3,
            RepID = 4,
            Sub_Initial = 5,
            DiffLabelNameAction = 6,
            DiffModuleSettingAction = 7,
            SetPLCRun = 8,
            SetPLCStop = 9,
            SysDataRead = 10,
            LogRead = 11,
            LogClear = 12,
            PasswordSet=13,
            PasswordChange = 14,
            PasswordCancel = 15,
            PasswordCompare = 16,
            SetPLCID=17,
            CancelPLCID=18,
            ComparePLCID=19,
            ReadSystemTime = 20,
            SetSystemTime = 21,
            ResetPLC=22,
            ProgramClean=23,
            ReleaseAccessCode = 24,
            ReadMacAddress = 25,
            ASK_PLC_LABEL = 26,
            GetPLCAccessCode=27,
            ReadLocalIOTableHeader = 28,
            ReadLocalIOTableHeaderV2 = 29,
            ReadLocalIOTableData = 30,
            ReadLocalIOConfigurationHeader = 31,
            ReadLocalIOConfigurationHeaderV2 = 32,
            ReadLocalIOConfiguration = 33,
            AutoDetectAct_CPU_FunctionCard1 = 34,
            AutoDetectAct_CPU_FunctionCard2 = 35,
            AutoDetectAct_CPU_FCOPM_MODE = 36,
            AutoDetectAct_SCM_FunctionCard= 37,
            ReadFactoryInformation = 38,
            ReadIOTableCode = 39,
            ReadIOTableCodeV2 = 40,
            WriteIOTableCode = 41,
            WriteIOTableCodeV2 = 42,
            WriteLocalIOTableHeader = 43,
            WriteLocalIOTableHeaderV2 = 44,
            WriteLocalIOTableData = 45,
            WriteLocalIOConfigurationHeader = 46,
            WriteLocalIOConfigurationHeaderV2 = 47,
            WriteLocalIOConfiguration = 48,
            QueryDownloadingStatus = 49,
            QueryDownloadingStatusV2 = 50,
            WriteParameter = 51,
            WriteParameterFinish = 52,
            ReadParameter	= 53,
            PrepareDownloadDataEx = 54,
            PrepareUploadDataEx = 55,
            PrepareOnlineDataEx = 56,
            GetChecksum	= 57,
            GetVersionType = 58,
            GetVerifyCode = 59,
            CheckPLCIDState = 60,
            Download_PositionData = 61,
            CheckPLCState = 62,
            CheckPLCPassword = 63,
            GetDownloadCode = 64,
            Download_MachineCode = 65,
            Download_Send0003 = 66,
            Download_Send0002 = 67,
            CheckPLCIDState_SC = 68,
            CheckPLCPassword_SC = 69,
            GetDownloadCode_SC = 70,
            Download_SourceCode = 71,
            Download_Send0003_SC = 72,
            Download_Send0002_SC = 73,
            ReStartPLC = 74,
            GetByteCode = 75,
            GetSourceCode = 76,
            Positioning_AckUploadPSW = 77,
            Positioning_DecideSize = 78,
            Positioning_GetData = 79,
            PrepareUploadSC = 80,
            SetRegisterValue = 81,
            SetBitRegisterValue = 82,
            ReadRegisterValue = 83,
            ReadBitValue = 84,
            ForceRegisterSetReset = 85,
            ForceRegisterAllCancel = 86,
            ReadForceBitTable = 87,
            FileRegisterWrtIn = 88,
            FileRegisterRdOut = 89,
            PullHigh = 90,
            PullLow = 91,
            GetLockStatus = 92,
            StartDebugMode = 93,
            InvalidResponse=94,
            /// <summary>
            /// Implicit values start here: Exception is 95, HasLocked 96, StopDebug 105,
            /// CommunicationFail 106 and StartOnLineEdit 109. Adding or removing a member above a
            /// comment that quotes a number makes that number wrong.
            /// </summary>
            Exception,
            HasLocked,
            SetRstBreakpoint,
            DebugToNextBreakpoint,
            DebugToNextStep,
            DebugToStepOver,
            DebugToStepInto,
            StartContinueRun,
            KeepContinueRun,
            ReleaseDownloadCode,
            StopDebug,
            CommunicationFail,
            NoResposneData,
            AccessCodeHasBeenTaken,
            StartOnLineEdit,
            /// <summary>
            /// The online-edit group runs from 110 (ON_LINE_EDIT_REP) to 118 (Keep_ON_Edit_Mode),
            /// and ON_LINE_DL_SC is 119.
            /// </summary>
            ON_LINE_EDIT_REP,
			ON_LINE_EDIT_REP_DOWNLOAD,
			ON_LINE_EDIT_REP_DOWNLOAD_WAIT,
			ON_LINE_EDIT_INSERT_DOWNLOAD,
			ON_LINE_EDIT_INSERT_DOWNLOAD_WAIT,
			ON_LINE_EDIT_DEL,
			ON_LINE_EDIT_INSERT,
			ON_LINE_EDIT_FINISH,
			Keep_ON_Edit_Mode,
            ON_LINE_DL_SC,

            /// <summary>
            /// Tracer codes run from 120 (Tracer_DownloadMonitorDevice) to 127, and logger codes
            /// from 128 (Logger_DownloadMonitorDevice) to 134 (Logger_UploadFirstDataTime).
            /// </summary>
            Tracer_DownloadMonitorDevice,
            Tracer_DownloadExtMonParameter,
            Tracer_DownloadSamplingParameter,
            Tracer_AccessState,
            Tracer_UploadDeviceValue,
            Tracer_UploadExtMonDeviceValue,     //125
            Tracer_UploadTriggeredDeviceValue,
            Tracer_UploadTriggeredDeviceTime,
            Logger_DownloadMonitorDevice,
            Logger_DownloadSamplingParameter,
            Logger_AccessState,
            Logger_UploadDeviceValue,
            Logger_UploadTriggeredDeviceValue,
            Logger_UploadTriggeredDeviceTime,
            Logger_UploadFirstDataTime,

            /// <summary>
            /// CANopen_SCAN is 135. The list ends at DownloadParamBackup with 141, which is a
            /// different number from the MainAction member Control_DownloadParamBackup (87), so the
            /// two enums cannot be cast into each other.
            /// </summary>
            CANopen_SCAN,
            CANopen_Download,
            SendSDO,
            CANopen_Online,
            GetWokingMode,
            SetWorkingMode,
            DownloadParamBackup
        };

        /// <summary>
        /// Numbered slots for thread control, all given explicitly and without gaps from 0 to 81.
        /// This keeps their values fixed even when members are reordered.
        /// </summary>
        private enum ThreadControlInfo:int {
            Run = 0,
            Stop = 1,
            GetEIPSignal = 2,
            ReadDeviceStatus = 3,
            ReadInformation = 4,
            StartMonitor = 5,
            CheckConsistency = 6,
            FileRegisterWriteValue = 7,
            FileRegisterReadValue = 8,
            FileRegisterRisingTrigger = 9,
            FileRegisterFallingTrigger = 10,
            EnterOnlineMode = 11,
            ReadLog = 12,
            ClearLog = 13,
            SetValue = 14,
            SetValueMethod1 = 15,
            GetValue = 16,
            GetValueMethod1 = 17,
            SetBitValue = 18,
            SetBitValueMethod1 = 19,
            GetBitValue = 20,
            GetBitValueMethod1 = 21,
            ForceSetResetBit = 22,
            ForceAllBit = 23,
            ReadForceCoilTable = 24,
            DownloadProg_SC = 25,
            UploadProg_SC = 26,
            DLPositionPlanTable = 27,
            ULPositionPlanTable = 28,
            DownloadEipTagData = 29,
            DataExchangeTableDownlaod = 30,
            DataExchangeTableUpload = 31,
            DataExchangeTableOnline = 32,
            ScanCANopenDevice = 33,
            DownloadCANopenOutputTable = 34,
            SendSDO = 35,
            OnlineByCANopen = 36,
            GetWorkingMode = 37,
            SetWorkingMode = 38,
            DownloadCPUParameter = 39,
            UploadCPUParameter  = 40,
            DownloadModuleSetting   = 41,
            UploadModuleSetting    = 42,
            ModuleScan = 43,
            DownloadModuleSettingEip=44,
            UploadModuleSettingEip=45,
            HwOnlineMode = 46,
            Reset = 47,
            ProgramClean = 48,
            PasswordSetting= 49,
            PasswordChange= 50,
            PasswordCancel= 51,
            PasswordComparison= 52,
            PositionPassword = 53,
            PLCIDSet= 54,
            PLCIDCancel= 55,
            PLCIDComparison= 56,
            SystemTimeRead = 57,
            SystemTimeSet = 58,
            StartDebugMode = 59,
            DebugModeRstBreakPoint = 60,
            DebugModeNextBreakPoint = 61,
            DebugModeToStepOver = 62,
            DebugModeToStepInto = 63,
            DebugModeStartContinueRun = 64,
            StopDebugMode = 65,
            DLOnlineEditSendChange = 66,
            DownloadParamBackup = 67,       //參數備份

            /// <summary>
            /// CheckNextMainAct and ExecuteNextSubAct sit between the parameter backup slot and the
            /// tracer/logger slots, so the numbering stays continuous across the groups.
            /// </summary>
            CheckNextMainAct = 68,
            ExecuteNextSubAct = 69,

            DownloadTracerAutoMode=70,
            DownloadExtMonSetting = 71,
            DownloadTracerTriggerMode = 72,
            UploadTracerDeviceGronp1Value = 73,
            UploadExtMonDeviceValue = 74,
            UploadTracerTriggeredDeviceValue = 75,
            TracerStateSetting = 76,
            DownloadLoggerAutoMode = 77,
            UploadLoggerDeviceValue = 78,
            DownloadLoggerRecordMode = 79,
            UploadLoggerTriggeredDeviceValue = 80,
            LoggerStateSetting = 81,
            /// <summary>
            /// Because the members before it run 0 to 81 without gaps, LastThread_Control's value
            /// 82 equals the number of real slots; a slot added before it must raise this value to
            /// keep that true.
            /// </summary>
            LastThread_Control = 82,

        };
        /// <summary>
        /// Flag slots numbered implicitly from 0: RecverOK is 0 and StopContiRun_DebugModeFg is 6.
        /// </summary>
        private enum ThreadFlagInfo : int
        {
            RecverOK,
            MonitorFg,
            IsInOnlineMode,
            OnlineEditFg,
            DebugModeFg,
            JustMonit,
            StopContiRun_DebugModeFg,
            /// <summary>
            /// LastFlag is 7, which is the count of the flags before it; a new flag inserted before
            /// LastFlag raises it by one automatically.
            /// </summary>
            LastFlag
        };
        #endregion
    }

    /// <summary>
    /// Register address type that extends CommRegisterAddressBase with a single offset conversion.
    /// </summary>
    public class ASCommRegisterAddress : CommRegisterAddressBase
    {
        public ASCommRegisterAddress()
        {

        }
        /// <summary>
        /// Returns x moved up by a fixed 262144; for example, x = 5 gives 262149. In the default
        /// unchecked context, any x above 4294705151 wraps past zero, so 4294705152 gives 0. In a
        /// checked context the same input throws OverflowException instead.
        /// </summary>
        public uint AS_RelayFR(uint x)
        {
            return x + 262144;
        }


    }
}
