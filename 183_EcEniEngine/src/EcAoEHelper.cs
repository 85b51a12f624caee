/*
 * Builds a six-byte net ID: four bytes of 1, then physAddr's high and low byte.
 */
using System;

namespace EcEniEngine
{
    public class EcAoEHelper
    {
        public static byte[] GenerateDefaultNetId(UInt32 physAddr)
        {
            return new byte[] { 1, 1, 1, 1,
                (byte)((physAddr & 0xFF00) >> 8),
                (byte)((physAddr & 0x00FF) >> 0)};
        }
    }
}
