/*
 * Ethernet settings held as strings: mode, IP address, mask and port.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEth
    {
        String Mode { get; }
        String IP { get; }
        String Mask { get; }
        String Port { get; }
    }
}
