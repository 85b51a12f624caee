/*
 * Ethernet link object class: the common class entry plus per-interface label and type lists.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IEthernetLinkClass : ICommonObjectClassEntry
    {
        IReadOnlyList<IInterfaceLabelN> InterfaceLabelList { get; }
        IReadOnlyList<IInterfaceTypeN> InterfaceTypeList { get; }
    }
}
