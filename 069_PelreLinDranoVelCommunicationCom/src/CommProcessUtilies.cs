using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// Byte helpers of the communication processes: packed structures to and from frame bytes in
    /// a given byte order, byte swapping, splitting and the CRC of the frames.
    /// </summary>
    public static class CommProcessUtilies
    {
        /// <summary>
        /// The structure held in value, whose multi-byte fields are little-endian when
        /// isLittleEndian, else big-endian.
        /// </summary>
        public static T ToStructure<T>(this byte[] value, bool isLittleEndian)
        {
            var bytes = new byte[Marshal.SizeOf(typeof(T))];
            Array.Copy(value, bytes, Math.Min(value.Length, bytes.Length));
            SwapFields(typeof(T), bytes, 0, isLittleEndian);
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The bytes of a structure, its multi-byte fields little-endian when isLittleEndian, else
        /// big-endian.
        /// </summary>
        public static byte[] ToByteArray<T>(this T value, bool isLittleEndian)
        {
            var bytes = new byte[Marshal.SizeOf(typeof(T))];
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            SwapFields(typeof(T), bytes, 0, isLittleEndian);
            return bytes;
        }

        public static ushort ReverseBytes(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        /// <summary>
        /// The word with its two bytes swapped.
        /// </summary>
        public static ushort ReverseByte(ushort value)
        {
            return ReverseBytes(value);
        }

        /// <summary>
        /// Copies each field of source into the field of the same name and type of target (the
        /// arrays by reference).
        /// </summary>
        public static void ShallowCopy(ref object target, object source)
        {
            if (target == null || source == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var field in source.GetType().GetFields(flags))
            {
                var targetField = target.GetType().GetField(field.Name, flags);
                if (targetField != null && targetField.FieldType == field.FieldType)
                {
                    targetField.SetValue(target, field.GetValue(source));
                }
            }
        }

        public static uint ReverseBytes(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        /// <summary>
        /// Splits data into pieces of the given size; the last piece may be shorter.
        /// </summary>
        public static List<byte[]> FragmentPacket(this byte[] data, int size)
        {
            var pieces = new List<byte[]>();
            for (int offset = 0; offset < data.Length; offset += size)
            {
                var piece = new byte[Math.Min(size, data.Length - offset)];
                Array.Copy(data, offset, piece, 0, piece.Length);
                pieces.Add(piece);
            }
            return pieces;
        }

        /// <summary>
        /// The Modbus CRC-16 of length bytes of data from offset.
        /// </summary>
        public static uint CalculateCRC(this byte[] data, int length, int offset = 0)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// The two's complement of the sum of length bytes of data, kept to 16 bits.
        /// </summary>
        public static ushort CalculateLRC(byte[] data, int length)
        {
            int sum = 0;
            for (int i = 0; i < length; i++)
            {
                sum += data[i];
            }
            return (ushort)(-sum);
        }

        /// <summary>
        /// Swaps the two bytes of each word in place (device words are high byte first); an odd
        /// length cannot be swapped and gives false.
        /// </summary>
        public static bool SwapByteArray(ref byte[] data)
        {
            if (data == null || data.Length % 2 != 0)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i += 2)
            {
                byte high = data[i];
                data[i] = data[i + 1];
                data[i + 1] = high;
            }
            return true;
        }

        /// <summary>
        /// Swaps the two words of each 4-byte value in place.
        /// </summary>
        public static void SwapWord(ref byte[] data)
        {
            for (int i = 0; i + 3 < data.Length; i += 4)
            {
                byte low0 = data[i], low1 = data[i + 1];
                data[i] = data[i + 2];
                data[i + 1] = data[i + 3];
                data[i + 2] = low0;
                data[i + 3] = low1;
            }
        }

        /// <summary>
        /// Reverses the bytes of every multi-byte field, nested structures included, when the
        /// wanted order is not the machine's.
        /// </summary>
        private static void SwapFields(Type type, byte[] bytes, int start, bool isLittleEndian)
        {
            if (isLittleEndian == BitConverter.IsLittleEndian)
            {
                return;
            }
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                int offset = start + Marshal.OffsetOf(type, field.Name).ToInt32();
                var fieldType = field.FieldType.IsEnum ? Enum.GetUnderlyingType(field.FieldType) : field.FieldType;
                if (fieldType.IsPrimitive)
                {
                    int size = Marshal.SizeOf(fieldType);
                    if (size > 1)
                    {
                        Array.Reverse(bytes, offset, size);
                    }
                }
                else if (fieldType.IsValueType)
                {
                    SwapFields(fieldType, bytes, offset, isLittleEndian);
                }
            }
        }

        /// <summary>
        /// The checksum of the older program headers: the sum of the first count bytes of data.
        /// </summary>
        public static uint OldCheckSum(ref byte[] data, int count)
        {
            uint sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += data[i];
            }
            return sum;
        }

        /// <summary>
        /// The sum of count bytes of data taken as words of stepBytes bytes (little-endian when
        /// isLittleEndian, else big-endian); a last short word is taken as it stands.
        /// </summary>
        public static uint NewCheckSum(ref byte[] data, int count, int stepBytes, bool isLittleEndian)
        {
            uint sum = 0;
            for (int offset = 0; offset < count; offset += stepBytes)
            {
                uint word = 0;
                int width = Math.Min(stepBytes, count - offset);
                for (int i = 0; i < width; i++)
                {
                    int shift = 8 * (isLittleEndian ? i : width - 1 - i);
                    word |= (uint)data[offset + i] << shift;
                }
                sum += word;
            }
            return sum;
        }
    }
}
