namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// Serial communication: P3-00 station number (hex), P3-03 the reaction to a communication
    /// fault (0 keeps operating, 1 decelerates to a stop) and P3-04 the communication timeout.
    /// </summary>
    public class ConfigCommunication : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigCommunication";

        public SolradexConfigParm StationNumber { get; private set; }
        public SolradexConfigParm FaultReaction { get; private set; }
        public SolradexConfigParm Timeout { get; private set; }

        public ConfigCommunication(SolradexDeviceConfiguration config) : base(config)
        {
            this.StationNumber = this.AddParm(3, 0);
            this.FaultReaction = this.AddParm(3, 3);
            this.Timeout = this.AddParm(3, 4);
        }
    }
}
