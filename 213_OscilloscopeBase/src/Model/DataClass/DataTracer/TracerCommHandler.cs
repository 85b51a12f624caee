/*
 * Routes data-tracer operations to handlers that other code registers, choosing between a V1 and a
 * V2 handler from the protocol version the firmware reports. Init sends one parameter-table
 * request through the given ScopeComMgr, closes it, and keeps the parsed table;
 * LatestProtocolVerOfFW reads that table on every call, so it decides the route for all later
 * dispatches. Each operation has a SetHandler_ method that adds delegates to private events, and a
 * public method that calls the event for the current version. A handler must be added before its
 * public method is called, because calling an event with no subscribers throws
 * NullReferenceException.
 */
using System;
using static OscilloscopeBase.General.DeviceInfo;
using OscilloscopeBase.Communication;
using OscilloscopeBase.General;

namespace OscilloscopeBase.Model.DataClass.DataTracer
{
    /// <summary>
    /// 采样器功能通信实现类
    /// </summary>
    public class TracerCommHandler
    {
        #region handler for basic events
        public delegate DataTracerProtocol.TracerActionOrState GetMachineStateHandler();
        public delegate bool CheckIfSupportScopeFunctionHandler();
        public delegate void SwitchStateToHandler(DataTracerProtocol.TracerActionOrState toState);

        /// <summary>
        /// These events start null and can only be filled through SetHandler_Basic. Calling
        /// GetMachineState, CheckIfSupportScopeFunction or SwitchStateTo before that runs invokes a
        /// null delegate and throws.
        /// </summary>
        private event GetMachineStateHandler _GetMachineState = null;
        private event CheckIfSupportScopeFunctionHandler _CheckIfSupportScopeFunction = null;
        private event SwitchStateToHandler _SwitchStateTo = null;
   
        #endregion
        #region 数据和设备参数表

        /// <summary>
        /// Starts as a fresh table rather than null, so before Init the version property already
        /// answers V1 or V2, depending on what IsSupported returns for an empty table.
        /// ProtocolVersion.None appears only if the parsed firmware table is null.
        /// </summary>
        private DataTracerProtocol.ParamTableDef parameterTable = new DataTracerProtocol.ParamTableDef();
        private ConfigFromISP configAndRuleFromISP = null;

        /// <summary>
        /// It is re-evaluated on every access, so replacing the table through Init changes which
        /// handler of each V1/V2 pair later calls reach. None makes every dispatch method below
        /// throw.
        /// </summary>
        public ProtocolVersion LatestProtocolVerOfFW
        {
            get
            {
                if (parameterTable != null)
                {
                    if (!parameterTable.IsSupported())
                        return ProtocolVersion.V1;
                    else
                        return ProtocolVersion.V2;
                }
                else
                    return ProtocolVersion.None;
            }
        }

        /// <summary>
        /// 通过和固件通信得到相关参数(如支持采样点个数,指令长度)
        /// </summary>
        /// <param name="configAndRuleFromISP"></param>
        /// <param name="comMgr">通信管理对象(通过此对象和固件通信)</param>
        public void Init(ConfigFromISP configAndRuleFromISP, ScopeComMgr comMgr)
        {
            // This must be stored before the query, because GetFWParameterTable reads
            // PlcMachineSeries from this field to build the request frame.
            this.configAndRuleFromISP = configAndRuleFromISP;
            parameterTable = GetFWParameterTable(comMgr);
        }

        /// <summary>
        /// 得到固件中的参数列表表
        /// </summary>
        /// <param name="comMgr"></param>
        /// <returns></returns>
        private DataTracerProtocol.ParamTableDef GetFWParameterTable(ScopeComMgr comMgr)
        {
            DataTracerProtocol componment = new DataTracerProtocol();
            byte[] reqFrame = componment.GenFunc42xxAct8008ReqPacket(configAndRuleFromISP.PlcMachineSeries);
            // There is exactly one request and one response, and then the manager is closed. The
            // comMgr passed to Init is therefore not left open by this class once the table has
            // been read.
            comMgr.SendReq(reqFrame);
            byte[] respFrame = comMgr.GetResp();
            comMgr.Close();
            return componment.ParseFunc42xxAct8008Resp(respFrame);
        }
        #endregion

        #region 基本事件处理设置
        public void SetHandler_Basic(
            GetMachineStateHandler getMachineState,
            CheckIfSupportScopeFunctionHandler checkIfSupportScopeFunction,
            SwitchStateToHandler switchStateTo,
            UploadCurrentTriggeredTime_Handler uploadCurrentTriggeredTime)
        {
            // Uses += so calling this again adds a second subscriber instead of replacing the
            // first. For delegates that return a value, such as the state getter, every subscriber
            // runs and the result comes from the one added last.
            this._GetMachineState += getMachineState;
            this._CheckIfSupportScopeFunction += checkIfSupportScopeFunction;
            this._SwitchStateTo += switchStateTo;
            // The triggered-time handler is attached here together with the basic ones; it has no
            // setter of its own.
            this._UploadCurrentTriggeredTime += uploadCurrentTriggeredTime;
        }

