using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System.Globalization;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit Decimal
    /// </summary>
    public class ParameterSettingTextEditDouble : VM_ParameterSetting
    {
        #region Fields
        private readonly IParameterInfo _parameter;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditDouble(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.TextEdit_7;
            // The mask uses the current culture's decimal separator and allows up to 16 fraction
            // digits; it has no exponent form and allows no plus sign.
            EditMask = @"[-]?[0-9]+(" + @"\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "[0-9]{1,16})?";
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
                return DdfParameterValue.GetValue();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return;
                }

                bool isValidate = true;
                // check Min/Max value by data type
                if (Type == "fl64")
                {
                    // Parsed with the current culture, matching the separator in the edit mask.
                    isValidate = double.TryParse(value.ToString(), out var doubleValue);

                    if (isValidate)
                    {
                        // Stored as the IEEE 754 hex form of the double. A false return is handled
                        // like an out-of-range value.
                        isValidate = DdfParameterValue.SetValue(doubleValue.ToIEEE754HexString());
                    }
                }
                else
                {
                    // Only fl64 is handled; any other type drops the input without a message.
                    return;
                }

                if (!isValidate)
                {
                    if (DoNotCheckRange)
                    {
                        GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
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
            get { return DdfParameterValue.Default; }
        }

        /// <summary>
        /// Get the Minimum number of this object.
        /// </summary>
        public override string Minimum
        {
            get { return DdfParameterValue.Min; }
        }

        /// <summary>
        /// Get the Maximum number of this object.
        /// </summary>
        public override string Maximum
        {
            get { return DdfParameterValue.Max; }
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
        /// Since some params need to do the interlock process and check other params,
        /// validate by itself is not sufficient, so this function can be override to do the extra validation
        /// if you override this function, don't forget to invoke DdfParameterValue.ValidateValue(value) with parameter value in bit format
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            bool result = true;
            // check Min/Max value by data type
            if (Type == "fl64")
            {
                // Parse failures and limit failures both lead to the same out-of-range message.
                result = double.TryParse(value.ToString(), out var doubleValue);
                if (result)
                {
                    result = DdfParameterValue.ValidateValue(doubleValue.ToIEEE754HexString());
                }
            }
            else
            {
                return false;
            }

            if (!result)
            {
                if (DoNotCheckRange)
                {
                    GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
                }
                else
                {
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                }
                return false;
            }

            return true;
        }

        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            bool result = true;
            // check Min/Max value by data type
            if (Type == "fl64")
            {
                result = double.TryParse(value.ToString(), out var doubleValue);
                if (result)
                {
                    // A parse failure falls through and returns false from result.
                    return DdfParameterValue.ValidateValue(doubleValue.ToIEEE754HexString());
                }
            }
            else
            {
                return false;
            }
            return result;
        }
        #endregion Public Functions
    }
}
