/*
 * Binds the base axis-type view model to the DVP axis mode parameter. It replaces vm_AxisType with
 * a combo editor on Para_AxisMode, then refreshes that editor whenever the parameter reports a
 * change. The group item's Para_AxisMode must be non-null, because the constructor dereferences
 * it.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using System.ComponentModel;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_AxisTypeDVP : ViewModel_XtraUserControl_AxisType
    {
        private GroupItem_ParaBindingDVP _groupItem;
        internal ViewModel_XtraUserControl_AxisTypeDVP(GroupItem_ParaBindingDVP groupItem, AxisSetting axSetting) : base(axSetting)
        {   
            _groupItem = groupItem;
            vm_AxisType = new VM_GraphicComboParDdfPara(_groupItem.Para_AxisMode);

            // Keeps the combo in step when the axis mode changes from outside this editor.
            _groupItem.Para_AxisMode.PropertyChanged += UpdateComboPar;
        }
        protected override void DisposeEvent()
        {
            // Unsubscribes before disposing the editor, so a late change event cannot reach a
            // disposed combo.
            _groupItem.Para_AxisMode.PropertyChanged -= UpdateComboPar;
            vm_AxisType?.Dispose();
        }
        protected override void MultiLanguageImplement()
        {
            ((IMultiLanguageControl)vm_AxisType)?.MultiLangeUpdate();
        }
        private void UpdateComboPar(object sender, PropertyChangedEventArgs e)
        {
            // The event arguments are not used; RefreshEditValue is called with nulls.
            vm_AxisType?.RefreshEditValue(null, null);
        }
    }
}
