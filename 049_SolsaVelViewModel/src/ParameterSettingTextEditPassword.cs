/*
 * Stores a password typed as plain text in an encoded form. The text becomes ASCII bytes and is
 * then Base64-encoded. The Base64 string's ASCII bytes go through ByteArrayToHexString before
 * being stored or validated. The setter and both validators use the same three steps, so
 * validation judges exactly what would be stored. The getter returns the stored form unchanged, so
 * reading never gives back the typed text.
 */
namespace SolsaVel.ViewModel
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;

    using System;
    using System.Text;

    public class ParameterSettingTextEditPassword : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;

        public ParameterSettingTextEditPassword(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.PasswordInputField;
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
                // Returns the encoded stored value; nothing here decodes it.
                string pw = DdfParameterValue.GetValue();
                return pw;
            }
            set
            {
                string newValue;
                try
                {
                    // Example: "ab" gives bytes 0x61 0x62, and Base64 of these is "YWI=". ASCII
                    // encoding turns characters outside ASCII into '?', so those characters are
                    // lost before encoding.
                    string base64Encoded = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(value.ToString()));
                    // The Base64 text, for example "YWI=", is itself turned into ASCII bytes, and
                    // those bytes go to ByteArrayToHexString.
                    newValue = System.Text.Encoding.ASCII.GetBytes(base64Encoded.ToString()).ByteArrayToHexString();
                }
                catch (Exception)
                {
                    // A null value makes ToString throw. It is caught here, and an empty string is
                    // passed to SetValue instead, not the previous value.
                    newValue = string.Empty;
                }
                // The boolean result of SetValue is ignored, so a rejected value gives no dialog.
                DdfParameterValue.SetValue(newValue);
            }
        }
        public override object Default
        {
            // Always empty; no stored default is exposed.
            get { return string.Empty; }
        }
        public override string Minimum
        {
            // "-" placeholders stand in for bounds that do not apply to free text.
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

        public override bool Validate(object value)
        {
            string newValue;
            try
            {
                // Same encoding as the setter, including the empty-string fallback on failure.
                string base64Encoded = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(value.ToString()));
                newValue = System.Text.Encoding.ASCII.GetBytes(base64Encoded.ToString()).ByteArrayToHexString(); 
            }
            catch (Exception)
            {
                newValue = string.Empty;
            }
            
            return DdfParameterValue.ValidateValue(newValue);
        }

        /// <summary>
        /// Identical to Validate: it never shows a warning dialog.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            string newValue;
            try
            {
                string base64Encoded = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(value.ToString()));
                newValue = System.Text.Encoding.ASCII.GetBytes(base64Encoded.ToString()).ByteArrayToHexString();
            }
            catch (Exception)
            {
                newValue = string.Empty;
            }

            return DdfParameterValue.ValidateValue(newValue);
        }
    }
}
