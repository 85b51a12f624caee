/*
 * Base view model for the gear-ratio dialog. Subclasses supply the max-resolution and
 * pulses-per-turn calculations and assign the numerator and denominator editors. MaxResolution and
 * PulsePerTurn call those calculations on every read, so they are never cached. GetNumerator and
 * GetDenominator return the editors' values as text, or an empty string when an editor is not
 * assigned.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraForm_ServoGearRatio : ViewModelBase
    {
        protected VM_GraphicTextEditor unitNumerator;
        protected VM_GraphicTextEditor unitDenominator;

        protected abstract string GetMaxResolution();
        protected abstract string ComputePulsePerTurn();

        #region Properties
        public string MaxResolution { get { return GetMaxResolution(); } }
        public string PulsePerTurn { get { return ComputePulsePerTurn(); } }
        internal VM_GraphicTextEditor UnitNumerator => unitNumerator;
        internal VM_GraphicTextEditor UnitDenominator => unitDenominator;
        
        #endregion Properties
        #region Public Method

        public string GetDenominator()
        {
            return (unitDenominator == null) ? string.Empty : unitDenominator.EditValue.ToString();
        }

        public string GetNumerator()
        {
            return (unitNumerator == null) ? string.Empty : unitNumerator.EditValue.ToString();
        }
        #endregion Public Method

        #region EventFunction
        /// <summary>
        /// Attach this to the numerator or denominator editor so a change re-raises PulsePerTurn
        /// and the dialog's bound box recomputes.
        /// </summary>
        protected void PulsePerTurn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PulsePerTurn));
        }
        #endregion EventFunction


    }
}
