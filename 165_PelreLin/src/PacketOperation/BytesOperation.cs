/*
 * Converts between integers and big-endian byte lists, tests single bits, and converts between hex
 * strings and bytes. The split overloads put the most significant byte first, and combine2bytes
 * and combine4bytes read bytes back in the same order. So split(0x12345678u) yields 12 34 56 78,
 * and combine4bytes of that list returns 0x12345678.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PacketOperation
{
    public static class BytesOperation
    {
        public static List<byte> split(object inputData, Type type)
        {
            // Only 4-byte and 2-byte types produce output; any other size, such as long or byte,
            // gives an empty list. Convert.ToUInt64 throws OverflowException for negative values.
            int length= Marshal.SizeOf(type);
            var data = Convert.ToUInt64(inputData);
            if(length==4)
                 return new List<byte>()
                {
                    (byte)((data >> 24) & 0xFF),
                    (byte)((data >> 16) & 0xFF),
                    (byte)((data >> 8) & 0xFF),
                    (byte)(data & 0xFF)
                };
            else if(length == 2)
                return new List<byte>()
                {
                    (byte)((data >> 8) & 0xFF),
                    (byte)(data & 0xFF)
                };
            else
                return new List<byte>();

        }
        public static List<byte> split(ushort data)
        {
            return new List<byte>()
            {
                (byte)((data >> 8) & 0xFF),
                (byte)(data & 0xFF)
            };
        }

        public static List<byte> split(uint data)
        {
            return new List<byte>()
            {
                (byte)((data >> 24) & 0xFF),
                (byte)((data >> 16) & 0xFF),
                (byte)((data >> 8) & 0xFF),
                (byte)(data & 0xFF)
            };
        }
        public static List<byte> split(int data)
        {
            return new List<byte>()
            {
                (byte)((data >> 24) & 0xFF),
                (byte)((data >> 16) & 0xFF),
                (byte)((data >> 8) & 0xFF),
                (byte)(data & 0xFF)
            };
        }
        public static ushort combine2bytes(byte Hbyte, byte Lbyte)
        {
            return (ushort)((Hbyte << 8) + Lbyte);
        }
        public static uint combine4bytes(byte byte3, byte byte2, byte byte1, byte byte0)
        {
            // The shifts happen in int, so byte3 = 0xFF yields a negative int, but the uint cast
            // restores the bit pattern 0xFF000000.
            return (uint)((byte3 << 24) + (byte2 << 16) + (byte1 << 8) + byte0);
        }
        public static uint combine4bytes(List<byte> data)
        {
            // Only the first four elements are read, and a list shorter than four throws.
            return (uint)((data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3]);
        }
        public static uint combine4bytes(byte[] data)
        {
            return (uint)((data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3]);
        }

        public static bool isBitTrue(int whichBit, ushort data)
        {
            // Bit 0 is the least significant, so isBitTrue(0, 0x0001) is true.
            if ((data >> whichBit & 1) == 1)
            {
                return true;
            }
            else { return false; }

        }
        public static List<byte> byteStrToArr(string data)
        {
            string str;
            var outputBytes = new List<byte>();
            // Reads two hex digits per byte, so "0AFF" gives 0x0A, 0xFF. An odd-length string
            // makes Substring throw on its last pair.
            for (int i = 0; i < data.Length; i += 2)
            {
                str = data.Substring(i, 2);
                outputBytes.Add(Convert.ToByte(str, 16));
            }
            return outputBytes;

        }

        public static string byteArrToStr(IEnumerable<byte> input)
        {
            string result = "";
            foreach (byte i in input)
            {
                // Each byte becomes two uppercase hex digits plus a space, so {0x0A, 0xFF} gives
                // "0A FF " with a trailing space. Empty input gives an empty string.
                result += i.ToString("X2") + " ";
            }
            return result;
        }
    }
}