        /// <summary>
        /// 得到PLC运行状态
        /// </summary>
        public DataTracerProtocol.TracerActionOrState GetMachineState()
        {
            return _GetMachineState();
        }

        /// <summary>
        /// 检查固件是否支持动作,和采样器功能(一般用于开启采样器之前)
        /// </summary>
        /// <returns></returns>
        public bool CheckIfSupportScopeFunction()
        {
            return _CheckIfSupportScopeFunction();
        }

        /// <summary>
        /// 切换PLC运行状态
        /// </summary>
        /// <param name="toState"></param>
        public void SwitchStateTo(DataTracerProtocol.TracerActionOrState toState)
        {
            _SwitchStateTo(toState);
        }
        #endregion

        #region 数据写入：地址下发
        private event DownloadDeviceAddr_Handler _DownloadDeviceAddr_V1 = null;
        private event DownloadDeviceAddr_Handler _DownloadDeviceAddr_V2 = null;

        public delegate void DownloadDeviceAddr_Handler(RegisterData[] devices);

        public void SetHandler_DownloadDeviceAddr(DownloadDeviceAddr_Handler downloadDeviceAddr_V1, DownloadDeviceAddr_Handler downloadDeviceAddr_V2)
        {
            _DownloadDeviceAddr_V1 += downloadDeviceAddr_V1;
            _DownloadDeviceAddr_V2 += downloadDeviceAddr_V2;
        }

        /// <summary>
        /// 下载设备地址
        /// </summary>
        /// <param name="devices">需下载的设备列表</param>
        /// <exception cref="TracerCommTaskException">当下载失败时抛出,通过TaskExc.ErrorDetail可知道详细错误</exception>
        public void DownloadDeviceAddr(RegisterData[] devices)
        {
            // Only the handler for the current version runs; the other handler of the pair is
            // never called. A V2 handler that was never set causes no error while the firmware
            // reports V1.
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    _DownloadDeviceAddr_V1(devices);
                    break;
                case ProtocolVersion.V2:
                    _DownloadDeviceAddr_V2(devices);
                    break;
                default:
                    // Reached only for ProtocolVersion.None, which the property returns when the
                    // parameter table is null.
                    throw new Exception("wrong version ...");

            }
        }
        #endregion

        #region 数据写入:参数下发

        private event DownloadSampleParam_Handler _DownloadSampleParam_V1 = null;
        private event DownloadSampleParam_Handler _DownloadSampleParam_V2 = null;

        public delegate void DownloadSampleParam_Handler(TracerSamplingConfig samplingConfig);

        public void SetHandler_DownloadSampleParam(DownloadSampleParam_Handler downloadSampleParam_V1, DownloadSampleParam_Handler downloadSampleParam_V2)
        {
            _DownloadSampleParam_V1 += downloadSampleParam_V1;
            _DownloadSampleParam_V2 += downloadSampleParam_V2;
        }

