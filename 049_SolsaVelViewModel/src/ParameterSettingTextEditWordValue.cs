/*
 * Shows a word value parameter as a read-only text field. The value and default are forwarded from
 * the DDF parameter value, and the bounds are "-" placeholders.
 */
namespace SolsaVel.ViewModel
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    
    public class ParameterSettingTextEditWordValue : VM_ParameterSetting
    {
        /// <summary>
        /// Description kept for Name and ParamN.
        /// </summary>
        private readonly IParameterInfo _parameter;
        
        public ParameterSettingTextEditWordValue(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            // Read-only control, and only a SetValue getter is provided.
            ControlType = ControlType.TextEditReadOnly;
            FieldType = FieldType.WordValue;
        }

        public override string Name
        {
            get
            {
                return _parameter.Name;
            }
        }
        
        public override object SetValue
        {
            get
            {
                return DdfParameterValue.GetValue();
            }
        }
        public override object Default
        {
            get { return DdfParameterValue.Default; }
        }
        public override string Minimum
        {
            // Fixed placeholders; the DDF value's Min and Max are not consulted.
            get { return "-"; }
        }
        public override string Maximum
        {
            get { return "-"; }
        }
        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        /// <summary>
        /// Always false, so no value passed to ValidateWithWarning is accepted.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }
    }
}
