/*
 * Presents an integer device parameter as a fixed-point decimal number. Stored integers are
 * divided by 10^n for display, and typed values are multiplied by 10^n, rounded and written back
 * as hex text of the declared s16, u16, s32 or u32 type. The number of places n comes either from
 * bits 8 and 9 of the parameter's hex CmdAttr or from the second constructor's argument. The scale
 * factor _tenExponent, set once in the constructor, is shared by every conversion. The setter
 * writes through DdfParameterValue.SetValue, while ValidateWithWarning and Validate run the same
 * parse, scale and range path against ValidateValue, the first with dialogs and the second
 * silently.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit Decimal
    /// </summary>
    public class ParameterSettingTextEditDecimalPoint : VM_ParameterSetting
    {
        #region Fields
        /// <summary>
        /// Digits after the decimal point, from 0 to 9 since PowerOfTen rejects anything larger.
        /// </summary>
        private readonly byte _decimalPlace;
        /// <summary>
        /// Scale factor 10^places used by every conversion, e.g. 100 for two places: displayed
        /// value = stored integer / 100, stored integer = typed value * 100.
        /// </summary>
        private readonly int _tenExponent;
        /// <summary>
        /// Numeric format for displayed values such as "F2"; only the second constructor sets it,
        /// and a null format makes decimal.ToString use the general format.
        /// </summary>
        private readonly string _stringFormat;
        private readonly IParameterInfo _parameter;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditDecimalPoint(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            // Places default to 0, a scale of 1, when the parameter has no CmdAttr.
            var decimalPlace = (byte)0;
            string commandAttribute = ddfParameterValue.Parameter.CmdAttr;
            if (!string.IsNullOrEmpty(commandAttribute))
            {
                // CmdAttr is read as hex, and bits 8 and 9 (mask 768 = 0x300) give the places, so
                // only 0 to 3 are possible; e.g. "0200" gives 0x200 & 0x300 = 0x200, shifted right
                // by 8 = 2, a scale of 100. Convert.ToUInt16 throws if the text is not hex or
                // exceeds 16 bits.
                decimalPlace =
                    (byte)(((Convert.ToUInt16(commandAttribute, 16)) & 768) >> 8);
            }
            _decimalPlace = decimalPlace;
            _tenExponent = PowerOfTen(decimalPlace);

            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.TextEdit_6;
            // The last group limits the fraction to decimalPlace digits. With 0 places only an
            // integer is accepted.
            EditMask = decimalPlace == 0
                ? @"[+-]?[0-9]{1,10}"
                : string.Format(@"[+-]?(([0-9]{{1,10}}\.?)|([0-9]{{0,10}}\.[0-9]{{1,{0}}}))", decimalPlace);
        }

        /// <summary>
        /// Takes the places directly; a value above 9 makes PowerOfTen throw, so construction
        /// fails. This form sets _stringFormat, so displayed values always show exactly that many
        /// places, e.g. "F2" turns 1.5 into "1.50".
        /// </summary>
        public ParameterSettingTextEditDecimalPoint(IDdfParameterValue ddfParameterValue, byte decimalPoint)
            : base(ddfParameterValue)
        {
            _tenExponent = PowerOfTen(decimalPoint);
            _stringFormat = $"F{decimalPoint}";
            _decimalPlace = decimalPoint;

            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.TextEdit_6;
            // Same mask as the first constructor with the dot written as a character class; for
            // two places it accepts "12", "12.", ".5" and "12.34" but not "12.345".
            EditMask = decimalPoint == 0
                ? @"[+-]?[0-9]{1,10}"
                : string.Format(@"[+-]?(([0-9]{{1,10}}[\.]?)|([0-9]{{0,10}}[\.][0-9]{{1,{0}}}))", decimalPoint);
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Meaningful name of this parameter
        /// </summary>
        public override string Name
        {
            get { return _parameter.Name; }
        }
        /// <summary>
        /// Set the number with the text in the TextEdit.
        /// </summary>
        public override object SetValue
        {
            get
            {
                // The stored text is parsed as a decimal integer and scaled down, e.g. "12345"
                // with scale 100 reads as 123.45.
                return IntegerToDecimal(DdfParameterValue.GetValue());
            }
            set
            {
                // Blank input is ignored; value must not be null, since ToString is called on it.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;

                decimal decimalValue;
                // decimal.TryParse uses the current culture; unparsable text returns without any
                // message.
                bool result = decimal.TryParse(value.ToString(), out decimalValue);

                if (!result)
                    return;

                // Scales to the stored integer and rounds with decimal.Round, which takes halves
                // to even: with two places "1.235" becomes 123.5 and then 124, while "1.225"
                // becomes 122.5 and then 122.
                decimalValue *= _tenExponent;
                decimalValue = decimal.Round(decimalValue);

                // Each range test runs before conversion, so decimal.ToInt16 and its siblings
                // cannot overflow. Values are written as two's-complement hex, e.g. -5 as s16
                // becomes "FFFB" and as s32 "FFFFFFFB".
                switch (Type)
                {
                    case "s16":
                        {
                            if ((decimalValue > 32767) || (decimalValue < -32768))
                            {
                                result = false;
                            }
                            else
                            {
                                // ToString("X") adds no prefix or padding for non-negative values,
                                // e.g. 300 becomes "12C".
                                result = DdfParameterValue.SetValue(decimal.ToInt16(decimalValue).ToString("X"));
                            }
                            break;
                        }
                    case "u16":
                        {
                            if ((decimalValue > 65535) || (decimalValue < 0))
                            {
                                result = false;
                            }
                            else
                            {
                                result = DdfParameterValue.SetValue(decimal.ToUInt16(decimalValue).ToString("X"));
                            }
                            break;
                        }
                    case "s32":
                        {
                            if ((decimalValue > 2147483647) || (decimalValue < -2147483648))
                            {
                                result = false;
                            }
                            else
                            {
                                result = DdfParameterValue.SetValue(decimal.ToInt32(decimalValue).ToString("X"));
                            }
                            break;
                        }
                    case "u32":
                        {
                            if ((decimalValue > 4294967295) || (decimalValue < 0))
                            {
                                result = false;
                            }
                            else
                            {
                                result = DdfParameterValue.SetValue(decimal.ToUInt32(decimalValue).ToString("X"));
                            }
                            break;
                        }
                    default:
                        {
                            // Any other data type leaves the parameter unchanged and shows no
                            // message.
                            return;
                        }
                }

                // A failure here is either a value outside the data type or one DdfParameterValue
                // rejected. Data type bounds pass through IntegerToDecimal so they appear in the
                // same units as the typed value.
                if (!result)
                {
                    if (DoNotCheckRange)
                    {
                        GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), IntegerToDecimal(dataTypeMin), IntegerToDecimal(dataTypeMax));
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Get the unit of this parameter.
        /// </summary>
        public override string Unit
        {
            get { return _parameter.UnitName; }
        }

        /// <summary>
        /// Get the default number of this object.
        /// </summary>
        public override object Default
        {
            // Default, Minimum and Maximum are scaled like the displayed value, so range messages
            // use display units.
            get { return IntegerToDecimal(DdfParameterValue.Default); }
        }

        /// <summary>
        /// Get the Minimum number of this object.
        /// </summary>
        public override string Minimum
        {
            get { return IntegerToDecimal(DdfParameterValue.Min); }
        }

        /// <summary>
        /// Get the Maximum number of this object.
        /// </summary>
        public override string Maximum
        {
            get { return IntegerToDecimal(DdfParameterValue.Max); }
        }

        /// <summary>
        /// Get the identity number of this parameter in Device.
        /// </summary>
        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        /// <summary>
        /// Get datatype of this parameter.
        /// </summary>
        public override string Type
        {
            get { return _parameter.Type; }
        }

        #endregion Public Properties
        #region Protect Properties
        /// <summary>
        /// Auto-complete and placeholders are both turned off for this editor.
        /// </summary>
        protected override bool AutoComplete
        {
            get
            {
                return false;
            }
        }
        protected override bool ShowPlaceHolders
        {
            get
            {
                return false;
            }
        }

        #endregion Protect Properties
        #region Public Functions
        /// <summary>
        /// Same parse, round and range path as the setter, but checks with ValidateValue and stores
        /// nothing; unlike the setter, an unknown data type returns false.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            decimal decimalValue;
            bool result = decimal.TryParse(value.ToString(), out decimalValue);

            if (!result)
            {
                return false;
            }

            decimalValue *= _tenExponent;
            decimalValue = decimal.Round(decimalValue);

            switch (Type)
            {
                case "s16":
                    {
                        if ((decimalValue > 32767) || (decimalValue < -32768))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToInt16(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "u16":
                    {
                        if ((decimalValue > 65535) || (decimalValue < 0))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToUInt16(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "s32":
                    {
                        if ((decimalValue > 2147483647) || (decimalValue < -2147483648))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToInt32(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "u32":
                    {
                        if ((decimalValue > 4294967295) || (decimalValue < 0))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToUInt32(decimalValue).ToString("X"));
                        }
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }

            // This dialog is the only difference from Validate, which returns the same result
            // without a message.
            if (!result)
            {
                if (DoNotCheckRange)
                {
                    GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), IntegerToDecimal(dataTypeMin), IntegerToDecimal(dataTypeMax));
                }
                else
                {
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Silent form of ValidateWithWarning, with the same steps and result but no dialog.
        /// </summary>
        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            decimal decimalValue;
            bool result = decimal.TryParse(value.ToString(), out decimalValue);

            if (!result)
                return false;

            decimalValue *= _tenExponent;
            decimalValue = decimal.Round(decimalValue);

            switch (Type)
            {
                case "s16":
                    {
                        if ((decimalValue > 32767) || (decimalValue < -32768))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToInt16(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "u16":
                    {
                        if ((decimalValue > 65535) || (decimalValue < 0))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToUInt16(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "s32":
                    {
                        if ((decimalValue > 2147483647) || (decimalValue < -2147483648))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToInt32(decimalValue).ToString("X"));
                        }
                        break;
                    }
                case "u32":
                    {
                        if ((decimalValue > 4294967295) || (decimalValue < 0))
                        {
                            result = false;
                        }
                        else
                        {
                            result = DdfParameterValue.ValidateValue(decimal.ToUInt32(decimalValue).ToString("X"));
                        }
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return result;
        }

        #endregion Public Functions
        #region Private Functions
        /// <summary>
        /// Returns 10^n for n from 0 to 9, the powers that fit in an int; anything larger throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static int PowerOfTen(byte n)
        {
            if (n == 0) return 1;
            else if (n == 1) return 10;
            else if (n == 2) return 100;
            else if (n == 3) return 1000;
            else if (n == 4) return 10000;
            else if (n == 5) return 100000;
            else if (n == 6) return 1000000;
            else if (n == 7) return 10000000;
            else if (n == 8) return 100000000;
            else if (n == 9) return 1000000000;
            else throw new ArgumentOutOfRangeException(string.Format("int can not have power of {0}.", n));
        }

        private string IntegerToDecimal(string integerValue)
        {
            // Divides in decimal, so the result is exact in base ten, e.g. "-250" with scale 100
            // gives -2.5, shown as "-2.50" with F2; decimal.Parse throws if the text is not a
            // decimal number.
            return (decimal.Parse(integerValue) / (decimal)_tenExponent).ToString(_stringFormat);
        }
        #endregion Private Functions
    }
}
