/*
 * Edits a 16- or 32-bit integer parameter as hexadecimal text. Stored values are kept as hex
 * strings in DdfParameterValue, and the value, default and limits are displayed with a "0x"
 * prefix. Typed text is passed on unchanged to SetValue or ValidateValue, only for the s16, u16,
 * s32 and u32 types. Any other type is ignored by the setter and rejected by both validators. A
 * rejected value shows an out-of-range dialog, with data type limits when DoNotCheckRange is set.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Define.Enum;

    public class ParameterSettingTextEditHex4 : VM_ParameterSetting
    {
        readonly IParameterInfo _parameter;
        /// <summary>
        /// Prefix added only for display. Stored values do not carry it.
        /// </summary>
        readonly string hexTag = "0x";

        public ParameterSettingTextEditHex4(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextBox;
            FieldType = FieldType.ParameterSetting_TextBox_Hex;
            // Allows an optional 0x or 0X prefix followed by hex digits, for example "0x1A2B" or
            // "ff".
            EditMask = @"(0x|0X)?[0-9a-fA-F]+";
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
                // For example a stored "00FF" is shown as "0x00FF".
                return hexTag + DdfParameterValue.GetValue();
            }
            set
            {
                string value1 = DdfParameterValue.GetValue();
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return;
                }

                bool result = true;
                // Only these four integer types are accepted; for any other type the setter
                // returns without a message.
                if ((Type == "s16" || Type == "u16" || Type == "s32" || Type == "u32"))
                {
                    if (result)
                    {
                        // The text is passed exactly as typed, including any 0x prefix the mask
                        // allows, so the parameter value object decides how to read it.
                        result = DdfParameterValue.SetValue(value.ToString());
                    }
                }
                else
                {
                    return;
                }
                if (!result)
                {
                    // With range checking off, the message shows data type limits instead of the
                    // "0x"-prefixed Min and Max.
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
            // Default, Minimum and Maximum all get the same prefix, so the error dialog shows
            // limits in the same style as the value.
            get { return hexTag + DdfParameterValue.Default; }
        }

        public override string Minimum
        {
            get { return hexTag + DdfParameterValue.Min; }
        }

        public override string Maximum
        {
            get { return hexTag + DdfParameterValue.Max; }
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
        /// Checks without writing and without a dialog, and returns false for blank text or
        /// unsupported types.
        /// </summary>
        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            bool result = true;
            if ((Type == "s16" || Type == "u16" || Type == "s32" || Type == "u32"))
            {
                if (result)
                {
                    return DdfParameterValue.ValidateValue(value.ToString());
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
            string value1 = DdfParameterValue.GetValue();
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }
            bool result = true;
            if ((Type == "s16" || Type == "u16" || Type == "s32" || Type == "u32"))
            {
                if (result)
                {
                    // The same check as Validate, followed by a dialog when it fails.
                    result = DdfParameterValue.ValidateValue(value.ToString());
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
            return result;
        }

        #endregion Validate
    }
}
