/*
 * Defines the two-level action state of the CornerCommProcessMgr partial class, the size limits
 * for parameter transfers, the dispatcher that advances the current operation, and the check
 * applied to each received frame. A MainAction value picks the operation in progress, and a
 * SubAction value marks the step within it. Both are kept in the shared CurrentMainAct and
 * CurrentSubAct. Execute_NextSubAct reads CurrentMainAct and hands control to the matching
 * dispatch_ handler for its next step. CheckResponseData tests a reply against the expected
 * function code and its declared length. A missing or too-short reply becomes a timeout error
 * code, and a mismatched reply has its bytes 3–4 passed to GetExceptionMessage.
 */
using System;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel;
using PelreLin.DranoVel.Communication.Tunnel;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.ErrorCodeDefinition;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        //QUAMEVIK-E929 Auto Detect if ReadResponse.Response data over 896 bytes, inputed is from CIP_StackSetting.ForwardHeaderLength. 
        private static readonly int FORWARD_HEADER_LENGTH = 40;
        /// <summary>
        /// The limit is the 896-byte cap minus the forwarding header, so 896 - 40 = 856 bytes.
        /// Static field initializers run in text order, so FORWARD_HEADER_LENGTH must stay declared
        /// above this line. If it were moved below, it would still read 0 here and the limit would
        /// become 896.
        /// </summary>
        public static readonly int QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE = 896 - FORWARD_HEADER_LENGTH;
        //QUAMEVIK-E929 Auto Detect End if ReadResponse.Response data over 896 bytes.
        
        public static readonly int QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT = 16;

        /// <summary>
        /// Top-level operation selector kept in CurrentMainAct. Execute_NextSubAct switches on it
        /// to pick a handler. Values are also printed by name through ToString in the step log, so
        /// renaming a member changes the log text.
        /// </summary>
        private enum MainAction : int
        {
            /// <summary>
            /// Zero is the idle value, and Execute_NextSubAct skips its step log while
            /// CurrentMainAct holds it.
            /// </summary>
            Main_NoAction = 0,
            /// <summary>
            /// Takes the implicit value 1 because it directly follows the zero member.
            /// </summary>
            Control_EMBU_Read,
            /// <summary>
            /// The explicit 10 restarts the numbering, so values 2 through 9 belong to no member.
            /// Every following member counts up from here: Control_StopAct is 11 and
            /// Control_EIPSignalAct is 12. Inserting a member in the middle shifts the value of
            /// every later one.
            /// </summary>
            Control_RunAct = 10,
            Control_StopAct,
            Control_EIPSignalAct,
            Control_ReadDeviceStatusAct,
            Control_TableInitialStatusAct,
            Control_MonitorAct,
            Control_CompareChecksumAct,
            Control_WriteFileRegisterAct,
            Control_ReadFileRegisterAct,
            Control_RegisterRisingTriggerAct,
            Control_RegisterFallingTriggerAct,
            Control_InfoAct,
            Control_LabelNameAct,
            Control_ReadLogAct,
            Control_ClearLogAct,
            Control_SetValueAct,
            Control_SetValueMethod1Act,
            Control_GetValueAct,
            Control_GetValueMethod1Act,
            Control_SetBitValueAct,
            Control_SetBitValueMethod1Act,
            Control_GetBitValueAct,
            Control_GetBitValueMethod1Act,
            Control_ForceSetResetBit,
            Control_ForceAllBit,
            Control_GetForceTable,
            /// <summary>
            /// Like several other members, such as Control_MemFormat, Control_Initial and
            /// Control_UploadAct, this value has no case in Execute_NextSubAct. If it is set as
            /// CurrentMainAct, that method logs the step and then does nothing.
            /// </summary>
            Control_DownloadInitialTable,
            Control_DownloadProgramAndSourceCodeAct,
            Control_UploadProgramAndSourceCodeAct,
            Control_DownloadPositionPlanTableAct,
            Control_UploadPositionPlanTableAct,
            Control_DownloadEIPTagDataAct,
            Control_DownloadOPCUAAct,
            Control_DownloadDataExchangeTableAct,
            Control_UploadDataExchangeTableAct,
            Control_DataExchangeTableOnlineModeAct,
            Control_ScanAct_CANopen,
            Control_DownloadDataExchangeTableAct_CANopen,
            Control_SendSDO_CANopen,
            Control_SendParamSDO_CANopen,
            Control_OnLine_CANopen,
            Control_GetWorkingMode,
            Control_SetWorkingMode,
            Control_IOModuleScanAct,
            Control_DownloadCPUParameterAct,
            Control_UploadPLCParameterAct,
            Control_DownloadModuleSettingAct,
            Control_UploadModuleSettingAct,
            Control_DownloadModuleSettingEIPAct,
            Control_UploadModuleSettingEIPAct,
            Control_HwOnlineCheckAct,
            Control_HwOnlineModeAct,
            Control_ResetPLCModeAct,
            Control_CleanProgramAct,
            Control_PasswordSetAct,
            Control_PasswordChangeAct,
            Control_PasswordCancelAct,
            Control_PasswordCompareAct,
            Control_AskPositionPasswordAct,
            Control_IDSetAct,
            Control_IDCancelAct,
            Control_IDCompareAct,
            Control_ReadTimeAct,
            Control_SetTimeAct,
            Control_MemFormat,
            Control_Initial,
            Control_GetCalendar,
            Control_SetCalendar,
            Control_Detect,
            Control_Read_PasswordAct,
            Control_Set_PasswordAct,
            Control_UploadAct,
            Control_DownloadAct,
            Control_OnLineInsertAct,
            Control_OnLineDeleteAct,
            Control_StartDebug,
            Control_SetRstBreakPoint,
            Control_DebugToBreakPoint,
            Control_DebugToStepOver,
            Control_DebugToStepInto,
            Control_DebugToStepOut,
            Control_StartContinueRun,
            Control_StopContinueRun,
            Control_StopDebug,
            Control_DebugQueryAllTask,
            Control_OnlineEditSendChange,
            Control_DownloadParamBackup,
            Control_GetResultDownloadParamBackupFile,
            Controller_DownloadTracerAutoModeSettingAct,
            Controller_DownloadTracerTriggerModeSettingAct,
            Controller_UploadTracerDeviceValueAct,
            Controller_UploadTracerTriggeredDeviceValueAct,
            Controller_TracerStateSettingAct,
            Controller_DownloadLoggerAutoModeSettingAct,
            Controller_UploadLoggerDeviceValueAct,
            Controller_DownloadLoggerRecordModeSettingAct,
            Controller_UploadLoggerTriggeredDeviceValueAct,
            Controller_LoggerStateSettingAct,
            EIP_RTU_IOModuleScanAct,
            EIP_RTU_HwOnlineModeAct,
            EIP_RTU_UploadParameterAct,
            EIP_RTU_DownloadParameterAct,
            Control_ScanAct_EtherCAT,
            Control_ReadSDOAct_EtherCAT,
            Control_WriteSDOAct_EtherCAT
        }

        //Sub Action
        private enum SubAction : int
        {
            /// <summary>
            /// Step marker within the current MainAction, kept in CurrentSubAct. None of its
            /// members has an explicit value, so they number from 0 in declaration order: Failure
            /// is 1, Success is 2, PollingAction is 3. Adding a member anywhere but the end
            /// renumbers everything after it.
            /// </summary>
            Sub_NoAction = 0,
            /// <summary>
            /// Failure and Success are generic outcome steps that any main action can move to,
            /// separate from the operation-specific steps listed below.
            /// </summary>
            Failure,
            Success,
            PollingAction,
            RepID,
            Sub_Initial,
            DiffLabelNameAction,
            DiffLabelNameFailure,
            DiffModuleSettingAction,

            /// <summary>
            /// Steps for switching the run state and for reading or clearing the controller log,
            /// each one request and its reply.
            /// </summary>
            SetPLCRun,
            SetPLCStop,
            SysDataRead,
            LogRead,
            LogClear,

            /// <summary>
            /// Password steps come as a set/change/cancel/compare group, mirrored by the PLC ID
            /// group that follows.
            /// </summary>
            PasswordSet,
            PasswordChange,
            PasswordCancel,
            PasswordCompare,

            SetPLCID,
            CancelPLCID,
            ComparePLCID,

            ReadSystemTime,
            SetSystemTime,
            ResetPLC,
            ProgramClean,
            ReleaseAccessCode,
            ReadMacAddress,

            CheckFirmwareVision,

            ASK_PLC_LABEL,
            GetPLCAccessCode,

            /// <summary>
            /// The local IO table and configuration steps come in plain and V2 pairs. A handler
            /// moves to one member of a pair or the other, so both members must be kept when the
            /// list is edited.
            /// </summary>
            ReadLocalIOTableHeader,
            ReadLocalIOTableHeaderV2,
            ReadLocalIOTableData,
            ReadLocalIOConfigurationHeader,
            ReadLocalIOConfigurationHeaderV2,
            ReadLocalIOConfiguration,
            AutoDetectAct_CPU_FunctionCard1,
            AutoDetectAct_CPU_FunctionCard2,
            AutoDetectAct_CPU_FCOPM_MODE,
            AutoDetectAct_SCM_FunctionCard,
            ReadFactoryInformation,
            ReadIOTableCode,
            ReadIOTableCodeV2,
            WriteIOTableCode,
            WriteIOTableCodeV2,
            
            WriteLocalIOTableHeader,
            WriteLocalIOTableHeaderV2,
            WriteLocalIOTableData,
            WriteLocalIOConfigurationHeader,
            WriteLocalIOConfigurationHeaderV2,
            WriteLocalIOConfiguration,

            /// <summary>
            /// Download-status query and parameter write/read steps. WriteParameterFinish closes a
            /// parameter write after the WriteParameter steps.
            /// </summary>
            QueryDownloadingStatus,
            QueryDownloadingStatusV2,
            WriteParameter,
            WriteParameterFinish,
            ReadParameter,
 
            PrepareDownloadDataEx,
            PrepareUploadDataEx,
            PrepareOnlineDataEx,

            GetChecksum,
            CompareChecksum,
            InitialTableInitialize,
          
            GetVersionType,
            GetVerifyCode,
            CheckPLCIDState,
            /// <summary>
            /// Program download runs through these steps in a chain, from the ID, state and
            /// password checks through the machine code and initial table transfers. The _SC group
            /// below repeats the checks for the source code transfer.
            /// </summary>
            Download_PositionData,
            CheckPLCState,
            CheckPLCPassword,
            GetDownloadCode,
            Download_MachineCode,
            Download_InitialTable,
            Download_Send0005,
            Download_Send0003,
            Download_Send0002,
            CheckCompacity,
          
            CheckPLCIDState_SC,
            CheckPLCPassword_SC,
            GetDownloadCode_SC,
            Download_SourceCode,
            Download_Send0003_SC,
            Download_Send0002_SC,
            ReStartPLC,
            GetByteCode,
            GetSourceCode,
            Positioning_AckUploadPSW,
            Positioning_DecideSize,
            Positioning_GetData,
            PrepareUploadSC,
          
            /// <summary>
            /// Steps for register and bit reads and writes, force set/reset, and file register
            /// transfer. PullHigh and PullLow go with the rising and falling trigger main actions.
            /// </summary>
            SetRegisterValue,
            SetBitRegisterValue,
            ReadRegisterValue,
            ReadBitValue,
            ForceRegisterSetReset,
            ForceRegisterAllCancel,
            ReadForceBitTable,
            FileRegisterWrtIn,
            FileRegisterRdOut,
            PullHigh,
            PullLow,

            GetLockStatus,
            StartDebugMode,
            /// <summary>
            /// InvalidResponse, Exception, CommunicationFail and NoResposneData are error steps
            /// mixed in among the debug steps. Their names are used as written, including spelling,
            /// wherever a handler sets them.
            /// </summary>
            InvalidResponse,
            Exception,
            HasLocked,
            SetRstBreakpoint,
            DebugToNextBreakpoint,
            DebugToNextStep,
            DebugToStepOver,
            DebugToStepInto,
            DebugToStepOut,
            StartContinueRun,
            StopContinueRun,
            KeepContinueRun,
            ReleaseDownloadCode,
            StopDebug,
            QueryAllTask,
            CommunicationFail,
            NoResposneData,
            AccessCodeHasBeenTaken,
            Sub_PollingTask,

            /***************New Add Action************************/

            StartOnLineEdit,
            /// <summary>
            /// Online-edit steps. The _DOWNLOAD and _DOWNLOAD_WAIT pairs split each transfer into a
            /// send step and a wait-for-completion step.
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

            //Tracer Action
            Tracer_DownloadMonitorDevice,
            /// <summary>
            /// Tracer and logger steps mirror each other one for one. The logger group adds one
            /// more step, Logger_UploadFirstDataTime.
            /// </summary>
            Tracer_DownloadSamplingParameter,
            Tracer_AccessState,
            Tracer_UploadDeviceValue,
            Tracer_UploadTriggeredDeviceValue,
            Tracer_UploadTriggeredDeviceTime,
            //Logger Action
            Logger_DownloadMonitorDevice,
            Logger_DownloadSamplingParameter,
            Logger_AccessState,
            Logger_UploadDeviceValue,
            Logger_UploadTriggeredDeviceValue,
            Logger_UploadTriggeredDeviceTime,
            Logger_UploadFirstDataTime,

            /********************Beginning of CANopen Protocol*****************************/
            CANopen_SCAN,
            /// <summary>
            /// CANopen steps, driven by the CANopen main actions that Execute_NextSubAct sends to
            /// dispatch_ScanByCANopen, dispatch_SendSDO and related handlers.
            /// </summary>
            CANopen_Download,
            SendSDO,
            SendParamSDO,	// [Robot] Modified Date 2016/10/07 Add Robot change parameter SDO 
            CANopen_Online,
            /********************End of CANopen Protocol*****************************/

            /********************Beginning of EthernetIPRTU Protocol*****************************/
            GetWokingMode,
            SetWorkingMode,
            /********************End of EthernetIPRTU Protocol*****************************/


            // [Robot] Modified Date 2016/10/07 Add Robot backup & restore parameter
            /********************Beginning of Robot Backup & Restore StateMachine*****************************/
            DownloadParamBackup,
            GetResultDownloadParamBackupFile,
            // [Robot] Modified Date 2016/10/07 Add Robot backup & restore parameter


            /********************Beginning of EtherCAT Protocol*****************************/
            EtherCAT_Scan,
            /// <summary>
            /// EtherCAT steps. GetScanResult is the follow-up step after EtherCAT_Scan starts a
            /// scan.
            /// </summary>
            EtherCAT_ReadSDO,
            EtherCAT_WriteSDO,
            GetScanResult,
            /********************End of EtherCAT Protocol*****************************/
        }

		/// <summary>
		/// Runs one step of the active operation. It picks the handler from CurrentMainAct alone,
		/// and each handler then reads CurrentSubAct to decide what to send or check next. There is
		/// no default case, so a main action without a case returns here with no effect.
		/// </summary>
		private void Execute_NextSubAct()
        {
            //20130515 [YKR-E003] Filter out the debug information printed by unnecessary main act
            if (CurrentMainAct != MainAction.Main_NoAction)
            {
                // Logs the main and sub action names for each step, leaving out the idle
                // Main_NoAction state so that idle calls do not fill the log.
                this.Record("Execute_NextSubAct() => CurrentMainAct: " + CurrentMainAct.ToString() + ", CurrentSubAct: " + CurrentSubAct.ToString());
            }

            // Each case calls a parameterless handler. The choice of operation comes only from
            // CurrentMainAct, so it must be set before this method is called.
            switch (CurrentMainAct)
            {
                case MainAction.Control_RunAct: dispatch_ControllerRun(); break;
                case MainAction.Control_StopAct: dispatch_ControllerStop(); break;
                case MainAction.Control_EIPSignalAct: dispatch_ControllerEIPSignal(); break;
                case MainAction.Control_ReadDeviceStatusAct: dispatch_ControllerReadDeviceStatus(); break;
                case MainAction.Control_TableInitialStatusAct: dispatch_ControllerInitialValueEffect(); break;
                case MainAction.Control_InfoAct: dispatch_ControllerInfoProcess(); break;
                case MainAction.Control_LabelNameAct: dispatch_ControllerLabelNameCheckProcess(); break;
                case MainAction.Control_MonitorAct: dispatch_ControllerMonitorProcess(); break;
                case MainAction.Control_ReadLogAct: dispatch_ControllerReadLog(); break;
                case MainAction.Control_ClearLogAct: dispatch_ControllerClearLog(); break;
                case MainAction.Control_CompareChecksumAct: dispatch_ControllerCompareChecksumProcess(); break;
                case MainAction.Control_WriteFileRegisterAct: dispatch_ControllerWriteFileRegisterProcess(); break;
                case MainAction.Control_ReadFileRegisterAct: dispatch_ControllerReadFileRegisterProcess(); break;
                case MainAction.Control_RegisterRisingTriggerAct: dispatch_ControllerRegisterRisingTriggerProcess(); break;
                case MainAction.Control_RegisterFallingTriggerAct: dispatch_ControllerRegisterFallingTriggerProcess(); break;
                case MainAction.Control_SetValueAct: dispatch_ControllerSetValueProcess(); break;
                case MainAction.Control_SetValueMethod1Act: dispatch_ControllerSetValueMethod1Process(); break;
                case MainAction.Control_GetValueAct: dispatch_ControllerGetValueProcess(); break;
                case MainAction.Control_GetValueMethod1Act: dispatch_ControllerGetValueMethod1Process(); break;
                case MainAction.Control_SetBitValueAct: dispatch_ControllerSetBitValueProcess(); break;
                case MainAction.Control_SetBitValueMethod1Act: dispatch_ControllerSetBitValueMethod1Process(); break;
                case MainAction.Control_GetBitValueAct: dispatch_ControllerGetBitValueProcess(); break;
                case MainAction.Control_GetBitValueMethod1Act: dispatch_ControllerGetBitValueMethod1Process(); break;
                case MainAction.Control_ForceSetResetBit: dispatch_ControllerForceSetResetBitValueProcess(); break;
                case MainAction.Control_ForceAllBit: dispatch_ControllerForceAllBitValueProcess(); break;
                case MainAction.Control_GetForceTable: dispatch_ControllerReadForceBitTableProcess(); break;
                // Control_EMBU_Read has the value 1, set apart from the other members, but it is
                // dispatched like any of them.
                case MainAction.Control_EMBU_Read: dispatch_ControllerEMBU0x67Process(); break;
                case MainAction.Control_DownloadCPUParameterAct: dispatch_ControllerDownloadCPUParameterProcess(); break;
                case MainAction.Control_UploadPLCParameterAct: dispatch_ControllerUploadPLCParameterProcess(); break;
                case MainAction.Control_DownloadModuleSettingAct: dispatch_ControllerDownloadModuleSettingProcess(); break;
                case MainAction.Control_UploadModuleSettingAct: dispatch_ControllerUploadModuleSettingProcess(); break;
                case MainAction.Control_DownloadModuleSettingEIPAct: dispatch_ControllerDownloadModuleSettingEIPProcess(); break;
                case MainAction.Control_UploadModuleSettingEIPAct: dispatch_ControllerUploadModuleSettingEIPProcess(); break;

                //Hw Online Check Action
                case MainAction.Control_HwOnlineCheckAct: dispatch_ControllerHwOnlineCheckProcess(); break;
                //Hw Online Mode Action
                case MainAction.Control_HwOnlineModeAct: dispatch_ControllerHwOnlineModeProcess(); break;

                case MainAction.Control_ResetPLCModeAct: dispatch_ControllerResetModeProcess(); break;
                case MainAction.Control_CleanProgramAct: dispatch_ControllerProgramCleanModeProcess(); break;

                case MainAction.Control_PasswordSetAct: dispatch_ControllerPasswordSetProcess(); break;
                case MainAction.Control_PasswordChangeAct: dispatch_ControllerPasswordChangeProcess(); break;
                case MainAction.Control_PasswordCancelAct: dispatch_ControllerPasswordCancelProcess(); break;
                case MainAction.Control_PasswordCompareAct: dispatch_ControllerPasswordCompareProcess(); break;
                case MainAction.Control_AskPositionPasswordAct: dispatch_ControllerAskPositionPasswordProcess(); break;

                case MainAction.Control_IDSetAct: dispatch_ControllerIDSetProcess(); break;
                case MainAction.Control_IDCancelAct: dispatch_ControllerIDCancelProcess(); break;
                case MainAction.Control_IDCompareAct: dispatch_ControllerIDCompareProcess(); break;

                case MainAction.Control_ReadTimeAct: dispatch_ControllerReadTimeProcess(); break;
                case MainAction.Control_SetTimeAct: dispatch_ControllerSetTimeProcess(); break;

                case MainAction.Control_DownloadProgramAndSourceCodeAct: dispatch_DownloadProgramSourceCodeAndInitialValueProcess(); break;
                case MainAction.Control_UploadProgramAndSourceCodeAct: dispatch_UploadProgramAndSourceCodeProcess(); break;
                case MainAction.Control_DownloadPositionPlanTableAct: dispatch_DownloadPositionPlanTableProcess(); break;
                case MainAction.Control_UploadPositionPlanTableAct: dispatch_UploadPositionPlanTableProcess(); break;
                case MainAction.Control_DownloadEIPTagDataAct: dispatch_DownloadEIPTagDataProcess(); break;

                case MainAction.Control_StartDebug: dispatch_StartDebug(); break;
                case MainAction.Control_SetRstBreakPoint: dispatch_SetRstBreakPoint(); break;

                // These six debug main actions share one handler. It receives no argument, so it
                // can only tell them apart through shared state such as CurrentMainAct.
                case MainAction.Control_DebugToBreakPoint:
                case MainAction.Control_DebugToStepOver:
                case MainAction.Control_DebugToStepInto:
                case MainAction.Control_DebugToStepOut:
                case MainAction.Control_StartContinueRun:
                case MainAction.Control_StopContinueRun: dispatch_DebugToBreakPoint(); break;

                case MainAction.Control_StopDebug: dispatch_StopDebug(); break;
                case MainAction.Control_DebugQueryAllTask: dispatch_QueryAllTask(); break;
                case MainAction.Control_OnlineEditSendChange: dispatch_OnlineEditSendChangeProcess(); break;

                case MainAction.Controller_DownloadTracerAutoModeSettingAct: dispatch_DownloadTracerAutoModeSettingProcess(); break;
                case MainAction.Controller_DownloadLoggerAutoModeSettingAct: dispatch_DownloadLoggerAutoModeSettingProcess(); break;
                case MainAction.Controller_DownloadTracerTriggerModeSettingAct: dispatch_DownloadTracerTriggerModeSettingProcess(); break;
                case MainAction.Controller_DownloadLoggerRecordModeSettingAct: dispatch_DownloadLoggerRecordModeSettingProcess(); break;
                case MainAction.Controller_UploadTracerDeviceValueAct: dispatch_UploadTracerDeviceValueProcess(); break;
                case MainAction.Controller_UploadLoggerDeviceValueAct: dispatch_UploadLoggerDeviceValueProcess(); break;
                case MainAction.Controller_UploadTracerTriggeredDeviceValueAct: dispatch_UploadTracerTriggeredDeviceValueProcess(); break;
                case MainAction.Controller_UploadLoggerTriggeredDeviceValueAct: dispatch_UploadLoggerTriggeredDeviceValueProcess(); break;
                case MainAction.Controller_TracerStateSettingAct: dispatch_TracerStateSettingProcess(); break;
                case MainAction.Controller_LoggerStateSettingAct: dispatch_LoggerStateSettingProcess(); break;
                /*=============Begin of CANopen Protocol=================*/
                case MainAction.Control_ScanAct_CANopen: dispatch_ScanByCANopen(); break;
                // The handler name is spelled dispatch_DowndloadDataExchangeTableByCANopen, and
                // the call has to match that spelling.
                case MainAction.Control_DownloadDataExchangeTableAct_CANopen: dispatch_DowndloadDataExchangeTableByCANopen(); break;
                case MainAction.Control_SendSDO_CANopen: dispatch_SendSDO(); break;
				// [Robot] Modified Date 2016/10/07 Add Robot change parameter SDO 
				case MainAction.Control_SendParamSDO_CANopen: dispatch_SendParamSDO(); break;
				// Control_OnLine_CANopen goes to the handler named simply dispatch_Online.
				case MainAction.Control_OnLine_CANopen: dispatch_Online(); break;
				/*==============End of CANopen Protocol==================*/

			    /*=============Beginning of EthernetIPRTU Protocol=================*/
                case MainAction.Control_GetWorkingMode: dispatch_GetWorkingMode(); break;
                case MainAction.Control_SetWorkingMode: dispatch_SetWorkingMode(); break;
                /*==============End of EthernetIPRTU Protocol==================*/


                // [Robot] Modified Date 2016/10/07 Add Robot backup & restore parameter
                case MainAction.Control_DownloadParamBackup: dispatch_DownloadParamBackup(); break;
                // Backup transfer and its result query are separate main actions. Each is
                // dispatched on its own, so the result query needs its own call.
                case MainAction.Control_GetResultDownloadParamBackupFile: dispatch_GetResultDownloadParamBackupFile(); break;
                // [Robot] Modified Date 2016/10/07 Add Robot backup & restore parameter

                case MainAction.EIP_RTU_IOModuleScanAct: dispatch_EIP_RTU_IOModuleScanProcess(); break;
                // EtherNet/IP RTU actions use handlers of their own rather than the plain IO
                // module scan and hardware online handlers above.
                case MainAction.EIP_RTU_HwOnlineModeAct: dispatch_EIP_RTU_HwOnlineModeProcess(); break;
                case MainAction.EIP_RTU_UploadParameterAct: dispatch_EIP_RTU_UploadParameterProcess(); break;
                case MainAction.EIP_RTU_DownloadParameterAct: dispatch_EIP_RTU_DownloadParameterProcess(); break;

                /*=============Beginning of EtherCAT Protocol=================*/
                case MainAction.Control_ScanAct_EtherCAT: dispatch_ScanByEtherCAT(); break;
                case MainAction.Control_ReadSDOAct_EtherCAT: dispatch_ReadSDO_ParameterProcess(); break;
                case MainAction.Control_WriteSDOAct_EtherCAT: dispatch_WriteSDO_ParameterProcess(); break;
                /*==============End of EtherCAT Protocol==================*/
            }

		}



        /// <summary>
        /// Checks a received frame against the expected function code and returns true when it
        /// fits. recvData is read as: byte 1 and byte 2 hold the function code, bytes 3–4 hold a
        /// big-endian payload length, and the payload starts at byte 5. On success, errorCode and
        /// errorMsg are left as they were. On a mismatch, they are overwritten by
        /// GetExceptionMessage. On a missing or short reply, they are set to the timeout code.
        /// </summary>
        private bool CheckResponseData(byte[] funCode, byte[] recvData, ref string errorCode, ref string errorMsg)
        {
            // Starts as false, so any path that does not match returns failure.
            bool blnOk = false;
            // Set only when there is no usable reply. It triggers the timeout error after the
            // logging step.
            bool blnIsNoResponse = false;

            // Five bytes is the smallest frame that still holds the function code and the length
            // field. A null or shorter reply counts as no response.
            if (recvData != null && recvData.Length >= 5)
            {
                // Bytes 3 and 4 are placed in the low half of a four-byte big-endian buffer to
                // form the payload length. For example, bytes 0x01 0x02 give the buffer {0,0,1,2},
                // which reads as 258.
                byte[] getRealLength = new byte[] { 0, 0, recvData[3], recvData[4] };

                // BitConverter reads in machine order, so on a little-endian machine the
                // big-endian buffer is reversed first. With {0,0,1,2} this gives {2,1,0,0}, which
                // ToInt32 reads as 258.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(getRealLength);
                }

                int realLength = BitConverter.ToInt32(getRealLength, 0);
                // Bytes after the five-byte header. A 10-byte reply leaves 5.
                int recvDataLength = recvData.Length - 5;

                // First form: the two function code bytes match and the declared length fits in
                // what was received. A 10-byte reply declaring 5 passes. One declaring 6 fails
                // this test and goes on to the next.
                if (funCode[0] == recvData[1] && funCode[1] == recvData[2] && realLength <= recvDataLength)
                {
                    blnOk = true;
                }
                else if ((funCode[1] == recvData[1]) && (funCode[2] == recvData[2])) // Modified Date 2018/12/21 Need to determine data length and position
                {
                    // Second form: funCode[1] and funCode[2] match bytes 1 and 2, and the declared
                    // length is not checked. This test reads funCode[2], so funCode needs three
                    // bytes whenever the first test fails.
                    blnOk = true;
                }
                else
                {
                    // When neither form matches, bytes 3–4 are read as an exception code rather
                    // than a length.
                    byte[] byExceptionCode = new byte[2];
                    Buffer.BlockCopy(recvData, 3, byExceptionCode, 0, 2);

                    // Replaces both ref outputs with the values GetExceptionMessage produces from
                    // the exception code.
                    GetExceptionMessage(byExceptionCode, out errorCode, out errorMsg);
                }
            }
            else
            {
                // Marks a null reply, or one of fewer than five bytes, so that the timeout path
                // below runs.
                blnIsNoResponse = true;
            }

            // Builds the dash-separated hex text of a non-null reply. Only a null reply writes to
            // the error log.
            string strRecvteData = string.Empty;

            if (recvData != null)
            {
                strRecvteData = BitConverter.ToString(recvData);
            }
            else
            {
                // Logged for null only. A short but non-null reply skips this entry, though it
                // still takes the timeout path below.
                PelreLin.DranoVel.IO.LogService.Error("[Title]ASCommunication\n[Function]SendAndReceive\nRecvData is empty");
            }

            if (blnIsNoResponse)
            {
                // Fixed code for no response. The message text is looked up in the current UI
                // language through the language key mapped from this code.
                errorCode = "0200.0007";
                errorMsg = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(errorCode));

                // Lets the rest of the manager react to the missing reply as a timeout. It runs
                // after both outputs are set.
                OnTimeoutFromCommunicationModule();
            }

            // False for both a mismatch and no response. Callers tell the two apart by errorCode,
            // which is the fixed timeout code only in the no-response case.
            return blnOk;
        }

        /// <summary>
        /// Receives the two exception bytes copied from bytes 3–4 of a rejected reply. The bytes
        /// are read as a UInt16 in machine order, and that value is passed through
        /// CommProcessUtilies.ReverseBytes, as the comment above that line describes.
        /// </summary>
        private void GetExceptionMessage(byte[] exceptionCode, out string errorCode, out string errorMsg)
        {
            // Both outputs start as empty strings, so the caller's error code and message are
            // cleared whenever a reply fails to match.
            errorCode = string.Empty;
            errorMsg = string.Empty;

            //20130117 因為Exception code會收進來兩個bytes且數值低的是在後面所以要做byte換位
            int tmpExceptionCode = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(exceptionCode, 0));
        }
    }
}
