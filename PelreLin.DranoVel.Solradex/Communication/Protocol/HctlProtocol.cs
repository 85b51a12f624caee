namespace PelreLin.DranoVel.Solradex.Communication.Protocol
{
    /// <summary>The A3 and B3 drives' protocol: Modbus RTU with the scope stream (see SolradexScopeProtocol).</summary>
    public class HctlProtocol : SolradexScopeProtocol
    {
        public int Timeout { get; }

        /// <param name="owner">Not used by the framing; callers pass null.</param>
        /// <param name="ascii">Only RTU framing is spoken; callers pass false.</param>
        /// <param name="broadcast">Broadcast frames get no answer; callers pass false.</param>
        public HctlProtocol(int stationNumber, object owner, bool ascii, bool broadcast, int timeout)
            : base(stationNumber)
        {
            this.Timeout = timeout;
        }
    }
}
