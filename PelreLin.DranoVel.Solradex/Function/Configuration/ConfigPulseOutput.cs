namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Encoder pulse output: P1-46, the number of output pulses per motor revolution.</summary>
    public class ConfigPulseOutput : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPulseOutput";

        public SolradexConfigParm PulseOutputNum { get; private set; }

        public ConfigPulseOutput(SolradexDeviceConfiguration config) : base(config)
        {
            this.PulseOutputNum = this.AddParm(1, 46);
        }
    }
}
