/*
 * Shows a time-zone parameter as a combo box whose entries come from a fixed array of time-zone
 * names chosen by the UI culture, and stores the chosen entry's position as four hex digits.
 * Reads, writes and validation all work with positions in DisplayValues, so the code relies on the
 * three language arrays listing the zones in the same order.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Protocol.HWCONFIG;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingComboParTimeZone: VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        public ParameterSettingComboParTimeZone(Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.ComboBox;
            this.FieldType = Define.Enum.FieldType.ComboParTimeZone;
        }

        public override string Name { get { return _parameter.Name; } }
        public override object SetValue
        {
            get
            {
                // The stored number indexes the language array directly, e.g. a value converting
                // to 3 shows the fourth name; a number past the end throws.
                return this.DisplayValues[DdfParameterValue.Value.ConvertHexStringToInt32()];
            }
            set
            {
                // Always four hex digits regardless of Type; a name missing from the current array
                // gives -1 from IndexOf.
                DdfParameterValue.SetValue(this.DisplayValues.IndexOf(value.ToString()).ToString("X4"));
            }
        }
        public override string Unit { get { return _parameter.UnitName; } }
        public override object Default
        {
            get
            {
                // When an item's Index matches the default number, that item's position in
                // ComboParList is used as a position in the language array, so both lists must be
                // in the same order; otherwise the default number itself is the position.
                IComboPar comboParIndex = this._parameter.ComboParList
                    .FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                if (comboParIndex == null)
                {
                    return this.DisplayValues[_parameter.Default.ConvertHexStringToInt32()];
                }
                else
                {
                    return this.DisplayValues[this._parameter.ComboParList.IndexOf(comboParIndex)];
                }

            }
        }
        public override string Minimum { get { return "-"; } }
        public override string Maximum { get { return "-"; } }
        public override int ParamN { get { return _parameter.Id; } }
        public override List<string> DisplayValues
        {
            get
            {
                string currentCulture = CultureInfo.CurrentUICulture.ToString();
                // Only the exact culture names zh-TW and zh-CN select the Chinese arrays; any
                // other culture, zh-HK included, gets the English names.
                if (currentCulture.Equals("zh-TW"))
                {
                    return Define.Protocol.HWCONFIG.TimeZone.TimeZoneCHTArray.ToList<string>();
                }
                else if (currentCulture.Equals("zh-CN"))
                {
                    return Define.Protocol.HWCONFIG.TimeZone.TimeZoneCHSArray.ToList<string>();
                }
                else
                {
                    return Define.Protocol.HWCONFIG.TimeZone.TimeZoneENGArray.ToList<string>();
                }
            }
        }
        public override string Type { get { return _parameter.Type; } }
        public override bool Validate(object value)
        {
            // Validate and ValidateWithWarning are identical: no dialogs, only the parameter's
            // range check on the hex position.
            return DdfParameterValue.ValidateValue(this.DisplayValues.IndexOf(value.ToString()).ToString("X4"));
        }

        public override bool ValidateWithWarning(object value)
        {
            return DdfParameterValue.ValidateValue(this.DisplayValues.IndexOf(value.ToString()).ToString("X4"));
        }
    }
}
