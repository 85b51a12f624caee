// Stand-in for DynamicDataDisplay: the horizontal axes; a date axis keeps dates as milliseconds.
using System;
using System.Windows.Controls;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class GeneralAxis : Control
    {
    }

    public class HorizontalIntegerAxis : GeneralAxis
    {
    }

    public class HorizontalDateTimeAxis : GeneralAxis
    {
        public double ConvertToDouble(DateTime dateTime)
        {
            return dateTime.Ticks / (double)TimeSpan.TicksPerMillisecond;
        }

        public DateTime ConvertFromDouble(double value)
        {
            return new DateTime((long)Math.Round(value * TimeSpan.TicksPerMillisecond));
        }
    }
}
