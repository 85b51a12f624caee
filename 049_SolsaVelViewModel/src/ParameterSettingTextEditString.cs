/*
 * Edits a free-text string parameter and stores its text as encoded bytes passed through
 * ByteArrayToHexString. When a module is supplied and this parameter is the module's PLC label,
 * blank text is refused. The setter warns about a blank label, and Validate just returns false.
 * The one-argument constructor passes a null module, which turns the PLC-label check off.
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
    using Message = SolsaVel.Language.Message;
    using SolsaVel.Network.DeviceBase;

    using System;
    using System.Windows.Forms;

    #endregion using directives

    public class ParameterSettingTextEditString : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Null when built through the one-argument constructor; every PLC-label check tests it
        /// first.
        /// </summary>
        private readonly ModuleBase _moduleBase;

        /// <summary>
        /// Delegates with a null module, so blank input is only refused by whatever
        /// DdfParameterValue.ValidateValue itself decides.
        /// </summary>
        public ParameterSettingTextEditString(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        { 
        }
        
        public ParameterSettingTextEditString(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        { 
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.TextEdit_String;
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
            set
            {
                // Refuses blank input only when all three hold: a module is present, its PLC label
                // parameter number equals this parameter's Param_N, and the text is null-free but
                // whitespace or empty.
                if (_moduleBase != null && _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN() == DdfParameterValue.Param_N && string.IsNullOrWhiteSpace(value.ToString()))
                {
                    MyRestrictMessageBox.ShowDialog(Message.PlcLabelCannotEmpty,
                        Language.Common.Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                    // Returning leaves the stored label unchanged after the warning.
                    return;
                }
                // Encoding.Default depends on the runtime and system settings. It is the ANSI code
                // page on .NET Framework and UTF-8 on .NET Core, so non-ASCII text can yield
                // different bytes on different machines. "AB" gives 0x41 0x42 either way.
                string newValue = System.Text.Encoding.Default.GetBytes(value.ToString()).ByteArrayToHexString();
                // The result of SetValue is ignored, so a rejected string gives no dialog.
                DdfParameterValue.SetValue(newValue);
                
            }
        }
        public override string Unit
        {
            get { return string.Empty; }
        }
        public override object Default
        {
            get { return DdfParameterValue.Default; }
        }
        /// <summary>
        /// Placeholder bounds, since a string has no numeric range here.
        /// </summary>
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

        public override string Type
        {
            get { return _parameter.Type; }
        }

        public override bool Validate(object value)
        {
            // Same PLC-label test as the setter, but it fails silently with no dialog.
            if (_moduleBase != null && _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN() == DdfParameterValue.Param_N && string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }
            // Encodes exactly as the setter does, so validation checks the bytes that would be
            // stored.
            string newValue = System.Text.Encoding.Default.GetBytes(value.ToString()).ByteArrayToHexString();

            return DdfParameterValue.ValidateValue(newValue);
        }
    }
}
