using System.Linq;
using System.Windows.Media;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The tracer's auto mode with a V1 controller: each poll adds the devices' current values to their channels.</summary>
    [Collection("controller")]
    public class TracerAutoModeTests : ScopeTestBase
    {
        public TracerAutoModeTests() : base(false)
        {
        }

        [Fact]
        public void EachPollAddsTheCurrentValues()
        {
            var tracer = NewTracer();
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D200", Colors.Blue);
            ScopeChannel start = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Boolean, 2, "Start", "M1", Colors.Blue);
            tracer.CalcDeviceIndex();
            tracer.DownloadDeviceAddr_V1(tracer.DeviceMap.Values.Cast<ScopeDevice>().Select(d => new RegisterData { Type = d.DeviceInfo.DataType, Addr = d.DeviceInfo.Addr }).ToArray());

            tracer.UploadDeviceValueForAutoMode_V1();
            tracer.UploadDeviceValueForAutoMode_V1();
            Assert.Equal(new[] { 200.0, 200.0 }, speed.GetOriginalPoints().Select(p => p.Y));
            Assert.Equal(new[] { 1.0, 1.0 }, start.GetOriginalPoints().Select(p => p.Y));
            Assert.Equal(2, tracer.FindChannel("ParentChannel").GetDotCnt());
        }
    }
}
