namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Encoder pulse output: P1-46, the number of output pulses per motor revolution.</summary>
    public class ConfigPulseOutput : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPulseOutput";

        private Parameter.SolradexParameter PulseOutputNumParm => this.SolradexParameterSetting.GetParameter(1, 46) as Parameter.SolradexParameter;

        /// <summary>P1-46's value (pulses per revolution); 0 when the drive has no P1-46.</summary>
        public int PulseOutputNum
        {
            get
            {
                Parameter.SolradexParameter parameter = this.PulseOutputNumParm;
                return parameter == null ? 0 : (int)parameter.BufferValue;
            }
            set
            {
                Parameter.SolradexParameter parameter = this.PulseOutputNumParm;
                if (parameter != null && parameter.BufferValue != value)
                {
                    parameter.BufferValue = value;
                    RaisePropertyChanged(() => this.PulseOutputNum);
                }
            }
        }

        public ConfigPulseOutput(SolradexDeviceConfiguration config) : base(config)
        {
            this.AddParm(1, 46);
        }
    }
}
