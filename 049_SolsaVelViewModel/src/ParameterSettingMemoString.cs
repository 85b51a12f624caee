/*
 * Edits a free-text parameter through a memo control, storing the text as the hex form of its
 * bytes. The setter and both validators encode the text the same way, with Encoding.Default, while
 * reads return whatever DdfParameterValue.GetValue yields. The edit button opens a separate memo
 * dialog on the same parameter value.
 */
using SolsaVel.Common.Utility.Extension;
using DevExpress.XtraEditors;
using System;
using System.Text;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingMemoString : VM_ParameterSetting
    {
        private readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        public ParameterSettingMemoString(Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.MemoEdit;
            this.FieldType = Define.Enum.FieldType.MemoString;
        }

        public override string Name { get { return _parameter.Name; } }

        public override object SetValue
        {
            get
            {
                return DdfParameterValue.GetValue();
            }
            set
            {
                // Encoding.Default depends on the runtime and, on .NET Framework, on the system
                // code page, so non-ASCII text can give different bytes on different machines;
                // "AB" is bytes 0x41 0x42 either way.
                string patten = System.Text.Encoding.Default.GetBytes(value.ToString()).ByteArrayToHexString();
                DdfParameterValue.SetValue(patten);
            }
        }
        public override string Unit { get { return string.Empty; } }
        /// <summary>
        /// The default comes from the parameter value rather than from the description-file
        /// parameter.
        /// </summary>
        public override object Default { get { return DdfParameterValue.Default; } }
        public override string Minimum { get { return "-"; } }
        public override string Maximum { get { return "-"; } }
        public override int ParamN { get { return _parameter.Id; } }

        public override string Type { get { return _parameter.Type; } }
        public override bool Validate(object value)
        {
            string patten = System.Text.Encoding.Default.GetBytes(value.ToString()).ByteArrayToHexString();
            return DdfParameterValue.ValidateValue(patten);
        }

        public override bool ValidateWithWarning(object value)
        {
            string patten = System.Text.Encoding.Default.GetBytes(value.ToString()).ByteArrayToHexString();
            return DdfParameterValue.ValidateValue(patten);
        }

        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            // The dialog gets the parameter value object itself and runs modally, so any change it
            // makes is already in place when ShowDialog returns.
            Form_MemoValue form = new Form_MemoValue(DdfParameterValue);
            form.ShowDialog();
        }
    }
}
