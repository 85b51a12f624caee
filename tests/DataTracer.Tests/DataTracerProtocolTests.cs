using System.Linq;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataTracer;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The oscilloscope base's tracer protocol: samples of real and long real devices, as a V2 controller sends them.</summary>
    [Collection("controller")]
    public class DataTracerProtocolTests : ScopeTestBase
    {
        public DataTracerProtocolTests() : base(true)
        {
        }

        [Fact]
        public void RealAndLongRealSamplesAreTheValuesSent()
        {
            DataTracerProtocol protocol = new DataTracerProtocol();
            protocol.ParseFunc42xxAct8009Resp(Exchange(protocol.GenFunc42xxAct8009ReqPacket(new[]
            {
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_Real, Addr = 200 },
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_LReal, Addr = 300 },
            })));
            bool[] bits = null;
            short[] words = null;
            int[] dwords = null;
            long[] lwords = null;
            float[] reals = null;
            double[] lreals = null;
            int remain = -1;
            protocol.ParseFunc42xxAct800DResp(Exchange(protocol.GenFunc42xxAct800DReqPacket(0)),
                DeviceInfo.DeviceDataType.Type_Real, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(200, 10).Select(v => (float)v), reals);
            protocol.ParseFunc42xxAct800DResp(Exchange(protocol.GenFunc42xxAct800DReqPacket(1)),
                DeviceInfo.DeviceDataType.Type_LReal, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(300, 10).Select(v => (double)v), lreals);
        }
    }
}
