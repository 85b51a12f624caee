/*
 * Numbered entry that can start with another entry's name, path, size and descriptor, plus two
 * flags that default to false.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxyAssemN : AssemNBase, IProxyAssemN
    {
        public ProxyAssemN(uint number) : base(number)
        {
            
        }

        public ProxyAssemN(uint number, AssemNBase assemNBase) : base(number)
        {
            // A null source throws NullReferenceException on this line, after the base number
            // check.
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }

        public bool IsModuleDescriptor { get; set; }
        public bool IsModuleMemberList { get; set; }
    }
}
