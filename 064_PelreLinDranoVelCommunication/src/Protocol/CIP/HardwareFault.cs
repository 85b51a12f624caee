namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// The Hardware Fault
    /// </summary>
    public enum HardwareFault : byte
    {
        /// <summary>
        ///  NoDetected
        /// </summary>
        NoDetected = 0x00,

        /// <summary>
        /// Fault
        /// </summary>
        Fault = 0x40,
    }
}
