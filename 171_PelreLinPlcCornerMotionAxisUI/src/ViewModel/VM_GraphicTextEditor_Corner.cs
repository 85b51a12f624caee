using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// An acceleration parameter (user units per s²) shown as the time in ms to reach a motor speed
    /// of 3000 rpm, the acceleration time constant of the drives. The motor speed of a velocity is
    /// that of VM_GraphicTextEditor_VelocityUUToRPM: rpm = v · 60 / pitch · C / D.
    /// </summary>
    internal class VM_GraphicTextEditor_AccToTAccms : VM_GraphicTextEditor_ParamDouble
    {
        private const double ReferenceRpm = 3000.0;

        private readonly IDdfParameterValue[] _mechanism;

        public VM_GraphicTextEditor_AccToTAccms(IDdfParameterValue paraAcceleration, IDdfParameterValue paraCircumferenceOrPitch,
            IDdfParameterValue paraGearBoxOutput, IDdfParameterValue paraGearBoxInput) : base(paraAcceleration)
        {
            _mechanism = new[] { paraCircumferenceOrPitch, paraGearBoxOutput, paraGearBoxInput };
            foreach (var para in _mechanism)
                if (para != null) para.PropertyChanged += RefreshEditValue;
        }

        /// <summary>
        /// 3000 rpm in user units per second; 0 while the mechanism is not set.
        /// </summary>
        private double ReferenceVelocity
        {
            get
            {
                double pitch = ToDouble(_mechanism[0]?.GetValue());
                double output = ToDouble(_mechanism[1]?.GetValue());
                double input = ToDouble(_mechanism[2]?.GetValue());
                return input <= 0 ? 0 : ReferenceRpm / 60.0 * pitch * output / input;
            }
        }

        /// <summary>
        /// The time in ms of an acceleration; 0 for none.
        /// </summary>
        internal double GetTAccms(double acceleration)
        {
            return acceleration <= 0 ? 0 : ReferenceVelocity / acceleration * 1000.0;
        }

        internal double GetAcceleration(double tAccms)
        {
            return tAccms <= 0 ? 0 : ReferenceVelocity / (tAccms / 1000.0);
        }

        public override object EditValue
        {
            get { return GetTAccms(ToDouble(base.EditValue)).ToString(DecimalNumber.DoubleFormat); }
            set { base.EditValue = GetAcceleration(ToDouble(value)).ToString(); }
        }

        /// <summary>
        /// The largest acceleration gives the shortest time; an acceleration of 0 allowed leaves
        /// the time without upper limit.
        /// </summary>
        public override string Minimum => GetTAccms(ToDouble(base.Maximum)).ToString();

        public override string Maximum => ToDouble(base.Minimum) <= 0 ? string.Empty : GetTAccms(ToDouble(base.Minimum)).ToString();

        protected override void DisposeEvent()
        {
            foreach (var para in _mechanism)
                if (para != null) para.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }

    /// <summary>
    /// A warning level in percent of a maximum (paraMaximum); the hint gives the level in the
    /// maximum's own unit.
    /// </summary>
    internal class VM_GraphicTextEditor_PercentageDouble : VM_GraphicTextEditor_ParamDouble
    {
        private readonly IDdfParameterValue _paraMaximum;

        public VM_GraphicTextEditor_PercentageDouble(IDdfParameterValue paraPercentage, IDdfParameterValue paraMaximum) : base(paraPercentage)
        {
            _paraMaximum = paraMaximum;
            _paraMaximum.PropertyChanged += RefreshEditValue;
        }

        public override string Hint => (ToDouble(_paraMaximum.GetValue()) * ToDouble(EditValue) / 100.0).ToString(DecimalNumber.DoubleFormat);

        protected override void DisposeEvent()
        {
            _paraMaximum.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }

    /// <summary>
    /// An identity value of the bound servo (vendor, device type, product code, revision): it comes
    /// from the device and is only shown.
    /// </summary>
    internal class VM_GraphicTextEditor_ServoInfo : VM_GraphicTextEditDdfPara
    {
        public VM_GraphicTextEditor_ServoInfo(IDdfParameterValue paraItem) : base(paraItem)
        {
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set { OnPropertyChanged(nameof(EditValue)); }
        }
    }
}
