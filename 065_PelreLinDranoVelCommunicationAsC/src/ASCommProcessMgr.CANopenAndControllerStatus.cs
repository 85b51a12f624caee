/*
 * Handles controller and CANopen commands for the process manager and runs the step handlers for
 * controller status requests. Most Exe methods only record a request: they set a boolean property
 * and, where there is a payload, store it on a helper manager. A few act at once by calling
 * CANopenCommMgr or the configuration. Each dispatch_ method is one step of a state machine keyed
 * on CurrentSubAct. It does a blocking exchange through asCommunication or the Modbus link,
 * reports the outcome with InvokeAsyncOnFinishEvent, and then either calls CheckMainAction or sets
 * the next sub-action and calls RunSubAction.
 */
using System;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Setup;
using WorkingMode = PelreLin.DranoVel.Product.DescriptionFile.WorkingMode;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using System.Security.Permissions;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region ExecuteCommand
        #region CANopen

        #region ScanByCanOpen

        /// <summary>
        /// Only raises the ScanByCANopen flag; no scan is started inside this method.
        /// </summary>
        public override void ExeScanByCANopen()
        {
            this.ScanByCANopen = true;
        }
        /// <summary>
        /// Unlike starting a scan, cancelling calls CANopenCommMgr directly instead of setting a
        /// flag.
        /// </summary>
        public override void ExeCancelScanByCANopen()
        {
            this.CANopenCommMgr.CancelScan();
        }

        #endregion ScanByCanOpen

        #region IsScanRunning
        /// <summary>
        /// The answer comes from CANopenCommMgr.IsScanRunning, not from the ScanByCANopen request
        /// flag.
        /// </summary>
        public override bool IsScanRunning()
        {
            return this.CANopenCommMgr.IsScanRunning;
        }

        #endregion IsScanRunning

        #region DownloadDataExchangeTableByCANopen

        /// <summary>
        /// The network description is kept in CanNetInfo next to the request flag.
        /// </summary>
        public override void ExeDownloadDataExchangeTableByCANopen(CANopenNetwork network)
        {
            this.DownloadDataExchangeTableByCANopen = true;
            this.CanNetInfo = network;
        }

        #endregion

        #region SendSDO

        /// <summary>
        /// The SDO is stored on CANopenCommMgr before SendSDO is raised, so it is already in place
        /// when the flag is set. The ref parameter is never reassigned, so the caller's variable is
        /// left as it was.
        /// </summary>
        public override void ExeSendSDO(ref SDO message)
        {
            this.CANopenCommMgr.SdoMsg = message;
            this.SendSDO = true;
        }

        #endregion

        #region OnlineByCANopen
        public override void ExeOnlineByCANopen()
        {
            this.OnlineByCANopen = true;
        }
        #endregion

        #region Get/Set WorkingMode

        public override void ExeGetWorkingMode()
        {
            this.GetWorkingMode = true;
        }
        /// <summary>
        /// The mode is stored only when CANopenCommMgr exists, but SetWorkingMode is raised in
        /// either case.
        /// </summary>
        public override void ExeSetWorkingMode(WorkingMode mode, CANopenMaster master)
        {
            if (this.CANopenCommMgr != null) 
            {
                this.CANopenCommMgr.WorkMode = mode;
            }
            this.SetWorkingMode = true;
        }
        #endregion Get/Set WorkingMode

        #region ParameterBackup

        //Parameter Backup
        public override void ExeDownloadParameterBackup(DownloadParameterBackupFileRequest request)
        {
            // The request is handed to ParamBackupProcessMgr first, and then the
            // DownloadParamBackup flag marks it pending.
            this.ParamBackupProcessMgr.Request = request;
            this.DownloadParamBackup = true;
        }

        #endregion

        #endregion CANopen

        //Stop all SubAction, and dispose interrupted process.
        public override void ExeStopAllCommunicationFunction()
        {
            // Resets the communication thread through InitialCommThread, then reports Success with
            // an empty string whatever the reset did.
            this.InitialCommThread();
            this.InvokeAsyncOnFinishEvent(OnStopAllCommunicationFunction, "", ResultStatus.Success);
        }

        //to confirm Scope could connect to a matched PC Tool
        public override bool ExeCheckDeviceMatched()
        {      
            // With no configuration the device counts as not matched and false is returned.
            return this.processManagerConfiguration != null ? this.processManagerConfiguration.CheckDeviceMatched() : false;
        }

        public override VerifyCommgrResultType VerifyCommgrCommunication()
        {
            // A missing configuration gives VerifyCommgrResultType.Others instead of an exception.
            return this.processManagerConfiguration != null ? this.processManagerConfiguration.VerifyCommgrCommunication() : VerifyCommgrResultType.Others;
        }

        /// <summary>
        /// Event-based form of VerifyCommgrCommunication: it reports through
        /// OnFinishVerifyCommgrCommunicationEvent instead of returning a value.
        /// </summary>
        public virtual void ExeVerifyCommgrCommunication()
        {
            if (this.processManagerConfiguration != null)
            {
                VerifyCommgrResultType verifyResult = this.processManagerConfiguration.VerifyCommgrCommunication();
                // Success only means the check ran; the actual outcome is in verifyResult,
                // whatever value it has.
                this.InvokeAsyncOnFinishEvent(this.OnFinishVerifyCommgrCommunicationEvent, verifyResult, ResultStatus.Success);
            }
            else
            {
                this.InvokeAsyncOnFinishEvent(this.OnFinishVerifyCommgrCommunicationEvent, VerifyCommgrResultType.Others, ResultStatus.Failure);
            }
        }
        #endregion EecuteCommand

        #region Setting Comm Processing
        #region Setting_EMBU0x67_Process
        /// <summary>
        /// Step handler for the EMBU 0x67 setting process. Its only real transition is from
        /// Sub_Initial to Sub_NoAction.
        /// </summary>
        private void dispatch_ControllerEMBU0x67Process()
        {

            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_NoAction:
                    this.CheckMainAction();
                    break;

                case SubAction.Sub_Initial:
                    // The state is set to Sub_NoAction before RunSubAction, so the call sees the
                    // idle state.
                    this.CurrentSubAct = SubAction.Sub_NoAction;
                    this.RunSubAction();
                    break;

                default:
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion Setting_EMBU0x67_Process
        #endregion Setting Comm Processing

        #region ControllerRun
        /// <summary>
        /// Sends the run request with Send4224Func and reports the CPU state that the reply
        /// carries.
        /// </summary>
        private void dispatch_ControllerRun()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.SetPLCRun:
                    //Function Name for PLC.
                    byte[] send = new byte[6];
                    // The run and stop requests differ only in send[1]: 1 here and 2 in
                    // dispatch_ControllerStop.
                    send[0] = 0;
                    send[1] = 1;
                    send[2] = 0;
                    send[3] = 0;
                    send[4] = 0;
                    send[5] = 0;
                    byte[] recv;

                    // recv is read only when Send4224Func returns true; reply bytes 5 and 6 are
                    // then compared as a pair.
                    if (this.asCommunication.Send4224Func(this.SlaveID, send, out recv))
                    {
                        //wartp_9_10
                        if (recv[5] == 0x00 && recv[6] == 0x01)
                        {
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCRunEvent, CPUStatus.RUN, ResultStatus.Success);
                        }
                        else if (recv[5] == 0x00 && recv[6] == 0x02)
                        {
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCRunEvent, CPUStatus.STOP, ResultStatus.Success);
                        }
                        else
                        {
                            // Any other pair in bytes 5 and 6 still counts as Success, because the
                            // exchange itself worked; only the state is UNKNOWN.
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCRunEvent, CPUStatus.UNKNOWN, ResultStatus.Success);
                        }

                    }
                    else
                    {
                        // A failed exchange reports UNKNOWN with Failure.
                        this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCRunEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);
                    }

                    CheckMainAction();
                    break;

                default:
                    this.CheckMainAction();
                    break;
            }


        }
        #endregion ControllerRun

        #region ControllerStop

        /// <summary>
        /// Same exchange and reply decoding as dispatch_ControllerRun, but it sends the stop
        /// request and reports through OnFinishSetPLCStopEvent.
        /// </summary>
        private void dispatch_ControllerStop()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.SetPLCStop:

                    // Cleared before the exchange, so the sub-action is already idle whether the
                    // send succeeds or fails.
                    this.CurrentSubAct = SubAction.Sub_NoAction;

                    //Function Name for PLC.
                    byte[] send = new byte[6];
                    send[0] = 0;
                    send[1] = 2;
                    send[2] = 0;
                    send[3] = 0;
                    send[4] = 0;
                    send[5] = 0;
                    byte[] recv;

                    if (this.asCommunication.Send4224Func(this.SlaveID, send, out recv))
                    {
                        //wartp_9_9
                        if (recv[5] == 0x00 && recv[6] == 0x01)
                        {
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCStopEvent, CPUStatus.RUN, ResultStatus.Success);
                        }
                        else if (recv[5] == 0x00 && recv[6] == 0x02)
                        {
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCStopEvent, CPUStatus.STOP, ResultStatus.Success);
                        }
                        else
                        {
                            this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCStopEvent, CPUStatus.UNKNOWN, ResultStatus.Success);
                        }

                    }
                    else
                    {
                        this.InvokeAsyncOnFinishEvent(this.OnFinishSetPLCStopEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);
                    }

                    this.CheckMainAction();
                    break;

                default:
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion ControllerStop

        #region Controller Get EIP Signal

        /// <summary>
        /// Reads the EtherNet/IP NS and MS status bytes over Modbus and reports them as a pair.
        /// </summary>
        private void dispatch_ControllerEIPSignal()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    this.CurrentSubAct = SubAction.Sub_NoAction;

                    byte[] readStr;
                    byte readStrLength;
                    // TryReadDeviceStatus is called with 7 and 1. Only readStr[0] and readStr[1]
                    // are used, and only on success.
                    bool bSuccess = this.processManagerConfiguration.ModbusSetup.ModbusComm.TryReadDeviceStatus(7, 1, out readStr, out readStrLength);
                    //Default 00 00 
                    EtherNetIPNSStatusType eipNSStatus = EtherNetIPNSStatusType.NoOperation;
                    EtherNetIPMSStatusType eipMSStatus = EtherNetIPMSStatusType.NoOperation;

                    if (bSuccess)
                    {
                        // Enum.ToObject does not check the value, so an undefined byte becomes an
                        // unnamed enum value rather than an error. The NS status is taken from
                        // byte 0 of the reply and the MS status from byte 1.
                        eipNSStatus = (EtherNetIPNSStatusType)Enum.ToObject(typeof(EtherNetIPNSStatusType), readStr[0]);
                        eipMSStatus = (EtherNetIPMSStatusType)Enum.ToObject(typeof(EtherNetIPMSStatusType), readStr[1]);
                        this.InvokeAsyncOnFinishEvent<EtherNetIPNSStatusType, EtherNetIPMSStatusType>(this.OnFinishGetEIPSignalEvent, eipNSStatus, eipMSStatus, ResultStatus.Success);
                    }

                    else
                    {
                        readStr = new byte[2] { 0x00, 0x00 };
                        // On failure both statuses keep their NoOperation defaults and go out with
                        // ResultStatus.Failure.
                        this.InvokeAsyncOnFinishEvent<EtherNetIPNSStatusType, EtherNetIPMSStatusType>(this.OnFinishGetEIPSignalEvent, eipNSStatus, eipMSStatus, ResultStatus.Failure);
                    }

                    CheckMainAction();
                    break;

                default:
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion Controller Get EIP Signal

        #region Controller Read HR08000 to HR08005

        /// <summary>
        /// Reads the device status block over Modbus, then decodes the run state, two flag bits and
        /// two 32-bit scan times.
        /// </summary>
        private void dispatch_ControllerReadDeviceStatus()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    
                    // These defaults are what the failure event carries: STOP, both flags false,
                    // both times zero.
                    CPUStatus Sts = CPUStatus.STOP;
                    bool HasCBFlag = false;
                    bool HasExCBFlag = false;
                    long ScanTime = 0;
                    long ScanTimeMax = 0;

                    byte[] readStr;
                    byte readStrLength;
                    // Reply byte offsets 0, 4, 6, 8 and 10 are read, so at least 12 bytes are
                    // needed. Bytes 2 and 3 are not used.
                    if (this.processManagerConfiguration.ModbusSetup.ModbusComm.TryReadDeviceStatus(0, 6, out readStr, out readStrLength))
                    {
                        //Bit15~Bit0 => execution state
                        //Bit0: program execution or not. 1 means Run.
                        short DeviceStatus = BitConverter.ToInt16(readStr, 0);
                        // Each bit is tested on its own. For example, DeviceStatus 0x0005 gives
                        // RUN, HasCBFlag false and HasExCBFlag true.
                        if ((DeviceStatus & 0x01) == 0x01)
                        {
                            Sts =  CPUStatus.RUN;
                        }
                        //Bit1: Has CB Flag
                        if ((DeviceStatus & 0x02) == 0x02)
                        {
                            HasCBFlag = true;
                        }
                        //Bit2: Has Ex_CB Flag
                        if ((DeviceStatus & 0x04) == 0x04)
                        {
                            HasExCBFlag = true;
                        }

                        //Scan time
                        Int64 _ScanTime1 = Convert.ToInt64(BitConverter.ToInt16(readStr, 4));
                        short _ScanTime2 = BitConverter.ToInt16(readStr, 4 + 2);
                        // BitConverter uses host byte order, so on a little-endian host byte 4 is
                        // the low byte of the high word. The first word is the high half. For
                        // example, words 1 and 16 give 1 * 65536 + 16 = 65552. Both halves are
                        // signed shorts, so a half at or above 0x8000 counts as negative.
                        ScanTime = _ScanTime1 * 65536L + _ScanTime2;
                        short _ScanTimeMax1 = BitConverter.ToInt16(readStr, 8);

                        short _ScanTimeMax2 = BitConverter.ToInt16(readStr, 8 + 2);
                        // Same high/low layout as ScanTime, taken from offsets 8 and 10.
                        ScanTimeMax = _ScanTimeMax1 * 65536 + _ScanTimeMax2;                       

                        this.InvokeAsyncOnFinishEvent(this.OnFinishReadDeviceStatusEvent, Sts, HasCBFlag, HasExCBFlag, ScanTime, ScanTimeMax, ResultStatus.Success);
                    }
                    else
                    {
                        this.InvokeAsyncOnFinishEvent(this.OnFinishReadDeviceStatusEvent, Sts, HasCBFlag, HasExCBFlag, ScanTime, ScanTimeMax, ResultStatus.Failure);
                    }
                    this.CheckMainAction();
                    break;

                default:
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion Controller Read HR08000 to HR08005

        #region GetControllerInformation

        /// <summary>
        /// Collects controller information in a chain of steps: SysDataRead, then ReadMacAddress,
        /// then ASK_PLC_LABEL, then Sub_NoAction. After each step it sets CurrentSubAct and calls
        /// RunSubAction.
        /// </summary>
        private void dispatch_ControllerInfoProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Sub_Initial does no I/O; it only moves on to SysDataRead.
                    this.CurrentSubAct = SubAction.SysDataRead;
                    this.RunSubAction();
                    break;

                case SubAction.SysDataRead:
                    // SystemData is reinitialised before the 0x4229 read, so the fields are filled
                    // again from this reply.
                    this.SystemData.InitialDeviceInfo();

                    byte[] recv;
                    
                    if (this.asCommunication.Send4229Func(this.SlaveID, out recv))
                    {
                        if (this.SystemData.Unpack4229(recv))
                        {
                            // The MAC address is read only after the system data unpacked
                            // correctly.
                            this.CurrentSubAct = SubAction.ReadMacAddress;
                        }                        
                        else
                        {
                            // An unpack failure or a failed send jumps to Sub_NoAction, which
                            // reports Success with whatever SystemData holds.
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                        }
                       
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }

                    //否則下一個指令機率執行不到。
                    this.RunSubAction();
                    break;
                case SubAction.ReadMacAddress:
                    byte[] recv2;                    
                    // The six request bytes are passed to Send42E2Func as they are.
                    byte[] msg = new byte[6];
                    msg[0] = 0x00;
                    msg[1] = 0x01;
                    msg[2] = 0x00;
                    msg[3] = 0x01;
                    msg[4] = 0x00;
                    msg[5] = 0x06;
                    if (asCommunication.Send42E2Func(SlaveID, msg, out recv2))
                    {
                        // If Unpack42E2 fails, the chain ends at Sub_NoAction (reported as
                        // Success). If the send fails, it goes to Failure instead.
                        if (SystemData.Unpack42E2(recv2))
                        {
                            this.CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        // Only a failed send leads here; Unpack42E2 is not reached.
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    this.RunSubAction();
                    break;
                case SubAction.ASK_PLC_LABEL:
                    string plcLabel = null;
                    // The label is stored only when it parses; otherwise SystemData.PLCLabel is
                    // left as it was, and the step goes to Failure.
                    if(TryParsePlcLabelName(out plcLabel))
                    {
                        SystemData.PLCLabel = plcLabel;
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // This is the end of the normal chain. SystemData is reported with Success,
                    // and then the main action is checked again.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishGetControllerInformation, this.SystemData, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    // Reports Failure together with the SystemData fields collected so far.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishGetControllerInformation, this.SystemData, "", ResultStatus.Failure);
                    break;


                default:
                    this.CheckMainAction();
                    break;
            }


        }
        #endregion
    }
}
