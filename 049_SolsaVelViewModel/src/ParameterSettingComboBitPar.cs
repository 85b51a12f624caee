/*
 * Presents one bit field (a set-N entry) of a combo-type description parameter as a combo box. The
 * bit field's Id picks both the ComboSet, by ComboSetId, and the set-N slot in the parameter
 * value. Items translate between a shown name and a stored index, using the item's Index when it
 * has one and otherwise its position in the list. Writes store the index as four hex digits, after
 * a remote-run confirmation on AhCpu5x0Base hardware, and reads reverse this mapping, falling back
 * to the default on any error. Mapping address, visibility, enable state, group filtering of the
 * list and the mapping cell's colour and editability are also derived from the bit field.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.ViewModel;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingComboBitPar : VM_ParameterSetting
    {
        /// <summary>
        /// Builds the combo without a module, so the remote-run confirmation in SetValue never
        /// appears.
        /// </summary>
        public ParameterSettingComboBitPar(IBitPar parameter, IDdfParameterValue ddfParameterValue):this(null, parameter, ddfParameterValue)
        {
        }

        public ParameterSettingComboBitPar(ModuleBase moduleBase,IBitPar parameter, IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _parameter = parameter;
            ControlType = ControlType.ComboBox;
            FieldType = FieldType.ComboBitPar;
            _moduleBase = moduleBase;
        }

        /// <summary>
        /// Bit field definition; its Id keys the ComboSet lookup, the set-N slot, the group-number
        /// map and the mapping rules.
        /// </summary>
        private readonly IBitPar _parameter;
        private readonly ModuleBase _moduleBase;

        public override string Name => _parameter.Name;

        public override IParameterDeviceMappingInformation MappingAddress
        {
            get
            {
                // There is no mapping when the base has none; otherwise the base address is offset
                // by this bit's set-N offset and sized by the bit's Size.
                if (base.MappingAddress == null)
                {
                    return null;
                }

                uint setNOffset = DdfParameterValue.GetSetNOffset((int)_parameter.Id);

                return new ParameterDeviceMappingInformation(base.MappingAddress, setNOffset, (uint)_parameter.Size);

            }
        }

        public override object SetValue
        {
            get
            {
                try
                {
                    // If no ComboSet matches the bit Id, FirstOrDefault yields null and reading
                    // Items throws; the catch below handles it.
                    List<IItem> items = DdfParameterValue.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == _parameter.Id).Items;

                    // The stored hex text is turned into an int and then into decimal text before
                    // comparing with Item.Index, e.g. stored "000A" gives 10 and matches an item
                    // with Index "10".
                    IItem item = items.FirstOrDefault(x => x.Index == DdfParameterValue.GetSetNValue((int)_parameter.Id).ConvertHexStringToInt32().ToString());

                    if (item == null)
                    {
                        // With no Index match the number is used as a list position; an
                        // out-of-range position throws into the catch.
                        return items[DdfParameterValue.GetSetNValue((int)_parameter.Id).ConvertHexStringToInt32()].Name;
                    }
                    else
                    {
                        return item.Name;
                    }
                }
                catch (System.Exception ex)
                {
                    // On any failure the stored set-N value is reset to the bit's default and
                    // logged, and Default is returned.
                    DdfParameterValue.SetSetNValue((int)_parameter.Id, _parameter.Default);
                    Log.Write(Level.Error, "An unexpected error occurred for Param:" + ParamN + " " + ex.Message);
                    return Default;
                }
            }
            set
            {
                List<IItem> items = DdfParameterValue.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == _parameter.Id).Items;

                IItem item = items.FirstOrDefault(x => x.Name == value.ToString());

                int index;
                // Names map back through Index when the item has one; otherwise the name's
                // position in the list is used, and IndexOf returns -1 for a name not in the list.
                if (item == null || string.IsNullOrWhiteSpace(item.Index))
                {
                    index = items.Select(x => x.Name).ToList().IndexOf(value.ToString());
                }
                else
                {
                    index = int.Parse(item.Index);
                }

                if(_moduleBase != null)
                {
                    // Confirmation is asked only when the resolved index is 1 and the hardware
                    // marks this parameter and bit as remote-run; cancelling returns without
                    // storing.
                    if (_moduleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base v && v.CheckDdfRemoteRunParam(DdfParameterValue.Param_N, (uint)_parameter.Id) && (index == 1))
                    {
                        if (MyRestrictMessageBox.ShowDialog(Message.AreYouSureToStartAhRemoteRun, Language.Common.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) !=
                            DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                // Stored as four hex digits, e.g. index 10 becomes "000A".
                DdfParameterValue.SetSetNValue((int)_parameter.Id, index.ToString("X4"));
            }
        }

        public override object Default
        {
            get
            {
                List<IItem> items = DdfParameterValue.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == _parameter.Id).Items;

                // Same mapping as the SetValue getter, but with no catch, so a missing set or
                // out-of-range default throws here.
                IItem item = items.FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());

                if (item == null)
                {
                    return items[_parameter.Default.ConvertHexStringToInt32()].Name;
                }
                else
                {
                    return item.Name;
                }
            }
        }

        public override string Minimum => "-";
        public override string Maximum => "-";
        /// <summary>
        /// Reports the owning parameter's number, not the bit Id.
        /// </summary>
        public override int ParamN => (int)DdfParameterValue.Param_N;

        public override List<string> DisplayValues
        {
            get
            {
                List<IItem> items = DdfParameterValue.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == _parameter.Id).Items;

                string comboGrpNo = string.Empty;

                // The group number is looked up with the bit Id as a string key; when it is
                // missing or blank, all names are listed.
                if (DdfParameterValue.ComboGrpNoMap.ContainsKey(_parameter.Id.ToString()))
                {
                    comboGrpNo = DdfParameterValue.ComboGrpNoMap[_parameter.Id.ToString()];
                }

                if (string.IsNullOrWhiteSpace(comboGrpNo))
                {
                    return items.Select(x => x.Name).ToList();
                }

                else
                {
                    // Only items whose ItemGrpNo list contains the group number are shown; if none
                    // match, the full list is shown, so the filter alone never empties it.
                    if (items.Any(x => x.ItemGrpNo.SplitParamNoToList().Contains(uint.Parse(comboGrpNo))))
                    {
                        return items.Where(x => x.ItemGrpNo.SplitParamNoToList().Contains(uint.Parse(comboGrpNo))).Select(x => x.Name).ToList();
                    }
                    else
                    {
                        return items.Select(x => x.Name).ToList();
                    }
                }
            }
        }
        public override bool Visible => DdfParameterValue.IsSetNVisible((int)_parameter.Id);

        public override bool IsEnabled => DdfParameterValue.IsSetNEnable((int)_parameter.Id);

        public override string Unit => _parameter.LabelName;

        /// <summary>
        /// Mapping is only allowed for bit Ids below 1.
        /// </summary>
        public override bool CanSetParameterMapping => _parameter.Id < 1;

        /// <summary>
        /// Uses the same name-to-index rule as the setter, with no confirmation, and returns
        /// ValidateNValue's verdict on the four-hex-digit index.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            List<IItem> items = DdfParameterValue.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == _parameter.Id).Items;

            IItem item = items.FirstOrDefault(x => x.Name == value.ToString());

            if (item == null || string.IsNullOrWhiteSpace(item.Index))
            {
                return DdfParameterValue.ValidateNValue((int)_parameter.Id, items.Select(x => x.Name).ToList().IndexOf(value.ToString()).ToString("X4"));
            }
            else
            {
                return DdfParameterValue.ValidateNValue((int)_parameter.Id, int.Parse(item.Index).ToString("X4"));
            }
        }

        public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            CellForeColor foreColor = CellForeColor.Black;
            CellBackColor backColor = CellBackColor.Yellow;

            // The mapping cell is yellow with blue text exactly when IsCellEditable allows
            // editing, and white otherwise; other columns use the base colours.
            if (columnFieldName == "MappingAddress")
            {
                if (!IsEnabled || !moduleIsAbleToSetParamMapping || _parameter.Id > 0)
                {
                    backColor = CellBackColor.White;
                }
                else
                {
                    foreColor = CellForeColor.Blue;
                }
            }
            else
                return base.GetCellColor(columnFieldName, moduleIsAbleToSetParamMapping);

            return (foreColor, backColor);
        }

        public override bool IsCellEditable(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            if (columnFieldName == "MappingAddress")
            {
                // Combines the CanSetParameterMapping rule with the enable state and the module's
                // ability to set mappings.
                return IsEnabled && moduleIsAbleToSetParamMapping && (_parameter.Id < 1);
            }
            else
                return base.IsCellEditable(columnFieldName, moduleIsAbleToSetParamMapping);
        }
    }
}
