/*
 * Turns captured scope frames into per-channel sample tables. GetChannelDatas feeds each frame to
 * ProccessScopeData. ProccessScopeData rejects a frame that fails ModbusRTU.CheckCRC; otherwise it
 * walks the interleaved 16-bit words of the data area and hands each sample's start offset to
 * CalcDataByChannelType, which builds a value for the channel's configured type, most-significant
 * byte first. The channel count and the samples per channel are read from the shared Configure
 * object on every access. A running counter stamps every result, good or bad, with a sequence
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using PelreLin.CYVORA.Communication;

namespace MNTR_Library
{
    class ChannelDataParser_BigEndian : IChannelDataParser
    {
        /// <summary>
        /// Shared settings: TargetChSettings gives the rows and their order, while
        /// TargetChSettings3 gives the channel count used for the stride and the sample length.
        /// </summary>
        Configure configure;

        int _decodeChannelNumber
        {
            get
            {
                return configure.TargetChSettings3.Count();
            }
        }

        int _decodeEachChannelLength
        {
            get
            {
                // Each sample is two bytes, so 800 data bytes with 4 channels give 800 / 4 / 2 =
                // 100 samples per channel; an empty TargetChSettings3 makes this divide by zero
                // and throw.
                return scopeDataLen / _decodeChannelNumber / 2;
            }
        }

        public int DecodeChannelNumber { get => _decodeChannelNumber; }
        public int DecodeEachChannelLength { get => _decodeEachChannelLength; }

        short scopeDataSize = 0x0326;
        /// <summary>
        /// The data area runs from offset 4 up to, but not including, 0x0324 (804), which is
        /// exactly scopeDataLen (800) bytes; the last two bytes of a 0x0326 frame fall outside it.
        /// </summary>
        short scopeDataStartIndex = 0x0004;
        short scopeDataEndIndex = 0x0324;
        short scopeDataLen = 0x0320;

        protected MNTR_Common mntr_Common = new MNTR_Common();

        /// <summary>
        /// Grows by one for each processed frame and is not reset here, so indices keep climbing
        /// across GetChannelDatas calls.
        /// </summary>
        int indexCounter = 0;

        /// <summary>
        /// Keeps every frame that failed the CRC check, in arrival order.
        /// </summary>
        public List<byte[]> DebugList = new List<byte[]>();

        public ChannelDataParser_BigEndian(Configure configure)
        {
            this.configure = configure;
        }

        /// <summary>
        /// Scope Data 的每一筆一線都是 badData 的話，就會收不到 callBackData實際情況再觀察
        /// </summary>
        /// <param name="scopeData"></param>
        /// <returns></returns>
        PCSampleOnceScopeData ProccessScopeData(byte[] scopeData)
        {
            PCSampleOnceScopeData data = new PCSampleOnceScopeData();
            // The table is allocated before the CRC check, so a rejected frame comes back with
            // every cell null.
            data.ChannelData = new object[configure.TargetChSettings.Count(), _decodeEachChannelLength];


            int eachChannelIndex = 0;//分解後一個channel有幾個 column
            int channelDatasIndex = 0;

            //================ 檢查 CRC是否正確 ===============

            if (!ModbusRTU.CheckCRC(scopeData, scopeData.Length, 0))
            {
                data.Status = AckStatus.Data_Error;
                DebugList.Add(scopeData);
                // The index is still used up on failure, so Data_Error and Pass results share one
                // unbroken sequence.
                data.Index = indexCounter++;
                return data;
            }

            data.Status = AckStatus.Pass;


            //======================= calc variable count ====================

            //有幾個 channel就要做幾次
            foreach (var targetCh in configure.TargetChSettings)
            {
                eachChannelIndex = 0;

                // Samples are interleaved word by word: with 4 channels and TargetChannel 2, reads
                // start at 4 + 1 * 2 = 6 and step by 8 (6, 14, 22 ...), stopping at offset 804 or
                // after the per-channel sample count, whichever comes first.
                for (int xAxis = scopeDataStartIndex + (targetCh.TargetChannel - 1) * 2; xAxis < scopeDataEndIndex && eachChannelIndex < _decodeEachChannelLength; xAxis += _decodeChannelNumber * 2)
                {
                    data.ChannelData[channelDatasIndex, eachChannelIndex] = CalcDataByChannelType(scopeData, xAxis, targetCh.VariableType);
                    eachChannelIndex++;
                }
                channelDatasIndex++;
            }

            data.Index = indexCounter++;

            return data;
        }

        /// <summary>
        /// Shifts each byte into a ulong, most-significant first, so 0x12, 0x34 become 0x1234, then
        /// converts the sum to the channel type.
        /// </summary>
        protected virtual void CalcIntegerValue(ref dynamic result, List<byte> byteArr, Type chnType)
        {
            for (int index = 0; index < byteArr.Count; index++)
            {
                result += (ulong)byteArr[index] << 8 * (byteArr.Count - 1 - index);
            }
            result = Convert.ChangeType(result, chnType);
        }

        protected virtual dynamic CalcDataByChannelType(byte[] scopeData, int scopdDataStartXAxis, Type chnType)
        {
            dynamic result = 0UL;
            int ix = 0;
            List<byte> channelRawBytes = new List<byte>();

            // Gathers as many two-byte words as mntr_Common reports for the type, in stream order;
            // a word that runs past the end of the frame makes the array read throw.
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
                // The sum is taken as an int and then narrowed, so bytes 0xFF, 0xFE give 65534,
                // which becomes -2.
                result = (short)((channelRawBytes[0] << 8) + (channelRawBytes[1]));
            }
            else if (chnType == typeof(uint))
            {
                CalcIntegerValue(ref result, channelRawBytes, chnType);
            }
            else if (chnType == typeof(int))
            {
                result = (channelRawBytes[0] << 24) + (channelRawBytes[1] << 16) + (channelRawBytes[2] << 8) + channelRawBytes[3];
            }
            else if (chnType == typeof(float))
            {
                // The bytes arrive most-significant first, so on little-endian hosts they are
                // reversed before BitConverter reads them.
                if (BitConverter.IsLittleEndian)
                {
                    channelRawBytes.Reverse();
                    result = BitConverter.ToSingle(channelRawBytes.ToArray(), 0);
                }
                else
                {
                    result = BitConverter.ToSingle(channelRawBytes.ToArray(), 0);
                }
            }
            else if (chnType == typeof(byte))
            {
                // Takes the second byte of the word, its low byte in this layout.
                result = channelRawBytes[1];
            }
            else if (chnType == typeof(sbyte))
            {
                result = (sbyte)channelRawBytes[1];
            }
            else if (chnType == typeof(double))
            {
                if (BitConverter.IsLittleEndian)
                {
                    channelRawBytes.Reverse();
                    result = BitConverter.ToDouble(channelRawBytes.ToArray(), 0);
                }
                else
                {
                    result = BitConverter.ToDouble(channelRawBytes.ToArray(), 0);
                }
            }
            else if (chnType == typeof(ulong))
            {
                CalcIntegerValue(ref result, channelRawBytes, chnType);
            }
            else if (chnType == typeof(long))
            {
                long ret = ((long)channelRawBytes[0] << 56) +
                           ((long)channelRawBytes[1] << 48) +
                           ((long)channelRawBytes[2] << 40) +
                           ((long)channelRawBytes[3] << 32) +
                           ((long)channelRawBytes[4] << 24) +
                           ((long)channelRawBytes[5] << 16) +
                           ((long)channelRawBytes[6] << 8) +
                           (channelRawBytes[7]);
                result = ret;
            }

            // For a type not matched above, the starting 0UL is returned.
            return result;
        }


        public List<PCSampleOnceScopeData> GetChannelDatas(List<byte[]> scopeDatas)
        {
            List<PCSampleOnceScopeData> ProccessedScopeData = new List<PCSampleOnceScopeData>();
            foreach (var scopeData in scopeDatas)
            {
                ProccessedScopeData.Add(ProccessScopeData(scopeData));
            }
            return ProccessedScopeData;
        }
    }
}
