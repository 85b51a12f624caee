namespace SolsaVel.Common.Communication.Protocol.DNP3
{
    /// <summary>
    /// One DNP3 data exchange row packed for the device.
    /// </summary>
    public class Dnp3PackedDataExchange
    {
    }
}
