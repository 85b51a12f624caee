using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Internal speed limits P1-09, P1-10 and P1-11; the motor's maximum speed is P1-55 (shown read-only).</summary>
    public class ConfigSpeedLimit : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigSpeedLimit";

        public SolradexConfigParm SpeedRegister1 { get; private set; }
        public SolradexConfigParm SpeedRegister2 { get; private set; }
        public SolradexConfigParm SpeedRegister3 { get; private set; }

        private readonly IParameterItem maxSpeedParm;
        private readonly SolradexConfigParm maxSpeed;

        /// <summary>The maximum speed (P1-55), read with the page; shown only, never written.</summary>
        public string MaxMotorSpeed => this.maxSpeed.BufferValue;

        public ConfigSpeedLimit(SolradexDeviceConfiguration config) : base(config)
        {
            this.SpeedRegister1 = this.AddParm(1, 9);
            this.SpeedRegister2 = this.AddParm(1, 10);
            this.SpeedRegister3 = this.AddParm(1, 11);
            this.maxSpeedParm = this.SolradexParameterSetting.GetParameter(1, 55);
            this.maxSpeed = new SolradexConfigParm(this.maxSpeedParm);
        }

        public override void Upload()
        {
            base.Upload();
            IParameterItem parameter = this.maxSpeedParm;
            this.SolradexParameterSetting.GetValue(ref parameter, true);
            this.RaisePropertyChanged(() => this.MaxMotorSpeed);
        }
    }
}
