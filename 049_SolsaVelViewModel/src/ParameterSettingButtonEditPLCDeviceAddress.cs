/*
 * Shows one device parameter as a button-edit grid row, with its current and default values turned
 * into address text through DdfMappingTable. The constructor resolves a device type once, from the
 * module's product device type and its hex module code. SetValue and Default each pass that device
 * type, the Register class and the hex-decoded raw value to GetRegister, then show the result's
 * GetShowAddress text. Clicking the button opens Form_PlcDevice with this parameter and the one
 * numbered right after it.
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
    public class ParameterSettingButtonEditPLCDeviceAddress : VM_ParameterSetting
    {
        /// <summary>
        /// Without a module no device type is resolved, so _deviceType keeps its enum default and
        /// the edit button does nothing.
        /// </summary>
        public ParameterSettingButtonEditPLCDeviceAddress(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        public ParameterSettingButtonEditPLCDeviceAddress(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            if (moduleBase != null)
            {
                // ushort.Parse with HexNumber reads the module code as bare hex with no 0x prefix,
                // so "1A" gives 26. A code above FFFF, or one with other characters, throws here
                // and the view model is never built.
                _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber));
            }
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ButtonEdit;
            FieldType = FieldType.ParameterPLCDeviceAddress;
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
                // The stored value is decoded from hex on every read, so later edits to
                // DdfParameterValue show up without rebuilding this object.
                return DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, DdfParameterValue.Value.ConvertHexStringToUInt32()).GetShowAddress();
            }
        }

        public override object Default
        {
            get
            {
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
        /// Returns false for any value; the argument is never inspected.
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
            // Looks for the parameter whose Param_N is one above this one's Id, so Id 40 finds 41.
            // If there is no such parameter, null is passed to the form.
            IDdfParameterValue ddfParameterValueNext = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 1));

            Form_PlcDevice form_Plc = new Form_PlcDevice(_moduleBase, ddfParameterValueSelf, ddfParameterValueNext);
            form_Plc.ShowDialog();
        }
    }
}
