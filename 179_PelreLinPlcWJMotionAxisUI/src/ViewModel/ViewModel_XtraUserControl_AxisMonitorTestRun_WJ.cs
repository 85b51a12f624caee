/*
 * Supplies the jog velocity, acceleration and deceleration that the base test-run panel reads and
 * writes. The three values are held as text and start at 5000, 2500 and 2500. The AxisSettingWJ
 * passed to the constructor is stored in a field for the lifetime of the view model.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System;
using System.Windows.Forms;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_AxisMonitorTestRun_WJ : ViewModel_XtraUserControl_AxisMonitorTestRunBase
    {
        AxisSettingWJ _AxisGroupPtr = null;
        /// <summary>
        /// Jog values are kept as raw strings. The setters store whatever text they receive, with
        /// no parsing or range check, so a value such as "abc" is held as is until something reads
        /// it.
        /// </summary>
        string _JogVel = "5000";
        string _JogAcc = "2500";
        string _JogDec = "2500";

        public ViewModel_XtraUserControl_AxisMonitorTestRun_WJ(AxisSettingWJ axisGroup)
        {
            this._AxisGroupPtr = axisGroup;
        }

        public override string Jog_Vel
        {
            get { return _JogVel; }
            set { _JogVel = value; }
        }

        public override string Jog_Acc
        {
            get { return _JogAcc; }
            set { _JogAcc = value; }
        }

        public override string Jog_Dec
        {
            get { return _JogDec; }
            set { _JogDec = value; }
        }
        public override void ClickFetch()
        {
            throw new NotImplementedException();
        }

        public override void ClickServoOnOff()
        {
            throw new NotImplementedException();
        }

        public override void ClickClearAllAxisErrorLog()
        { throw new NotImplementedException(); }
    }
}
