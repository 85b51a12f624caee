/*
 * Groups revision and instance-count values with four lists of numbered assembly, variant,
 * bit-string variant and array entries. The constructor starts all four lists empty, so they stay
 * non-null unless a caller assigns null.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Assembly : CommonObjectClassEntry, IAssembly
    {
        public Assembly()
        {
            // Each list of a concrete type is stored as a read-only list of the matching
            // interface.
            this.AssemList = new List<AssemNBase>();
            this.VariantList = new List<VariantNBase>();
            this.BitStringVariantList = new List<BitStringVariantN>();
            this.ArrayList = new List<ArrayN>();
        }

        public ushort? Revision { get; set; }
        public ushort? MaxInst { get; set; }
        public ushort? NumberOfStaticInstances { get; set; }
        public ushort? MaxNumberOfDynamicInstances { get; set; }
        public IReadOnlyList<IAssemNBase> AssemList { get; set; }
        public IReadOnlyList<IVariantNBase> VariantList { get; set; }
        public IReadOnlyList<IBitStringVariantN> BitStringVariantList { get; set; }
        public IReadOnlyList<IArrayN> ArrayList { get; set; }
    }
}
