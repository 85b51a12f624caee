/*
 * Shows one device parameter as a button-edit grid row, with its values turned into address text
 * through DdfMappingTable's Coil lookup. The device type is resolved once in the constructor, from
 * the module's product device type and its hex module code. SetValue and Default pass that type,
 * RegisterClass.Coil and the hex-decoded raw value to GetRegister and show GetShowAddress. The
 * button opens Form_RtuBitValue with this parameter and the one numbered right after it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditRTUBitValueAddress : VM_ParameterSetting
    {
        /// <summary>
        /// With no module, _deviceType stays at its enum default and clicks are ignored.
        /// </summary>
        public ParameterSettingButtonEditRTUBitValueAddress(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        public ParameterSettingButtonEditRTUBitValueAddress(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            if (moduleBase != null)
            {
                // The module code must be bare hex that fits in a ushort, so "FF" gives 255. A 0x
                // prefix, a non-hex character or a value above FFFF throws a parse exception from
                // the constructor.
                _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber));
            }
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ButtonEdit;
            FieldType = FieldType.ParameterRTUBitValueAddress;
        }
        private readonly DeviceType _deviceType;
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
                // Uses the Coil class where the sibling address rows use Register, so the same raw
                // number can map to a different shown address.
                return DdfMappingTable.GetRegister(_deviceType, RegisterClass.Coil, DdfParameterValue.Value.ConvertHexStringToUInt32()).GetShowAddress();
            }
        }

        public override object Default
        {
            get
            {
                return DdfMappingTable.GetRegister(_deviceType, RegisterClass.Coil, _parameter.Default.ConvertHexStringToUInt32()).GetShowAddress();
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
        /// Always false, whatever value is passed in.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            if (_moduleBase == null)
                return;

            IDdfParameterValue ddfParameterValueSelf = DdfParameterValue;
            // The companion parameter is the one with Param_N equal to Id plus one, for example 13
            // for Id 12. It is null when no such entry is in the list.
            IDdfParameterValue ddfParameterValueNext = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 1));

            Form_RtuBitValue form_Rtu = new Form_RtuBitValue(_moduleBase, ddfParameterValueSelf, ddfParameterValueNext);
            form_Rtu.ShowDialog();
        }
    }
}
