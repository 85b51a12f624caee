/*
 * Routes each tracer operation to one of two handlers, chosen by the protocol version the
 * connected firmware reports. The operations are downloading or uploading device addresses and
 * sampling settings, fetching triggered or auto-mode values, and computing device indices. Init
 * asks the firmware for its parameter table through ScopeComMgr and stores it; each public
 * operation then reads LatestProtocolVerOfFW afresh and raises the V1 or V2 event. Handlers are
 * supplied from outside through the SetHandler_ methods, which have to run before the matching
 * operation is called. If the table is null, or no handler is attached for the chosen version, the
 * operation throws instead of doing nothing.
 */
using System;
using OscilloscopeBase.Communication;

namespace Prj_DataTracer.Model
{
    internal class TracerActionHandler
    {

        #region 内部类型

        //协议版本
        private enum ProtocolVersion { None, V1, V2 }

        #endregion

        #region 内部事件及其代理 定义

        //设备地址 上传,下载事件及其代理 定义
        public delegate void DownloadDeviceAddr_V1_Handler(OscilloscopeBase.Model.RegisterData[] devices);
        /// <summary>
        /// Each operation has a V1/V2 delegate pair and a private event per version. The events are
        /// raised directly, so an event with no subscribers is null and raising it throws
        /// NullReferenceException.
        /// </summary>
        public delegate void DownloadDeviceAddr_V2_Handler(OscilloscopeBase.Model.RegisterData[] devices);
        private event DownloadDeviceAddr_V1_Handler DownloadDeviceAddr_V1;
        private event DownloadDeviceAddr_V2_Handler DownloadDeviceAddr_V2;


        //取样配置 上传,下载事件及其代理 定义
        public delegate void DownloadSampleParam_V1_Handler(TracerSamplingConfig samplingConfig);
        public delegate void DownloadSampleParam_V2_Handler(TracerSamplingConfig samplingConfig);
        private event DownloadSampleParam_V1_Handler DownloadSampleParam_V1;
        private event DownloadSampleParam_V2_Handler DownloadSampleParam_V2;

        /// <summary>
        /// The ref parameter lets a handler replace the caller's array, not only fill in its
        /// elements.
        /// </summary>
        public delegate void UploadDeviceAddr_V1_Handler(ref OscilloscopeBase.Model.RegisterData[] devices);
        public delegate void UploadDeviceAddr_V2_Handler(ref OscilloscopeBase.Model.RegisterData[] devices);
        private event UploadDeviceAddr_V1_Handler UploadDeviceAddr_V1;
        private event UploadDeviceAddr_V2_Handler UploadDeviceAddr_V2;

        /// <summary>
        /// Returns the config instead of taking one; with several subscribers, only the last
        /// handler's return value comes back.
        /// </summary>
        public delegate TracerSamplingConfig UploadSampleParam_V1_Handler();
        public delegate TracerSamplingConfig UploadSampleParam_V2_Handler();
        private event UploadSampleParam_V1_Handler UploadSampleParam_V1;
        private event UploadSampleParam_V2_Handler UploadSampleParam_V2;


        //单次触发上传数据事件及其代理 定义
        public delegate void UploadTriggeredDeviceValue_V1_Handler();
        public delegate void UploadTriggeredDeviceValue_V2_Handler();
        private event UploadTriggeredDeviceValue_V1_Handler UploadTriggeredDeviceValue_V1;
        private event UploadTriggeredDeviceValue_V2_Handler UploadTriggeredDeviceValue_V2;



        //自动模式下获取设备数据事件 及其代理 定义
        public delegate void UploadDeviceValueForAutoMode_V1_Handler();
        public delegate void UploadDeviceValueForAutoMode_V2_Handler();
        private event UploadDeviceValueForAutoMode_V1_Handler UploadDeviceValueForAutoMode_V1;
        private event UploadDeviceValueForAutoMode_V2_Handler UploadDeviceValueForAutoMode_V2;


