/*
 * Displays a stored password-like value in a read-only field, giving the UI a SecureString rather
 * than plain text. Default is empty and the bounds are "-" placeholders.
 */
namespace SolsaVel.ViewModel
{
    #region using directives

    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    
    using System.Security;

    #endregion using directives

    public class ParameterSettingTextEditPasswordReadonly : VM_ParameterSetting
    {
        /// <summary>
        /// Description used for Name and ParamN.
        /// </summary>
        private readonly IParameterInfo _parameter;
        
        public ParameterSettingTextEditPasswordReadonly(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEditReadOnly;
            // Read-only control paired with the ActiveCodeInput field type.
            FieldType = FieldType.ActiveCodeInput;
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
                // The stored value is decoded with ConvertBase64ToString and wrapped with
                // ToSecureString. This runs on every read, and nothing is cached.
                SecureString password = DdfParameterValue.GetValue().ConvertBase64ToString().ToSecureString();
                return password;
            }
        }
        public override object Default
        {
            // Empty default, so the stored value is never exposed through Default.
            get { return string.Empty; }
        }
        public override string Minimum
        {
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
