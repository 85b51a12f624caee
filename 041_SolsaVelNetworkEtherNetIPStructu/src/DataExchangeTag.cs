using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// A tag imported for a tag connection: its identifier, the local address it stands at (type
    /// and number, and as written) and its length.
    /// </summary>
    public class DataExchangeTag
    {
        public string Identifiers { get; set; }

        public EthernetIPLocalAddressType AddressType { get; set; }

        public uint Address { get; set; }

        public string TotalAddress { get; set; }

        public int Length { get; set; }
    }
}
