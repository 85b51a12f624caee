namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// Motor and brake setup: P1-38 zero speed range, P1-42/P1-43 brake on and off delay
    /// (MBT1, MBT2), P1-52/P1-53 regenerative resistor value and capacity.
    /// </summary>
    public class ConfigMotorSetup : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigMotorSetup";

        public SolradexConfigParm ZeroSpeedRange { get; private set; }
        public SolradexConfigParm MBT1 { get; private set; }
        public SolradexConfigParm MBT2 { get; private set; }
        public SolradexConfigParm RegenerativeResistor { get; private set; }
        public SolradexConfigParm RegenerativeResistorCapacity { get; private set; }

        public ConfigMotorSetup(SolradexDeviceConfiguration config) : base(config)
        {
            this.ZeroSpeedRange = this.AddParm(1, 38);
            this.MBT1 = this.AddParm(1, 42);
            this.MBT2 = this.AddParm(1, 43);
            this.RegenerativeResistor = this.AddParm(1, 52);
            this.RegenerativeResistorCapacity = this.AddParm(1, 53);
        }
    }
}
