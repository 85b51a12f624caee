using System;
using System.Linq;
using System.Windows.Media;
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
        public TracerV2Tests() : base(true)
        {
        }

        [Fact]
        public void DownloadsAndUploadsAddressesSamplingTriggeredAndAutoModeValues()
        {
            DataTracerProtocol protocol = new DataTracerProtocol();
            DataTracerProtocol.ParamTableDef table = protocol.ParseFunc42xxAct8008Resp(Exchange(protocol.GenFunc42xxAct8008ReqPacket()));
            Assert.True(table.IsSupported());
            Assert.Equal(20, table.MaxDeviceCnt);

            var tracer = NewTracer();
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D200", Colors.Blue);
            ScopeChannel count = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Double, 2, "Count", "D300", Colors.Blue);
            tracer.CalcDeviceIndex();
            RegisterData[] devices = tracer.DeviceMap.Values.Cast<ScopeDevice>().Select(d => new RegisterData { Type = d.DeviceInfo.DataType, Addr = d.DeviceInfo.Addr }).ToArray();
            tracer.DownloadDeviceAddr_V2(devices);
            RegisterData[] uploaded = null;
            tracer.UploadDeviceAddr_V2(ref uploaded);
            Assert.Equal(devices.Select(d => Tuple.Create(d.Type, d.Addr)), uploaded.Select(d => Tuple.Create(d.Type, d.Addr)));

            TracerSamplingConfig config = new TracerSamplingConfig { SamplingPeriod = 20, RegisterIndex = 0, TriggerPosition = 50 };
            config.TriggerCondition.SetBitTypeCondition(TracerTriggerCondition.BitTypeCondition.RisingEdgeTriggered);
            tracer.DownloadSampleParam_V2(config);
            TracerSamplingConfig read = tracer.UploadSampleParam_V2();
            Assert.Equal(0, config.CompareTo(read));
            Assert.Equal(50u, read.TriggerPosition);

            tracer.UploadTriggeredDeviceValue_V2();
            Assert.Equal(Enumerable.Range(200, 10).Select(v => (double)v), speed.GetOriginalPoints().Select(p => p.Y));
            Assert.Equal(Enumerable.Range(300, 10).Select(v => (double)v), count.GetOriginalPoints().Select(p => p.Y));
            double yMin = 0, yMax = 0;
            tracer.GetFitYAxisMinMax(ref yMin, ref yMax);
            Assert.Equal(200.0, yMin);
            Assert.Equal(309.0, yMax);

            // The auto mode's values arrive on the window's thread, which Mono has not: read as the tracer reads them.
            RegisterValue[] values = null;
            protocol.ParseFunc42xxAct800EResp(Exchange(protocol.GenFunc42xxAct800EReqPacket()), ref values);
            Assert.Equal(new long[] { 200, 300 }, values.Select(v => v.Value));
        }
    }
}
