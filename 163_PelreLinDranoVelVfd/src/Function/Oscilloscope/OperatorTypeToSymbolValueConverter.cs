/*
 * Maps each comparison-operator enum value to a display symbol and back, for WPF binding. Convert
 * turns each of the six handled enum members into a fixed string. ConvertBack accepts only those
 * same six strings and returns the matching member. The symbols are stored as constants or
 * literals so the two directions stay paired.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class OperatorTypeToSymbolValueConverter : IValueConverter
    {
        private const string MORETHAN = ">";
        private const string LESSTHAN = "<";
        private const string EQUAL = "==";
        private const string NOTEQUAL = "!=";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or any non-enum type fails this test and throws "Error Type".
            if (value is ValueCheckerOperatorType)
            {
                // Parsing the value's own name gives back the same enum value. A numeric value
                // with no defined name also passes through, and the default case then rejects it.
                switch ((ValueCheckerOperatorType)System.Enum.Parse(typeof(ValueCheckerOperatorType), value.ToString()))
                {
                    case ValueCheckerOperatorType.MoreThan:
                        return MORETHAN;
                    case ValueCheckerOperatorType.LessThan:
                        return LESSTHAN;
                    case ValueCheckerOperatorType.Equal:
                        return EQUAL;
                    case ValueCheckerOperatorType.NotEqual:
                        return NOTEQUAL;
                    case ValueCheckerOperatorType.RisingEdge:
                        return "⎽⎽⌈⎺";
                    case ValueCheckerOperatorType.FallingEdge:
                        return "⎺⎺⌊⎽";
                    // Any enum value outside the six handled members ends up here.
                    default:
                        throw new Exception("Error Operator Type");

                }
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The string must match a symbol exactly, including the literal edge strings that
            // Convert returns. Any other text, or a non-string, throws instead of falling back to
            // a default.
            if (value is string)
            {
                switch (value.ToString())
                {
                    case MORETHAN:
                        return ValueCheckerOperatorType.MoreThan;
                    case LESSTHAN:
                        return ValueCheckerOperatorType.LessThan;
                    case EQUAL:
                        return ValueCheckerOperatorType.Equal;
                    case NOTEQUAL:
                        return ValueCheckerOperatorType.NotEqual;
                    case "⎽⎽⌈⎺":
                        return ValueCheckerOperatorType.RisingEdge;
                    case "⎺⎺⌊⎽":
                        return ValueCheckerOperatorType.FallingEdge;
                    default:
                        throw new Exception("Error String Type");
                }
            }
            else
            {
                throw new Exception("Error Type");
            }
        }
    }
}
