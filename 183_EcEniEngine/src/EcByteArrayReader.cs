using DraneZa;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    ///  A helper class for reading bytes from byte arrays.
    /// </summary>
    public class EcByteArrayReader
    {
        private readonly byte[] _buf;
        private int _idx;

        /// <summary>
        /// Initializes a new instance of the <see cref="EcByteArrayReader"/> class. 
        /// </summary>
        /// <param name="buf"></param>
        public EcByteArrayReader(byte[] buf)
        {
            // A true result from AssertArgument means the check failed, so a null buffer raises
            // here rather than leaving _buf null.
            if (Logger.InternalError.AssertArgument(buf != null, "EcByteArrayReader: buf is null!"))
            {
                throw new ArgumentNullException("buf");
            }
            _buf = buf;
            _idx = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcByteArrayReader"/> class. 
        /// </summary>
        /// <param name="bytes"></param>
        public EcByteArrayReader(List<byte[]> bytes)
        {
            if (Logger.InternalError.AssertListArgument(bytes, "EcByteArrayReader: bytes is null!"))
            {
                throw new ArgumentNullException("bytes");
            }
            // The arrays are joined in list order into one buffer, so reads run across array
            // boundaries as if the input were a single block. For example, arrays of 2 and 3 bytes
            // give a 5-byte buffer.
            _buf = new byte[bytes.Sum(b => b.Length)];

            var idx = 0;
            foreach (var b in bytes)
            {
                Buffer.BlockCopy(b, 0, _buf, idx, b.Length);
                idx += b.Length;
            }
            _idx = 0;
        }

        /// <summary>
        /// Every typed reader below builds on this method. On any failure they return a zero or
        /// false default, so a value of 0 cannot be told apart from a read that ran out of data.
        /// </summary>
        private byte[] ReadBytes(int len)
        {
            if (Logger.InternalError.AssertArgument(_buf != null, "EcByteArrayReader.ReadBytes: _buf is null!"))
            {
                return null;
            }

            if (Logger.InternalError.AssertArgument(len > 0, "EcByteArrayReader.ReadBytes: len <= 0!"))
            {
                return null;
            }

            // Reading past the end returns null and leaves the cursor where it was. A later,
            // shorter read can therefore still succeed.
            if (_idx + len > _buf.Length)
            {
                return null;
            }

            try
            {
                var buf = new byte[len];

                Buffer.BlockCopy(_buf, _idx, buf, 0, len);
                _idx += len;
                return buf;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a boolean.
        /// </summary>
        /// <returns>The boolean.</returns>
        public bool ReadBool()
        {
            var buf = ReadBytes(1);
            if (buf == null)
            {
                return false;
            }
            // Only the byte value 1 counts as true; 2 or 0xFF read as false.
            return buf[0] == 1;
        }

        /// <summary>
        /// Reads a byte.
        /// </summary>
        /// <returns>The byte read at the cursor position.</returns>
        public byte ReadByte()
        {
            var buf = ReadBytes(1);
            if (buf == null)
            {
                return 0;
            }
            return buf[0];
        }

        /// <summary>
        /// Reads a byte.
        /// </summary>
        /// <returns>The byte read at the cursor position.</returns>
        public sbyte ReadSbyte()
        {
            var buf = ReadBytes(1);
            if (buf == null)
            {
                return 0;
            }
            return (sbyte)buf[0];
        }

        /// <summary>
        /// Reads an unsigned short.
        /// </summary>
        /// <returns>The unsigned short read at the cursor position.</returns>
        public ushort ReadUshort()
        {
            var buf = ReadBytes(2);
            if (buf == null)
            {
                return 0;
            }
            // BitConverter uses the byte order of the machine. On little-endian hosts the bytes
            // 0x34, 0x12 give 0x1234.
            return BitConverter.ToUInt16(buf, 0);
        }

        /// <summary>
        /// Reads an unsigned short from an array of bytes.
        /// </summary>
        /// <param name="bytes">The bytes to read the unsigned short from.</param>
        /// <returns>The unsigned short read from the array.</returns>
        public static ushort ReadUshort(byte[] bytes)
        {
            // A one-byte array passes this check, but the two-byte read then fails and the result
            // is 0.
            if (Logger.InternalError.AssertArgument(bytes != null && bytes.Length != 0, "EcByteArrayReader.ReadUshort: bytes is null!"))
            {
                return 0;
            }
            var reader = new EcByteArrayReader(bytes);
            return reader.ReadUshort();
        }

        /// <summary>
        /// Reads a short.
        /// </summary>
        /// <returns>The short read at the cursor position.</returns>
        public short ReadShort()
        {
            var buf = ReadBytes(2);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToInt16(buf, 0);
        }

        /// <summary>
        /// Reads an unsigned integer.
        /// </summary>
        /// <returns>The unsigned integer read at the cursor position.</returns>
        public uint ReadUint()
        {
            var buf = ReadBytes(4);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToUInt32(buf, 0);
        }

        /// <summary>
        /// Reads an integer.
        /// </summary>
        /// <returns>The integer read at the cursor position.</returns>
        public int ReadInt()
        {
            var buf = ReadBytes(4);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToInt32(buf, 0);
        }

        /// <summary>
        /// Reads an unsigned 64 bit integer.
        /// </summary>
        /// <returns>The unsigned 64 bit integer read at the cursor position.</returns>
        public ulong ReadUint64()
        {
            var buf = ReadBytes(8);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToUInt64(buf, 0);
        }

        /// <summary>
        /// Reads a 64 bit integer.
        /// </summary>
        /// <returns>The 64 bit integer read at the cursor position.</returns>
        public long ReadInt64()
        {
            var buf = ReadBytes(8);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToInt64(buf, 0);
        }

        /// <summary>
        /// Reads a float;
        /// </summary>
        /// <returns>The float read at the cursor position.</returns>
        public float ReadReal32()
        {
            var buf = ReadBytes(4);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToSingle(buf, 0);
        }

        /// <summary>
        /// Reads a double.
        /// </summary>
        /// <returns>The double read at the cursor position.</returns>
        public double ReadReal64()
        {
            var buf = ReadBytes(8);
            if (buf == null)
            {
                return 0;
            }
            return BitConverter.ToDouble(buf, 0);
        }

        /// <summary>
        /// Reads a byte array.
        /// </summary>
        /// <param name="len">The length of the array to read.</param>
        /// <returns>The byte array. If len is longer than the original byte array, the missing bytes will be initialized to 0.</returns>
        public byte[] ReadByteArray(int len)
        {
            if (Logger.InternalError.AssertArgument(len > 0, "EcByteArrayReader.ReadByteArray: len <= 0!"))
            {
                return null;
            }
            var buf = ReadBytes(len);
            // When too few bytes remain, the result is a zero-filled array of the requested
            // length, and the cursor does not move.
            return buf ?? new byte[len];
        }

        /// <summary>
        /// Sets bits in a byte.
        /// </summary>
        /// <remarks>
        /// An argument checker would have checked index and field before calling this method.
        /// </remarks>
        /// <param name="target">The target of the bit set.</param>
        /// <param name="field">The position of the bit to set.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>The resulting byte with the bit set at position.</returns>
        public static int SetBits(int target, int field, bool value)
        {
            // The mask is a byte, so only fields 0 to 7 have an effect. For example, target 0x05
            // with field 1 set to true gives 0x07, and with field 0 set to false gives 0x04.
            byte mask = 1;
            for (var i = 0; i < field; i++)
                mask = (byte)(mask << 1);

            return value ? (target | mask) : (target & ~mask);
        }

        /// <summary>
        /// Gets the bit in a byte array at a specific position.
        /// </summary>
        /// <param name="byt">The byte.</param>
        /// <param name="index">The index of the bit to read.</param>
        /// <returns>The bit in the byte array at a specific position.</returns>
        public static bool GetBits(byte byt, int index)
        {
            // Bit 0 is the least significant bit. For example, 0x04 at index 2 gives true, and at
            // index 1 gives false.
            if (index < 0 || index > 7)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte mask = 1;

            // set the field bit
            for (var i = 0; i < index; i++)
            {
                mask = (byte)(mask << 1);
            }
            var temp = (byte)(byt & mask);
            return temp != 0;
        }

        /// <summary>
        /// Converts a byte array to a bit array.
        /// </summary>
        /// <param name="bytes">The array of bytes.</param>
        /// <returns>The array of bits.</returns>
        private static bool[] ByteArrayToBitArray(IEnumerable<byte> bytes)
        {
            // Each byte gives eight bits, least significant first, and bytes keep their array
            // order. Two bytes therefore give 16 bits, with bit 8 being bit 0 of the second byte.
            var bits = new List<bool>();
            foreach (var b in bytes)
            {
                for (var i = 0; i < 8; i++)
                    bits.Add(GetBits(b, i));
            }

            return bits.ToArray();
        }

        /// <summary>
        /// Converts a bit array to a byte array.
        /// </summary>
        /// <param name="bits">The bits array.</param>
        /// <returns>The byte array.</returns>
        private static byte[] BitArrayToByteArray(bool[] bits)
        {
            var bytes = new List<byte>();
            // The byte count is rounded up, and bits past the end of the input stay 0. For
            // example, 10 bits give 2 bytes, and the top 6 bits of the second byte are 0.
            var len = bits.Length / 8;
            if (bits.Length % 8 != 0)
            {
                len++;
            }
            for (var i = 0; i < len; i++)
            {
                byte byt = 0;
                for (var j = 0; j < 8; j++)
                {
                    if (bits.Length <= i * 8 + j)
                    {
                        break;
                    }
                    byt = (byte)SetBits(byt, j, bits[i * 8 + j]);
                }
                bytes.Add(byt);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads bits from an array of bits.
        /// </summary>
        /// <param name="bits">The array of bits.</param>
        /// <param name="offset">The offset from where to start the copy.</param>
        /// <param name="length">The length of bits.</param>
        /// <returns>The array of bits read.</returns>
        private static bool[] ReadBits(bool[] bits, int offset, int length)
        {
            try
            {
                var res = new bool[length];
                // Array.Copy throws when offset plus length runs past the input or a value is
                // negative. That case comes back as null instead of an exception.
                Array.Copy(bits, offset, res, 0, length);
                return res;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads bits by moving in a byte array by bits.
        /// </summary>
        /// <param name="val">The value from where to read.</param>
        /// <param name="from">The position from where to start the copy.</param>
        /// <param name="to">The position from where to end the copy.</param>
        /// <returns>The value.</returns>
        public static uint ReadBits(ushort val, int from, int to)
        {
            // from and to are inclusive bit positions in the value, with bit 0 as the least
            // significant. For example, val 0x0AB0 with from 4 and to 11 gives 0xAB.
            var offset = from;
            var length = to - from + 1;
            var bits = ReadBits(ByteArrayToBitArray(BitConverter.GetBytes(val)), offset, length);
            // A range outside bits 0 to 15, or one with to lower than from, yields 0.
            if (bits == null)
            {
               return 0;
            }
            var bytes = BitArrayToByteArray(bits);
            if (bytes.Length == 1)
            {
                return bytes[0];
            }
            if (bytes.Length == 2)
            {
                return BitConverter.ToUInt16(bytes, 0);
            }
            if (bytes.Length == 3)
            {
                return BitConverter.ToUInt32(bytes, 0);
            }
            return 0;
        }

        /// <summary>
        /// Writes bits by moving in a byte array by bits.
        /// </summary>
        /// <param name="bytes">The reference bytes to write to.</param>
        /// <param name="offset">The offset of the bit.</param>
        /// <param name="newValue">The new bit value.</param>
        public static byte[] WriteBit(byte[] bytes, int offset, bool newValue)
        {
            if (Logger.InternalError.AssertArgument(bytes != null && bytes.Length != 0, "EcByteArrayReader.WriteBit: bytes is null!"))
            {
                return null;
            }
            if (Logger.InternalError.AssertArgument(offset >= 0, "EcByteArrayReader.WriteBits: offset is null!"))
            {
                return null;
            }
            // Only the first 16 bits are used. An input shorter than 2 bytes gives null, and the
            // result is always 2 bytes, even when the input was longer.
            var bits = ReadBits(ByteArrayToBitArray(bytes), 0, 16);
            if (bits == null || offset >= bits.Length)
            {
                return null;
            }
            bits[offset] = newValue;
            return BitArrayToByteArray(bits);
        }

        /// <summary>
        /// Writes bits by moving in a byte array by bits.
        /// </summary>
        /// <param name="bits">The bits.</param>
        /// <returns>The value.</returns>
        public static uint WriteBits(bool[] bits)
        {
            if (Logger.InternalError.AssertArgument(bits != null && bits.Length != 0, "EcByteArrayReader.WriteBits: bytes is null!"))
            {
                return 0;
            }
            // Bit counts of 1 to 16 and of 25 to 32 are converted; other counts give 0. For
            // example, bits {true, false, true} give 5.
            var bytes = BitArrayToByteArray(bits);
            if (bytes.Length == 1)
            {
                return bytes[0];
            }
            if (bytes.Length == 2)
            {
                return BitConverter.ToUInt16(bytes, 0);
            }
            if (bytes.Length == 4)
            {
                return BitConverter.ToUInt32(bytes, 0);
            }
            return 0;
        }
    }
}
