/*
 * Base for servo-setting view models that expose a pulses-per-motor-rotation editor; subclasses
 * assign _PulsePerMotorRotation, and GetPulsePerMorRotation returns its edit value as text, or an
 * empty string when none is assigned.
 */
using System.ComponentModel;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraForm_NonDeltaServoSetting : SolsaVel.Common.Utility.PropertyObservable
    {
        #region Properties
        protected VM_GraphicTextEditor _PulsePerMotorRotation;
        internal virtual VM_GraphicTextEditor PulsePerMotorRotation => _PulsePerMotorRotation;
        #endregion

        #region Method
        public string GetPulsePerMorRotation()
        {
            return (_PulsePerMotorRotation == null) ? string.Empty : _PulsePerMotorRotation.EditValue.ToString();
        }
        #endregion
    }
}
