/*
 * Shows a word trigger state as read-only text. The stored number is mapped to one of the display
 * names taken from the parameter's combo list. A number equal to an entry's Index selects that
 * entry's name. Otherwise the number is used as a position in the name list. A failed lookup in
 * the getter resets the stored value to its default, logs it, and returns the Default name.
 */
namespace SolsaVel.ViewModel
{
    using System;
    using System.Linq;
    
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Common.Logger;
    
    public class ParameterSettingTextEditWordTriggerState : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        
        public ParameterSettingTextEditWordTriggerState(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEditReadOnly;
            FieldType = FieldType.WordTriggerState;
            // Names keep the ComboParList order, which SetValue and Default rely on when they
            // index by list position.
            DisplayValues = _parameter.ComboParList.Select(x => x.Name).ToList();
        }

        public override string Name
        {
            get
            {
                return _parameter.Name;
            }
        }
        
        public override object SetValue
        {
            get
            {
                try
                {
                    // The stored value is converted with ConvertHexStringToInt32 and compared as a
                    // decimal string with each Index. For example, if it converts to 2 and the
                    // indexes are "0", "2", "5", the second entry matches and DisplayValues[1] is
                    // returned.
                    IComboPar match = _parameter.ComboParList.FirstOrDefault(x => x.Index == DdfParameterValue.Value.ConvertHexStringToInt32().ToString());
                    if (match == null)
                    {
                        // With no matching Index, the number is used directly as a list position;
                        // a number past the end throws and lands in the catch.
                        return DisplayValues[DdfParameterValue.Value.ConvertHexStringToInt32()];
                    }
                    return DisplayValues[_parameter.ComboParList.IndexOf(match)];
                }
                catch (Exception ex)
                {
                    // Reading this property can change the stored value, because a failed lookup
                    // resets the parameter to its default.
                    DdfParameterValue.SetDefaultValue();
                    Log.Write(Level.Error, $"An unexpected error occurred for Param:{ParamN} {ex.Message}");
                    // Default runs the same lookup on the description's default, so the same steps
                    // apply there.
                    return Default;
                }
            }
        }
        public override object Default
        {
            get 
            { 
                // There is no try here, so a bad description default throws out of this getter,
                // and out of the SetValue catch that calls it.
                IComboPar match = _parameter.ComboParList.FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                if (match == null)
                {
                    return DisplayValues[_parameter.Default.ConvertHexStringToInt32()];
                }
                return DisplayValues[_parameter.ComboParList.IndexOf(match)];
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

        public override bool ValidateWithWarning(object value)
        {
            // Always false, so ValidateWithWarning accepts nothing for this read-only field.
            return false;
        }
    }
}
