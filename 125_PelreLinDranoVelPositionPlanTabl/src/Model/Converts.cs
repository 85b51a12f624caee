/*
 * Two WPF multi-value converters for the position plan table. MultiValueConverter takes a
 * position, an edited position string and an AddressMode, and shows one of the two texts depending
 * on the mode and the binding's ConverterParameter. It keeps the three inputs in fields, so
 * ConvertBack on the same instance depends on an earlier Convert to supply the values it does not
 * change. EnumToCollectionConverter turns an enum value and a count into value/description pairs
 * for a combobox, using LanguageKeyAttribute text when the member has it, and works one way only.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class MultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// 位置
        /// </summary>
        private string position = string.Empty;

        /// <summary>
        /// 位置編輯
        /// </summary>
        private string positionStr = string.Empty;

        /// <summary>
        /// Mode from the last Convert call; ConvertBack branches on it, so before any Convert it
        /// holds the enum's default value.
        /// </summary>
        private AddressMode mode;

        /// <summary>
        /// convert
        /// </summary>
        /// <param name="values">參數</param>
        /// <param name="targetType">反回類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">多國語系</param>
        /// <returns>依位址模式反回位置或位置編輯字串</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unresolved binding in any of the three slots gives an empty string instead of
            // reaching ToString or the cast below.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
            {
                return "";
            }

            if (values[0] == null || values[1] == null || values[2] == null)
            {
                return "";
            }

            this.position = values[0].ToString();
            this.positionStr = values[1].ToString();
            // values[2] must be a boxed AddressMode, or this cast throws.
            this.mode = (AddressMode)values[2];

            // Absolute modes show the raw position for every column, whatever the parameter is.
            if (mode == AddressMode.AbsolutePosition || mode == AddressMode.MoveRotaryExAbsolutePosition)
            {
                return this.position;
            }
            else if (mode == AddressMode.AbsolutePositionAddress || mode == AddressMode.RelativePositionAddress)
            {
                if (parameter != null)
                {
                    // In plain address modes only the column whose parameter is exactly
                    // "GoalPosition" shows the edited string; a "GoalVelocity" column still shows
                    // the position.
                    if (parameter.ToString().Equals("GoalPosition"))
                    {
                        return this.positionStr;
                    }
                }

                return this.position;
            }
            else if (mode == AddressMode.AbsolutePositionAddress_Speed || mode == AddressMode.RelativePositionAddress_Speed)
            {
                if (parameter != null)
                {
                    // Speed address modes also send the GoalVelocity and TangentialVelocity
                    // columns to the edited string; string.Equals here is ordinal and
                    // case-sensitive.
                    if (parameter.ToString().Equals("GoalPosition") || parameter.ToString().Equals("GoalVelocity") || parameter.ToString().Equals("TangentialVelocity"))
                    {
                        return this.positionStr;
                    }
                    else
                    {
                        return this.position;
                    }
                }

                return this.position;
            }

            // Any mode not matched above shows the edited string in every column.
            return this.positionStr;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">參數</param>
        /// <param name="targetTypes">反回多個類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">多國語系</param>
        /// <returns>多個類型多個值</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One slot per bound source, in the same order as Convert's values; the indexing below
            // expects at least three.
            var tmp = new object[targetTypes.Count()];

            if (this.mode == AddressMode.AbsolutePosition || this.mode == AddressMode.MoveRotaryExAbsolutePosition)
            {
                if (value == null)
                {
                    // Null input writes the cached values back unchanged.
                    tmp[0] = this.position;
                    tmp[1] = this.positionStr;
                    tmp[2] = this.mode;
                }
                else
                {
                    double num;
                    // When the text does not parse as a double, all slots are Binding.DoNothing and no
                    // source value is set; for example "12.5" writes 12.5 to the position, but "abc"
                    // writes nothing.
                    if (double.TryParse(value.ToString(), out num))
                    {
                        // Only the position changes, becoming a double; the other two slots echo
                        // what Convert cached.
                        tmp[0] = double.Parse(value.ToString());
                        tmp[1] = this.positionStr;
                        tmp[2] = this.mode;
                    }
                    else
                    {
                        tmp[0] = Binding.DoNothing;
                        tmp[1] = Binding.DoNothing;
                        tmp[2] = Binding.DoNothing;
                    }
                }
            }
            else
            {
                // Outside the absolute modes the position is never changed; the typed text
                // replaces the edited string, so entering "P3" writes "P3" to the second source.
                tmp[0] = this.position;
                if (value == null)
                {
                    tmp[1] = this.positionStr;
                }
                else
                {
                    tmp[1] = value.ToString();
                }

                tmp[2] = this.mode;
            }

            return tmp;
        }
    }

    // Converter to combobox

    internal class ValueDescription
    {
        public string Description { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// EnumToCollectionConverter
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(IEnumerable<ValueDescription>))]
    public class EnumToCollectionConverter : IMultiValueConverter
    {
        #region Methods

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">Type of the target</param>
        /// <param name="culture">The culture.</param>
        /// <returns>return</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<ValueDescription> tmp = new List<ValueDescription>();
            // Unset inputs give an empty list, leaving the combobox empty.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return tmp;
            }

            int count = 0;
            // If values[1] does not parse as an int, count stays 0 and the list is empty; "3"
            // lists the first three members.
            int.TryParse(values[1].ToString(), out count);
            for (int i = 0; i < count; i++)
            {
                // Only the runtime type of values[0] is used, not its value; members are taken by
                // index in the order Enum.GetValues returns them.
                Enum e = Enum.GetValues(values[0].GetType()).Cast<Enum>().ElementAt(i);
                // Looks for LanguageKeyAttribute on the enum member's own field; when it is
                // absent, the member name becomes the description.
                var descriptionCollectionAttributte = e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(LanguageKeyAttribute), inherit: false);
                if (descriptionCollectionAttributte.Any())
                {
                    tmp.Add(new ValueDescription()
                    {
                        Description = (descriptionCollectionAttributte.First() as LanguageKeyAttribute).Description,
                        Value = e
                    });
                }
                else
                {
                    tmp.Add(new ValueDescription
                    {
                        Description = e.ToString(),
                        Value = e
                    });
                }
            }

            return tmp;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>return</returns>
        /// <exception cref="System.NotSupportedException">Not supported</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converts one way only, so a binding that writes back through this converter throws.
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
