using System;
using System.Linq;
using PelreLin.DIAStudio.SignalIO.DataSeriesControl;
using PelreLin.DranoVel.SignalIO.Sequence;
using Xunit;

namespace SignalIO.Tests
{
    public class DisplayDataTests
    {
        [Fact]
        public void ChannelSequenceBecomesChartDataWithItsGain()
        {
            var sequence = new XyPointSequence("Speed", 20) { TargetName = "Axis1.Speed" };
            sequence.Append(0.0, 1.0);
            sequence.Append(1.0, 2.5);
            sequence.SetGainShift(2);

            var dataSeries = sequence.XySequenceToXyDataSeriesControl();
            dataSeries.Append(2.0, 4.0);

            Assert.Equal("Axis1.Speed", dataSeries.SeriesName);
            Assert.Equal(100, dataSeries.FifoCapacity);
            Assert.Equal(new object[] { 0.0, 1.0, 2.0 }, dataSeries.XValues.Cast<object>().ToArray());
            Assert.Equal(new object[] { 2.0, 5.0, 4.0 }, dataSeries.YValues.Cast<object>().ToArray());
        }
    }
}
