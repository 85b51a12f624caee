/*
 * Combinable layout flags; 0x03 sets both protocol headers and the VLAN tag.
 */
using System;

namespace SolsaVel.Network.EtherCAT.Eni
{
    [Flags]
    public enum SettingsProcessImageLayout
    {
        DefaultLayout = 0x00,
        WithProtocolHeaders = 0x01,
        WithVlanTag = 0x02,
    }
}
