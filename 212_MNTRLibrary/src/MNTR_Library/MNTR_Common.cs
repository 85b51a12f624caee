using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace MNTR_Library
{
    public class MNTR_Common
    {
        #region Memer Functions
        public const byte AckLenIndex = 0;
        public const byte CmdCodeIndex = 2;
        public const ushort ScopePacketLen = 806;
        public const ushort ScopeDataLen = 800;
        public readonly byte[] ScopdHeader = new byte[] { 0xFF, 0x77, 0xAA, 0x55 };
        public const byte ChannelByteSize = 2;


        /// <summary>
        /// Calcute the number of channels to set via QueryCmd.
        /// </summary>
        /// <param name="type">Command`s attribute type used for data sized conversion.</param>
        /// <returns>Number of channels to set.</returns>
        public int CalcTotalSetChannelCount(Type type)
        {
            int totalSize = Marshal.SizeOf(type);

            // One-byte types are widened to a whole two-byte channel, so byte gives 1 channel and
            // a four-byte int gives 2.
            if (totalSize == 1)
                totalSize++;
                
            return totalSize / 2;
        }

        /// <summary>
        /// Return one channel size under the target scope channel list via round-down algorithm.
        /// </summary>
        /// <returns>One channel size under the target scope channel list. 4 = 200, 8 = 100, 20 = 40.</returns>
        public int GetMaxScopeChnLength(List<byte> targetChn)
        {
            int maxChn = GetMaxScopeChnNum(targetChn);
            // The 800 data bytes are split across the channel count at 2 bytes per sample: 4
            // channels gives 100, 8 gives 50, 20 gives 20. A count of 0 makes this divide by zero.
            return ScopeDataLen / (2 * maxChn);
        }

        /// <summary>
        /// Return the maximum number of channels via choosen channels(round-up).
        /// </summary>
        /// <param name="targetChn"></param>
        /// <returns>Maximum number of channels. 4, 8, 20, ...</returns>
        public int GetMaxScopeChnNum(List<byte> targetChn)
        {
            if (targetChn != null)
            {
                // Sorts a copy so the caller's list order is kept; an empty list throws in Last.
                List<byte> sortedChannelList = targetChn.ToList();
                sortedChannelList.Sort();
                byte maxValue = sortedChannelList.Last();
                return GetMaxScopeChnNum(maxValue);
            }
            return 0;
        }

        /// <summary>
        /// Return the maximum number of channels via maximum channel number (round-up).
        /// </summary>
        /// <param name="maxValue"></param>
        /// <returns>Maximum number of channels. 4, 8, 20, ...</returns>
        public int GetMaxScopeChnNum(byte maxValue)
        {
            // Channel numbers above 20, or 0, map to 0, meaning no supported scope size.
            if (maxValue > 0 && maxValue <= 4)
            {
                return 4;
            }
            else if (maxValue > 4 && maxValue <= 8)
            {
                return 8;
            }
            else if (maxValue > 8 && maxValue <= 20)
            {
                return 20;
            }
            return 0;
        }

        internal DataHeader FindHeader(byte[] inputData)
        {
            bool findHeader = false;
            foreach (var element in DataMap.HeaderList)
            {
                // The scope header is matched from byte 0, while command headers are matched from
                // byte 1, after the leading byte.
                if (element.header == DataHeader.Scope)
                {
                    // The input must be at least as long as the header being compared, or the
                    // indexing throws.
                    findHeader = SequenceEqual(inputData, element.code, element.code.Length);
                }
                else
                {
                    findHeader = SequenceEqual(inputData, 1, element.code, 0, element.code.Length);
                }

                if (findHeader)
                {
                    return element.header;
                }
            }
            return DataHeader.none;
        }

        internal bool SequenceEqual(byte[] array1, byte[] array2, int CompareCount)
        {
            return SequenceEqual(array1, 0, array2, 0, CompareCount);
        }

        /// <summary>
        /// Compares CompareCount bytes from the two start offsets without length checks.
        /// </summary>
        internal bool SequenceEqual(byte[] array1, int StartIndex1, byte[] array2, int StartIndex2, int CompareCount)
        {
            for (int i = 0; i < CompareCount; i++)
            {
                if (array1[i + StartIndex1] != array2[i + StartIndex2])
                {
                    return false;
                }
            }

            return true;
        }
    }
        #endregion
}
