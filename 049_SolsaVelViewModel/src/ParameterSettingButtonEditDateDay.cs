/*
 * Shows a parameter as a rolling-key cell of the DateDay field type. Name and number come from the
 * parameter description, while value, default and limits are read from the DdfParameterValue on
 * each access. The class does not override the value-button click, and ValidateWithWarning answers
 * false for every value.
 */
using System;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditDateDay : VM_ParameterSetting
    {
        readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;

        public ParameterSettingButtonEditDateDay(IDdfParameterValue ddfParameterValue)
        : base(ddfParameterValue)
        {

            _parameter = ddfParameterValue.Parameter;

            // Uses the RollingKey control rather than a button, unlike the other editors built
            // alongside it.
            ControlType = Define.Enum.ControlType.RollingKey;
            FieldType = Define.Enum.FieldType.DateDay;
        }

        public override string Name => _parameter.Name;

        public override object SetValue => DdfParameterValue.GetValue();

        public override object Default => DdfParameterValue.Default;

        public override string Minimum => DdfParameterValue.Min;

        public override string Maximum => DdfParameterValue.Max;

        public override int ParamN => _parameter.Id;

        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

    }
}
