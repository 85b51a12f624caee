using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataLogger;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The logger's records of real and long real devices, as a V2 controller sends them.</summary>
    [Collection("controller")]
    public class DataLoggerProtocolTests : ScopeTestBase
    {
        public DataLoggerProtocolTests() : base(true)
        {
        }

        [Fact]
        public void RealAndLongRealRecordsAreTheValuesSent()
        {
            DataLoggerProtocol protocol = new DataLoggerProtocol();
            new Prj_DataLogger.Model.DataLogger(new ChartPlotter()).DownloadDeviceAddr_V2(new[]
            {
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_Real, Addr = 200 },
                new RegisterData { Type = DeviceInfo.DeviceDataType.Type_LReal, Addr = 300 },
            });
            bool[] bits = null;
            short[] words = null;
            int[] dwords = null;
            long[] lwords = null;
            float[] reals = null;
            double[] lreals = null;
            int remain = -1;
            protocol.ParseFunc42xxAct000DResp(Exchange(protocol.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetRegisterValue, 0)),
                DeviceInfo.DeviceDataType.Type_Real, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(200, 10).Select(v => (float)v), reals);
            protocol.ParseFunc42xxAct000DResp(Exchange(protocol.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetRegisterValue, 1)),
                DeviceInfo.DeviceDataType.Type_LReal, ref bits, ref words, ref dwords, ref lwords, ref reals, ref lreals, ref remain);
            Assert.Equal(Enumerable.Range(300, 10).Select(v => (double)v), lreals);
        }
    }
}
