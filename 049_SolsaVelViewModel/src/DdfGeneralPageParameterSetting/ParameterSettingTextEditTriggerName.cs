/*
 * Shows a trigger's name as a button edit that opens the trigger dialog. This parameter's own
 * value is unpacked as an AH5x0TriggerConfigurationInfo, and its name bytes are decoded for
 * display. Without a module the button does nothing, and typed input is never accepted.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using DevExpress.Utils;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
    using SolsaVel.Network.DeviceBase;
    using System;
    using System.Text;

    public class ParameterSettingTextEditTriggerName : VM_ParameterSetting
    {
        readonly IParameterInfo _parameter;
        readonly ModuleBase _moduleBase;
        /// <summary>
        /// Passes a null module, which makes the button click return at once.
        /// </summary>
        public ParameterSettingTextEditTriggerName(IDdfParameterValue ddfParameterValue) : this(null, ddfParameterValue)
        {

        }
        public ParameterSettingTextEditTriggerName(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.PopUp;
            FieldType = FieldType.ParameterSetting_ButtonEdit_TriggerName;
        }

        #region Static Member

        public override string Name
        {
            get { return _parameter.Name; }
        }

        #endregion Static Member

        #region Setting Value

        public override object SetValue
        {
            get
            {
                AH5x0TriggerConfigurationInfo dDDPDOLinkList = new AH5x0TriggerConfigurationInfo();
                // Unlike the mode and attachment fields, this reads the configuration from its own
                // parameter value.
                dDDPDOLinkList.Unpack(DdfParameterValue.GetValue().ConvertHexStringToBytes());
                // Decodes with the system default encoding and removes the trailing NUL padding,
                // for example the bytes for "T1" followed by two zero bytes give "T1".
                return Encoding.Default.GetString(dDDPDOLinkList.Name).TrimEnd('\0');
            }
        }

        #endregion Setting Value

        #region Dynamic Member


        public override object Default
        {
            get { return DdfParameterValue.Default; }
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
            get { return _parameter.Id; }
        }

        #endregion Dynamic Member

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Always false, so the name can only be changed through the trigger dialog.
            return false;
        }

        #endregion Validate
        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            // Form_Trigger needs the module, so without one no dialog is opened.
            if (_moduleBase == null)
            {
                return;
            }
            var ddfParameterValue = DdfParameterValue;
            Form_Trigger form_Trigger = new Form_Trigger(_moduleBase, ddfParameterValue);
            // Shown modally, so the click handler returns only after the dialog closes.
            form_Trigger.ShowDialog();
        }

    }
}
