/*
 * Shows a parameter as a button cell of the Editor_100 field type and, when both a node and a
 * module are present, opens a modal Form_FieldType_100 on it. The editor also gets the parameter
 * numbered one above this one, found in the module's parameter list. Name and ParamN come from the
 * captured description, while the other displayed values are read from the DdfParameterValue on
 * demand.
 */
using System;
using System.Linq;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditDAddress : VM_ParameterSetting
    {
        readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        readonly NodeInfoShell _nodeInfoShell;
        readonly ModuleBase _moduleBase;

        /// <summary>
        /// With no node or module, the cell still displays its values, but the button handler
        /// returns before opening anything.
        /// </summary>
        public ParameterSettingButtonEditDAddress(IDdfParameterValue ddfParameterValue)
            : this(null, null, ddfParameterValue)
        { }

        public ParameterSettingButtonEditDAddress(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _nodeInfoShell = nodeInfoShell;
            _moduleBase = moduleBase;

            _parameter = ddfParameterValue.Parameter;

            ControlType = Define.Enum.ControlType.Button;
            FieldType = Define.Enum.FieldType.Editor_100;
        }

        public override string Name => _parameter.Name;

        public override object SetValue => DdfParameterValue.GetValue();

        public override object Default => DdfParameterValue.Default;

        public override string Minimum => DdfParameterValue.Min;

        public override string Maximum => DdfParameterValue.Max;

        public override int ParamN => _parameter.Id;

        /// <summary>
        /// Returns false for every value and does not inspect it.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, System.EventArgs e)
        {
            // The lookup below reads from the module, and the form needs both objects, so either
            // one being null ends the click.
            if (_moduleBase is null || _nodeInfoShell is null)
            {
                return;
            }

            IDdfParameterValue GetSender()
            {
                return DdfParameterValue;
            }

            IDdfParameterValue GetIndex()
            {
                // For ParamN 20 this returns the entry with Param_N 21, or null if none exists;
                // the form receives the result unchanged.
                return _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ParamN + 1);
            }

            var form = new Form_FieldType_100(_nodeInfoShell, _moduleBase, GetSender(), GetIndex());
            form.ShowDialog();
        }
    }
}
