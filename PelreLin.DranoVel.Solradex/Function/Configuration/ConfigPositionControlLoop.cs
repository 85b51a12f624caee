namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Position loop: P2-00 gain, P2-02 feed-forward gain, P2-03 feed-forward smoothing, P2-53 integral compensation, P1-08 command low-pass filter.</summary>
    public class ConfigPositionControlLoop : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPositionControlLoop";

        public override bool IsEnabled => this.IsPositionMode;

        public SolradexConfigParm PositionLoopGain { get; private set; }
        public SolradexConfigParm PositionFeedforwardGain { get; private set; }
        public SolradexConfigParm PositionLoopSmoothingConstant { get; private set; }
        public SolradexConfigParm PositionIntegralCompensation { get; private set; }
        public SolradexConfigParm LowPassFilterTimeConstant { get; private set; }

        public ConfigPositionControlLoop(SolradexDeviceConfiguration config) : base(config)
        {
            this.PositionLoopGain = this.AddParm(2, 0);
            this.PositionFeedforwardGain = this.AddParm(2, 2);
            this.PositionLoopSmoothingConstant = this.AddParm(2, 3);
            this.PositionIntegralCompensation = this.AddParm(2, 53);
            this.LowPassFilterTimeConstant = this.AddParm(1, 8);
        }
    }
}
