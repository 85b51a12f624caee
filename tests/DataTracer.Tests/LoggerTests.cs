using System;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataLogger;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The data logger with a V2 controller.</summary>
    [Collection("controller")]
    public class LoggerTests : ScopeTestBase
    {
        private readonly DataLoggerProtocol protocol = new DataLoggerProtocol();

        public LoggerTests() : base(true)
        {
        }

        [Fact]
        public void SetsSamplingConfigAndParametersAndUploadsTriggeredSampling()
        {
            DataLoggerProtocol.ParamTableDef table = protocol.ParseFunc42xxAct0008Resp(Exchange(protocol.GenFunc42xxAct0008ReqPacket()));
            Assert.True(table.IsSupported());

            Prj_DataLogger.Model.DataLogger logger = new Prj_DataLogger.Model.DataLogger(new ChartPlotter());
            RegisterData[] devices = { new RegisterData { Type = DeviceInfo.DeviceDataType.Type_DWord, Addr = 500 } };
            logger.DownloadDeviceAddr_V2(devices);
            RegisterData[] uploaded = null;
            logger.UploadDeviceAddr_V2(ref uploaded);
            Assert.Equal(500u, uploaded.Single().Addr);

            LoggerSamplingConfig config = new LoggerSamplingConfig
            {
                SamplingPeriod = 2,
                SamplingDotCount = 100,
                RingBufferConfig = LoggerSamplingConfig.UseRingBuffer.StopSamplingWhenMemoryCardFull,
                TriggeredSamplingRegister = 0x1005
            };
            logger.DownloadSampleParam_V2(config);
            LoggerSamplingConfig read = logger.UploadSampleParam_V2();
            Assert.Equal(2u, read.SamplingPeriod);
            Assert.Equal(100u, read.SamplingDotCount);
            Assert.Equal(LoggerSamplingConfig.UseRingBuffer.StopSamplingWhenMemoryCardFull, read.RingBufferConfig);
            Assert.Equal(0x1005u, read.TriggeredSamplingRegister);

            protocol.ParseFunc42xxAct0000Resp(Exchange(protocol.GenFunc42xxAct0000ReqPacket(DataLoggerProtocol.LoggerActionOrState.ActSt_RecordingMode)));
            Assert.Equal(DataLoggerProtocol.LoggerActionOrState.ActSt_RecordingMode, logger.GetMachineState().LoggerState);

            // The records arrive on the window's thread, which Mono has not: read as the logger reads them.
            bool[] bits = null;
            short[] words = null;
            int[] dwords = null;
            long[] lwords = null;
            float[] reals = null;
            double[] lreals = null;
            int remain = -1;
            protocol.ParseFunc42xxAct000DResp(Exchange(protocol.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetRegisterValue, 0)),
                DeviceInfo.DeviceDataType.Type_DWord, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(500, 10), dwords);
        }
    }
}
