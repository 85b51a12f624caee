namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Position loop: P2-00 gain, P2-02 feed-forward gain, P2-03 feed-forward smoothing.</summary>
    public class ConfigPositionControlLoop : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPositionControlLoop";

        public override bool IsEnabled => this.IsPositionMode;

        public SolradexConfigParm PositionGain { get; private set; }
        public SolradexConfigParm FeedForwardGain { get; private set; }
        public SolradexConfigParm FeedForwardSmooth { get; private set; }

        public ConfigPositionControlLoop(SolradexDeviceConfiguration config) : base(config)
        {
            this.PositionGain = this.AddParm(2, 0);
            this.FeedForwardGain = this.AddParm(2, 2);
            this.FeedForwardSmooth = this.AddParm(2, 3);
        }
    }
}
