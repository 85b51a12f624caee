using System.Linq;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Utilities;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>A channel on the tracer's integer axis as auto mode slides it: once full, the oldest dot goes for each new one.</summary>
    public class ScopeChannelTests
    {
        [Fact]
        public void AFullChannelSlidesOnWithoutRepeatingAnX()
        {
            var tracer = new Prj_DataTracer.Model.DataTracer(new ChartPlotter()) { DevAddrConverter = new AS300DevAddrConverter() };
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D100", Colors.Blue);
            for (int i = 0; i < ScopeChannel.MONITOR_DOT_COUNT; i++)
                speed.AddOneDot(i);
            Assert.True(speed.MaxCapacityIsFull);
            speed.PopOnePoint();
            speed.AddOneDot(-1);

            double[] xs = speed.GetOriginalPoints().Select(p => p.X).ToArray();
            Assert.Equal(xs.Length, xs.Distinct().Count());
            Assert.Equal(-1.0, speed.GetYValueByHorizIntAxis(xs.Last()));
        }
    }
}
