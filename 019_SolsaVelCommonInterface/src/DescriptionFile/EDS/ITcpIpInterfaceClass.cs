/*
 * Adds two read-only lists, IENetQCTN and IENetQCON entries, to a common object class entry.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface ITcpIpInterfaceClass : ICommonObjectClassEntry
    {
        IReadOnlyList<IENetQCTN> ENetQCTList { get; }

        IReadOnlyList<IENetQCON> ENetQCOList { get; }
    }
}