        //计算设备序号的事件方法
        public delegate void CalcDeviceIndex_V1_Handler();
        public delegate void CalcDeviceIndex_V2_Handler();
        private event CalcDeviceIndex_V1_Handler CalcDeviceIndex_V1;
        private event CalcDeviceIndex_V2_Handler CalcDeviceIndex_V2;

        

        #endregion

        #region Field

        //协议参数表
        private DataTracerProtocol.ParamTableDef parameterTable = new DataTracerProtocol.ParamTableDef();
        /// <summary>
        /// Recomputed on each read from the current table: null gives None, IsSupported() false
        /// gives V1, and true gives V2. Before Init runs, the result comes from the default
        /// ParamTableDef created in the field initializer.
        /// </summary>
        private ProtocolVersion LatestProtocolVerOfFW
        {
            get
            {
                if (parameterTable != null)
                {
                    if (parameterTable.IsSupported() == false)
                        return ProtocolVersion.V1;
                    else
                        return ProtocolVersion.V2;
                }
                else
                    return ProtocolVersion.None;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Has to run before any dispatching call so that routing reflects the firmware; calling it
        /// again re-queries the firmware and can switch later calls to the other version.
        /// </summary>
        public void Init(ScopeComMgr comMgr)
        {
            this.parameterTable = GetFWParameterTable(comMgr);
        }

        //取得FW中保存的 协议支持状况参数表
        private DataTracerProtocol.ParamTableDef GetFWParameterTable(ScopeComMgr comMgr)
        {
            // Builds the parameter-table request, sends it and reads the reply before Close;
            // because Close releases the lock that SendReq takes, it belongs after GetResp.
            DataTracerProtocol protocol = new DataTracerProtocol();
            byte[] aReqPacket = protocol.GenFunc42xxAct8008ReqPacket();
            comMgr.SendReq(aReqPacket);
            byte[] aRespPacket = comMgr.GetResp();
            comMgr.Close();//释放SendReq的锁
            // Init stores whatever the parser returns as-is; a null result makes
            // LatestProtocolVerOfFW return None, so every dispatch throws.
            DataTracerProtocol.ParamTableDef parameterTable = protocol.ParseFunc42xxAct8008Resp(aRespPacket);
            return parameterTable;
        }

        #region 设备地址列表 上传，下载

        /// <summary>
        /// Uses +=, so calling it again adds handlers rather than replacing them, and each raise
        /// then runs all of them in subscription order.
        /// </summary>
        public void SetHandler_DownloadDeviceAddr(DownloadDeviceAddr_V1_Handler downloadDeviceAddr_V1, DownloadDeviceAddr_V2_Handler downloadDeviceAddr_V2)
        {
            this.DownloadDeviceAddr_V1 += downloadDeviceAddr_V1;
            this.DownloadDeviceAddr_V2 += downloadDeviceAddr_V2;
        }
        public void DownloadDeviceAddr(OscilloscopeBase.Model.RegisterData[] devices)
        {
            // Example: with a table whose IsSupported() returns false, this raises
            // DownloadDeviceAddr_V1 only; a None version throws before any handler runs.
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.DownloadDeviceAddr_V1(devices);
                    break;
                case ProtocolVersion.V2:
                    this.DownloadDeviceAddr_V2(devices);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }

        #endregion

        #region 取样设置 上传，下载

        public void SetHandler_DownloadSampleParam(DownloadSampleParam_V1_Handler downloadSampleParam_V1, DownloadSampleParam_V2_Handler downloadSampleParam_V2)
        {
            this.DownloadSampleParam_V1 += downloadSampleParam_V1;
            this.DownloadSampleParam_V2 += downloadSampleParam_V2;
        }
        public void DownloadSampleParam(TracerSamplingConfig samplingConfig)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.DownloadSampleParam_V1(samplingConfig);
                    break;
                case ProtocolVersion.V2:
                    this.DownloadSampleParam_V2(samplingConfig);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }

        }

        #endregion

