/*
 * Holds two IP-style parameters that form a begin and end pair. ParameterSettingTextEditIpEnd is
 * shown read-only. ParameterSettingTextEditIpBegin is shown as a button edit whose button opens a
 * dialog that receives both values. Both classes parse dotted text with IpAddressStringToUint,
 * store it in DdfParameterValue as eight hexadecimal digits, and share the same IP edit mask and
 * out-of-range warnings. Unlike the plain IP editor, they run no hardware-configuration checks;
 * the only limits applied are those that DdfParameterValue enforces.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using System;
using System.Linq;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditIpEnd : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;

        public ParameterSettingTextEditIpEnd(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._parameter = ddfParameterValue.Parameter;
            // The field is read-only in the grid, but the SetValue setter below still converts and
            // stores any value assigned to it from code.
            this.ControlType = Define.Enum.ControlType.ReadOnly;
            this.FieldType = Define.Enum.FieldType.IpEnd;
            this.EditMask = @"([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])((\.(([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])?)){0,3})";
        }

        public override string Name => this._parameter.Name;

        public override object SetValue
        {
            get => this.DdfParameterValue.GetValue();
            set
            {
                // Blank input is ignored without a message. Any exception from conversion or
                // storage is caught below, and nothing more happens.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;

                try
                {
                    uint u = value.ToString().IpAddressStringToUint();

                    // ToString("X8") pads to eight uppercase hex digits, so 255 is stored as
                    // "000000FF".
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

        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;

            try
            {
                uint u = value.ToString().IpAddressStringToUint();
                // ValidateValue checks the value without storing it. A false result shows the
                // range box and returns false, so reaching the final return means outcome is true.
                bool outcome = this.DdfParameterValue.ValidateValue(u.ToString("X8"));

                if (outcome == false)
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

                    return false;
                }

                return outcome;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }

    public class ParameterSettingTextEditIpBegin : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Every parameter of the same set. It is searched only when the button is clicked, to find
        /// the end value that pairs with this begin value.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IDdfParameterValue> _ddfParameterValueList;

        public ParameterSettingTextEditIpBegin(System.Collections.Generic.IEnumerable<IDdfParameterValue> ddfParameterValueList, IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._ddfParameterValueList = ddfParameterValueList;
            this._parameter = ddfParameterValue.Parameter;
            // ButtonEdit goes together with the ButtonEditSettingValue_Click override at the end
            // of this class.
            this.ControlType = Define.Enum.ControlType.ButtonEdit;
            this.FieldType = Define.Enum.FieldType.IpBegin;
            this.EditMask = @"([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])((\.(([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])?)){0,3})";
        }

        public override string Name => this._parameter.Name;

        public override object SetValue
        {
            get => this.DdfParameterValue.GetValue();
            set
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;

                try
                {
                    uint u = value.ToString().IpAddressStringToUint();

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

        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;

            try
            {
                uint u = value.ToString().IpAddressStringToUint();
                bool outcome = this.DdfParameterValue.ValidateValue(u.ToString("X8"));

                if (outcome == false)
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

                    return false;
                }

                return outcome;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The end value is the parameter whose Param_N is one more than this one's ParamN; for
        /// ParamN 30, the dialog receives parameter 31. FirstOrDefault yields null when the list
        /// has no such parameter, and that null is passed to the dialog unchanged. ShowDialog
        /// blocks until the dialog closes.
        /// </summary>
        internal override void ButtonEditSettingValue_Click(Object sender, EventArgs e)
        {
            var sourceIp = this.DdfParameterValue;
            var targetIp = this._ddfParameterValueList.FirstOrDefault(x => x.Param_N == this.ParamN + 1);

            Form_IpAddressBeginEnd form = new Form_IpAddressBeginEnd(sourceIp, targetIp);
            form.ShowDialog();
        }
    }
}
