/*
 * Shows one bit of a packed parameter as a check-box row. Each instance wraps one IBitPar, and its
 * Id selects the bit slot within the shared DdfParameterValue. Reads and writes go through the
 * GetSetN and SetSetN methods keyed by that Id, and visibility, enablement and user comments are
 * keyed by the same Id. Only the bit with Id 0 may have a parameter mapping, and the cell colour
 * and editability of the MappingAddress column follow that rule.
 */
using System.Windows;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.ViewModel;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingCheckBoxBitPar : VM_ParameterSetting
    {
        public ParameterSettingCheckBoxBitPar(IBitPar parameter, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = parameter;
            ControlType = ControlType.CheckBox;
            FieldType = FieldType.ParameterCheck;
        }

        /// <summary>
        /// Derives this bit's mapping from the parameter-level mapping. The offset comes from
        /// GetSetNOffset for this Id and the length from the bit's Size.
        /// </summary>
        public override IParameterDeviceMappingInformation MappingAddress
        {
            get
            {
                // When the whole parameter has no mapping, no bit has one either.
                if (base.MappingAddress == null)
                    return null;

                uint offset = DdfParameterValue.GetSetNOffset((int)_parameter.Id);
                return new ParameterDeviceMappingInformation(base.MappingAddress, offset, (uint)_parameter.Size);
            }
        }

        private readonly IBitPar _parameter;

        public override string Name
        {
            get { return _parameter.Name; }
        }

        public override string LabelName
        {
            get { return _parameter.LabelName; }
        }

        public override object SetValue
        {
            get
            {
                // The slot's hex text is decoded and any positive number counts as checked. So
                // "0x0001" reads true, while "0x0000" or a negative value reads false.
                return DdfParameterValue.GetSetNValue((int)_parameter.Id).ConvertHexStringToInt32() > 0;
            }
            set
            {
                // Compares against the exact text "True", which is what a boxed bool true gives. A
                // string "true" in lower case counts as unchecked, and a null value throws. Only
                // 0x0001 or 0x0000 is ever written.
                if (value.ToString() == "True")
                    DdfParameterValue.SetSetNValue((int)_parameter.Id, "0x0001");
                else
                    DdfParameterValue.SetSetNValue((int)_parameter.Id, "0x0000");
            }
        }

        public override string Unit
        {
            get { return string.Empty; }
        }

        public override object Default
        {
            // Uses the same positive-means-checked rule as SetValue, applied to the bit's own
            // default.
            get { return _parameter.Default.ConvertHexStringToInt32() > 0; }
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
            // Returns the enclosing parameter's number, so every bit row of one parameter reports
            // the same ParamN.
            get { return (int)DdfParameterValue.Param_N; }
        }

        public override bool Visible
        {
            get { return DdfParameterValue.IsSetNVisible((int)_parameter.Id); }
        }

        public override bool IsEnabled
        {
            get { return DdfParameterValue.IsSetNEnable((int)_parameter.Id); }
        }

        public override string UserComment
        {
            get
            {
                // Comments are stored per bit, indexed by Id in the shared UserComments
                // collection.
                return DdfParameterValue.UserComments[(int)_parameter.Id];
            }
            set
            {
                DdfParameterValue.UserComments[(int)_parameter.Id] = value;
                // Raised by hand because the comment lives in DdfParameterValue, not in a field of
                // this class.
                OnPropertyChanged(nameof(UserComment));
            }
        }

        public override bool CanSetParameterMapping
        {
            // Only Id 0 qualifies; every later bit shares the mapping set on that first one.
            get { return _parameter.Id < 1; }
        }

        public override bool ValidateWithWarning(object value)
        {
            // Accepts every value without inspection.
            return true;
        }

        public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            // These colours are kept only for the MappingAddress column when the cell is editable.
            // Other columns return the base result straight away.
            CellForeColor foreColor = CellForeColor.Silver;
            CellBackColor backColor = CellBackColor.GrayishYellow;
            switch (columnFieldName)
            {
                case "MappingAddress":
                    // For whole-number ids, Id > 0 is the exact opposite of the Id < 1 test in
                    // IsCellEditable. The black-on-grey-yellow look therefore appears exactly
                    // where that method allows editing, and every other case gets a Normal
                    // background with silver text.
                    if (!IsEnabled || !moduleIsAbleToSetParamMapping || _parameter.Id > 0)
                        backColor = CellBackColor.Normal;
                    else
                        foreColor = CellForeColor.Black;
                    break;
                default:
                    return base.GetCellColor(columnFieldName, moduleIsAbleToSetParamMapping);
            }
            return (foreColor, backColor);
        }

        public override bool IsCellEditable(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            switch (columnFieldName)
            {
                case "MappingAddress":
                    // All three conditions must hold. A disabled bit, a module that cannot map
                    // parameters, or any Id of 1 or more makes the cell read-only.
                    return IsEnabled && moduleIsAbleToSetParamMapping && _parameter.Id < 1;
                default:
                    return base.IsCellEditable(columnFieldName, moduleIsAbleToSetParamMapping);
            }
        }
    }
}
