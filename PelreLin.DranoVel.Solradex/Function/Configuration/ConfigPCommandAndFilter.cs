namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Position command input and its filters: P1-00 pulse input type, P1-08 smoothing, P1-68 moving filter.</summary>
    public class ConfigPCommandAndFilter : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPCommandAndFilter";

        public override bool IsEnabled => this.IsPositionMode;

        public SolradexConfigParm PulseInputType { get; private set; }
        public SolradexConfigParm LowPassFilter { get; private set; }
        public SolradexConfigParm MovingFilter { get; private set; }

        public ConfigPCommandAndFilter(SolradexDeviceConfiguration config) : base(config)
        {
            this.PulseInputType = this.AddParm(1, 0);
            this.LowPassFilter = this.AddParm(1, 8);
            this.MovingFilter = this.AddParm(1, 68);
        }
    }
}
