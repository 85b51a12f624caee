/*
 * Looks up the configured byte width of each extended-monitor data type and reads a value of that
 * width from a binary stream. GetValue asks GetByteLength for the width, then reads 1, 2, 4 or 8
 * bytes and converts multi-byte values from network (big-endian) order to host order. Any other
 * width reads nothing and yields 0. The width properties must be set before reading, because they
 * default to 0.
 */
using System.IO;
using System.Net;

namespace PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor
{
	public class ExtMonDataTypeConfig
	{

		public int BOOL_Length { get; set; }
		public int SINT_Length { get; set; }
		public int INT_Length { get; set; }
		public int DINT_Length { get; set; }
		public int LINT_Length { get; set; }
		public int USINT_Length { get; set; }
		public int UINT_Length { get; set; }
		public int UDINT_Length { get; set; }
		public int ULINT_Length { get; set; }
		public int REAL_Length { get; set; }
		public int LREAL_Length { get; set; }
		public int BYTE_Length { get; set; }
		public int WORD_Length { get; set; }
		public int DWORD_Length { get; set; }
		public int LWORD_Length { get; set; }
		public int TIME_Length { get; set; }
		public int TOD_Length { get; set; }
		public int DATE_Length { get; set; }
		public int DT_Length { get; set; }

		/// <summary>
		/// UNDEFINED and any value outside the enum give 0, so GetValue reads no bytes for them.
		/// </summary>
		private int GetByteLength(ExtMonDataType dataType)
		{
			switch (dataType)
			{
				case ExtMonDataType.BOOL:
					return this.BOOL_Length;
				case ExtMonDataType.SINT:
					return this.SINT_Length;
				case ExtMonDataType.INT:
					return this.INT_Length;
				case ExtMonDataType.DINT:
					return this.DINT_Length;
				case ExtMonDataType.LINT:
					return this.LINT_Length;
				case ExtMonDataType.USINT:
					return this.USINT_Length;
				case ExtMonDataType.UINT:
					return this.UINT_Length;
				case ExtMonDataType.UDINT:
					return this.UDINT_Length;
				case ExtMonDataType.ULINT:
					return this.ULINT_Length;
				case ExtMonDataType.REAL:
					return this.REAL_Length;
				case ExtMonDataType.LREAL:
					return this.LREAL_Length;
				case ExtMonDataType.BYTE:
					return this.BYTE_Length;
				case ExtMonDataType.WORD:
					return this.WORD_Length;
				case ExtMonDataType.DWORD:
					return this.DWORD_Length;
				case ExtMonDataType.LWORD:
					return this.LWORD_Length;
				case ExtMonDataType.TIME:
					return this.TIME_Length;
				case ExtMonDataType.TOD:
					return this.TOD_Length;
				case ExtMonDataType.DATE:
					return this.DATE_Length;
				case ExtMonDataType.DT:
					return this.DT_Length;
				case ExtMonDataType.UNDEFINED:
					return 0;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The reader advances only by the width it reads. A width other than 1, 2, 4 or 8 consumes
		/// no bytes and leaves the stream position unchanged.
		/// </summary>
		public long GetValue(ref BinaryReader reader, ExtMonDataType dataType)
		{
			long value = 0;
			int length = GetByteLength(dataType);
			try
			{
				if (length == 1)
				{
					// A single byte is read unsigned, so 0xFF gives 255. The wider reads are
					// signed, so the bytes FF FF give -1.
					value = reader.ReadByte();
				}
				else if (length == 2)
				{
					// On a little-endian host the bytes 01 02 are read as 0x0201, and
					// NetworkToHostOrder swaps them to 0x0102, which is 258.
					value = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				else if (length == 4)
				{
					value = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				else if (length == 8)
				{
					value = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				}
			}
			catch
			{
			}
			// The empty catch keeps value at 0 when a read throws, for example at the end of the
			// stream, so the caller gets 0 with no error.
			return value;
		}
	}
}
