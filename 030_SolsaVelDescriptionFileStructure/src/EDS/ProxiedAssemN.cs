/*
 * Numbered entry that can start with another entry's name, path, size and descriptor.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxiedAssemN : AssemNBase, IProxiedAssemN
    {
        public ProxiedAssemN(uint number) : base(number) { }

        public ProxiedAssemN(uint number, AssemNBase assemNBase) : base(number)
        {
            // A null source throws NullReferenceException here, after the base number check;
            // members are not copied.
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }
    }
}
