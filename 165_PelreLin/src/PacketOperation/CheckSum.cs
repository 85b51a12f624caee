/*
 * Computes a byte sum modulo 2^32, its bitwise complement and its two's complement negation; for
 * bytes 1 and 2 these are 3, 0xFFFFFFFC and 0xFFFFFFFD.
 */
using System.Collections.Generic;

namespace PacketOperation
{
    public class CheckSum
    {
        public uint Sum(IEnumerable<byte> array)
        {
            uint sum = 0;
            foreach (byte i in array)
            {
                sum += i;
            }
            return sum;
        }

        public uint Sum_Xor(IEnumerable<byte> array)
        {
            var sum = Sum(array);
            return sum ^ uint.MaxValue;
        }
        public uint Sum_Xor_plus1(IEnumerable<byte> array)
        {
            return Sum_Xor(array) + 1;
        }

    }


}
