/*
 * Stores one scanned slave's identity, address and status values with a typed module list, which
 * it also offers through IScanInfo as IScanModule items.
 */
using System.Collections.Generic;

namespace ScanClassLibrary
{
    public class EcatScanInfo : IScanInfo
    {
        public uint SlaveId { get; set; }
        public uint PortSlave_A { get; set; }
        public uint PortSlave_B { get; set; }
        public uint PortSlave_C { get; set; }
        public uint PortSlave_D { get; set; }
        public ushort AutoIncAddress { get; set; }
        public ushort SupportDC { get; set; }
        public uint VendorId { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }
        public uint SerialNo { get; set; }
        public ushort StationAddr { get; set; }
        public ushort AliasAddr { get; set; }
        public ushort ALStatus { get; set; }
        public ushort ALStatusCode { get; set; }
        public List<EcatScanModule> Modules { get; set; }
        /// <summary>
        /// Each get builds a new list, so adding to it leaves Modules unchanged; set casts every
        /// item, throwing InvalidCastException for a non-EcatScanModule, and a null list throws on
        /// either side.
        /// </summary>
        List<IScanModule> IScanInfo.Modules
        {
            get { return Modules.ConvertAll(o => (IScanModule)o); }
            set { Modules = value.ConvertAll(o => (EcatScanModule)o); }
        }
    }
}
