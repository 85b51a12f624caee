/*
 * Runs CANopen scanning, SDO transfers, configuration downloads, an online check and working-mode
 * reads and writes against a PLC, using the numbered Send calls of AsCommunication. Each sequence
 * is a step machine that advances one step per public call. It returns InProcess, or an
 * intermediate result such as HasGottenMaster or HasGottenSlave, until the sequence ends in Done
 * or an error. CurrentSubAct, RequestedDataType, ErrorResult and the download indices carry the
 * position between calls. Each exchange writes a request block, sets the request flag, polls the
 * response register until it echoes the message index, loads the reply, and then clears the
 * request flag and the config flag in that order.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Core;
using BitConverter = System.BitConverter;
using Byte = System.Byte;
using String = System.String;
using WorkingMode = PelreLin.DranoVel.Product.DescriptionFile.WorkingMode;
namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// All entry points share one step position, so only one sequence may run per instance at a
    /// time. A call made while another sequence is midway either runs that sequence's step through
    /// its own dispatcher or ends it through its default case with Done.
    /// </summary>
    public class ASCANopenProcessMgr
    {
        /// <summary>
        /// Function codes written into byte 0 of each request block to select the CANopen service
        /// the PLC runs.
        /// </summary>
        private enum CANopenFuncCode
        {
            GetMaster = 0x50,
            SendSDO = 0x70,
            SetMaster = 0x60,
            SetSlaveBasic = 0x61,
            SetPdo = 0x62,
            SetFirstPartPdoMapping = 0x63,
            SetScondPartPdoMapping = 0x64,
            SetThirdPartPdoMapping = 0x65,
            SetForthPartPdoMapping = 0x66,
            SetInitSdoBase = 0x80,
            SetInitSdoFragment = 0x81,
            TerminateDownload = 0x6F,
        }
        /// <summary>
        /// Byte positions in the SDO request block: function code at 0, message index at 1, service
        /// code at 2, node ID at 3, then subindex, data length, a two-byte index at 6, and the
        /// value from 8.
        /// </summary>
        private enum RequestedSendSdoOffset
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            ServiceCode = 2,
            DataLength = 5,
            SubIndex = 4,
            Index = 6,
            Data = 8,
        }
        /// <summary>
        /// Byte positions in an init-SDO download block: a four-byte header, then the first of up
        /// to three twelve-byte entries starting at 4.
        /// </summary>
        private enum RequestedDownloadSdo
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3,
            Count = 2,
            InitSDO_0_Index = 4,
            InitSDO_0_SubIndex = 7,
            InitSDO_0_Length = 6,
            InitSDO_0_Data = 8,
        }
        /// <summary>
        /// Byte positions in the 14-byte SDO reply read back from the response register; the value
        /// bytes are scattered from offset 4 and gathered by UnpackUncontinueByte.
        /// </summary>
        private enum ReceivedSendSdoOffset
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            ResponseCode = 3,
            NodeID = 2,
            DataLength = 5,
            Value = 4,
        }
        /// <summary>
        /// Byte positions in the 28-byte master reply that LoadMasterInfo reads.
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
            DeviceType = 22,
        }
        /// <summary>
        /// Byte positions in the 16-byte master download block that DownloadMasterInfo builds.
        /// </summary>
        private enum RequestedDownloadMaster
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            HeartbeatProducerTime = 2,
            SyncCobID = 4,
            SyncProducerTime = 8,
            WorkMode = 12,
            NodeID = 15,
            BaudRate = 14,
        }
        /// <summary>
        /// Byte positions in the 40-byte slave basic-info block; the consumer timer and node-ID
        /// fields interleave, and the second consumer timer is written through the Pack2Bytes
        /// overload that splits its two bytes.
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
            GuardTime = 20,
            HBProducerTime = 22,
            MasterConsumerHbTimeout = 24,
            FirstHBConsumerTimer = 26,
            FirstHBConsumerNodeID = 29,
            SecondHBConsumerTimer = 28,
            SecondHBConsumerNodeID = 30,
            ThirdHBConsumerTimer = 32,
            ThirdHBConsumerNodeID = 35,
            PdoCount = 34,
            RxPdoStartAddr = 36,
            TxPdoStartAddr = 38,
        }
        /// <summary>
        /// Byte positions in the 16-byte PDO properties block that DownloadPdo builds.
        /// </summary>
        private enum RequestedDownloadPdoProperties
        {
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3, //slave
            PdoContol = 2,
            CobId = 4,
            PdoIndex = 8,
            TransmitType = 11,
            CountPdoMapping = 10,
            InhibitTime = 12,
            EventTime = 14,
        }
        /// <summary>
        /// Byte positions in the 36-byte PDO mapping block; each mapping entry takes four bytes
        /// from offset 4 on.
        /// </summary>
        private enum RequestedDownloadPdoMappping
        {
            
            MsgIndex = 1,
            FuncitonCode = 0,
            NodeID = 3, //slave
            PdoContol = 2,
            PDOMapping_0_Index = 4,
            PDOMapping_0_SubIndex = 7,
            PDOMapping_0_Length = 6,
        }
        /// <summary>
        /// Byte positions in the two-byte block that ends a download.
        /// </summary>
        private enum TerminateDownloading
        {
            MsgIndex = 1,
            FuncitonCode = 0,
        }
        /// <summary>
        /// Sizes in bytes of each block written to or read from the PLC registers.
        /// </summary>
        private enum DataSize
        {
            RequsetMaster = 2,
            RequestSendReadSDO = 8,//some fixed data length in byte
            RequestSendWriteSDO = 8 + 2,
            GetResponse = 2,
            LoadMaster = 28,
            LoadSDO = 14,
            DownloadMasterInfo = 16,
            DownloadSlaveBasicInfo = 40,
            DownloadPdo = 16,
            DownloadPdoMapping = 36,
            DownlloadInitSdoBase = 40,
            TerminateDownload = 2,
        }
        /// <summary>
        /// Field widths in bytes, used both as copy lengths and to choose the value branch when
        /// packing or unpacking.
        /// </summary>
        private enum ByteLength
        {
            Byte = 1,
            Short = 2,
            Integer = 4,
            Long = 8,
            Word = 2,
        }
        /// <summary>
        /// Outcome of one step. InProcess, HasGottenMaster and HasGottenSlave ask the caller to
        /// call again, and None only marks ErrorResult as clear.
        /// </summary>
        public enum Result
        {
            MasterNotMatch = 0,
            NotInMasterMode = 1,
            InvalidResponse = 2,
            FailedCommunication = 3,
            UnknownError = 4,
            GetResponseFailed = 5,
            DestinationNotExist = 6,
            InProcess = 7,
            HasGottenMaster = 8,
            HasGottenSlave = 9,
            Done = 10,
            None,
        }
        /// <summary>
        /// Steps of all sequences: CurrentSubAct holds the next step to run, and RequestedDataType
        /// holds the request whose reply is awaited.
        /// </summary>
        private enum SubCANopenAction
        {
            GetPlcType,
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
            NoAction,
        }
        /// <summary>
        /// Groups request steps so SetRequestFlag can choose where to unwind after a failed flag
        /// write.
        /// </summary>
        private enum CommunicationCategory
        {
            Unknown = 0,
            Scanning,
            SendingSDO,
            Downloading,
        }
        /// <summary>
        /// Flag state; its numeric value is written directly to the request-flag register.
        /// </summary>
        private enum FlagValue
        {
            Disable = 0,
            Enable,
        }
        /// <summary>
        /// CANopen object dictionary index and subindex pairs read from each slave during a scan;
        /// vendor ID, product code and revision share index 0x1018 with subindexes 1 to 3.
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
            SubIdxRevision = 3,
        }
        /// <summary>
        /// Reply status read from byte 3 of an SDO reply; the value is used only when the status is
        /// Success.
        /// </summary>
        private enum ResponseCode
        {
            Invalid = 0,
            Success = 1,
            SlaveNotExist = 3,
            IvalidMessage = 4,
            Timeout = 5,
            NotMaster = 8,
            InvalidDataLength = 10,
        }
        /// <summary>
        /// Values of the running-state read; GetPlcStatus fails with UnknownError on any other
        /// value.
        /// </summary>
        private enum RunningStatus
        {
            Stop = 0,
            Run = 1,
        }
        /// <summary>
        /// Register addresses for the working mode, running state, config flag, request flag,
        /// request block and response block, all set in Init.
        /// </summary>
        private int RegisterForWorkModeInCANopen { get; set; }
        private int RegisterForRunningState { get; set; }
        private int RegisterForConfigFlagInCANopen { get; set; }
        private int RegisterForRequestFlagInCANopen { get; set; }
        private int RegisterForRequestDataInCANopen { get; set; }
        private int RegisterForResponseDataInCANopen { get; set; }
        /// <summary>
        /// Number of extra polls allowed while the response register's message index differs from
        /// the last one sent.
        /// </summary>
        private readonly int MaxRetryCountCANopen = 1000;
        /// <summary>
        /// Next step to run; NoAction means idle, and each public entry point starts its sequence
        /// only from NoAction.
        /// </summary>
        private SubCANopenAction CurrentSubAct = SubCANopenAction.NoAction;
        /// <summary>
        /// Last message index sent, from 0 to 255; it is static, so every instance draws from the
        /// same counter.
        /// </summary>
        private static uint MsgIndex = 0;
        /// <summary>
        /// Node being scanned, running from MinSlaveID up to MaxSlaveID and stepping past the
        /// master's node.
        /// </summary>
        private uint SlaveNodeId = 1;
        /// <summary>
        /// Count of mismatched response polls; it is reset on a match or when polling gives up.
        /// </summary>
        private int RetryMsgCount = 0;
        private uint MinSlaveID { get; set; }
        private int MaxSlaveID { get; set; }
        /// <summary>
        /// True from the start of a scan until the config flag is disabled successfully.
        /// </summary>
        public bool IsScanRunning { get; set; }
        private IProcessManagerConfiguration ProcessManagerConfiguration;
        /// <summary>
        /// Request whose reply is being handled, so the shared flag, poll and load steps know how
        /// to parse the reply and where to unwind.
        /// </summary>
        private SubCANopenAction RequestedDataType = SubCANopenAction.NoAction;
        /// <summary>
        /// Reused read request for slave identity; QuerySlaveBySdoMsg refills it before each query.
        /// </summary>
        private SDO SlaveSdoMsg;
        /// <summary>
        /// Identity collected field by field for the current node, and added to the network when it
        /// is valid.
        /// </summary>
        private IdentityObject SlaveIdentity;
        /// <summary>
        /// Latest failure seen during a sequence. The closing config-flag step returns it instead
        /// of Done, so an error surfaces only after the flags are cleared.
        /// </summary>
        private Result ErrorResult = Result.None;
        /// <summary>
        /// Set by CancelScan; DispatchScan checks it and clears it at its next step.
        /// </summary>
        private bool HasCancelled;
        private AsCommunication CommgrConnector;
        /// <summary>
        /// Request for SendSdo, filled in by the caller before the first call; the reply's value is
        /// written back into its Value.
        /// </summary>
        internal SDO SdoMsg;
        /// <summary>
        /// Mode that SetWorkingMode writes and GetWorkingMode fills in.
        /// </summary>
        internal WorkingMode WorkMode;
        /// <summary>
        /// Number of init SDOs per download message, and bytes per entry: 2 for the index, 1 for
        /// the length, 1 for the subindex and 8 for the value.
        /// </summary>
        private readonly int MaxCountInitSDO = 3;
        private readonly int SizeInitSdoData = 12;
        /// <summary>
        /// Positions in the slave, Rx PDO, Tx PDO and init-SDO lists during a download; they stay
        /// -1 until Download sets them to 0.
        /// </summary>
        private int IndexCurrentSlave = -1;
        private int IndexCurrentRxPdo = -1;
        private int IndexCurrentTxPdo = -1;
        private int IndexCurrentInitSdo = -1;
        /// <summary>
        /// Direction of the PDO whose mapping comes next, set when its properties step is chosen.
        /// </summary>
        private PdoDirection CurrentPdoType;
        /// <summary>
        /// Stores the configuration and the connection, and sets the register addresses and node
        /// range before any sequence runs.
        /// </summary>
        public ASCANopenProcessMgr(IProcessManagerConfiguration processManagerConfiguration, AsCommunication comunication)
        {
            ProcessManagerConfiguration = processManagerConfiguration;
            CommgrConnector = comunication;
            SlaveIdentity = new IdentityObject();
            Init();
        }
        /// <summary>
        /// Starts a scan on the first call and advances it one step per later call. The first call
        /// clears the network, starts at the lowest node and primes the slave query; later calls
        /// only dispatch. nodeId reports the node that was current before the step ran, and
        /// deviceId is set only for a valid slave on HasGottenSlave.
        /// </summary>
        public Result Scan(ref CANopenNetwork info, out uint nodeId, out Object deviceId)
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                CurrentSubAct = SubCANopenAction.GetPlcType;
                HasCancelled = false;
                IsScanRunning = true;
                ErrorResult = Result.None;
                info.Reset();
                SlaveNodeId = MinSlaveID;
                // Primes SlaveSdoMsg so it exists before the first slave step, which refills it
                // anyway.
                QuerySlaveBySdoMsg((ushort)EdsIndex.IdxDeviceType, (byte)EdsIndex.SubIdxDeviceType);
            }
            return DispatchScan(ref info, out nodeId, out deviceId);
        }
        /// <summary>
        /// Only sets a flag; the scan unwinds through ResetCommFlag on the next Scan call, so the
        /// caller must keep calling until the scan ends.
        /// </summary>
        public void CancelScan()
        {
            HasCancelled = true;
        }
        /// <summary>
        /// Sends SdoMsg one step per call: enable the config flag, write the request, set the
        /// request flag, poll for the reply, load it, then clear both flags.
        /// </summary>
        public Result SendSdo()
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                ErrorResult = Result.None;
                CurrentSubAct = SubCANopenAction.EnableConfigFlag;
            }
            return DispatchSendSdo();
        }
        /// <summary>
        /// Downloads the network one step per call. It checks the PLC and stops it if it runs,
        /// enables config and sends the master info. Then, for each slave, it sends the basic info,
        /// the enabled Rx and Tx PDOs with their mappings, and the init SDOs. It ends with a
        /// terminate message before the flags are cleared.
        /// </summary>
        public Result Download(ref CANopenNetwork info)
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                ErrorResult = Result.None;
                // Positions start at 0 here; the load steps then move them to the first qualifying
                // slave and PDO.
                IndexCurrentSlave = 0;
                IndexCurrentRxPdo = 0;
                IndexCurrentTxPdo = 0;
                IndexCurrentInitSdo = 0;
                CurrentSubAct = SubCANopenAction.GetPlcStatus;
            }
            return DispatchDownload(ref info);
        }
        /// <summary>
        /// One-step check that Send0x67Func succeeds and that its runningMode equals the configured
        /// SerialNumber; an InProcess result from that check is reported as Done.
        /// </summary>
        public Result Online()
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                CurrentSubAct = SubCANopenAction.GetPlcType;
            }
            return DispatchOnline();
        }
        /// <summary>
        /// Reads the working mode into WorkMode in one step; WorkMode is first cleared to Unknown,
        /// so a failed read leaves it Unknown.
        /// </summary>
        public Result GetWorkingMode()
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                ErrorResult = Result.None;
                WorkMode = WorkingMode.Unknown;
                CurrentSubAct = SubCANopenAction.GetWorkingMode;
            }

            return DispatchGetWorkingMode();
        }

        /// <summary>
        /// Writes WorkMode to the working-mode register in one step.
        /// </summary>
        public Result SetWorkingMode()
        {
            if (CurrentSubAct == SubCANopenAction.NoAction)
            {
                ErrorResult = Result.None;
                CurrentSubAct = SubCANopenAction.SetWorkingMode;
            }
            return DispatchSetWorkingMode();
        }
        /// <summary>
        /// Scan order: PLC type, working mode, config flag, master request, then four identity
        /// reads per node, each as set flag, poll and load; it finishes by resetting the request
        /// flag and disabling the config flag.
        /// </summary>
        private Result DispatchScan(ref CANopenNetwork info, out uint nodeId, out Object deviceId)
        {
            // Cancelling moves the position to the nearest unwind step, and the switch below runs
            // that step in this same call.
            if (HasCancelled)
            {
                ResetCommFlag();
                HasCancelled = false;
            }
            // Captured before the step runs, so after LoadSlaveRevision moves on it still names
            // the node just read.
            nodeId = SlaveNodeId;
            deviceId = null;
            switch (CurrentSubAct)
            {
                case SubCANopenAction.GetPlcType:
                    {
                        return GetPlcType();
                    }
                case SubCANopenAction.GetWorkingMode:
                    {
                        return CheckWorkingModeForScanning();
                    }
                case SubCANopenAction.EnableConfigFlag:
                    {
                        return SetConfigFlag(FlagValue.Enable, SubCANopenAction.RequestMasterInfo);
                    }
                case SubCANopenAction.RequestMasterInfo:
                    {
                        // Records the request in flight so LoadScanData parses its reply and
                        // SetRequestFlag knows where to unwind.
                        RequestedDataType = SubCANopenAction.RequestMasterInfo;
                        return RequestMasterInfo();
                    }
                case SubCANopenAction.SetRequestFlag:
                    {
                        return SetRequestFlag(FlagValue.Enable);
                    }
                case SubCANopenAction.GetResponseFlag:
                    {
                        return GetResponseFlag();
                    }
                case SubCANopenAction.LoadData:
                    {
                        return LoadScanData(ref info, out deviceId);
                    }
                case SubCANopenAction.RequestSlaveDeviceType:
                    {
                        RequestedDataType = SubCANopenAction.RequestSlaveDeviceType;
                        // Starts a new node by clearing the previous node's identity fields before
                        // the first read.
                        SlaveIdentity.Reset();
                        return RequestSalveInfo();
                    }
                case SubCANopenAction.RequestSlaveVendorID:
                    {
                        RequestedDataType = SubCANopenAction.RequestSlaveVendorID;
                        return RequestSalveInfo();
                    }
                case SubCANopenAction.RequestSlaveProductCode:
                    {
                        RequestedDataType = SubCANopenAction.RequestSlaveProductCode;
                        return RequestSalveInfo();
                    }
                case SubCANopenAction.RequestSlaveRevision:
                    {
                        RequestedDataType = SubCANopenAction.RequestSlaveRevision;
                        return RequestSalveInfo();
                    }
                case SubCANopenAction.ResetRequestFlag:
                    {
                        return SetRequestFlag(FlagValue.Disable);
                    }
                case SubCANopenAction.DisableConfigFlag:
                    {
                        return SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
                    }
                // Reached after the config flag is cleared, or on a step this dispatcher does not
                // handle; it ends the sequence.
                default:
                    {
                        CurrentSubAct = SubCANopenAction.NoAction;
                        return Result.Done;
                    }
            }
        }
        /// <summary>
        /// Same flag handshake as a scan, around a single SDO request built from SdoMsg.
        /// </summary>
        private Result DispatchSendSdo()
        {
            switch (CurrentSubAct)
            {
                case SubCANopenAction.EnableConfigFlag:
                    {
                        return SetConfigFlag(FlagValue.Enable, SubCANopenAction.RequestSdoMessage);
                    }
                case SubCANopenAction.RequestSdoMessage:
                    {
                        RequestedDataType = SubCANopenAction.RequestSdoMessage;
                        return RequestSendSdoMessage(ref SdoMsg);
                    }
                case SubCANopenAction.SetRequestFlag:
                    {
                        return SetRequestFlag(FlagValue.Enable);
                    }
                case SubCANopenAction.GetResponseFlag:
                    {
                        return GetResponseFlag();
                    }
                case SubCANopenAction.LoadData:
                    {

                        // The reply is parsed into SdoMsg for reads and writes alike.
                        return LoadSendSdoMessage(ref SdoMsg);
                    }
                case SubCANopenAction.ResetRequestFlag:
                    {
                        return SetRequestFlag(FlagValue.Disable);
                    }
                case SubCANopenAction.DisableConfigFlag:
                    {
                        return SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
                    }
                default:
                    {
                        CurrentSubAct = SubCANopenAction.NoAction;
                        return Result.Done;
                    }
            }
        }
        /// <summary>
        /// Download order; the index fields choose the slave, PDO and init SDO that each step works
        /// on.
        /// </summary>
        private Result DispatchDownload(ref CANopenNetwork info)
        {
            switch (CurrentSubAct)
            {
                case SubCANopenAction.GetPlcStatus:
                    return this.GetPlcStatus();
                case SubCANopenAction.StopPLC:
                    return this.SetPLCStop();
                case SubCANopenAction.EnableConfigFlag:
                    return SetConfigFlag(FlagValue.Enable, SubCANopenAction.DownloadMasterInfo);
                case SubCANopenAction.DownloadMasterInfo:
                    RequestedDataType = SubCANopenAction.DownloadMasterInfo;
                    return DownloadMasterInfo(info.Master);
                case SubCANopenAction.DownloadSlaveBasicInfo:
                    RequestedDataType = SubCANopenAction.DownloadSlaveBasicInfo;
                    // IndexCurrentSlave was chosen by GetIndexSlave in a load step, so it lies
                    // within the list here.
                    return DownloadSlaveBasicInfo(info.Slaves[IndexCurrentSlave]);
                case SubCANopenAction.DownloadRxPDO:
                    RequestedDataType = SubCANopenAction.DownloadRxPDO;
                    return DownloadPdo(info.Slaves[IndexCurrentSlave].RxPdos[IndexCurrentRxPdo], info.Slaves[IndexCurrentSlave].NodeId);
                case SubCANopenAction.DownloadPdoMapping:
                    RequestedDataType = SubCANopenAction.DownloadPdoMapping;
                    // The mapping step serves both directions; CurrentPdoType, set when the PDO
                    // step was chosen, selects the list.
                    PDO pdo = CurrentPdoType == PdoDirection.RxPDO ? info.Slaves[IndexCurrentSlave].RxPdos[IndexCurrentRxPdo] : info.Slaves[IndexCurrentSlave].TxPdos[IndexCurrentTxPdo];
                    return DownloadPdoMapping(pdo, info.Slaves[IndexCurrentSlave].NodeId);
                case SubCANopenAction.DownloadTxPDO:
                    RequestedDataType = SubCANopenAction.DownloadTxPDO;
                    return DownloadPdo(info.Slaves[IndexCurrentSlave].TxPdos[IndexCurrentTxPdo], info.Slaves[IndexCurrentSlave].NodeId);
                case SubCANopenAction.DownloadInitSDO:
                    RequestedDataType = SubCANopenAction.DownloadInitSDO;
                    return DownloadInitSdo(info.Slaves[IndexCurrentSlave].InitSdos, info.Slaves[IndexCurrentSlave].NodeId);
                case SubCANopenAction.SetRequestFlag:
                    return SetRequestFlag(FlagValue.Enable);
                case SubCANopenAction.GetResponseFlag:
                    return GetResponseFlag();
                case SubCANopenAction.LoadData:
                    // After the last slave, IndexCurrentSlave equals the count and null is passed;
                    // only the master and termination loads run then, and neither of them uses the
                    // slave.
                    return LoadDownloadData(IndexCurrentSlave < info.Slaves.Count ? info.Slaves[IndexCurrentSlave] : null, info.Slaves);
                case SubCANopenAction.TerminateDownloading:
                    RequestedDataType = SubCANopenAction.TerminateDownloading;
                    return TerminateDownload();
                case SubCANopenAction.ResetRequestFlag:
                    return SetRequestFlag(FlagValue.Disable);
                case SubCANopenAction.DisableConfigFlag:
                    return SetConfigFlag(FlagValue.Disable, SubCANopenAction.NoAction);
                default:
                    CurrentSubAct = SubCANopenAction.NoAction;
                    return Result.Done;
            }
        }
        private Result DispatchOnline()
        {
            switch (CurrentSubAct)
            {
                case SubCANopenAction.GetPlcType:
                    {
                        // Clears the position before returning, so Online never leaves the
                        // working-mode step pending, even when the check passes.
                        Result result = GetPlcType();
                        CurrentSubAct = SubCANopenAction.NoAction;
                        if (result == Result.InProcess)
                        {
                            result = Result.Done;
                        }
                        return result;
                    }
                default:
                    {
                        CurrentSubAct = SubCANopenAction.NoAction;
                        return Result.Done;
                    }
            }
        }
        private Result DispatchGetWorkingMode()
        {
            switch (CurrentSubAct)
            {
                case SubCANopenAction.GetWorkingMode:
                    {
                        return CheckWorkingModeForExecution();
                    }
                default:
                    {
                        CurrentSubAct = SubCANopenAction.NoAction;
                        return Result.Done;
                    }
            }
        }
        private Result DispatchSetWorkingMode()
        {
            switch (CurrentSubAct)
            {
                case SubCANopenAction.SetWorkingMode:
                    {
                        return SetWorkingModeForExecution();
                    }
                default:
                    {
                        CurrentSubAct = SubCANopenAction.NoAction;
                        return Result.Done;
                    }
            }
        }
        /// <summary>
        /// Register addresses, and the node range 1 to 64 scanned for slaves.
        /// </summary>
        private void Init()
        {
            RegisterForWorkModeInCANopen = 0xC334;
            RegisterForRunningState = 0x40D7;
            RegisterForConfigFlagInCANopen = 0x42BC;
            RegisterForRequestFlagInCANopen = 0x657B;
            RegisterForRequestDataInCANopen = 0x657C;
            RegisterForResponseDataInCANopen = 0x6194;
            MinSlaveID = 0x01;
            MaxSlaveID = 64;
            IsScanRunning = false;
        }
        /// <summary>
        /// Chooses where a cancelled scan resumes unwinding. Before the config flag is on, there is
        /// nothing to undo. With the flag on but no request flag set yet, only the config flag is
        /// cleared. Otherwise the request flag is reset first, and that step then leads to the
        /// config flag.
        /// </summary>
        private void ResetCommFlag()
        {
            if (CurrentSubAct == SubCANopenAction.GetPlcType
                || CurrentSubAct == SubCANopenAction.GetWorkingMode
                || CurrentSubAct == SubCANopenAction.EnableConfigFlag)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
            }
            else if (CurrentSubAct == SubCANopenAction.RequestMasterInfo
               || CurrentSubAct == SubCANopenAction.SetRequestFlag)
            {
                CurrentSubAct = SubCANopenAction.DisableConfigFlag;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            }
        }
        /// <summary>
        /// Increments and keeps the low eight bits, so 255 wraps to 0; GetResponseFlag compares the
        /// reply against this stored value.
        /// </summary>
        private uint ApplyNewMsgIndex()
        {
            return MsgIndex = (++MsgIndex) & Byte.MaxValue;
        }
        /// <summary>
        /// Returns the first enabled PDO at or after startIndex, or Pdos.Count when there is none.
        /// The result is a list position, so disabled PDOs leave gaps: [disabled, enabled] gives 1.
        /// </summary>
        private int GetIndexPdo(int startIndex, System.Collections.ObjectModel.ObservableCollection<PDO> Pdos)
        {
            for (; startIndex < Pdos.Count; startIndex++)
            {
                if (Pdos[startIndex].Enable)
                {
                    break;
                }
            }
            return startIndex;
        }
        /// <summary>
        /// Returns the first slave at or after startIndex that has data exchange enabled or init
        /// SDOs to send, or slaves.Count when none is left.
        /// </summary>
        private int GetIndexSlave(int startIndex, List<CANopenSlave> slaves)
        {
            for (; startIndex < slaves.Count; startIndex++)
            {
                if (slaves[startIndex].EnableDataExchangement || slaves[startIndex].InitSdos.Count > 0)
                {
                    break;
                }
            }
            return startIndex;
        }
        /// <summary>
        /// Reads the PLC identity through Send0x67Func and uses only runningMode. If it equals the
        /// configured SerialNumber, the result is InProcess with the working-mode step next;
        /// otherwise it is MasterNotMatch.
        /// </summary>
        private Result GetPlcType()
        {
            short productSeries = 0;
            short productType = 0;
            short firmwareVer = 0;
            short runningMode = 0;
            // A failed read ends the sequence before the config flag is touched, so there is
            // nothing to unwind.
            if (!CommgrConnector.Send0x67Func(out productSeries, out productType, out firmwareVer, out runningMode))
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            if (runningMode == ProcessManagerConfiguration.SerialNumber)
            {
                CurrentSubAct = SubCANopenAction.GetWorkingMode;
                return Result.InProcess;
            }
            else if (runningMode != ProcessManagerConfiguration.SerialNumber)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.MasterNotMatch;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.UnknownError;
            }
        }
        /// <summary>
        /// A successful read maps the register to Master when it equals Master's numeric value and
        /// to Slave for any other value; a failed read gives Unknown.
        /// </summary>
        private bool CommunicateToGetWorkingMode(out WorkingMode workingMode)
        {
            short tmpval = 0;
            bool isOK = CommgrConnector.Send0x03Func(RegisterForWorkModeInCANopen, out tmpval);
            if (isOK)
            {
                workingMode = tmpval == (short)WorkingMode.Master ? WorkingMode.Master : WorkingMode.Slave;
                return isOK;
            }
            else
            {
                workingMode = WorkingMode.Unknown;
                return isOK;
            }
        }
        /// <summary>
        /// Writes the mode's numeric value as a short.
        /// </summary>
        private bool CommunicateToSetWorkingMode(WorkingMode mode)
        {
            return CommgrConnector.Send0x06Func(RegisterForWorkModeInCANopen, (short)mode);
        }
        /// <summary>
        /// Scanning needs master mode: Master goes on to the config flag, Slave ends with
        /// NotInMasterMode, and a failed read ends with FailedCommunication.
        /// </summary>
        private Result CheckWorkingModeForScanning()
        {
            WorkingMode mode = WorkingMode.Unknown;
            if (!CommunicateToGetWorkingMode(out mode))
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            if (mode == WorkingMode.Master)
            {
                CurrentSubAct = SubCANopenAction.EnableConfigFlag;
                return Result.InProcess;
            }
            else if (mode == WorkingMode.Slave)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.NotInMasterMode;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.UnknownError;
            }
        }
        /// <summary>
        /// Finishes in one step; WorkMode changes only when the read succeeds.
        /// </summary>
        private Result CheckWorkingModeForExecution()
        {
            WorkingMode tmpWorkingMode = WorkingMode.Unknown;
            bool result = CommunicateToGetWorkingMode(out tmpWorkingMode);
            CurrentSubAct = SubCANopenAction.NoAction;
            if (!result)
            {
                return Result.FailedCommunication;
            }
            else
            {
                WorkMode = tmpWorkingMode;
                return Result.Done;
            }
        }
        /// <summary>
        /// Finishes in one step; the position is cleared whether or not the write succeeds.
        /// </summary>
        private Result SetWorkingModeForExecution()
        {
            bool result = CommunicateToSetWorkingMode(WorkMode);
            CurrentSubAct = SubCANopenAction.NoAction;
            if (!result)
            {
                return Result.FailedCommunication;
            }
            return Result.Done;
        }
        /// <summary>
        /// Writes the config flag. Enabling moves on to nextAction. Disabling is the last step of
        /// the scan, SDO and download sequences: it ends at NoAction, clears IsScanRunning and
        /// returns Done or the stored ErrorResult. A failed write ends the sequence at once with
        /// FailedCommunication.
        /// </summary>
        private Result SetConfigFlag(FlagValue value, SubCANopenAction nextAction)
        {
            bool isEnableCommand = value == FlagValue.Enable;
            bool isOK = CommgrConnector.Send0x05Func(RegisterForConfigFlagInCANopen, isEnableCommand);
            if (!isOK)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            if (value == FlagValue.Enable)
            {
                CurrentSubAct = nextAction;
                return Result.InProcess;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                IsScanRunning = false;
                return ErrorResult == Result.None ? Result.Done : ErrorResult;
            }

        }
        /// <summary>
        /// Writes a two-byte request with the function code at byte 0 and a new message index at
        /// byte 1. A failed write still returns InProcess and goes to DisableConfigFlag, keeping
        /// the error in ErrorResult.
        /// </summary>
        private Result RequestMasterInfo()
        {
            int DataLengthInByte = (int)DataSize.RequsetMaster;
            byte[] resultData = new byte[DataLengthInByte];

            // The index is converted to four bytes and the last one is copied, the same position
            // Pack1Byte takes its byte from.
            Array.Copy(CommProcessUtilies.ToByteArray(ApplyNewMsgIndex(), BitConverter.IsLittleEndian), (int)ByteLength.Integer - (int)ByteLength.Byte, resultData, (int)RequestedSendSdoOffset.MsgIndex, (int)ByteLength.Byte);
            resultData[(int)RequestedSendSdoOffset.FuncitonCode] = (byte)CANopenFuncCode.GetMaster;
            bool isSucceed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, resultData);
            if (!isSucceed)
            {
                CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Builds the identity read chosen by RequestedDataType. RequestSdoMessage already moves on
        /// to SetRequestFlag; only a failure or an unknown type is replaced here by resetting the
        /// request flag with the error stored.
        /// </summary>
        private Result RequestSalveInfo()
        {
            Result result = Result.None;
            switch (RequestedDataType)
            {

                case SubCANopenAction.RequestSlaveDeviceType:
                    {
                        result = RequestSalveDeviceType();
                        break;
                    }
                case SubCANopenAction.RequestSlaveVendorID:
                    {
                        result = RequestSalveVendorID();
                        break;
                    }
                case SubCANopenAction.RequestSlaveProductCode:
                    {
                        result = RequestSalveProductCode();
                        break;
                    }
                case SubCANopenAction.RequestSlaveRevision:
                    {
                        result = RequestSalveRevision();
                        break;
                    }
                default:
                    {
                        result = Result.UnknownError;
                        break;
                    }
            }
            if (result == Result.FailedCommunication || result == Result.UnknownError)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = result;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Each of these four refills SlaveSdoMsg with one identity entry for SlaveNodeId and sends
        /// it as a read.
        /// </summary>
        private Result RequestSalveDeviceType()
        {
            QuerySlaveBySdoMsg((ushort)EdsIndex.IdxDeviceType, (byte)EdsIndex.SubIdxDeviceType);
            return RequestSdoMessage(ref SlaveSdoMsg);
        }
        private Result RequestSalveVendorID()
        {
            QuerySlaveBySdoMsg((ushort)EdsIndex.IdxVendorID, (byte)EdsIndex.SubIdxVendorID);
            return RequestSdoMessage(ref SlaveSdoMsg);
        }
        private Result RequestSalveProductCode()
        {
            QuerySlaveBySdoMsg((ushort)EdsIndex.IdxProductCode, (byte)EdsIndex.SubIdxProductCode);
            return RequestSdoMessage(ref SlaveSdoMsg);
        }
        private Result RequestSalveRevision()
        {
            QuerySlaveBySdoMsg((ushort)EdsIndex.IdxRevision, (byte)EdsIndex.SubIdxRevision);
            return RequestSdoMessage(ref SlaveSdoMsg);
        }
        /// <summary>
        /// Wraps RequestSdoMessage for SendSdo. A failed write or an unsupported write length goes
        /// to DisableConfigFlag with FailedCommunication stored; anything else goes to
        /// SetRequestFlag.
        /// </summary>
        private Result RequestSendSdoMessage(ref SDO message)
        {
            Result result = RequestSdoMessage(ref message);
            if (result == Result.FailedCommunication)
            {
                CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Builds and writes an SDO request. A read is 8 bytes; a write adds the value, padded to 2
        /// bytes for a 1-byte value, so Length 4 gives 12 bytes. Write lengths other than 1, 2, 4
        /// and 8 end with FailedCommunication before anything is sent.
        /// </summary>
        private Result RequestSdoMessage(ref SDO message)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            int DataLengthInByte = 0;
            if (message.Command == SDO.ServiceCode.Read)
            {
                DataLengthInByte = (int)DataSize.RequestSendReadSDO;
            }
            else
            {
                // Length 1 adds 2 bytes rather than 1; Length 8 gives 8 + 8 = 16.
                DataLengthInByte = (int)DataSize.RequestSendReadSDO + (message.Length == 1 ? (int)ByteLength.Short : message.Length);
            }
            byte[] resultData = new byte[DataLengthInByte];

            Array.Copy(CommProcessUtilies.ToByteArray(ApplyNewMsgIndex(), isLittleEndian), (int)ByteLength.Integer - (int)ByteLength.Byte, resultData, (int)RequestedSendSdoOffset.MsgIndex, (int)ByteLength.Byte);
            resultData[(int)RequestedSendSdoOffset.FuncitonCode] = (byte)CANopenFuncCode.SendSDO;
            Array.Copy(CommProcessUtilies.ToByteArray(message.NodeId, isLittleEndian), (int)ByteLength.Integer - (int)ByteLength.Byte, resultData, (int)RequestedSendSdoOffset.NodeID, (int)ByteLength.Byte);
            Array.Copy(CommProcessUtilies.ToByteArray((int)message.Command, isLittleEndian), (int)ByteLength.Integer - (int)ByteLength.Byte, resultData, (int)RequestedSendSdoOffset.ServiceCode, (int)ByteLength.Byte);
            resultData[(int)RequestedSendSdoOffset.DataLength] = message.Length;
            resultData[(int)RequestedSendSdoOffset.SubIndex] = message.SubIndex;
            // The index is copied from the first two bytes of its conversion with the flag false,
            // the same way Pack2Bytes writes.
            Array.Copy(CommProcessUtilies.ToByteArray(message.Index, false), 0, resultData, (int)RequestedSendSdoOffset.Index, (int)ByteLength.Short);

            if (message.Command == SDO.ServiceCode.Write)
            {
                if (message.Length == 1)
                {
                    // A one-byte value sits at offset 8; byte 9 stays 0 from allocation.
                    Pack1Byte(ref resultData, (uint)message.Value, (int)RequestedSendSdoOffset.Data);
                }
                else if (message.Length == 2)
                {
                    Array.Copy(CommProcessUtilies.ToByteArray((short)message.Value, isLittleEndian), 0, resultData, (int)RequestedSendSdoOffset.Data, (int)ByteLength.Short);
                }
                else if (message.Length == 4)
                {
                    Pack4Bytes(ref resultData, (uint)message.Value, (int)RequestedSendSdoOffset.Data, isLittleEndian);
                }
                else if (message.Length == 8)
                {
                    Pack8Bytes(ref resultData, message.Value, (int)RequestedSendSdoOffset.Data);
                }
                else
                {
                    // Nothing has been written yet; the two callers replace NoAction with an
                    // unwind step of their own.
                    CurrentSubAct = SubCANopenAction.NoAction;
                    return Result.FailedCommunication;
                }
            }

            bool isSucceed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, resultData);
            if (!isSucceed)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            CurrentSubAct = SubCANopenAction.SetRequestFlag;
            return Result.InProcess;
        }
        /// <summary>
        /// Writes the request flag: setting it leads to polling, and clearing it leads to disabling
        /// the config flag. On a failed write the error is stored and the sequence unwinds. Master
        /// info, SendSdo and master download requests go straight to DisableConfigFlag, other
        /// download requests to TerminateDownloading, and slave scan reads to ResetRequestFlag.
        /// </summary>
        private Result SetRequestFlag(FlagValue value)
        {
            bool isStatus = value == FlagValue.Enable;
            bool isOK = CommgrConnector.Send0x06Func(RegisterForRequestFlagInCANopen, (short)value);
            if (!isOK)
            {
                if (RequestedDataType == SubCANopenAction.RequestMasterInfo
                     || RequestedDataType == SubCANopenAction.RequestSdoMessage || RequestedDataType == SubCANopenAction.DownloadMasterInfo)
                {
                    CurrentSubAct = SubCANopenAction.DisableConfigFlag;
                }
                else if (GetCommicationCategory(RequestedDataType) == CommunicationCategory.Downloading)
                {
                    CurrentSubAct = SubCANopenAction.TerminateDownloading;
                }
                else
                {
                    CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                }
                ErrorResult = Result.FailedCommunication;
                return Result.InProcess;
            }
            if (isStatus)
            {
                CurrentSubAct = SubCANopenAction.GetResponseFlag;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.DisableConfigFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Polls the response register; byte 1 must equal MsgIndex before the reply is loaded. A
        /// mismatch stays on this step, one poll per call, and gives GetResponseFailed after 1000
        /// retries. A failed read gives FailedCommunication. Both failures unwind through
        /// ResetRequestFlag.
        /// </summary>
        private Result GetResponseFlag()
        {
            byte[] resultData = new byte[(int)DataSize.GetResponse];
            bool result = CommgrConnector.Send0x03Func(RegisterForResponseDataInCANopen, (int)DataSize.GetResponse, out resultData);
            if (result)
            {
                // Byte 1 is placed last of four, as Unpack1Byte does, so it reads as its own
                // value.
                int responseMsgIndex = CommProcessUtilies.ToStructure<int>(new Byte[] { 0, 0, 0, resultData[1] }, BitConverter.IsLittleEndian);
                if (responseMsgIndex == MsgIndex)
                {
                    CurrentSubAct = SubCANopenAction.LoadData;
                    RetryMsgCount = 0;
                }
                else
                {
                    if (RetryMsgCount < MaxRetryCountCANopen)
                    {
                        RetryMsgCount++;
                        CurrentSubAct = SubCANopenAction.GetResponseFlag;
                    }
                    else
                    {
                        CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                        RetryMsgCount = 0;
                        ErrorResult = Result.GetResponseFailed;
                    }
                }
            }
            else
            {
                RetryMsgCount = 0;
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = Result.FailedCommunication;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Passes the reply to the loader for the request in flight; a type with no loader returns
        /// UnknownError and leaves the position at LoadData.
        /// </summary>
        private Result LoadScanData(ref CANopenNetwork info, out Object deviceId)
        {
            deviceId = null;
            if (RequestedDataType == SubCANopenAction.RequestMasterInfo)
            {
                return LoadMasterInfo(ref info);
            }
            else if (RequestedDataType == SubCANopenAction.RequestSlaveDeviceType)

            {
                return LoadSalveDeviceType();
            }
            else if (RequestedDataType == SubCANopenAction.RequestSlaveVendorID)
            {
                return LoadSalveVendorID();
            }
            else if (RequestedDataType == SubCANopenAction.RequestSlaveProductCode)
            {
                return LoadSalveProductCode();
            }
            else if (RequestedDataType == SubCANopenAction.RequestSlaveRevision)
            {
                return LoadSlaveRevision(ref info, out deviceId);
            }
            return Result.UnknownError;
        }
        /// <summary>
        /// Reads the 28-byte master reply, adds the master to the network and fills in its
        /// identity, heartbeat, sync and baud rate. It then moves to the first slave read and
        /// reports HasGottenMaster.
        /// </summary>
        private Result LoadMasterInfo(ref CANopenNetwork info)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            byte[] resultData = new byte[(int)DataSize.LoadMaster];
            bool result = CommgrConnector.Send0x03Func(RegisterForResponseDataInCANopen, (int)DataSize.LoadMaster, out resultData);
            if (!result)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = Result.FailedCommunication;
                return Result.InProcess;
            }
            // The master's node ID comes from byte 2; the remaining fields are then written onto
            // info.Master.
            info.AddMaster(null, Unpack1Byte(ref resultData, (int)CANopenMasterDataOffset.NodeID), string.Empty);
            info.Master.IdentityObj.VendorID = Unpack4Bytes(ref resultData, (int)CANopenMasterDataOffset.VendorID);
            info.Master.IdentityObj.ProductCode = Unpack4Bytes(ref resultData, (int)CANopenMasterDataOffset.ProductCode);
            info.Master.IdentityObj.Revision = Unpack4Bytes(ref resultData, (int)CANopenMasterDataOffset.Revision);
            info.Master.HBProducerTime = Unpack2Bytes(ref resultData, (int)CANopenMasterDataOffset.HearbeatTime);
            // Heartbeat counts as checked whenever the reported producer time is above zero.
            info.Master.CheckedHeartbeat = info.Master.HBProducerTime > 0 ? true : false;
            info.Master.SyncCobId.ID = Unpack2Bytes(ref resultData, (int)CANopenMasterDataOffset.SyncCobId);
            info.Master.SyncCobId.IsOffset = false;
            info.Master.SyncPeriod = Unpack2Bytes(ref resultData, (int)CANopenMasterDataOffset.SyncProducerTime);
            info.Master.Baudrate = Unpack1Byte(ref resultData, (int)CANopenMasterDataOffset.Baudrate);
            // Device type is gathered from the scattered bytes 22, 24, 25 and 27.
            info.Master.IdentityObj.DeviceType = UnpackUncontinueByte(ref resultData, (int)CANopenMasterDataOffset.DeviceType, (uint)ByteLength.Integer);

            // Slave reads start at SlaveNodeId, which was set to MinSlaveID when the scan began.
            CurrentSubAct = SubCANopenAction.RequestSlaveDeviceType;
            return Result.HasGottenMaster;
        }
        /// <summary>
        /// Only FailedCommunication stops the scan. A non-success reply, such as for a node that
        /// does not exist, leaves Value at the 0 set by QuerySlaveBySdoMsg and moves on to the next
        /// identity field.
        /// </summary>
        private Result LoadSalveDeviceType()
        {
            Result result = LoadSdoInfo(ref SlaveSdoMsg);
            if (result == Result.FailedCommunication)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = result;
            }
            else
            {
                SlaveIdentity.DeviceType = (uint)SlaveSdoMsg.Value;
                CurrentSubAct = SubCANopenAction.RequestSlaveVendorID;
            }
            return Result.InProcess;
        }
        private Result LoadSalveVendorID()
        {
            Result result = LoadSdoInfo(ref SlaveSdoMsg);
            if (result == Result.FailedCommunication)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = result;
            }
            else
            {
                SlaveIdentity.VendorID = (uint)SlaveSdoMsg.Value;
                CurrentSubAct = SubCANopenAction.RequestSlaveProductCode;
            }
            return Result.InProcess;
        }
        private Result LoadSalveProductCode()
        {
            Result result = LoadSdoInfo(ref SlaveSdoMsg);
            if (result == Result.FailedCommunication)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = result;
            }
            else
            {
                SlaveIdentity.ProductCode = (uint)SlaveSdoMsg.Value;
                CurrentSubAct = SubCANopenAction.RequestSlaveRevision;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Completes one node. A valid identity gets a new Guid and is added, an invalid one is
        /// skipped, and HasGottenSlave is returned either way. It then moves to the next node,
        /// stepping over the master's node: slave 1 with master 2 goes to 3. Once the node read is
        /// not below MaxSlaveID, it unwinds instead.
        /// </summary>
        private Result LoadSlaveRevision(ref CANopenNetwork info, out Object deviceId)
        {
            deviceId = null;
            Result result = LoadSdoInfo(ref SlaveSdoMsg);
            if (result == Result.FailedCommunication)
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
                ErrorResult = result;
                return Result.InProcess;
            }
            SlaveIdentity.Revision = (uint)SlaveSdoMsg.Value;
            if (!SlaveIdentity.IsInvalid())
            {
                deviceId = Guid.NewGuid();
            }
            if (!SlaveIdentity.IsInvalid())
            {
                info.AddSlave(deviceId, SlaveNodeId, string.Empty, ref SlaveIdentity, false, string.Empty);
            }
            result = Result.HasGottenSlave;
            if (SlaveNodeId < MaxSlaveID)
            {
                SlaveNodeId = (SlaveNodeId) + 1;
                if (SlaveNodeId == info.Master.NodeId)
                {
                    SlaveNodeId = (SlaveNodeId) + 1;
                }
                SlaveSdoMsg.NodeId = SlaveNodeId;
                CurrentSubAct = SubCANopenAction.RequestSlaveDeviceType;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            }
            return result;
        }
        /// <summary>
        /// Only FailedCommunication is stored in ErrorResult; a non-success SDO status is not
        /// recorded, and the sequence still unwinds through ResetRequestFlag.
        /// </summary>
        private Result LoadSendSdoMessage(ref SDO message)
        {
            Result result = LoadSdoInfo(ref message);
            if (result == Result.FailedCommunication)
            {
                ErrorResult = result;
            }
            CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            return Result.InProcess;
        }
        /// <summary>
        /// Reads the 14-byte reply; a status other than Success returns the mapped Result without
        /// touching Value. On success, the width in byte 5 decides how the value bytes are
        /// gathered, and widths other than 1, 2 and 4 give 0.
        /// </summary>
        private Result LoadSdoInfo(ref SDO message)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            int DataLengthInByte = (int)DataSize.LoadSDO;
            byte[] resultData = new byte[DataLengthInByte];
            bool result = CommgrConnector.Send0x03Func(RegisterForResponseDataInCANopen, DataLengthInByte, out resultData);
            if (!result)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            uint responseCode = Unpack1Byte(ref resultData, (int)ReceivedSendSdoOffset.ResponseCode);
            if (responseCode != (uint)ResponseCode.Success)
            {
                // The calling load step replaces this NoAction with its own next step.
                CurrentSubAct = SubCANopenAction.NoAction;
                return AnalyzeResponseCode((ResponseCode)responseCode);
            }
            uint Length = Unpack1Byte(ref resultData, (int)ReceivedSendSdoOffset.DataLength);
            message.Value = UnpackUncontinueByte(ref resultData, (int)ReceivedSendSdoOffset.Value, Length);
            return Result.InProcess;
        }
        /// <summary>
        /// Maps a reply status to a Result: NotMaster to NotInMasterMode, Invalid and
        /// InvalidDataLength to InvalidResponse, SlaveNotExist to DestinationNotExist, and anything
        /// else, such as Timeout, to UnknownError.
        /// </summary>
        private Result AnalyzeResponseCode(ResponseCode code)
        {
            Result returnResult = Result.UnknownError;
            if (code == ResponseCode.Success)
            {
                returnResult = Result.Done;
            }
            else if (code == ResponseCode.NotMaster)
            {
                returnResult = Result.NotInMasterMode;
            }
            else if (code == ResponseCode.Invalid || code == ResponseCode.InvalidDataLength)
            {
                returnResult = Result.InvalidResponse;
            }
            else if (code == ResponseCode.SlaveNotExist)
            {
                returnResult = Result.DestinationNotExist;
            }
            else
            {
                returnResult = Result.UnknownError;
            }
            return returnResult;
        }
        /// <summary>
        /// Prepares SlaveSdoMsg as a read of index and subindex on SlaveNodeId. It creates the
        /// object on first use and zeroes Value and Length, so the request is 8 bytes.
        /// </summary>
        private void QuerySlaveBySdoMsg(ushort index, byte subIdx)
        {
            SlaveSdoMsg = SlaveSdoMsg == null ? new SDO() : SlaveSdoMsg;
            SlaveSdoMsg.NodeId = SlaveNodeId;
            SlaveSdoMsg.Command = SDO.ServiceCode.Read;
            SlaveSdoMsg.Index = index;
            SlaveSdoMsg.SubIndex = subIdx;
            SlaveSdoMsg.Value = 0;
            SlaveSdoMsg.Length = 0;
        }
        /// <summary>
        /// Reads the running state: Stop goes straight to enabling config, Run stops the PLC first,
        /// and any other value ends with UnknownError.
        /// </summary>
        private Result GetPlcStatus()
        {
            byte runningState = 0;
            if (!this.CommgrConnector.Send0x01Func(this.RegisterForRunningState, out runningState))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            else if (runningState == (byte)RunningStatus.Stop)
            {
                this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
                return Result.InProcess;
            }
            else if (runningState == (byte)RunningStatus.Run)
            {
                this.CurrentSubAct = SubCANopenAction.StopPLC;
                return Result.InProcess;
            }
            else
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.UnknownError;
            }
        }
        /// <summary>
        /// Clears the running-state flag, then moves on to enabling config.
        /// </summary>
        private Result SetPLCStop()
        {
            if (!this.CommgrConnector.Send0x05Func(this.RegisterForRunningState, false))
            {
                this.CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }

            this.CurrentSubAct = SubCANopenAction.EnableConfigFlag;
            return Result.InProcess;
        }
        /// <summary>
        /// Builds the 16-byte master block: message index, function code, heartbeat producer time,
        /// sync COB-ID and period, two work-mode bytes, baud rate and node ID. A failed write
        /// unwinds through DisableConfigFlag.
        /// </summary>
        private Result DownloadMasterInfo(CANopenMaster master)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            int dataLength = (int)DataSize.DownloadMasterInfo;
            byte[] data = new byte[dataLength];
            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)RequestedDownloadMaster.MsgIndex);
            data[(int)RequestedDownloadMaster.FuncitonCode] = (byte)CANopenFuncCode.SetMaster;
            Pack2Bytes(ref data, master.HBProducerTime, (int)RequestedDownloadMaster.HeartbeatProducerTime);
            Pack4Bytes(ref data, master.SyncCobId.ID, (int)RequestedDownloadMaster.SyncCobID);
            Pack4Bytes(ref data, master.SyncPeriod, (int)RequestedDownloadMaster.SyncProducerTime);
            // Both work-mode bytes are sent as 0 whatever the master's settings.
            data[(int)RequestedDownloadMaster.WorkMode] = 0;
            data[(int)RequestedDownloadMaster.WorkMode + (int)ByteLength.Byte] = 0;
            Pack1Byte(ref data, master.NodeId, (int)RequestedDownloadMaster.NodeID);
            Pack1Byte(ref data, master.Baudrate, (int)RequestedDownloadMaster.BaudRate);

            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                ErrorResult = Result.FailedCommunication;
                CurrentSubAct = SubCANopenAction.DisableConfigFlag;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Builds the 40-byte basic block for one slave. Identity fields are sent as 0 when their
        /// check option is off. Guard and heartbeat times are sent as 0 unless both supported and
        /// checked. Up to three heartbeat consumers are sent, missing ones as 0, and any beyond
        /// three are left out. A failed write goes to TerminateDownloading.
        /// </summary>
        private Result DownloadSlaveBasicInfo(CANopenSlave slave)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;

            int dataLength = (int)DataSize.DownloadSlaveBasicInfo;
            byte[] data = new byte[dataLength];
            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)RequestedDownloadSlaveBasic.MsgIndex);
            data[(int)RequestedDownloadSlaveBasic.FuncitonCode] = (byte)CANopenFuncCode.SetSlaveBasic;
            Pack1Byte(ref data, slave.NodeId, (int)RequestedDownloadSlaveBasic.NodeID);
            Pack1Byte(ref data, slave.LifeTimeFactor, (int)RequestedDownloadSlaveBasic.LifeTimeFactor);

            uint tmp = slave.CheckOptions.ChkVendorID ? slave.IdentityObj.VendorID : 0;
            Pack4Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.VenderID);
            tmp = slave.CheckOptions.ChkDeviceType ? slave.IdentityObj.DeviceType : 0;
            Pack4Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.DevpicpeType);
            tmp = slave.CheckOptions.ChkProdcutCode ? slave.IdentityObj.ProductCode : 0;
            Pack4Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.ProductCode);
            tmp = slave.CheckOptions.ChkRevision ? slave.IdentityObj.Revision : 0;
            Pack4Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.Revision);
            ushort tmpShort = slave.SupportNodeGuard && slave.CheckedNodeGuard ? slave.GuardTime : (ushort)0;
            Pack2Bytes(ref data, tmpShort, (int)RequestedDownloadSlaveBasic.GuardTime);
            tmpShort = slave.SupportHeartbeat && slave.CheckedHeartbeat ? slave.HBProducerTime : (ushort)0;
            Pack2Bytes(ref data, tmpShort, (int)RequestedDownloadSlaveBasic.HBProducerTime);
            Pack2Bytes(ref data, slave.MasterHBConsumTimeout, (int)RequestedDownloadSlaveBasic.MasterConsumerHbTimeout);
            tmpShort = slave.Consumers.Count >= 1 ? slave.Consumers[0].Timeout : (ushort)0;
            Pack2Bytes(ref data, tmpShort, (int)RequestedDownloadSlaveBasic.FirstHBConsumerTimer);
            byte tmpByte = slave.Consumers.Count >= 1 ? slave.Consumers[0].NodeId : (byte)0;
            Pack1Byte(ref data, tmpByte, (int)RequestedDownloadSlaveBasic.FirstHBConsumerNodeID);
            tmpShort = slave.Consumers.Count >= 2 ? slave.Consumers[1].Timeout : (ushort)0;
            // This overload writes element 1 of the converted value at offset 28 and element 0
            // three bytes later at 31, around the second consumer's node ID at 30.
            Pack2Bytes(ref data, tmpShort, (int)RequestedDownloadSlaveBasic.SecondHBConsumerTimer, 3);
            tmpByte = slave.Consumers.Count >= 2 ? slave.Consumers[1].NodeId : (byte)0;
            Pack1Byte(ref data, tmpByte, (int)RequestedDownloadSlaveBasic.SecondHBConsumerNodeID);
            tmpShort = slave.Consumers.Count >= 3 ? slave.Consumers[2].Timeout : (ushort)0;
            Pack2Bytes(ref data, tmpShort, (int)RequestedDownloadSlaveBasic.ThirdHBConsumerTimer);
            tmpByte = slave.Consumers.Count >= 3 ? slave.Consumers[2].NodeId : (byte)0;
            Pack1Byte(ref data, tmpByte, (int)RequestedDownloadSlaveBasic.ThirdHBConsumerNodeID);

            byte[] tmpByteArray = new byte[(int)ByteLength.Byte];
            // The Rx mapping size goes in the low four bits and the Tx size in the high four, so
            // Rx 3 and Tx 2 give 0x23.
            tmpByteArray[0] = (byte)(slave.GetRxPdoMappingSize((byte)2) | slave.GetTxPdoMappingSize((byte)2) << 4);
            data[(int)RequestedDownloadSlaveBasic.PdoCount] = tmpByteArray[0];

            // Start offsets are doubled when sent, so 10 gives 20; they are 0 when data exchange
            // is off or the list is empty.
            tmp = (uint)(slave.EnableDataExchangement && slave.RxPdos.Count > 0 ? slave.RxPdoStartOffset * 2 : 0);
            Pack2Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.RxPdoStartAddr);

            tmp = (uint)(slave.EnableDataExchangement && slave.TxPdos.Count > 0 ? slave.TxPdoStartOffset * 2 : 0);
            Pack2Bytes(ref data, tmp, (int)RequestedDownloadSlaveBasic.TxPdoStartAddr);

            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                CurrentSubAct = SubCANopenAction.TerminateDownloading;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Builds the 16-byte properties block for one PDO. The control byte holds the PDO's list
        /// position with the direction's value in bit 7, so position 2 with a direction value of 1
        /// gives 0x82. A failed write goes to TerminateDownloading.
        /// </summary>
        private Result DownloadPdo(PDO pdo, uint nodeId)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            int dataLength = (int)DataSize.DownloadPdo;
            byte[] data = new byte[dataLength];
            // List position of the current PDO within its own direction's list.
            int pdoIndex = pdo.PdoType == PdoDirection.RxPDO ? IndexCurrentRxPdo : IndexCurrentTxPdo;
            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)RequestedDownloadPdoProperties.MsgIndex);
            data[(int)RequestedDownloadPdoProperties.FuncitonCode] = (byte)CANopenFuncCode.SetPdo;
            Pack1Byte(ref data, nodeId, (int)RequestedDownloadPdoProperties.NodeID);
            byte[] tmpByteArray = new byte[(int)ByteLength.Byte];
            tmpByteArray[0] = (byte)(pdoIndex | (((int)pdo.PdoType) << 7));
            data[(int)RequestedDownloadPdoProperties.PdoContol] = tmpByteArray[0];
            Pack4Bytes(ref data, pdo.CobId.ID, (int)RequestedDownloadPdoProperties.CobId);
            Pack2Bytes(ref data, pdo.Index, (int)RequestedDownloadPdoProperties.PdoIndex);
            Pack1Byte(ref data, pdo.TransmittedType, (int)RequestedDownloadPdoProperties.TransmitType);
            // Only the mapping count is sent here; DownloadPdoMapping sends the entries
            // themselves.
            Pack1Byte(ref data, (uint)pdo.PdoMappings.Count, (int)RequestedDownloadPdoProperties.CountPdoMapping);
            Pack2Bytes(ref data, pdo.InhibitTime, (int)RequestedDownloadPdoProperties.InhibitTime);
            Pack2Bytes(ref data, pdo.EventTime, (int)RequestedDownloadPdoProperties.EventTime);
            Pack2Bytes(ref data, pdo.InhibitTime, (int)RequestedDownloadPdoProperties.InhibitTime);

            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                CurrentSubAct = SubCANopenAction.TerminateDownloading;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Builds the 36-byte mapping block for the current PDO. It uses the same control byte as
        /// DownloadPdo, then four bytes per mapping, so eight entries fill the block.
        /// </summary>
        private Result DownloadPdoMapping(PDO pdo, uint nodeId)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            int dataLength = (int)DataSize.DownloadPdoMapping;
            byte[] data = new byte[dataLength];
            int pdoIndex = pdo.PdoType == PdoDirection.RxPDO ? IndexCurrentRxPdo : IndexCurrentTxPdo;


            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)RequestedDownloadPdoMappping.MsgIndex);
            data[(int)RequestedDownloadPdoMappping.FuncitonCode] = (byte)CANopenFuncCode.SetFirstPartPdoMapping;
            Pack1Byte(ref data, nodeId, (int)RequestedDownloadPdoMappping.NodeID);
            byte[] tmpByteArray = new byte[(int)ByteLength.Byte];
            tmpByteArray[0] = (byte)(pdoIndex | (((int)pdo.PdoType) << 7));
            data[(int)RequestedDownloadPdoMappping.PdoContol] = tmpByteArray[0];


            int pdoMappingCount = pdo.PdoMappings.Count;
            int dataOffset = (int)RequestedDownloadPdoMappping.PDOMapping_0_Index;
            // Each entry holds a two-byte index, then the length, then the subindex; the second
            // entry starts at offset 8.
            for (int i = 0; i < pdoMappingCount; i++)
            {
                Pack2Bytes(ref data, pdo.PdoMappings[i].Index, dataOffset);
                dataOffset += (int)ByteLength.Short;
                data[dataOffset] = pdo.PdoMappings[i].Length;
                dataOffset += (int)ByteLength.Byte;
                data[dataOffset] = pdo.PdoMappings[i].SubIndex;
                dataOffset += (int)ByteLength.Byte;
            }
            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                CurrentSubAct = SubCANopenAction.TerminateDownloading;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Sends up to the next three init SDOs of a slave. The first message uses SetInitSdoBase
        /// with the total count; later ones use SetInitSdoFragment, numbered from 0. With 7 SDOs:
        /// the base carries count 7 and SDOs 0 to 2, fragment 0 carries 3 to 5, and fragment 1
        /// carries 6. A slave with no init SDOs sends a base block with count 0.
        /// </summary>
        private Result DownloadInitSdo(List<SDO> allSDO, uint nodeId)
        {
            bool isLittleEndian = BitConverter.IsLittleEndian;
            bool isBase = (IndexCurrentInitSdo == 0) ? true : false;
            int fragtmentSize = 0;
            // Takes three SDOs while more than three remain from this index, and otherwise the
            // rest: 7 SDOs at index 6 give 1.
            if (allSDO.Count > MaxCountInitSDO + IndexCurrentInitSdo)
            {
                fragtmentSize = MaxCountInitSDO;
            }
            else
            {
                fragtmentSize = allSDO.Count - IndexCurrentInitSdo;
            }
            int dataLength = (int)DataSize.DownlloadInitSdoBase;
            byte[] data = new byte[dataLength];
            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)RequestedDownloadSdo.MsgIndex);
            data[(int)RequestedDownloadSdo.FuncitonCode] = isBase ? (byte)CANopenFuncCode.SetInitSdoBase : (byte)CANopenFuncCode.SetInitSdoFragment;
            Pack1Byte(ref data, nodeId, (int)RequestedDownloadSdo.NodeID);
            // For a fragment, the index has already moved past the SDOs sent, so index 3 gives 3 /
            // 3 - 1 = 0 and index 6 gives 1.
            int fragmentCount = isBase ? allSDO.Count : IndexCurrentInitSdo / MaxCountInitSDO - 1;
            Pack1Byte(ref data, (uint)fragmentCount, (int)RequestedDownloadSdo.Count);
            int dataOffset = (int)RequestedDownloadSdo.InitSDO_0_Index;
            uint tmpUint = 0;
            int endIndex = IndexCurrentInitSdo + fragtmentSize;
            while (IndexCurrentInitSdo < endIndex)
            {
                Pack2Bytes(ref data, allSDO[IndexCurrentInitSdo].Index, dataOffset);
                dataOffset += (int)ByteLength.Short;
                // The byte count sent is Length / 8, so Length 32 sends 4 and picks the four-byte
                // branch; any other count leaves the value bytes at 0.
                tmpUint = (uint)allSDO[IndexCurrentInitSdo].Length / 8;
                Pack1Byte(ref data, tmpUint, dataOffset);
                dataOffset += (int)ByteLength.Byte;
                data[dataOffset] = allSDO[IndexCurrentInitSdo].SubIndex;
                dataOffset += (int)ByteLength.Byte;
                if (tmpUint == (uint)ByteLength.Byte)
                {
                    // The value starts four bytes into the entry, at offset 8 for the first entry.
                    Pack1Byte(ref data, (uint)allSDO[IndexCurrentInitSdo].Value, dataOffset);
                }
                else if (tmpUint == (uint)ByteLength.Short)
                {
                    Array.Copy(CommProcessUtilies.ToByteArray((short)allSDO[IndexCurrentInitSdo].Value, isLittleEndian), 0, data, dataOffset, (int)ByteLength.Short);
                }
                else if (tmpUint == (uint)ByteLength.Integer)
                {
                    Pack4Bytes(ref data, (uint)allSDO[IndexCurrentInitSdo].Value, dataOffset, isLittleEndian);
                }
                else if (tmpUint == (uint)ByteLength.Long)
                {
                    Pack8Bytes(ref data, allSDO[IndexCurrentInitSdo].Value, dataOffset);
                }
                // Every value field is eight bytes wide whatever the value's width, so each entry
                // stays twelve bytes.
                dataOffset += (int)ByteLength.Integer + (int)ByteLength.Integer;//8 byte for any data bytes in the struct
                IndexCurrentInitSdo++;
            }
            // Zeroes the slots of missing entries, skipping writes past the block; one SDO left
            // clears the 24 bytes from offset 16 to 39.
            int remindCount = MaxCountInitSDO - fragtmentSize;
            for (int i = 0; i < remindCount * SizeInitSdoData; i++)
            {
                if (dataOffset < dataLength)
                {
                    data[dataOffset] = 0x00;
                }
                dataOffset++;
            }

            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                CurrentSubAct = SubCANopenAction.TerminateDownloading;
                ErrorResult = Result.FailedCommunication;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.SetRequestFlag;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Sends the two-byte terminate block, which goes through the usual flag and poll steps; a
        /// failed write ends the sequence at once with FailedCommunication.
        /// </summary>
        private Result TerminateDownload()
        {
            int dataLength = (int)DataSize.TerminateDownload;
            byte[] data = new byte[dataLength];
            Pack1Byte(ref data, ApplyNewMsgIndex(), (int)TerminateDownloading.MsgIndex);
            data[(int)TerminateDownloading.FuncitonCode] = (byte)CANopenFuncCode.TerminateDownload;
            bool isSuccessed = CommgrConnector.Send0x10Func(RegisterForRequestDataInCANopen, data);
            if (!isSuccessed)
            {
                CurrentSubAct = SubCANopenAction.NoAction;
                return Result.FailedCommunication;
            }
            CurrentSubAct = SubCANopenAction.SetRequestFlag;
            return Result.InProcess;
        }
        /// <summary>
        /// Chooses the next download step after a reply, according to the request that was in
        /// flight.
        /// </summary>
        private Result LoadDownloadData(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (RequestedDataType == SubCANopenAction.DownloadMasterInfo)
            {
                return LoadDataOfDownloadMaster(allSlaves);
            }
            else if (RequestedDataType == SubCANopenAction.DownloadSlaveBasicInfo)
            {
                return LoadDataOfDownloadSlaveBasicInfo(slave);
            }
            else if (RequestedDataType == SubCANopenAction.DownloadRxPDO)
            {
                return LoadDataOfDownloadRxPDO(slave);
            }
            else if (RequestedDataType == SubCANopenAction.DownloadPdoMapping)
            {
                return LoadDataOfDownloadPdoMapping(slave, allSlaves);
            }
            else if (RequestedDataType == SubCANopenAction.DownloadTxPDO)
            {
                return LoadDataOfDownloadTxPDO(slave, allSlaves);
            }
            else if (RequestedDataType == SubCANopenAction.DownloadInitSDO)
            {
                return LoadDataOfDownloadInitSDO(slave, allSlaves);
            }
            else if (RequestedDataType == SubCANopenAction.TerminateDownloading)
            {
                return LoadDataOfDownloadTermination();
            }
            return Result.UnknownError;
        }
        /// <summary>
        /// After master info, moves to the first slave with data exchange or init SDOs, or
        /// terminates at once when there is none.
        /// </summary>
        private Result LoadDataOfDownloadMaster(List<CANopenSlave> allSlaves)
        {
            IndexCurrentSlave = GetIndexSlave(IndexCurrentSlave, allSlaves);
            if (allSlaves.Count > 0 && IndexCurrentSlave < allSlaves.Count)
            {
                CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.TerminateDownloading;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Finds the first enabled Rx and Tx PDOs and downloads Rx first. Without data exchange or
        /// enabled PDOs it goes to init SDOs, which sends an empty base block when the slave has
        /// none.
        /// </summary>
        private Result LoadDataOfDownloadSlaveBasicInfo(CANopenSlave slave)
        {
            IndexCurrentRxPdo = GetIndexPdo(IndexCurrentRxPdo, slave.RxPdos);
            IndexCurrentTxPdo = GetIndexPdo(IndexCurrentTxPdo, slave.TxPdos);
            if (slave.EnableDataExchangement && IndexCurrentRxPdo < slave.RxPdos.Count)
            {
                CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                CurrentPdoType = PdoDirection.RxPDO;
            }
            else if (slave.EnableDataExchangement && IndexCurrentTxPdo < slave.TxPdos.Count)
            {
                CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                CurrentPdoType = PdoDirection.TxPDO;
            }
            else
            {
                CurrentSubAct = SubCANopenAction.DownloadInitSDO;
            }
            return Result.InProcess;
        }
        /// <summary>
        /// A PDO with mappings is followed by its mapping block; one without mappings is skipped in
        /// favour of the next enabled Rx PDO.
        /// </summary>
        private Result LoadDataOfDownloadRxPDO(CANopenSlave slave)
        {
            if (slave.RxPdos[IndexCurrentRxPdo].PdoMappings.Count > 0)
            {
                CurrentSubAct = SubCANopenAction.DownloadPdoMapping;
            }
            else
            {
                IndexCurrentRxPdo++;
                IndexCurrentRxPdo = GetIndexPdo(IndexCurrentRxPdo, slave.RxPdos);
                if (IndexCurrentRxPdo < slave.RxPdos.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                    CurrentPdoType = PdoDirection.RxPDO;
                }
                else if (IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    // After the last Rx PDO, the Tx branch runs from the first enabled Tx PDO,
                    // found when the slave's basic info was loaded.
                    CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    CurrentPdoType = PdoDirection.TxPDO;
                }
                else
                {
                    // No enabled Tx PDO: init SDOs come next, as for a slave without PDOs.
                    CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
            }
            return Result.InProcess;
        }
        /// <summary>
        /// After a mapping block, moves to the next enabled PDO of the same direction. When Rx runs
        /// out it goes to Tx or to init SDOs. When Tx runs out it goes to init SDOs, or to the next
        /// slave if there are none, resetting both PDO positions.
        /// </summary>
        private Result LoadDataOfDownloadPdoMapping(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (CurrentPdoType == PdoDirection.RxPDO)
            {
                IndexCurrentRxPdo++;
                IndexCurrentRxPdo = GetIndexPdo(IndexCurrentRxPdo, slave.RxPdos);
                if (IndexCurrentRxPdo < slave.RxPdos.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadRxPDO;
                    CurrentPdoType = PdoDirection.RxPDO;
                }
                else if (IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    CurrentPdoType = PdoDirection.TxPDO;
                }
                else
                {
                    CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
            }
            else
            {
                IndexCurrentTxPdo++;
                IndexCurrentTxPdo = GetIndexPdo(IndexCurrentTxPdo, slave.TxPdos);
                if (IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    CurrentPdoType = PdoDirection.TxPDO;
                }
                else if (slave.InitSdos.Count > 0)
                {
                    CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
                else
                {
                    // IndexCurrentInitSdo is not reset on this path; it is still 0, because no
                    // init SDO of this slave was sent.
                    IndexCurrentSlave++;
                    IndexCurrentSlave = GetIndexSlave(IndexCurrentSlave, allSlaves);
                    if (IndexCurrentSlave < allSlaves.Count)
                    {
                        CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                        IndexCurrentRxPdo = 0;
                        IndexCurrentTxPdo = 0;
                    }
                    else
                    {
                        CurrentSubAct = SubCANopenAction.TerminateDownloading;
                    }

                }
            }
            return Result.InProcess;
        }
        /// <summary>
        /// Like the Rx step, but when a Tx PDO without mappings is the last one, it ends the slave
        /// and moves to init SDOs or to the next slave.
        /// </summary>
        private Result LoadDataOfDownloadTxPDO(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (slave.TxPdos[IndexCurrentTxPdo].PdoMappings.Count > 0)
            {
                CurrentSubAct = SubCANopenAction.DownloadPdoMapping;
            }
            else
            {
                IndexCurrentTxPdo++;
                IndexCurrentTxPdo = GetIndexPdo(IndexCurrentTxPdo, slave.TxPdos);
                if (IndexCurrentTxPdo < slave.TxPdos.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadTxPDO;
                    CurrentPdoType = PdoDirection.TxPDO;
                }
                else if (slave.InitSdos.Count > 0)
                {
                    CurrentSubAct = SubCANopenAction.DownloadInitSDO;
                }
                else
                {
                    IndexCurrentSlave++;
                    IndexCurrentSlave = GetIndexSlave(IndexCurrentSlave, allSlaves);
                    if (IndexCurrentSlave < allSlaves.Count)
                    {
                        CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                        IndexCurrentRxPdo = 0;
                        IndexCurrentTxPdo = 0;
                    }
                    else
                    {
                        CurrentSubAct = SubCANopenAction.TerminateDownloading;
                    }

                }
            }
            return Result.InProcess;

        }
        /// <summary>
        /// Repeats the init-SDO step until all of the slave's SDOs are sent. It then moves to the
        /// next qualifying slave with every position back at 0, or terminates.
        /// </summary>
        private Result LoadDataOfDownloadInitSDO(CANopenSlave slave, List<CANopenSlave> allSlaves)
        {
            if (IndexCurrentInitSdo < slave.InitSdos.Count)
            {
                CurrentSubAct = SubCANopenAction.DownloadInitSDO;
            }
            else
            {
                IndexCurrentSlave++;
                IndexCurrentSlave = GetIndexSlave(IndexCurrentSlave, allSlaves);
                if (IndexCurrentSlave < allSlaves.Count)
                {
                    CurrentSubAct = SubCANopenAction.DownloadSlaveBasicInfo;
                    IndexCurrentRxPdo = 0;
                    IndexCurrentTxPdo = 0;
                    IndexCurrentInitSdo = 0;
                }
                else
                {
                    CurrentSubAct = SubCANopenAction.TerminateDownloading;
                }
            }
            return Result.InProcess;
        }
        /// <summary>
        /// After the terminate reply, the request flag is reset, which in turn leads to clearing
        /// the config flag.
        /// </summary>
        private Result LoadDataOfDownloadTermination()
        {
            CurrentSubAct = SubCANopenAction.ResetRequestFlag;
            return Result.InProcess;
        }
        /// <summary>
        /// Groups a request step for SetRequestFlag's failure handling.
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
                    {
                        return CommunicationCategory.Scanning;
                    }
                case SubCANopenAction.RequestSdoMessage:
                    {
                        return CommunicationCategory.SendingSDO;
                    }
                case SubCANopenAction.DownloadMasterInfo:
                case SubCANopenAction.DownloadSlaveBasicInfo:
                case SubCANopenAction.DownloadRxPDO:
                case SubCANopenAction.DownloadTxPDO:
                case SubCANopenAction.DownloadPdoMapping:
                case SubCANopenAction.DownloadInitSDO:
                case SubCANopenAction.DownloadOtherInitSdo:
                case SubCANopenAction.TerminateDownloading:
                    {
                        return CommunicationCategory.Downloading;
                    }
                default:
                    {
                        return CommunicationCategory.Unknown;
                    }
            }
        }
        /// <summary>
        /// Reads four bytes with their two-byte halves swapped back, reversing Pack4Bytes: source
        /// bytes s+2, s+3, s and s+1 are converted in that order.
        /// </summary>
        private uint Unpack4Bytes(ref Byte[] resultByte, int startIndex)
        {
            Byte[] data = { 0, 0, resultByte[startIndex], resultByte[startIndex + 1] };
            data[0] = resultByte[startIndex + 2];
            data[1] = resultByte[startIndex + 3];
            return CommProcessUtilies.ToStructure<uint>(data, BitConverter.IsLittleEndian);
        }
        /// <summary>
        /// Places the two bytes first of four before converting with the host flag.
        /// </summary>
        private UInt16 Unpack2Bytes(ref Byte[] resultByte, int startIndex)
        {
            return CommProcessUtilies.ToStructure<UInt16>(new Byte[] { resultByte[startIndex], resultByte[startIndex + 1], 0, 0 }, BitConverter.IsLittleEndian);
        }
        /// <summary>
        /// Places the byte last of four, the position Pack1Byte copies from, so the result equals
        /// that byte.
        /// </summary>
        private uint Unpack1Byte(ref Byte[] resultByte, int startIndex)
        {
            return CommProcessUtilies.ToStructure<uint>(new Byte[] { 0, 0, 0, resultByte[startIndex] }, BitConverter.IsLittleEndian);
        }
        /// <summary>
        /// Gathers a value from non-adjacent reply bytes. Four bytes come from s+5, s+2, s+3 and s
        /// after the swap in Unpack4Bytes, and two bytes from s+3 and s. One byte is always read
        /// from offset 4 whatever startIndex is. Other lengths, including 8, return 0.
        /// </summary>
        private uint UnpackUncontinueByte(ref Byte[] resultByte, int startIndex, uint length)
        {
            uint result = 0;
            if (length == (uint)ByteLength.Integer)
            {
                Byte[] tmpByteArray = new Byte[] { 0, 0, 0, 0 };
                tmpByteArray[1] = resultByte[startIndex];
                tmpByteArray[0] = resultByte[startIndex + 3];
                tmpByteArray[3] = resultByte[startIndex + 2];
                tmpByteArray[2] = resultByte[startIndex + 5];
                result = Unpack4Bytes(ref tmpByteArray, 0);
            }
            else if (length == (uint)ByteLength.Short)
            {
                Byte[] tmpByteArray = new Byte[] { 0, 0 };
                tmpByteArray[1] = resultByte[startIndex];
                tmpByteArray[0] = resultByte[startIndex + 3];
                result = Unpack2Bytes(ref tmpByteArray, 0);
            }
            else if (length == (uint)ByteLength.Byte)
            {
                result = Unpack1Byte(ref resultByte, (int)ReceivedSendSdoOffset.Value);
            }

            return result;
        }
        /// <summary>
        /// Copies the last of the four converted bytes into a single position.
        /// </summary>
        private void Pack1Byte(ref Byte[] TransferCode, uint data, int startIndex)
        {
            Array.Copy(CommProcessUtilies.ToByteArray(data, BitConverter.IsLittleEndian), (int)ByteLength.Integer - (int)ByteLength.Byte, TransferCode, startIndex, (int)ByteLength.Byte);
        }
        /// <summary>
        /// Same as above for an array that is already converted; it must hold at least four bytes.
        /// </summary>
        private void Pack1Byte(ref Byte[] TransferCode, Byte[] data, int startIndex)
        {
            Array.Copy(data, (int)ByteLength.Integer - (int)ByteLength.Byte, TransferCode, startIndex, (int)ByteLength.Byte);
        }
        /// <summary>
        /// Copies the first two of the bytes converted with the flag false.
        /// </summary>
        private void Pack2Bytes(ref Byte[] TransferCode, uint data, int startIndex)
        {
            Array.Copy(CommProcessUtilies.ToByteArray(data, false), 0, TransferCode, startIndex, (int)ByteLength.Short);
        }
        /// <summary>
        /// Splits the two converted bytes: element 1 goes to startIndex and element 0 to startIndex
        /// + offset.
        /// </summary>
        private void Pack2Bytes(ref Byte[] TransferCode, uint data, int startIndex, int offset)
        {
            Byte[] tmp = CommProcessUtilies.ToByteArray(data, false);
            Array.Copy(tmp, (int)ByteLength.Byte, TransferCode, startIndex, (int)ByteLength.Byte);
            Array.Copy(tmp, 0, TransferCode, startIndex + offset, (int)ByteLength.Byte);
        }
        /// <summary>
        /// Writes the converted bytes with their halves swapped: elements 2 and 3 first, then 0 and
        /// 1.
        /// </summary>
        private void Pack4Bytes(ref Byte[] TransferCode, uint data, int startIndex, bool isLittleEndian)
        {
            Byte[] tmp = CommProcessUtilies.ToByteArray(data, isLittleEndian);
            Array.Copy(tmp, (int)ByteLength.Short, TransferCode, startIndex, (int)ByteLength.Short);
            Array.Copy(tmp, 0, TransferCode, startIndex + (int)ByteLength.Short, (int)ByteLength.Short);
        }
        /// <summary>
        /// Download fields use this default, which converts with the flag false.
        /// </summary>
        private void Pack4Bytes(ref Byte[] TransferCode, uint data, int startIndex)
        {
            Pack4Bytes(ref TransferCode, data, startIndex, false);
        }
        /// <summary>
        /// Writes the eight converted bytes in the order 2, 3, 0, 1, 6, 7, 4, 5, swapping the
        /// two-byte halves inside each four-byte half.
        /// </summary>
        private void Pack8Bytes(ref Byte[] TransferCode, long data, int startIndex)
        {
            Byte[] tmp = CommProcessUtilies.ToByteArray(data, false);
            Array.Copy(tmp, (int)ByteLength.Short * 3, TransferCode, startIndex + (int)ByteLength.Integer, (int)ByteLength.Short);
            Array.Copy(tmp, (int)ByteLength.Short * 2, TransferCode, startIndex + (int)ByteLength.Short * 3, (int)ByteLength.Short);
            Array.Copy(tmp, (int)ByteLength.Short, TransferCode, startIndex, (int)ByteLength.Short);
            Array.Copy(tmp, 0, TransferCode, startIndex + (int)ByteLength.Short, (int)ByteLength.Short);
        }
    }
}
