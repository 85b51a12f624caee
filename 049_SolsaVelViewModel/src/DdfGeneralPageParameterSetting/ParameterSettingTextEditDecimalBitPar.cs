/*
 * Edits one bit-level field of a description-file parameter as a decimal number in a text box. The
 * field is stored in DdfParameterValue as a hex string keyed by the bit parameter's Id. The getter
 * converts it to an int, and the setter and validator convert a typed int back to unpadded hex.
 * Text that does not parse as an int produces an out-of-range message. The limits come from the
 * bit parameter itself, or from the data type when DoNotCheckRange is set.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using DevExpress.XtraEditors;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;

    public class ParameterSettingTextEditDecimalBitPar : VM_ParameterSetting
    {
        /// <summary>
        /// Supplies the Id used as the set-N key, and the label, default and limits shown for this
        /// field.
        /// </summary>
        readonly IBitPar _parameter;

        public ParameterSettingTextEditDecimalBitPar(IBitPar parameter, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = parameter;
            this.ControlType = ControlType.TextBox;
            this.FieldType = FieldType.ParameterSetting_TextBox_Decimal;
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
                // Returns an int, not a string, for example stored "1F" reads as 31.
                return DdfParameterValue.GetSetNValue((int)_parameter.Id).ConvertHexStringToInt32();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    // Blank input is ignored without a message.
                    return;
                }
                int result;
                // Parsing uses int rules, so "3.5" and values beyond the Int32 range fail here and
                // are reported as out of range.
                if (int.TryParse(value.ToString(), out result))
                {
                    // X gives unpadded hex, for example 255 becomes "FF" and -1 becomes
                    // "FFFFFFFF".
                    DdfParameterValue.SetSetNValue((int)_parameter.Id, result.ToString("X")); //組成設定資訊格式
                }
                else
                {
                    // Parse failures are reported with the data type limits when range checking is
                    // off, and with the bit parameter's Min and Max otherwise.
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
            // Uses the bit's label text as the unit column.
            get { return _parameter.LabelName; }
        }

        public override object Default
        {
            // Default, Min and Max come from the bit parameter unchanged, unlike SetValue, which
            // is converted from hex.
            get { return _parameter.Default; }
        }

        public override string Minimum
        {
            get { return _parameter.Min; }
        }

        public override string Maximum
        {
            get { return _parameter.Max; }
        }

        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        #endregion Dynamic Member

        #region UI Control

        public override bool Visible
        {
            get { return DdfParameterValue.IsSetNVisible((int)_parameter.Id); }
        }

        public override bool IsEnabled
        {
            get { return DdfParameterValue.IsSetNEnable((int)_parameter.Id); }
        }

        #endregion UI Control

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Blank text is rejected silently, while the setter ignores it.
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }
            int result;
            if (int.TryParse(value.ToString(), out result))
            {
                // Uses the same unpadded hex form as the setter, so the check matches what would
                // be stored. No dialog is shown if this check fails.
                return DdfParameterValue.ValidateNValue((int)_parameter.Id, result.ToString("X"));
            }
            else
            {
                // Only a parse failure shows the dialog here.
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
        }

        #endregion Validate
    }
}
