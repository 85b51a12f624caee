/*
 * Shows a device parameter as a button-edit row whose values are address text from
 * DdfMappingTable's Register lookup. The constructor resolves the device type once, from the
 * product device type and the module's hex code. SetValue and Default decode hex strings and map
 * them through GetRegister. The button opens Form_WordValue with this parameter and the two whose
 * Param_N follow it, so this edit spans three consecutive parameters.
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
    public class ParameterSettingButtonEditWordAddress : VM_ParameterSetting
    {
        /// <summary>
        /// No module gives a default device type and an inert edit button.
        /// </summary>
        public ParameterSettingButtonEditWordAddress(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        public ParameterSettingButtonEditWordAddress(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            if (moduleBase != null)
            {
                // The module code is read as bare hex into a ushort, so "2F" gives 47. Text that
                // is not hex, or that is over FFFF, throws before any field after this line is
                // set.
                _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber));
            }
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ButtonEdit;
            FieldType = FieldType.ParameterWordAddress;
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
                // The raw value is decoded and mapped again on every read, so it always reflects
                // the current DdfParameterValue.Value.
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
        /// Returns false for every value; the argument is ignored.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            // Skips the dialog when there is no module, since the parameter list is reached
            // through it.
            if (_moduleBase == null)
                return;

            IDdfParameterValue ddfParameterValueSelf = DdfParameterValue;
            // The two followers are found by Param_N equal to Id plus one and Id plus two, so Id
            // 30 finds 31 and 32.
            IDdfParameterValue ddfParameterValueNext = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 1));
            // Either lookup can return null on its own, for example when only Id plus one exists.
            // The form then gets a null in that slot.
            IDdfParameterValue ddfParameterValueNext2 = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (ParamN + 2));

            Form_WordValue form_Wordvalue = new Form_WordValue(_moduleBase, ddfParameterValueSelf, ddfParameterValueNext, ddfParameterValueNext2);
            form_Wordvalue.ShowDialog();
        }
    }
}
