/*
 * Connection entry whose name is built from its number.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ConnectionN : ConnectionNBase, IConnectionN
    {
        public ConnectionN(uint number) : base(number) {
        }

        public ConnectionN()
        {
            
        }

        public string Name
        {
            // Number 3 gives "Connection3". This hides the base Name, so through a ConnectionNBase
            // reference the result is empty.
            get { return "Connection" + this.Number; }
        }
    }
}
