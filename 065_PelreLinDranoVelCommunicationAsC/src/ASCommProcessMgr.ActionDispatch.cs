/*
 * Runs this controller's command queue as a two-level state machine. CheckNextMainAction reads the
 * head of the schedule list and removes it. It then picks the first sub-action for that main
 * action, stops main-action checking and starts the sub-action. Execute_NextSubAct then routes
 * CurrentMainAct to its dispatch_ handler. CurrentMainAct, CurrentSubAct and the info objects
 * taken from asDataExTableInfoList and asHwOnlineDataInfoList are the state shared by the two
 * steps and the handlers. When the schedule is empty, the manager may instead restart monitoring
 * and raise the hardware-online flag, and two handlers report disconnects and timeouts as error
 * events.
 */
using System;
using System.Linq;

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

        #region "/*-- Main Action & Sub Action Process --*/"

        /// <summary>
        /// 檢查下一個工作
        /// </summary>
        private void CheckNextMainAction()
        {
            // With entries in the schedule, the head is examined. With an empty schedule, the idle
            // branch below runs instead. That branch is the only place in this method that calls
            // ExeControllerStartMonit or sets ControllerHwOnlineMode.
            if (getScheduleListSize() > 0)
            {
                // The head is read before it is removed, so only a real action is consumed. An
                // entry equal to Main_NoAction is left at the head, and the else branch further
                // down runs instead.
                CurrentMainAct = getFirstActionFromScheduleList();

                if (CurrentMainAct != MainAction.Main_NoAction)
                {
                    // The entry is removed before the switch and before RunSubAction. A later call
                    // to this method therefore sees the next scheduled action, not the one that is
                    // now starting.
                    RemoveFirstActionFromScheduleList();

                    // Picks the sub-action each main action starts from. Most start at
                    // Sub_Initial. Run, stop, the two register triggers, the debugger commands
                    // after start-debug, the ExtMon upload and the CANopen group each start at a
                    // named sub-action. There is no default case, so a main action missing from
                    // this switch keeps whatever CurrentSubAct held from the previous action.
                    switch (CurrentMainAct)
                    {
                        #region "/*-- case MainAction  --*/"
                        case MainAction.Control_EMBU_Read:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_RunAct:
                            // Run and stop skip Sub_Initial and begin directly at the sub-action
                            // that sets the PLC state. For example, Control_StopAct starts at
                            // SetPLCStop rather than passing through an initial step.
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

                        case MainAction.Control_RegisterRisingTriggerAct:
                            {
                                // The rising trigger starts at PullLow and the falling trigger at
                                // PullHigh. Each therefore begins at the level opposite to the
                                // edge in its name, while every other action in this region starts
                                // at Sub_Initial.
                                CurrentSubAct = SubAction.PullLow;
                            }
                            break;

                        case MainAction.Control_RegisterFallingTriggerAct:
                            CurrentSubAct = SubAction.PullHigh;
                            break;

                        //20130429 add
                        case MainAction.Control_SetValueAct:
                            // The plain and Method1 variants of set value, get value, set bit and
                            // get bit all start at Sub_Initial. Here they differ only in which
                            // dispatch_ handler Execute_NextSubAct later calls for them.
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
                        // IO module scan, CPU parameter download, PLC parameter upload and the
                        // module setting transfers, including the EIP variants, all start at
                        // Sub_Initial. No extra state is prepared for them here.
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
                        // Hardware online mode, reset, clean program, the password and ID actions
                        // and the time actions all start at Sub_Initial. No info entry is taken
                        // for them, unlike the data exchange and EIP_RTU online modes.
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
							// Each dispatched online-mode action consumes one entry from the front
							// of asDataExTableInfoList. On an empty list, FirstOrDefault returns
							// the type's default value. The Count check keeps RemoveAt(0) from
							// throwing ArgumentOutOfRangeException in that case, so the action
							// still starts with asDataExTableInfo at its default.
							asDataExTableInfo = asDataExTableInfoList.FirstOrDefault();
							if (asDataExTableInfoList.Count > 0) 
							{
								asDataExTableInfoList.RemoveAt (0);
							}
							
							CurrentSubAct = SubAction.Sub_Initial;
							break;
                        #endregion
                        
                        #region "/*-- case MainAction  Controller Logic --*/"
                        // Program and source code transfer, position plan table transfer, EIP tag
                        // data download and start-debug all begin at Sub_Initial. The debugger
                        // commands that follow do not.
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

                        case MainAction.Control_SetRstBreakPoint:
                            // Each debugger command after Control_StartDebug gets its own starting
                            // sub-action. Execute_NextSubAct sends four of them (next breakpoint,
                            // step over, step into, continue run) to the same handler. Within this
                            // file, this starting sub-action is the only thing that tells those
                            // four apart.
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
                        // The tracer and logger setting downloads and the state-setting actions
                        // start at Sub_Initial. This includes the ExtMon setting download.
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
							// Among the tracer and logger actions, only the ExtMon device value
							// upload starts at a named sub-action, Tracer_UploadExtMonDeviceValue.
							// The tracer, logger and triggered uploads all start at Sub_Initial.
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
							// Uses the same front-of-list consumption as the data exchange online
							// mode: each EIP_RTU_HwOnlineModeAct takes and removes one entry. An
							// empty list leaves asHwOnlineDataInfo at its default. The value
							// assigned here is also what the idle branch below reads to decide
							// whether to set ControllerHwOnlineMode.
							asHwOnlineDataInfo = asHwOnlineDataInfoList.FirstOrDefault();
							if (asHwOnlineDataInfoList.Count > 0) 
							{
								asHwOnlineDataInfoList.RemoveAt (0);
							}
							
							CurrentSubAct = SubAction.Sub_Initial;
							break;
                        #endregion

                        #region "/*-- CANopen 20170906 --*/"
                        // The CANopen scan, download, SDO and online actions, working-mode get and
                        // set, and parameter backup download each start at their own named
                        // sub-action instead of Sub_Initial.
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

                    // StopCheckMainAction runs only after both CurrentMainAct and CurrentSubAct
                    // are set, and before RunSubAction. The first sub-action therefore runs with
                    // main-action checking already stopped.
                    StopCheckMainAction();

                    RunSubAction();
                }
                else
                {
                    // A Main_NoAction head is not removed from the schedule. The sub-action is
                    // reset to Sub_NoAction and CheckMainAction is called, leaving the schedule
                    // unchanged.
                    CurrentSubAct = SubAction.Sub_NoAction;

                    CheckMainAction();
                }
            }
            else
            {
                // Monitoring restarts only when the schedule is empty and both the word and bit
                // register monitoring flags are true. If either flag is false, nothing is started
                // on this pass.
                if (FinishMonitoringWordRegister == true && FinishMonitoringBitRegister == true)
                {
                    ExeControllerStartMonit(true);
                }

                // The null check covers two cases: no EIP_RTU hardware online action has assigned
                // asHwOnlineDataInfo, or its list was empty. This branch only sets
                // ControllerHwOnlineMode to true. It leaves the flag as it was when
                // isStartHwOnlineMode is false.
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
            // Routes CurrentMainAct, as chosen by CheckNextMainAction, to its dispatch_ handler. A
            // main action with no case here, such as Main_NoAction, makes this method do nothing.
            // Each handler is paired with the starting sub-action set for the same main action in
            // CheckNextMainAction.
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
                    // Each plain and Method1 variant has its own handler here, even though all of
                    // them share Sub_Initial as their starting sub-action.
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
                    // Module scan and the parameter and module setting transfers map one-to-one
                    // onto their handlers. Their EIP variants have separate handlers.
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
                    // Hardware online, reset, clean program, password, ID and time actions each go
                    // to a dedicated handler. None of them relies on an info entry taken from a
                    // list.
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
                    // When this action was taken from the schedule, asDataExTableInfo was set from
                    // the front of its list. During this run it holds that entry, or the default
                    // value if the list was empty.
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

                // These four debug commands share dispatch_DebugToBreakPoint. What separates them
                // is the starting sub-action set in CheckNextMainAction: DebugToNextBreakpoint,
                // DebugToStepOver, DebugToStepInto or StartContinueRun.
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
                        // The tracer and logger actions each map one-to-one onto a handler. The
                        // ExtMon upload is routed at the top of this switch.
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
                    // The CANopen group and the working-mode and parameter backup actions each
                    // have a dedicated handler. Each pairs with the named starting sub-action
                    // chosen for it in CheckNextMainAction.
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
                    // asHwOnlineDataInfo was taken from the front of asHwOnlineDataInfoList when
                    // this action was scheduled. The idle branch of CheckNextMainAction reads the
                    // same object later.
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
            // The output buffer is always 1024 bytes, whatever the input length. Each code fills
            // two bytes, so up to 512 codes fit, and a 513th would index past the end and throw
            // IndexOutOfRangeException. Bytes after the last written pair stay zero, so callers
            // need commandList.Length to know how many pairs are meaningful.
            byte[] Command = new byte[1024];

            // CmdIdx is the byte offset of the next pair. After n codes it equals 2n.
            int CmdIdx = 0;

            // A null commandList throws at the foreach. An empty one returns the buffer with every
            // byte zero.
            foreach (int command in commandList)
            {
                // Codes 0 to 3 become two bytes holding their two bits, high bit first: 2 (b'10)
                // gives 0x01, 0x00 and 1 (b'01) gives 0x00, 0x01. For example, {2, 0, 8} produces
                // 01 00 00 00 FF FF followed by zeros.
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
                        // Code 4 writes 0xFF, 0xFF. The default branch writes the same pair, so 8
                        // (listed above as Inverted), negative numbers and any other value cannot
                        // be told apart from 4 in the output.
                        Command[CmdIdx + 0] = 0xff;
                        Command[CmdIdx + 1] = 0xff;
                        break;

                    default:
                        Command[CmdIdx + 0] = 0xff;
                        Command[CmdIdx + 1] = 0xff;
                        break;
                }
                // Every branch writes exactly two bytes, so the offset advances by two per code
                // whichever case ran.
                CmdIdx += 2;
            }
            
            return Command;
        }
        #endregion

        #region "/*--  commm --*/"
        private void OnDisconnectCOMMGRFromCommunicationModule()
        {
            // On disconnect, these steps run in this order: clear the last download error message,
            // drop every entry in ScheduleList, reinitialize the communication thread, then raise
            // the error event.
            DownloadLastErrorMsg = "";
            // Clearing happens before InitialCommThread. Actions queued before the disconnect are
            // therefore already gone from ScheduleList when the thread is reinitialized.
            ScheduleList.Clear();
            InitialCommThread();
            // The event is raised through the async helper. It carries the text "Disconnect
            // COMMGR" and the ErrorFromCommunicationModule category.
            InvokeAsyncOnCommunicationErrorEvent<string>(OnDisconnectCOMMGREvent, "Disconnect COMMGR", CommErrorInformation.ErrorFromCommunicationModule);
        }

        private void OnTimeoutFromCommunicationModule()
        {
            // Unlike a disconnect, a timeout leaves the schedule, the error message and the
            // communication thread as they are. It only raises OnTimeOutEvent with the TimeOut
            // category.
            InvokeAsyncOnCommunicationErrorEvent<string>(OnTimeOutEvent, "Time out from Device", CommErrorInformation.TimeOut);
        }
        #endregion
    }
}
#endregion