        public void SetHandler_UploadDeviceAddr(UploadDeviceAddr_V1_Handler uploadDeviceAddr_V1, UploadDeviceAddr_V2_Handler uploadDeviceAddr_V2)
        {
            this.UploadDeviceAddr_V1 += uploadDeviceAddr_V1;
            this.UploadDeviceAddr_V2 += uploadDeviceAddr_V2;
        }
        /// <summary>
        /// Passing the ref parameter into the event means an array assigned by the handler reaches
        /// this method's caller; with several handlers, each one sees the array left by the
        /// previous one.
        /// </summary>
        public void UploadDeviceAddr(ref OscilloscopeBase.Model.RegisterData[] devices)
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.UploadDeviceAddr_V1(ref devices);
                    break;
                case ProtocolVersion.V2:
                    this.UploadDeviceAddr_V2(ref devices);
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }
        public void SetHandler_UploadSampleParam(UploadSampleParam_V1_Handler uploadSampleParam_V1, UploadSampleParam_V2_Handler uploadSampleParam_V2)
        {
            this.UploadSampleParam_V1 += uploadSampleParam_V1;
            this.UploadSampleParam_V2 += uploadSampleParam_V2;
        }
        public TracerSamplingConfig UploadSampleParam()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    return this.UploadSampleParam_V1();
                case ProtocolVersion.V2:
                    return this.UploadSampleParam_V2();
                default:
                    throw new Exception("wrong version ...");
            }

        }
        public void SetHandler_UploadTriggeredDeviceValue(UploadTriggeredDeviceValue_V1_Handler uploadTriggeredDeviceValue_V1, UploadTriggeredDeviceValue_V2_Handler uploadTriggeredDeviceValue_V2)
        {
            this.UploadTriggeredDeviceValue_V1 += uploadTriggeredDeviceValue_V1;
            this.UploadTriggeredDeviceValue_V2 += uploadTriggeredDeviceValue_V2;
        }
        /// <summary>
        /// The handler takes no arguments and returns nothing, so any result has to travel through
        /// state the handler itself holds.
        /// </summary>
        public void UploadTriggeredDeviceValue()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.UploadTriggeredDeviceValue_V1();
                    break;
                case ProtocolVersion.V2:
                    this.UploadTriggeredDeviceValue_V2();
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }

        public void SetHandler_UploadDeviceValueForAutoMode(UploadDeviceValueForAutoMode_V1_Handler uploadDeviceValueForAutoMode_V1, UploadDeviceValueForAutoMode_V2_Handler uploadDeviceValueForAutoMode_V2)
        {
            this.UploadDeviceValueForAutoMode_V1 += uploadDeviceValueForAutoMode_V1;
            this.UploadDeviceValueForAutoMode_V2 += uploadDeviceValueForAutoMode_V2;
        }
        public void UploadDeviceValueForAutoMode()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.UploadDeviceValueForAutoMode_V1();
                    break;
                case ProtocolVersion.V2:
                    this.UploadDeviceValueForAutoMode_V2();
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }
        //计算设备序号
        public void SetHandler_CalcDeviceIndex(CalcDeviceIndex_V1_Handler calcDeviceIndex_V1, CalcDeviceIndex_V2_Handler calcDeviceIndex_V2)
        {
            this.CalcDeviceIndex_V1 += calcDeviceIndex_V1;
            this.CalcDeviceIndex_V2 += calcDeviceIndex_V2;
        }
        /// <summary>
        /// Raises only the handler for the detected version; the other version's handler is never
        /// called, even if one is attached.
        /// </summary>
        public void CalcDeviceIndex()
        {
            switch (LatestProtocolVerOfFW)
            {
                case ProtocolVersion.V1:
                    this.CalcDeviceIndex_V1();
                    break;
                case ProtocolVersion.V2:
                    this.CalcDeviceIndex_V2();
                    break;
                default:
                    throw new Exception("wrong version ...");
            }
        }

        #endregion
    }
}
