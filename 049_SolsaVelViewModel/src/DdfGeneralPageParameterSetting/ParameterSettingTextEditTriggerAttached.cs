/*
 * Shows the attachment choice of a trigger as read-only text. The choice is read from the packed
 * trigger configuration stored in the parameter whose Id is two below this one. The configuration
 * is unpacked from hex into AH5x0TriggerConfigurationInfo, and its two attachment flags select a
 * name from the combo list. If the lookup or unpacking fails, this parameter is reset to its
 * default, the error is logged, and the default name is returned.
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

    public class ParameterSettingTextEditTriggerAttached : VM_ParameterSetting
    {
        readonly IParameterInfo _parameter;
        /// <summary>
        /// All parameter values of the device, searched to find the trigger configuration this
        /// field depends on.
        /// </summary>
        readonly IEnumerable<IDdfParameterValue> _ddfParameterValueList;
        public ParameterSettingTextEditTriggerAttached(IEnumerable<IDdfParameterValue> ddfParameterValueList, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            _ddfParameterValueList = ddfParameterValueList;
            ControlType = ControlType.ReadOnlyTextBox;
            FieldType = FieldType.ParameterSetting_TextBox_TriggerAttached;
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
                    // The configuration lives two Ids below, for example Id 52 reads Param_N 50.
                    // If no entry matches, the null result throws on the next line and falls into
                    // the catch.
                    IDdfParameterValue ddfParameterValue = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == (_parameter.Id - 2));
                    AH5x0TriggerConfigurationInfo aH5x0TriggerConfigurationInfo = new AH5x0TriggerConfigurationInfo();
                    aH5x0TriggerConfigurationInfo.Unpack(ddfParameterValue.GetValue().ConvertHexStringToBytes());

                    // Flags (0,0) map to position 0, (0,1) to position 1, (1,0) to position 2, and
                    // any other combination falls back to position 0.
                    if (aH5x0TriggerConfigurationInfo.Attachment_1 == 0 && aH5x0TriggerConfigurationInfo.Attachment_2 == 0)
                    {
                        return DisplayValues[0];
                    }
                    else if (aH5x0TriggerConfigurationInfo.Attachment_1 == 0 && aH5x0TriggerConfigurationInfo.Attachment_2 == 1)
                    {
                        return DisplayValues[1];
                    }
                    else if (aH5x0TriggerConfigurationInfo.Attachment_1 == 1 && aH5x0TriggerConfigurationInfo.Attachment_2 == 0)
                    {
                        return DisplayValues[2];
                    }
                    else
                    {
                        return DisplayValues[0];
                    }





                }
                catch (Exception ee)
                {
                    // Any failure, such as a missing entry, bad hex or a list shorter than three
                    // names, overwrites this parameter with its default before returning.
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
                // The default hex is converted to a number and matched against each combo entry's
                // Index text. For example "0005" gives "5".
                IComboPar comboPar = _parameter.ComboParList.FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                if (comboPar == null)
                {
                    // With no matching Index, the number itself is used as the list position.
                    return DisplayValues[_parameter.Default.ConvertHexStringToInt32()];
                }
                else
                {
                    // With a match, the entry's position is used, for example Index values "0",
                    // "2", "5" and default "0005" give position 2.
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
