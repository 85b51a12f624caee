/*
 * Shows one bit-level time zone setting of a description-file parameter as a combo box of time
 * zone names. The stored setting is a hex index: SetValue and Default turn that index into a name
 * from DisplayValues, and writing or validating turns the chosen name back into its index as four
 * hex digits. DisplayValues is rebuilt from the current UI culture on every read, so reads, writes
 * and validation all use the same localized list. Visibility, enablement and storage all go
 * through DdfParameterValue, keyed by the bit parameter's Id.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class ParameterSettingComboParTimeZoneBitPar : VM_ParameterSetting
    {
        /// <summary>
        /// The bit parameter gives the Id used as the set-N key, plus the name, label and default
        /// hex index.
        /// </summary>
        readonly IBitPar _parameter;

        public ParameterSettingComboParTimeZoneBitPar(IBitPar parameter, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = parameter;
            ControlType = ControlType.ComboBox;
            FieldType = FieldType.ParameterSetting_ComboBoxEdit_TimeZone;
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
                // Parses the stored hex text as the list position, for example "000C" gives 12 and
                // so the thirteenth time zone name for the current culture.
                return DisplayValues[DdfParameterValue.GetSetNValue((int)_parameter.Id).ConvertHexStringToInt32()];
            }
            set
            {
                // IndexOf finds the chosen name in the current culture's list, and X4 pads the
                // position to four hex digits, for example position 12 is stored as "000C".
                DdfParameterValue.SetSetNValue((int)_parameter.Id, DisplayValues.IndexOf(value.ToString()).ToString("X4")); //組成設定資訊格式
            }
        }        

        #endregion Setting Value

        #region Dynamic Member

        public override string Unit //這邊的單位是為了顯示該bit表示第幾個時區 所以使用LabelName
        {
            get { return _parameter.LabelName; }
        }

        public override object Default
        {
            // The default is stored as a hex index too, so it is mapped through the same localized
            // list as the current value.
            get { return DisplayValues[_parameter.Default.ConvertHexStringToInt32()]; }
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

        public override List<string> DisplayValues
        {
            get
            {
                // Only "zh-TW" and "zh-CN" select the Chinese arrays; every other culture name,
                // including neutral ones such as "zh", falls back to the English array.
                string input = CultureInfo.CurrentUICulture.ToString();
                if (input.Equals("zh-TW"))
                {
                    return TimeZone.TimeZoneCHTArray.ToList();
                }
                else if (input.Equals("zh-CN"))
                {
                    return TimeZone.TimeZoneCHSArray.ToList();
                }
                else
                {
                    return TimeZone.TimeZoneENGArray.ToList();
                }
            }
        }

        #endregion Dynamic Member

        #region UI Control

        public override bool Visible
        {
            get { return DdfParameterValue.IsSetNVisible((int)_parameter.Id); }
        }

        public override bool IsEnabled
        {
            get { return DdfParameterValue.IsSetNEnable((int)_parameter.Id); }
        }

        #endregion UI Control

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Uses the same name-to-hex-index conversion as the setter, so validation checks the
            // exact text that would be stored.
            return DdfParameterValue.ValidateNValue((int)_parameter.Id, DisplayValues.IndexOf(value.ToString()).ToString("X4"));//組成設定資訊格式
        }

        #endregion Validate
    }
}
