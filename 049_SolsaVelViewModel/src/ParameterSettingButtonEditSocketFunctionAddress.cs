/*
 * Shows a device parameter as a button-edit row whose values are address text from
 * DdfMappingTable's Register lookup. The constructor fixes the device type once, from the module's
 * product device type and its hex module code. SetValue and Default decode their hex strings and
 * pass them to GetRegister with that type. The button opens Form_SocketFunction with this
 * parameter and the one whose Param_N comes right after it.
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
    public class ParameterSettingButtonEditSocketFunctionAddress : VM_ParameterSetting
    {
        /// <summary>
        /// Leaves _moduleBase null, so no device type is resolved and the button handler returns at
        /// once.
        /// </summary>
        public ParameterSettingButtonEditSocketFunctionAddress(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        public ParameterSettingButtonEditSocketFunctionAddress(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            if (moduleBase != null)
            {
                // The module code is parsed as bare hex into a ushort, so "0100" gives 256.
                // Anything non-hex, prefixed with 0x, or above FFFF throws while constructing.
                _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber));
            }
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ButtonEdit;
            FieldType = FieldType.ParameterSocketFunctionAddress;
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
                // Recomputed on each read from the live DdfParameterValue.Value rather than
                // cached.
                return DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, DdfParameterValue.Value.ConvertHexStringToUInt32()).GetShowAddress();
            }
        }

        public override object Default
        {
            get
            {
                // The default goes through the same lookup as the current value, so both columns
                // show comparable address text.
                return DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, _parameter.Default.ConvertHexStringToUInt32()).GetShowAddress();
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
        /// Reports false for every input without checking it.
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
            // Finds the entry whose Param_N is this Id plus one, so Id 7 finds 8. Null is handed
            // on if none matches.
            IDdfParameterValue ddfParameterValueNext = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 1));

            Form_SocketFunction form_Sockect = new Form_SocketFunction(_moduleBase, ddfParameterValueSelf, ddfParameterValueNext);
            form_Sockect.ShowDialog();
        }
    }
}
