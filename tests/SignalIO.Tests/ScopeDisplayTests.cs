using System.Linq;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using Xunit;

namespace SignalIO.Tests
{
    /// <summary>
    /// The chart side of a scope as 155's XyViewS makes it (the ECam curve view of 111 and the position plan
    /// simulation of 125 hand it their XyOscilloscope): a data series per channel, following the samples.
    /// </summary>
    public class ScopeDisplayTests
    {
        [Fact]
        public void SamplesOfAChannelReachItsChartSeriesWithTheGain()
        {
            var scope = new XyOscilloscope("ECam Position", 2, false);
            var sequence = new XyPointSequence("Position", 100);
            sequence.Append(0.0, 1.0);
            scope.SetSequence(sequence, 0);
            sequence.SetGainShift(10);

            var display = new XyOscilloscopeS(scope);
            sequence.Append(1.0, 3.0);
            sequence.Append(2.0, 4.0);

            Assert.Equal(2, display.RenderableSeries.Count);
            var series = display.dataSeriesControl[0];
            Assert.Same(series, display.RenderableSeries[0].DataSeries);
            Assert.Equal(new object[] { 0.0, 1.0, 2.0 }, series.XValues.Cast<object>().ToArray());
            Assert.Equal(new object[] { 10.0, 30.0, 40.0 }, series.YValues.Cast<object>().ToArray());
        }
    }
}
