/*
 * Shows a latch device end address as a read-only value. SetValue has only a getter that returns
 * the stored DdfParameterValue value, and ValidateWithWarning returns false for every input.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditLatchDeviceEndAddress : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;

        public ParameterSettingTextEditLatchDeviceEndAddress(IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            this._parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.ReadOnly;
            this.FieldType = Define.Enum.FieldType.LatchDeviceEndAddress;
        }

        public override string Name => this._parameter.Name;

        /// <summary>
        /// An expression-bodied override with no setter, so this class defines no way to assign the
        /// value.
        /// </summary>
        public override object SetValue => this.DdfParameterValue.GetValue();

        public override object Default => this.DdfParameterValue.Default;

        public override string Minimum => this.DdfParameterValue.Min;

        public override string Maximum => this.DdfParameterValue.Max;

        public override int ParamN => this._parameter.Id;
        
        /// <summary>
        /// Returns false regardless of the value passed, so no entry is ever reported as valid.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }
    }
}
