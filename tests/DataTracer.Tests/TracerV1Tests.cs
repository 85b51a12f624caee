using System;
using System.Linq;
using OscilloscopeBase.General;
using Prj_DataTracer.Model;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The tracer with a controller that only knows the V1 actions.</summary>
    [Collection("controller")]
    public class TracerV1Tests : ScopeTestBase
    {
        private readonly DataTracerProtocol protocol = new DataTracerProtocol();

        public TracerV1Tests() : base(false)
        {
        }

        [Fact]
        public void DownloadsAndUploadsAddressesSamplingAndTriggeredValues()
        {
            Assert.False(protocol.ParseFunc42xxAct8008Resp(Exchange(protocol.GenFunc42xxAct8008ReqPacket())).IsSupported());

            protocol.ParseFunc42xxAct8001Resp(Exchange(protocol.GenFunc42xxAct8001ReqPacket(new uint[] { 0x1001 }, new uint[] { 200, 300 }, new uint[] { 400 })));
            uint[] bits = null, words = null, reals = null;
            protocol.ParseFunc42xxAct8003Resp(Exchange(protocol.GenFunc42xxAct8003ReqPacket()), ref bits, ref words, ref reals);
            Assert.Equal(new uint[] { 0x1001 }, bits);
            Assert.Equal(new uint[] { 200, 300 }, words);
            Assert.Equal(new uint[] { 400 }, reals);

            TracerSamplingConfig config = new TracerSamplingConfig { SamplingPeriod = 10, RegisterIndex = 1, TriggerPosition = 5 };
            config.TriggerCondition.SetNumericTypeCondition(DeviceInfo.DeviceDataType.Int32, TracerTriggerCondition.NumericCompareOp.MoreThan, 100, 0);
            protocol.ParseFunc42xxAct8002Resp(Exchange(protocol.GenFunc42xxAct8002ReqPacket(config)));
            Assert.Equal(0, config.CompareTo(protocol.ParseFunc42xxAct8004Resp(Exchange(protocol.GenFunc42xxAct8004ReqPacket()))));

            protocol.ParseFunc42xxAct8000Resp(Exchange(protocol.GenFunc42xxAct8000ReqPacket(DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun)));
            Assert.Equal(DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun,
                protocol.ParseFunc42xxAct8000Resp(Exchange(protocol.GenFunc42xxAct8000ReqPacket(DataTracerProtocol.TracerActionOrState.Act_GetTracerState))));

            // Device index 1 is the first word device (address 200): records 200, 201, ...
            bool[] bitRecords = null;
            int[] wordRecords = null;
            float[] realRecords = null;
            int remain = -1;
            Assert.Equal(10, protocol.ParseFunc42xxAct8005Resp(Exchange(protocol.GenFunc42xxAct8005ReqPacket(1)), DeviceInfo.DeviceDataType.Int32, ref bitRecords, ref wordRecords, ref realRecords, ref remain));
            Assert.Equal(Enumerable.Range(200, 10), wordRecords.Select(v => (int)v));
            Assert.Equal(0, remain);

            Assert.Equal(DateTime.Now.Date, protocol.ParseFunc42xxAct8006Resp(Exchange(protocol.GenFunc42xxAct8006ReqPacket())).Date);
        }
    }
}
