using System;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// A flags enum, so WithProtocolHeaders and WithVlanTag can be combined. DefaultLayout is 0 and
    /// adds no extra header.
    /// </summary>
    [Flags]
    public enum SettingsProcessImageLayout
    {
        /// <summary>
        ///     Klemmenbus process image layout for the AdsIN cpp library,
        ///     with 2 bytes AdsPort and 4 bytes IOffs field in header, little endian encoding
        /// </summary>
        DefaultLayout = 0,

        /// <summary>
        ///     Added 2 byte ads port and 4 byte ams netid header to every PDO entry
        /// </summary>
        WithProtocolHeaders = 1,

        /// <summary>
        ///     Added 2 byte VLAN Tag header to every PDO entry
        /// </summary>
        WithVlanTag = 2
    }
}
