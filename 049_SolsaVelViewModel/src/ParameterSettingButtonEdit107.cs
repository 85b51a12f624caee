/*
 * Turns one device parameter into a button cell of the Editor_107 field type and, given a node and
 * a module, opens a modal Form_FieldType_107 on it. The editor also receives the parameters
 * numbered one and two above this one, taken from the module's parameter list. The parameter
 * description is captured once for Name and ParamN, while value, default and limits are re-read
 * from the DdfParameterValue on every access. Built through the single-argument constructor, the
 * cell has no node or module and the button does nothing.
 */
using System;
using System.Linq;

using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.Language;


using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEdit107 : VM_ParameterSetting
    {
        readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        readonly NodeInfoShell _nodeInfoShell;
        readonly ModuleBase _moduleBase;

        /// <summary>
        /// Leaves node and module null, which makes the click handler return early.
        /// </summary>
        public ParameterSettingButtonEdit107(IDdfParameterValue ddfParameterValue)
            : this(null, null, ddfParameterValue)
        { }

        public ParameterSettingButtonEdit107(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _nodeInfoShell = nodeInfoShell;
            _moduleBase = moduleBase;

            _parameter = ddfParameterValue.Parameter;

            ControlType = Define.Enum.ControlType.Button;
            FieldType = Define.Enum.FieldType.Editor_107;
        }

        public override string Name => _parameter.Name;

        public override object SetValue => DdfParameterValue.GetValue();

        public override object Default => DdfParameterValue.Default;

        public override string Minimum => DdfParameterValue.Min;

        public override string Maximum => DdfParameterValue.Max;

        public override int ParamN => _parameter.Id;

        /// <summary>
        /// Reports false for any input without looking at it.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, System.EventArgs e)
        {
            // The module's parameter list and the node are both required to build the editor, so a
            // missing one stops the click here.
            if (_moduleBase is null || _nodeInfoShell is null)
            {
                return;
            }

            IDdfParameterValue GetSender()
            {
                return DdfParameterValue;
            }

            // Looks up Param_N equal to ParamN + 1 in the module's list, e.g. 8 for a parameter
            // with Id 7, and returns null if there is none.
            IDdfParameterValue GetParam1()
            {
                return _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ParamN + 1);
            }

            // Looks up Param_N equal to ParamN + 2, 9 in the same example. A missing entry is
            // passed on as null.
            IDdfParameterValue GetParam2()
            {
                return _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ParamN + 2);
            }

            var form = new Form_FieldType_107(_nodeInfoShell, _moduleBase, GetSender(), GetParam1(), GetParam2());
            // Opens the editor modally and ignores its dialog result.
            form.ShowDialog();
        }
    }
}
