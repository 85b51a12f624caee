/*
 * Connection entry whose name is built from its number, with one flag for each connection value
 * from OtoTRPI through Path.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxyConnectN : ConnectionNBase, IProxyConnectN
    {
        public ProxyConnectN(uint number) : base(number)
        {
        }

        public ProxyConnectN()
        {
        }

        public new string Name
        {
            // Number 4 gives "ProxyConnect4", and the parameterless constructor gives
            // "ProxyConnect0".
            get { return "ProxyConnect" + this.Number; }
        }

        /// <summary>
        /// Each flag sits beside the base value of the same name. All flags default to false, and
        /// nothing here reads them.
        /// </summary>
        public bool IsModuleOtoTRPI { get; set; }
        public bool IsModuleOtoTSize { get; set; }
        public bool IsModuleOtoTFormat { get; set; }
        public bool IsModuleTtoORPI { get; set; }
        public bool IsModuleTtoOSize { get; set; }
        public bool IsModuleTtoOFormat { get; set; }
        public bool IsModuleProxyConfigSize { get; set; }
        public bool IsModuleProxyConfigFormat { get; set; }
        public bool IsModuleTargetConfigSize { get; set; }
        public bool IsModuleTargetConfigFormat { get; set; }
        public bool IsModuleConnectionNameString { get; set; }
        public bool IsModuleHelpString { get; set; }
        public bool IsModulePath { get; set; }
    }
}
