/*
 * Input and output addresses and counts, all held as unparsed strings.
 */
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICan
    {
        String InputAddr { get; }
        String InputCount { get; }
        String OutputAddr { get; }
        String OutputCount { get; }
    }
}
