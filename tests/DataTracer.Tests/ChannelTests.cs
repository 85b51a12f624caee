using System.Collections;
using System.Linq;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Utilities;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The channels of the tracer's chart, as its window adds, removes, separates, merges and fits them.</summary>
    public class ChannelTests
    {
        private readonly Prj_DataTracer.Model.DataTracer tracer = new Prj_DataTracer.Model.DataTracer(new ChartPlotter()) { DevAddrConverter = new AS300DevAddrConverter() };

        [Fact]
        public void AddsAndRemovesChannelsAndIndexesTheirDevices()
        {
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D100", Colors.Blue);
            tracer.AddDataDevice(DeviceInfo.DeviceDataType.Real, 2, "Ratio", "D200", Colors.Blue);
            ScopeChannel start = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Boolean, 3, "Start", "M0", Colors.Blue);
            Assert.Equal(ScopeChannel.ScopeChannelType.ScopeChannelBool, start.ChannelType);

            tracer.RemoveDataDevice(2);
            tracer.CalcDeviceIndex();
            Assert.Equal(new[] { start, speed }, tracer.DeviceMap.Values.Cast<ScopeDevice>().Select(d => d.Channel));
            Assert.Equal(new[] { 0, 1 }, tracer.DeviceMap.Values.Cast<ScopeDevice>().Select(d => (int)d.DeviceInfo.DeviceIndex));
            Assert.Equal(new[] { true, false, false }, tracer.ChannelPool.Select(c => c.IsParent));
        }

        [Fact]
        public void SeparatesMergesAndFitsTheYAxis()
        {
            ScopeChannel speed = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 1, "Speed", "D100", Colors.Blue);
            ScopeChannel start = tracer.AddDataDevice(DeviceInfo.DeviceDataType.Boolean, 2, "Start", "M0", Colors.Blue);
            for (int x = 0; x <= 40; x++)
            {
                speed.AddOneDot(x, x - 10);
                start.AddOneDot(x, x % 2);
            }

            // Stacked from the top, one division apart: Speed (-10..30) above Start (0..1).
            Hashtable shifts = tracer.AutoSeparateChannels();
            Assert.Equal(13, shifts[speed]);
            Assert.Equal(1, shifts[start]);
            shifts = tracer.AutoMergeChannels();
            Assert.Equal(-10, shifts[speed]);
            Assert.Equal(0, shifts[start]);

            double yMin = 0, yMax = 0;
            tracer.GetFitYAxisMinMax(ref yMin, ref yMax);
            Assert.Equal(-10.0, yMin);
            Assert.Equal(30.0, yMax);
            // Two units a division on Speed's axis halve its height on the chart's.
            speed.SetYDiv(2, 1);
            tracer.GetFitYAxisMinMax(ref yMin, ref yMax);
            Assert.Equal(-5.0, yMin);
            Assert.Equal(15.0, yMax);
        }
    }
}
