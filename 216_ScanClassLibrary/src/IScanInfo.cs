/*
 * Defines the settable values a scanned slave record exposes, so callers can read them without
 * knowing the concrete class.
 */
using System.Collections.Generic;

namespace ScanClassLibrary
{
    public interface IScanInfo
    {
        uint SlaveId { get; set; }
        uint PortSlave_A { get; set; }
        uint PortSlave_B { get; set; }
        uint PortSlave_C { get; set; }
        uint PortSlave_D { get; set; }
        ushort AutoIncAddress { get; set; }
        ushort SupportDC { get; set; }
        uint VendorId { get; set; }
        uint ProductCode { get; set; }
        uint RevisionNo { get; set; }
        uint SerialNo { get; set; }
        ushort StationAddr { get; set; }
        ushort AliasAddr { get; set; }
        ushort ALStatus { get; set; }
        ushort ALStatusCode { get; set; }
        /// <summary>
        /// An implementation may hand back a converted copy, as EcatScanInfo does, so change
        /// modules through the setter rather than by editing the returned list.
        /// </summary>
        List<IScanModule> Modules { get; set; }
    }
}
