/*
 * Routes data logger operations to handler delegates that callers register separately for firmware
 * protocol V1 and V2. Init sends a parameter-table request through the communication manager and
 * stores the parsed reply. LatestProtocolVerOfFW derives the version from that stored table on
 * every read. Each operation switches on that version and invokes the matching private event, so
 * the SetHandler_ methods must run before the operations: invoking an event with no subscriber
 * throws NullReferenceException. The machine-state, scope-support and state-switch handlers are
 * shared by both versions.
 */
using System;
using OscilloscopeBase.Communication;
using OscilloscopeBase.General;
using static OscilloscopeBase.General.DeviceInfo;


namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    /// <summary>
    /// this class provide interface to thin data logger feature, if different protocol version comes, different 
    /// communication function will be used.
    /// </summary>
    public class LoggerCommHandler
    {
        /// <summary>
        /// Recomputed on every get from parameterTable, so a later Init changes which handlers all
        /// subsequent operations use.
        /// </summary>
        public ProtocolVersion LatestProtocolVerOfFW
        {
            get
            {
                if (parameterTable != null)
                {
                    // The table's own support check is the only thing separating V2 from V1; any
                    // non-null table that is not supported counts as V1.
                    if (parameterTable.IsSupported())
                        return ProtocolVersion.V2;
                    else
                        return ProtocolVersion.V1;
                }

                // Reached only when the parse result stored by Init is null; every operation
                // except UploadRecordedRecords then throws.
                return ProtocolVersion.None;
            }
        }

        /// <summary>
        /// Replaces the stored table, which otherwise keeps its field-initializer instance, so
        /// calls made before Init use whatever IsSupported reports for a default-constructed table.
        /// </summary>
        public void Init(ScopeComMgr comMgr)
        {
            parameterTable = this.GetFWParameterTable(comMgr);
        }

        /// <summary>
        /// Does one request/response exchange: build the request packet, send it, block for the
        /// reply, close the manager, then parse.
        /// </summary>
        private DataLoggerProtocol.ParamTableDef GetFWParameterTable(ScopeComMgr comMgr)
        {
            DataLoggerProtocol proto = new DataLoggerProtocol();

            //发送报文
            byte[] req = proto.GenFunc42xxAct0008ReqPacket();
            comMgr.SendReq(req);

            //等待响应
            //注意获取响应需要等待，因此，该方法需要独占执行
            byte[] resp = comMgr.GetResp();
            // The manager is closed right after the reply is read, so a caller that needs it
            // afterwards must reopen it.
            comMgr.Close();

            // Whatever this parse returns, including null, becomes parameterTable and decides the
            // protocol version.
            return proto.ParseFunc42xxAct0008Resp(resp);
        }

        /// <summary>
        /// set basic handler
        /// </summary>
        public void SetHandler_Basic(
            GetMachineStateHandler getMachineState,
            CheckIfSupportScopeFunctionHandler checkIfSupportScopeFunction,
            SwitchStateToHandler switchStateTo) { 
                // Uses += rather than assignment, so calling this twice chains both handlers. For
                // a handler that returns a value, the last one added supplies the result.
                _GetMachineState += getMachineState;
                _CheckIfSupportScopeFunction += checkIfSupportScopeFunction;
                _SwitchStateTo += switchStateTo;
        }

        /// <summary>
        /// Pure pass-through to the registered handler; the protocol version plays no part here.
        /// </summary>
        public DataLoggerProtocol.LoggerInfo GetMachineState()
        {
            return _GetMachineState();
        }

        /// <summary>
        /// Check if FW support scope function 
        /// </summary>
        public bool CheckIfSupportScopeFunction()
        {
            return _CheckIfSupportScopeFunction();
        }

        public void SwitchStateTo(DataLoggerProtocol.LoggerActionOrState toState)
        {
            _SwitchStateTo(toState);
        }

        /// <summary>
        /// Private events are used only as delegate holders; nothing outside this class can invoke
        /// or subscribe to them directly.
        /// </summary>
        private event GetMachineStateHandler _GetMachineState;
        private event CheckIfSupportScopeFunctionHandler _CheckIfSupportScopeFunction;
        private event SwitchStateToHandler _SwitchStateTo;

        /// <summary>
        /// set handler for DownloadDeviceAddr
        /// </summary>
        public void SetHandler_DownloadDeviceAddr(
            DownloadDeviceAddrHandler downloadDeviceAddr_V1,
            DownloadDeviceAddrHandler downloadDeviceAddr_V2)
        { 
            // Both versions are registered together. Passing null for one is allowed here, but it
            // makes the later call for that version throw.
            DownloadDeviceAddr_V1 += downloadDeviceAddr_V1;
            DownloadDeviceAddr_V2 += downloadDeviceAddr_V2;
        }

        /// <summary>
        /// The same array reference is handed to whichever version handler is chosen.
        /// </summary>
        public void DownloadDeviceAddr(RegisterData[] devices)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    DownloadDeviceAddr_V1(devices);
                    break;
                case ProtocolVersion.V2:
                    DownloadDeviceAddr_V2(devices);
                    break;
                // Covers ProtocolVersion.None and any other value, so the operation fails instead
                // of silently doing nothing.
                default:
                    throw new Exception("wrong version ...");
            }
        }

        private event DownloadDeviceAddrHandler DownloadDeviceAddr_V1;
        private event DownloadDeviceAddrHandler DownloadDeviceAddr_V2;

        /// <summary>
        /// set handler for DownloadSampleParam
        /// </summary>
        public void SetHandler_DownloadSampleParam(
            DownloadSampleParamHandler downloadSampleParam_V1,
            DownloadSampleParamHandler downloadSampleParam_V2) 
        {
            DownloadSampleParam_V1 += downloadSampleParam_V1;
            DownloadSampleParam_V2 += downloadSampleParam_V2;
        }

        public void DownloadSampleParam(LoggerSamplingConfig samplingConfig)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    DownloadSampleParam_V1(samplingConfig);
                    break;
                case ProtocolVersion.V2:
                    DownloadSampleParam_V2(samplingConfig);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }

        private event DownloadSampleParamHandler DownloadSampleParam_V1;
        private event DownloadSampleParamHandler DownloadSampleParam_V2;

        /// <summary>
        /// set handler for UploadDeviceAddr
        /// </summary>
        public void SetHandler_UploadDeviceAddr(
            UploadDeviceAddrHandler uploadDeviceAddr_V1, 
            UploadDeviceAddrHandler uploadDeviceAddr_V2)
        { 
            UploadDeviceAddr_V1 += uploadDeviceAddr_V1;
            UploadDeviceAddr_V2 += uploadDeviceAddr_V2;
        }

        /// <summary>
        /// The array is passed by ref, so the handler may replace the caller's array with a new
        /// one, not only fill the existing array.
        /// </summary>
        public void UploadDeviceAddr(ref RegisterData[] devices)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    UploadDeviceAddr_V1(ref devices);
                    break;
                case ProtocolVersion.V2:
                    UploadDeviceAddr_V2(ref devices);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }

        private event UploadDeviceAddrHandler UploadDeviceAddr_V1;
        private event UploadDeviceAddrHandler UploadDeviceAddr_V2;
        
        /// <summary>
        /// set handler for upload sample param
        /// </summary>
        public void SetHandler_UploadSampleParam(
            UploadSampleParamHandler uploadSampleParam_V1,
            UploadSampleParamHandler uploadSampleParam_V2)
        { 
            UploadSampleParam_V1 += uploadSampleParam_V1;
            UploadSampleParam_V2 += uploadSampleParam_V2;
        }

        /// <summary>
        /// Returns what the chosen version's handler produces. If several handlers are chained on
        /// that event, only the last one's result comes back.
        /// </summary>
        public LoggerSamplingConfig UploadSampleParam()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    // Returning inside each case makes a break unnecessary; the default case
                    // throws, so every path either returns or throws.
                    return UploadSampleParam_V1();
                case ProtocolVersion.V2:
                    return UploadSampleParam_V2();
                default:
                    throw new Exception("wrong version ...");
            }
        }

        private event UploadSampleParamHandler UploadSampleParam_V1;
        private event UploadSampleParamHandler UploadSampleParam_V2;

        /// <summary>
        /// set handler for UploadDeviceValueForAutoMode
        /// </summary>
        public void SetHandler_UploadDeviceValueForAutoMode(
            UploadDeviceValueForAutoModeHandler uploadDeviceValueForAutoMode_V1,
            UploadDeviceValueForAutoModeHandler uploadDeviceValueForAutoMode_V2)
        { 
            UploadDeviceValueForAutoMode_V1 += uploadDeviceValueForAutoMode_V1;
            UploadDeviceValueForAutoMode_V2 += uploadDeviceValueForAutoMode_V2;
        }

        public RegisterValue[] UploadDeviceValueForAutoMode()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    return UploadDeviceValueForAutoMode_V1();
                case ProtocolVersion.V2:
                    return UploadDeviceValueForAutoMode_V2();
                default:
                    throw new Exception("wrong version ...");
            }
        }

        private event UploadDeviceValueForAutoModeHandler UploadDeviceValueForAutoMode_V1;
        private event UploadDeviceValueForAutoModeHandler UploadDeviceValueForAutoMode_V2;

        /// <summary>
        /// set handler for UploadRecordedRecords
        /// </summary>
        public void SetHandler_UploadRecordedRecords(
            UploadRecordedRecordsHandler uploadRecordedRecords_V1,
            UploadRecordedRecordsHandler uploadRecordedRecords_V2)
        { 
            UploadRecordedRecords_V1 += uploadRecordedRecords_V1;
            UploadRecordedRecords_V2 += uploadRecordedRecords_V2;
        }

        /// <summary>
        /// Both ref arrays are the output channel: the chosen handler may replace allRegValues and
        /// timeOfRegVals.
        /// </summary>
        public void UploadRecordedRecords(
            bool isTriggSampling, uint samplingPeriod,
            int cntOfAllDevices, DeviceDataType[] typesOfAllDevices,
            ref RegisterValue[][] allRegValues, ref DateTime[] timeOfRegVals) 
        {
            // Unlike the other operations, this switch has no default case. With version None
            // nothing is called, no exception is raised, and both ref arguments come back
            // unchanged.
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    // V1 always receives false for isTriggSampling, whatever the caller passed.
                    // For example, a call with true still reaches the V1 handler as a
                    // non-triggered request.
                    UploadRecordedRecords_V1(false, samplingPeriod, cntOfAllDevices, typesOfAllDevices, ref allRegValues, ref timeOfRegVals);
                    break;
                case ProtocolVersion.V2:
                    UploadRecordedRecords_V2(isTriggSampling, samplingPeriod, cntOfAllDevices, typesOfAllDevices, ref allRegValues, ref timeOfRegVals);
                    break;
            }
        }

        private event UploadRecordedRecordsHandler UploadRecordedRecords_V1;
        private event UploadRecordedRecordsHandler UploadRecordedRecords_V2;

        /// <summary>
        /// delegates for read use
        /// </summary>
        public delegate DataLoggerProtocol.LoggerInfo GetMachineStateHandler();
        public delegate void SwitchStateToHandler(DataLoggerProtocol.LoggerActionOrState toState);
        public delegate bool CheckIfSupportScopeFunctionHandler();

        /// <summary>
        /// Initialized to an empty table rather than null, so before Init the version property does
        /// not report None.
        /// </summary>
        private DataLoggerProtocol.ParamTableDef parameterTable = new DataLoggerProtocol.ParamTableDef();
        

        public delegate void DownloadDeviceAddrHandler(RegisterData[] devices);
        public delegate void DownloadSampleParamHandler(LoggerSamplingConfig samplingConfig);

        /// <summary>
        /// The ref in the signature lets an upload handler allocate the result array itself, for
        /// example when the number of devices is only known after the reply.
        /// </summary>
        public delegate void UploadDeviceAddrHandler(ref RegisterData[] devices);
        public delegate LoggerSamplingConfig UploadSampleParamHandler();

        public delegate RegisterValue[] UploadDeviceValueForAutoModeHandler();

        /// <summary>
        /// Matches the public UploadRecordedRecords signature parameter for parameter, so both
        /// version events can be invoked with the same argument list.
        /// </summary>
        public delegate void UploadRecordedRecordsHandler(
            bool isTriggSampling, uint samplingPeriod,
            int cntOfAllDevices, DeviceDataType[] typesOfAllDevices,
            ref RegisterValue[][] allRegValues, ref DateTime[] timeOfRegVals) ;

    }
}
