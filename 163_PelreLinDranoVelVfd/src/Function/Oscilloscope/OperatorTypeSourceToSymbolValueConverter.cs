/*
 * Turns a list of comparison-operator enum values into a list of display symbols for WPF binding.
 * Each element goes through OperatorTypeToSymbolValueConverter, and the order is kept. The
 * conversion only runs one way.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class OperatorTypeSourceToSymbolValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or any type other than this exact list type fails the test and throws.
            // An empty list passes and produces an empty string list.
            if (value is List<ValueCheckerOperatorType>)
            {
                List<ValueCheckerOperatorType> OperatorSource = value as List<ValueCheckerOperatorType>;
                int OperatorCount = OperatorSource.Count;
                List<string> ConvertOperatorSource = new List<string> { };
                // One converter instance is reused for every element. Passing null for the target
                // type, parameter and culture is fine because its Convert ignores them.
                OperatorTypeToSymbolValueConverter convter = new OperatorTypeToSymbolValueConverter();
                for (int i = 0; i < OperatorCount; i++)
                {
                    ValueCheckerOperatorType temp = OperatorSource[i];
                    ConvertOperatorSource.Add(convter.Convert(temp, null, null, null).ToString());
                }
                return ConvertOperatorSource;
                
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        /// <summary>
        /// Always throws, so a binding that uses this converter must not write back to its source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Error Type");
        }
    }
}
