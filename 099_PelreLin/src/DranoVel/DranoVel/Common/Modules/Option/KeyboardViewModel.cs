/*
 * Converts a CommandTemp into a list of readable key gestures for display in a binding. A
 * MultiKeyGesture gives one entry per contained gesture, and any other gesture gives a single
 * entry.
 */
using PelreLin.DIAStudio.DIAStudio.Common.Modules.Option;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
namespace PelreLin.DranoVel.DranoVel.Common.Modules.Option
{
    /// <summary>
    /// Pairs a gesture with its display string, computed once with the invariant culture so it
    /// matches the shortcut text box.
    /// </summary>
    class KeyGestureDescription
    {
        public KeyGesture Value { get; set; }
        public string Description { get; set; }

        public KeyGestureDescription(KeyGesture key)
        {
            Value = key;
            Description = Value.GetDisplayStringForCulture(CultureInfo.InvariantCulture);
        }
    }

    public class CommandToKeyGestureDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Returns null both when the value is not a CommandTemp and when it has no gesture, so the
        /// bound target shows nothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var commandTemp = value as CommandTemp;
            if(commandTemp == null)
            {
                return null;
            }

            var keyGestureList = new ObservableCollection<KeyGestureDescription>();
            if (commandTemp.KeyGesture == null)
            {
                return null;
            }

            if (commandTemp.KeyGesture is MultiKeyGesture)
            {
                foreach(var key in (commandTemp.KeyGesture as MultiKeyGesture).KeyGestures)
                {
                    var keyGestureDescription = new KeyGestureDescription(key);
                    keyGestureList.Add(keyGestureDescription);
                }
            } else
            {
                var keyGestrueDescruption = new KeyGestureDescription(commandTemp.KeyGesture);
                keyGestureList.Add(keyGestrueDescruption);
            }

            return keyGestureList;
        }

        /// <summary>
        /// The conversion works one way only; a two-way binding that writes back would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
