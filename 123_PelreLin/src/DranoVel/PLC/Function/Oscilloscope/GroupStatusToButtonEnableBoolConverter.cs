/*
 * Decides whether the Add, Delete or Save button is enabled; the ActionType parameter picks the
 * button. The inputs are a multi-binding of the channel group type, a bool used for Save, and an
 * optional third enabling flag.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class GroupStatusToButtonEnableBoolConverter : IMultiValueConverter
    {
        public enum ActionType
        {
            Add,
            Delete,
            Save
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A third value whose text parses as false disables every button before any other
            // check; text that is not a bool is ignored.
            if (null != values && values.Count() > 2)
            {
                bool result;
                if (bool.TryParse(values[2].ToString(), out result) && result == false)
                {
                    return false;
                }
            }

            // Any other combination of inputs gives false.
            if (values[0] is ChannelGroupType && parameter is ActionType)
            {
                var groupStatus = (ChannelGroupType)Enum.Parse(typeof(ChannelGroupType), values[0].ToString());
                var action = (ActionType)Enum.Parse(typeof(ActionType), parameter.ToString());
                // Standard groups enable only Add, so Standard with Delete gives false.
                if (groupStatus == ChannelGroupType.Standard)
                {
                    if (action == ActionType.Delete || action == ActionType.Save)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // Other group types enable Add and Delete; Save follows values[1], which must
                    // then be a bool for the cast.
                    if (action == ActionType.Save)
                    {
                        return (bool)values[1];
                    }

                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
