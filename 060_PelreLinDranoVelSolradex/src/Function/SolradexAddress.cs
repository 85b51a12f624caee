/*
 * Computes addresses as section times 256 plus twice the number; GetAddrH counts sections down
 * from 256.
 */
namespace PelreLin.DranoVel.Solradex.Function
{
    public static class SolradexAddress
    {
        public static int GetAddrP(int section, int number)
        {
            // Example: GetAddrP(3, 5) = 768 + 10 = 778, and GetAddrH(1, 5) = 65280 + 10 = 65290.
            return 0 + (section << 8) + (number * 2);
        }

        public static int GetAddrH(int section, int number)
        {
            return 0 + ((256 - section) << 8) + (number * 2);
        }
    }
}
