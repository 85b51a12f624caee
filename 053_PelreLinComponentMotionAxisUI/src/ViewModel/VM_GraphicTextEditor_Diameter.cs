/*
 * Shows a diameter for a parameter that stores a circumference or pitch. Reads convert the stored
 * pitch to a diameter through ComputationMethod. Writes convert the typed diameter back and store
 * it as an IEEE 754 hex string. Minimum and Maximum are derived the same way from the parameter's
 * Min and Max. The parameter's change event is subscribed in the constructor and removed in
 * DisposeEvent, so the shown diameter follows outside changes.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using System.ComponentModel;
using System.Globalization;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicTextEditor_Diameter : VM_GraphicTextEditor
    {
        private IDdfParameterValue _circumferenceOrPitch;

        public VM_GraphicTextEditor_Diameter(IDdfParameterValue circumferenceOrPitch) : base()
        {
            _circumferenceOrPitch = circumferenceOrPitch;
            _circumferenceOrPitch.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get
            {
                // An unparsable stored value leaves pitch at 0, so the editor shows
                // PitchToDiameter(0) instead of failing.
                double.TryParse(_circumferenceOrPitch.GetValue(), out double pitch);
                return ComputationMethod.PitchToDiameter(pitch).ToString(DecimalNumber.DoubleFormat);
            }
            set
            {
                if (IsDisposing) return;
                bool result = true;
                // If parsing fails, diameter is 0 and the SetValue call below is skipped. result
                // stays false, which leads to the out-of-range dialog.
                result = double.TryParse(value.ToString(), out double diameter);
                double pitch = ComputationMethod.DiaMeterToPitch(diameter);
                if (result)
                    result = _circumferenceOrPitch.SetValue(pitch.ToIEEE754HexString());
                // The value is reformatted to three decimals only for the error message. For
                // example, 12.34567 is reported as 12.346, and unparsable text is reported as
                // 0.000.
                value = diameter.ToString("#0.000");
                if (!result) MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                DoAfterEditValueSetted?.Invoke();
                this.OnPropertyChanged(nameof(EditValue));
            }
        }

        public override string EditMask
        {
            get
            {
                // With "." as the culture's decimal separator, this accepts 12, -3.5 or 0.123456.
                // It rejects a trailing separator or more than six decimals.
                return @"[-]?[0-9]+([" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"][0-9]{1,6})?";
            }
        }

        public override string Minimum
        {
            get
            {
                double.TryParse(_circumferenceOrPitch.Min, out double pitch);
                return ComputationMethod.PitchToDiameter(pitch).ToString();
            }
        }

        public override string Maximum
        {
            get
            {
                double.TryParse(_circumferenceOrPitch.Max, out double pitch);
                return ComputationMethod.PitchToDiameter(pitch).ToString();
            }
        }

        protected override void DisposeEvent()
        {
            _circumferenceOrPitch.PropertyChanged -= RefreshEditValue;
        }
    }
}
