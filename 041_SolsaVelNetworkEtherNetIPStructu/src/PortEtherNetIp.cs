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

        private uint _ipAddress;

        /// <summary>
        /// Raised with the port, its id and the new address when the address changes.
        /// </summary>
        public event System.Action<PortEtherNetIp, int, uint> PortChangedIpAddress;

        public uint IpAddress
        {
            get => _ipAddress;
            set
            {
                if (_ipAddress == value)
                {
                    return;
                }
                _ipAddress = value;
                PortChangedIpAddress?.Invoke(this, Id, value);
            }
        }
    }
}
