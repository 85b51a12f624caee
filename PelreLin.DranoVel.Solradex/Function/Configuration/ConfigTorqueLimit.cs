namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Internal torque limits P1-12, P1-13 and P1-14.</summary>
    public class ConfigTorqueLimit : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigTorqueLimit";

        public SolradexConfigParm TorqueRegister1 { get; private set; }
        public SolradexConfigParm TorqueRegister2 { get; private set; }
        public SolradexConfigParm TorqueRegister3 { get; private set; }

        public ConfigTorqueLimit(SolradexDeviceConfiguration config) : base(config)
        {
            this.TorqueRegister1 = this.AddParm(1, 12);
            this.TorqueRegister2 = this.AddParm(1, 13);
            this.TorqueRegister3 = this.AddParm(1, 14);
        }
    }
}
