namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// A key-value item whose value is an IPv4 address.
    /// </summary>
    public interface IEipParameterItem_KeyValue_IpAddress : IEipParameterItem_KeyValue
    {
    }
}
