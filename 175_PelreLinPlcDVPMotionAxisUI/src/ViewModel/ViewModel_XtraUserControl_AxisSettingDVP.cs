/*
 * View model behind the DVP axis settings control. On construction it registers itself as the
 * axis's BindingControl. For rotating, linear and multiple axes it also builds the graphic
 * controller and the unit-and-transmission view model from it, and subscribes to the axis online
 * flag. Online changes, or an explicit RefreshOnlineMode call, read the flag and pass it to
 * SetOnlineState. Import, export and restore are passed to the axis and to
 * AxisAppFunctionalHandlerDVP.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using System.ComponentModel;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_AxisSettingDVP : ViewModelBase
    {
        private AxisSettingDVP _axisPtr;
        private ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew vModel_UnitAndTransmissionMechanismPageNew;
        private GraphicViewControllerDVP ViewController;
        public ViewModel_XtraUserControl_AxisSettingDVP(AxisSettingDVP axisSetting)
        {
            _axisPtr = axisSetting;
            // The export dialog checks for this link, and DisposeEvent clears it again.
            _axisPtr.BindingControl = this;
            var mgrItem = _axisPtr.GroupItemsMgr;

            // The controller, the sub view model and the online subscription exist only for these
            // three types. Otherwise VModel_UnitAndTransmissionMechanismPageNew returns null.
            if (_axisPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Rotating ||
                _axisPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Linear ||
                _axisPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Multiple)
            {
                ViewController = new GraphicViewControllerDVP(_axisPtr);

                vModel_UnitAndTransmissionMechanismPageNew = new ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew(ViewController);

                _axisPtr.IsOnline.PropertyChanged += new PropertyChangedEventHandler(OnlineStateChange);

            }
        }

        internal AxisSettingDVP AxisSettingPtr { get { return _axisPtr; } }
        internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew VModel_UnitAndTransmissionMechanismPageNew { get { return vModel_UnitAndTransmissionMechanismPageNew; } }

        internal void RefreshOnlineMode()
        {
            // The handler ignores its arguments and reads the flag itself, so calling it with
            // nulls applies the current state on demand.
            OnlineStateChange(null, null);
        }

        /// <summary>
        /// 回復預設值
        /// </summary>
        internal void RestoreToDefaultValue()
        {
            _axisPtr.RestoreToDefaultValue();
        }

        internal void BarButtonItem_Import_ItemClick()
        {
            AxisAppFunctionalHandlerDVP.OpenAxisImportDialog(this._axisPtr);
        }

        internal void BarButtonItem_Export_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AxisAppFunctionalHandlerDVP.OpenAxisExportDialog(this._axisPtr);
        }

        /// <summary>
        /// The controller may be null for unsupported axis types, hence the null-conditional call.
        /// Clearing BindingControl makes later export requests on this axis do nothing.
        /// </summary>
        protected override void DisposeEvent()
        {
            //Group Item
            ViewController?.Dispose();

            _axisPtr.BindingControl = null;

            _axisPtr.IsOnline.PropertyChanged -= new PropertyChangedEventHandler(OnlineStateChange);
        }

        protected override void MultiLanguageImplement()
        {
        }
        private void OnlineStateChange(object sender, PropertyChangedEventArgs e)
        {
            // Always reads the live value rather than anything carried by the event, so every
            // trigger applies the latest state.
            bool isOnline = (_axisPtr as AxisSettingDVP).IsOnline.Value;
            this.SetOnlineState(isOnline);
        }
    }
}
