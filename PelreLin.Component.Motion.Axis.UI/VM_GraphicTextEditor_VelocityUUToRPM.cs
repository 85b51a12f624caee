using System.ComponentModel;
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Shows a velocity parameter (user units per second) as motor revolutions per minute:
    /// rpm = velocity * 60 / (circumference or pitch) * gearbox input / gearbox output.
    /// An entry in rpm is stored back as velocity.
    /// </summary>
    public class VM_GraphicTextEditor_VelocityUUToRPM : VM_GraphicTextEditor_ParamDouble
    {
        protected IDdfParameterValue Para_CircumferenceOrPitch;
        protected IDdfParameterValue Para_GearBoxOutput;
        protected IDdfParameterValue Para_GearBoxInput;

        public VM_GraphicTextEditor_VelocityUUToRPM(IDdfParameterValue paraVelocity, IDdfParameterValue paraCircumferenceOrPitch,
            IDdfParameterValue paraGearBoxOutput, IDdfParameterValue paraGearBoxInput) : base(paraVelocity)
        {
            Para_CircumferenceOrPitch = paraCircumferenceOrPitch;
            Para_GearBoxOutput = paraGearBoxOutput;
            Para_GearBoxInput = paraGearBoxInput;
            foreach (var para in new[] { Para_CircumferenceOrPitch, Para_GearBoxOutput, Para_GearBoxInput })
                if (para != null) para.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get { return GetRpm(ToDouble(base.EditValue)).ToString(Format); }
            set { base.EditValue = GetVelocity(ToDouble(value)).ToString(); }
        }

        public override string Minimum => GetRpm(ToDouble(base.Minimum)).ToString();

        public override string Maximum => GetRpm(ToDouble(base.Maximum)).ToString();

        public override string EditMask => VM_GraphicTextEditor_ParaDoubleAccuracy.AccuracyMask(6);

        protected virtual string Format => DecimalNumber.DoubleFormat;

        /// <summary>
        /// Motor rpm of a velocity in user units per second; 0 while the mechanism is not set.
        /// </summary>
        protected double GetRpm(double velocity)
        {
            double pitch = ToDouble(Para_CircumferenceOrPitch?.GetValue());
            double output = ToDouble(Para_GearBoxOutput?.GetValue());
            double input = ToDouble(Para_GearBoxInput?.GetValue());
            if (pitch <= 0 || output <= 0)
                return 0;
            return velocity * 60.0 / pitch * input / output;
        }

        protected double GetVelocity(double rpm)
        {
            double pitch = ToDouble(Para_CircumferenceOrPitch?.GetValue());
            double output = ToDouble(Para_GearBoxOutput?.GetValue());
            double input = ToDouble(Para_GearBoxInput?.GetValue());
            if (input <= 0)
                return 0;
            return rpm * pitch * output / (60.0 * input);
        }

        protected override void DisposeEvent()
        {
            foreach (var para in new[] { Para_CircumferenceOrPitch, Para_GearBoxOutput, Para_GearBoxInput })
                if (para != null) para.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }

    /// <summary>
    /// The rpm editor shown with the decimals of the axis's Accuracy parameter.
    /// </summary>
    public class VM_GraphicTextEditor_VelocityUUToRPMAccuracy : VM_GraphicTextEditor_VelocityUUToRPM
    {
        private readonly IDdfParameterValue _accuracy;

        public VM_GraphicTextEditor_VelocityUUToRPMAccuracy(IDdfParameterValue paraVelocity, IDdfParameterValue paraCircumferenceOrPitch,
            IDdfParameterValue paraGearBoxOutput, IDdfParameterValue paraGearBoxInput, IDdfParameterValue paraAccuracy)
            : base(paraVelocity, paraCircumferenceOrPitch, paraGearBoxOutput, paraGearBoxInput)
        {
            _accuracy = paraAccuracy;
            if (_accuracy != null)
                _accuracy.PropertyChanged += RefreshEditValue;
        }

        protected override string Format => DecimalNumber.GetFormat(VM_GraphicTextEditor_ParaDoubleAccuracy.Accuracy(_accuracy));

        public override string EditMask => VM_GraphicTextEditor_ParaDoubleAccuracy.AccuracyMask(VM_GraphicTextEditor_ParaDoubleAccuracy.Accuracy(_accuracy));

        protected override void DisposeEvent()
        {
            if (_accuracy != null)
                _accuracy.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }
}
