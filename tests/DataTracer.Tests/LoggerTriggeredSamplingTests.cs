using System;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataLogger;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The data logger sampling on a register's trigger (sampling period 0).</summary>
    [Collection("controller")]
    public class LoggerTriggeredSamplingTests : ScopeTestBase
    {
        public LoggerTriggeredSamplingTests() : base(true)
        {
        }

        [Fact]
        public void TriggeredSamplingKeepsItsRegisterAndGivesTheTriggerTimes()
        {
            Prj_DataLogger.Model.DataLogger logger = new Prj_DataLogger.Model.DataLogger(new ChartPlotter());
            logger.DownloadDeviceAddr_V2(new[] { new RegisterData { Type = DeviceInfo.DeviceDataType.Type_Word, Addr = 100 } });
            LoggerSamplingConfig config = new LoggerSamplingConfig { SamplingPeriod = 0, SamplingDotCount = 10, TriggeredSamplingRegister = 0x1010 };
            logger.DownloadSampleParam_V2(config);
            LoggerSamplingConfig read = logger.UploadSampleParam_V2();
            Assert.Equal(0, config.CompareTo(read));
            read.TriggeredSamplingRegister = 0x1011;
            Assert.Equal(-1, config.CompareTo(read));

            // The times of the triggers, read as the logger reads them before placing the records.
            DataLoggerProtocol protocol = new DataLoggerProtocol();
            DateTime[] times = null;
            int remain = -1;
            protocol.ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(
                Exchange(protocol.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetTimeOfTriggeredSampling, 0)), ref times, ref remain);
            Assert.Equal(10, times.Length);
            Assert.Equal(0, remain);
            Assert.Equal(Enumerable.Repeat(1.0, 9), times.Zip(times.Skip(1), (a, b) => Math.Round((b - a).TotalSeconds)));
        }

        [Fact]
        public void V1ControllerRefusesTriggeredSampling()
        {
            Prj_DataLogger.Model.DataLogger logger = new Prj_DataLogger.Model.DataLogger(new ChartPlotter());
            ScopeApException refused = Assert.Throws<ScopeApException>(() => logger.DownloadSampleParam_V1(new LoggerSamplingConfig { SamplingPeriod = 0, SamplingDotCount = 10 }));
            Assert.Equal(ScopeDLoggerLangMsgKey.MSG_SamplingPeriodCannotBeZero, refused.LangMsgKey);
        }
    }
}
