using System;
using System.Linq;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using Prj_DataTracer.Model;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The tracer with a controller that reports its parameter table (V2 actions).</summary>
    [Collection("controller")]
    public class TracerV2Tests : ScopeTestBase
    {
        private readonly DataTracerProtocol protocol = new DataTracerProtocol();

        public TracerV2Tests() : base(true)
        {
        }

        [Fact]
        public void DownloadsAndUploadsAddressesSamplingTriggeredAndAutoModeValues()
        {
            DataTracerProtocol.ParamTableDef table = protocol.ParseFunc42xxAct8008Resp(Exchange(protocol.GenFunc42xxAct8008ReqPacket()));
            Assert.True(table.IsSupported());
            Assert.Equal(20, table.MaxDeviceCnt);

            RegisterData[] devices =
            {
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_Bit, Addr = 0x1001 },
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_Word, Addr = 200 },
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_LWord, Addr = 300 }
            };
            protocol.ParseFunc42xxAct8009Resp(Exchange(protocol.GenFunc42xxAct8009ReqPacket(devices)));
            RegisterData[] uploaded = null;
            protocol.ParseFunc42xxAct800BResp(Exchange(protocol.GenFunc42xxAct800BReqPacket()), ref uploaded);
            Assert.Equal(devices.Select(d => Tuple.Create(d.Type, d.Addr)), uploaded.Select(d => Tuple.Create(d.Type, d.Addr)));

            TracerSamplingConfig config = new TracerSamplingConfig { SamplingPeriod = 20, RegisterIndex = 0, TriggerPosition = 50 };
            config.TriggerCondition.SetBitTypeCondition(TracerTriggerCondition.BitTypeCondition.RisingEdgeTriggered);
            protocol.ParseFunc42xxAct800AResp(Exchange(protocol.GenFunc42xxAct800AReqPacket(config)));
            TracerSamplingConfig read = protocol.ParseFunc42xxAct800CResp(Exchange(protocol.GenFunc42xxAct800CReqPacket()));
            Assert.Equal(0, config.CompareTo(read));
            Assert.Equal(50u, read.TriggerPosition);

            // Index 0 is the bit device at an odd address: its records alternate 1, 0, 1, ...
            bool[] bits = null;
            short[] words = null;
            int[] dwords = null;
            long[] lwords = null;
            float[] reals = null;
            double[] lreals = null;
            int remain = -1;
            Assert.Equal(10, protocol.ParseFunc42xxAct800DResp(Exchange(protocol.GenFunc42xxAct800DReqPacket(0)), DeviceInfo.DeviceDataType.Type_Bit, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain));
            Assert.Equal(Enumerable.Range(0, 10).Select(r => r % 2 == 0), bits);
            protocol.ParseFunc42xxAct800DResp(Exchange(protocol.GenFunc42xxAct800DReqPacket(2)), DeviceInfo.DeviceDataType.Type_LWord, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(300, 10).Select(v => (long)v), lwords);

            RegisterValue[] values = null;
            protocol.ParseFunc42xxAct800EResp(Exchange(protocol.GenFunc42xxAct800EReqPacket()), ref values);
            Assert.Equal(new long[] { 1, 200, 300 }, values.Select(v => v.Value));
        }
    }
}
