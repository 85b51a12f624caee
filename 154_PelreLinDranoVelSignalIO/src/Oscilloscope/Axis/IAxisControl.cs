using System;
using System.Windows;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope.Axis
{
    /// <summary>
    /// One axis of an oscilloscope view, as the view models set it up.
    /// </summary>
    public interface IAxisControl
    {
        string Title { get; set; }

        AxisType AxisType { get; }

        AutoRangeType AxisAutoRangeType { get; set; }

        bool IsCenter { get; set; }

        string TextFormatting { get; set; }

        Thickness AxisBorderThickness { get; set; }

        void SetVisible(bool isShow);

        void SetLastVisible(IComparable lastValue);

        void SetVisibleRange(IComparable min, IComparable max);

        void SetVisibleRangeLimit(IComparable min, IComparable max);
    }
}
