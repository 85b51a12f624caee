/*
 * Numbered entry that can start with another entry's name, path, size and descriptor.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxiedAssemExaN : AssemExaNBase, IProxiedAssemExaN
    {
        public ProxiedAssemExaN(uint number) : base(number) {}

        public ProxiedAssemExaN(uint number, AssemNBase assemNBase) : base(number)
        {
            // The source's number and members are not copied, so the member list starts empty.
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }
    }
}
