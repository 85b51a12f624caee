/*
 * Holds the minimum and maximum of a parameter, converted from its text to T. For DateTime, each
 * bound's text is read as an int count of minutes and turned into a time of day on day one of year
 * one. A failed conversion leaves any bound not yet set at default(T). The Update methods replace
 * the bounds later.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    public class TcRangeData<T> where T : struct, IConvertible, IComparable<T>
    {
        public T Max { get; private set; }
        public T Min { get; private set; }

        public TcRangeData() { }
        public TcRangeData(IParameterItem parameterItem)
        {
            try
            {
                if (typeof(T) == typeof(DateTime))
                {
                    // Example: MaximumText "90" becomes 01:30. A value of 1440 or more gives an
                    // hour the DateTime constructor rejects, and the catch below then leaves the
                    // remaining bounds at default.
                    var max = (int)Convert.ChangeType(parameterItem.MaximumText, typeof(int));
                    var min = (int)Convert.ChangeType(parameterItem.MinimumText, typeof(int));
                    Max = (T)IndexToDateTime(max);
                    Min = (T)IndexToDateTime(min);
                }
                else
                {
                    // Convert.ChangeType parses the text using the current culture.
                    Max = (T)Convert.ChangeType(parameterItem.MaximumText, typeof(T));
                    Min = (T)Convert.ChangeType(parameterItem.MinimumText, typeof(T));
                }

            }
            catch (Exception) { }
        }
        public void UpdateMaxValue(T max) => Max = max;
        public void UpdateMinValue(T min) => Min = min;
        private object IndexToDateTime(int index)
        {
            return IndexToDateTimeFromSencond(index);
        }
        private DateTime IndexToDateTimeFromSencond(int index)
        {
            // The index is read as minutes: 90 gives hour 1 and minute 30.
            int iHour = index / 60;
            int iMin = index % 60;
            return new DateTime(1, 1, 1, iHour, iMin, 0);
        }
    }
}
