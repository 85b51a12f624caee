/*
 * Connection entry whose name is built from its number.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ConnectivityTestConnect1 : ConnectionNBase, IConnectivityTestConnect1
    {
        /// <summary>
        /// The argument is ignored and the number is set to 1, giving "ConnectivityTestConnect1".
        /// The parameterless constructor gives "ConnectivityTestConnect0" until Number is set.
        /// </summary>
        public ConnectivityTestConnect1(uint number) : base(1)
        {
        }

        public ConnectivityTestConnect1()
        {
            
        }

        public new string Name
        {
            get { return "ConnectivityTestConnect" + this.Number; }
        }
    }
}
