using System;
using System.Linq;
using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DIAStudio.SignalIO.DataSeriesControl
{
    public static class XySequenceExtension
    {
        /// <summary>
        /// A chart data series of the sequence's X and Y types holding its points (Y with gain, as
        /// appended later), named after its target, with a FIFO capacity of at least 100. A channel
        /// with no sequence gets an empty double series.
        /// </summary>
        public static IXyDataSeriesControl XySequenceToXyDataSeriesControl(this IXySequence sequence)
        {
            if (sequence == null)
                return new XyDataSeriesControl<double, double>();

            var type = typeof(XyDataSeriesControl<,>).MakeGenericType(sequence.XType, sequence.YType);
            var dataSeries = (IXyDataSeriesControl)Activator.CreateInstance(type);
            dataSeries.SeriesName = sequence.TargetName;
            dataSeries.FifoCapacity = Math.Max(100, sequence.Capacity);
            dataSeries.AcceptsUnsortedData = sequence.AcceptsUnsortedData;
            var yValues = sequence.YType == typeof(double) ? sequence.YValuesWithGain : sequence.YValues;
            dataSeries.Append(sequence.XValues.ToArray(), yValues.ToArray());
            return dataSeries;
        }
    }
}
