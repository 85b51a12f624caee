/*
 * Holds one editable configuration value for an EtherNet/IP connection. The value is either backed
 * by an EDS parameter description (IParamN) or built from an explicit default, max and min. It
 * starts at its default and changes through the Value setter, CheckAndSetValue,
 * UpdateValueAndRange, SetDefaultValue or SetCommunicationValue. CheckAndSetValue and
 * SetCommunicationValue check input against the parameter's enum list or the Min..Max range, and
 * report rejected numbers through the showMessageNotify callback as name, value, max and min.
 * Change notifications from PropertyObservable let a bound view follow Value.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using System;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public class ConfigData : PropertyObservable
    {
        /// <summary>
        /// Callback taking name, value, max and min as strings; it may be null, since every call
        /// goes through ?.Invoke.
        /// </summary>
        readonly Action<string, string, string, string> _showMessageNotify;
        decimal _value;

        /// <summary>
        /// Builds from an EDS parameter: the default comes from EdsReader, and min and max are
        /// parsed from the parameter, falling back to the widest decimal limits when they don't
        /// parse.
        /// </summary>
        public ConfigData(ConfigDataType configDataType, IParamN paramN,
                          Action<string, string, string, string> showMessageNotify)
        {
            this.ConfigDataType = configDataType;
            this.IParamN = paramN;
            this._showMessageNotify = showMessageNotify;

            this.DefaultValue = EdsReader.GetParamDefaultValue(paramN);
            // Writes the field directly, so construction raises no property-change event.
            this._value = this.DefaultValue;
            this.Min = this.SetMin(paramN);
            this.Max = this.SetMax(paramN);
        }

        /// <summary>
        /// Builds a value with no EDS parameter; IParamN stays null, which switches Name,
        /// IsReadOnly, GetToolTip, GetDisplayValue and the checks to their non-parameter paths.
        /// </summary>
        public ConfigData(ConfigDataType configDataType, decimal defaultValue, decimal max, decimal min,
                          Action<string, string, string, string> showMessageNotify)
        {
            this.ConfigDataType = configDataType;
            this.DefaultValue = defaultValue;
            this._value = this.DefaultValue;
            this.Max = max;
            this.Min = min;
            this._showMessageNotify = showMessageNotify;
        }



        /// <summary>
        /// Falls back to the display name of ConfigDataType when there is no parameter.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.IParamN == null)
                {
                    return this.ConfigDataType.GetDisplayName();
                }
                else
                {
                    return this.IParamN.ParameterName;
                }
            }
        }

        public decimal Value
        {
            get { return this._value; }
            set
            {
                // Equal values return early, so no change event fires for them.
                if (this.Value == value)
                {
                    return;
                }

                this._value = value;
                this.OnPropertyChanged(nameof(Value));
            }
        }

        public IParamN IParamN { get; }

        /// <summary>
        /// True only with a parameter whose enum list has at least one entry.
        /// </summary>
        public bool IsCombo
        {
            get
            {
                if (this.IParamN == null)
                {
                    return false;
                }

                if (this.IParamN.EnumN != null && this.IParamN.EnumN.EnumList.Any())
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Example without a parameter: Min 0 and Max 100 give the UserInterface.Min label, ':0',
        /// the UserInterface.Max label and ':100'.
        /// </summary>
        public string GetToolTip
        {
            get
            {
                if (this.IParamN == null)
                {
                    return string.Format("{0}:{1} {2}:{3}",
                                         UserInterface.Min, this.Min,
                                         UserInterface.Max, this.Max);
                }
                else
                {
                    return string.Format("{0}: {1} {2}:{3} {4}:{5}",
                                         UserInterface.DataType, this.IParamN.DataType,
                                         UserInterface.Min, this.Min,
                                         UserInterface.Max, this.Max);
                }
            }
        }

        public decimal Min { get; private set; }

        public decimal Max { get; private set; }

        public ConfigDataType ConfigDataType { get; }

        /// <summary>
        /// Without a parameter, read-only means Min, Max and value are all equal, e.g. 5, 5 and 5,
        /// leaving no other choice; with a parameter, it follows the ReadOnly bit of the descriptor
        /// flags.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                if (this.IParamN == null)
                {
                    if (this._value.Equals(this.Min) && this._value.Equals(this.Max))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if ((this.IParamN.Descriptor & (ushort)Descriptor.ReadOnly) == (ushort)Descriptor.ReadOnly)
                    {
                        // read-only value
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True whenever Value differs from the default, whichever path set it.
        /// </summary>
        public bool HasEdit
        {
            get { return Value != this.DefaultValue; }
        }

        public decimal DefaultValue { get; }

        /// <summary>
        /// Returns whether the input was acceptable. Enum-backed values must match an entry's
        /// Number exactly and are otherwise rejected and left unchanged. Plain numbers outside
        /// Min..Max are clamped instead, e.g. Max 100 and input 150 stores 100 and still returns
        /// false.
        /// </summary>
        public bool CheckAndSetValue(decimal value)
        {
            bool inRange;
            if (this.IParamN != null && this.IParamN.EnumN != null &&
                this.IParamN.EnumN.EnumList != null &&
                this.IParamN.EnumN.EnumList.Any())
            {
                // Combo
                inRange = this.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Number == value) != null;
                if (!inRange)
                {
                    WriteOutOfRangeLog(value);
                    return false;
                }

                this.Value = value;
            }
            else
            {
                inRange = InRange(value);
                if (inRange)
                {
                    this.Value = value;
                }
                else
                {
                    // SetValueToLimit calls back into this method with the crossed limit, which is
                    // in range and gets stored.
                    this.SetValueToLimit(value);
                }
            }

            // Raised even when the setter skipped an unchanged value, so listeners refresh after a
            // rejected or clamped input.
            OnPropertyChanged(nameof(Value));

            return inRange;
        }

        /// <summary>
        /// Stores value, max and min without any range check; the value is set before the new
        /// limits.
        /// </summary>
        public void UpdateValueAndRange(decimal value, decimal max, decimal min)
        {
            this.Value = value;
            this.Max = Convert.ToDecimal(max);
            this.Min = Convert.ToDecimal(min);
        }

        /// <summary>
        /// Without a parameter this returns "0" whatever the value holds. Enum values show the
        /// Content of the entry whose Number equals the value converted to a long, or an empty
        /// string when none matches.
        /// </summary>
        public string GetDisplayValue()
        {
            if (this.IParamN == null)
            {
                return "0";
            }

            if (this.IParamN.EnumN != null && this.IParamN.EnumN.EnumList.Any())
            {
                var enumItem = this.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Number == Convert.ToInt64(this._value));

                if (enumItem == null)
                {
                    return string.Empty;
                }

                return enumItem.Content;
            }

            return this.Value.ToString();
        }

        public void SetDefaultValue()
        {
            this.Value = this.DefaultValue;
        }


        /// <summary>
        /// Strips a 0x or 0X prefix and parses the hex text by the parameter's DataSize: 2 as
        /// ushort, 4 as uint, anything else as ulong. The result passes through ReverseBytes and is
        /// stored only within Min..Max. Parse failures are logged and return false; out-of-range
        /// values are reported through the callback and also return false, leaving Value unchanged
        /// in both cases.
        /// </summary>
        public bool SetCommunicationValue(string hexValue)
        {
            try
            {
                hexValue = hexValue.Replace("0x", string.Empty);
                hexValue = hexValue.Replace("0X", string.Empty);

                decimal value = 0;
                if (this.IParamN.DataSize == 2)
                {
                    ushort valueForUshort = ushort.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
                    value = valueForUshort.ReverseBytes();
                }
                else if (this.IParamN.DataSize == 4)
                {
                    uint valueForUint = uint.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
                    value = valueForUint.ReverseBytes();
                }
                else
                {
                    ulong valueForULint = ulong.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
                    value = valueForULint.ReverseBytes();
                }

                if (!InRange(value))
                {
                    return false;
                }

                this.Value = value;
                return true;
            }
            catch (Exception e)
            {
                Log.Write(Define.Enum.Level.Exception, e.Message);
                return false;
            }
        }


        /// <summary>
        /// Reports through the callback when rejecting, so every caller gets the message without
        /// logging it itself.
        /// </summary>
        bool InRange(decimal value)
        {
            if (this.Max < value || this.Min > value)
            {
                WriteOutOfRangeLog(value);
                return false;
            }

            return true;
        }

        void WriteOutOfRangeLog(decimal value)
        {
            var max = this.Max;
            var min = this.Min;

            // DataRange values are reported scaled down by 1000, e.g. max 5000 and value 6500
            // appear as 5 and 6.5.
            if (this.ConfigDataType == ConfigDataType.DataRange)
            {
                max = this.Max / 1000;
                min = this.Min / 1000;
                value /= 1000;
            }

            if (this.IParamN == null)
            {
                this._showMessageNotify?.Invoke(this.ConfigDataType.GetDisplayName(), value.ToString(), max.ToString(), min.ToString());
                return;
            }

            this._showMessageNotify?.Invoke(this.IParamN.ParameterName, value.ToString(), max.ToString(), min.ToString());
        }

        /// <summary>
        /// Parses the text form of MinimumValue; when it does not parse, decimal.MinValue leaves
        /// the lower bound open.
        /// </summary>
        decimal SetMin(IParamN paramN)
        {
            decimal value;
            if (decimal.TryParse(paramN.MinimumValue.ToString(), out value))
            {
                return value;
            }

            return decimal.MinValue;
        }

        /// <summary>
        /// Parses the text form of MaximumValue; when it does not parse, decimal.MaxValue leaves
        /// the upper bound open.
        /// </summary>
        decimal SetMax(IParamN paramN)
        {
            decimal value;
            if (decimal.TryParse(paramN.MaximumValue.ToString(), out value))
            {
                return value;
            }

            return decimal.MaxValue;
        }

        /// <summary>
        /// Clamps to whichever bound was crossed; a value inside the range changes nothing.
        /// </summary>
        void SetValueToLimit(decimal value)
        {
            if (this.Max < value)
            {
                this.CheckAndSetValue(this.Max);
                return;
            }

            if (this.Min > value)
            {
                this.CheckAndSetValue(this.Min);
            }
        }
    }
}
