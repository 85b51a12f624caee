/*
 * Declares the contracts for one node found by an EtherCAT bus scan: its identity, addresses, port
 * and application-layer status values, plus the modules reported for it, so callers can use scan
 * results without depending on the parsing classes.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Communication.EtherCAT
{
    public interface IScanInfo
    {
        UInt32 SlaveId { get; set; }
        UInt32 PortSlave_A { get; set; }
        UInt32 PortSlave_B { get; set; }
        UInt32 PortSlave_C { get; set; }
        UInt32 PortSlave_D { get; set; }
        UInt16 AutoIncAddress { get; set; }
        UInt16 SupportDC { get; set; }
        UInt32 VendorId { get; set; }
        UInt32 ProductCode { get; set; }
        UInt32 RevisionNo { get; set; }
        UInt32 SerialNo { get; set; }
        UInt16 StationAddr { get; set; }
        UInt16 AliasAddr { get; set; }
        UInt16 ALStatus { get; set; }
        UInt16 ALStatusCode { get; set; }

        List<IScanModule> Modules { get; set; }
    }

    public interface IScanModule
    {
        UInt16 SlotIndex { get; set; }
        UInt32 ModuleIdent { get; set; }
    }
}
