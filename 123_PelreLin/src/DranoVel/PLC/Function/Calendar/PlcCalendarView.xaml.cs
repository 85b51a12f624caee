/*
 * Code-behind for a calendar dialog that picks the default button from a connection flag and
 * checks each date editor when it loses focus, writing the result into the view model's
 * IsCorrectYear or IsCorrectDay flag. A converter maps a TimeSelect value to and from a radio
 * button's checked state, using the integer given as the binding parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Plc.Function.Calendar
{
    /// <summary>
    /// Interaction logic for PlcCalendarView.xaml
    /// </summary>
    public partial class PlcCalendarView : UserControl
    {
        private bool isConnect;

        /// <summary>
        /// The flag is stored here but used only once the StackPanel loads, to choose which button
        /// gets focus.
        /// </summary>
        public PlcCalendarView(bool isConnect)
        {
            this.isConnect = isConnect;
            this.InitializeComponent();
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // IsDefault lets Enter press the button, so Enter synchronizes when connected and
            // cancels otherwise.
            if (this.isConnect)
            {
                this.SynchronizeBtn.Focus();
                this.SynchronizeBtn.IsDefault = true;
            }
            else
            {
                this.CancelBtn.Focus();
                this.CancelBtn.IsDefault = true;
            }
        }

        /// <summary>
        /// Checks the format of the date entered
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Year_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The DataContext must be a PlcCalendarViewModel, because the result is written
            // straight onto it.
            var schDate = sender as DateEdit;
            (this.DataContext as PlcCalendarViewModel).IsCorrectYear = this.IsValidateYearSetting(schDate.EditValue);
        }

        /// <summary>
        /// Checks the format of the date entered
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Day_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var schDate = sender as DateEdit;
            (this.DataContext as PlcCalendarViewModel).IsCorrectDay = this.IsValidateDaySetting(schDate.EditValue);
        }

        /// <summary>
        /// Validates year
        /// </summary>
        /// <param name="date">the date</param>
        /// <returns></returns>
        private bool IsValidateYearSetting(object date)
        {
            DateTime result;
            if (date == null || DateTime.TryParse(date?.ToString(), out result) == false)
            {
                return false;
            }

            // The year must fall from 2000 to 2099 because only its last two digits are sent to
            // the PLC. The upper bound is midnight of 31 December 2099, so a later time on that
            // day fails.
            if (result.Ticks < new DateTime(2000, 1, 1).Ticks || result.Ticks > new DateTime(2099, 12, 31).Ticks)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates day
        /// </summary>
        /// <param name="date">the date</param>
        /// <returns></returns>
        private bool IsValidateDaySetting(object date)
        {
            // The day check only confirms that the text parses as a date, with no range limit.
            DateTime result;
            if (date == null || DateTime.TryParse(date?.ToString(), out result) == false)
            {
                return false;
            }

            return true;
        }
    }

    public class RadioToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }

            // The parameter holds the enum's integer value as text, so a parameter of "1" gives
            // true only when the TimeSelect value is 1.
            return (int)(TimeSelect)value == int.Parse(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the radio button being checked writes a TimeSelect back; unchecking returns
            // null.
            if ((bool)value)
            {
                return (TimeSelect)int.Parse(parameter.ToString());
            }
            return null;
        }
    }
}
