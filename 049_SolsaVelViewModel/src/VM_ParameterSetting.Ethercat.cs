/*
 * Holds the begin value of a remote-run pair, shown as a button edit in the grid. Typed text
 * follows the same route as the end value: IpAddressStringToUint converts it, it is written as
 * eight hexadecimal digits, and it is stored or checked through DdfParameterValue. Blank text and
 * exceptions are rejected. The button opens Form_FieldType_RemoteRun with this value and with the
 * parameter whose number follows it, so the dialog receives both halves of the pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditRemoteRunBegin : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// All parameters of the same set, kept only to look up the paired end value when the
        /// button is clicked.
        /// </summary>
        private readonly IEnumerable<IDdfParameterValue> _ddfParameterValueList;

        public ParameterSettingTextEditRemoteRunBegin(IEnumerable<IDdfParameterValue> ddfParameterValueList, IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _ddfParameterValueList = ddfParameterValueList;
            this._parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.ButtonEdit;
            // Unlike the IP editors, this class assigns no EditMask.
            this.FieldType = Define.Enum.FieldType.RemoteRun;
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

        /// <summary>
        /// The target is the entry whose Param_N equals ParamN + 1; for example, 41 when this
        /// parameter is 40. If no such entry exists, FirstOrDefault gives null and the dialog is
        /// opened with that null. ShowDialog is modal, so the method returns only after the form
        /// closes.
        /// </summary>
        internal override void ButtonEditSettingValue_Click(Object sender, EventArgs e)
        {
            var sourceRemoteMaster = this.DdfParameterValue;
            var targetRemoteMaster = this._ddfParameterValueList.FirstOrDefault(x => x.Param_N == this.ParamN + 1);

            Form_FieldType_RemoteRun form = new Form_FieldType_RemoteRun(sourceRemoteMaster, targetRemoteMaster);
            form.ShowDialog();
        }
    }
}
