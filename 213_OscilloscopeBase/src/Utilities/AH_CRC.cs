/*
 * Sums every byte into an unsigned 32-bit total and returns its two's complement; empty input
 * gives zero.
 */
namespace OscilloscopeBase.Utilities
{
    public class AH_CRC
    {
        public static uint GetChecksum(byte[] data)
        {
            uint ret = 0;
            for (int i = 0; i < data.Length; i++)
            {
                ret += data[i];
            }
            ret = ~ret;
            ret += 1;
            return ret;
        }
    }
}
