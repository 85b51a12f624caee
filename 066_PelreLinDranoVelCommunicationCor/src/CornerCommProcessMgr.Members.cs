using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    // Members of the manager that its dispatchers use and that no file of the part declared: the
    // main-action schedule, the request handlers that queue the main actions, the system data
    // and label reads, as the sibling AS manager (065, protocol 0x42 too) holds them.
    public partial class CornerCommProcessMgr
    {
        /// <summary>
        /// function:移除排程中第一筆工作
        /// </summary>
        protected void RemoveFirstActionFromScheduleList()
        {
            // Removing from an empty schedule is a no-op rather than an error.
            if (ScheduleList.Count > 0)
            {
                ScheduleList.RemoveAt(0);
            }
        }

        protected int getScheduleListSize()
        {
            return ScheduleList.Count;
        }

        /// <summary>
        /// Returns Main_NoAction when the schedule is empty, so callers can treat that value as
        /// "nothing queued".
        /// </summary>
        private MainAction getFirstActionFromScheduleList()
        {
            if (ScheduleList.Count > 0)
            {
                return ScheduleList.First();
            }
            else
            {
                return MainAction.Main_NoAction;
            }
        }

        /// <summary>
        /// function:啟動Check Main Action執行單元
        /// </summary>
        protected void CheckMainAction()
        {
            this.ListThread_Control[(int)ThreadControlIndex.Controller_Check_NextMainAct] = true;
        }

        protected void StopCheckMainAction()
        {
            this.ListThread_Control[(int)ThreadControlIndex.Controller_Check_NextMainAct] = false;
        }

        /// <summary>
        /// function:啟動Sub Action執行單元
        /// </summary>
        protected void RunSubAction()
        {
            this.ListThread_Control[(int)ThreadControlIndex.Controller_Execute_NextSubAct] = true;
        }

        /// <summary>
        /// function:Main Action 執行命令：Run
        /// </summary>
        private void Controller_Run()
        {
            this.AddMainActionToScheduleList(MainAction.Control_RunAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Stop
        /// </summary>
        private void Controller_Stop()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StopAct);
        }

        private void Controller_EIPSignal()
        {
            this.AddMainActionToScheduleList(MainAction.Control_EIPSignalAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Read Device Status
        /// </summary>
        private void Controller_ReadDeviceStatus()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadDeviceStatusAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Information
		/// </summary>
        private void Controller_Information()
        {
            // The read of EMBU is queued ahead of the information action so it runs first.
            this.AddMainActionToScheduleList(MainAction.Control_EMBU_Read);
            this.AddMainActionToScheduleList(MainAction.Control_InfoAct);
        }

        private void Controller_ReadLog()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadLogAct);
        }

        private void Controller_ClearLog()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ClearLogAct);
        }

        private void Controller_CompareChecksum()
        {
            this.AddMainActionToScheduleList(MainAction.Control_CompareChecksumAct);
        }

        private void Controller_WriteFileRegister()
        {
            this.AddMainActionToScheduleList(MainAction.Control_WriteFileRegisterAct);            
        }

        private void Controller_ReadFileRegister()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadFileRegisterAct);            
        }

        /// <summary>
        /// function:Main Action 執行命令：Register Rising Trigger
        /// </summary>
        private void Controller_RegisterRisingTrigger()
        {
            this.AddMainActionToScheduleList(MainAction.Control_RegisterRisingTriggerAct);
        }

        private void Controller_RegisterFallingTrigger()
        {
            this.AddMainActionToScheduleList(MainAction.Control_RegisterFallingTriggerAct);
        }

        private void Controller_SetValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetValueAct);
        }

        private void Controller_SetValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetValueMethod1Act);
        }

        private void Controller_GetValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetValueAct);
        }

        private void Controller_GetValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetValueMethod1Act);
        }

        private void Controller_SetBitValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetBitValueAct);
        }

        private void Controller_SetBitValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetBitValueMethod1Act);
        }

        private void Controller_GetBitValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetBitValueAct);
        }

        private void Controller_GetBitValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetBitValueMethod1Act);
        }

        private void Controller_ForceSetResetBit()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ForceSetResetBit);
        }

        private void Controller_ForceAllBit()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ForceAllBit);
        }

        private void Controller_ReadForceCoilTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetForceTable);
        }

        private void Controller_IOModuleScan()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IOModuleScanAct);
        }

        /// <summary>
        /// Queues the EIP RTU scan; no flag in CheckMainActionStatus calls this method.
        /// </summary>
        private void RTU_IOModuleScan()
        {
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_IOModuleScanAct);
        }

        private void Controller_DownloadCPUParameter()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadCPUParameterAct);
        }

        private void Controller_UploadPLCParameter()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadPLCParameterAct);
        }

        private void Controller_DownloadModuleSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadModuleSettingAct);
        }

        private void Controller_UploadModuleSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadModuleSettingAct);
        }

        private void Controller_DownloadModuleSettingEIP()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadModuleSettingEIPAct);
        }

        private void Controller_UploadModuleSettingEIP()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadModuleSettingEIPAct);
        }

        private void Controller_HwOnlineMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_HwOnlineModeAct);
        }

        /// <summary>
        /// Queues the EIP RTU online mode action; no flag in CheckMainActionStatus calls this
        /// method.
        /// </summary>
        private void EIP_RTU_HwOnlineMode()
        {
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_HwOnlineModeAct);
        }

        private void Controller_ResetMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ResetPLCModeAct);
        }

        private void Controller_ProgramCleanMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_CleanProgramAct);
        }

        private void Controller_PasswordSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordSetAct);
        }

        private void Controller_PasswordChange()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordChangeAct);
        }

        private void Controller_PasswordCancel()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordCancelAct);
        }

        private void Controller_PasswordCompare()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordCompareAct);
        }

        private void Controller_AskPositionPassword()
        {
            this.AddMainActionToScheduleList(MainAction.Control_AskPositionPasswordAct);
        }

        private void Controller_IDSet()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDSetAct);
        }

        private void Controller_IDCancel()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDCancelAct);
        }

        private void Controller_IDComparison()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDCompareAct);
        }

        private void Controller_ReadSystemTime()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadTimeAct);
        }

        private void Controller_SetSystemTime()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetTimeAct);
        }

        private void Controller_DownloadDataExchangeTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadDataExchangeTableAct);
        }

        private void Controller_UploadDataExchangeTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadDataExchangeTableAct);
        }

        /// <summary>
        /// Queues the data exchange table online mode action; no flag in CheckMainActionStatus
        /// calls this method.
        /// </summary>
        private void Controller_DataExchangeTableOnlineMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DataExchangeTableOnlineModeAct);
        }

        private void Controller_DownloadProgram()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadProgramAndSourceCodeAct);
        }

        private void Controller_UploadProgram()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadProgramAndSourceCodeAct);
        }

        private void Controller_DownloadPositionPlanTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadPositionPlanTableAct);
        }

        private void Controller_UploadPositionPlanTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadPositionPlanTableAct);
        }

        private void Controller_DownloadEIPTagData()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadEIPTagDataAct);
        }

        private void Controller_StartDebug()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StartDebug);
        }

        private void Controller_StartContinueRun()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StartContinueRun);
        }

        private void Controller_StopDebug()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StopDebug);
        }

        private void Controller_SetRstBreakPoint()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetRstBreakPoint);
        }

        private void Controller_DebugToNextBreakPint()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToBreakPoint);
        }

        private void Controller_DebugToStepOver()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToStepOver);
        }

        private void Controller_DebugToStepInto()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToStepInto);
        }

        private void Controller_OnlineEditSendChange()
        {
            this.AddMainActionToScheduleList(MainAction.Control_OnlineEditSendChange);
        }

        private void Controller_DownloadTracerAutoModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadTracerAutoModeSettingAct);
        }

        private void Controller_DownloadLoggerAutoModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadLoggerAutoModeSettingAct);
        }

        private void Controller_DownloadTracerTriggerModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadTracerTriggerModeSettingAct);
        }

        private void Controller_DownloadLoggerRecordModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadLoggerRecordModeSettingAct);
        }

        private void Controller_UploadTracerDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadTracerDeviceValueAct);
        }

        private void Controller_UploadLoggerDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadLoggerDeviceValueAct);
        }

        private void Controller_UploadTracerTriggeredDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadTracerTriggeredDeviceValueAct);
        }

        private void Controller_UploadLoggerTriggeredDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadLoggerTriggeredDeviceValueAct);
        }

        private void Controller_TracerStateSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_TracerStateSettingAct);
        }

        private void Controller_LoggerStateSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_LoggerStateSettingAct);
        }

        private void Controller_ScanByCANopen()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ScanAct_CANopen);
        }

        private void Controller_DownloadDataExchangeTableByCANopen()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadDataExchangeTableAct_CANopen);
        }

        private void Controller_SendSDO()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SendSDO_CANopen);
        }

        private void Controller_OnlineByCANopen()
        {
            this.AddMainActionToScheduleList(MainAction.Control_OnLine_CANopen);
        }

        private void Controller_GetWorkingMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetWorkingMode);
        }

        private void Controller_SetWorkingMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetWorkingMode);
        }

        private void Control_DownloadParamBackup()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadParamBackup);
        }
    
        /// <summary>
        /// Actions are appended in call order, so the schedule runs them first in, first out.
        /// </summary>
        private void AddMainActionToScheduleList(MainAction ActionItem)
        {
            ScheduleList.Add(ActionItem);
        }

        /// <summary>
        /// A timeout only raises the error event. Unlike a disconnect, it leaves the queue and the
        /// thread as they are.
        /// </summary>
        private void OnTimeoutFromCommunicationModule()
        {
            InvokeAsyncOnCommunicationErrorEvent<string>(OnTimeOutEvent, "Time out from Device", CommErrorInformation.TimeOut);
        }

        /// <summary>
        /// Reads the system data (0x4229) into a new CornerSystemInformation; false when the
        /// controller does not answer.
        /// </summary>
        private bool TryParseSystemInformation(out CornerSystemInformation systemInformation)
        {
            systemInformation = null;
            byte[] recv;
            if (!asCommunication.Send4229Func(SlaveID, out recv) || recv == null)
            {
                return false;
            }
            var response = recv.ToStructure<SystemDataReadResponse>(BitConverter.IsLittleEndian);
            systemInformation = new CornerSystemInformation(response);
            systemInformation.UnPack();
            return true;
        }

        /// <summary>
        /// Creates the monitor and force tables, or empties them.
        /// </summary>
        private void InitialDictionary()
        {
            if (MonitorWordDictionary == null)
            {
                MonitorWordDictionary = new Dictionary<string, WordRegisterEntry>();
            }
            else
            {
                MonitorWordDictionary.Clear();
            }
            if (MonitorBitDictionary == null)
            {
                MonitorBitDictionary = new Dictionary<string, BitRegisterEntry>();
            }
            else
            {
                MonitorBitDictionary.Clear();
            }
            if (ForceTableDictionary == null)
            {
                ForceTableDictionary = new Dictionary<string, bool>();
            }
            else
            {
                ForceTableDictionary.Clear();
            }
        }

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
    
        private void Monitor()
        {
            this.AddMainActionToScheduleList(MainAction.Control_MonitorAct);
        }

        private void Controller_TableInitialStatus()
        {
            this.AddMainActionToScheduleList(MainAction.Control_TableInitialStatusAct);
        }

        private void Controller_LabelNameCheck()
        {
            this.AddMainActionToScheduleList(MainAction.Control_LabelNameAct);
        }

        private void Controller_HwOnlineCheck()
        {
            this.AddMainActionToScheduleList(MainAction.Control_HwOnlineCheckAct);
        }

        private void Controller_DownloadInitialTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadInitialTable);
        }

        private void Controller_DebugQueryAllTask()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugQueryAllTask);
        }

        private void Controller_DebugToStepOut()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToStepOut);
        }

        private void Controller_StopContinueRun()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StopContinueRun);
        }

        private void Controller_SendParamSDO()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SendParamSDO_CANopen);
        }

        private void Control_GetResultDownloadParamBackupFile()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetResultDownloadParamBackupFile);
        }

        private void RTU_UploadParameter()
        {
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_UploadParameterAct);
        }

        private void RTU_DownloadParameter()
        {
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_DownloadParameterAct);
        }
    
        /// <summary>
        /// Ends the running main action and every queued one with their failure steps, so each
        /// waiting caller gets its finish event (as the VFD manager of 070 does).
        /// </summary>
        private void SendErrorEventToAllSubscriper()
        {
            if (CurrentMainAct != MainAction.Main_NoAction)
            {
                CurrentSubAct = SubAction.Failure;
                Execute_NextSubAct();
            }
            CheckPreExecuteStatus();
            while (getScheduleListSize() > 0)
            {
                CheckNextMainAction(true);
                Execute_NextSubAct();
            }
        }

        /// <summary>
        /// The communication manager is connected again: the link and the queue are kept as they
        /// are, as the AS manager does on this event.
        /// </summary>
        private void OnConnectCOMMGRFromCommunicationModule()
        {
        }
    
        /// <summary>
        /// The area and the length of the PLC label (16 words from 0x400 of the parameter area
        /// 0xFFFF), read with 0x4221, as for the AS series.
        /// </summary>
        private const ushort PLC_LABEL_AREA = 0xFFFF;
        private const uint PLC_LABEL_ADDRESS = 0x0400;
        private const ushort PLC_LABEL_WORDS = 16;

        /// <summary>
        /// Reads the PLC label (0x4221 of its parameter area): the ASCII text up to the first zero.
        /// </summary>
        private bool TryParsePlcLabelName(out string plcLabelName)
        {
            plcLabelName = null;
            var request = new ParameterReadRequest
            {
                parameterAreaCode = PLC_LABEL_AREA,
                beginningWord = PLC_LABEL_ADDRESS,
                noOfWords = PLC_LABEL_WORDS,
            };
            byte[] recv;
            if (!asCommunication.Send4221Func(SlaveID, request.ToByteArray(BitConverter.IsLittleEndian), out recv) || recv == null)
            {
                return false;
            }
            var label = new ParameterReadResponse().UnpackData(recv).Item2;
            var text = Encoding.ASCII.GetString(label);
            int end = text.IndexOf('\0');
            plcLabelName = end >= 0 ? text.Substring(0, end) : text;
            return true;
        }

        /// <summary>
        /// Sends the next chunk of the source of an online edit (0x4212 sub-command 00 01), as
        /// WriteToPLC does for a download, and moves on to Download_Send0003_SC after the last.
        /// </summary>
        private void WriteToPLCOnlineEdit()
        {
            byte[] vRecvData;
            int totalSize = OnlineEditSendChangeOption.PrjSourceCodeSize;
            byte[] sbuffer = new byte[DLCodeSize + 10];
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;
            sbuffer[3] = 1;
            byte[] value = BitConverter.GetBytes(DLStartPos);
            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];
            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];
            if (totalSize == 0)
            {
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }
            Array.Copy(OnlineEditSendChangeOption.PrjSourceCode, DLStartPos, sbuffer, 10, DLCodeSize);
            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DLStartPos += DLCodeSize;
                InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, totalSize);
                if (totalSize - DLStartPos == 0)
                {
                    CurrentSubAct = SubAction.Download_Send0003_SC;
                }
                else
                {
                    CurrentSubAct = SubAction.Download_SourceCode;
                    DLCodeSize = Math.Min(AS_DL_MAX_SIZE, totalSize - DLStartPos);
                }
            }
            else
            {
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
        }
    
        /// <summary>
        /// Reads the CPU parameters of parameterDataInfo from the controller (0x4221 of the area
        /// 0xFFFF) into their RawData, neighbouring parameters merged into one request as the
        /// controller upload does; progress reports the device, whether the read went through,
        /// the address and the number of parameters of each request. False with "0200.0007" at
        /// the first request that gets no answer.
        /// </summary>
        private bool RunReadParameter(ParameterDataInfo parameterDataInfo, Action<object, bool, int, int> progress, out string message)
        {
            message = string.Empty;
            int total = parameterDataInfo.CPUParameterList.Count;
            for (int first = 0; first < total; first++)
            {
                int address = parameterDataInfo.CPUParameterList[first].ModbusAddress;
                int paraNums = 1;
                int noOfBytes = parameterDataInfo.CPUParameterList[first].ValueTypeSize;
                int last = first;
                while (last + 1 < total)
                {
                    var current = parameterDataInfo.CPUParameterList[last];
                    var next = parameterDataInfo.CPUParameterList[last + 1];
                    if (current.ModbusAddress + current.ValueTypeSize / 2 != next.ModbusAddress || noOfBytes + next.ValueTypeSize > CornerDataExTableInfo.FRAGMENT_DATA_LENGTH)
                    {
                        break;
                    }
                    noOfBytes += next.ValueTypeSize;
                    paraNums++;
                    last++;
                }
                var request = new ParameterReadRequest
                {
                    parameterAreaCode = 0xFFFF,
                    beginningWord = (uint)address,
                    noOfWords = Convert.ToUInt16(noOfBytes / 2),
                };
                byte[] recv;
                if (!asCommunication.Send4221Func(SlaveID, request.ToByteArray(BitConverter.IsLittleEndian), out recv))
                {
                    progress?.Invoke(parameterDataInfo.DeviceID, false, address, paraNums);
                    message = "0200.0007";
                    return false;
                }
                progress?.Invoke(parameterDataInfo.DeviceID, true, address, paraNums);
                byte[] response = new ParameterReadResponse().UnpackData(recv).Item2;
                int allocated = 0;
                for (int i = first; i <= last; i++)
                {
                    int read = Math.Min(parameterDataInfo.CPUParameterList[i].ValueTypeSize, response.Length - allocated);
                    parameterDataInfo.CPUParameterList[i].RawData = new byte[read];
                    Buffer.BlockCopy(response, allocated, parameterDataInfo.CPUParameterList[i].RawData, 0, read);
                    allocated += read;
                }
                first = last;
            }
            return true;
        }
    }
}
