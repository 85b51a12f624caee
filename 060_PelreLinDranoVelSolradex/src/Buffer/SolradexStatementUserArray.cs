/*
 * Converts between addresses and indices into the inherited buffer of userArrayLength elements.
 * Every element takes two address units after headerAddress. An address outside the buffer gives
 * -1, while an index outside it throws.
 */
using System;

namespace PelreLin.DranoVel.Solradex.Buffer
{
    /// <summary>
    /// Uses the same two-units-per-element addressing as SolradexPathArray; for example, with header
    /// 100, index 3 is address 106.
    /// </summary>
    public class SolradexStatementUserArray : ArrayData
    {
        int headerAddress;
        public SolradexStatementUserArray(int headerAddress, int userArrayLength)
            : base(userArrayLength)
        {
            this.headerAddress = headerAddress;
        }

        /// <summary>
        /// With header 100 and length 4, address 107 gives (7)/2 = 3, while address 108 gives 4,
        /// which is not below the length, so -1.
        /// </summary>
        public int ToDataIndex(int address)
        {
            int data = (address - headerAddress) / 2;
            if (data >= 0 && data < ArrayLength)
            {
                return data;
            }
            return -1;
        }

        /// <summary>
        /// Only indices 0 to ArrayLength-1 are accepted. Anything else throws, instead of returning
        /// a sentinel like ToDataIndex.
        /// </summary>
        public int ToDataAddress(int index)
        {
            if (index >= 0 && index < ArrayLength)
            {
                return index * 2 + headerAddress;
            }
            throw new Exception("Data array index is error!");
        }
    }
}
