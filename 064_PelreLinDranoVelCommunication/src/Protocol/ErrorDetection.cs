using System.IO;

namespace PelreLin.DranoVel.Communication.Protocol
{
	/// <summary>
	/// Cyclic Redundancy Check(CRC)，the error detection during communicates.
	/// </summary>
	public static class ErrorDetection
    {
		/// <summary>
		/// Class CRC machine.
		/// </summary>
		public static class Crc
		{
			private static readonly uint[] crc32Table;

			/// <summary>
			/// Initializes static members of the crc32Table.
			/// </summary>
			static Crc()
			{
				// Reflected form of the standard CRC-32 polynomial, as used in zlib and Ethernet,
				// so bits are shifted right.
				uint crcPoly = 0xedb88320;
				crc32Table = new uint[256];

				uint tbIdx = 0;
				for (uint i = 0; i < crc32Table.Length; i++)
				{
					tbIdx = i;
					// Eight shifts per byte give the remainder for every possible byte value.
					for (int j = 8; j > 0; j--)
					{
						if ((tbIdx & 1) == 1)
						{
							tbIdx = (tbIdx >> 1) ^ crcPoly;
						}
						else
						{
							tbIdx >>= 1;
						}
					}

					crc32Table[i] = tbIdx;
				}
			}

			/// <summary>断碼檢查：CRC32计算方法：CRC的结果是32位</summary>
			/// <param name="bytes">檢查資料</param>
			/// <returns>返回值：CRC的结果是32位</returns>
			public static uint ComputeCrc32(byte[] bytes)
			{
				return ComputeCrc32(bytes, bytes.Length);
			}

			/// <summary>Computes the CRC32.</summary>
			/// <param name="bytes">檢查資料</param>
			/// <param name="length">The length.</param>
			/// <param name="offset">The offset.</param>
			/// <returns>uint.</returns>
			/// <remarks>
			/// 參考資料
			/// 1. https://www.ibm.com/developerworks/cn/linux/l-cn-zlib/index.html
			/// 2. ISO 3309-1979
			/// </remarks>
			public static uint ComputeCrc32(byte[] bytes, int length, int offset = 0)
			{
				// Start at all ones and invert at the end, the standard CRC-32 setting. Example:
				// the text "123456789" gives 0xCBF43926.
				uint result = 0xFFFFFFFF;
				// The loop covers length bytes, starting at index offset.
				for (int i = offset; i < offset + length; i++)
				{
					result = (result >> 8) ^ (crc32Table[(result ^ bytes[i]) & 0xff]);
				}

				return ~result;
			}

			/// <summary>Computes the CRC32.</summary>
			/// <param name="filePath">檢查資料</param>
			/// <returns>uint.</returns>
			/// <remarks>
			/// 參考資料
			/// 1. https://www.ibm.com/developerworks/cn/linux/l-cn-zlib/index.html
			/// 2. ISO 3309-1979
			/// </remarks>
			public static uint ComputeCrc32(string filePath)
			{
				return Crc.ComputeCrc32(File.ReadAllBytes(filePath));
			}
		}
	}
}
