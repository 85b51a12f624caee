/*
 * Edits a floating-point parameter through a numeric text box. Typed text is parsed as a double in
 * the current culture and turned into an IEEE 754 hex string before it reaches DdfParameterValue.
 * The setter stores it, Validate also stores it, and ValidateWithWarning only checks it. Only the
 * "fl64" type is handled; any other type makes the setter do nothing and the validators return
 * false. When the value is rejected, the error message shows the data type limits if
 * DoNotCheckRange is set, and the parameter's Min and Max otherwise.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define;
    using SolsaVel.Define.Enum;

    public class ParameterSettingTextEdit8 : VM_ParameterSetting
    {
        readonly IParameterInfo _parameter;

        public ParameterSettingTextEdit8(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextBox;
            FieldType = FieldType.ParameterSetting_TextBox;
            // The mask allows an optional sign, digits and a fraction after the current culture's
            // decimal separator.
            string sep = System.Text.RegularExpressions.Regex.Escape(
                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // With "." as the separator this gives [+-]?[0-9]+(\.[0-9]+)?, which accepts "-12.5"
            // and "7" but not ".5" or "1e3".
            EditMask = @"[+-]?[0-9]+(" + sep + @"[0-9]+)?";
        }

        #region Static Member

        public override string Name
        {
            get { return _parameter.Name; }
        }

        #endregion Static Member

        #region Setting Value

        public override object SetValue
        {
            get
            {
                return DdfParameterValue.GetValue();
            }
            set
            {
                // Blank input is ignored without a message, leaving the stored value unchanged.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return;
                }

                bool result = true;
                // For any type other than fl64 the setter returns silently, with no error dialog.
                if (Type == "fl64")
                {
                    // double.TryParse uses the current culture, which matches the decimal
                    // separator the edit mask was built with.
                    result = double.TryParse(value.ToString(), out double val);
                    if (result)
                    {
                        // SetValue returns false when the parameter value rejects the hex form,
                        // and that false leads to the range error dialog.
                        result = DdfParameterValue.SetValue(val.ToIEEE754HexString());
                    }
                }
                else
                {
                    return;
                }
                if (!result)
                {
                    // With range checking off, the message shows the limits of the data type
                    // instead of the parameter's own Min and Max.
                    if (DoNotCheckRange)
                    {
                        GetDataTypeMinMax(out string min, out string max);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(),
                                min,
                                max);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(),
                                Minimum,
                                Maximum);
                    }
                    return;
                }

            }
        }
        #endregion Setting Value

        #region Dynamic Member

        public override string Unit
        {
            get { return _parameter.UnitName; }
        }

        public override object Default
        {
            // Default, Min and Max are returned as the parameter value object provides them, with
            // no conversion from hex.
            get { return DdfParameterValue.Default; }
        }

        public override string Minimum
        {
            get { return DdfParameterValue.Min; }
        }

        public override string Maximum
        {
            get { return DdfParameterValue.Max; }
        }

        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        public override string Type
        {
            get { return _parameter.Type; }
        }

        #endregion Dynamic Member

        #region Validate

        /// <summary>
        /// Unlike ValidateWithWarning, this calls SetValue, so a value that passes is also written.
        /// It shows no dialog on failure.
        /// </summary>
        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            // Non-fl64 types and text that fails to parse both end in false.
            if (Type == "fl64")
            {
                if (double.TryParse(value.ToString(), out double val))
                {
                    return DdfParameterValue.SetValue(val.ToIEEE754HexString());
                }
            }
            else
            {
                return false;
            }
            return false;
        }

        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            bool result = true;
            if (Type == "fl64")
            {
                result = double.TryParse(value.ToString(), out double val);
                if (result)
                {
                    // ValidateValue checks the IEEE 754 hex form without storing it, so the stored
                    // value is left unchanged.
                    result = DdfParameterValue.ValidateValue(val.ToIEEE754HexString());
                }
            }
            else
            {
                return false;
            }
            if (!result)
            {
                // Chooses which limits the out-of-range message shows, following the same rule as
                // the setter.
                if (DoNotCheckRange)
                {
                    GetDataTypeMinMax(out string min, out string max);
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(),
                            min,
                            max);
                }
                else
                {
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(),
                            Minimum,
                            Maximum);
                }
                return false;
            }
            return true;
        }

        #endregion Validate
    }
}
