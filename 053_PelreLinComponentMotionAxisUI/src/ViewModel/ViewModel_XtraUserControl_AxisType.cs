/*
 * Abstract base view model for the axis type controls, holding the axis setting and an axis type
 * combo view model that subclasses assign.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.View;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// mainly for XtraUserControl_AxisTypeIndependent and XtraUserControl_AxisTypeSync
    /// </summary>
    public abstract class ViewModel_XtraUserControl_AxisType: ViewModelBase
    {      
        public ViewModel_XtraUserControl_AxisType(AxisSetting axSetting)
        {
            axisSettingPtr = axSetting;
        }

        protected AxisSetting axisSettingPtr;

        /// <summary>
        /// 軸類型的combox
        /// </summary>
        protected VM_GraphicComboPar vm_AxisType;       
        public VM_GraphicComboPar Vm_AxisType { get => vm_AxisType; }


        /// <summary>
        /// axis是否是虛擬軸，只有虛擬軸需要設定axisType
        /// </summary>
        /// <returns></returns>
        public bool CanChangeAxisType()
        {
            // Both conditions are needed: the axis setting must implement IChangeAxisType and the
            // combo view model must be a VM_GraphicComboParDdfParaAxisTypeChanged. While
            // vm_AxisType is null the result is false.
            if (axisSettingPtr is Model.Interface.IChangeAxisType && vm_AxisType is VM_GraphicComboParDdfParaAxisTypeChanged)
                return true;
            return false; 
        }
    }
}
