namespace SolsaVel.Define.Protocol.HWCONFIG.IOLink
{
    /// <summary>
    /// A block of process data of an IO-Link port: its first address and its length.
    /// </summary>
    public class PortAddress
    {
        public ushort StartValue { get; set; }

        public ushort Length { get; set; }
    }

    /// <summary>
    /// The direction of IO-Link data, as the events of a port tell it.
    /// </summary>
    public enum IOLinkType
    {
        DataFromMaster,
        DataFromDevice,
    }
}
