/*
 * Handles two kinds of work for the Corner PLC link: public Exe methods that record a request, and
 * private dispatch_ methods that carry requests out. Most Exe methods store their arguments on a
 * helper object or a list and raise a flag; they do no communication themselves. Each dispatch_
 * method is a state machine switched on CurrentSubAct. A working step does one exchange with the
 * PLC or one check, sets the next sub-action and calls RunSubAction. A terminal step (Success,
 * Failure or no-action) reports through InvokeAsyncOnFinishEvent and calls CheckMainAction. The
 * shared fields (SystemData, errChecksum, exceptionCode, CommunicationMsg, parameter lists) carry
 * data from one sub-action to the next.
 */
namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    using PelreLin.DranoVel.Communication.Commgr;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.CommProcessUtility;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.Tunnel.Corner;
    using PelreLin.DranoVel.ErrorCodeDefinition;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Diagnostics;
    using PelreLin.DranoVel.Product.DescriptionFile;

    /// <summary>
    /// 與 HE PLC 進行命令交握，使用 Corner 專屬命令。
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region "Process"

        /// <summary>
        /// Calls CancelScan on the CANopen manager at once instead of raising a flag as most Exe
        /// methods here do.
        /// </summary>
        public override void ExeCancelScanByCANopen()
        {
            this.CANopenCommMgr.CancelScan();
        }

        /// <summary>
        /// Returns the CANopen manager's current flag and keeps no copy of it.
        /// </summary>
        public override bool IsScanRunning()
        {
            return this.CANopenCommMgr.IsScanRunning;
        }

        /// <summary>
        /// Puts the network on the CANopen manager and raises the download flag. The transfer
        /// itself does not happen in this call.
        /// </summary>
        public override void ExeDownloadDataExchangeTableByCANopen(CommProcessMgr.CANopenNetwork network)
        {
            this.DownloadDataExchangeTableByCANopen = true;
            this.CANopenCommMgr.DownloadingNetInfo = network;
        }

        /// <summary>
        /// The message is stored on the CANopen manager before SendSDO is raised, so the message is
        /// in place by the time the flag is set.
        /// </summary>
        public override void ExeSendSDO(ref CommProcessMgr.SDO message)
        {
            this.CANopenCommMgr.SdoMsg = message;
            this.SendSDO = true;
        }

        /// <summary>
        /// Queues requests instead of overwriting them. Each call appends a new SDO built from the
        /// argument and adds one to the pending count, so three calls before processing leave three
        /// entries and a count raised by three.
        /// </summary>
        public override void ExeSendParamSDO(ref CommProcessMgr.SDO parameter)
        {
            this.SdoParamMsgList.Add(new CommProcessMgr.SDO(parameter));
            this.SendParamSDO = true;
            this.SdoParamCountGoingToBeExecuted++;
        }

        public override void ExeOnlineByCANopen()
        {
            this.OnlineByCANopen = true;
        }

        public override void ExeGetWorkingMode()
        {
            this.GetWorkingMode = true;
        }

        /// <summary>
        /// When CANopenCommMgr is null, the mode and master are dropped, but SetWorkingMode is
        /// still raised.
        /// </summary>
        public override void ExeSetWorkingMode(PelreLin.DranoVel.Product.DescriptionFile.WorkingMode mode, CommProcessMgr.CANopenMaster master)
        {
            if (this.CANopenCommMgr != null)
            {
                this.CANopenCommMgr.WorkMode = mode;
                this.CANopenCommMgr.TargetMaster = master;
            }
            this.SetWorkingMode = true;
        }

        /// <summary>
        /// The request is held by ParamBackupProcessMgr, and the flag tells the processing side
        /// that a backup download is waiting.
        /// </summary>
        public override void ExeDownloadParameterBackup(PelreLin.DranoVel.Communication.CommProcessUtility.Structure.DownloadParameterBackupFileRequest request)
        {
            this.ParamBackupProcessMgr.Request = request;
            this.DownloadParamBackup = true;
        }

        public override void ExeGetResultDownloadParamBackupFile()
        {
            this.GetResultDownloadParamBackupFile = true;
        }

        /// <summary>
        /// Order matters here: subscribers get their error events first, then the communication
        /// thread is re-initialised, and only then is success reported with an empty string.
        /// </summary>
        public override void ExeStopAllCommunicationFunction()
        {
            this.SendErrorEventToAllSubscriper();
            this.InitialCommThread();
            this.InvokeAsyncOnFinishEvent<string>(this.OnStopAllCommunicationFunction, "", ResultStatus.Success);
        }

        #endregion

        /// <summary>
        /// Sub_Initial moves straight to Sub_NoAction and runs again. The no-action branch only
        /// returns to polling, so this flow touches no device and raises no finish event.
        /// </summary>
        private void dispatch_ControllerEMBU0x67Process()
        {
            switch (CurrentSubAct)
            {
                #region Sub_Initial
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;
                    this.RunSubAction();
                    return;
                #endregion [Sub_Initial]

                #region No Action
                case SubAction.Sub_NoAction:
                default:
                    #region Polling Action
                    CheckMainAction();
                    return;
                    #endregion
                    #endregion
            }
        }

        /// <summary>
        /// 讀取 CPU EIP Signal，根據結果設定相關事件及方法後執行
        /// </summary>
        private void dispatch_ControllerEIPSignal()
        {
            // The whole Modbus read happens in one pass of Sub_Initial. The Failure and no-action
            // branches only report or go back to polling.
            switch (CurrentSubAct)
            {
                #region [Fail]
                // On Failure, subscribers get the default NS and MS values together with
                // ResultStatus.Failure, so those values carry no device data.
                case SubAction.Failure:
                    #region Parameter Initial
                    PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType nsStatus = default(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType);
                    PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType msStatus = default(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType);
                    #endregion [Parameter Initial]

                    this.InvokeAsyncOnFinishEvent<PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType, PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType>(this.OnFinishGetEIPSignalEvent, nsStatus, msStatus, ResultStatus.Failure);
                    CheckMainAction();
                    return;
                #endregion [Fail]

                #region [Sub_Initial]
                case SubAction.Sub_Initial:
                    // Set before the read, so the sub-action left after this step is Sub_NoAction
                    // however the read ends.
                    CurrentSubAct = SubAction.Sub_NoAction;

                    #region Parameter Initial
                    byte[] status = null;
                    PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType nsStatus2 = default(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType);
                    PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType msStatus2 = default(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType);
                    #endregion [Parameter Initial]

                    #region Read CPU EIP Signal
                    // On success the two status bytes become enum values through Enum.ToObject,
                    // which also accepts numbers that are not named members. On failure the
                    // default values are sent with ResultStatus.Failure.
                    if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryReadDeviceStatus(
                        7, 1, out status, out byte exceptionCode))
                    {// Read CPU EIP Signal successfully
                        // The NS state is taken from status[0] and the MS state from status[1].
                        // The read asks for a length of 1, yet the code reaches index
                        // 1, so the reply has to be at least two bytes long.
                        nsStatus2 = (PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType)Enum.ToObject(typeof(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType), status[0]);
                        msStatus2 = (PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType)Enum.ToObject(typeof(PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType), status[1]);

                        this.InvokeAsyncOnFinishEvent<PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType, PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType>(this.OnFinishGetEIPSignalEvent, nsStatus2, msStatus2, ResultStatus.Success);
                    }
                    else
                    {// Fail to read CPU EIP Signal 
                        this.InvokeAsyncOnFinishEvent<PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPNSStatusType, PelreLin.DranoVel.Communication.Protocol.QipLib.EtherNetIPMSStatusType>(this.OnFinishGetEIPSignalEvent, nsStatus2, msStatus2, ResultStatus.Failure);
                    }
                    #endregion [Read CPYU EIP Signal]

                    CheckMainAction();
                    return;
                #endregion [Sub_Initial]

                #region No Action
                case SubAction.Sub_NoAction:
                default:
                    #region Polling Action
                    CheckMainAction();
                    return;
                    #endregion
                    #endregion
            }
        }

        private void dispatch_ControllerReadDeviceStatus()
        {
            // Sub_Initial reads the status block and reports CPU state, alarm, system error and
            // two combined 32-bit values in one event. Failure reports all-default values.
            switch (CurrentSubAct)
            {
                // Failure publishes a default CPUStatus, false flags and zero voltages, so
                // subscribers must go by the ResultStatus and not by these values.
                case SubAction.Failure:
                    #region Parameter Initial
                    PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus cpuStateFail = default(PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus);
                    bool isCpuAlarmOnFail = false;
                    bool isCpuSystemErrorOnFail = false;
                    long reggieBatteryVoltageFail = 0;
                    long ssd01BatteryVoltageFail = 0;
                    #endregion [Parameter Initial]

                    #region Fail
                    this.InvokeAsyncOnFinishEvent<PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus, bool, bool, long, long>(this.OnFinishReadDeviceStatusEvent,
                                                cpuStateFail, isCpuAlarmOnFail, isCpuSystemErrorOnFail, reggieBatteryVoltageFail, ssd01BatteryVoltageFail, ResultStatus.Failure);
                    #endregion [Fail]

                    CheckMainAction();
                    return;

                #region [Sub_Initial]
                case SubAction.Sub_Initial:
                    #region Parameter Initial
                    PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus cpuState = default(PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus);
                    bool isCpuAlarmOn = false;
                    bool isCpuSystemErrorOn = false;
                    long reggieBatteryVoltage = 0;
                    long ssd01BatteryVoltage = 0;
                    #endregion [Parameter Initial]

                    #region Read CPU EIP Signal
                    // The reply must hold at least 12 bytes, because the last 16-bit read starts
                    // at byte offset 10.
                    if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryReadDeviceStatus(0, 6, out byte[] devStatus, out byte exceptionCode))
                    {// Read CPU EIP Signal successfully
                        // BitConverter reads the word in the host's byte order. Only bits 0 to 2
                        // are tested. For example DiagStatus 0x05 gives RUN, no alarm and a system
                        // error.
                        Int16 DiagStatus = BitConverter.ToInt16(devStatus, 0);

                        if ((DiagStatus & 0x01) == 0x01)
                        {
                            // CPU state is set only when bit 0 is on. Otherwise it stays at the
                            // default CPUStatus value.
                            cpuState = PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus.RUN;
                        }

                        if ((DiagStatus & 0x02) == 0x02)
                        {
                            isCpuAlarmOn = true;
                        }

                        if ((DiagStatus & 0x04) == 0x04)
                        {
                            isCpuSystemErrorOn = true;
                        }

                        // The words at byte offsets 4 and 6 are joined as high and low halves. For
                        // example D40 = 1 and D41 = 2 give 1 * 65536 + 2 = 65538. Bytes 2 and 3
                        // are not read.
                        Int32 D40 = BitConverter.ToInt16(devStatus, 4);
                        Int32 D41 = BitConverter.ToInt16(devStatus, 6);
                        reggieBatteryVoltage = D40 * 65536L + D41;

                        // The words at byte offsets 8 and 10 are joined as high and low halves in
                        // the same way as the pair above.
                        Int32 D42 = BitConverter.ToInt16(devStatus, 8);
                        Int32 D43 = BitConverter.ToInt16(devStatus, 10);
                        ssd01BatteryVoltage = D42 * 65536 + D43;

                        this.InvokeAsyncOnFinishEvent<
                            PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus, bool, bool, long, long>(
                            this.OnFinishReadDeviceStatusEvent, cpuState, isCpuAlarmOn, isCpuSystemErrorOn, reggieBatteryVoltage, ssd01BatteryVoltage, ResultStatus.Success);
                    }
                    else
                    {// Fail to read CPU EIP Signal 
                        // A failed read still raises the event, with the values left at their
                        // defaults and ResultStatus.Failure.
                        this.InvokeAsyncOnFinishEvent<
                           PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus, bool, bool, long, long>(
                           this.OnFinishReadDeviceStatusEvent, cpuState, isCpuAlarmOn, isCpuSystemErrorOn, reggieBatteryVoltage, ssd01BatteryVoltage, ResultStatus.Failure);
                    }
                    #endregion [Read CPYU EIP Signal]

                    CheckMainAction();
                    return;
                #endregion [Sub_Initial]

                #region No Action
                case SubAction.Sub_NoAction:
                default:
                    #region Polling Action
                    CheckMainAction();
                    return;
                    #endregion
                    #endregion
            }
        }

        /// <summary>
        /// Initial controller value effect 流程
        /// </summary>
        private void dispatch_ControllerInitialValueEffect()
        {
            // Normal order is Sub_Initial (table length), SysDataRead, CheckFirmwareVision,
            // CheckPLCState, GetChecksum, CompareChecksum, InitialTableInitialize, then Success.
            // Any failed check or exchange jumps to Failure, and errChecksum carries the error
            // codes out with the event.
            switch (CurrentSubAct)
            {
                #region No Action
                case SubAction.Sub_NoAction:
                    #region [Polling Action]
                    // Reaching Sub_NoAction reports ResultStatus.None with the current error list,
                    // then returns to polling.
                    this.InvokeAsyncOnFinishEvent<List<string>>(this.OnFinishInitialTableInitialize, errChecksum, ResultStatus.None);
                    CheckMainAction();
                    return;
                #endregion [Polling Action]
                #endregion [No Action]

                #region Failure
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<List<string>>(this.OnFinishInitialTableInitialize, errChecksum, ResultStatus.Failure);
                    CheckMainAction();
                    return;
                #endregion [Failure]

                #region Success
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent<List<string>>(this.OnFinishInitialTableInitialize, errChecksum, ResultStatus.Success);
                    CheckMainAction();
                    return;
                #endregion [Success]

                #region Sub_Initial
                case SubAction.Sub_Initial:
                    {
                        #region Check Data Exchange Table
                        // The length of at least 32 is needed because CompareChecksum later reads
                        // bytes 30 and 31 of initialTable.
                        if (initialTable != null && initialTable.Count() >= 32)
                        {
                            CurrentSubAct = SubAction.SysDataRead;
                        }
                        else
                        {
                            errChecksum.Add("0201.0004");
                            CurrentSubAct = SubAction.Failure;
                        }
                        #endregion Check Data Exchange Table
                        RunSubAction();
                        return;
                    }
                #endregion

                #region SYSTEM_DATA_READ
                case SubAction.SysDataRead:
                    {
                        // Device info is reset before the 0x29 reply is unpacked, so values from
                        // an earlier read do not remain.
                        SystemData.InitialDeviceInfo();
                        byte[] respBlock;
                        if (asCommunication.Send4229Func(base.SlaveID, out respBlock))
                        {
                            if (SystemData.Unpack4229(respBlock))
                            {
                                CurrentSubAct = SubAction.CheckFirmwareVision;
                            }
                            else
                            {
                                // A reply that Unpack4229 rejects fails the flow without adding a
                                // code to errChecksum.
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            // A failed send stores its code in exceptionCode, not in errChecksum,
                            // so the finish event's list does not include it.
                            exceptionCode = "0200.0007";
                        }
                        RunSubAction();
                        return;
                    }
                #endregion

                #region CHECK_FIMWARE_VISION
                case SubAction.CheckFirmwareVision:
                    {
                        // A new list is made here, so codes collected before this step are not
                        // carried into the result.
                        errChecksum = new List<string>();
                        // The Version constructor throws when CPUVersion cannot be parsed.
                        // "1.06.50" parses as 1.6.50. A CPU at 1.6.50 or below is flagged, and
                        // 1.6.51 passes.
                        Version intVersion = new Version(SystemData.CPUVersion);
                        Version v1060 = new Version("1.06.50");
                        if (intVersion.CompareTo(v1060) <= 0)
                            errChecksum.Add("0201.0002");

                        CurrentSubAct = SubAction.CheckPLCState;
                        RunSubAction();
                        return;
                    }
                #endregion CHECK_FIMWARE_VISION

                #region CHECK_PLC_STATE.
                case SubAction.CheckPLCState:
                    {
                        // Any PLC state other than Stop is flagged, so a running PLC fails the
                        // flow.
                        if (SystemData.AH_PLC_State != ControllerState.Stop)
                            errChecksum.Add("0201.0003");

                        // The firmware and PLC-state codes add up in the same list, and either one
                        // alone is enough to fail.
                        if (errChecksum.Count() > 0)
                            CurrentSubAct = SubAction.Failure;
                        else
                            CurrentSubAct = SubAction.GetChecksum;
                        RunSubAction();
                        return;
                    }
                #endregion CHECK_PLC_STATE

                #region GET_CHECKSUM
                case SubAction.GetChecksum:
                    {
                        // The four-byte request holds two fixed leading bytes, the label length
                        // constant and a fixed trailing code byte. The reply is kept in
                        // initialValueHeader for the next step.
                        byte[] reqBlock = new byte[4];
                        reqBlock[0] = 0;
                        reqBlock[1] = 1;
                        reqBlock[2] = PLC_LABEL_LEN_AS;
                        reqBlock[3] = 0x71;
                        if (asCommunication.Send422AFunc(base.SlaveID, reqBlock, out initialValueHeader))
                        {
                            CurrentSubAct = SubAction.CompareChecksum;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            // The list is cleared so that a communication failure is reported on
                            // its own, without earlier codes.
                            errChecksum.Clear();
                            errChecksum.Add("0200.0007");
                        }
                        RunSubAction();
                        return;
                    }
                #endregion get_checksum

                #region COMPARE_CHECKSUM
                case SubAction.CompareChecksum:
                    {
                        // Bytes 9 and 10 of the PLC header must match bytes 30 and 31 of the local
                        // table. When the header is null the comparison is skipped and no code is
                        // added here.
                        if ((initialValueHeader != null)
                            && (!initialValueHeader.Skip(9).Take(2).SequenceEqual(initialTable.Skip(30).Take(2))))
                            errChecksum.Add("0201.0004");

                        if (errChecksum.Count() > 0)
                            CurrentSubAct = SubAction.Failure;
                        else
                            CurrentSubAct = SubAction.InitialTableInitialize;
                        RunSubAction();
                        return;
                    }
                #endregion COMPARE_CHECKSUM

                #region INITIALTABLE_INITIALIZE
                case SubAction.InitialTableInitialize:
                    {
                        // The six-byte request sets only the first two bytes: the label length and
                        // the initial mode. The other four stay zero.
                        byte[] respBlock, reqBlock = new byte[6];
                        reqBlock[0] = PLC_LABEL_LEN_AS;
                        // Factory maps to 0, Default to 1 and All to 2. Any other value leaves
                        // byte 1 at zero, the same as Factory.
                        switch (tableInitialStatus)
                        {
                            case TableInitialStatus.Factory:
                                reqBlock[1] = 0;
                                break;
                            case TableInitialStatus.Default:
                                reqBlock[1] = 1;
                                break;
                            case TableInitialStatus.All:
                                reqBlock[1] = 2;
                                break;
                        }
                        // The contents of the reply are not checked. A successful send alone leads
                        // to Success.
                        if (asCommunication.Send4224Func(base.SlaveID, reqBlock, out respBlock))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            errChecksum.Clear();
                            errChecksum.Add("0200.0007");

                        }
                        RunSubAction();
                        return;
                    }
                    #endregion INITIALTABLE_INITIALIZE
            }
        }

        /// <summary>
        /// 資訊存取程序
        /// （Controller Mode 之各特殊功能：讀取 CUP 資訊）。
        /// </summary>
        private void dispatch_ControllerInfoProcess()
        {
            // No device exchange happens here. Fixed values are written into SystemData (no
            // password lock, Run state, module number 0x0300), and success is reported with a
            // cleared exceptionCode.
            exceptionCode = "";
            SystemData.PasswdLock = (byte)(CPUProtectMode.None);
            SystemData.AH_PLC_State = ControllerState.Run;
            SystemData.CPUModuleNo = 0x0300;
            InvokeAsyncOnFinishEvent<DeviceInfomation, string>(OnFinishGetControllerInformation,
                SystemData, exceptionCode, ResultStatus.Success);
            CheckMainAction();
        }

        /// <summary>
        /// 取得 PLC label 及比較差異
        /// </summary>
        private void dispatch_ControllerLabelNameCheckProcess()
        {
            // Sub_Initial goes to ASK_PLC_LABEL, which reads the label and compares it, and that
            // step ends in Success or Failure. Each of those reports isLabelNameConsistent and
            // returns to polling.
            switch (CurrentSubAct)
            {
                #region [SubAction.Sub_Initial]
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ASK_PLC_LABEL;
                    RunSubAction();
                    break;
                #endregion [SubAction.Sub_Initial]

                #region [SubAction.ASK_PLC_LABEL]
                case SubAction.ASK_PLC_LABEL:
                    {
                        string plcLabel = null;

                        if (TryParsePlcLabelName(out plcLabel))
                        {
                            // With no subscriber, currentDevicelabel is null, so Equals returns
                            // false and the labels count as different.
                            var currentDevicelabel = this.GetCurrentDeviceLabelNameEvent?.Invoke();
                            if (plcLabel.Equals(currentDevicelabel))
                            {
                                this.isLabelNameConsistent = true;
                            }
                            else
                            {
                                this.isLabelNameConsistent = false;
                            }

                            this.CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            // A failed label read sets the communication error code. Only a
                            // successful read updates isLabelNameConsistent.
                            this.exceptionCode = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }

                        this.RunSubAction();
                    }
                    break;
                #endregion [SubAction.ASK_PLC_LABEL]

                #region [SubAction.Success]
                case SubAction.Success:
                    {
                        // The outcome is a bool field, so the Failure branch reports whatever
                        // value the field holds at that time.
                        this.InvokeAsyncOnFinishEvent(this.OnFinishLabelNameCheckEvent, this.isLabelNameConsistent, ResultStatus.Success);
                        CheckMainAction();
                        break;
                    }
                #endregion [SubAction.Success]

                #region [SubAction.Failure]
                case SubAction.Failure:
                    {
                        this.InvokeAsyncOnFinishEvent(this.OnFinishLabelNameCheckEvent, this.isLabelNameConsistent, ResultStatus.Failure);
                        CheckMainAction();
                        break;
                    }
                #endregion [SubAction.Failure]

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Mem to PLC Upload 流程
        /// </summary>
        private void dispatch_ControllerUploadPLCParameterProcess()
        {
            // The flow is SysDataRead (serial number check), ASK_PLC_LABEL, then
            // DiffLabelNameAction if the labels differ, then ReadParameter, ending in Success,
            // Failure or no-action. Only Success hands the filled CPUParameterList to subscribers.
            switch (CurrentSubAct)
            {
                #region SubAction.Sub_Initial
                case SubAction.Sub_Initial:
                    this.CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    return;
                #endregion SubAction.Sub_Initial

                #region SubAction.SysDataRead
                case SubAction.SysDataRead:
                    // The PLC's CPU module serial number must equal the configured SerialNumber. A
                    // mismatch or a failed parse ends in Failure.
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        ushort devSerialNo = base.IProcessManagerConfiguration.SerialNumber;
                        if (asSystemInformation.CPUModuleSerialNo == devSerialNo)
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    return;
                #endregion SubAction.SysDataRead

                #region SubAction.ASK_PLC_LABEL
                case SubAction.ASK_PLC_LABEL:
                    {
                        string plcLabel = null;
                        if (TryParsePlcLabelName(out plcLabel))
                        {
                            var currentDevicelabel = this.GetCurrentDeviceLabelNameEvent?.Invoke();
                            // Matching labels go straight to reading. Different labels, or a null
                            // label when nothing is subscribed, go to the user-decision step
                            // first.
                            if (plcLabel.Equals(currentDevicelabel))
                            {
                                CurrentSubAct = SubAction.ReadParameter;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.DiffLabelNameAction;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                #endregion SubAction.ASK_PLC_LABEL

                #region SubAction.DiffLabelNameAction
                case SubAction.DiffLabelNameAction:
                    {
                        // A missing handler gives null, which counts as Confirm, so reading goes
                        // on. Any other answer goes to Sub_NoAction, which reports
                        // ResultStatus.None.
                        var result = this.OnDiffLabelNameEvent?.Invoke(UserAction.Overwrite);

                        if (result == null || result == CommProcessMgr.UserAction.Confirm)
                        {
                            CurrentSubAct = SubAction.ReadParameter;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        RunSubAction();

                        return;
                    }
                #endregion SubAction.DiffLabelNameAction

                #region SubAction.ReadParameter
                case SubAction.ReadParameter:
                    {
                        byte[] respBlock = null;
                        // Success is set before the loop, so an empty parameter list ends as
                        // Success without any request being sent.
                        int iRepeatTotal = parameterDataInfo.CPUParameterList.Count;
                        CurrentSubAct = SubAction.Success;
                        for (int iRepeat = 0; iRepeat < iRepeatTotal; iRepeat++)
                        {
                            int paraNums = 1;
                            int address = parameterDataInfo.CPUParameterList[iRepeat].ModbusAddress;

                            #region Input Parameters
                            ParameterReadRequest data = new ParameterReadRequest
                            {
                                parameterAreaCode = 0xFFFF,
                                beginningWord = (uint)address
                            };
                            // noOfWords holds a byte count at this point. It becomes a word count
                            // only when it is halved below.
                            int noOfWords = parameterDataInfo.CPUParameterList[iRepeat].ValueTypeSize;

                            // Joins following entries into one request while each starts right
                            // after the previous one and the running byte total stays within
                            // FRAGMENT_DATA_LENGTH. For example, entries at 100 (2 bytes), 101 (4
                            // bytes) and 103 (2 bytes) give one request of 8 bytes, or 4 words,
                            // with paraNums = 3.
                            for (int work = iRepeat; work < iRepeatTotal; work++)
                            {
                                int nextwork = work + 1;
                                if (nextwork >= iRepeatTotal)
                                    break;

                                int wordAddress1 = parameterDataInfo.CPUParameterList[work].ModbusAddress;
                                int wordLength1 = parameterDataInfo.CPUParameterList[work].ValueTypeSize / 2;   // /2：PLC 回傳 byte 數目，轉換成 word 數量。

                                int wordAddress2 = parameterDataInfo.CPUParameterList[nextwork].ModbusAddress;
                                int wordLength2 = parameterDataInfo.CPUParameterList[nextwork].ValueTypeSize;

                                int wordLength1bytcount = noOfWords;

                                // The address check uses the previous entry's size halved (in
                                // words). The length check adds the next entry's byte size to the
                                // bytes already grouped.
                                if (wordAddress1 + wordLength1 != wordAddress2 || wordLength1bytcount + wordLength2 > CornerDataExTableInfo.FRAGMENT_DATA_LENGTH)
                                {
                                    break;
                                }

                                noOfWords += parameterDataInfo.CPUParameterList[nextwork].ValueTypeSize;

                                paraNums++;
                                // iRepeat moves forward with work, so after the group it points at
                                // the group's last entry, and the outer loop's increment then
                                // starts the next group.
                                iRepeat++;
                            }

                            // The grouped byte count is halved to get the word count sent in the
                            // request.
                            data.noOfWords = Convert.ToUInt16(noOfWords / 2);

                            // The request is serialised in the host's byte order.
                            bool IsLsb = BitConverter.IsLittleEndian;
                            byte[] arrReqBlock = DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToByteArray(data, IsLsb).ToArray();

                            #endregion

                            #region Parameter Read
                            if (asCommunication.Send4221Func(base.SlaveID, arrReqBlock, out respBlock))
                            {
                                // Raised on a thread-pool task with the group's first address and
                                // its entry count, so handlers run apart from this flow and their
                                // order is not fixed.
                                Task.Factory.StartNew(() =>
                                {
                                    this.OnParameterUploadEvent?.Invoke(true, address, paraNums);
                                });

                                byte[] response = (new ParameterReadResponse()).UnpackData(respBlock).Item2;
                                int indxNum = paraNums;
                                int allocated = 0;
                                // The reply is split across the group from first entry to last,
                                // since cursor runs from iRepeat - (paraNums - 1) up to iRepeat.
                                // Each entry takes ValueTypeSize bytes in turn.
                                while (indxNum-- > 0)
                                {
                                    int cursor = iRepeat - indxNum;
                                    int read = parameterDataInfo.CPUParameterList[cursor].ValueTypeSize;
                                    // A short reply is cut at its end: the entry where it runs out
                                    // gets a shorter RawData, and any entries after it get empty
                                    // arrays.
                                    if (read > response.Length - allocated)
                                        read = response.Length - allocated;
                                    parameterDataInfo.CPUParameterList[cursor].RawData = new byte[read];
                                    Buffer.BlockCopy(response, allocated, parameterDataInfo.CPUParameterList[cursor].RawData, 0, read);
                                    allocated += read;
                                }
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    this.OnParameterUploadEvent?.Invoke(false, address, paraNums);
                                });

                                CurrentSubAct = SubAction.Failure;
                                // A failed request stops the remaining groups. RawData already
                                // filled stays on the list, but Failure reports null.
                                break;
                            }
                            #endregion
                        }
                        RunSubAction();
                        break;
                    }
                #endregion SubAction.ReadParameter

                #region SubAction.Success
                case SubAction.Success:
                    {
                        InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>
                            >(OnFinishParameterUploadEvent, parameterDataInfo.CPUParameterList, ResultStatus.Success);

                        // Success sends the same list object whose RawData fields were just
                        // filled.
                        CheckMainAction();
                        break;
                    }
                #endregion SubAction.Success

                #region SubAction.Failure
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>
                            >(OnFinishParameterUploadEvent, null, ResultStatus.Failure);

                        CheckMainAction();
                        break;
                    }
                #endregion SubAction.Failure

                #region SubAction.Sub_NoAction
                case SubAction.Sub_NoAction:
                    {
                        // Sub_NoAction is reached when the user declines in DiffLabelNameAction,
                        // and it is reported as ResultStatus.None with no list.
                        InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>
                            >(OnFinishParameterUploadEvent, null, ResultStatus.None);

                        CheckMainAction();
                        break;
                    }
                #endregion SubAction.Sub_NoAction

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Mem to PLC Upload Parameter 流程
        /// </summary>
        private void dispatch_EIP_RTU_UploadParameterProcess()
        {
            // Unlike the controller upload, this flow has no serial number or label check. It
            // reads system data and then gives the parameter reading to RunReadParameter.
            switch (CurrentSubAct)
            {
                #region Sub_Initial
                case SubAction.Sub_Initial:
                    // CommunicationMsg is cleared at the start so that a message from an earlier
                    // run is not reported again.
                    CommunicationMsg = string.Empty;
                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    break;
                #endregion Sub_Initial

                #region SYSTEM_DATA_READ
                case SubAction.SysDataRead:
                    byte[] respBlock;
                    if (asCommunication.Send4229Func(base.SlaveID, out respBlock))
                    {
                        UInt16 serialNo = base.IProcessManagerConfiguration.SerialNumber;
                        // Any successful 0x29 send moves on to ReadParameter, whatever Unpack4229
                        // returns.
                        SystemData.Unpack4229(respBlock);
                        CurrentSubAct = SubAction.ReadParameter;
                    }
                    else
                    {
                        CommunicationMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion SYSTEM_DATA_READ


                #region ReadParameter
                case SubAction.ReadParameter:
                    // RunReadParameter fills eipRtuParaDataInfo, raises progress through
                    // OnEipRtuParameterUploadEvent and writes its message to CommunicationMsg, and
                    // its bool result picks the next state.
                    if (this.RunReadParameter(eipRtuParaDataInfo,
                        this.OnEipRtuParameterUploadEvent, out CommunicationMsg))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion ReadParameter

                #region Success
                case SubAction.Success:
                    Thread.Sleep(10);
                    this.InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>, object, string>
                        (this.OnFinishEipRtuParameterUploadEvent, this.eipRtuParaDataInfo.CPUParameterList, this.eipRtuParaDataInfo.DeviceID, this.CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                #endregion Success

                #region Failure
                case SubAction.Failure:
                    Thread.Sleep(10);
                    // Failure still sends the parameter list and device ID, so subscribers can see
                    // any entries read before the failure.
                    this.InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>, object, string>
                        (this.OnFinishEipRtuParameterUploadEvent, this.eipRtuParaDataInfo.CPUParameterList, this.eipRtuParaDataInfo.DeviceID, 
                        CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                #endregion Failure

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// PLC 重啟流程
        /// </summary>
        private void dispatch_ControllerResetModeProcess()
        {
            // Sub_Initial goes to ResetPLC, which ends in Success, Failure or Sub_NoAction, and
            // each of those reports through OnFinishPLCResetEvent.
            switch (CurrentSubAct)
            {
                #region Sub_Initial
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ResetPLC;
                    RunSubAction();
                    return;
                #endregion Sub_Initial

                #region Reset PLC
                case SubAction.ResetPLC:
                    byte[] respBlock;

                    // The receive timeout is raised to 9000 for this one request and set back to
                    // its earlier value afterwards, whatever the result of the request.
                    int prevSocketTimeout = base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.ReceiveTimeout;
                    base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.ReceiveTimeout = 9000;

                    if (asCommunication.Send422CFunc(base.SlaveID, out respBlock))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // 0x2c response is failed, because PLC is restarting.
                        if (respBlock != null)
                        {
                            // BitConverter.ToString gives dash-separated hex pairs. Substring(3)
                            // drops the first pair and its dash, and a string of three characters
                            // or fewer becomes empty.
                            responseBlock = BitConverter.ToString(respBlock);
                            exceptionCode = (responseBlock.Length > 3) ? responseBlock.Substring(3) : "";

                            // The function code is not supported by target device.
                            if (exceptionCode == "C2-2C-74-08")
                                exceptionCode = "0200.0021";

                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            // 0x2c response is empty, because PLC is restarting.
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }

                    // back
                    base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.ReceiveTimeout = prevSocketTimeout;
                    // RunSubAction is called only after the timeout has been put back, so the
                    // steps that follow use the normal timeout.
                    RunSubAction();
                    return;

                #endregion Reset PLC

                #region Success
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent,
                        String.Empty, ResultStatus.Success);
                    CheckMainAction();
                    return;
                #endregion Success

                #region Failure
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent,
                        exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    return;
                #endregion Success

                #region Sub_NoAction
                case SubAction.Sub_NoAction:
                    #region Polling Action
                    // Reached when the reset request got no reply at all. This is reported as
                    // ResultStatus.None, not as a failure.
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent,
                        String.Empty, ResultStatus.None);
                    CheckMainAction();
                    return;
                    #endregion
                    #endregion
            }
        }
    }
}
