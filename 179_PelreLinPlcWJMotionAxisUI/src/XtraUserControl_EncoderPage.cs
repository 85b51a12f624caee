/*
 * Fills an encoder settings page by handing each of its four stacked child editors its own part of
 * the page's view model when BindingControls runs.
 */
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_EncoderPage : Component.Common.UI.XtraUserControlBase
    {
        internal XtraUserControl_EncoderPage()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // With no view model there is nothing to hand out, so every child stays unbound.
            if (_VModelPtr == null) return;

            // A view model of any other type makes this cast throw.
            ViewModel_XtraUserControl_EncoderPage _Vm = (ViewModel_XtraUserControl_EncoderPage)_VModelPtr;

            // Each child is bound only when its sub-model exists; a null sub-model leaves that
            // editor unbound while the others still bind.
            if (_Vm.VModel_AxisType != null)
            {
                xtraUserControl_AxisType1.SetModel(_Vm.VModel_AxisType);
            }
            if (_Vm.VModel_Identification != null)
            {
                xtraUserControl_Identification1.SetModel(_Vm.VModel_Identification);
            }
            if (_Vm.VModel_ID != null)
            {
                xtraUserControl_ID1.SetModel(_Vm.VModel_ID);
            }
            if (_Vm.VModel_EncoderModeSetting != null)
            {
                xtraUserControl_EncoderModeSetting1.SetModel(_Vm.VModel_EncoderModeSetting);
            }
        }
    }
}
