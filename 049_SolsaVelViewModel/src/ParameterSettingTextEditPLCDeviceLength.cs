/*
 * Shows a PLC device length parameter as a read-only text field. Its value, default and bounds
 * come unchanged from the DDF parameter value.
 */
namespace SolsaVel.ViewModel
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Define.Enum;

    
    public class ParameterSettingTextEditPLCDeviceLength : VM_ParameterSetting
    {
        /// <summary>
        /// Description kept for Name and ParamN.
        /// </summary>
        private readonly IParameterInfo _parameter;
        
        public ParameterSettingTextEditPLCDeviceLength(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            // Read-only control, and this class overrides only the SetValue getter, adding no
            // write path of its own.
            ControlType = ControlType.TextEditReadOnly;
            FieldType = FieldType.PlcDeviceLength;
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
        /// <summary>
        /// Bounds come from the DDF value as strings, with no formatting applied here.
        /// </summary>
        public override string Minimum
        {
            get { return DdfParameterValue.Min; }
        }
        public override string Maximum
        {
            get { return DdfParameterValue.Max; }
        }
        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        /// <summary>
        /// Always false, so no value offered through ValidateWithWarning is ever accepted for this
        /// field.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }
    }
}
