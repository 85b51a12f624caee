/*
 * Monitor view model for a WJ axis that implements IViewModel_XtraUserControl_AxisMonitor_WJ. Its
 * constructor keeps the AxisSettingWJ and builds the nested test-run view model from that same
 * object, so the monitor and its test-run section both refer to one axis setting.
 */
using System;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_AxisMonitor_WJ : ViewModelBase, IViewModel_XtraUserControl_AxisMonitor_WJ
    {
        AxisSettingWJ _AxisGroupPtr = null;

        public ViewModel_XtraUserControl_AxisMonitor_WJ(AxisSettingWJ axisGroup)
        {
            this._AxisGroupPtr = axisGroup;
            // The property below has only a getter, so it can be assigned only here during
            // construction. After that it always returns this one instance.
            VModel_AxisMonitorTestRun_WJ = new ViewModel_XtraUserControl_AxisMonitorTestRun_WJ(axisGroup);
        }

        public ViewModel_XtraUserControl_AxisMonitorTestRun_WJ VModel_AxisMonitorTestRun_WJ { get; }

        public System.Drawing.Color EnableState { get => throw new NotImplementedException(); }

        public System.Drawing.Color AxisStandstill { get => throw new NotImplementedException(); }

        public System.Drawing.Color ForwardState { get => throw new NotImplementedException(); }

        public System.Drawing.Color BackwardState { get => throw new NotImplementedException(); }

        public string ServoAlarmMsg { get => throw new NotImplementedException(); }

        public string AxisStateMsg { get => throw new NotImplementedException(); }

        protected override void DisposeEvent()
        {

        }

        protected override void MultiLanguageImplement()
        {

        }
    }
}
