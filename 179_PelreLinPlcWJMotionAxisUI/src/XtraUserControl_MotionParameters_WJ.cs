/*
 * Binds the WJ motion-parameter page to a ViewModel_XtraUserControl_MotionParameters_WJ. This
 * covers the maximum velocity editor and its RPM editor, the acceleration/deceleration setting
 * control, the motion curve control and the velocity unit label. Binding is skipped while
 * _VModelPtr is null, and each member is bound only when it is non-null.
 */
using System.Windows.Forms;

using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_MotionParameters_WJ : XtraUserControlBase
    {
        /// <summary>
        /// The Constructor.
        /// </summary>
        internal XtraUserControl_MotionParameters_WJ()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (this._VModelPtr == null) return;

            ViewModel_XtraUserControl_MotionParameters_WJ vmodel = (ViewModel_XtraUserControl_MotionParameters_WJ)this._VModelPtr;

            if (vmodel.MaxVelocity != null)
            {
                vmodel.MaxVelocity.BindingTextEditor(this.textEdit_MaxVel, true);
            }

            if (vmodel.MaxVelocityRPM != null)
            {
                vmodel.MaxVelocityRPM.BindingTextEditor(this.textEdit_RPM, true);
            }

            if (vmodel.VModel_AccDecSetting != null)
            {
                this.xtraUserControl_AccDecSetting1.SetModel(vmodel.VModel_AccDecSetting);
            }

            if (vmodel.VModel_XtraUserControl_MotionParameterCurves_WJ != null)
            {
                this.XtraUserControl_MotionParameterCurves1.SetModel(vmodel.VModel_XtraUserControl_MotionParameterCurves_WJ);
                // The acc/dec view model receives the same RefreshAllCharts the curves view model
                // exposes. If either view model is null, the two are not linked.
                if (vmodel.VModel_AccDecSetting != null)
                {
                    vmodel.VModel_AccDecSetting.RefreshAllCharts = vmodel.VModel_XtraUserControl_MotionParameterCurves_WJ.RefreshAllCharts;
                }
            }

            // The unit label's Text follows UnitDisplay.VelocityUnit, the same property the homing
            // page shows beside its speeds.
            this.labelControl_MaxVelUnit.DataBindings.Add("Text", vmodel.UnitDisplay, nameof(vmodel.UnitDisplay.VelocityUnit));
        }

    }
}
