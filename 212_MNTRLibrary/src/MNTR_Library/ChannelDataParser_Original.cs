/*
 * Decodes scope frames in which multi-word values put the least-significant 16-bit word first,
 * while each word keeps its high byte first. It reuses the frame walk and CRC handling of
 * ChannelDataParser_BigEndian and replaces only CalcDataByChannelType. That override reorders the
 * words through ReSortByteArr before building uint, ulong, float and double values, and it indexes
 * bytes directly for int and long. Single-word types decode exactly as in the base class.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MNTR_Library
{
    class ChannelDataParser_Original : ChannelDataParser_BigEndian, IChannelDataParser
    {
        public ChannelDataParser_Original(Configure configure) : base(configure)
        {
        }

        /// <summary>
        /// Reverses the order of the two-byte words but not the bytes inside them: 0x56, 0x78,
        /// 0x12, 0x34 become 0x12, 0x34, 0x56, 0x78. With an odd byte count the first byte is left
        /// out.
        /// </summary>
        List<byte> ReSortByteArr(List<byte> byteArr)
        {
            int arrLen = byteArr.Count;
            List<byte> withpBack = new List<byte>();
            for (int xAxis = arrLen - 2; xAxis >= 0; xAxis -= 2)
            {
                withpBack.Add(byteArr[xAxis]);
                withpBack.Add(byteArr[xAxis + 1]);
            }
            return withpBack;
        }

        /// <summary>
        /// 依照每個 channel的變數型態做轉換
        /// </summary>
        /// <param name="scopeData"></param>
        /// <param name="scopdDataStartXAxis"></param>
        /// <param name="chnType"></param>
        protected override dynamic CalcDataByChannelType(byte[] scopeData, int scopdDataStartXAxis, Type chnType)
        {
            dynamic result = 0UL;
            int ix = 0;
            List<byte> channelRawBytes = new List<byte>();

            // Reads the words exactly as the base class does; only the reassembly below differs.
            for (int xAxis = 0; xAxis < mntr_Common.CalcTotalSetChannelCount(chnType); xAxis++)
            {
                ix = xAxis * 2;
                channelRawBytes.Add(scopeData[scopdDataStartXAxis + ix]);
                channelRawBytes.Add(scopeData[scopdDataStartXAxis + ix + 1]);
            }

            if (chnType == typeof(ushort))
            {
                CalcIntegerValue(ref result, channelRawBytes, chnType);
            }
            else if (chnType == typeof(short))
            {
                result = (short)((channelRawBytes[0] << 8) + (channelRawBytes[1]));
            }
            else if (chnType == typeof(uint))
            {
                // The words are swapped and then combined high byte first, so stream bytes 0x56,
                // 0x78, 0x12, 0x34 give 0x12345678.
                CalcIntegerValue(ref result, ReSortByteArr(channelRawBytes), chnType);//uint 四個 bytes
            }
            else if (chnType == typeof(int))
            {
                // The same word swap written out by hand: bytes 2 and 3 form the high word and
                // bytes 0 and 1 the low word.
                result = (channelRawBytes[2] << 24) + (channelRawBytes[3] << 16) + (channelRawBytes[0] << 8) + channelRawBytes[1];
            }
            else if (chnType == typeof(float))
            {
                // After the word swap the bytes are most-significant first, so little-endian hosts
                // reverse them once more for BitConverter.
                List<byte> withpBack = ReSortByteArr(channelRawBytes);
                if (BitConverter.IsLittleEndian)
                {
                    withpBack.Reverse();
                    result = BitConverter.ToSingle(withpBack.ToArray(), 0);
                }
                else
                {
                    result = BitConverter.ToSingle(withpBack.ToArray(), 0);
                }
            }
            else if (chnType == typeof(byte))
            {
                result = channelRawBytes[1];
            }
            else if (chnType == typeof(sbyte))
            {
                result = (sbyte)channelRawBytes[1];
            }
            else if (chnType == typeof(double))
            {
                List<byte> withpBack = ReSortByteArr(channelRawBytes);
                if (BitConverter.IsLittleEndian)
                {
                    withpBack.Reverse();
                    result = BitConverter.ToDouble(withpBack.ToArray(), 0);
                }
                else
                {
                    result = BitConverter.ToDouble(withpBack.ToArray(), 0);
                }
            }
            else if (chnType == typeof(ulong))
            {
                CalcIntegerValue(ref result, ReSortByteArr(channelRawBytes), chnType);
            }
            else if (chnType == typeof(long))
            {
                // Word pairs are taken from last to first (6-7, 4-5, 2-3, 0-1), each kept high
                // byte first.
                long ret = ((long)channelRawBytes[6] << 56) +
                           ((long)channelRawBytes[7] << 48) +
                           ((long)channelRawBytes[4] << 40) +
                           ((long)channelRawBytes[5] << 32) +
                           ((long)channelRawBytes[2] << 24) +
                           ((long)channelRawBytes[3] << 16) +
                           ((long)channelRawBytes[0] << 8) +
                           (channelRawBytes[1]);
                result = ret;
            }

            return result;
        }
    }
}
