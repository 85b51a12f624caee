/*
 * Adapts the software limit settings view model. The enable switch, the minimum and maximum
 * position editors and the unit label are taken from the graphic view controller. The limitation
 * group is reported as enabled, and a parameter error on either limit position moves focus back to
 * that position's editor.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_SoftwareLimitationSettingCorner : ViewModel_XtraUserControl_SoftwareLimitSetting
    {
        #region 私有變數
        GraphicViewControllerCorner _ViewController;
        #endregion


        internal ViewModel_XtraUserControl_SoftwareLimitationSettingCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            // These fill the inherited editor fields that the base class binds to.
            this.vm_EnableSoftwareLimitSetting = _ViewController.Vm_EnableSoftwareLimitSetting;
            this.vm_SoftwareLimitMinPosition = _ViewController.Vm_SoftwareLimitMinPosition;
            this.vm_SoftwareLimitMaxPosition = _ViewController.Vm_SoftwareLimitMaxPosition;
            this.vm_UnitDisplay = _ViewController.Vm_UnitDisplay;
        }

        public override bool GroupControl_SoftwareLimitation_Enabled
        {
            get
            {
                // This value is fixed and does not depend on the enable switch.
                return true;
            }
        }

        protected override void DisposeEvent()
        {
            
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            // Returns early when no controller was supplied, because the binding group can only be
            // reached through it.
            if (_ViewController == null)
            {
                return;
            }
            // The binding group is looked up on each call rather than stored.
            GroupItem_ParaBindingCorner paraBindingTempPtr = _ViewController.AxisSettingPtr.GroupItemBinding;
            // The is test also matches any type derived from ParameterError.
            if (error is ParameterError)
            {

                IDdfParameterValue paraTemp = (error as ParameterError).Parameter;


                // The parameter is matched with Equals against the two limit parameters, and a
                // ParameterError for any other parameter is ignored.
                if (paraTemp.Equals(paraBindingTempPtr.Para_SoftwareLimitMinPosition))
                {
                    this.RefreshBindingControls(0, this.vm_SoftwareLimitMinPosition);
                }
                else if (paraTemp.Equals(paraBindingTempPtr.Para_SoftwareLimitMaxPosition))
                {
                    this.RefreshBindingControls(0, this.vm_SoftwareLimitMaxPosition);
                }
            }
        }
    }
}
