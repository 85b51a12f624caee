/*
 * Communication parameters: display labels plus lists of serial (ICom) and Ethernet (IEth)
 * settings.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IParamComm
    {
        IDisplay Display { get; }

        IEnumerable<ICom> ComList { get; }

        IEnumerable<IEth> EthList { get; }

    }
}
