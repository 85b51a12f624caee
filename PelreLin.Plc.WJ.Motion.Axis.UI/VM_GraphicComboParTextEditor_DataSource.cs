using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The register an encoder axis reads its position from when its encoder mode is DataSource:
    /// the device (D) and the register number that the DataSource parameter holds. A number that
    /// the controller does not have is refused.
    /// </summary>
    internal class VM_GraphicComboParTextEditor_DataSource : VM_GraphicComboParTextEditor_DeviceInput
    {
        internal const string Device = "D";

        private readonly IDdfParameterValue _paraItem;
        private readonly AxisAppImpFuncObjectWJ _appFuncObj;

        internal VM_GraphicComboParTextEditor_DataSource(IDdfParameterValue paraItem, AxisAppImpFuncObjectWJ appFuncObj)
        {
            _paraItem = paraItem;
            _appFuncObj = appFuncObj;
            if (_paraItem != null)
                _paraItem.PropertyChanged += RefreshEditValue;
        }

        public override IEnumerable<string> DeviceNames => new[] { Device };

        public override object DeviceName { get => Device; set { } }

        public override object EditValue
        {
            get { return _paraItem?.GetValue(); }
            set
            {
                if (IsDisposing || _paraItem == null) return;
                string number = value?.ToString() ?? string.Empty;
                if (uint.TryParse(number, out uint register) && _appFuncObj.AppImpDeviceAddressHelperObj.IsDeviceValid(Device + register))
                {
                    _paraItem.SetValidValue(register.ToString());
                    DoAfterEditValueSetted?.Invoke();
                }
                else
                {
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + Device + number, ResourceGeneral.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                OnPropertyChanged(nameof(EditValue));
            }
        }

        public override string EditMask => "[0-9]+";

        public void BindingComboPar(ComboBoxEdit comboBox, bool tipsEnabled)
        {
            BindingComboParWithFixedList(comboBox);
        }

        protected override void DisposeEvent()
        {
            if (_paraItem != null)
                _paraItem.PropertyChanged -= RefreshEditValue;
        }
    }

    /// <summary>
    /// The data source panel of the encoder mode page.
    /// </summary>
    internal class ViewModel_XtraUserControl_DataSourceAddressWJ : ViewModel_XtraUserControl_DataSourceAddress
    {
        internal ViewModel_XtraUserControl_DataSourceAddressWJ(AxisSettingWJ axisSetting, GroupItem_ParaBindingWJ groupItem)
        {
            if (axisSetting.SuperManager.AppImpFuncObj is AxisAppImpFuncObjectWJ appFuncObj && groupItem.Para_DataSource != null)
                vm_DeviceInput = new VM_GraphicComboParTextEditor_DataSource(groupItem.Para_DataSource, appFuncObj);
        }
    }
}
