/*
 * Wraps another parameter setting and forwards nearly every property, validation, cell colouring
 * and the value-button click to it, adding only the handling of the parameter-mapping button.
 * Property change notifications from the wrapped setting are re-raised under the same names, so
 * bindings on the wrapper follow the inner values. The mapping click checks that the module allows
 * mapping and that the word limit would still hold. It then opens Form_ModuleParameterMapping for
 * data type D and sets or clears the parameter's MappingInformation from the result. The wrapper
 * disposes the inner setting along with itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.ViewModel;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ViewModel.Form;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingButtonEditDMapping : VM_ParameterSetting
    {
        private readonly NodeInfoShell _nodeInfoShell;
        private readonly ModuleBase _moduleBase;
        /// <summary>
        /// Upper bound on the summed word count of all mapped parameters in the module, enforced by
        /// CanChangeDMappingOption.
        /// </summary>
        private readonly uint _maxParamMappingCount;
        /// <summary>
        /// When false, the mapping button handler returns without doing anything.
        /// </summary>
        private readonly bool _moduleIsAbleToSetParamMapping;
        private readonly VM_ParameterSetting _vM_ParameterSetting;

        public ParameterSettingButtonEditDMapping(
            NodeInfoShell nodeInfoShell,
            ModuleBase moduleBase,
            uint maxParamMappingCount,
            bool moduleIsAbleToSetParamMapping,
            VM_ParameterSetting vM_ParameterSetting)
            : base(vM_ParameterSetting.DdfParameterValue)
        {
            _nodeInfoShell = nodeInfoShell;
            _moduleBase = moduleBase;
            _maxParamMappingCount = maxParamMappingCount;
            _moduleIsAbleToSetParamMapping = moduleIsAbleToSetParamMapping;
            _vM_ParameterSetting = vM_ParameterSetting;

            // Subscribed here and removed in Dispose. Without the removal, the inner setting would
            // keep a reference to this wrapper through the handler.
            _vM_ParameterSetting.PropertyChanged += VM_ParameterSetting_PropertyChanged;

            // Control type, field type and edit mask are copied once, so later changes to them on
            // the inner setting do not show on the wrapper.
            ControlType = _vM_ParameterSetting.ControlType;
            FieldType = _vM_ParameterSetting.FieldType;
            EditMask = _vM_ParameterSetting.EditMask;
        }

        public override string Name => _vM_ParameterSetting.Name;

        public override IParameterDeviceMappingInformation MappingAddress => _vM_ParameterSetting.MappingAddress;

        public override object SetValue { get => _vM_ParameterSetting.SetValue; set => _vM_ParameterSetting.SetValue = value; }

        public override object PresentValue { get => _vM_ParameterSetting.PresentValue; set => _vM_ParameterSetting.PresentValue = value; }

        public override string Unit => _vM_ParameterSetting.Unit;

        public override object Default => _vM_ParameterSetting.Default;

        public override string Minimum => _vM_ParameterSetting.Minimum;

        public override string Maximum => _vM_ParameterSetting.Maximum;

        public override string UserComment { get => _vM_ParameterSetting.UserComment; set => _vM_ParameterSetting.UserComment = value; }

        public override string LabelName => _vM_ParameterSetting.LabelName;

        public override bool Visible => _vM_ParameterSetting.Visible;

        public override bool IsEnabled => _vM_ParameterSetting.IsEnabled;

        public override int ParamN => _vM_ParameterSetting.ParamN;

        public override List<string> DisplayValues => _vM_ParameterSetting.DisplayValues;

        public override bool CanSetParameterMapping => _vM_ParameterSetting.CanSetParameterMapping;

        public override string Type => _vM_ParameterSetting.Type;

        public override bool ValidateWithWarning(object value)
        {
            return _vM_ParameterSetting.ValidateWithWarning(value);
        }

        public override void Dispose()
        {
            // Base cleanup runs first. The handler is then detached, and the inner setting, which
            // this wrapper owns, is disposed last.
            base.Dispose();

            _vM_ParameterSetting.PropertyChanged -= VM_ParameterSetting_PropertyChanged;

            _vM_ParameterSetting.Dispose();
        }

        public override (CellForeColor, CellBackColor) GetCellColor(
            string columnFieldName,
            bool moduleIsAbleToSetParamMapping)
        {
            return _vM_ParameterSetting.GetCellColor(columnFieldName, moduleIsAbleToSetParamMapping);
        }

        public override bool IsCellEditable(
            string columnFieldName,
            bool moduleIsAbleToSetParamMapping)
        {
            return _vM_ParameterSetting.IsCellEditable(columnFieldName, moduleIsAbleToSetParamMapping);
        }

        internal override void ButtonEditSettingValue_Click(object sender, System.EventArgs e)
        {
            _vM_ParameterSetting.ButtonEditSettingValue_Click(sender, e);
        }

        internal override void ButtonEditParamMappingAddress_Click(object s, EventArgs e)
        {
            // If the module cannot map parameters, the button does nothing and shows no message.
            if (!_moduleIsAbleToSetParamMapping)
            {
                return;
            }

            var param = DdfParameterValue;

            // The limit check runs before the dialog opens, so an over-limit parameter never
            // reaches the mapping form. A parameter that already has a mapping always passes.
            if (!CanChangeDMappingOption(param))
            {
                // The limit value is formatted into the localised warning text.
                var temp_msg = $"{String.Format(Message.ParamMappingExceedsLimit, _maxParamMappingCount)}";

                MyRestrictMessageBox.ShowDialog(
                    temp_msg,
                    Language.Common.Warning,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);

                return;
            }

            var form = new Form_ModuleParameterMapping(_nodeInfoShell, _moduleBase, param, Define.Enum.DataType.D);
            form.ShowDialog();
            // Any result other than OK leaves the existing mapping untouched.
            if (form.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // A start address means a mapping was chosen, so a new record is built from the
            // parameter's description, number and size plus the chosen data type and address. No
            // address clears the mapping by setting it to null.
            if (form.StartAddress.HasValue)
            {
                var temp = new ParameterDeviceMappingInformation(
                    ParameterDeviceMappingInformation.GetDescription(param),
                    param.Param_N,
                    form.MappingDataType,
                    form.StartAddress.Value,
                    param.Size);

                param.MappingInformation = temp;
            }
            else
            {
                param.MappingInformation = null;
            }
        }

        /// <summary>
        /// Decides whether triggerParam may get a mapping. useParam is a deferred query over the
        /// module's list, evaluated once by Any and again by the loop. A parameter that is already
        /// mapped returns true before any sum is taken. Example: existing mappings fill 4 and 6
        /// words, the trigger's Size is 8 and the limit is 16. Since 4 + 6 + 8 = 18 exceeds 16, the
        /// method returns false and the warning is shown.
        /// </summary>
        bool CanChangeDMappingOption(IDdfParameterValue triggerParam)
        {
            IEnumerable<IParameterDeviceMappingInformation> useParam =
                _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                .Select(f => f.MappingInformation)
                .Where(f => !(f is null));

            if (useParam.Any(x => x.ParamN == triggerParam.Param_N))
            {
                return true;
            }

            uint totalWordCount = 0;

            foreach (var item in useParam)
            {
                // Existing mappings are counted by their filled word count, while the new
                // parameter is counted by its Size in the check below.
                totalWordCount += item.WordCountFillSize;
            }

            return totalWordCount + triggerParam.Size <= _maxParamMappingCount ? true : false;
        }

        #region - Event -

        /// <summary>
        /// Re-raises each change of the inner setting under the same property name on this wrapper.
        /// </summary>
        void VM_ParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        #endregion
    }
}
