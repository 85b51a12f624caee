/*
 * Holds the end value of a remote-run pair as a read-only grid field. Its SetValue setter and
 * Validate both parse dotted text with IpAddressStringToUint and work on the eight-digit
 * hexadecimal form. The setter stores that form, while Validate only checks it with ValidateValue.
 * The class overrides Validate but not ValidateWithWarning, and it sets no edit mask.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using System;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditRemoteRunEnd : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;

        public ParameterSettingTextEditRemoteRunEnd(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.ReadOnly;
            this.FieldType = Define.Enum.FieldType.RemoteRunEnd;
        }

        public override string Name => this._parameter.Name;

        public override object SetValue
        {
            get => this.DdfParameterValue.GetValue();
            set
            {
                // Empty or whitespace text is dropped without a message. Exceptions from
                // conversion or storage are caught below and also leave no message.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;

                try
                {
                    uint u = value.ToString().IpAddressStringToUint();

                    // On refusal, the warning shows the data-type limits when DoNotCheckRange is
                    // set, and Minimum and Maximum otherwise.
                    if (this.DdfParameterValue.SetValue(u.ToString("X8")) == false)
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
                catch (Exception ex)
                {

                }
            }
        }

        public override string Unit => this._parameter.UnitName;

        public override object Default => this.DdfParameterValue.Default;

        public override string Minimum => this.DdfParameterValue.Min;

        public override string Maximum => this.DdfParameterValue.Max;

        public override int ParamN => this._parameter.Id;

        public override string Type => this._parameter.Type;

        /// <summary>
        /// Returns false for blank text and for any exception instead of throwing, so callers
        /// always get a plain true or false.
        /// </summary>
        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;

            try
            {
                uint u = value.ToString().IpAddressStringToUint();
                return this.DdfParameterValue.ValidateValue(u.ToString("X8"));
            }
            catch
            {
                return false;
            }
        }
    }
}
