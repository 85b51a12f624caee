/*
 * Read-only description of an EtherNet/IP node, with numeric vendor, type and product codes and a
 * two-byte revision alongside text fields.
 */
using System;

namespace PelreLin.DranoVel.Communication.Protocol.EthenetIP
{
    public interface IEipNodeInfo
    {
        string ProductName { get; }
        ushort VendorCode { get; }
        ushort ProductType { get; }
        ushort ProductCode { get; }
        byte MajorRevision { get; }
        byte MinorRevision { get; }
        string DeviceIP { get; }
        string EdsFileName { get; }

        /// <summary>
        /// These are kept as text, apart from the numeric revisions above.
        /// </summary>
        string Version { get; }
        string SerialNumber { get; }
    }
}
