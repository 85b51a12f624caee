/*
 * Presents one enumerated device parameter as a combo box: the user picks an option by name, and
 * the stored value is kept as a four-digit hex string. SetValue, Validate and ValidateWithWarning
 * turn a chosen name into that hex value, using the option's Index when it has one and otherwise
 * its list position. GetComboPar does the reverse, turning a stored hex value back into an option.
 * When a module is supplied, DisplayValues hides options already claimed by other enum parameters
 * in the same item group, so one choice cannot be repeated across them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingComboboxNoRepeat : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        private readonly ModuleBase _moduleBase;

        /// <summary>
        /// Without a module, DisplayValues skips the cross-parameter filtering and offers every
        /// option.
        /// </summary>
        public ParameterSettingComboboxNoRepeat(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {

        }

        public ParameterSettingComboboxNoRepeat(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.ComboBox;
            FieldType = FieldType.Enum;
        }

        public override string Name
        {
            get { return _parameter.Name; }
        }

        public override object SetValue
        {
            get { return this.GetComboPar(_parameter, DdfParameterValue.Value).Name; }
            set
            {
                // First throws if no option has this name; if names repeat, the earliest match
                // wins.
                var para = _parameter.ComboParList.First(x => x.Name == value.ToString());
                if (string.IsNullOrWhiteSpace(para.Index))
                {
                    // With no Index, the option's position is encoded instead; for example, the
                    // third entry gives position 2, which becomes "0002".
                    DdfParameterValue.SetValue(_parameter.ComboParList.IndexOf(para).ToString("X4"));
                }
                else
                {
                    // A non-blank Index must parse as a decimal integer; for example, Index "12"
                    // is stored as "000C".
                    DdfParameterValue.SetValue(int.Parse(para.Index).ToString("X4"));
                }
            }
        }

        public override string Unit
        {
            get { return _parameter.UnitName; }
        }

        public override object Default
        {
            get
            {
                return GetComboPar(_parameter, _parameter.Default).Name;
            }
        }

        /// <summary>
        /// Enum options have no numeric range, so a dash is shown for both bounds.
        /// </summary>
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

        public override List<string> DisplayValues
        {
            get
            {
                var result = _parameter.ComboParList.Select(x => x.Name).Skip(1).ToList();
                // The remaining names are treated as two halves whose entries pair up by offset;
                // for example, 8 names give count 4, so index 1 pairs with index 5.
                int count = result.Count / 2;
                var parameterComboPar = GetComboPar(_parameter, DdfParameterValue.Value);

                if (_moduleBase != null)
                {
                    // Except leaves this parameter's own value out, so its current selection is
                    // never removed from its own list.
                    foreach (var parameterValue in _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Except(new IDdfParameterValue[] { DdfParameterValue }))
                    {
                        if (parameterValue.FieldType == FieldType.Enum)
                        {
                            var c = GetComboPar(parameterValue.Parameter, parameterValue.Value);
                            // Blank group numbers never match, and group numbers are compared as
                            // strings.
                            if (!string.IsNullOrWhiteSpace(c.ItemGrpNo) && (c.ItemGrpNo == parameterComboPar.ItemGrpNo))
                            {
                                // The other parameter's raw value is looked up in this parameter's
                                // option list, so the name removed here is this list's option at
                                // that value.
                                var unsuableName = GetComboPar(_parameter, parameterValue.Value).Name;
                                result.Remove(unsuableName);
                                // int.Parse throws if the group number is not a decimal integer.
                                if (int.Parse(c.ItemGrpNo) < 10)
                                {
                                    // The index is taken from the unfiltered list, because result
                                    // may already have lost entries.
                                    var index = _parameter.ComboParList.Select(x => x.Name).Skip(1).ToList().IndexOf(unsuableName);
                                    if (index >= 0)
                                    {
                                        //系統時脈1與2鎖死設定
                                        if (index >= count)
                                        {
                                            // For example, with count 4, index 5 removes its
                                            // partner at index 1.
                                            string name1 = _parameter.ComboParList.Select(x => x.Name).Skip(1).ElementAt(index - count);
                                            result.Remove(name1);
                                        }
                                        else
                                        {
                                            // For example, with count 4, index 1 removes its
                                            // partner at index 5.
                                            string name2 = _parameter.ComboParList.Select(x => x.Name).Skip(1).ElementAt(index + count);
                                            result.Remove(name2);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                result.Insert(0, _parameter.ComboParList.Select(x => x.Name).First());
                return result;
            }
        }

        public override string Type
        {
            get { return _parameter.Type; }
        }

        public override bool Validate(object value)
        {
            var para = _parameter.ComboParList.First(x => x.Name == value.ToString());
            if (string.IsNullOrWhiteSpace(para.Index))
            {
                return DdfParameterValue.ValidateValue(_parameter.ComboParList.IndexOf(para).ToString("X4"));
            }
            else
            {
                return DdfParameterValue.ValidateValue(int.Parse(para.Index).ToString("X4"));
            }
        }

        /// <summary>
        /// Runs the same conversion and check as Validate.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            var para = _parameter.ComboParList.First(x => x.Name == value.ToString());
            if (string.IsNullOrWhiteSpace(para.Index))
            {
                return DdfParameterValue.ValidateValue(_parameter.ComboParList.IndexOf(para).ToString("X4"));
            }
            else
            {
                return DdfParameterValue.ValidateValue(int.Parse(para.Index).ToString("X4"));
            }
        }

        private IComboPar GetComboPar(IParameterInfo parameter, string hexValue)
        {
            // The hex value is compared by its decimal form; for example, "000C" matches an option
            // whose Index is "12".
            var comboPar = parameter.ComboParList.FirstOrDefault(x =>
                x.Index == hexValue.ConvertHexStringToInt32().ToString());
            if (comboPar != null)
                return comboPar;
            // If no Index matches, the value is used as a list position, and ElementAt throws when
            // that position is past the end of the list.
            return parameter.ComboParList.ElementAt(hexValue.ConvertHexStringToInt32());
        }
    }
}
