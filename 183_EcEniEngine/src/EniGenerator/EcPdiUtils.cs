/*
 * Static bit and byte alignment helpers that round unsigned values up or down. The mask variants
 * expect a mask of the form 2^n - 1 and clear the low n bits, while AlignUp handles any alignment
 * by using the remainder.
 */
using System.Xml.Serialization;

namespace EcEniEngine.EniGenerator
{
	///<summary>
	/// Helper class for ECAT EtherCAT Frame 
	///</summary>
	internal class EcPdiUtils
	{
        /// <summary>
        /// Adding the mask before clearing its bits rounds up: value 9 with mask 7 gives 16 &amp;
        /// ~7 = 16, while 8 stays 8.
        /// </summary>
        public static uint MaskAlignUp(uint value, uint mask)
        {
            return ((value + mask) & ~mask);
        }

        public static ulong MaskAlignUp(ulong value, ulong mask)
        {
            return ((value + mask) & ~mask);
        }

        /// <summary>
        /// An alignment of zero returns the value unchanged instead of dividing by zero; value 10
        /// with alignment 6 has remainder 4 and becomes 12.
        /// </summary>
        public static uint AlignUp(uint value, uint alignment)
        {
            if (alignment == 0)
                return value;

            uint rest = (value % alignment);
            if (rest != 0)
                value += (alignment - rest);

            return value;
        }

        public static uint MaskAlignDown(uint value, uint mask)
        {
            return value & ~mask;
        }

        public static ulong MaskAlignDown(ulong value, ulong mask)
        {
            return value & ~mask;
        }

        /// <summary>
        /// Rounds a bit count up to whole bytes, so 13 bits become 16; WordAlignUp uses mask 0x0F
        /// and rounds to multiples of 16.
        /// </summary>
        public static uint ByteAlignUp(uint value)
        {
            return MaskAlignUp(value, 0x07);
        }

        public static uint WordAlignUp(uint value)
        {
            return MaskAlignUp(value, 0x0F);
        }

        public static ulong ByteAlignUp(ulong value)
        {
            return MaskAlignUp(value, 0x07);
        }

        public static uint ByteAlignDown(uint value)
        {
            return MaskAlignDown(value, 0x07);
        }

        public static ulong ByteAlignDown(ulong value)
        {
            return MaskAlignDown(value, 0x07);
        }
    }
}
