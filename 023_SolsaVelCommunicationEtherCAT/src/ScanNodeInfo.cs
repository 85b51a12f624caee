/*
 * Turns raw scan replies into objects. ScanInfo decodes a fixed 48-byte node record into its
 * properties, and ScanModuleInfo decodes a variable-length record into a slave id, a length field
 * and a module list. Both read little-endian values with BinaryReader, so the order of reads is
 * the byte layout. ScanInfo.Parse never touches Modules, which starts as an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SolsaVel.Communication.EtherCAT
{
    public class ScanInfo : IScanInfo
    {
        /// <summary>
        /// This is the sum of the reads in Parse: five UInt32 (20 bytes), two UInt16 (4), four
        /// UInt32 (16) and four UInt16 (8) make 48 bytes.
        /// </summary>
        public static readonly int SCAN_NODE_INFO_LENGTH = 48;

        public ScanInfo()
        {
            Modules = new List<IScanModule>();
        }

        public UInt32 SlaveId { get; set; }
        public UInt32 PortSlave_A { get; set; }
        public UInt32 PortSlave_B { get; set; }
        public UInt32 PortSlave_C { get; set; }
        public UInt32 PortSlave_D { get; set; }
        public UInt16 AutoIncAddress { get; set; }
        public UInt16 SupportDC { get; set; }
        public UInt32 VendorId { get; set; }
        public UInt32 ProductCode { get; set; }
        public UInt32 RevisionNo { get; set; }
        public UInt32 SerialNo { get; set; }
        public UInt16 StationAddr { get; set; }
        public UInt16 AliasAddr { get; set; }
        public UInt16 ALStatus { get; set; }
        public UInt16 ALStatusCode { get; set; }

        public List<IScanModule> Modules { get; set; }

        public bool Parse(byte[] data)
        {
            // Any other length returns false before any property is changed, so a rejected buffer
            // leaves the previous values in place.
            if (data.Length != SCAN_NODE_INFO_LENGTH)
                return false;

            MemoryStream stream = new MemoryStream(data);
            BinaryReader sr = new BinaryReader(stream);

            SlaveId = sr.ReadUInt32();
            PortSlave_A = sr.ReadUInt32();
            PortSlave_B = sr.ReadUInt32();
            PortSlave_C = sr.ReadUInt32();
            PortSlave_D = sr.ReadUInt32();
            AutoIncAddress = sr.ReadUInt16();
            SupportDC = sr.ReadUInt16();
            VendorId = sr.ReadUInt32();
            ProductCode = sr.ReadUInt32();
            RevisionNo = sr.ReadUInt32();
            SerialNo = sr.ReadUInt32();
            StationAddr = sr.ReadUInt16();
            AliasAddr = sr.ReadUInt16();
            ALStatus = sr.ReadUInt16();
            ALStatusCode = sr.ReadUInt16();

            sr.Close();
            stream.Close();

            return true;
        }
    }

    public class ScanModuleInfo
    {
        public static readonly int SCAN_NODE_INFO_LENGTH = 48;
        public class Module : IScanModule
        {
            public UInt16 SlotIndex { get; set; }
            public UInt32 ModuleIdent { get; set; }
        }
        public UInt32 SlaveId { get; set; }
        public UInt16 ByteLength { get; set; }

        public List<IScanModule> Modules { get; set; } = new List<IScanModule>();
        /// <summary>
        /// Reads a 6-byte header, then 6-byte module records until the stream ends; for example, 18
        /// bytes give two modules. A trailing partial record throws EndOfStreamException. Modules
        /// is appended to, so parsing twice accumulates entries.
        /// </summary>
        public bool Parse(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader sr = new BinaryReader(stream);

            SlaveId = sr.ReadUInt32();
            ByteLength = sr.ReadUInt16();

            while (sr.BaseStream.Position != sr.BaseStream.Length)
            {
                Module module = new Module();
                module.SlotIndex = sr.ReadUInt16();
                module.ModuleIdent = sr.ReadUInt32();
                Modules.Add(module);
            }

            sr.Close();
            stream.Close();
            return true;
        }
    }
}
