/*
 * Connection entry whose name is built from its number.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxiedConnectN : ConnectionNBase, IProxiedConnectN
    {
        public ProxiedConnectN(uint number) : base(number)
        {
        }

        public ProxiedConnectN()
        {
        }

        public new string Name
        {
            // Number 2 gives "ProxiedConnection2", but through a ConnectionNBase reference the
            // empty base Name is used instead.
            get { return "ProxiedConnection" + this.Number; }
        }
    }
}
