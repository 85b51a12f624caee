/*
 * Converts between addresses and indices into the inherited buffer, with each element taking two
 * address units after headerAddress. An address outside the buffer maps to -1, while an index
 * outside it throws.
 */
using System;

namespace PelreLin.DranoVel.Solradex.Buffer
{
    public class SolradexPathArray : ArrayData
    {
        int headerAddress;
        public SolradexPathArray(int headerAddress, int arrayLength)
            : base(arrayLength)
        {
            this.headerAddress = headerAddress;
        }

        public int ToDataIndex(int address)
        {
            // Odd offsets round down, so with header 100 both 106 and 107 give index 3. Any index
            // at or beyond ArrayLength gives -1.
            int data = (address - headerAddress) / 2;
            if (data >= 0 && data < ArrayLength)
            {
                return data;
            }
            return -1;
        }

        /// <summary>
        /// Inverse of ToDataIndex for valid indices. For example, with header 100 and length 4,
        /// index 3 gives 106 and index 4 throws.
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
