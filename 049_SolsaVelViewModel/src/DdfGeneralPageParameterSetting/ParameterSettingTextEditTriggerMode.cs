/*
 * Shows the mode of a trigger as read-only text. The mode is read from the packed trigger
 * configuration stored in the parameter whose Id is one below this one. The configuration is
 * unpacked from hex into AH5x0TriggerConfigurationInfo, and the first Mode byte selects a name
 * from the combo list. If the lookup or unpacking fails, this parameter is reset to its default,
 * the error is logged, and the default name is returned.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ParameterSettingTextEditTriggerMode : VM_ParameterSetting
    {
        readonly IParameterInfo _parameter;
        readonly IEnumerable<IDdfParameterValue> _ddfParameterValueList;
        public ParameterSettingTextEditTriggerMode(IEnumerable<IDdfParameterValue> ddfParameterValueList, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            _ddfParameterValueList = ddfParameterValueList;
            ControlType = ControlType.ReadOnlyTextBox;
            FieldType = FieldType.ParameterSetting_TextBox_TriggerMode;
            // The names come from the parameter's combo list in order, so DisplayValues positions
            // match ComboParList positions.
            DisplayValues = _parameter.ComboParList.Select(x => x.Name).ToList();
        }

        #region Static Member

        public override string Name
        {
            get { return _parameter.Name; }
        }

        #endregion Static Member

        #region Setting Value

        public override object SetValue
        {
            get
            {
                try
                {
                    // The configuration lives one Id below, for example Id 51 reads Param_N 50. A
                    // missing entry throws on the next line and falls into the catch.
                    IDdfParameterValue ddfParameterValue = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == (_parameter.Id - 1));
                    AH5x0TriggerConfigurationInfo aH5x0TriggerConfigurationInfo = new AH5x0TriggerConfigurationInfo();
                    aH5x0TriggerConfigurationInfo.Unpack(ddfParameterValue.GetValue().ConvertHexStringToBytes());
                    // The first Mode byte is used directly as the list position, for example 3
                    // gives the fourth name. A byte beyond the list also ends in the catch.
                    return DisplayValues[aH5x0TriggerConfigurationInfo.Mode[0]];
                }
                catch (Exception ee)
                {
                    // Overwrites this parameter with its default before returning the default
                    // name.
                    DdfParameterValue.SetValue(_parameter.Default);
                    Log.Write(Level.Dump, "An unexpected error occurred for Param:" + this.ParamN.ToString() + " " + ee.Message);
                    return Default;
                }
            }
        }


        #endregion Setting Value

        #region Dynamic Member



        public override object Default
        {
            get
            {
                // Looks up the combo entry whose Index text equals the default's numeric value,
                // for example "0002" looks for "2".
                IComboPar comboPar = _parameter.ComboParList.FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                if (comboPar == null)
                {
                    // With no matching Index, the number itself is used as the list position.
                    return DisplayValues[_parameter.Default.ConvertHexStringToInt32()];
                }
                else
                {
                    return DisplayValues[_parameter.ComboParList.IndexOf(comboPar)];
                }
            }
        }

        public override string Minimum
        {
            get { return @"-"; }
        }

        public override string Maximum
        {
            get { return @"-"; }
        }


        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        #endregion Dynamic Member

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Always false, so the read-only field never accepts typed input.
            return false;
        }

        #endregion Validate
    }
}
