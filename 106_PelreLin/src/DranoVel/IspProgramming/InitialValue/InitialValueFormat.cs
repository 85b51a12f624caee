/*
 * Holds the header field values for the initial-value image: version 1, a 32-byte header size,
 * both table sizes, two checksums and 14 reserved bytes.
 */
using System;

namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
	public class InitialValueFormat
	{
		public ushort Version { get; set; } = 1;

		public ushort HeaderSize { get; set; } = 32;

		public int NonRetainTableSize { get; set; }

		public int RetainTableSize { get; set; }

		public uint Crc32Checksum { get; set; }

		public byte[] Reserve { get; set; } = new byte[14];

		public ushort Crc16Checksum { get; set; }

		public InitialValueFormat()
		{
		}
	}
}
