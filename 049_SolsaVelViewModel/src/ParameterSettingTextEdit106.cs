/*
 * Shows a parameter of field type Ob32Ip as a read-only text field. SetValue has only a getter,
 * and ValidateWithWarning always returns false, so values entered through that path are refused.
 * Minimum, Maximum and Default come straight from the parameter value.
 */
namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEdit106 : VM_ParameterSetting
    {
        private readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        public ParameterSettingTextEdit106(Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            this.ControlType = SolsaVel.Define.Enum.ControlType.TextEdit;
            this.FieldType = SolsaVel.Define.Enum.FieldType.Ob32Ip;
        }

        public override string Name { get { return _parameter.Name; } }

        public override object SetValue
        {
            get
            {
                return DdfParameterValue.GetValue();
            }
        }
        public override object Default { get { return DdfParameterValue.Default; } }
        public override string Minimum { get { return DdfParameterValue.Min; } }
        public override string Maximum { get { return DdfParameterValue.Max; } }
        public override int ParamN { get { return _parameter.Id; } }
        public override bool ValidateWithWarning(object value)
        {
            // Rejects every value without looking at it.
            return false;
        }

    }
}
