// Stand-in for SciChart WPF: data series that hold their points for the chart.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; set; }

        int Count { get; }

        IList XValues { get; }

        IList YValues { get; }

        int? FifoCapacity { get; set; }

        bool AcceptsUnsortedData { get; set; }

        void Clear();

        void Clear(bool notify);

        IDisposable SuspendUpdates();

        SciChart.Charting.Visuals.RenderableSeries.HitTestInfo ToHitTestInfo(int index);
    }

    public interface IXyDataSeries : IDataSeries
    {
    }

    /// <summary>
    /// Points in X order as appended; with a FifoCapacity the oldest points are dropped when it is exceeded.
    /// </summary>
    public class XyDataSeries<TX, TY> : IXyDataSeries where TX : IComparable where TY : IComparable
    {
        private readonly List<TX> xValues = new List<TX>();
        private readonly List<TY> yValues = new List<TY>();

        public string SeriesName { get; set; }

        public int? FifoCapacity { get; set; }

        public bool AcceptsUnsortedData { get; set; }

        public int Count => xValues.Count;

        public IList XValues => xValues;

        public IList YValues => yValues;

        public void Append(TX x, TY y)
        {
            Append(new[] { x }, new[] { y });
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            var xs = x.ToList();
            var ys = y.ToList();
            if (xs.Count != ys.Count)
                throw new InvalidOperationException("X and Y must have the same number of values");
            if (!AcceptsUnsortedData && xs.Count > 0 && (xValues.Count > 0 && xs[0].CompareTo(xValues[xValues.Count - 1]) < 0 || xs.Zip(xs.Skip(1), (a, b) => b.CompareTo(a) < 0).Any(unsorted => unsorted)))
                throw new InvalidOperationException("Data appended to the series must be sorted in X unless AcceptsUnsortedData is set");
            xValues.AddRange(xs);
            yValues.AddRange(ys);
            int over = FifoCapacity.HasValue ? xValues.Count - FifoCapacity.Value : 0;
            if (over > 0)
            {
                xValues.RemoveRange(0, over);
                yValues.RemoveRange(0, over);
            }
        }

        public void Insert(int index, TX x, TY y)
        {
            xValues.Insert(index, x);
            yValues.Insert(index, y);
        }

        public void RemoveAt(int index)
        {
            xValues.RemoveAt(index);
            yValues.RemoveAt(index);
        }

        public void Clear()
        {
            xValues.Clear();
            yValues.Clear();
        }

        /// <summary>Clears the points; the stand-in sends no redraw notice either way.</summary>
        public void Clear(bool notify)
        {
            Clear();
        }

        /// <summary>The point at index as hit-test information; an index outside the series gives an empty result.</summary>
        public SciChart.Charting.Visuals.RenderableSeries.HitTestInfo ToHitTestInfo(int index)
        {
            if (index < 0 || index >= Count)
                return new SciChart.Charting.Visuals.RenderableSeries.HitTestInfo();
            return new SciChart.Charting.Visuals.RenderableSeries.HitTestInfo
            {
                IsHit = true,
                IsWithinDataBounds = true,
                DataSeriesIndex = index,
                DataSeriesName = SeriesName,
                XValue = xValues[index],
                YValue = yValues[index],
            };
        }

        public IDisposable SuspendUpdates()
        {
            return new Suspension();
        }

        private sealed class Suspension : IDisposable
        {
            public void Dispose() { }
        }
    }
}
