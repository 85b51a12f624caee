/*
 * Shows a parameter whose value is one entry of a named list as a combo box, translating between
 * the item names shown to the user and the hex text stored in the parameter value. A name maps to
 * an index through the item's own Index text or, when that is missing, through its position in
 * ComboParList. The index is written as 2 hex digits for type u8 and 4 otherwise. When a module is
 * supplied, its hardware configuration gates writes: conflicts or illegal sections block the
 * change, and some parameters ask for confirmation first. DisplayValues can trim or filter the
 * shown list without changing that mapping, because every lookup uses the full ComboParList.
 */
using SolsaVel.Define;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Ookii.Dialogs.WinForms;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingComboPar : VM_ParameterSetting
    {
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Only narrows DisplayValues; the read, write and validation paths never consult it.
        /// </summary>
        private readonly bool _isRedundant;
        /// <summary>
        /// Null when built through the one-argument constructor, which turns off every
        /// hardware-specific check in the setter and validators and all trimming in DisplayValues.
        /// </summary>
        private readonly ModuleBase _moduleBase;
        /// <summary>
        /// Chains with no module and isRedundant false, so this form gets only the plain list
        /// mapping and the parameter's own range check.
        /// </summary>
        public ParameterSettingComboPar(IDdfParameterValue ddfParameterValue) : this(null, ddfParameterValue)
        {

        }
        public ParameterSettingComboPar(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue, bool isRedundant = false) : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            this.ControlType = Define.Enum.ControlType.ComboBox;
            this.FieldType = Define.Enum.FieldType.ComboPar;
            _isRedundant = isRedundant;
            _moduleBase = moduleBase;
        }

        /// <summary>
        /// Name, Unit, Type and ParamN come straight from the description-file parameter.
        /// </summary>
        public override string Name { get { return _parameter.Name; } }

        public override object SetValue
        {
            get
            {
                try
                {
                    // Item Index text is compared with the decimal form of the converted stored
                    // number, e.g. a stored value converting to 10 matches an item whose Index is
                    // "10".
                    IComboPar comboParIndex = _parameter.ComboParList
                    .FirstOrDefault(x => x.Index == DdfParameterValue.Value.ConvertHexStringToInt32().ToString());

                    if (comboParIndex == null)
                    {
                        // With no item carrying that Index, the number is used as a position in
                        // ComboParList; a number past the end throws and falls to the catch below.
                        return _parameter.ComboParList
                        .Select(x => x.Name)
                        .ToList()[DdfParameterValue.Value.ConvertHexStringToInt32()];
                    }
                    else
                    {
                        return comboParIndex.Name;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure resets the stored value to the parameter default, so later reads
                    // find the default instead of failing again, and the default's name is
                    // returned.
                    DdfParameterValue.SetValue(_parameter.Default);
                    Log.Write(Define.Enum.Level.Warn, $"An unexpected error occurred for Param:{ParamN} {ex.Message}");
                    return Default;
                }
            }
            set
            {
                int index;
                // u8 parameters get two hex digits and all others four, e.g. index 5 becomes 05 or
                // 0005.
                string hexPatten = "X4";
                if (this.Type == "u8")
                    hexPatten = "X2";
                // Names are looked up in the full ComboParList, not in DisplayValues, so entries
                // hidden or filtered there still map to their true index.
                IComboPar comboParIndex = _parameter.ComboParList
                .FirstOrDefault(x => x.Name == value.ToString());
                // A matching item with blank Index text, or no matching item at all, falls back to
                // the name's position in the list; a name not in the list gives -1 from IndexOf.
                if (comboParIndex == null || string.IsNullOrWhiteSpace(comboParIndex.Index))
                {
                    index = _parameter.ComboParList
                          .Select(x => x.Name)
                          .ToList()
                          .IndexOf(value.ToString());
                }
                else
                {
                    // int.Parse throws if the Index text is not a plain decimal integer.
                    index = int.Parse(comboParIndex.Index);
                }

                // Each early return below leaves the stored value untouched.
                if (_moduleBase != null)
                {
                    // A switch on type patterns runs only the first case that matches, so a
                    // configuration fitting more than one pattern gets only the earliest case's
                    // checks.
                    switch (_moduleBase.FieldBus.HardwareConfiguration)
                    {
                        case AhXxEn ahXxEn:
                            {
                                // A parameter this configuration marks as not modifiable is
                                // ignored silently, with no message.
                                if (!ahXxEn.CanModify(DdfParameterValue.Param_N))
                                {
                                    return;
                                }
                                // The candidate index is checked against addresses already in use;
                                // on a conflict the returned message is shown and the write is
                                // dropped.
                                var result = ahXxEn.IsAddressConflict(index, DdfParameterValue.Param_N);
                                if (!result.Result)
                                {
                                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage,
                                                                        Language.Common.Warning,
                                                                        MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Warning,
                                                                        MessageBoxDefaultButton.Button1);
                                    return;
                                }
                            }

                            break;
                        case AhCpu521Dnp ahCpu521Dnp:
                            {
                                // Reports whether this parameter belongs to a DNP data point and,
                                // if so, which one through _dnpIndex.
                                if (ahCpu521Dnp.GetDataPointIndex(DdfParameterValue.Param_N, out int _dnpIndex))
                                {
                                    // An index outside the data point's legal section opens the
                                    // data point editor, seeded with that point's address and
                                    // count values and the chosen index, in place of writing the
                                    // value here.
                                    if (!ahCpu521Dnp.IsLegalSection(index.ToString(hexPatten), DdfParameterValue.Param_N, _dnpIndex))
                                    {
                                        Form_DnpDataPointEdit form_DnpDataPointEdit = new Form_DnpDataPointEdit(_moduleBase,
                                                                                                                DdfParameterValue,
                                                                                                                ahCpu521Dnp.GetAddressDdfParameterValue(_dnpIndex),
                                                                                                                ahCpu521Dnp.GetCountDdfParameterValue(_dnpIndex),
                                                                                                                index);
                                        form_DnpDataPointEdit.ShowDialog();
                                        return;
                                    }
                                }
                                else
                                {
                                    // A parameter that is not part of a data point may be the
                                    // remote-run switch; choosing index 1 needs OK in a
                                    // confirmation, and Cancel drops the change.
                                    if (ahCpu521Dnp.CheckDdfRemoteRunParam(DdfParameterValue.Param_N))
                                    {
                                        if (index == 1)
                                        {
                                            if (MyRestrictMessageBox.ShowDialog(Language.Message.AreYouSureToStartAhRemoteRun,
                                                                            Language.Common.Warning,
                                                                            MessageBoxButtons.OKCancel,
                                                                            MessageBoxIcon.Warning,
                                                                            MessageBoxDefaultButton.Button1) != DialogResult.OK)
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case AhCpu560 ahCpu560:
                            {
                                // The redundancy check comes before the remote-run check, so a
                                // parameter that is the redundancy switch never reaches the
                                // remote-run prompt.
                                if (ahCpu560.CheckDdfRedundantParam(DdfParameterValue.Param_N))
                                {
                                    if (index == 1)
                                    {
                                        if (MyRestrictMessageBox.ShowDialog(Language.Message.AreYouSureToStartAhRedundancy,
                                                                        Language.Common.Warning,
                                                                        MessageBoxButtons.OKCancel,
                                                                        MessageBoxIcon.Warning,
                                                                        MessageBoxDefaultButton.Button1) == DialogResult.OK)
                                        {
                                            // After OK, an information dialog is shown and
                                            // parameter 3's entry is updated before the redundancy
                                            // value itself is written at the end of the setter.
                                            MyRestrictMessageBox.ShowDialog(Language.Message.AhRedundancyInfomation,
                                                                        Language.Common.Warning,
                                                                        MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Warning,
                                                                        MessageBoxDefaultButton.Button1);
                                            // 當啟用ARRAY RUN時要將 Setting → Functional → Security 設定為 Enable not set to default 
                                            var ddfPramaterValue = ahCpu560.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 3);
                                            // If parameter 3 has no entry in the behavior list,
                                            // only the redundancy value is written.
                                            if (ddfPramaterValue != null)
                                                ddfPramaterValue.SetSetNValue(6, "1");
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same remote-run confirmation as in the DNP case: index 1
                                    // needs OK, and any other index is written without a prompt.
                                    if (ahCpu560.CheckDdfRemoteRunParam(DdfParameterValue.Param_N))
                                    {
                                        if (index == 1)
                                        {
                                            if (MyRestrictMessageBox.ShowDialog(Language.Message.AreYouSureToStartAhRemoteRun,
                                                                            Language.Common.Warning,
                                                                            MessageBoxButtons.OKCancel,
                                                                            MessageBoxIcon.Warning,
                                                                            MessageBoxDefaultButton.Button1) != DialogResult.OK)
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case AhCpu5x1Base ahCpu5x1:
                            // Configurations matched only by this base type get the remote-run
                            // confirmation alone, with no address or section checks.
                            if ((ahCpu5x1.CheckDdfRemoteRunParam(DdfParameterValue.Param_N)))
                            {
                                if (index == 1)
                                {
                                    if (MyRestrictMessageBox.ShowDialog(Language.Message.AreYouSureToStartAhRemoteRun,
                                                                    Language.Common.Warning,
                                                                    MessageBoxButtons.OKCancel,
                                                                    MessageBoxIcon.Warning,
                                                                    MessageBoxDefaultButton.Button1) != DialogResult.OK)
                                    {
                                        return;
                                    }
                                }
                            }
                            break;
                    }
                }
                // Reached only when no module is set or every applicable check passed, e.g. index
                // 1 on a u8 parameter is stored as 01.
                DdfParameterValue.SetValue(index.ToString(hexPatten));
            }
        }
        public override string Unit { get { return _parameter.UnitName; } }
        public override object Default
        {
            get
            {
                // Resolved the same way as the getter above but from the parameter's default text,
                // and without a catch, so a default past the end of the list throws to the caller.
                IComboPar comboParIndex = _parameter.ComboParList
                    .FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                if (comboParIndex == null)
                {
                    return _parameter.ComboParList
                        .Select(x => x.Name)
                        .ToList()[_parameter.Default.ConvertHexStringToInt32()];
                }
                else
                {
                    return comboParIndex.Name;
                }

            }
        }
        /// <summary>
        /// No numeric range applies to a choice from a list.
        /// </summary>
        public override string Minimum { get { return "-"; } }
        public override string Maximum { get { return "-"; } }
        public override int ParamN { get { return _parameter.Id; } }
        public override List<string> DisplayValues
        {
            get
            {
                // The group number is read from ComboGrpNoMap under the empty-string key; a
                // missing key or a blank value means no group filter.
                string comboGrpNo = string.Empty;
                if (DdfParameterValue.ComboGrpNoMap.ContainsKey(string.Empty))
                {
                    comboGrpNo = DdfParameterValue.ComboGrpNoMap[string.Empty];
                }

                if (string.IsNullOrWhiteSpace(comboGrpNo))
                {
                    // ToList builds a new list, so the removals below change only what is shown,
                    // not ComboParList or the index mapping.
                    var normalCombox = _parameter.ComboParList
                                                    .Select(x => x.Name)
                                                    .ToList();
                    if (_moduleBase != null)
                    {
                        // For AhCpu560, parameter 306 in redundant mode drops the item at position
                        // 1; RemoveAt(1) throws if the list has fewer than two items.
                        if (_moduleBase.FieldBus.HardwareConfiguration is AhCpu560 &&
                            _parameter.Id == 306 &&
                            _isRedundant)
                        {
                            normalCombox.RemoveAt(1);
                        }
                        else if (_moduleBase.FieldBus.HardwareConfiguration is AhXxEn)
                        {
                            // AhXxEn parameters 1 and 5 lose the item at position 1 too, but only
                            // in redundant mode.
                            if (_parameter.Id == 5 || _parameter.Id == 1)
                            {
                                if (_isRedundant)
                                {
                                    normalCombox.RemoveAt(1);
                                }
                            }
                        }
                    }

                    return normalCombox;
                }


                // comboGrpNo must be text that uint.Parse accepts, or the getter throws; items
                // whose ItemGrpNo list contains the group are kept, e.g. group 2 keeps only items
                // whose list includes 2.
                if (_parameter.ComboParList.Any(x => x.ItemGrpNo.SplitParamNoToList().Contains(uint.Parse(comboGrpNo))))
                {
                    return _parameter
                                .ComboParList
                                .Where(x => x.ItemGrpNo.SplitParamNoToList().Contains(uint.Parse(comboGrpNo)))
                                .Select(x => x.Name)
                                .ToList();
                }
                else
                {
                    // When no item belongs to the group, the whole list is shown instead of an
                    // empty one.
                    return _parameter
                                .ComboParList
                                .Select(x => x.Name)
                                .ToList();
                }
            }
        }
        public override string Type { get { return _parameter.Type; } }
        public override bool Validate(object value)
        {
            // Uses the setter's index resolution and silent hardware checks, but shows no dialogs
            // and changes nothing; it returns false wherever the setter would stop early.
            int index;
            string hexPatten = "X4";
            if (this.Type == "u8")
                hexPatten = "X2";
            IComboPar comboParIndex = _parameter.ComboParList
                .FirstOrDefault(x => x.Name == value.ToString());
            if (comboParIndex == null || string.IsNullOrWhiteSpace(comboParIndex.Index))
            {
                index = _parameter.ComboParList
                      .Select(x => x.Name)
                      .ToList()
                      .IndexOf(value.ToString());
            }
            else
            {
                index = int.Parse(comboParIndex.Index);
            }

            if (_moduleBase != null)
            {
                switch (_moduleBase.FieldBus.HardwareConfiguration)
                {
                    case AhXxEn ahXxEn:
                        {
                            if (!ahXxEn.CanModify(DdfParameterValue.Param_N))
                                return false;

                            var result = ahXxEn.IsAddressConflict(index, DdfParameterValue.Param_N);
                            if (!result.Result)
                            {
                                return false;
                            }
                        }
                        break;
                    case AhCpu521Dnp ahCpu521Dnp:
                        {
                            if (ahCpu521Dnp.GetDataPointIndex(DdfParameterValue.Param_N, out int _dnpIndex))
                            {
                                if (!ahCpu521Dnp.IsLegalSection(index.ToString(hexPatten), DdfParameterValue.Param_N, _dnpIndex))
                                {
                                    return false;
                                }
                            }

                        }
                        break;
                    // AhCpu560 adds no check here; its confirmations appear only in the setter and
                    // in ValidateWithWarning.
                    case AhCpu560 _:
                        break;
                }
            }
            // The parameter's own range check on the formatted hex text decides the final result.
            return DdfParameterValue.ValidateValue(index.ToString(hexPatten));
        }

        public override bool ValidateWithWarning(object value)
        {
            // Same checks as Validate, but with the setter's dialogs: address conflicts are shown,
            // an illegal DNP section opens the data point editor, and the AhCpu560 redundancy
            // prompt runs.
            int index;
            string hexPatten = "X4";
            if (this.Type == "u8")
                hexPatten = "X2";
            IComboPar comboParIndex = _parameter.ComboParList
                .FirstOrDefault(x => x.Name == value.ToString());
            if (comboParIndex == null || string.IsNullOrWhiteSpace(comboParIndex.Index))
            {
                index = _parameter.ComboParList
                      .Select(x => x.Name)
                      .ToList()
                      .IndexOf(value.ToString());
            }
            else
            {
                index = int.Parse(comboParIndex.Index);
            }
            if (_moduleBase != null)
            {
                switch (_moduleBase.FieldBus.HardwareConfiguration)
                {
                    case AhXxEn ahXxEn:
                        {
                            if (!ahXxEn.CanModify(DdfParameterValue.Param_N))
                                return false;

                            var result = ahXxEn.IsAddressConflict(index, DdfParameterValue.Param_N);
                            if (!result.Result)
                            {
                                MyRestrictMessageBox.ShowDialog(result.ErrorMessage,
                                                                   Language.Common.Warning,
                                                                   MessageBoxButtons.OK,
                                                                   MessageBoxIcon.Warning,
                                                                   MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                        break;
                    case AhCpu521Dnp ahCpu521Dnp:
                        {
                            if (ahCpu521Dnp.GetDataPointIndex(DdfParameterValue.Param_N, out int _dnpIndex))
                            {
                                if (!ahCpu521Dnp.IsLegalSection(index.ToString(hexPatten), DdfParameterValue.Param_N, _dnpIndex))
                                {
                                    Form_DnpDataPointEdit form_DnpDataPointEdit = new Form_DnpDataPointEdit(_moduleBase,
                                                                                                            DdfParameterValue,
                                                                                                            ahCpu521Dnp.GetAddressDdfParameterValue(_dnpIndex),
                                                                                                            ahCpu521Dnp.GetCountDdfParameterValue(_dnpIndex),
                                                                                                            index);
                                    form_DnpDataPointEdit.ShowDialog();
                                    return false;
                                }
                            }
                        }
                        break;
                    case AhCpu560 ahCpu560:
                        {
                            // This case handles only the redundancy parameter; the remote-run
                            // confirmation appears only in the setter.
                            if (ahCpu560.CheckDdfRedundantParam(DdfParameterValue.Param_N))
                            {
                                if (index == 1)
                                {
                                    var dialogResult = MyRestrictMessageBox.ShowDialog(Language.Message.AreYouSureToStartAhRedundancy,
                                                                                    Language.Common.Warning,
                                                                                    MessageBoxButtons.OKCancel,
                                                                                    MessageBoxIcon.Warning,
                                                                                    MessageBoxDefaultButton.Button1);
                                    // Accepting here already writes to parameter 3's entry during
                                    // validation, whether or not the parameter value is set
                                    // afterwards.
                                    if (dialogResult == DialogResult.OK)
                                    {
                                        MyRestrictMessageBox.ShowDialog(Language.Message.AhRedundancyInfomation,
                                                                        Language.Common.Warning,
                                                                        MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Warning,
                                                                        MessageBoxDefaultButton.Button1);
                                        // 當啟用ARRAY RUN時要將 Setting → Functional → Security 設定為 Enable not set to default 
                                        var ddfPramaterValue = ahCpu560.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 3);
                                        if (ddfPramaterValue != null)
                                            ddfPramaterValue.SetSetNValue(6, "1");
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }



                            }
                        }
                        break;
                }
            }
            // Reached only when no dialog was refused and no check failed.
            return DdfParameterValue.ValidateValue(index.ToString(hexPatten));
        }

    }
}
