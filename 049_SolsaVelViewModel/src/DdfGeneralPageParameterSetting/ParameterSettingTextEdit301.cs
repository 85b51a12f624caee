/*
 * Shows a parameter value as plain read-only text. The value is read from DdfParameterValue, with
 * no setter. IsEnabled and ValidateWithWarning keep the field from ever being edited or accepted.
 * Minimum, Maximum and Default are fixed placeholders.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Define.Enum;

    public class ParameterSettingTextEdit301 : VM_ParameterSetting
    {
        public ParameterSettingTextEdit301(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            ControlType = ControlType.ReadOnlyTextBox;
            FieldType = FieldType.ParameterSetting_TextBox_Variable;
            // The mask accepts any text, since the field only displays the value.
            EditMask = @".*";
        }

        #region Static Member

        public override string Name
        {
            get { return DdfParameterValue.Parameter.Name; }
        }

        #endregion Static Member

        #region Setting Value

        public override object SetValue
        {
            get
            {
                return DdfParameterValue.GetValue();
            }
        }
       

        #endregion Setting Value

        #region Dynamic Member

       

        public override object Default
        {
            get { return string.Empty; }
        }

        public override string Minimum
        {
            get { return @"-"; }
        }

        public override string Maximum
        {
            get { return @"-"; }
        }


        public override int ParamN
        {
            get { return DdfParameterValue.Parameter.Id; }
        }

        #endregion Dynamic Member

        #region UI Control

        public override bool IsEnabled
        {
            // Fixed to false whatever the parameter value's own enable state is.
            get { return false; }
        }

        #endregion UI Control

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Always false, so no typed value is ever reported as valid.
            return false;
        }

        #endregion Validate
    }
}
