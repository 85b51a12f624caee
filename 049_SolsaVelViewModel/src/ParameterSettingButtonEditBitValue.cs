/*
 * Shows a parameter whose stored value is a hexadecimal register number as the display address of
 * a coil register, and opens a modal Form_BitValue editor for it. The constructor resolves the
 * device type once, from the module's product device type and its PLC module code. SetValue and
 * Default both reuse that device type on each read. The click handler needs a module, because it
 * fetches the companion parameter numbered right after this one from the module's parameter list.
 */
using System;
using System.Globalization;
using System.Linq;

using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;

using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;


namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditBitValue : VM_ParameterSetting
    {
        /// <summary>
        /// Stays at its enum default when no module is given, and is then used as is by the
        /// register lookups below.
        /// </summary>
        readonly DeviceType _deviceType;
        readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        readonly ModuleBase _moduleBase;

        /// <summary>
        /// Passing no module leaves _deviceType unresolved and makes the click handler return at
        /// once.
        /// </summary>
        public ParameterSettingButtonEditBitValue(IDdfParameterValue ddfParameterValue)
           : this(null, ddfParameterValue)
        { }

        public ParameterSettingButtonEditBitValue(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
           : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;

            if (!(moduleBase is null))
            {
                // The module code text is parsed as hexadecimal, so "1A" gives 26. ushort.Parse
                // throws when the text is not hex or exceeds FFFF.
                _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber));
            }

            _parameter = ddfParameterValue.Parameter;

            ControlType = Define.Enum.ControlType.Button;
            FieldType = Define.Enum.FieldType.Editor_110;
        }

        public override string Name => _parameter.Name;

        /// <summary>
        /// Converts the stored hex text to a register number, looks it up as a coil for the
        /// resolved device type and returns the address in its display form.
        /// </summary>
        public override object SetValue => DdfMappingTable.GetRegister(_deviceType, RegisterClass.Coil, DdfParameterValue.Value.ConvertHexStringToUInt32()).GetShowAddress();

        /// <summary>
        /// Same lookup applied to the description's default text instead of the current value.
        /// </summary>
        public override object Default => DdfMappingTable.GetRegister(_deviceType, RegisterClass.Coil, _parameter.Default.ConvertHexStringToUInt32()).GetShowAddress();

        /// <summary>
        /// Both limits show a dash because no numeric range is given for an address.
        /// </summary>
        public override string Minimum => "-";

        public override string Maximum => "-";

        public override int ParamN => _parameter.Id;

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

            IDdfParameterValue GetSender()
            {
                return DdfParameterValue;
            }

            IDdfParameterValue GetIndex()
            {
                // Companion parameter whose Param_N is ParamN + 1, or null when the module's list
                // has no such entry.
                return _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ParamN + 1);
            }

            var form = new Form_BitValue(_moduleBase, GetSender(), GetIndex());
            form.ShowDialog();
        }
    }
}
