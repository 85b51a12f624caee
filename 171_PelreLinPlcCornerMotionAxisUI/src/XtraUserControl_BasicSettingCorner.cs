/*
 * Fills the child axis editors from one view model and switches them between online and offline
 * mode. Binding passes each non-null sub-model to its editor, while the virtual-mode editor and
 * the drive-binding group are shown, hidden and bound according to two view-model flags.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using System.Windows.Forms;
namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    internal partial class XtraUserControl_BasicSettingCorner : XtraUserControlBase
    {
        public XtraUserControl_BasicSettingCorner()
        {
            InitializeComponent();
        }
        protected override void BindingControls()
        {
            // With no view model set, binding stops here and every child editor keeps its designer
            // state.
            if (_VModelPtr == null)
                return;
            // The cast throws InvalidCastException if the view model is of a different type.
            var viewModel = (ViewModel_XtraUserControl_BasicSettingCorner)_VModelPtr;
            if (viewModel.VModel_AxisType != null)
                xtraUserControl_AxisType1.SetModel(viewModel.VModel_AxisType);
            if (viewModel.VModel_Identification != null)
                xtraUserControl_IdentificationServo.SetModel(viewModel.VModel_Identification);
            // Visibility follows the flag even when VModel_VirtualMode is null.
            if (viewModel.IsVirtualVisible)
                XtraUserControl_VirtualMode1.Visible = true;
            else
                XtraUserControl_VirtualMode1.Visible= false;
            // A hidden virtual-mode editor is not given a model, so it keeps whatever it had
            // before.
            if (viewModel.VModel_VirtualMode != null && viewModel.IsVirtualVisible)
                XtraUserControl_VirtualMode1.SetModel(viewModel.VModel_VirtualMode);
            if (viewModel.VModel_AxisUse!= null)
                xtraUserControl_AxisUse1.SetModel(viewModel.VModel_AxisUse);

            // The drive editor and its enclosing group box follow the same flag.
            XtraUserControl_BindingDrive1.Visible = viewModel.IsBindingControlVislble;
            if (viewModel.IsBindingControlVislble)
                groupControl_BindingDevice.Visible = true;
            else
                groupControl_BindingDevice.Visible = false;

            if (viewModel.VModel_BindingDevice != null && viewModel.IsBindingControlVislble)
                XtraUserControl_BindingDrive1.SetModel(viewModel.VModel_BindingDevice);

        }

        /// <summary>
        /// All five editors get the same flag, including any that are currently hidden.
        /// </summary>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            xtraUserControl_AxisType1.SetOnlineMode(isOnline);
            xtraUserControl_IdentificationServo.SetOnlineMode(isOnline);
            XtraUserControl_VirtualMode1.SetOnlineMode(isOnline);
            XtraUserControl_BindingDrive1.SetOnlineMode(isOnline);
            xtraUserControl_AxisUse1.SetOnlineMode(isOnline);
        }
    }
}
