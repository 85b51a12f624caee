using System;
using System.Linq;

using PelreLin.DranoVel.Communication.Modbus;
using PelreLin.DranoVel.Communication.Tunnel;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Core;

using System.Diagnostics;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.CommProcessUtility;

#region CommProcessMgr.AHProtocol_ProcessMgr
// AS, IA Controller在這個版本都使用AHProtocol來讀寫
// 但是DVP沒有，所以讓CommProcessMgr負責IA AS Controller
// DVP則是跟Modbus SlaveMgr一樣，由ControllerMgr來擔任CommProcessMgr
// CAN與EtherCAT不在這一版
//
namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    ///  ASController使用的CommProcessMgr
    /// </summary>
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// These are the job kinds held in the schedule list as plain integers. Each job's value
        /// has to match what the code that enqueues the job uses, so insert new members only at the
        /// end.
        /// </summary>
        private enum MainAction
        {
            /// <summary>
            /// Zero is the "no job" value. CheckNextMainAction treats a zero at the head of the
            /// queue as "nothing to start" and does not dequeue it.
            /// </summary>
            Main_NoAction = 0,//      0
            Control_EMBU_Read,//      1: 勿更動讀取控制器狀態的工作順序，從1開始
            Control_RunAct,//            2
            Control_StopAct,//           3
            Control_EIPSignalAct,//      4
            Control_ReadDeviceStatusAct,// 5
            Control_InfoAct,//               6:  讀取控制器機種與OS版本與OS子版本

            Control_ReadLogAct, //           7
            Control_ClearLogAct, //           8

            Control_MonitorAct,//                 9
            Control_CompareChecksumAct,//     10


            /// <summary>
            /// Everything from Control_MemFormat (11) onward writes controller registers, and this
            /// order must not change either. When a write job has several steps and one fails, the
            /// job stops there and the remaining steps are not run.
            /// </summary>
            Control_MemFormat,//              11: 勿更動設定控制器暫存器的工作順序 Write過程中如果其中有一步驟做失敗，就中斷，不做下去
            Control_Initial,//                    12
            Control_GetCalendar,//            13
            Control_SetCalendar,//            14
            Control_Detect,//                     15
            Control_Read_PasswordAct,//    16
            Control_Set_PasswordAct,//        17
            Control_UploadAct,//                18
            Control_DownloadAct,//             19
            Control_OnLineInsertAct,//        20
            Control_OnLineDeleteAct,//         21

            Control_WriteFileRegisterAct,//         22
            Control_ReadFileRegisterAct,//           23

            Control_RegisterRisingTriggerAct,//         24
            Control_RegisterFallingTriggerAct,//        25

            Control_SetValueAct,//                      26
            Control_SetValueMethod1Act,//               27
            Control_GetValueAct,//                      28
            Control_GetValueMethod1Act,//               29
            Control_SetBitValueAct,//                   30
            Control_SetBitValueMethod1Act,//            31
            Control_GetBitValueAct,//                   32
            Control_GetBitValueMethod1Act,//            33
            Control_ForceSetResetBit,//                 34
            Control_ForceAllBit,//                      35
            Control_GetForceTable,//                    36

            Control_IOModuleScanAct,			//37
            Control_DownloadCPUParameterAct,	//38
            Control_UploadPLCParameterAct,		//39
            Control_DownloadModuleSettingAct,	//40
            Control_UploadModuleSettingAct,		//41
            Control_DownloadModuleSettingEIPAct,//42
            Control_UploadModuleSettingEIPAct,	 //43

            Control_HwOnlineModeAct,		//44

            Control_ResetPLCModeAct,		//45
            Control_CleanProgramAct,		//46
            Control_PasswordSetAct,		//47
            Control_PasswordChangeAct,		//48
            Control_PasswordCancelAct,		//49
            Control_PasswordCompareAct,		//50
            Control_AskPositionPasswordAct,	//51

            Control_IDSetAct,				//52
            Control_IDCancelAct,			//53
            Control_IDCompareAct,			//54

            Control_ReadTimeAct,			//55
            Control_SetTimeAct,                 //56
            
            Control_DownloadDataExchangeTableAct, //57
            Control_UploadDataExchangeTableAct, //58
            Control_DataExchangeTableOnlineModeAct, //59
            Control_DownloadProgramAndSourceCodeAct,//60
            Control_UploadProgramAndSourceCodeAct,// 61
            Control_DownloadPositionPlanTableAct,         //62
            Control_UploadPositionPlanTableAct,           //63
            Control_DownloadEIPTagDataAct,//64
            Control_StartDebug,//65
            Control_SetRstBreakPoint,//66
            Control_DebugToBreakPoint,//67
            Control_DebugToStepOver,//68
            Control_DebugToStepInto,//69
            Control_StartContinueRun,//70
            Control_StopDebug,//71
            
			Control_OnlineEditSendChange,//72
            
            Controller_DownloadTracerAutoModeSettingAct,	//73
            Controller_DownloadExtMonSettingAct,//74
            Controller_DownloadLoggerAutoModeSettingAct,	//75 
            Controller_DownloadTracerTriggerModeSettingAct,//76
            Controller_DownloadLoggerRecordModeSettingAct,	//77
            Controller_UploadTracerDeviceValueAct,	//78
            Controller_UploadExtMonDeviceValueAct,//79
            Controller_UploadLoggerDeviceValueAct,	//80
            Controller_UploadTracerTriggeredDeviceValueAct,//81
            Controller_UploadLoggerTriggeredDeviceValueAct,//82
            Controller_TracerStateSettingAct,		//83
            Controller_LoggerStateSettingAct,		//84

            EIP_RTU_IOModuleScanAct,//85
            EIP_RTU_HwOnlineModeAct,//86
            Control_ScanAct_CANopen,//87
            Control_DownloadDataExchangeTableAct_CANopen,//88
            Control_SendSDO_CANopen,//89
            Control_OnLine_CANopen,//90
            Control_GetWorkingMode,//91
            Control_SetWorkingMode,//92
            Control_DownloadParamBackup,//93
        }

        /// <summary>
        /// These are the protocol steps inside a job. CheckNextMainAction chooses the first step,
        /// and the dispatch_ methods move on to later ones.
        /// </summary>
        private enum SubAction
        {
            Sub_NoAction = 0,
            Sub_Initial,
            WaitBack,
            WaitUpload_PLC_StopRun, //Upload_PLC_Stop
            PullHigh,
            PullLow,
            PullLow_CheckACK,
            PullHigh_CheckACK,
            WaitOK,
            Read_Mem_num,
            Read_Mem_num_Part2,
            Write_Mem_num,
            Read_Mem_error,
            Write_Mem_check,
            Write_ERR0000_MemInitial,
            Read_FILES11_ResetOut,
            /// <summary>
            /// SetPLCRun and SetPLCStop must keep their positions in this enum.
            /// </summary>
            SetPLCRun, // don't change
            SetPLCStop, // don't change
            CheckPLCStatus1,
            CheckPLCStatus2,
            Read_Memory_Name,
            Write_Memory_Name,
            Write_NumMemory_Name,
            Write_Read_Memory,
            Write_Read_NumMemory,
            Read_Check_Mem_Size,
            Write_Check_Mem_Size,
            Active_Check_NumMemSize,
            Read_Chip_Size,
            Read_Mem_PageStatus,
            Select_Mem_Page,
            Read_Status,
            PLCStouts_Down,
            PLCStouste_Init,
            Erase_All,
            Set_Default,
            Set_Mem_clear,
            Write_ctrl_num,
            Write_FaultLog_clear,
            Write_Basic_Info,
            Write_Range_Address_Array,
            Write_IDConnect_Card,// ID Connect

            Write_DateYear,//1081001 add,  to 設定 控制器 時間, 先設定年
            Write_DateMon,//1081001 add,     在設定月
            Write_Date,//1081001 add,         在設定日期
            Write_hour,//1081001 add,          在設定小時
            Write_min,//1081001 add,            在設定分鐘
            Write_sec,//1081001 add,           在設定秒

            Read_Check_C0_Size,//20100923 add    讀取C0是否大於指定數目若其小於200此功能則直接工作
            PasswordSetting1, // PassWord - 20100923 add   開始設定密碼
            PasswordSetting2,//20100923 add                設定指住及密碼
            Register15HToOutputFile, //20100923Add      載入指令使C0(0050H)所對應的Mem-15H指令複製並存放到Mem-16h 因為Mem-15h的拷貝動作已決定，故透過Mem-16h釋放其檔案
            PassWordDown,//20100923  add                  read 入密碼後將其傳回更改其值
            PassWordComp,//20100923 add                 比較密碼
            PassWordCancelled, //20100923 add             取消密碼
            PasswordChange,                              //密碼更改
            LinkType,
            PLCType,
            Pos_Check,
            MX2EIPType,//MX2東元變頻器
            EtherCATType,//EtherCAT
            EIPTag,//EIP Tag

            Read_Mem_B500_UP,
            Read_Mem_B500_DOWN,
            Write_Mem_B500_UP,
            Write_Mem_B500_DOWN,
            Write_Ctrl_num_b500,

            SetTriggerBit,//20151104 add
            ResetTriggerBit,//20151104 add

            ControlModeModeSetting,//20151112 add

            Read_FIXLOG,
            DownLoadExtSymble,

            Tracer_Download_AutoModeSetting,	//20151201 add
            Tracer_Download_ExtMon,				//20151201 add
            Logger_Download_AutoModeSetting,	//20151201 add
            Tracer_Download_TriggerModeSetting,	//20151201 add
            Logger_Download_RecordModeSetting,	//20151201 add
            Tracer_UploadDeviceValue,			//20151201 add
            Tracer_UploadExtMonDeviceValue,		//20151201 add
            Logger_UploadDeviceValue,			//20151201 add
            Tracer_UploadTriggerDeviceValue,	//20151201 add
            Logger_UploadTriggerDeviceValue,	//20151201 add
            Tracer_State_Setting,//20151201 add
            Logger_State_Setting,	//20151201 add

            Read_C000Value,//20160218 add
            Write_C400Value,//20160218 add
            Write_FLASH_C200,//20160218 add
            Read_C200Value,//20160218 add
            Write_C04DValue,//20160218 add
            SetRunBoot,//20160218 add
            Read_C04EValue,//20160218 add
            CheckCStatus,//20160218 add
            ClearCStatus,//20160218 add
            Read_C04F_SFC,//20160218 add
            Write_C404,//20160218 add
            Write_C402,//20160218 add
            Write_C401,//20160218 add
            CPLDMatch,//20160218 add
            SFCReadLog,//20160218 add
            ControllerCommunication_Cmd,//20160218 add

            SetRstBreakpoint,//20160315 add
            DebugToNextBreakpoint,//20160315 add
            DebugToStepOver,//20160315 add
            DebugToStepInto,//20160315 add
            StartContinueRun,//20160315 add
            StopDebug,//201603015 add
            OnLineEditSendChange_Prepare,//20160323 add
            OnLineEditSendChange,//20160323 add
            OnLineEditSendChange_Start,//20160323 add
            OnLineEditSendChange_OK,//20160323 add

            Tracer_Download_ExtMon2,//20151201 add
            SetM8251Flag,//20160601 add

            CheckSubroutineIsFinished,//20160601 add

            SetPLC_FstScan,//20160817 add

            CheckNewM8313Flag,
            ReadLogSeState,	//20160818 add
            Download_Password_Temp,//20160823 add
            WaitStartNewLog,//20160831 add

            CheckNewBit,//20161103 add
            ResetNewBit,//20161103 add

            PreparingToForce,//20161110 add
            ForceProcess,//20161110 add
            ReleaseForce,//20161110 add

            CANopen_SCAN, 
            CANopen_Download,
            PrepareDownload,
            CANopen_DownloadPart1,
            CANopen_DownloadPart2,
            CANopen_DownloadPart3,
            CANopen_Online,
            Default,
            SendSDO,
            GetWokingMode,
            SetWorkingMode,
            Write_N102,
            Write_N111,
            DownloadParamBackup,
            Write_N110,
            Write_N107,
            GetCpuCount,
            Read_N110,
            Write_N109,
            DownloadParamBackupRestart,
            PrepareDownloadParamBackup,
            CheckChecksum,
        }

        #region "/*-- Main Action & Sub Action Process --*/"

        /// <summary>
        /// 檢查下一個工作
        /// </summary>
        private void CheckNextMainAction()
        {
            // When the queue is empty, no job is started. The else branch then restarts monitoring
            // and hardware online mode, when they apply.
            if (getScheduleListSize() > 0)
            {
                CurrentMainAct = (MainAction)getFirstActionFromScheduleList();

                // A zero at the head of the queue is left there rather than removed. The step is
                // reset to Sub_NoAction and CheckMainAction is called to look for work again.
                if (CurrentMainAct != MainAction.Main_NoAction)
                {
                    // The job is removed from the queue before it runs, so the same entry cannot
                    // be started a second time.
                    RemoveFirstActionFromScheduleList();

                    switch (CurrentMainAct)
                    {
                        #region "/*-- case MainAction  --*/"
                        // Most jobs begin at Sub_Initial, and their dispatch_ method decides the
                        // steps that follow. Only the cases below that name a different step skip
                        // that common entry point.
                        case MainAction.Control_EMBU_Read:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_RunAct:
                            CurrentSubAct = SubAction.SetPLCRun;
                            break;
                        case MainAction.Control_StopAct:
                            CurrentSubAct = SubAction.SetPLCStop;
                            break;
                        case MainAction.Control_EIPSignalAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadDeviceStatusAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_InfoAct: //20120804 add

                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadLogAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ClearLogAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_MonitorAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_CompareChecksumAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_WriteFileRegisterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadFileRegisterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        // A rising trigger starts by pulling the register low so that the later
                        // pull high makes a 0-to-1 edge. The falling trigger below does the
                        // reverse.
                        case MainAction.Control_RegisterRisingTriggerAct:
                            {
                                CurrentSubAct = SubAction.PullLow;
                            }
                            break;

                        case MainAction.Control_RegisterFallingTriggerAct:
                            CurrentSubAct = SubAction.PullHigh;
                            break;

                        //20130429 add
                        case MainAction.Control_SetValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_SetValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_GetValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_GetValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_SetBitValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_SetBitValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_GetBitValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_GetBitValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_ForceSetResetBit:
                            CurrentSubAct = SubAction.Sub_Initial;                            
                            break;

                        case MainAction.Control_ForceAllBit:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        
                        case MainAction.Control_GetForceTable:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;					
                        #endregion
                            
                        #region "/*-- case MainAction  IOModulScan CPU Option --*/"
                        case MainAction.Control_IOModuleScanAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_DownloadCPUParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_UploadPLCParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_DownloadModuleSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_UploadModuleSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_DownloadModuleSettingEIPAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;                        

                        case MainAction.Control_UploadModuleSettingEIPAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        #endregion

                        #region "/*-- case MainAction  HW ONLINE MODE --*/"
                        case MainAction.Control_HwOnlineModeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_ResetPLCModeAct:
                            {
                                CurrentSubAct = SubAction.Sub_Initial;
                            }
                            break;

                        case MainAction.Control_CleanProgramAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_PasswordSetAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_PasswordChangeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_PasswordCancelAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_PasswordCompareAct:     //20100923 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_AskPositionPasswordAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_IDSetAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_IDCancelAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_IDCompareAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Control_ReadTimeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case ASCommProcessMgr.MainAction.Control_SetTimeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;
                        #endregion
                            
                        #region "/*-- case MainAction  EtherCAT --*/"
                        case MainAction.Control_DownloadDataExchangeTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;
                            
                        case MainAction.Control_UploadDataExchangeTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;
                            
                        case MainAction.Control_DataExchangeTableOnlineModeAct:
							// Each DataExchangeTableOnlineMode job uses the next entry from its
							// info list, so queued jobs and list entries pair up in FIFO order. If
							// the list is empty, FirstOrDefault gives null and nothing is removed.
							asDataExTableInfo = asDataExTableInfoList.FirstOrDefault();
							if (asDataExTableInfoList.Count > 0) 
							{
								asDataExTableInfoList.RemoveAt (0);
							}
							
							CurrentSubAct = SubAction.Sub_Initial;
							break;
                        #endregion
                        
                        #region "/*-- case MainAction  Controller Logic --*/"
                        case MainAction.Control_DownloadProgramAndSourceCodeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_UploadProgramAndSourceCodeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_DownloadPositionPlanTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_UploadPositionPlanTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_DownloadEIPTagDataAct://20110803 add
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Control_StartDebug:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        // The debug commands start directly at their own step instead of at
                        // Sub_Initial.
                        case MainAction.Control_SetRstBreakPoint:
                            CurrentSubAct = SubAction.SetRstBreakpoint;
                            break;

                        case MainAction.Control_DebugToBreakPoint://20160315 add
                            CurrentSubAct = SubAction.DebugToNextBreakpoint;
                            break;

                        case MainAction.Control_DebugToStepOver://20160315 add
                            CurrentSubAct = SubAction.DebugToStepOver;
                            break;

                        case MainAction.Control_DebugToStepInto://20160315 add
                            CurrentSubAct = SubAction.DebugToStepInto;
                            break;

                        case MainAction.Control_StartContinueRun://20160315 add
                            CurrentSubAct = SubAction.StartContinueRun;
                            break;

                        case MainAction.Control_StopDebug://20160315 add
                            CurrentSubAct = SubAction.StopDebug;
                            break;    
                        #endregion
                            
                        #region "/*-- Online Edit Mode --*/"
                        case MainAction.Control_OnlineEditSendChange:
                                CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        #endregion
                            
                        #region "/*-- TRACER and LOGGER --*/"
                        case MainAction.Controller_DownloadTracerAutoModeSettingAct: //20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Controller_DownloadExtMonSettingAct: //20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.Controller_DownloadLoggerAutoModeSettingAct: //20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
							
						case MainAction.Controller_DownloadTracerTriggerModeSettingAct://20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_DownloadLoggerRecordModeSettingAct://20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_UploadTracerDeviceValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_UploadExtMonDeviceValueAct://20151201 add
							// This job starts directly at its upload step instead of at
							// Sub_Initial.
							CurrentSubAct = SubAction.Tracer_UploadExtMonDeviceValue;//20160702 mod
							break;

						case MainAction.Controller_UploadLoggerDeviceValueAct: //20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_UploadTracerTriggeredDeviceValueAct://20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_UploadLoggerTriggeredDeviceValueAct://20151201 add
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_TracerStateSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;

						case MainAction.Controller_LoggerStateSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
							break;	
                        #endregion
                            
                        #region "/*-- case MainAction  EIP_RTU HW ONLINE --*/"

                        case MainAction.EIP_RTU_IOModuleScanAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                        case MainAction.EIP_RTU_HwOnlineModeAct:
							// This works the same way as the data exchange table case. Each EIP
							// RTU hardware online job pulls the next entry from its list, and the
							// current info is null when the list is empty.
							asHwOnlineDataInfo = asHwOnlineDataInfoList.FirstOrDefault();
							if (asHwOnlineDataInfoList.Count > 0) 
							{
								asHwOnlineDataInfoList.RemoveAt (0);
							}
							
							CurrentSubAct = SubAction.Sub_Initial;
							break;
                        #endregion

                        #region "/*-- CANopen 20170906 --*/"
                        // The CANopen, working mode and parameter backup jobs each begin at their
                        // own first step.
                        case MainAction.Control_ScanAct_CANopen:
                            CurrentSubAct = SubAction.CANopen_SCAN;
                            break;

                        case MainAction.Control_DownloadDataExchangeTableAct_CANopen:
                            CurrentSubAct = SubAction.CANopen_Download;
                            break;
                        case MainAction.Control_SendSDO_CANopen:
                            CurrentSubAct = SubAction.SendSDO;
                            break;
                        case MainAction.Control_OnLine_CANopen:
                            CurrentSubAct = SubAction.CANopen_Online;
                            break;
                        case MainAction.Control_GetWorkingMode:
                            CurrentSubAct = SubAction.GetWokingMode;
                            break;
                        case MainAction.Control_SetWorkingMode:
                            CurrentSubAct = SubAction.SetWorkingMode;
                            break;
                        case MainAction.Control_DownloadParamBackup:
                            CurrentSubAct = SubAction.DownloadParamBackup;
                            break;
                        #endregion

                    }

                    // Main-action checking is stopped before the first step runs, so no second job
                    // can be started while this one is in progress.
                    StopCheckMainAction();

                    RunSubAction();
                }
                else
                {
                    CurrentSubAct = SubAction.Sub_NoAction;

                    CheckMainAction();
                }
            }
            else
            {
                // The queue is idle here, so monitoring is started again once both the word scan
                // and the bit scan are finished.
                if (FinishMonitoringWordRegister == true && FinishMonitoringBitRegister == true)
                {
                    ExeControllerStartMonit(true);
                }

                // Hardware online mode is switched back on only when the last EIP RTU online entry
                // asked for it. If that entry is null, the flag is left unchanged.
                if (asHwOnlineDataInfo != null)
                {
                    if (asHwOnlineDataInfo.isStartHwOnlineMode == true)
                    {
                        ControllerHwOnlineMode = true;
                    }
                }
            }
        }

        /// <summary>
        /// Run Sub-Action
        /// </summary>
        private void Execute_NextSubAct()
        {
            #region "/*-- Execute_NextSubAct CurrentMainAct --*/"
            switch(CurrentMainAct)
            {
                case MainAction.Controller_UploadExtMonDeviceValueAct:
                    dispatch_UploadExtMonDeviceValueProcess();
                    break;
                case MainAction.Control_RunAct:
                    dispatch_ControllerRun();
                    break;
                case MainAction.Control_StopAct:
                    dispatch_ControllerStop();
                    break;
                case MainAction.Control_EIPSignalAct:
                    dispatch_ControllerEIPSignal();
                    break;
                case MainAction.Control_ReadDeviceStatusAct:
                    dispatch_ControllerReadDeviceStatus();
                    break;
                case MainAction.Control_InfoAct:
                    dispatch_ControllerInfoProcess();
                    break;
                case MainAction.Control_MonitorAct:
                    dispatch_ControllerMonitorProcess();
                    break;
                case MainAction.Control_ReadLogAct:
                    dispatch_ControllerReadLog();
                    break;
                case MainAction.Control_ClearLogAct:
                    dispatch_ControllerClearLog();
                    break;
                case MainAction.Control_CompareChecksumAct:
                    dispatch_ControllerCompareChecksumProcess();
                    break;
                case MainAction.Control_WriteFileRegisterAct:
                    dispatch_ControllerWriteFileRegisterProcess();
                    break;
                case MainAction.Control_ReadFileRegisterAct:
                    dispatch_ControllerReadFileRegisterProcess();
                    break;
                case MainAction.Control_RegisterRisingTriggerAct:
                    dispatch_ControllerRegisterRisingTriggerProcess();
                    break;
                case MainAction.Control_RegisterFallingTriggerAct:
                    dispatch_ControllerRegisterFallingTriggerProcess();
                    break;

                //20130429 add
                case MainAction.Control_SetValueAct:
                    dispatch_ControllerSetValueProcess();
                    break;

                case MainAction.Control_SetValueMethod1Act:
                    dispatch_ControllerSetValueMethod1Process();
                    break;

                case MainAction.Control_GetValueAct:
                    dispatch_ControllerGetValueProcess();
                    break;

                case MainAction.Control_GetValueMethod1Act:
                    dispatch_ControllerGetValueMethod1Process();
                    break;

                case MainAction.Control_SetBitValueAct:
                    dispatch_ControllerSetBitValueProcess();
                    break;

                case MainAction.Control_SetBitValueMethod1Act:
                    dispatch_ControllerSetBitValueMethod1Process();
                    break;

                case MainAction.Control_GetBitValueAct:
                    dispatch_ControllerGetBitValueProcess();
                    break;

                case MainAction.Control_GetBitValueMethod1Act:
                    dispatch_ControllerGetBitValueMethod1Process();
                    break;

                case MainAction.Control_ForceSetResetBit:
                    dispatch_ControllerForceSetResetBitValueProcess();
                    break;
                    
                case MainAction.Control_ForceAllBit:
                    dispatch_ControllerForceAllBitValueProcess();
                    break;
                case MainAction.Control_GetForceTable:
                    dispatch_ControllerReadForceBitTableProcess();
                    break; 
                
                case MainAction.Control_EMBU_Read:
                    dispatch_ControllerEMBU0x67Process();
                    break;

                //IOModuleScan 
                case MainAction.Control_IOModuleScanAct:
                    dispatch_ControllerIOModuleScanProcess();
                    break;

                case MainAction.Control_DownloadCPUParameterAct:
                    dispatch_ControllerDownloadCPUParameterProcess();
                    break;

                case MainAction.Control_UploadPLCParameterAct:
                    dispatch_ControllerUploadPLCParameterProcess();
                    break;

                case MainAction.Control_DownloadModuleSettingAct:
                    dispatch_ControllerDownloadModuleSettingProcess();
                    break;

                case MainAction.Control_UploadModuleSettingAct:
                    dispatch_ControllerUploadModuleSettingProcess();
                    break;

                case MainAction.Control_DownloadModuleSettingEIPAct:
                    dispatch_ControllerDownloadModuleSettingEIPProcess();
                    break;                    

                case MainAction.Control_UploadModuleSettingEIPAct:
                    dispatch_ControllerUploadModuleSettingEIPProcess();
                    break;

                //Hardware Online Mode
                case MainAction.Control_HwOnlineModeAct:
                    dispatch_ControllerHwOnlineModeProcess();
                    break;

                case MainAction.Control_ResetPLCModeAct:
                    dispatch_ControllerResetModeProcess();
                    break;

                case MainAction.Control_CleanProgramAct:
                    dispatch_ControllerProgramCleanModeProcess();
                    break;

                case MainAction.Control_PasswordSetAct:
                    dispatch_ControllerPasswordSetProcess();
                    break;

                case MainAction.Control_PasswordChangeAct:
                    dispatch_ControllerPasswordChangeProcess();
                    break;

                case MainAction.Control_PasswordCancelAct:
                    dispatch_ControllerPasswordCancelProcess();
                    break;

                case MainAction.Control_PasswordCompareAct:     //20100923 add
                    dispatch_ControllerPasswordCompareProcess();
                    break;

                case MainAction.Control_AskPositionPasswordAct:
                    dispatch_ControllerAskPositionPasswordProcess();
                    break;

                case MainAction.Control_IDSetAct:
                    dispatch_ControllerIDSetProcess();
                    break;

                case MainAction.Control_IDCancelAct:
                    dispatch_ControllerIDCancelProcess();
                    break;

                case MainAction.Control_IDCompareAct:
                    dispatch_ControllerIDCompareProcess();
                    break;

                case MainAction.Control_ReadTimeAct:
                    dispatch_ControllerReadTimeProcess();
                    break;

                case MainAction.Control_SetTimeAct:
                    dispatch_ControllerSetTimeProcess();
                    break;

                //EtherCAT Online Mode
                case MainAction.Control_DownloadDataExchangeTableAct:
                    dispatch_ControllerDownloadDataExchangeTableProcess();
                    break;

                case MainAction.Control_UploadDataExchangeTableAct:
                    dispatch_ControllerUploadDataExchangeTableProcess();
                    break;

                case MainAction.Control_DataExchangeTableOnlineModeAct:
                    dispatch_ControllerDataExchangeTableOnlineModeProcess();
                    break;

                //Download and Upload CDP and Source Code
                case MainAction.Control_DownloadProgramAndSourceCodeAct:
                    dispatch_DownloadProgramAndSourceCodeProcess();
                    break;

                case MainAction.Control_UploadProgramAndSourceCodeAct:
                    dispatch_UploadProgramAndSourceCodeProcess();
                    break;

                case MainAction.Control_DownloadPositionPlanTableAct:
                    dispatch_DownloadPositionPlanTableProcess();
                    break;

                case MainAction.Control_UploadPositionPlanTableAct:
                    dispatch_UploadPositionPlanTableProcess();
                    break;
                    
                case MainAction.Control_DownloadEIPTagDataAct://20110801-
                    dispatch_DownloadEIPTagDataProcess();
                    break;

                case MainAction.Control_StartDebug:
                    dispatch_StartDebug();
                    break;

                case MainAction.Control_SetRstBreakPoint://20160315 add
                    dispatch_SetRstBreakPoint();
                    break;

                // Breakpoint, step over, step into and continue run all share one dispatcher. That
                // dispatcher tells them apart by the step CheckNextMainAction set:
                // DebugToNextBreakpoint, DebugToStepOver, DebugToStepInto or StartContinueRun.
                case MainAction.Control_DebugToBreakPoint://20160315 add
                case MainAction.Control_DebugToStepOver://20160316 add
                case MainAction.Control_DebugToStepInto://20160316 add
                case MainAction.Control_StartContinueRun://20160316 add
                     dispatch_DebugToBreakPoint();
                     break;

                case MainAction.Control_StopDebug://20160316 add
                     dispatch_StopDebug();
                     break;    
                
                case MainAction.Control_OnlineEditSendChange:
                        dispatch_OnlineEditSendChangeProcess();
                    break;

                //TRACER and LOGGER
                case MainAction.Controller_DownloadTracerAutoModeSettingAct:
                        dispatch_DownloadTracerAutoModeSettingProcess();
                        break;

                case MainAction.Controller_DownloadExtMonSettingAct:
                        dispatch_DownloadExtMonSettingProcess();
                        break;

                case MainAction.Controller_DownloadLoggerAutoModeSettingAct:
                        dispatch_DownloadLoggerAutoModeSettingProcess();
                        break;

                case MainAction.Controller_DownloadTracerTriggerModeSettingAct:
                        dispatch_DownloadTracerTriggerModeSettingProcess();
                        break;

                case MainAction.Controller_DownloadLoggerRecordModeSettingAct:
                        dispatch_DownloadLoggerRecordModeSettingProcess();
                        break;

                case MainAction.Controller_UploadTracerDeviceValueAct:
                        dispatch_UploadTracerDeviceValueProcess();
                        break;

                case MainAction.Controller_UploadLoggerDeviceValueAct:
                        dispatch_UploadLoggerDeviceValueProcess();
                        break;

                case MainAction.Controller_UploadTracerTriggeredDeviceValueAct:
                        dispatch_UploadTracerTriggeredDeviceValueProcess();
                        break;

                case MainAction.Controller_UploadLoggerTriggeredDeviceValueAct:
                        dispatch_UploadLoggerTriggeredDeviceValueProcess();
                        break;

                case MainAction.Controller_TracerStateSettingAct:
                        dispatch_TracerStateSettingProcess();
                        break;

                case MainAction.Controller_LoggerStateSettingAct:
                        dispatch_LoggerStateSettingProcess();
                        break;

                //Scan by CANopen
                case MainAction.Control_ScanAct_CANopen:
                    dispatch_ScanByCANopen();
                    break;

                case MainAction.Control_DownloadDataExchangeTableAct_CANopen:
                    dispatch_DowndloadDataExchangeTableByCANopen();
                    break;
                case MainAction.Control_SendSDO_CANopen:
                    dispatch_SendSDO();
                    break;
                case MainAction.Control_OnLine_CANopen:
                    dispatch_Online();
                    break;
                case MainAction.Control_GetWorkingMode:
                    dispatch_GetWorkingMode();
                    break;
                case MainAction.Control_SetWorkingMode:
                    dispatch_SetWorkingMode();
                    break;
                case MainAction.Control_DownloadParamBackup:
                    dispatch_DownloadParamBackup();
                    break;

                //EIP_RTU //20160330 add
                case MainAction.EIP_RTU_IOModuleScanAct:
                    dispatch_EIP_RTU_IOModuleScanProcess();
                    break;
                case MainAction.EIP_RTU_HwOnlineModeAct:
                    dispatch_EIP_RTU_HwOnlineModeProcess();
                    break;
            }
            #endregion
        }
        #endregion
        
        //IA AS Controller Write Process
        #region "/*-- // 取得(遮罩)的暫存器內容 --*/"
        /// 輸入的資料為陣列，資料內容如下： 
        /// MBBitMode.M2_2, 2 b'10
        /// MBBitMode.M2_1, 1 b'01
        /// MBBitMode.M2_0, 0 b'00
        /// MBBitMode.M2_R3, 4 b'100
        /// MBBitMode.Inverted, 8 b'1111
        //======================================
        private byte[] GetRealRegisterCommand(int[] commandList)
        {
            // The buffer always has 1024 bytes no matter how many codes there are. More than 512
            // codes would write past its end.
            byte[] Command = new byte[1024];

            int CmdIdx = 0;

            foreach (int command in commandList)
            {
                switch (command)
                {
                    case 0:
                        Command[CmdIdx + 0] = 0x00;
                        Command[CmdIdx + 1] = 0x00;
                        break;

                    case 1:
                        Command[CmdIdx + 0] = 0x00;
                        Command[CmdIdx + 1] = 0x01;
                        break;

                    case 2:
                        Command[CmdIdx + 0] = 0x01;
                        Command[CmdIdx + 1] = 0x00;
                        break;

                    case 3:
                        Command[CmdIdx + 0] = 0x01;
                        Command[CmdIdx + 1] = 0x01;
                        break;

                    case 4:
                        Command[CmdIdx + 0] = 0xff;
                        Command[CmdIdx + 1] = 0xff;
                        break;

                    default:
                        Command[CmdIdx + 0] = 0xff;
                        Command[CmdIdx + 1] = 0xff;
                        break;
                }
                // Each code takes exactly two bytes, so the used length is commandList.Length × 2.
                CmdIdx += 2;
            }
            
            return Command;
        }
        #endregion

        #region "/*--  commm --*/"
        /// <summary>
        /// After a communication module disconnect, every queued job is dropped and the comm thread
        /// is reinitialised before listeners are told about the error. This means no old job runs
        /// once the connection is re-established.
        /// </summary>
        private void OnDisconnectCOMMGRFromCommunicationModule()
        {
            DownloadLastErrorMsg = "";
            ScheduleList.Clear();
            InitialCommThread();
            InvokeAsyncOnCommunicationErrorEvent<string>(OnDisconnectCOMMGREvent, "Disconnect COMMGR", CommErrorInformation.ErrorFromCommunicationModule);
        }

        /// <summary>
        /// A timeout only raises the error event. Unlike a disconnect, it leaves the queue and the
        /// thread as they are.
        /// </summary>
        private void OnTimeoutFromCommunicationModule()
        {
            InvokeAsyncOnCommunicationErrorEvent<string>(OnTimeOutEvent, "Time out from Device", CommErrorInformation.TimeOut);
        }
        #endregion
    }
}
#endregion
