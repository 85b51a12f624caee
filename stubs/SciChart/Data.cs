// Stand-in for SciChart WPF: value ranges of the axes.
using System;

namespace SciChart.Data.Model
{
    public interface IRange
    {
        IComparable Min { get; }

        IComparable Max { get; }

        IComparable Diff { get; }
    }

    public abstract class Range<T> : IRange where T : IComparable
    {
        protected Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; }

        public T Max { get; }

        public abstract T Diff { get; }

        IComparable IRange.Min => Min;

        IComparable IRange.Max => Max;

        IComparable IRange.Diff => Diff;
    }

    public class DoubleRange : Range<double>
    {
        public DoubleRange(double min, double max) : base(min, max) { }

        public override double Diff => Max - Min;
    }

    public class TimeSpanRange : Range<TimeSpan>
    {
        public TimeSpanRange(TimeSpan min, TimeSpan max) : base(min, max) { }

        public override TimeSpan Diff => Max - Min;
    }

    /// <summary>A range of dates; its Diff is a TimeSpan.</summary>
    public class DateRange : IRange
    {
        public DateRange(DateTime min, DateTime max)
        {
            Min = min;
            Max = max;
        }

        public DateTime Min { get; }

        public DateTime Max { get; }

        public TimeSpan Diff => Max - Min;

        IComparable IRange.Min => Min;

        IComparable IRange.Max => Max;

        IComparable IRange.Diff => Diff;
    }
}
