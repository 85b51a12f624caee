/*
 * Edits a 32-bit floating point parameter through a text box. The constructor builds an edit mask
 * from the current culture's decimal separator. SetValue, Validate and ValidateWithWarning all
 * parse input with float.TryParse and hand the result to DdfParameterValue as the string from
 * ToIEEE754HexString. Every path acts only when the parameter's Type is "fl32": for any other type
 * the setter does nothing and both validators return false. Failures on the warning paths show an
 * out-of-range box, and DoNotCheckRange decides which limits it shows.
 */
using System.Globalization;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Common.CustomUI;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditFloat : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;

        public ParameterSettingTextEditFloat(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._parameter = ddfParameterValue.Parameter;
            this.ControlType = ControlType.TextEdit;
            this.FieldType = FieldType.Float;
            // Allows an optional minus sign, one or more digits, and optionally the culture's
            // separator followed by one to seven fraction digits. With "." as the separator,
            // "-12.5" matches and "1.12345678" does not. Using the same culture as float.TryParse
            // keeps the mask and the parser in agreement.
            this.EditMask = @"[-]?[0-9]+(\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"[0-9]{1,7})?";
        }

        public override string Name => this._parameter.Name;

        public override object SetValue
        {
            get => DdfParameterValue.GetValue();
            set
            {
                bool result = true;

                // Parameters of any type other than fl32 are skipped here without a message.
                if (Type != "fl32")
                    return;

                result = float.TryParse(value.ToString(), out float temp);
                
                if (result == true)
                    result = this.DdfParameterValue.SetValue(temp.ToIEEE754HexString());

                // A parse failure and a rejection by DdfParameterValue.SetValue both land here and
                // show the same box. With DoNotCheckRange set, the limits shown are the data
                // type's limits from GetDataTypeMinMax; otherwise they are the parameter's Minimum
                // and Maximum.
                if (result == false)
                {
                    if (this.DoNotCheckRange)
                    {
                        this.GetDataTypeMinMax(out string min, out string max);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), min, max);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), this.Minimum, this.Maximum);
                    }
                }
            }
        }

        public override string Unit => this._parameter.UnitName;

        public override object Default => this.DdfParameterValue.Default;

        public override string Minimum => this.DdfParameterValue.Min;

        public override string Maximum => this.DdfParameterValue.Max;

        public override int ParamN => this._parameter.Id;

        public override string Type => this._parameter.Type;

        protected override bool AutoComplete => false;
        
        protected override bool ShowPlaceHolders => false;

        /// <summary>
        /// A silent check with the same parse and ValidateValue steps as ValidateWithWarning, but
        /// it shows no dialog.
        /// </summary>
        public override bool Validate(object value)
        {
            if (Type == "fl32")
            {
                if (float.TryParse(value.ToString(), out float temp) == false)
                    return false;
                return DdfParameterValue.ValidateValue(temp.ToIEEE754HexString());
            }

            return false;
        }

        public override bool ValidateWithWarning(object value)
        {
            bool result = true;

            if (Type != "fl32")
                return false;

            result = float.TryParse(value.ToString(), out float temp);

            if (result == true)
                result = this.DdfParameterValue.ValidateValue(temp.ToIEEE754HexString());

            if (result == false)
            {
                if (this.DoNotCheckRange)
                {
                    this.GetDataTypeMinMax(out string min, out string max);
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), min, max);
                }
                else
                {
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), this.Minimum, this.Maximum);
                }
            }

            return result;
        }
    }
}
