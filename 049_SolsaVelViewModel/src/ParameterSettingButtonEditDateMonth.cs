/*
 * Shows a month parameter as a button cell and opens a modal Form_FieldType_Date on it, together
 * with the parameter numbered right after it. The companion is searched in the list given to the
 * constructor rather than in a module's list, so the caller decides which parameters can be
 * reached. The handler opens the form without any null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;
namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditDateMonth : VM_ParameterSetting
    {
        readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        /// <summary>
        /// Kept by reference and enumerated on each click. If it is null, FirstOrDefault throws
        /// ArgumentNullException when the button is pressed.
        /// </summary>
        readonly IEnumerable<IDdfParameterValue> _ddfParameterValueList;

        public ParameterSettingButtonEditDateMonth(IEnumerable<IDdfParameterValue> ddfParameterValueList, IDdfParameterValue ddfParameterValue)
        : base(ddfParameterValue)
        {
            _ddfParameterValueList = ddfParameterValueList;

            _parameter = ddfParameterValue.Parameter;

            ControlType = Define.Enum.ControlType.Button;
            FieldType = Define.Enum.FieldType.DateMonth;
        }

        public override string Name => _parameter.Name;

        public override object SetValue => DdfParameterValue.GetValue();

        public override object Default => DdfParameterValue.Default;

        public override string Minimum => DdfParameterValue.Min;

        public override string Maximum => DdfParameterValue.Max;

        public override int ParamN => _parameter.Id;

        /// <summary>
        /// Answers false for any value without checking it.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            return false;
        }

        internal override void ButtonEditSettingValue_Click(object sender, System.EventArgs e)
        {
            IDdfParameterValue GetSender()
            {
                return DdfParameterValue;
            }

            IDdfParameterValue GetIndex()
            {
                // Entry whose Param_N is one above this parameter's Id, for example 13 for Id 12.
                // When absent this is null, and the form receives that null.
                return _ddfParameterValueList.FirstOrDefault(x => x.Param_N == ParamN + 1);
            }

            var form = new Form_FieldType_Date(GetSender(), GetIndex());
            form.ShowDialog();
        }
    }
}
