namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// An Ethernet port of an EtherNet/IP module (one TCP/IP interface instance) with its address.
    /// </summary>
    public class PortEtherNetIp
    {
        public PortEtherNetIp()
        {
        }

        public PortEtherNetIp(uint ipAddress)
        {
            IpAddress = ipAddress;
        }

        public int Id { get; set; }

        public uint IpAddress { get; set; }
    }
}
