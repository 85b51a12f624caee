/*
 * Drives a CANopen master through a register-based request and response handshake over a
 * CornerCommunication connector, one step per call. It scans the bus for the master and its
 * slaves, sends single SDO reads or writes, downloads master, slave, PDO, PDO-mapping and init-SDO
 * settings, and reads or sets the working mode. Each public operation puts its first step into
 * CurrentSubAct when idle, and every later call runs only the current step through that
 * operation's dispatcher. That dispatcher moves CurrentSubAct on until it returns to NoAction.
 * Most exchanges follow one order: enable the config flag, write a request tagged with a rolling
 * message index, set the request flag, poll the response register until the index is echoed, load
 * the response, reset the request flag, then disable the config flag. Failures part way are kept
 * in ErrorResult while the sequence walks its cleanup steps, and all operations share
 * CurrentSubAct and the cursors, so one must reach NoAction before another starts.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// Progress lives in instance fields rather than in a running thread. A caller keeps calling an
    /// operation while it returns InProcess, HasGottenMaster or HasGottenSlave. Most other results
    /// come from steps that have already put CurrentSubAct back to NoAction.
    /// </summary>
    public class CornerCANopenProcessMgr
    {
        /// <summary>
        /// Number of extra polls GetResponseFlag makes for a matching message index before it
        /// records GetResponseFailed. Each poll is one call of the public operation, so the limit
        /// counts calls, not time.
        /// </summary>
        private readonly int MaxRetryCountCANopen = 1000;

        /// <summary>
        /// DownloadInitSdo packs at most this many SDOs into one message. A 4-byte header plus
        /// three 12-byte entries fills the 40-byte DownlloadInitSdoBase buffer exactly.
        /// </summary>
        private readonly int MaxCountInitSDO = 3; // init SDO data size = 3, config It's because we need to solve register message smaller then 76 bytes.  
        /// <summary>
        /// Equals the stride of one init-SDO entry written by DownloadInitSdo: 2 bytes of index, 1
        /// of length, 1 of subindex and 8 of data.
        /// </summary>
        private readonly int SizeInitSdoData = 12;

        /// <summary>
        /// Register addresses for working mode, run state, config flag, request flag, request data
        /// and response data. All are assigned in Init and passed to the connector's numbered send
        /// functions by every exchange.
        /// </summary>
        private int RegisterForWorkModeInCANopen { get; set; }

        private int RegisterForRunningState { get; set; }

        private int RegisterForConfigFlagInCANopen { get; set; }

        private int RegisterForRequestFlagInCANopen { get; set; }

        private int RegisterForRequestDataInCANopen { get; set; }

        private int RegisterForResponseDataInCANopen { get; set; }

        /// <summary>
        /// Step pointer shared by every operation. NoAction means idle, and each operation sets up
        /// its first step only when it finds NoAction here.
        /// </summary>
        private SubCANopenAction CurrentSubAct = SubCANopenAction.NoAction;

        /// <summary>
        /// Scan bounds, set to 1 and 64 in Init. Scan starts SlaveNodeId at MinSlaveID, and
        /// LoadSlaveRevision stops advancing once SlaveNodeId reaches MaxSlaveID.
        /// </summary>
        private uint MinSlaveID { get; set; }

        private int MaxSlaveID { get; set; }

        /// <summary>
        /// Node being queried during a scan. DispatchScan copies it to nodeId before running a
        /// step, so a HasGottenSlave result carries the node just read, even though
        /// LoadSlaveRevision has already moved this field on.
        /// </summary>
        private uint SlaveNodeId = 1;

        /// <summary>
        /// Records which request was last sent. The shared LoadData step uses it to pick a parser,
        /// and SetRequestFlag uses it to pick a cleanup step when its write fails.
        /// </summary>
        private SubCANopenAction RequestedDataType = SubCANopenAction.NoAction;

        /// <summary>
        /// Error kept while a failed sequence is walked through its cleanup steps. SetConfigFlag
        /// returns it when the config flag is disabled; None means nothing has failed.
        /// </summary>
        private Result ErrorResult = Result.None;

        /// <summary>
        /// Download cursors into DownloadingNetInfo: the slave, its RxPDO and TxPDO lists, and its
        /// InitSdos. They hold -1 until DownloadInitialization sets them to 0.
        /// </summary>
        private int IndexCurrentSlave = -1;

        private int IndexCurrentRxPdo = -1;

        private int IndexCurrentTxPdo = -1;

        private int IndexCurrentInitSdo = -1;

        private CornerCommunication CommgrConnector;

        /// <summary>
        /// Rolling message index, static so every instance draws from one counter. Each request
        /// carries the value ApplyNewMsgIndex returns, and GetResponseFlag waits for the response
        /// to echo it.
        /// </summary>
        private static uint MsgIndex;

        /// <summary>
        /// Polls made since the last request. It is reset to 0 on a match, on timeout and on a
        /// failed read.
        /// </summary>
        private int RetryMsgCount;

        private IProcessManagerConfiguration ProcessManagerConfiguration;

        /// <summary>
        /// Tells the shared DownloadPdoMapping step and its load handler whether the PDO under the
        /// cursors is an RxPDO or a TxPDO.
        /// </summary>
        private PdoDirection CurrentPdoType;

        public CornerCANopenProcessMgr(IProcessManagerConfiguration processManagerConfiguration, CornerCommunication comunication)
        {
            this.ProcessManagerConfiguration = processManagerConfiguration;
            this.CommgrConnector = comunication;
            this.SlaveIdentity = new IdentityObject();
            this.ScanningNetInfo = new CANopenNetwork();
            this.DownloadingNetInfo = new CANopenNetwork();
            // Init sets the register addresses and the scan range that every operation relies on.
            // Scan later calls Reset on ScanningNetInfo instead of replacing the object created
            // above.
            this.Init();
        }

        /// <summary>
        /// The caller fills this SDO before SendSdo. For a successful read, LoadSdoInfo writes the
        /// returned value back into its Value.
        /// </summary>
        internal SDO SdoMsg;

        /// <summary>
        /// Plays the same role for SendParamSdo, so the two senders each keep their own message.
        /// </summary>
        internal SDO SdoParamMsg;

        /// <summary>
        /// Output of GetWorkingMode and input of SetWorkingMode, so callers set it before starting
        /// SetWorkingMode.
        /// </summary>
        internal WorkingMode WorkMode;

        /// <summary>
        /// Master settings that SetWorkingMode sends in its master-info request, together with
        /// WorkMode.
        /// </summary>
        internal CANopenMaster TargetMaster;

        /// <summary>
        /// Filled by Scan. LoadMasterInfo adds the master, and LoadSlaveRevision adds each slave
        /// whose identity passes the validity check.
        /// </summary>
        internal CANopenNetwork ScanningNetInfo;

        /// <summary>
        /// Caller-supplied network that Download sends; only its Master and Slaves are read.
        /// </summary>
        internal CANopenNetwork DownloadingNetInfo;

        /// <summary>
        /// Set at the start of Scan. It is cleared whenever the config flag is disabled
        /// successfully, which also ends SendSdo, Download and SetWorkingMode.
        /// </summary>
        public bool IsScanRunning { get; set; }

        /// <summary>
        /// Scan network
        /// </summary>
        /// <param name="nodeId">slave node id </param>
        /// <param name="deviceId">device id is for locating uinque slave device. </param>
        /// <returns>operation result</returns>
        public Result Scan(out uint nodeId, out object deviceId)
        {
            // Only an idle manager starts a new scan. Starting clears any earlier cancel request
            // and error, resets the scan results, and starts at MinSlaveID; a call made mid-scan
            // just runs the next step.
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.CurrentSubAct = SubCANopenAction.GetPlcType;
                this.HasCancelled = false;
                this.IsScanRunning = true;
                this.ErrorResult = Result.None;
                this.ScanningNetInfo.Reset();
                this.SlaveNodeId = MinSlaveID;

                // Creates SlaveSdoMsg if needed and points it at MinSlaveID. The device-type
                // request rebuilds it later, but LoadSlaveRevision writes its NodeId directly and
                // relies on it already existing.
                this.QuerySlaveBySdoMsg((int)EdsIndex.IdxDeviceType, (byte)EdsIndex.SubIdxDeviceType);
            }

            return this.DispatchScan(out nodeId, out deviceId);
        }

        /// <summary>
        /// Set by CancelScan; DispatchScan consumes it on the next Scan call.
        /// </summary>
        bool HasCancelled { get; set; }

        /// <summary>
        /// Cancellation takes effect only on the next Scan call, which steers the sequence into its
        /// cleanup steps instead of stopping it at once.
        /// </summary>
        public void CancelScan()
        {
            this.HasCancelled = true;
        }

        private Result DispatchScan(out uint nodeId, out object deviceId)
        {
            // A cancel replaces CurrentSubAct with a cleanup step chosen by ResetCommFlag, and the
            // switch below runs that step in this same call.
            if (this.HasCancelled)
            {
                this.ResetCommFlag();
                this.HasCancelled = false;
            }
            nodeId = this.SlaveNodeId;
            // deviceId stays null except when LoadSlaveRevision creates a Guid for a slave that
            // passes the identity check.
            deviceId = null;

            switch (this.CurrentSubAct)
            {
                // Scan order: GetPlcType, GetWorkingMode, EnableConfigFlag and RequestMasterInfo,
                // then the request and response loop. After the master, that loop runs four SDO
                // reads per node (device type, vendor ID, product code, revision), then
                // ResetRequestFlag and DisableConfigFlag end the scan.
                case SubCANopenAction.GetPlcType:
                    return this.GetPlcType();
                case SubCANopenAction.GetWorkingMode:
                    return this.CheckWorkingModeForScanning();
                case SubCANopenAction.EnableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Enable, SubCANopenAction.RequestMasterInfo);
                case SubCANopenAction.RequestMasterInfo:
                    // RequestedDataType is set before each request, so the LoadData case below
                    // reaches the matching parser.
                    this.RequestedDataType = SubCANopenAction.RequestMasterInfo;
                    return this.RequestMasterInfo();
                case SubCANopenAction.SetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return this.GetResponseFlag();
                case SubCANopenAction.LoadData:
                    return this.LoadScanData(out deviceId);
                case SubCANopenAction.RequestSlaveDeviceType:
                    this.RequestedDataType = SubCANopenAction.RequestSlaveDeviceType;
                    // The identity is cleared only at the device-type step, the first of a node's
                    // four reads, so the next three reads fill the same object.
                    this.SlaveIdentity.Reset();
                    return this.RequestSalveInfo();
                case SubCANopenAction.RequestSlaveVendorID:
                    this.RequestedDataType = SubCANopenAction.RequestSlaveVendorID;
                    return this.RequestSalveInfo();
                case SubCANopenAction.RequestSlaveProductCode:
                    this.RequestedDataType = SubCANopenAction.RequestSlaveProductCode;
                    return this.RequestSalveInfo();
                case SubCANopenAction.RequestSlaveRevision:
                    this.RequestedDataType = SubCANopenAction.RequestSlaveRevision;
                    return this.RequestSalveInfo();
                case SubCANopenAction.ResetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
            }

            // Reached for NoAction, which a cancel before the config flag was set produces, and
            // for any step this switch does not list. The scan then ends with Done.
            this.CurrentSubAct = SubCANopenAction.NoAction;

            return Result.Done;
        }

        /// <summary>
        /// Send SDO message.
        /// </summary>
        /// <returns>operation result</returns>
        public Result SendSdo()
        {
            // Sequence: EnableConfigFlag, RequestSdoMessage with SdoMsg, SetRequestFlag,
            // GetResponseFlag, LoadData, ResetRequestFlag, DisableConfigFlag. The last call
            // returns Done or the recorded error.
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.ErrorResult = Result.None;
                this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
            }
            return this.DispatchSendSdo();
        }

        /// <summary>
        /// Same step sequence as SendSdo, but built from SdoParamMsg.
        /// </summary>
        public Result SendParamSdo()
        {
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.ErrorResult = Result.None;
                this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
            }
            return this.DispatchSendParamSdo();
        }

        private Result DispatchSendSdo()
        {
            ErrorProcessor.Record("CANopen DispatchSendSdo, CurrentSubAct: " + this.CurrentSubAct.ToString());
            switch (this.CurrentSubAct)
            {
                case SubCANopenAction.EnableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Enable, SubCANopenAction.RequestSdoMessage);
                case SubCANopenAction.RequestSdoMessage:
                    {
                        this.RequestedDataType = SubCANopenAction.RequestSdoMessage;


                        return this.RequestSendSdoMessage(ref this.SdoMsg);
                    }
                case SubCANopenAction.SetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return this.GetResponseFlag();
                case SubCANopenAction.LoadData:
                    // Parses the response into SdoMsg and records any device error. The sequence
                    // then continues with ResetRequestFlag in every case.
                    return this.LoadSendSdoMessage(ref this.SdoMsg);
                case SubCANopenAction.ResetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
            }

            // Any step not in this switch, such as one left over from another operation, ends
            // here. The manager goes idle and Done is returned without sending anything.
            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.Done;
        }

        private Result DispatchSendParamSdo()
        {
            // Logs the index and subindex in hex, plus the target node, before each step of the
            // parameter SDO sequence.
            ErrorProcessor.Record("[CANopen DispatchSendParamSdo] CurrentSubAct: " + this.CurrentSubAct.ToString() + "Index: " + string.Format("{0:X}", (int)this.SdoParamMsg.Index) + ", SubIndex: " + string.Format("{0:X}", (int)this.SdoParamMsg.SubIndex) + ", Node ID: " + this.SdoParamMsg.NodeId.ToString());
            switch (this.CurrentSubAct)
            {
                case SubCANopenAction.EnableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Enable, SubCANopenAction.RequestSdoMessage);
                case SubCANopenAction.RequestSdoMessage:
                    {
                        this.RequestedDataType = SubCANopenAction.RequestSdoMessage;


                        return this.RequestSendSdoMessage(ref this.SdoParamMsg);
                    }
                case SubCANopenAction.SetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return this.GetResponseFlag();
                case SubCANopenAction.LoadData:
                    return this.LoadSendSdoMessage(ref this.SdoParamMsg);
                case SubCANopenAction.ResetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.Done;
        }

        /// <summary>
        /// Download setting to slaves.
        /// </summary>
        public Result Download()
        {
            // An idle start resets the cursors and the error, then begins by reading the PLC run
            // state, because a running PLC is stopped before the config flag is enabled.
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.DownloadInitialization();

                this.CurrentSubAct = SubCANopenAction.GetPlcStatus;
            }

            return this.DispatchDownload();
        }

        /// <summary>
        /// Download order: GetPlcStatus, StopPLC if running, EnableConfigFlag, DownloadMasterInfo.
        /// Then, for each qualifying slave: its basic info, each enabled RxPDO and TxPDO with their
        /// mappings, and its init SDOs; then TerminateDownloading. Every request passes through
        /// SetRequestFlag, GetResponseFlag and LoadData, and the LoadData handler picks the next
        /// step.
        /// </summary>
        private Result DispatchDownload()
        {
            switch (this.CurrentSubAct)
            {
                case SubCANopenAction.GetPlcStatus:
                    return this.GetPlcStatus();
                case SubCANopenAction.StopPLC:
                    return this.SetPLCStop();
                case SubCANopenAction.EnableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Enable, SubCANopenAction.DownloadMasterInfo);
                case SubCANopenAction.DownloadMasterInfo:
                    this.RequestedDataType = SubCANopenAction.DownloadMasterInfo;
                    return this.DownloadMasterInfo(this.DownloadingNetInfo.Master, WorkingMode.Master);
                case SubCANopenAction.DownloadSlaveBasicInfo:
                    this.RequestedDataType = SubCANopenAction.DownloadSlaveBasicInfo;
                    return this.DownloadSlaveBasicInfo(this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave]);
                case SubCANopenAction.DownloadRxPDO:
                    this.RequestedDataType = SubCANopenAction.DownloadRxPDO;
                    // The previous load handler moved IndexCurrentRxPdo onto an enabled PDO and
                    // checked it against Count before choosing this step, so the index is in range
                    // here.
                    return this.DownloadPdo(this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].RxPdos[this.IndexCurrentRxPdo], this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].NodeId);
                case SubCANopenAction.DownloadPdoMapping:
                    {
                        this.RequestedDataType = SubCANopenAction.DownloadPdoMapping;
                        // One mapping step serves both directions. CurrentPdoType, set by the
                        // handler that chose the PDO, selects the list and the cursor.
                        var pdo = (this.CurrentPdoType == PdoDirection.RxPDO ? this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].RxPdos[this.IndexCurrentRxPdo] : this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].TxPdos[this.IndexCurrentTxPdo]);
                        return this.DownloadPdoMapping(pdo, this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].NodeId);
                    }
                case SubCANopenAction.DownloadTxPDO:
                    this.RequestedDataType = SubCANopenAction.DownloadTxPDO;
                    return this.DownloadPdo(this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].TxPdos[this.IndexCurrentTxPdo], this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].NodeId);
                case SubCANopenAction.DownloadInitSDO:
                    this.RequestedDataType = SubCANopenAction.DownloadInitSDO;
                    return this.DownloadInitSdo(this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].InitSdos, this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave].NodeId);
                case SubCANopenAction.SetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return this.GetResponseFlag();
                case SubCANopenAction.LoadData:
                    // IndexCurrentSlave still holds -1 only if Download's idle-start
                    // initialization was skipped, so the cursors are set to 0 here before use.
                    if (this.IndexCurrentSlave < 0)
                    {
                        this.DownloadInitialization(); // for retry condition only
                    }
                    // When the slave cursor is past the end, as with an empty slave list at the
                    // master response or after termination, null is passed. The master and
                    // termination handlers that run then do not use the slave.
                    return this.LoadDownloadData(this.IndexCurrentSlave < this.DownloadingNetInfo.Slaves.Count ? this.DownloadingNetInfo.Slaves[this.IndexCurrentSlave] : null, this.DownloadingNetInfo.Slaves);
                case SubCANopenAction.TerminateDownloading:
                    this.RequestedDataType = SubCANopenAction.TerminateDownloading;
                    return this.TerminateDownload();
                case SubCANopenAction.ResetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.Done;
        }

        /// <summary>
        /// A single-call check that the connected PLC's serial number matches the configuration.
        /// </summary>
        public Result Online()
        {
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.CurrentSubAct = SubCANopenAction.GetPlcType;
            }
            return this.DispatchOnline();
        }

        private Result DispatchOnline()
        {
            switch (this.CurrentSubAct)
            {
                case SubCANopenAction.GetPlcType:
                    {
                        // On a match GetPlcType would move on to GetWorkingMode, and its InProcess
                        // is reported as Done. Resetting to NoAction right after keeps Online to
                        // this one exchange.
                        var rc = this.GetPlcType();
                        this.CurrentSubAct = SubCANopenAction.NoAction;
                        if (rc == Result.InProcess)
                        {
                            rc = Result.Done;
                        }

                        return rc;
                    }
            }
            this.CurrentSubAct = SubCANopenAction.NoAction;

            return Result.Done;
        }

        /// <summary>
        /// Get LCDMaster working mode
        /// </summary>
        public Result GetWorkingMode()
        {
            // Completes in one call: the mode is read, stored in WorkMode, and the manager returns
            // to idle with Done or FailedCommunication.
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.ErrorResult = Result.None;
                this.WorkMode = WorkingMode.Unknown; // initial value 
                this.CurrentSubAct = SubCANopenAction.GetWorkingMode;
            }

            return this.DispatchGetWorkingMode();
        }

        /// <summary>
        /// Set LCDMaster working mode, WorkMode filed need be assigned value.
        /// </summary>
        public Result SetWorkingMode()
        {
            // Sequence: GetPlcStatus, StopPLC if running, EnableConfigFlag, DownloadMasterInfo
            // with TargetMaster and WorkMode, and the request and response loop.
            // TerminateDownloading follows with its own loop, then ResetRequestFlag and
            // DisableConfigFlag.
            if (this.CurrentSubAct == SubCANopenAction.NoAction)
            {
                this.ErrorResult = Result.None;
                this.CurrentSubAct = SubCANopenAction.GetPlcStatus;
            }

            return this.DispatchSetWorkingMode(ref this.TargetMaster);
        }

        private Result DispatchGetWorkingMode()
        {
            if (this.CurrentSubAct == SubCANopenAction.GetWorkingMode)
            {
                return this.CheckWorkingModeForExecution();
            }
            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.Done;
        }

        private Result DispatchSetWorkingMode(ref CANopenMaster master)
        {
            switch (this.CurrentSubAct)
            {
                case SubCANopenAction.GetPlcStatus:
                    return this.GetPlcStatus();
                case SubCANopenAction.StopPLC:
                    return this.SetPLCStop();
                case SubCANopenAction.EnableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Enable, SubCANopenAction.DownloadMasterInfo);
                case SubCANopenAction.DownloadMasterInfo:
                    this.RequestedDataType = SubCANopenAction.DownloadMasterInfo;
                    return this.DownloadMasterInfo(master, this.WorkMode);
                case SubCANopenAction.SetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return this.GetResponseFlag();
                case SubCANopenAction.LoadData:
                    return this.LoadSetWorkingModeData();
                case SubCANopenAction.TerminateDownloading:
                    this.RequestedDataType = SubCANopenAction.TerminateDownloading;
                    return this.TerminateDownload();
                case SubCANopenAction.ResetRequestFlag:
                    return this.SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return this.SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.Done;
        }

        //++ Private Functions
        private void Init()
        {
            this.RegisterForWorkModeInCANopen = 0xC334;
            this.RegisterForRunningState = 0x40D7;
            this.RegisterForConfigFlagInCANopen = 0x42BC;
            this.RegisterForRequestFlagInCANopen = 0x657B;
            this.RegisterForRequestDataInCANopen = 0x657C;
            this.RegisterForResponseDataInCANopen = 0x6194;

            // The scan covers node IDs 1 to 64; LoadSlaveRevision skips the master's own node ID.
            this.MinSlaveID = 1;
            this.MaxSlaveID = 64;
            this.IsScanRunning = false;
        }

        /// <summary>
        /// Puts every cursor on its first element, so a download starts at slave 0 with no earlier
        /// error.
        /// </summary>
        private void DownloadInitialization()
        {
            this.ErrorResult = Result.None;
            this.IndexCurrentSlave = 0;
            this.IndexCurrentRxPdo = 0;
            this.IndexCurrentTxPdo = 0;
            this.IndexCurrentInitSdo = 0;
        }

        /// <summary>
        /// Chooses where a cancelled scan resumes cleanup. In NoAction, GetWorkingMode or
        /// EnableConfigFlag nothing has been enabled, so the scan goes idle. While the master
        /// request or the request flag is pending, only the config flag is turned off. Any other
        /// step, GetPlcType included, resets the request flag first, which then leads to
        /// DisableConfigFlag.
        /// </summary>
        private void ResetCommFlag()
        {
            if (this.CurrentSubAct == SubCANopenAction.NoAction || this.CurrentSubAct == SubCANopenAction.GetWorkingMode || this.CurrentSubAct == SubCANopenAction.EnableConfigFlag)
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
            }
            else if (this.CurrentSubAct == SubCANopenAction.RequestMasterInfo || this.CurrentSubAct == SubCANopenAction.SetRequestFlag)
            {
                this.CurrentSubAct = SubCANopenAction.DisableConfigFlag;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            }
        }

        /// <summary>
        /// Advances and returns the shared index modulo 256 so it fits one byte; after 255 comes 0.
        /// A fresh value per request lets GetResponseFlag tell a new response from the previous
        /// one.
        /// </summary>
        private uint ApplyNewMsgIndex()
        {
            return MsgIndex = (MsgIndex + 1) & 0xFF;
        }

        /// <summary>
        /// Returns the first index at or after startIndex whose PDO is enabled, or Pdos.Count when
        /// there is none. Callers compare the result with Count to decide whether a PDO remains.
        /// Example: Enable flags false, true, false searched from 0 give 1.
        /// </summary>
        private int GetIndexPdo(int startIndex, System.Collections.ObjectModel.ObservableCollection<PDO> Pdos)
        {
            while (startIndex < Pdos.Count)
            {
                if (Pdos[startIndex].Enable)
                {
                    break;
                }
                startIndex++;
            }

            return startIndex;
        }

        /// <summary>
        /// Same search over slaves. A slave qualifies if it exchanges data or has init SDOs, so one
        /// with neither is never downloaded; for example, a first slave with neither and a second
        /// with data exchange give 1.
        /// </summary>
        private int GetIndexSlave(int startIndex, List<CANopenSlave> slaves)
        {
            while (startIndex < slaves.Count)
            {
                if (slaves[startIndex].EnableDataExchangement || slaves[startIndex].InitSdos.Count > 0)
                {
                    break;
                }
                startIndex++;
            }

            return startIndex;
        }

        /// <summary>
        /// Identifies the PLC with the connector's 0x67 function and accepts it only when its
        /// serial number equals the configured one. A match continues to the working-mode check;
        /// otherwise the manager goes idle with MasterNotMatch or FailedCommunication.
        /// </summary>
        private Result GetPlcType()
        {
            short SoftwareVersion;
            short SoftwareSVN;
            short BuildTime;
            short SerialNumber;
            if (!CommgrConnector.Send0x67Func(out SoftwareVersion, out SoftwareSVN, out BuildTime, out SerialNumber))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            else
            {
                if (SerialNumber == this.ProcessManagerConfiguration.SerialNumber)
                {
                    this.CurrentSubAct = SubCANopenAction.GetWorkingMode;
                    return Result.InProcess;
                }
                else if (SerialNumber != this.ProcessManagerConfiguration.SerialNumber)
                {
                    this.CurrentSubAct = SubCANopenAction.NoAction;
                    return Result.MasterNotMatch;
                }
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.UnknownError;
        }

        /// <summary>
        /// Reads the working-mode register: 0 means Master and any other value means Slave. A
        /// successful read therefore never yields Unknown, which comes back only together with
        /// false.
        /// </summary>
        private bool CommunicateToGetWorkingMode(out WorkingMode workingMode)
        {
            short mode = 0;
            bool hr = CommgrConnector.Send0x03Func(this.RegisterForWorkModeInCANopen, out mode);

            if (hr)
            {
                workingMode = (mode == 0) ? WorkingMode.Master : WorkingMode.Slave;
                return hr;
            }

            workingMode = WorkingMode.Unknown;
            return hr;
        }

        private bool CommunicateToSetWorkingMode(WorkingMode mode)
        {
            return CommgrConnector.Send0x06Func(RegisterForWorkModeInCANopen, (short)mode);
        }

        /// <summary>
        /// A scan goes on only in Master mode. Slave ends it with NotInMasterMode before any flag
        /// has been written.
        /// </summary>
        private Result CheckWorkingModeForScanning()
        {
            WorkingMode mode = WorkingMode.Unknown;

            if (!this.CommunicateToGetWorkingMode(out mode))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            if (mode == WorkingMode.Master)
            {
                this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
                return Result.InProcess;
            }
            else if (mode == WorkingMode.Slave)
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.NotInMasterMode;
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.UnknownError;
        }

        /// <summary>
        /// Used by GetWorkingMode and returns the manager to idle in both outcomes. WorkMode
        /// changes only after a successful read, so on failure it keeps the Unknown set when the
        /// operation started.
        /// </summary>
        private Result CheckWorkingModeForExecution()
        {
            WorkingMode mode = WorkingMode.Unknown;

            bool hr = this.CommunicateToGetWorkingMode(out mode);

            this.CurrentSubAct = SubCANopenAction.NoAction;
            if (!hr)
            {
                return Result.FailedCommunication;
            }

            this.WorkMode = mode;
            return Result.Done;
        }

        private Result SetWorkingModeForExecution()
        {
            bool hr = this.CommunicateToSetWorkingMode(this.WorkMode);

            this.CurrentSubAct = SubCANopenAction.NoAction;
            if (!hr)
            {
                return Result.FailedCommunication;
            }

            return Result.Done;
        }

        /// <summary>
        /// Writes the config flag as a single bit. Enabling opens a sequence and moves to
        /// nextAction. Disabling ends a flag-based sequence: it clears IsScanRunning and returns
        /// the recorded ErrorResult or Done. A failed write ends at once with FailedCommunication,
        /// on either value.
        /// </summary>
        private Result SetConfigFlag(FlagValue value, SubCANopenAction nextAction)
        {
            ErrorProcessor.Record("CANopen: Set Config Flag: " + value.ToString());
            if (!CommgrConnector.Send0x05Func(this.RegisterForConfigFlagInCANopen, (value == FlagValue.Enable ? true : false)))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            if (value == FlagValue.Enable)
            {
                this.CurrentSubAct = nextAction;
                return Result.InProcess;
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            this.IsScanRunning = false;

            if (this.ErrorResult != Result.None)
            {
                return this.ErrorResult;
            }
            else
            {
                return Result.Done;
            }
        }

        /// <summary>
        /// Sends the 2-byte master-info request: function code at byte 0, a fresh message index at
        /// byte 1. A failed write skips the request flag and goes straight to disabling the config
        /// flag, with FailedCommunication recorded. InProcess is returned either way, so the caller
        /// runs the cleanup.
        /// </summary>
        private Result RequestMasterInfo()
        {
            var message = new byte[(int)DataSize.RequsetMaster];
            // Copies the last of the four converted bytes, the same byte Pack1Byte uses, as the
            // one-byte message index.
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: this.ApplyNewMsgIndex(), isLittleEndian: System.BitConverter.IsLittleEndian), sourceIndex: (int)ByteLength.Integer - 1,
                destinationArray:
                    message, destinationIndex: (int)RequestedDownloadMaster.MsgIndex, length: (int)ByteLength.Byte);
            message[(int)RequestedDownloadMaster.FuncitonCode] = (byte)CANopenFuncCode.GetMaster;
            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        /// <summary>
        /// Builds and sends the SDO read chosen by RequestedDataType for the current SlaveNodeId. A
        /// send failure or an unexpected type is stored in ErrorResult and redirects to
        /// ResetRequestFlag, overriding the NoAction that RequestSdoMessage sets on failure.
        /// InProcess is returned in every case.
        /// </summary>
        private Result RequestSalveInfo()
        {
            Result result = Result.None;
            switch (this.RequestedDataType)
            {
                case SubCANopenAction.RequestSlaveDeviceType:
                    result = this.RequestSalveDeviceType();
                    break;
                case SubCANopenAction.RequestSlaveVendorID:
                    result = this.RequestSalveVendorID();
                    break;
                case SubCANopenAction.RequestSlaveProductCode:
                    result = this.RequestSalveProductCode();
                    break;
                case SubCANopenAction.RequestSlaveRevision:
                    result = this.RequestSalveRevision();
                    break;
                default:
                    result = Result.UnknownError;
                    break;
            }

            if (result == Result.FailedCommunication || result == Result.UnknownError)
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = result;
            }

            return Result.InProcess;
        }

        /// <summary>
        /// Each of these four helpers rebuilds SlaveSdoMsg as a read of one identity entry and
        /// sends it; on success RequestSdoMessage then moves the step to SetRequestFlag.
        /// </summary>
        private Result RequestSalveDeviceType()
        {
            this.QuerySlaveBySdoMsg((int)EdsIndex.IdxDeviceType, (byte)EdsIndex.SubIdxDeviceType);
            return this.RequestSdoMessage(ref this.SlaveSdoMsg);
        }

        private Result RequestSalveVendorID()
        {
            this.QuerySlaveBySdoMsg((int)EdsIndex.IdxVendorID, (byte)EdsIndex.SubIdxVendorID);
            return this.RequestSdoMessage(ref this.SlaveSdoMsg);
        }

        private Result RequestSalveProductCode()
        {
            this.QuerySlaveBySdoMsg((int)EdsIndex.IdxProductCode, (byte)EdsIndex.SubIdxProductCode);
            return this.RequestSdoMessage(ref this.SlaveSdoMsg);
        }

        private Result RequestSalveRevision()
        {
            this.QuerySlaveBySdoMsg((int)EdsIndex.IdxRevision, (byte)EdsIndex.SubIdxRevision);
            return this.RequestSdoMessage(ref this.SlaveSdoMsg);
        }

        /// <summary>
        /// Wraps RequestSdoMessage for SendSdo and SendParamSdo. Any failure, including a write
        /// length other than 1, 2, 4 or 8 bytes, records FailedCommunication and goes to
        /// DisableConfigFlag, because no request was written.
        /// </summary>
        private Result RequestSendSdoMessage(ref SDO message)
        {
            if (this.RequestSdoMessage(ref message) == Result.FailedCommunication)
            {
                this.CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        /// <summary>
        /// Builds the send-SDO request: an 8-byte header, plus the data bytes for a write, where a
        /// 1-byte value still takes 2 bytes. Example: any read gives 8 bytes, a 1-byte write 10 and
        /// a 4-byte write 12. Here Length counts bytes; DownloadInitSdo treats an SDO Length as
        /// bits.
        /// </summary>
        private Result RequestSdoMessage(ref SDO message)
        {
            bool isLittle = System.BitConverter.IsLittleEndian;
            int length;


            if (message.Command == SDO.ServiceCode.Read)
            {
                length = (int)DataSize.RequestSendReadSDO;
            }
            else
            {
                length = (int)DataSize.RequestSendReadSDO + (message.Length == (int)ByteLength.Byte ? (int)ByteLength.Short : message.Length);
            }

            var request = new byte[length];
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: ApplyNewMsgIndex(), isLittleEndian: isLittle), sourceIndex: (int)ByteLength.Integer - 1,
                destinationArray: request, destinationIndex: (int)RequestedSendSdoOffset.MsgIndex, length: (int)ByteLength.Byte);
            request[(int)RequestedSendSdoOffset.FuncitonCode] = (byte)CANopenFuncCode.SendSDO;
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: (int)message.NodeId, isLittleEndian: isLittle), sourceIndex: (int)ByteLength.Integer - 1,
                destinationArray: request, destinationIndex: (int)RequestedSendSdoOffset.NodeID, length: (int)ByteLength.Byte);
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: (int)message.Command, isLittleEndian: isLittle), sourceIndex: (int)ByteLength.Integer - 1,
                destinationArray: request, destinationIndex: (int)RequestedSendSdoOffset.ServiceCode, length: (int)ByteLength.Byte);
            request[(int)RequestedSendSdoOffset.DataLength] = message.Length;
            request[(int)RequestedSendSdoOffset.SubIndex] = message.SubIndex;
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: message.Index, isLittleEndian: false), sourceIndex: 0,
                destinationArray: request, destinationIndex: (int)RequestedSendSdoOffset.Index, length: (int)ByteLength.Short);
            // Reads carry no data. A write's value goes at offset 8 in the width its Length names,
            // and any other Length returns before anything is sent.
            if (message.Command == SDO.ServiceCode.Write)
            {
                if (message.Length == (int)ByteLength.Byte)
                {
                    this.Pack1Byte(ref request, (uint)message.Value, (int)RequestedSendSdoOffset.Data);
                }
                else if (message.Length == (int)ByteLength.Short)
                {
                    Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: (short)message.Value, isLittleEndian: isLittle), sourceIndex: 0,
                        destinationArray: request, destinationIndex: (int)RequestedSendSdoOffset.Data, length: (int)ByteLength.Short);
                }
                else if (message.Length == (int)ByteLength.Integer)
                {
                    this.Pack4Bytes(ref request, (uint)message.Value, (int)RequestedSendSdoOffset.Data, isLittle);
                }
                else if (message.Length == (int)ByteLength.Long)
                {
                    this.Pack8Bytes(ref request, (uint)message.Value, (int)RequestedSendSdoOffset.Data);
                }
                else
                {
                    this.CurrentSubAct = SubCANopenAction.NoAction;
                    return Result.FailedCommunication;
                }
            }
            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, request, false))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            return Result.InProcess;
        }

        /// <summary>
        /// Writes 1 (Enable) or 0 (Disable) to the request-flag register. Success after enabling
        /// starts response polling; success after disabling leads to DisableConfigFlag. On failure,
        /// FailedCommunication is recorded. Master-info, send-SDO and master-download requests go
        /// straight to DisableConfigFlag, other download requests to TerminateDownloading, and
        /// slave scan reads to ResetRequestFlag.
        /// </summary>
        private Result SetRequestFlag(FlagValue value)
        {
            ErrorProcessor.Record("CANopen: Set Request Flag " + value.ToString());
            if (!CommgrConnector.Send0x06Func(RegisterForRequestFlagInCANopen, (short)value))
            {
                if (this.RequestedDataType == SubCANopenAction.RequestMasterInfo || this.RequestedDataType == SubCANopenAction.RequestSdoMessage || this.RequestedDataType == SubCANopenAction.DownloadMasterInfo)
                {
                    this.CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                }
                else if (GetCommicationCategory(this.RequestedDataType) == CommunicationCategory.Downloading)
                {
                    this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                }
                else
                {
                    this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                }
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                if (value == FlagValue.Enable)
                {
                    this.CurrentSubAct = SubCANopenAction.GetResponseFlag;
                }
                else
                {
                    this.CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                }
            }
            return Result.InProcess;
        }

        /// <summary>
        /// Polls the response register and compares its byte at offset 1 with the last request's
        /// index. A match moves to LoadData. A mismatch stays on this step for the next call, up to
        /// MaxRetryCountCANopen extra polls; then GetResponseFailed is recorded and cleanup starts
        /// at ResetRequestFlag. A failed read records FailedCommunication and goes to the same
        /// cleanup.
        /// </summary>
        private Result GetResponseFlag()
        {
            ErrorProcessor.Record("CANopen: Get Response Flag" + this.RetryMsgCount.ToString());
            var result = new byte[(int)DataSize.GetResponse];
            if (CommgrConnector.Send0x03Func(RegisterForResponseDataInCANopen, (short)DataSize.GetResponse, out result))
            {
                // The echoed byte goes last in a four-byte buffer, as in Unpack1Byte, before being
                // compared with MsgIndex.
                if (CommProcessUtilies.ToStructure<int>(new byte[] { (byte)0, (byte)0, (byte)0, result[(int)RequestedSendSdoOffset.MsgIndex] }, System.BitConverter.IsLittleEndian) == MsgIndex)
                {
                    this.CurrentSubAct = SubCANopenAction.LoadData;
                    this.RetryMsgCount = 0;
                    return Result.InProcess;
                }
                else if (this.RetryMsgCount < MaxRetryCountCANopen)
                {
                    this.RetryMsgCount++;
                    this.CurrentSubAct = SubCANopenAction.GetResponseFlag;
                    return Result.InProcess;
                }
                else
                {
                    ErrorProcessor.Record("CANopen: No Response, Timeout!");
                    this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                    this.RetryMsgCount = 0;
                    this.ErrorResult = Result.GetResponseFailed;
                    return Result.InProcess;
                }
            }

            this.RetryMsgCount = 0;
            this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            this.ErrorResult = Result.FailedCommunication;
            return Result.InProcess;
        }

        /// <summary>
        /// Routes the response to the parser for the scan request in RequestedDataType; only the
        /// revision parser can return a deviceId.
        /// </summary>
        private Result LoadScanData(out object deviceId)
        {
            deviceId = null;

            if (RequestedDataType == SubCANopenAction.RequestMasterInfo)
                return LoadMasterInfo();

            if (RequestedDataType == SubCANopenAction.RequestSlaveDeviceType)
                return LoadSalveDeviceType();

            if (RequestedDataType == SubCANopenAction.RequestSlaveVendorID)
                return LoadSalveVendorID();

            if (RequestedDataType == SubCANopenAction.RequestSlaveProductCode)
                return LoadSalveProductCode();

            if (RequestedDataType == SubCANopenAction.RequestSlaveRevision)
                return LoadSlaveRevision(out deviceId);

            CurrentSubAct = SubCANopenAction.ResetRequestFlag;

            return Result.UnknownError;
        }

        /// <summary>
        /// Reads 28 bytes of the master's answer and fills the scan's master entry. Heartbeat is
        /// marked checked only when the producer time is above 0, and the SYNC COB-ID is stored as
        /// absolute. The caller gets HasGottenMaster, but the scan continues with the first slave's
        /// device type, so it must keep calling.
        /// </summary>
        private Result LoadMasterInfo()
        {
            var resultBytes = new byte[(int)DataSize.LoadMaster];
            if (!CommgrConnector.Send0x03Func(this.RegisterForResponseDataInCANopen, (short)DataSize.LoadMaster, out resultBytes))
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = Result.FailedCommunication;
                return Result.InProcess;
            }

            bool isLittle = System.BitConverter.IsLittleEndian;

            this.ScanningNetInfo.AddMaster(null, this.Unpack1Byte(ref resultBytes, (int)CANopenMasterDataOffset.NodeID), string.Empty);
            this.ScanningNetInfo.Master.IdentityObj.VendorID = this.Unpack4Bytes(ref resultBytes, (int)CANopenMasterDataOffset.VendorID);
            this.ScanningNetInfo.Master.IdentityObj.ProductCode = this.Unpack4Bytes(ref resultBytes, (int)CANopenMasterDataOffset.ProductCode);
            this.ScanningNetInfo.Master.IdentityObj.Revision = this.Unpack4Bytes(ref resultBytes, (int)CANopenMasterDataOffset.Revision);
            this.ScanningNetInfo.Master.HBProducerTime = this.Unpack2Bytes(ref resultBytes, (int)CANopenMasterDataOffset.HearbeatTime);
            this.ScanningNetInfo.Master.CheckedHeartbeat = this.ScanningNetInfo.Master.HBProducerTime > 0;
            this.ScanningNetInfo.Master.SyncCobId.ID = this.Unpack2Bytes(ref resultBytes, (int)CANopenMasterDataOffset.SyncCobId);
            this.ScanningNetInfo.Master.SyncCobId.IsOffset = false;
            this.ScanningNetInfo.Master.SyncPeriod = this.Unpack2Bytes(ref resultBytes, (int)CANopenMasterDataOffset.SyncProducerTime);
            this.ScanningNetInfo.Master.Baudrate = this.Unpack1Byte(ref resultBytes, (int)CANopenMasterDataOffset.Baudrate);

            //Seems not continue
            this.ScanningNetInfo.Master.IdentityObj.DeviceType = this.UnpackUncontinueByte(ref resultBytes, (int)CANopenMasterDataOffset.DeviceType, 4);

            this.CurrentSubAct = SubCANopenAction.RequestSlaveDeviceType; // continue to ask slave information

            return Result.HasGottenMaster;
        }

        /// <summary>
        /// Only a failed register read stops the scan. A device error code, such as for a node that
        /// does not exist, leaves Value at the 0 set by QuerySlaveBySdoMsg, so the field gets 0 and
        /// the scan moves on to the vendor ID.
        /// </summary>
        private Result LoadSalveDeviceType()
        {
            Result rc = this.LoadSdoInfo(ref this.SlaveSdoMsg);
            if (rc != Result.FailedCommunication)
            {
                this.SlaveIdentity.DeviceType = (uint)this.SlaveSdoMsg.Value;
                this.CurrentSubAct = SubCANopenAction.RequestSlaveVendorID;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = rc;
            }

            return Result.InProcess;
        }

        /// <summary>
        /// Same pattern as the device-type load: it stores the vendor ID and moves on to the
        /// product code.
        /// </summary>
        private Result LoadSalveVendorID()
        {
            Result rc = this.LoadSdoInfo(ref this.SlaveSdoMsg);
            if (rc != Result.FailedCommunication)
            {
                this.SlaveIdentity.VendorID = (uint)this.SlaveSdoMsg.Value;
                this.CurrentSubAct = SubCANopenAction.RequestSlaveProductCode;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = rc;
            }

            return Result.InProcess;
        }

        private Result LoadSalveProductCode()
        {
            Result rc = this.LoadSdoInfo(ref this.SlaveSdoMsg);
            if (rc != Result.FailedCommunication)
            {
                this.SlaveIdentity.ProductCode = (uint)this.SlaveSdoMsg.Value;
                this.CurrentSubAct = SubCANopenAction.RequestSlaveRevision;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = rc;
            }

            return Result.InProcess;
        }

        /// <summary>
        /// Finishes one node: stores the revision and, when SlaveIdentity.IsInvalid() is false,
        /// gives the slave a new Guid as deviceId and adds it to ScanningNetInfo. HasGottenSlave is
        /// returned for every node read, so a null deviceId means nothing was added.
        /// </summary>
        private Result LoadSlaveRevision(out object deviceId)
        {
            deviceId = null;
            Result rc = this.LoadSdoInfo(ref this.SlaveSdoMsg);
            if (rc == Result.FailedCommunication)
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                this.ErrorResult = rc;
                return Result.InProcess;
            }

            this.SlaveIdentity.Revision = (uint)this.SlaveSdoMsg.Value;
            if (!this.SlaveIdentity.IsInvalid())
            {
                deviceId = Guid.NewGuid();
            }

            if (!this.SlaveIdentity.IsInvalid())
            {
                this.ScanningNetInfo.AddSlave(deviceId, this.SlaveNodeId, string.Empty, ref this.SlaveIdentity, false, string.Empty);
            }
            rc = Result.HasGottenSlave;

            // Moves to the next node until MaxSlaveID has been read, skipping the master's node
            // ID: with the master at 5, the node after 4 is 6. After the last node the scan goes
            // to cleanup.
            if (this.SlaveNodeId < this.MaxSlaveID)
            {
                this.SlaveNodeId = this.SlaveNodeId + 1;
                if (this.SlaveNodeId == this.ScanningNetInfo.Master.NodeId)     // skip Master ID
                {
                    this.SlaveNodeId++;
                }
                // Only NodeId is set here; the device-type request that follows rebuilds the rest
                // of the message.
                this.SlaveSdoMsg.NodeId = this.SlaveNodeId;


                this.CurrentSubAct = SubCANopenAction.RequestSlaveDeviceType;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            }

            return rc;
        }

        /// <summary>
        /// A failed read or a device error code from LoadSdoInfo becomes the operation's final
        /// result. The sequence goes on to ResetRequestFlag in every case.
        /// </summary>
        private Result LoadSendSdoMessage(ref SDO message)
        {
            Result rc = this.LoadSdoInfo(ref message);
            if (rc != Result.InProcess)
            {
                this.ErrorResult = rc;
            }
            this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            return Result.InProcess;
        }

        /// <summary>
        /// Reads the 14-byte send-SDO response. Byte 3 holds the device's response code, and
        /// anything but Success is mapped through AnalyzeResponseCode. Otherwise byte 5 gives the
        /// value length, and the value is gathered from offset 4; InProcess signals success.
        /// </summary>
        private Result LoadSdoInfo(ref SDO message)
        {
            var responseBytes = new byte[(int)DataSize.LoadSDO];

            if (!CommgrConnector.Send0x03Func(this.RegisterForResponseDataInCANopen, (short)DataSize.LoadSDO, out responseBytes))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            bool isLittle = System.BitConverter.IsLittleEndian;

            uint responseCode = Unpack1Byte(ref responseBytes, (int)ReceivedSendSdoOffset.ResponseCode);
            if (responseCode != (uint)ResponseCode.Success)
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return AnalyzeResponseCode((ResponseCode)responseCode);
            }

            uint length = Unpack1Byte(ref responseBytes, (int)ReceivedSendSdoOffset.DataLength);

            // A 4-byte value comes from offsets 4, 6, 7 and 9, around the length byte at 5. A
            // 2-byte value comes from 4 and 7, and a length other than 1, 2 or 4 gives 0.
            message.Value = this.UnpackUncontinueByte(ref responseBytes, (int)ReceivedSendSdoOffset.Value, length);

            return Result.InProcess;
        }



        /// <summary>
        /// Translates a device response code into a Result. IvalidMessage, Timeout and any unlisted
        /// code become UnknownError.
        /// </summary>
        private Result AnalyzeResponseCode(ResponseCode code)
        {
            Result rc = Result.UnknownError;

            if (code == ResponseCode.Success)
            {
                rc = Result.Done;
            }
            else if (code == ResponseCode.NotMaster)
            {
                rc = Result.NotInMasterMode;
            }
            else if (code == ResponseCode.Invalid)
            {
                rc = Result.InvalidResponse;
            }
            else if (code == ResponseCode.InvalidDataLength)
            {
                rc = Result.InvalidDataLength;
            }
            else if (code == ResponseCode.SlaveNotExist)
            {
                rc = Result.DestinationNotExist;
            }
            else
            {
                rc = Result.UnknownError;
            }

            return rc;
        }

        /// <summary>
        /// Read request reused for every identity query in a scan; QuerySlaveBySdoMsg creates it on
        /// first use.
        /// </summary>
        private SDO SlaveSdoMsg;

        /// <summary>
        /// Identity of the node being scanned. It is cleared at each node's device-type step and
        /// filled by the four SDO loads before it may be added to ScanningNetInfo.
        /// </summary>
        private IdentityObject SlaveIdentity;

        /// <summary>
        /// Turns SlaveSdoMsg into a read of index and subIdx on SlaveNodeId. Value and Length are
        /// zeroed, so an error answer from the device leaves 0 in Value.
        /// </summary>
        private void QuerySlaveBySdoMsg(int index, byte subIdx)
        {
            this.SlaveSdoMsg = this.SlaveSdoMsg ?? new SDO();
            this.SlaveSdoMsg.NodeId = this.SlaveNodeId;
            this.SlaveSdoMsg.Command = SDO.ServiceCode.Read;
            this.SlaveSdoMsg.Index = (ushort)index;
            this.SlaveSdoMsg.SubIndex = subIdx;
            this.SlaveSdoMsg.Value = 0;
            this.SlaveSdoMsg.Length = 0;
        }

        /// <summary>
        /// Reads the run-state bit. Stopped goes straight to EnableConfigFlag, running goes through
        /// StopPLC first, and any other byte ends with UnknownError. Download and SetWorkingMode
        /// both start here, so each stops a running PLC before writing settings.
        /// </summary>
        private Result GetPlcStatus()
        {
            ErrorProcessor.Record("CANopen Download: Get PLC Status");

            byte plcStatus = 0;
            if (!CommgrConnector.Send0x01Func(this.RegisterForRunningState, out plcStatus))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            if (plcStatus == (byte)RunningStatus.Stop)
            {
                this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
                return Result.InProcess;
            }
            else if (plcStatus == (byte)RunningStatus.Run)
            {
                this.CurrentSubAct = SubCANopenAction.StopPLC;
                return Result.InProcess;
            }

            this.CurrentSubAct = SubCANopenAction.NoAction;
            return Result.UnknownError;
        }

        /// <summary>
        /// Writes false to the run state, then continues to EnableConfigFlag without reading the
        /// state back.
        /// </summary>
        private Result SetPLCStop()
        {
            ErrorProcessor.Record("CANopen Download: Set PLC Stop");
            if (!CommgrConnector.Send0x05Func(this.RegisterForRunningState, false))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;

            return Result.InProcess;
        }

        /// <summary>
        /// DownloadMasterInfo
        /// </summary>
        /// <remarks>
        /// 1.Master Status GetPLCStatus 寫入參數區
        /// 2.加EnableConfigFlag, 使寫入都與CPU Config DB內容一致
        /// 3.加SetRequestFlag, 使CPU Config DB內容 生效
        /// 4.組master Data並透過0x10 寫入 0x657C
        /// </remarks>
        private Result DownloadMasterInfo(CANopenMaster master, WorkingMode mode)
        {
            // Packs the 16-byte master request: heartbeat time at 2, SYNC COB-ID at 4, SYNC period
            // at 8, work mode at 12 and 13, baud rate at 14 and node ID at 15. Master mode is
            // written as two zero bytes, matching the read side, where 0 means Master.
            ErrorProcessor.Record("CANopen Download: Master Properties. ");
            var message = new byte[(int)DataSize.DownloadMasterInfo];

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)RequestedDownloadMaster.MsgIndex);
            message[(int)RequestedDownloadMaster.FuncitonCode] = (byte)CANopenFuncCode.SetMaster;
            this.Pack2Bytes(ref message, master.HBProducerTime, (int)RequestedDownloadMaster.HeartbeatProducerTime);
            this.Pack4Bytes(ref message, master.SyncCobId.ID, (int)RequestedDownloadMaster.SyncCobID);
            this.Pack4Bytes(ref message, master.SyncPeriod, (int)RequestedDownloadMaster.SyncProducerTime);
            if (mode == WorkingMode.Master)
            {
                message[(int)RequestedDownloadMaster.WorkMode] = 0;
                message[(int)RequestedDownloadMaster.WorkMode + (int)ByteLength.Byte] = 0;
            }
            else
            {
                this.Pack2Bytes(ref message, (uint)mode, (int)RequestedDownloadMaster.WorkMode);
            }
            this.Pack1Byte(ref message, (byte)master.NodeId, (int)RequestedDownloadMaster.NodeID);
            this.Pack1Byte(ref message, (byte)master.Baudrate, (int)RequestedDownloadMaster.BaudRate);


            CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false);

            this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            return Result.InProcess;
        }

        private Result DownloadSlaveBasicInfo(CANopenSlave slave)
        {
            // Packs the 40-byte slave request. Guard time and heartbeat producer time are sent as
            // 0 unless the slave both supports and has checked that feature. Up to three heartbeat
            // consumers are sent, with missing ones written as 0.
            ErrorProcessor.Record("CANopen Download: Slave Properties. ID: " + slave.NodeId.ToString());
            var message = new byte[(int)DataSize.DownloadSlaveBasicInfo];

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)RequestedDownloadSlaveBasic.MsgIndex);
            message[(int)RequestedDownloadSlaveBasic.FuncitonCode] = (byte)CANopenFuncCode.SetSlaveBasic;
            this.Pack1Byte(ref message, slave.NodeId, (int)RequestedDownloadSlaveBasic.NodeID);
            this.Pack1Byte(ref message, slave.LifeTimeFactor, (int)RequestedDownloadSlaveBasic.LifeTimeFactor);
            this.Pack4Bytes(ref message, slave.IdentityObj.VendorID, (int)RequestedDownloadSlaveBasic.VenderID);
            this.Pack4Bytes(ref message, slave.IdentityObj.DeviceType, (int)RequestedDownloadSlaveBasic.DevpicpeType);
            this.Pack4Bytes(ref message, slave.IdentityObj.ProductCode, (int)RequestedDownloadSlaveBasic.ProductCode);
            this.Pack4Bytes(ref message, slave.IdentityObj.Revision, (int)RequestedDownloadSlaveBasic.Revision);
            ushort tmpData = (slave.SupportNodeGuard && slave.CheckedNodeGuard) ? slave.GuardTime : (ushort)0;
            this.Pack2Bytes(ref message, tmpData, (int)RequestedDownloadSlaveBasic.GuardTime);
            tmpData = (slave.SupportHeartbeat && slave.CheckedHeartbeat) ? slave.HBProducerTime : (ushort)0;
            this.Pack2Bytes(ref message, tmpData, (int)RequestedDownloadSlaveBasic.HBProducerTime);
            this.Pack2Bytes(ref message, slave.MasterHBConsumTimeout, (int)RequestedDownloadSlaveBasic.MasterConsumerHbTimeout);
            tmpData = slave.Consumers.Count >= 1 ? slave.Consumers[0].Timeout : (ushort)0;
            this.Pack2Bytes(ref message, tmpData, (int)RequestedDownloadSlaveBasic.FirstHBConsumerTimer);
            byte tmpNodeID = slave.Consumers.Count >= 1 ? slave.Consumers[0].NodeId : (byte)0;
            this.Pack1Byte(ref message, tmpNodeID, (int)RequestedDownloadSlaveBasic.FirstHBConsumerNodeID);
            tmpData = slave.Consumers.Count >= 2 ? slave.Consumers[1].Timeout : (ushort)0;
            // The second consumer's timer is split: one byte at 28 and the other three bytes on at
            // 31, around offsets 29 and 30, which carry the first and second consumer node IDs.
            this.Pack2Bytes(ref message, tmpData, (int)RequestedDownloadSlaveBasic.SecondHBConsumerTimer, 3);
            tmpNodeID = slave.Consumers.Count >= 2 ? slave.Consumers[1].NodeId : (byte)0;
            this.Pack1Byte(ref message, tmpNodeID, (int)RequestedDownloadSlaveBasic.SecondHBConsumerNodeID);
            tmpData = slave.Consumers.Count >= 3 ? slave.Consumers[2].Timeout : (ushort)0;
            this.Pack2Bytes(ref message, tmpData, (int)RequestedDownloadSlaveBasic.ThirdHBConsumerTimer);
            tmpNodeID = slave.Consumers.Count >= 3 ? slave.Consumers[2].NodeId : (byte)0;
            this.Pack1Byte(ref message, tmpNodeID, (int)RequestedDownloadSlaveBasic.ThirdHBConsumerNodeID);

            var tmpByteArray = new byte[1];
            // The low nibble holds the RxPDO mapping size and the high nibble the TxPDO size, both
            // counted for the VarList method. For example, 3 and 2 give 0x23, leaving 4 bits per
            // count.
            tmpByteArray[0] = (byte)((byte)(slave.GetRxPdoMappingSize((byte)MappingMethodType.VarList)) | (byte)(slave.GetTxPdoMappingSize((byte)MappingMethodType.VarList) << 4));
            message[(int)RequestedDownloadSlaveBasic.PdoCount] = tmpByteArray[0];
            // PDO start addresses are twice the stored offsets, so an offset of 10 is sent as 20.
            // They are 0 when the slave does not exchange data or has no PDOs in that direction.
            uint startAddress = (uint)((slave.EnableDataExchangement && (slave.RxPdos.Count > 0)) ? slave.RxPdoStartOffset * 2 : 0);
            this.Pack2Bytes(ref message, startAddress, (int)RequestedDownloadSlaveBasic.RxPdoStartAddr);
            startAddress = (uint)((slave.EnableDataExchangement && (slave.TxPdos.Count > 0)) ? slave.TxPdoStartOffset * 2 : 0);
            this.Pack2Bytes(ref message, startAddress, (int)RequestedDownloadSlaveBasic.TxPdoStartAddr);

            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        private Result DownloadPdo(PDO pdo, uint nodeId)
        {
            int pdoIndex = pdo.PdoType == PdoDirection.RxPDO ? this.IndexCurrentRxPdo : this.IndexCurrentTxPdo;
            // Sends one PDO's communication settings. The control byte holds the PDO's position in
            // its list in bits 0 to 6 and the direction's enum value from bit 7. If the direction
            // value is 1, position 3 gives 0x83, so the position must stay under 128.
            ErrorProcessor.Record("CANopen Download: PDO " + pdo.PdoType.ToString() + ", index: " + pdoIndex.ToString());
            var message = new byte[(int)DataSize.DownloadPdo];

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)RequestedDownloadPdoProperties.MsgIndex);
            message[(int)RequestedDownloadPdoProperties.FuncitonCode] = (byte)CANopenFuncCode.SetPdo;
            this.Pack1Byte(ref message, nodeId, (int)RequestedDownloadPdoProperties.NodeID);
            var data = new byte[1];
            data[0] = (byte)(pdoIndex | ((int)pdo.PdoType << 7));
            message[(int)RequestedDownloadPdoProperties.PdoContol] = data[0];
            this.Pack4Bytes(ref message, pdo.CobId.ID, (int)RequestedDownloadPdoProperties.CobId);
            this.Pack2Bytes(ref message, pdo.Index, (int)RequestedDownloadPdoProperties.PdoIndex);
            this.Pack1Byte(ref message, pdo.TransmittedType, (int)RequestedDownloadPdoProperties.TransmitType);
            this.Pack1Byte(ref message, (uint)pdo.PdoMappings.Count, (int)RequestedDownloadPdoProperties.CountPdoMapping);
            this.Pack2Bytes(ref message, pdo.InhibitTime, (int)RequestedDownloadPdoProperties.InhibitTime);
            this.Pack2Bytes(ref message, pdo.EventTime, (int)RequestedDownloadPdoProperties.EventTime);
            this.Pack2Bytes(ref message, pdo.InhibitTime, (int)RequestedDownloadPdoProperties.InhibitTime);


            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        private Result DownloadPdoMapping(PDO pdo, uint nodeId)
        {
            int pdoIndex = pdo.PdoType == PdoDirection.RxPDO ? this.IndexCurrentRxPdo : this.IndexCurrentTxPdo;
            // Sends every mapping entry of one PDO, 4 bytes each from offset 4: index (2 bytes),
            // length at +2, subindex at +3. The 36-byte buffer holds eight entries; a ninth would
            // be copied past its end and throw.
            ErrorProcessor.Record("CANopen Download: PDO Mapping " + pdo.PdoType.ToString() + ", index: " + pdoIndex.ToString());
            var message = new byte[(int)DataSize.DownloadPdoMapping];

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)RequestedDownloadPdoMappping.MsgIndex);
            message[(int)RequestedDownloadPdoMappping.FuncitonCode] = (byte)CANopenFuncCode.SetFirstPartPdoMapping;
            this.Pack1Byte(ref message, nodeId, (int)RequestedDownloadPdoMappping.NodeID);
            var data = new byte[1];
            data[0] = (byte)(pdoIndex | ((int)pdo.PdoType << 7));
            message[(int)RequestedDownloadPdoMappping.PdoContol] = data[0];


            int count = pdo.PdoMappings.Count;
            int offset = (int)RequestedDownloadPdoMappping.PDOMapping_0_Index;
            for (int index = 0; index < count; index++)
            {
                this.Pack2Bytes(ref message, pdo.PdoMappings[index].Index, offset);
                offset = offset + (int)ByteLength.Short;

                message[offset] = pdo.PdoMappings[index].Length;
                offset = offset + (int)ByteLength.Byte;

                message[offset] = pdo.PdoMappings[index].SubIndex;

                offset = offset + (int)ByteLength.Byte;
            }


            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        private Result DownloadInitSdo(List<SDO> allSDO, uint nodeId)
        {
            // Sends the next block of a slave's init SDOs, at most MaxCountInitSDO per message,
            // and advances IndexCurrentInitSdo past the ones sent. For example, 7 SDOs go out as
            // 3, 3 and 1. The first message uses SetInitSdoBase with the slave's total count;
            // later ones use SetInitSdoFragment.
            ErrorProcessor.Record("CANopen Download: Init SDO " + this.IndexCurrentInitSdo.ToString());
            bool isFirstMessage = this.IndexCurrentInitSdo == 0 ? true : false;

            int countPerMsg = 0;
            if (allSDO.Count > this.MaxCountInitSDO + IndexCurrentInitSdo)
            {
                countPerMsg = this.MaxCountInitSDO;
            }
            else
            {
                countPerMsg = allSDO.Count - IndexCurrentInitSdo;
            }

            var message = new byte[(int)DataSize.DownlloadInitSdoBase];
            for (int initMessage = 0; initMessage < (int)DataSize.DownlloadInitSdoBase; initMessage++)
            {
                message[initMessage] = 0x0;
            }

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)RequestedDownloadSdo.MsgIndex);
            message[(int)RequestedDownloadSdo.FuncitonCode] = isFirstMessage ? (byte)CANopenFuncCode.SetInitSdoBase : (byte)CANopenFuncCode.SetInitSdoFragment;
            this.Pack1Byte(ref message, nodeId, (int)RequestedDownloadSdo.NodeID);
            // For fragments the count byte holds IndexCurrentInitSdo / 3 - 1, so the second
            // message (cursor 3) sends 0 and the third (cursor 6) sends 1.
            int totalCountPerSlave = isFirstMessage ? allSDO.Count : this.IndexCurrentInitSdo / this.MaxCountInitSDO - 1;
            this.Pack1Byte(ref message, (uint)totalCountPerSlave, (int)RequestedDownloadSdo.Count);


            int offset = (int)RequestedDownloadSdo.InitSDO_0_Index;
            uint length = 0;

            // The loop variable is IndexCurrentInitSdo itself, so the cursor is already past this
            // block when the message is sent.
            for (int index = countPerMsg + this.IndexCurrentInitSdo; this.IndexCurrentInitSdo < index; this.IndexCurrentInitSdo++)
            {
                this.Pack2Bytes(ref message, allSDO[this.IndexCurrentInitSdo].Index, offset);
                offset = offset + (int)ByteLength.Short;

                // Init SDO lengths are in bits, so 32 becomes 4 bytes. Every entry still takes 8
                // data bytes, and a size other than 1, 2, 4 or 8 bytes leaves its data zero.
                length = (uint)allSDO[this.IndexCurrentInitSdo].Length / 8;
                this.Pack1Byte(ref message, length, offset);
                offset = offset + (int)ByteLength.Byte;

                message[offset] = allSDO[this.IndexCurrentInitSdo].SubIndex;
                offset = offset + (int)ByteLength.Byte;
                if (length == (uint)ByteLength.Byte)
                {
                    this.Pack1Byte(ref message, (uint)allSDO[this.IndexCurrentInitSdo].Value, offset);
                }
                else if (length == (uint)ByteLength.Short)
                {
                    Array.Copy(sourceArray: PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToByteArray(value: (short)allSDO[this.IndexCurrentInitSdo].Value, isLittleEndian: System.BitConverter.IsLittleEndian), sourceIndex: 0,
                               destinationArray: message, destinationIndex: offset, length: (int)ByteLength.Short);
                }
                else if (length == (uint)ByteLength.Integer)
                {
                    this.Pack4Bytes(ref message, (uint)allSDO[this.IndexCurrentInitSdo].Value, offset, System.BitConverter.IsLittleEndian);
                }
                else if (length == (uint)ByteLength.Long)
                {
                    this.Pack8Bytes(ref message, allSDO[this.IndexCurrentInitSdo].Value, offset);
                }
                offset = offset + (int)ByteLength.Long;
            }

            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                this.ErrorResult = Result.FailedCommunication;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }

        private Result TerminateDownload()
        {
            // Sends the 2-byte terminate request. On success it goes through the usual request and
            // response loop, whose load step leads to ResetRequestFlag. A failed write ends the
            // operation at once with FailedCommunication.
            ErrorProcessor.Record("CANopen Download: Terminate ");
            var message = new byte[(int)DataSize.TerminateDownload];

            this.Pack1Byte(ref message, this.ApplyNewMsgIndex(), (int)TerminateDownloading.MsgIndex);
            message[(int)TerminateDownloading.FuncitonCode] = (byte)CANopenFuncCode.TerminateDownload;


            if (!CommgrConnector.Send0x10Func(this.RegisterForRequestDataInCANopen, message, false))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            this.CurrentSubAct = SubCANopenAction.SetRequestFlag;
            return Result.InProcess;
        }

        private Result LoadDownloadData(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            // Picks the load handler for the request named by RequestedDataType. The handlers only
            // move cursors and choose the next step; nothing in the response is read here beyond
            // the index match done while polling.
            ErrorProcessor.Record("CANopen Download: Load Data, RequestedDataType: " + this.RequestedDataType.ToString());
            if (this.RequestedDataType == SubCANopenAction.DownloadMasterInfo)
                return this.LoadDataOfDownloadMaster(allSlaves);

            if (this.RequestedDataType == SubCANopenAction.DownloadSlaveBasicInfo)
                return this.LoadDataOfDownloadSlaveBasicInfo(slave);

            if (this.RequestedDataType == SubCANopenAction.DownloadRxPDO)
                return this.LoadDataOfDownloadRxPDO(slave);

            if (this.RequestedDataType == SubCANopenAction.DownloadPdoMapping)
                return this.LoadDataOfDownloadPdoMapping(slave, allSlaves);

            if (this.RequestedDataType == SubCANopenAction.DownloadTxPDO)
                return this.LoadDataOfDownloadTxPDO(slave, allSlaves);

            if (this.RequestedDataType == SubCANopenAction.DownloadInitSDO)
                return this.LoadDataOfDownloadInitSDO(slave, allSlaves);

            if (this.RequestedDataType == SubCANopenAction.TerminateDownloading)
                return this.LoadDataOfDownloadTermination();

            return Result.UnknownError;
        }

        /// <summary>
        /// After the master, starts at the first slave with data exchange or init SDOs, or goes to
        /// TerminateDownloading when there is none.
        /// </summary>
        private Result LoadDataOfDownloadMaster(List<CANopenSlave> allSlaves)
        {
            this.IndexCurrentSlave = this.GetIndexSlave(this.IndexCurrentSlave, allSlaves);

            if (allSlaves.Count > 0 && this.IndexCurrentSlave < allSlaves.Count)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
            }

            return Result.InProcess;
        }

        /// <summary>
        /// After a slave's basic info, moves both PDO cursors onto enabled PDOs and picks the first
        /// task. RxPDOs come first, then TxPDOs, both only with data exchange on; otherwise init
        /// SDOs.
        /// </summary>
        private Result LoadDataOfDownloadSlaveBasicInfo(CANopenSlave slave)
        {
            this.IndexCurrentRxPdo = this.GetIndexPdo(this.IndexCurrentRxPdo, slave.RxPdos);
            this.IndexCurrentTxPdo = this.GetIndexPdo(this.IndexCurrentTxPdo, slave.TxPdos);

            if (slave.EnableDataExchangement && this.IndexCurrentRxPdo < slave.RxPdos.Count)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                this.CurrentPdoType = PdoDirection.RxPDO;
            }
            else if (slave.EnableDataExchangement && this.IndexCurrentTxPdo < slave.TxPdos.Count)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                this.CurrentPdoType = PdoDirection.TxPDO;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
            }

            return Result.InProcess;
        }

        /// <summary>
        /// After an RxPDO, its mapping comes next if it has any. Otherwise the cursor moves to the
        /// next enabled RxPDO, then to TxPDOs, then to init SDOs.
        /// </summary>
        private Result LoadDataOfDownloadRxPDO(CANopenSlave slave)
        {
            if (slave.RxPdos[this.IndexCurrentRxPdo].PdoMappings.Count > 0)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadPdoMapping;
            }
            else
            {
                this.IndexCurrentRxPdo++;
                this.IndexCurrentRxPdo = this.GetIndexPdo(this.IndexCurrentRxPdo, slave.RxPdos);

                if (this.IndexCurrentRxPdo < slave.RxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                    this.CurrentPdoType = PdoDirection.RxPDO;
                }
                else if (this.IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    this.CurrentPdoType = PdoDirection.TxPDO;
                }
                else
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
            }
            return Result.InProcess;
        }

        /// <summary>
        /// After a mapping, advances in the direction CurrentPdoType names. RxPDOs lead on to
        /// TxPDOs and then init SDOs. TxPDOs lead to init SDOs only if the slave has some;
        /// otherwise to the next qualifying slave with its PDO cursors reset, or to
        /// TerminateDownloading after the last.
        /// </summary>
        private Result LoadDataOfDownloadPdoMapping(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (this.CurrentPdoType == PdoDirection.RxPDO)
            {
                this.IndexCurrentRxPdo++;
                this.IndexCurrentRxPdo = this.GetIndexPdo(this.IndexCurrentRxPdo, slave.RxPdos);

                if (this.IndexCurrentRxPdo < slave.RxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                    this.CurrentPdoType = PdoDirection.RxPDO;
                }
                else if (this.IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    this.CurrentPdoType = PdoDirection.TxPDO;
                }
                else
                {
                    // This path goes to init SDOs even when the slave has none. DownloadInitSdo
                    // then sends one base message with a count of 0, after which the next slave
                    // follows.
                    this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
            }
            else
            {
                this.IndexCurrentTxPdo++;
                this.IndexCurrentTxPdo = this.GetIndexPdo(this.IndexCurrentTxPdo, slave.TxPdos);

                if (this.IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    this.CurrentPdoType = PdoDirection.TxPDO;
                }
                else if (slave.InitSdos.Count > 0)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
                else
                {
                    this.IndexCurrentSlave++;
                    this.IndexCurrentSlave = this.GetIndexSlave(this.IndexCurrentSlave, allSlaves);

                    if (this.IndexCurrentSlave < allSlaves.Count)
                    {
                        this.CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                        this.IndexCurrentRxPdo = 0;
                        this.IndexCurrentTxPdo = 0;
                    }
                    else
                    {
                        this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                    }
                }
            }
            return Result.InProcess;
        }

        /// <summary>
        /// After a TxPDO, makes the same choice as after an RxPDO's mapping-free case, except that
        /// once TxPDOs run out it skips to the next slave when there are no init SDOs.
        /// </summary>
        private Result LoadDataOfDownloadTxPDO(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (slave.TxPdos[this.IndexCurrentTxPdo].PdoMappings.Count > 0)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadPdoMapping;
            }
            else
            {
                this.IndexCurrentTxPdo++;
                this.IndexCurrentTxPdo = this.GetIndexPdo(this.IndexCurrentTxPdo, slave.TxPdos);

                if (this.IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    this.CurrentPdoType = PdoDirection.TxPDO;
                }
                else if (slave.InitSdos.Count > 0)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
                else
                {
                    this.IndexCurrentSlave++;
                    this.IndexCurrentSlave = this.GetIndexSlave(this.IndexCurrentSlave, allSlaves);

                    if (this.IndexCurrentSlave < allSlaves.Count)
                    {
                        this.CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                        this.IndexCurrentRxPdo = 0;
                        this.IndexCurrentTxPdo = 0;
                    }
                    else
                    {
                        this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                    }
                }
            }
            return Result.InProcess;
        }

        /// <summary>
        /// Keeps sending init-SDO blocks until the cursor reaches the count. Then it moves to the
        /// next qualifying slave with every per-slave cursor back at 0, or to TerminateDownloading.
        /// </summary>
        private Result LoadDataOfDownloadInitSDO(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (this.IndexCurrentInitSdo < slave.InitSdos.Count)
            {
                this.CurrentSubAct = SubCANopenAction.DownloadInitSDO;
            }
            else
            {
                this.IndexCurrentSlave++;
                this.IndexCurrentSlave = this.GetIndexSlave(this.IndexCurrentSlave, allSlaves);

                if (this.IndexCurrentSlave < allSlaves.Count)
                {
                    this.CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                    this.IndexCurrentRxPdo = 0;
                    this.IndexCurrentTxPdo = 0;
                    this.IndexCurrentInitSdo = 0;
                }
                else
                {
                    this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                }
            }

            return Result.InProcess;
        }

        private Result LoadDataOfDownloadTermination()
        {
            // The terminate response ends the download steps; cleanup continues with the request
            // flag and then the config flag.
            this.CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            return Result.InProcess;
        }

        private Result LoadSetWorkingModeData()
        {
            // For SetWorkingMode, the master-info response is followed by TerminateDownloading,
            // and the terminate response by the usual flag cleanup.
            ErrorProcessor.Record("CANopen Set Working Mode: Load Data, RequestedDataType: " + this.RequestedDataType.ToString());
            if (this.RequestedDataType == SubCANopenAction.DownloadMasterInfo)
            {
                this.CurrentSubAct = SubCANopenAction.TerminateDownloading;
                return Result.InProcess;
            }
            else if (this.RequestedDataType == SubCANopenAction.TerminateDownloading)
            {
                return this.LoadDataOfDownloadTermination();
            }

            return Result.UnknownError;
        }

        /// <summary>
        /// Groups request types for SetRequestFlag's failure handling, where only Downloading
        /// changes the chosen step.
        /// </summary>
        private CommunicationCategory GetCommicationCategory(SubCANopenAction action)
        {
            switch (action)
            {
                case SubCANopenAction.RequestMasterInfo:
                case SubCANopenAction.RequestSlaveDeviceType:
                case SubCANopenAction.RequestSlaveVendorID:
                case SubCANopenAction.RequestSlaveProductCode:
                case SubCANopenAction.RequestSlaveRevision:
                    return CommunicationCategory.Scanning;

                case SubCANopenAction.RequestSdoMessage:
                    return CommunicationCategory.SendingSDO;

                case SubCANopenAction.DownloadMasterInfo:
                case SubCANopenAction.DownloadSlaveBasicInfo:
                case SubCANopenAction.DownloadRxPDO:
                case SubCANopenAction.DownloadTxPDO:
                case SubCANopenAction.DownloadPdoMapping:
                case SubCANopenAction.DownloadInitSDO:
                case SubCANopenAction.DownloadOtherInitSdo:
                case SubCANopenAction.TerminateDownloading:
                    return CommunicationCategory.Downloading;
            }

            return CommunicationCategory.Unknown;
        }

        private uint Unpack4Bytes(ref byte[] resultByte, int startIndex)
        {
            // Rebuilds a 32-bit value whose 16-bit halves arrive swapped, placing startIndex +2,
            // +3, +0 and +1 in that order before conversion. This mirrors the half swap in
            // Pack4Bytes.
            var bytes = new byte[] { (byte)0, (byte)0, resultByte[startIndex], resultByte[startIndex + 1] };
            bytes[0] = resultByte[startIndex + 2];
            bytes[1] = resultByte[startIndex + 3];
            return CommProcessUtilies.ToStructure<uint>(value: bytes, isLittleEndian: System.BitConverter.IsLittleEndian);
        }

        private ushort Unpack2Bytes(ref byte[] resultByte, int startIndex)
        {
            // Puts the two bytes at startIndex first in a four-byte buffer before converting to
            // ushort.
            return CommProcessUtilies.ToStructure<ushort>(value: new byte[] { resultByte[startIndex], resultByte[startIndex + 1], (byte)0, (byte)0 }, isLittleEndian: System.BitConverter.IsLittleEndian);
        }

        private uint Unpack1Byte(ref byte[] resultByte, int startIndex)
        {
            // The byte goes last in a four-byte buffer, the position Pack1Byte takes a single byte
            // from.
            return (uint)CommProcessUtilies.ToStructure<uint>(value: new byte[] { (byte)0, (byte)0, (byte)0, resultByte[startIndex] }, isLittleEndian: System.BitConverter.IsLittleEndian);
        }

        private uint UnpackUncontinueByte(ref byte[] resultByte, int startIndex, uint length)
        {
            // Gathers a value whose bytes are spread out in a response. Length 4 reads startIndex
            // +0, +2, +3 and +5 and hands them to Unpack4Bytes. Length 2 reads +0 and +3, length 1
            // reads the byte at the send-SDO Value offset, and any other length yields 0.
            uint result = 0;

            if (length == (int)ByteLength.Integer)
            {
                var bytes = new byte[(int)ByteLength.Integer];
                bytes[(int)ByteLength.Short - 1] = resultByte[startIndex];
                bytes[(int)ByteLength.Byte - 1] = resultByte[startIndex + (int)ByteLength.Integer - 1];
                bytes[(int)ByteLength.Integer - 1] = resultByte[startIndex + (int)ByteLength.Short];
                bytes[(int)ByteLength.Short] = resultByte[startIndex + (int)ByteLength.Integer + 1];

                result = this.Unpack4Bytes(ref bytes, 0);
            }
            else if (length == (int)ByteLength.Short)
            {
                var bytes = new byte[(int)ByteLength.Short];
                bytes[(int)ByteLength.Short - 1] = resultByte[startIndex];
                bytes[(int)ByteLength.Byte - 1] = resultByte[startIndex + (int)ByteLength.Byte + (int)ByteLength.Short];
                result = this.Unpack2Bytes(ref bytes, 0);
            }
            else if (length == (int)ByteLength.Byte)
            {
                result = this.Unpack1Byte(ref resultByte, (int)ReceivedSendSdoOffset.Value);
            }

            return result;
        }

        private void Pack1Byte(ref byte[] TransferCode, uint data, int startIndex)
        {
            // Writes one byte: the last of the four bytes ToByteArray returns for data.
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: data, isLittleEndian: System.BitConverter.IsLittleEndian), sourceIndex: (int)ByteLength.Integer - 1,
                        destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Byte);
        }

        private void Pack1Byte(ref byte[] TransferCode, byte[] data, int startIndex)
        {
            Array.Copy(sourceArray: data, sourceIndex: (int)ByteLength.Integer - 1,
                        destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Byte);
        }

        private void Pack2Bytes(ref byte[] TransferCode, uint data, int startIndex)
        {
            // Unlike Pack1Byte, this passes isLittleEndian false and copies the first two
            // converted bytes; every 16-bit field in the download messages goes through it.
            Array.Copy(sourceArray: CommProcessUtilies.ToByteArray(value: data, isLittleEndian: false), sourceIndex: 0,
                    destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Short);
        }

        private void Pack2Bytes(ref byte[] TransferCode, uint data, int startIndex, int offset)
        {
            // Splits a 16-bit field over two positions: the second converted byte goes to
            // startIndex, the first to startIndex + offset. Only the second heartbeat consumer
            // timer uses it.
            var tempData = CommProcessUtilies.ToByteArray(value: data, isLittleEndian: false);

            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Byte,
                        destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Byte);


            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Byte - 1,
                        destinationArray: TransferCode, destinationIndex: startIndex + offset, length: (int)ByteLength.Byte);
        }

        private void Pack4Bytes(ref byte[] TransferCode, uint data, int startIndex, bool isLittleEndian)
        {
            // Writes converted bytes 2 and 3 before bytes 0 and 1, so a conversion [A, B, C, D]
            // lands as [C, D, A, B].
            var tempData = CommProcessUtilies.ToByteArray(value: data, isLittleEndian: isLittleEndian);

            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Short,
                        destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Short);

            Array.Copy(sourceArray: tempData, sourceIndex: 0,
                        destinationArray: TransferCode, destinationIndex: startIndex + (int)ByteLength.Short, length: (int)ByteLength.Short);
        }

        private void Pack4Bytes(ref byte[] TransferCode, uint data, int startIndex)
        {
            this.Pack4Bytes(ref TransferCode, data, startIndex, false); //CANoepn Message is always fix to BigEndian
        }

        private void Pack8Bytes(ref byte[] TransferCode, long data, int startIndex)
        {
            // Converts a long with isLittleEndian false and swaps the 16-bit halves inside each
            // 4-byte half, so [b0..b7] lands as [b2, b3, b0, b1, b6, b7, b4, b5].
            var tempData = CommProcessUtilies.ToByteArray(value: data, isLittleEndian: false);

            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Integer + (int)ByteLength.Short,
                        destinationArray: TransferCode, destinationIndex: startIndex + (int)ByteLength.Integer, length: (int)ByteLength.Short);
            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Integer,
                        destinationArray: TransferCode, destinationIndex: startIndex + (int)ByteLength.Integer + (int)ByteLength.Short, length: (int)ByteLength.Short);
            Array.Copy(sourceArray: tempData, sourceIndex: (int)ByteLength.Short,
                        destinationArray: TransferCode, destinationIndex: startIndex, length: (int)ByteLength.Short);
            Array.Copy(sourceArray: tempData, sourceIndex: 0,
                        destinationArray: TransferCode, destinationIndex: startIndex + (int)ByteLength.Short, length: (int)ByteLength.Short);
        }

        /// <summary>
        /// Standard CANopen object dictionary entries read during a scan: 0x1000 for the device
        /// type, and subindexes 1 to 3 of the identity object 0x1018 for vendor ID, product code
        /// and revision.
        /// </summary>
        private enum EdsIndex
        {
            IdxDeviceType = 0x1000,
            SubIdxDeviceType = 0,
            IdxVendorID = 0x1018,
            SubIdxVendorID = 1,
            IdxProductCode = 0x1018,
            SubIdxProductCode = 2,
            IdxRevision = 0x1018,
            SubIdxRevision = 3
        }

        /// <summary>
        /// Byte offsets in the 16-byte master-info request. As in every request layout here, byte 0
        /// holds the function code and byte 1 the message index.
        /// </summary>
        private enum RequestedDownloadMaster
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            HeartbeatProducerTime = 2,
            SyncCobID = 4, // 11 bits for Sync COB ID
            SyncProducerTime = 8, // unit of second
            WorkMode = 12,
            NodeID = 15,
            BaudRate = 14
        }

        /// <summary>
        /// Byte offsets in the 40-byte slave basic-info request. Offsets 28 and 31 both belong to
        /// the second consumer timer; see DownloadSlaveBasicInfo.
        /// </summary>
        private enum RequestedDownloadSlaveBasic
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            LifeTimeFactor = 2,
            VenderID = 4,
            DevpicpeType = 8,
            ProductCode = 12,
            Revision = 16,
            GuardTime = 20,         //ms
            HBProducerTime = 22,    //ms
            MasterConsumerHbTimeout = 24, //ms
            FirstHBConsumerTimer = 26,
            FirstHBConsumerNodeID = 29,
            SecondHBConsumerTimer = 28,
            SecondHBConsumerNodeID = 30,
            ThirdHBConsumerTimer = 32,
            ThirdHBConsumerNodeID = 35,
            PdoCount = 34,
            RxPdoStartAddr = 36,
            TxPdoStartAddr = 38
        }

        /// <summary>
        /// Byte offsets in the 16-byte PDO request written by DownloadPdo.
        /// </summary>
        private enum RequestedDownloadPdoProperties
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            PdoContol = 2, //7bits for pdo no., 1 bit for direction
            CobId = 4,
            PdoIndex = 8,   // address
            TransmitType = 11, //top 3 bits is for TransmitType
            CountPdoMapping = 10,
            InhibitTime = 12, //ms
            EventTime = 14 //ms
        }

        /// <summary>
        /// Offsets of the PDO-mapping header and its first entry; later entries repeat every 4
        /// bytes.
        /// </summary>
        private enum RequestedDownloadPdoMappping
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            PdoContol = 2, //7bits for pdo no., 1 bit for direction
            PDOMapping_0_Index = 4,
            PDOMapping_0_SubIndex = 7,
            PDOMapping_0_Length = 6 // 1st bit for SignFlag(TRUE for signed)
        }

        /// <summary>
        /// Offsets of the init-SDO header and its first entry; later entries repeat every 12 bytes.
        /// </summary>
        private enum RequestedDownloadSdo
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            Count = 2,
            InitSDO_0_Index = 4,
            InitSDO_0_SubIndex = 7,
            InitSDO_0_Length = 6, // 1st bit for SignFlag(TRUE for signed)
            InitSDO_0_Data = 8 // always 32 bits
        }

        /// <summary>
        /// Offsets in the send-SDO request. Data starts at 8, the header size given by
        /// DataSize.RequestSendReadSDO.
        /// </summary>
        private enum RequestedSendSdoOffset
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            ServiceCode = 2, // 0x02 for writing, 0x01 for reading
            DataLength = 5,
            SubIndex = 4,
            Index = 6,
            Data = 8
        }

        /// <summary>
        /// Offsets in the send-SDO response read by LoadSdoInfo. The value starts at 4 but its
        /// bytes are not contiguous; see UnpackUncontinueByte.
        /// </summary>
        private enum ReceivedSendSdoOffset
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            ResponseCode = 3,
            NodeID = 2,
            DataLength = 5,
            Value = 4
        }

        private enum TerminateDownloading
        {
            MsgIndex = 1,
            FuncitonCode = 0
        }

        /// <summary>
        /// Function codes written to byte 0 of each request. The three unnumbered mapping parts
        /// take 0x64 to 0x66, following 0x63.
        /// </summary>
        private enum CANopenFuncCode
        {
            GetMaster = 0x50,
            SendSDO = 0x70,
            SetMaster = 0x60,
            SetSlaveBasic = 0x61,
            SetPdo = 0x62,
            SetFirstPartPdoMapping = 0x63,
            SetScondPartPdoMapping,
            SetThirdPartPdoMapping,
            SetForthPartPdoMapping,
            SetInitSdoBase = 0x80,
            SetInitSdoFragment = 0x81,
            TerminateDownload = 0x6F,
        }

        /// <summary>
        /// Offsets in the master-info response parsed by LoadMasterInfo.
        /// </summary>
        private enum CANopenMasterDataOffset
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            ResponseCode = 3,
            NodeID = 2,
            VendorID = 4,
            ProductCode = 8,
            Revision = 12,
            HearbeatTime = 16,
            SyncCobId = 18,
            SyncProducerTime = 20,
            Baudrate = 23,
            DeviceType = 22
        }

        /// <summary>
        /// Sizes of the request buffers, and the counts passed to the connector's register reads.
        /// </summary>
        private enum DataSize
        {
            RequsetMaster = 2,
            RequestSendReadSDO = 8,
            RequestSendWriteSDO = 10,
            GetResponse = 2,
            LoadMaster = 28,
            LoadSDO = 14,
            DownloadMasterInfo = 16,
            DownloadSlaveBasicInfo = 40,
            DownloadPdo = 16,
            DownloadPdoMapping = 36,
            DownlloadInitSdoBase = 40,
            TerminateDownload = 2
        }

        /// <summary>
        /// Response codes found at byte 3 of a send-SDO response; only Success lets LoadSdoInfo
        /// read a value.
        /// </summary>
        private enum ResponseCode
        {
            Invalid = 0,
            Success = 1,
            SlaveNotExist = 3,
            IvalidMessage = 4,
            Timeout = 5,
            NotMaster = 8,
            InvalidDataLength = 10
        }

        /// <summary>
        /// Short has no explicit value, so it follows Byte = 1 as 2 and equals Word. The other
        /// values are sizes in bytes.
        /// </summary>
        private enum ByteLength
        {
            Byte = 1,
            Short,
            Word = 2,
            Integer = 4,
            Long = 8
        }

        /// <summary>
        /// Disable is 0 and Enable is 1; SetRequestFlag writes this value as a short.
        /// </summary>
        private enum FlagValue
        {
            Disable = 0,
            Enable
        }

        private enum CommunicationCategory
        {
            Unknown = 0,
            Scanning,
            SendingSDO,
            Downloading
        }

        /// <summary>
        /// Steps of the state machine. NoAction is the idle marker each operation checks before
        /// setting up its first step.
        /// </summary>
        private enum SubCANopenAction //internal using only
        {
            GetPlcType = 0,
            GetWorkingMode,
            SetWorkingMode,
            GetPlcStatus,
            StopPLC,
            EnableConfigFlag,
            DisableConfigFlag,
            SetRequestFlag,
            ResetRequestFlag,
            GetResponseFlag,
            LoadData,
            RequestCRCFeature,
            RequestMasterInfo,
            RequestSlaveDeviceType,
            RequestSlaveVendorID,
            RequestSlaveProductCode,
            RequestSlaveRevision,
            RequestSdoMessage,
            DownloadMasterInfo,
            DownloadSlaveBasicInfo,
            DownloadRxPDO,
            DownloadTxPDO,
            DownloadPdoMapping,
            DownloadInitSDO,
            DownloadOtherInitSdo,
            TerminateDownloading,
            NoAction
        }

        /// <summary>
        /// Results returned by each step. InProcess, HasGottenMaster and HasGottenSlave mean the
        /// operation continues, and None marks an empty ErrorResult.
        /// </summary>
        public enum Result
        {
            MasterNotMatch = 0,
            NotInMasterMode,
            InvalidResponse,
            FailedCommunication,
            UnknownError,
            GetResponseFailed,
            DestinationNotExist,
            InvalidNode,
            InvalidDataLength,
            InProcess,
            HasGottenMaster,
            HasGottenSlave,
            Done,
            None
        }

        /// <summary>
        /// Values of the run-state bit read in GetPlcStatus.
        /// </summary>
        private enum RunningStatus
        {
            Stop = 0x00,
            Run = 0x01
        }
    }
}
