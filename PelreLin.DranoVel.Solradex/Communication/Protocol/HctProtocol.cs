namespace PelreLin.DranoVel.Solradex.Communication.Protocol
{
    /// <summary>The A2 drives' protocol: Modbus RTU with the scope stream (see SolradexScopeProtocol).</summary>
    public class HctProtocol : SolradexScopeProtocol
    {
        /// <summary>How the drive writes its numbers.</summary>
        public enum CType
        {
            Digit10
        }

        public CType NumberType { get; }

        public ushort Timeout { get; }

        /// <param name="owner">Not used by the framing; callers pass null.</param>
        /// <param name="ascii">Only RTU framing is spoken; callers pass false.</param>
        /// <param name="broadcast">Broadcast frames get no answer; callers pass false.</param>
        public HctProtocol(int stationNumber, object owner, CType numberType, bool ascii, bool broadcast, ushort timeout)
            : base(stationNumber)
        {
            this.NumberType = numberType;
            this.Timeout = timeout;
        }
    }
}
