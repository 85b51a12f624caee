using System;
using System.Globalization;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// Numbers are written to files with a dot as decimal separator whatever the culture, and read
    /// back in the current culture.
    /// </summary>
    public static class AnyTypeConverter
    {
        public static string RepaceCommatoDot(string value)
        {
            return value?.Replace(',', '.');
        }

        public static string GetValueStrByCulture(string value)
        {
            return value?.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }
    }

    public static class BoolParseHelper
    {
        /// <summary>
        /// Reads "True"/"False" in any case, and "1"/"0".
        /// </summary>
        public static bool TryParse(string value, out bool result)
        {
            string text = value?.Trim();
            if (text == "1" || text == "0")
            {
                result = text == "1";
                return true;
            }
            return bool.TryParse(text, out result);
        }

        public static bool Parse(string value)
        {
            if (!TryParse(value, out bool result))
                throw new System.FormatException(value);
            return result;
        }
    }

    public static class DecimalNumber
    {
        /// <summary>
        /// The format of the real numbers shown: three decimals.
        /// </summary>
        public const string DoubleFormat = "0.000";

        /// <summary>
        /// The number format with the given count of decimals, e.g. 3 gives "0.000".
        /// </summary>
        public static string GetFormat(int decimalNumber)
        {
            return decimalNumber <= 0 ? "0" : "0." + new string('0', decimalNumber);
        }
    }

    /// <summary>
    /// A closed range of values.
    /// </summary>
    public abstract class ValueRange<T> where T : IComparable<T>, IFormattable
    {
        public T Minimum { get; set; }

        public T Maximum { get; set; }

        public bool ContainsValue(T value)
        {
            return value.CompareTo(Minimum) >= 0 && value.CompareTo(Maximum) <= 0;
        }

        public string ToString(string format)
        {
            return Minimum.ToString(format, null) + " ~ " + Maximum.ToString(format, null);
        }
    }

    public class DoubleRange : ValueRange<double>
    {
    }

    public class FloatRange : ValueRange<float>
    {
    }

    public class IntRange : ValueRange<int>
    {
    }

    public class UIntRange : ValueRange<uint>
    {
    }

    public class ShortRange : ValueRange<short>
    {
    }

    public class UShortRange : ValueRange<ushort>
    {
    }
}
