/*
 * Edits a MAC address parameter as a text field. The input mask accepts six colon-separated hex
 * pairs. The setter and both validators strip the colons and hand the bare string to the DDF
 * parameter value. When a store or a validation-with-warning fails, an out-of-range dialog opens.
 * Its bounds come either from GetDataTypeMinMax or from the fixed colon-form strings, and
 * DoNotCheckRange decides which. Name, unit, id and type are read from the parameter description
 * captured at construction.
 */
namespace SolsaVel.ViewModel
{
    #region using directives

    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Language;

    using System;

    #endregion using directives

    public class ParameterSettingTextEditMac : VM_ParameterSetting
    {
        /// <summary>
        /// Parameter description taken from the DDF value once, in the constructor; Name, Unit,
        /// ParamN and Type all read from it.
        /// </summary>
        private readonly IParameterInfo _parameter;
        
        public ParameterSettingTextEditMac(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.MAC;
            // Each group must be exactly two hex digits in either case, so "00:1a:2B:3c:4D:5e"
            // fits, while a one-digit group or a dash separator does not.
            EditMask = @"([0-9A-Fa-f]{2}):([0-9A-Fa-f]{2}):([0-9A-Fa-f]{2}):([0-9A-Fa-f]{2}):([0-9A-Fa-f]{2}):([0-9A-Fa-f]{2})";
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
                // Returns the value in the form DdfParameterValue holds it, so the display is not
                // rebuilt from the colon form typed in.
                return DdfParameterValue.GetValue();
            }
            set
            {
                // Blank input is ignored: the previous value stays and no dialog is shown.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                    return;
                try
                {
                    // Example: "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E", the same form Validate
                    // and ValidateWithWarning pass on.
                    string valueWithoutColons = value.ToString().Replace(":", string.Empty);
                    // SetValue reports a rejected value by returning false rather than throwing,
                    // and that false is what opens the dialog.
                    if (!DdfParameterValue.SetValue(valueWithoutColons) )
                    {
                        // With DoNotCheckRange set, the dialog shows the bounds of the underlying
                        // data type instead of the MAC display bounds.
                        if (DoNotCheckRange)
                        {
                            string minDisplay;
                            string maxDisplay;
                            GetDataTypeMinMax(out minDisplay, out maxDisplay);
                            MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), minDisplay, maxDisplay);
                        }
                        else 
                        {
                            // Shows the fixed display bounds from Minimum and Maximum.
                            MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                        }
                    }
                        
                }
                catch 
                {
                    // Any exception raised while stripping, storing or showing the dialog is
                    // swallowed, so the caller gets no message and no error.
                    return;
                }
            }
        }

        public override string Unit
        {
            get
            {
                return _parameter.UnitName;
            }
        }

        public override object Default
        {
            get
            {
                // A null, empty or whitespace default is reported as an empty string, so the UI
                // never receives null here.
                if (string.IsNullOrWhiteSpace(DdfParameterValue.Default))
                    return string.Empty;
                return DdfParameterValue.Default;
            }
        }

        public override string Minimum
        {
            get
            {
                // Display text only; input is checked by DdfParameterValue, not against this
                // string.
                return "00:00:00:00:00:00";
            }
        }

        public override string Maximum
        {
            get
            {
                return "FF:FF:FF:FF:FF:FF";
            }
        }

        public override int ParamN
        {
            get
            {
                return _parameter.Id;
            }
        }

        public override string Type
        {
            get { return _parameter.Type; }
        }

        
        public override bool Validate(object value)
        {
            // Blank input is invalid before DdfParameterValue is consulted.
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;
            try
            {
                string valueWithoutColons = value.ToString().Replace(":",string.Empty);
                // Strips colons exactly as the setter does, so a value that validates is the same
                // one the setter would store.
                bool isValid = DdfParameterValue.ValidateValue(valueWithoutColons);
                return isValid;
            }
            catch
            {
                // An exception during validation counts as invalid.
                return false;
            }
        }

        public override bool ValidateWithWarning(object value)
        {
            // Blank input fails without a dialog; only a non-blank rejected value produces the
            // warning.
            if (string.IsNullOrWhiteSpace(value.ToString()))
                return false;
            try
            {
                string valueWithoutColons = value.ToString().Replace(":", string.Empty);
                bool isValid = DdfParameterValue.ValidateValue(valueWithoutColons);
                if (!isValid)
                {
                    if (DoNotCheckRange)
                    {
                        string minDisplay;
                        string maxDisplay;
                        GetDataTypeMinMax(out minDisplay, out maxDisplay);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), minDisplay, maxDisplay);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                    }
                    // Returns false after the dialog, so the final return only runs when isValid
                    // is true.
                    return false;
                }
                return isValid;
            }
            catch
            {
                return false;
            }
        }
    }
}
