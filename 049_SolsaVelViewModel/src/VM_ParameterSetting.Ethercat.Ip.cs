/*
 * Edits an IP address parameter as dotted text and stores it as an unsigned integer written as
 * eight hexadecimal digits. An instance may be built with a ModuleBase whose fieldbus hardware
 * configuration is an AhXxEn. In that case every entry also passes that object's checks in a fixed
 * order: first CanModify, then subnet-mask validity for parameters it marks as subnet masks, then
 * IsAddressConflict. Only after these checks is the value range-checked or stored through
 * DdfParameterValue. The SetValue setter and ValidateWithWarning show a warning box for the
 * failures they report, while Validate runs the same steps silently. Exceptions are caught, so on
 * a conversion error the setter stores nothing and the validators return false.
 */
using System;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditIp : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Null when the single-argument constructor is used, which turns off all the AhXxEn checks
        /// below.
        /// </summary>
        private readonly ModuleBase _moduleBase;

        public ParameterSettingTextEditIp(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.TextEdit;
            this.FieldType = Define.Enum.FieldType.Ip;
            // Accepts a first octet from 0 to 255, followed by up to three more dot-separated
            // parts whose digits are optional. Partial entries such as "192." or "192.168"
            // therefore still match while the user is typing.
            this.EditMask = @"([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])((\.(([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])?)){0,3})";
        }

        /// <summary>
        /// Use this overload to turn on the hardware-specific checks. It runs the other constructor
        /// first, so the mask and field type are set the same way.
        /// </summary>
        public ParameterSettingTextEditIp(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue) : this(ddfParameterValue)
        {
            this._moduleBase = moduleBase;
        }

        public override string Name => this._parameter.Name;

        public override object SetValue
        {
            get => this.DdfParameterValue.GetValue();
            set
            {
                // Blank or whitespace input is ignored; the stored value stays unchanged and no
                // message is shown.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;

                try
                {
                    // Conversion happens before any hardware check, so text on which
                    // IpAddressStringToUint throws goes straight to the catch block.
                    uint ipU = value.ToString().IpAddressStringToUint();

                    if (this._moduleBase != null)
                    {
                        // The as cast yields null for any other hardware configuration type, which
                        // skips these checks just as a missing module does.
                        var ahXxEn = this._moduleBase.FieldBus.HardwareConfiguration as AhXxEn;
                        if (ahXxEn != null)
                        {
                            // A parameter that the hardware configuration does not allow to change
                            // is left as it is, with no warning.
                            if (ahXxEn.CanModify(this.DdfParameterValue.Param_N) == false)
                                return;

                            MyResult result;
                            // The subnet-mask check applies only to parameters that IsSubnetMask
                            // reports, but the conflict check below runs for every parameter.
                            if (ahXxEn.IsSubnetMask(this.DdfParameterValue.Param_N))
                            {
                                result = ahXxEn.IsSubnetMaskValid(ipU, this.DdfParameterValue.Param_N);
                                if (result.Result == false)
                                {
                                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                    return;
                                }
                            }

                            result = ahXxEn.IsAddressConflict(ipU, this.DdfParameterValue.Param_N);
                            if (result.Result == false)
                            {
                                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                return;
                            }
                        }
                    }

                    // X8 formats the number as exactly eight uppercase hexadecimal digits padded
                    // with zeros, so every address is stored at the same width. When SetValue
                    // returns false, the range box shows the data-type limits if DoNotCheckRange
                    // is set, and Minimum and Maximum otherwise.
                    if (this.DdfParameterValue.SetValue(ipU.ToString("X8")) == false)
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
        /// Mirrors the SetValue setter step for step but stores nothing. It uses ValidateValue in
        /// place of SetValue and returns false at each point where the setter returns early. As in
        /// the setter, a CanModify refusal returns false without a message.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;

            try
            {
                uint ipU = value.ToString().IpAddressStringToUint();

                if (this._moduleBase != null)
                {
                    var ahXxEn = this._moduleBase.FieldBus.HardwareConfiguration as AhXxEn;
                    if (ahXxEn != null)
                    {
                        if (ahXxEn.CanModify(this.DdfParameterValue.Param_N) == false)
                            return false;

                        MyResult result;
                        if (ahXxEn.IsSubnetMask(this.DdfParameterValue.Param_N))
                        {
                            result = ahXxEn.IsSubnetMaskValid(ipU, this.DdfParameterValue.Param_N);
                            if (result.Result == false)
                            {
                                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }

                        result = ahXxEn.IsAddressConflict(ipU, this.DdfParameterValue.Param_N);
                        if (result.Result == false)
                        {
                            MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return false;
                        }
                    }
                }

                if(this.DdfParameterValue.ValidateValue(ipU.ToString("X8")) == false)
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
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The silent form of ValidateWithWarning: the same checks in the same order, returning
        /// false at the first failure without any dialog.
        /// </summary>
        public override bool Validate(object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;

            try
            {
                uint ipU = value.ToString().IpAddressStringToUint();

                if (this._moduleBase != null)
                {
                    var ahXxEn = this._moduleBase.FieldBus.HardwareConfiguration as AhXxEn;
                    if (ahXxEn != null)
                    {
                        if (ahXxEn.CanModify(this.DdfParameterValue.Param_N) == false)
                            return false;

                        if (ahXxEn.IsSubnetMask(this.DdfParameterValue.Param_N) && ahXxEn.IsSubnetMaskValid(ipU, this.DdfParameterValue.Param_N).Result == false)
                            return false;

                        if (ahXxEn.IsAddressConflict(ipU, this.DdfParameterValue.Param_N).Result == false)
                            return false;
                    }
                }

                return this.DdfParameterValue.ValidateValue(ipU.ToString("X8"));
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
