using System;
using System.Globalization;
using System.Windows.Data;
using SciChart.Charting.Visuals.Axes;

namespace PelreLin.DranoVel.SignalIO.ValueConverter
{
    /// <summary>
    /// Converts the oscilloscope's AutoRangeType to the chart axis' AutoRange and back, member by member.
    /// </summary>
    public class AutoRangeTypeToAutoRangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((AutoRangeType)value)
            {
                case AutoRangeType.Always: return AutoRange.Always;
                case AutoRangeType.Never: return AutoRange.Never;
                default: return AutoRange.Once;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((AutoRange)value)
            {
                case AutoRange.Always: return AutoRangeType.Always;
                case AutoRange.Never: return AutoRangeType.Never;
                default: return AutoRangeType.Once;
            }
        }
    }
}
