namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Internal torque limits P1-12, P1-13 and P1-14.</summary>
    public class ConfigTorqueLimit : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigTorqueLimit";

        public SolradexConfigParm TorqueLimit1 { get; private set; }
        public SolradexConfigParm TorqueLimit2 { get; private set; }
        public SolradexConfigParm TorqueLimit3 { get; private set; }

        public ConfigTorqueLimit(SolradexDeviceConfiguration config) : base(config)
        {
            this.TorqueLimit1 = this.AddParm(1, 12);
            this.TorqueLimit2 = this.AddParm(1, 13);
            this.TorqueLimit3 = this.AddParm(1, 14);
        }
    }
}
