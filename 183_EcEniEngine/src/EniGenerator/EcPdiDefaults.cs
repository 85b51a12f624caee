namespace EcEniEngine.EniGenerator
{
    internal class EcPdiDefaults
    {
        /// <summary>
        /// Header lengths below are in bytes unless a name says otherwise.
        /// </summary>
        public const uint EthernetHdrBytelen           = 14;    // 6 dest-mac + 6 src-mac + 2 type
        public const uint EthernetVlanHdrBytelen       = 4;     // 2 TPID + 2 PRIO
        public const uint EthernetFramebufBytelen      = 1536;  // ethernet frame buffer size
        public const uint MinEthernetPacketSize        = 64;    // Min valid ethernet packet size
        public const uint EthernetMtuBytelen           = 1500;
        public const uint EcatHdrBytelen               = 2;
        public const uint EcatDgramHdrBytelen          = 10;    // 1 cmd + 1 idx + 4 adr + 2 len + 2 irq
        public const uint EcatWkcBytelen               = 2;
        /// <summary>
        /// 1498 is the 1500-byte Ethernet MTU minus the 2-byte EtherCAT header.
        /// </summary>
        public const uint EcatMtuBytelen               = 1498;
        public const uint PdAutoLogicalByteaddr        = 0x80000000; // If logical address is 0x80000000, EnGenerator will assign automatic values.
        public const uint PdPinnedLogicalByteaddr      = 0x40000000; // If logical address is 0x40000000, EnGenerator will pin addresses to slave configuration addresses.
        public const uint PdMboxstateLogicalByteaddr   = 0x09000000; // Default location
        public const uint DcRecvtimeBytelen            = 4;
        public const uint DcSystemtimeDiffBytelen      = 4;
        public const uint AlstatusBytelen              = 2;
        public const uint LaddrDgramAlignment          = 0x0800;
        public const uint LaddrDgramAlignmentBitmask   = 0x3FFF;
        public const uint LaddrFrameAlignment          = 0x100000;
        public const uint LaddrFrameAlignmentBitmask   = 0x7FFFFF;
        public const uint EthernetFrameMinimumSize     = 84; // 64 Byte ethernet + 20 Byte gap
    }
}
