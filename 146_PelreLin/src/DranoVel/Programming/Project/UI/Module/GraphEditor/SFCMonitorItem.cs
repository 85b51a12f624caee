/*
 * Links one monitored address to an SFC view-model item and mirrors polled values onto it. The
 * caller supplies the reading function to Update: a BOOL reading sets IsRunningItem, and a Time
 * reading sets a step's RunningTime in seconds. ShowForceImage and HideForceImage toggle the force
 * marker. Dispose drops the item reference.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCMonitorItem : IDisposable
    {
        public string Address { get; }

        public ISFCCommon Item { get; private set; }

        public DisplayFormat DisplayFormat { get; }

        private readonly bool isIecDecimalPlace = true;

        public int FloatCount { get; } = 3;

        public DisplayBit DisplayBit { get; }

        public BaseType BaseType { get; }

        /// <summary>
        /// Explicit form; the defaults monitor a BOOL in binary format.
        /// </summary>
        public SFCMonitorItem(ISFCCommon item, string address, DisplayFormat format = DisplayFormat.Binary, DisplayBit bit = DisplayBit.BOOL)
        {
            Item = item;
            Address = address;
            DisplayFormat = format;
            DisplayBit = bit;
        }

        public SFCMonitorItem(ISFCCommon item, string address, BaseType baseType)
        {
            Item = item;
            Address = address;
            BaseType = baseType;
            // For elementary types the format is Binary, BOOL maps to BOOL and TIME to Time. Other
            // elementary types keep the default DisplayBit, and non-elementary types leave format
            // and bit at their defaults.
            if (BaseType is ElementaryType)
            {
                var type = BaseType as ElementaryType;
                if (type.DataType == ElementaryDataType.BOOL)
                {
                    DisplayBit = DisplayBit.BOOL;
                }
                else if (type.DataType == ElementaryDataType.TIME)
                {
                    DisplayBit = DisplayBit.Time;
                }
                DisplayFormat = DisplayFormat.Binary;
            }
        }

        public void Update(Func<string, DisplayFormat, DisplayBit, int ,bool, string> getRegisterValue)
        {
            // FloatCount and isIecDecimalPlace are passed through to the reader unchanged.
            var value = getRegisterValue(Address, DisplayFormat, DisplayBit, FloatCount, isIecDecimalPlace);

            // Null or empty readings leave the item unchanged.
            if (string.IsNullOrEmpty(value)) return;

            if (DisplayBit == DisplayBit.BOOL)
            {
                // Compared case-insensitively; any text other than TRUE or FALSE is ignored. The
                // flag is written only when it would change.
                if (value.ToUpper() == "TRUE")
                {
                    if (!Item.IsRunningItem)
                    {
                        Item.IsRunningItem = true;
                    }
                }
                else if (value.ToUpper() == "FALSE")
                {
                    if (Item.IsRunningItem)
                    {
                        Item.IsRunningItem = false;
                    }
                }
            }
            else if (DisplayBit == DisplayBit.Time)
            {
                // Only StepViewModel items take a time reading. Integer division drops the
                // fraction: "2500" becomes 2. A non-numeric reading makes Convert.ToInt32 throw,
                // and nothing here catches it.
                if (Item is StepViewModel)
                {
                    var item = Item as StepViewModel;
                    var time = Convert.ToInt32(value);
                    time = (time) / 1000;
                    item.RunningTime = time.ToString();
                }
            }
        }

        public void ShowForceImage()
        {
            if (!Item.IsShowForceImage)
            {
                Item.IsShowForceImage = true;
            }
        }

        public void HideForceImage()
        {

            if (Item.IsShowForceImage)
            {
                Item.IsShowForceImage = false;
            }
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Releases the view-model reference; the flag makes repeated Dispose calls do
                    // nothing.
                    Item = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }
}
