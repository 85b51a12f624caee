/*
 * Shows a parameter as a button cell of the File field type. When its module carries an AsFFTP01
 * function card, clicking opens a modal Form_Certificate with that card's MQTT certification and
 * this parameter. Name and ParamN are read from the parameter description on every access. Default
 * is empty, and the limits show dashes because no range applies.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditFile : VM_ParameterSetting
    {
        private readonly ModuleBase _moduleBase;

        /// <summary>
        /// Without a module, the click handler returns before it reaches the function card.
        /// </summary>
        public ParameterSettingButtonEditFile(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        { }

        public ParameterSettingButtonEditFile(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;

            ControlType = Define.Enum.ControlType.Button;
            FieldType = Define.Enum.FieldType.File;
        }

        public override string Name => DdfParameterValue.Parameter.Name;

        public override object SetValue => DdfParameterValue.GetValue();

        public override object Default => string.Empty;

        public override string Minimum => "-";

        public override string Maximum => "-";

        public override int ParamN => DdfParameterValue.Parameter.Id;

        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, System.EventArgs e)
        {
            if (_moduleBase is null)
            {
                return;
            }

            // The type pattern fails for a null card as well as for any other type, and in both
            // cases no form opens.
            if (!(_moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01 is AsFFTP01 temp))
            {
                return;
            }

            // Only the MQTT certification of the card is passed on; the rest of its certification
            // information is not used here.
            var ClientCert = temp.CertificationInformation.MqttCertification;

            var form = new Form_Certificate(ClientCert, DdfParameterValue);
            form.ShowDialog();
        }
    }
}
