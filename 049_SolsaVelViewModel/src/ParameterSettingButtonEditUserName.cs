/*
 * Shows a user-name parameter as a button-edit row. Its value comes straight from
 * DdfParameterValue.GetValue, with no address mapping. Clicking the button opens
 * Form_AccountIdentification with this parameter and the one numbered right after it. Unlike the
 * address rows, no device type is resolved, so a module code is never parsed here.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditUserName : VM_ParameterSetting
    {
        /// <summary>
        /// Builds a row with no module. It still displays, but its edit button does nothing.
        /// </summary>
        public ParameterSettingButtonEditUserName(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        public ParameterSettingButtonEditUserName(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ButtonEdit;
            FieldType = FieldType.ParameterUserName;
        }
        private readonly IParameterInfo _parameter;
        private readonly ModuleBase _moduleBase;

        public override string Name
        {
            get { return _parameter.Name; }
        }

        public override object SetValue
        {
            get
            {
                // Passes through whatever GetValue returns; no hex decoding is done here.
                return DdfParameterValue.GetValue();
            }
        }

        public override object Default
        {
            get
            {
                // The default is an empty string regardless of the parameter definition's Default.
                return string.Empty;
            }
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
        /// Gives false for any value, which is not examined.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            // A null module means there is no parameter list to search, so the dialog is skipped.
            if (_moduleBase == null)
                return;

            IDdfParameterValue ddfParameterValueSelf = DdfParameterValue;
            // Pairs this parameter with the one whose Param_N is Id plus one, for example 21 for
            // Id 20. If it is absent, null goes to the form.
            IDdfParameterValue ddfParameterValueNext = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 1));

            Form_AccountIdentification form_AccountId = new Form_AccountIdentification(_moduleBase, ddfParameterValueSelf, ddfParameterValueNext);
            form_AccountId.ShowDialog();
        }
    }
}
