using System;
using System.Linq;
using System.Windows.Media;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using Prj_DataTracer.Model;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The tracer with a controller that only knows the V1 actions.</summary>
    [Collection("controller")]
    public class TracerV1Tests : ScopeTestBase
    {
        public TracerV1Tests() : base(false)
        {
        }

        [Fact]
        public void DownloadsAndUploadsAddressesSamplingAndTriggeredValues()
        {
            Assert.False(new DataTracerProtocol().ParseFunc42xxAct8008Resp(Exchange(new DataTracerProtocol().GenFunc42xxAct8008ReqPacket())).IsSupported());

            var tracer = NewTracer();
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D200", Colors.Blue);
            ScopeChannel start = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Boolean, 2, "Start", "M1", Colors.Blue);
            tracer.CalcDeviceIndex();
            tracer.DownloadDeviceAddr_V1(tracer.DeviceMap.Values.Cast<ScopeDevice>().Select(d => new RegisterData { Type = d.DeviceInfo.DataType, Addr = d.DeviceInfo.Addr }).ToArray());
            RegisterData[] uploaded = null;
            tracer.UploadDeviceAddr_V1(ref uploaded);
            Assert.Equal(new uint[] { 1, 200 }, uploaded.Select(d => d.Addr));

            TracerSamplingConfig config = new TracerSamplingConfig { SamplingPeriod = 10, RegisterIndex = 1, TriggerPosition = 5 };
            config.TriggerCondition.SetNumericTypeCondition(DeviceInfo.DeviceDataType.Int32, TracerTriggerCondition.NumericCompareOp.MoreThan, 100, 0);
            tracer.DownloadSampleParam_V1(config);
            Assert.Equal(0, config.CompareTo(tracer.UploadSampleParam_V1()));

            tracer.SwitchStateTo(DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun);
            Assert.Equal(DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun, tracer.GetMachineState());

            // Records of the bit at an odd address alternate; those of a word count up from its address.
            tracer.UploadTriggeredDeviceValue_V1();
            Assert.Equal(Enumerable.Range(0, 10).Select(r => r % 2 == 0 ? 1.0 : 0.0), start.GetOriginalPoints().Select(p => p.Y));
            Assert.Equal(Enumerable.Range(200, 10).Select(v => (double)v), speed.GetOriginalPoints().Select(p => p.Y));
            Assert.Equal(10, tracer.FindChannel("ParentChannel").GetDotCnt());
            Assert.Equal(DateTime.Now.Date, tracer.UploadCurrentTriggeredTime().Date);
        }
    }
}
