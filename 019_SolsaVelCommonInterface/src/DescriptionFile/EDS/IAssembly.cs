/*
 * Assembly object class: the common class entry plus lists of assemblies, variants, bit string
 * variants and arrays. It restates Revision and the instance counts as nullable, so an implementer
 * must provide both the ushort and the ushort? forms.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IAssembly : ICommonObjectClassEntry
    {
        /// <summary>
        ///     {FF-NULL, Infinity, USINT-First USINT-Most-Recent-Revision
        /// </summary>
        ushort? Revision { get; set; }

        /// <summary>
        /// Hides the non-nullable MaxInst of ICommonObjectClassEntry.
        /// </summary>
        ushort? MaxInst { get; }

        ushort? NumberOfStaticInstances { get; }
        ushort? MaxNumberOfDynamicInstances { get; }
        IReadOnlyList<IAssemNBase> AssemList { get; }
        IReadOnlyList<IVariantNBase> VariantList { get; }
        IReadOnlyList<IBitStringVariantN> BitStringVariantList { get; }
        IReadOnlyList<IArrayN> ArrayList { get; }
    }
}
