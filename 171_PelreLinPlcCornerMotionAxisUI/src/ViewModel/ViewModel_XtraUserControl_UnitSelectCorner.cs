/*
 * Builds the unit-selection view model for the corner axis around one combo that links the unit
 * parameter to the axis form parameter, disposes that combo with the view model, and does not move
 * the focus for errors.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Interface.DeviceBase;
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// [Class]\n
    /// 0. 此類別為『MainForm:軸位置單位』的ViewModel\n
    /// 1. 需依軸向型態做變化\n
    /// </summary>
    internal class ViewModel_XtraUserControl_UnitSelectCorner : 
        PelreLin.Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_UnitSelect
    {
        internal ViewModel_XtraUserControl_UnitSelectCorner(
            IDdfParameterValue paraAxisFormItem,
            IDdfParameterValue paraUbutItem)
        {
            // The axis form parameter is passed in as the motor type parameter.
            this.vm_UnitParaCombo = new VM_GraphicComboParUnitLinkMotorType(
                 unitParam: paraUbutItem, motorTypeParam: paraAxisFormItem);
        }

        protected override void DisposeEvent()
        {
            // The null-conditional call skips disposal when no combo was assigned.
            this.vm_UnitParaCombo?.Dispose();
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
}