        public void DownloadSampleParam(TracerSamplingConfig samplingConfig)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    _DownloadSampleParam_V1(samplingConfig);
                    break;
                case ProtocolVersion.V2:
                    _DownloadSampleParam_V2(samplingConfig);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }
        #endregion

        #region 数据读取:设备地址

        private event UploadDeviceAddr_Handler _UploadDeviceAddr_V1 = null;
        private event UploadDeviceAddr_Handler _UploadDeviceAddr_V2 = null;

        /// <summary>
        /// The array is passed by reference, so a handler may replace it and the caller sees the
        /// new array after the call. With several subscribers, each one receives the array left by
        /// the previous one.
        /// </summary>
        public delegate void UploadDeviceAddr_Handler(ref RegisterData[] devices);

        public void SetHandler_UploadDeviceAddr(UploadDeviceAddr_Handler uploadDeviceAddr_V1, UploadDeviceAddr_Handler uploadDeviceAddr_V2)
        {
            _UploadDeviceAddr_V1 += uploadDeviceAddr_V1;
            _UploadDeviceAddr_V2 += uploadDeviceAddr_V2;
        }

        /// <summary>
        /// 上传设备地址
        /// </summary>
        /// <exception cref="TracerCommTaskException">当上传失败时抛出,通过TaskExc.ErrorDetail可知道详细错误</exception>
        public void UploadDeviceAddr(ref RegisterData[] devices)
        {
            // Same version switch as DownloadDeviceAddr; the ref argument is forwarded, so a
            // replacement made by the handler reaches this method's caller.
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    _UploadDeviceAddr_V1(ref devices);
                    break;
                case ProtocolVersion.V2:
                    _UploadDeviceAddr_V2(ref devices);
                    break;
                default:
                    throw new Exception("wrong version ...");

            }
        }
        #endregion

        #region 数据读取:采样参数

        private event UploadSampleParam_Handler _UploadSampleParam_V1 = null;
        private event UploadSampleParam_Handler _UploadSampleParam_V2 = null;

        public delegate TracerSamplingConfig UploadSampleParam_Handler();

        public void SetHandler_UploadSampleParam(UploadSampleParam_Handler uploadSampleParam_V1, UploadSampleParam_Handler uploadSampleParam_V2)
        {
            _UploadSampleParam_V1 += uploadSampleParam_V1;
            _UploadSampleParam_V2 += uploadSampleParam_V2;
        }

        public TracerSamplingConfig UploadSampleParam()
        {
            // If more than one handler was added for a version, all of them run but only the
            // configuration returned by the last one comes back.
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    return _UploadSampleParam_V1();
                case ProtocolVersion.V2:
                    return _UploadSampleParam_V2();
                default:
                    throw new Exception("wrong version ...");
            }
        }
        #endregion

        #region 数据读取:当前触发状态下的设备值

        private event UploadTriggeredDeviceValue_Handler _UploadTriggeredDeviceValue_V1 = null;
        private event UploadTriggeredDeviceValue_Handler _UploadTriggeredDeviceValue_V2 = null;

        /// <summary>
        /// The device count and types are handed to the handler unchanged. The jagged value array
        /// is passed by reference, so the handler can fill it or swap in a new one.
        /// </summary>
        public delegate void UploadTriggeredDeviceValue_Handler(
            int cntOfAllDevices,
            DeviceDataType[] typesOfAllDevices,
            ref RegisterValue[][] allRegValues);

        public void SetHandler_UploadTriggeredDeviceValue(UploadTriggeredDeviceValue_Handler uploadTriggeredDeviceValue_V1, UploadTriggeredDeviceValue_Handler uploadTriggeredDeviceValue_V2)
        {
            _UploadTriggeredDeviceValue_V1 += uploadTriggeredDeviceValue_V1;
            _UploadTriggeredDeviceValue_V2 += uploadTriggeredDeviceValue_V2;
        }

        public void UploadTriggeredDeviceValue(
            int cntOfAllDevices,
            DeviceDataType[] typesOfAllDevices,
            ref RegisterValue[][] allRegValues)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    _UploadTriggeredDeviceValue_V1(cntOfAllDevices, typesOfAllDevices, ref allRegValues);
                    break;
                case ProtocolVersion.V2:
                    _UploadTriggeredDeviceValue_V2(cntOfAllDevices, typesOfAllDevices, ref allRegValues);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }
        #endregion

        #region 数据读取:自动模式下的设备值
        private event UploadDeviceValueForAutoMode_Handler _UploadDeviceValueForAutoMode_V1 = null;
        private event UploadDeviceValueForAutoMode_Handler _UploadDeviceValueForAutoMode_V2 = null;

        public delegate RegisterValue[] UploadDeviceValueForAutoMode_Handler();

        public void SetHandler_UploadDeviceValueForAutoMode(UploadDeviceValueForAutoMode_Handler uploadDeviceValueForAutoMode_V1, UploadDeviceValueForAutoMode_Handler uploadDeviceValueForAutoMode_V2)
        {
            _UploadDeviceValueForAutoMode_V1 += uploadDeviceValueForAutoMode_V1;
            _UploadDeviceValueForAutoMode_V2 += uploadDeviceValueForAutoMode_V2;
        }

        /// <summary>
        /// As with UploadSampleParam, a version with several subscribers returns the array from the
        /// last one added.
        /// </summary>
        public RegisterValue[] UploadDeviceValueForAutoMode()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    return _UploadDeviceValueForAutoMode_V1();
                case ProtocolVersion.V2:
                    return _UploadDeviceValueForAutoMode_V2();
                default:
                    throw new Exception("wrong version ...");
            }
        }
        #endregion

        #region Misc
        private event UploadCurrentTriggeredTime_Handler _UploadCurrentTriggeredTime = null;

        public delegate DateTime UploadCurrentTriggeredTime_Handler();

        /// <summary>
        /// There is no version switch: the single handler attached by SetHandler_Basic serves both
        /// protocol versions.
        /// </summary>
        public DateTime UploadCurrentTriggeredTime()
        {
            return _UploadCurrentTriggeredTime();
        }
        #endregion
    }
}
