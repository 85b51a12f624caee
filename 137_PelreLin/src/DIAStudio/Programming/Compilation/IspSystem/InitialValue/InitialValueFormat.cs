using System;

namespace PelreLin.DIAStudio.Programming.Compilation.IspSystem.InitialValue
{
    // 32 bytes
	// 	Version(2 Bytes), fixed value =0x0001
	// 	Header Size(2 Bytes), fixed value =0x0020
	// 	Reserve(14 Bytes), fixed value =0
	// 	NonRetain Size(4 Bytes)
	// 	Retain Size(4 Bytes)
	// 	CRC-32 of NonRetain + Retain(4 Bytes)
	// 	CRC-16(2 Bytes)
    public class InitialValueFormat
    {
        public ushort Version { get; set; } = 1;
        /// <summary>
        /// 0x20 is 32, the whole header length, matching the layout listed above.
        /// </summary>
        public ushort HeaderSize { get; set; } = 0x20;
        /// <summary>
        /// Must stay exactly 14 bytes so the fields sum to 32: 2+2+14+4+4+4+2; a different length
        /// shifts every later field.
        /// </summary>
        public byte[] Reserve { get; set; } = new byte[14];
        public int NonRetainTableSize { get; set; }
        public int RetainTableSize { get; set; }
        public uint Crc32Checksum { get; set; }
        public ushort Crc16Checksum { get; set; }
    }
}
