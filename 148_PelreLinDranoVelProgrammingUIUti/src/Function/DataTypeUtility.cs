/*
 * Computes how many words a string type occupies at two characters per word, rounding up.
 */
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public class DataTypeUtility
    {
        public static int GetIspStringTypeSizeInWords(StringType type)
        {
            int isp = 0;
            if (type.Length > 0)
            {
                // Example: length 5 gives 2 plus 1 for the odd character, so 3; a zero or negative
                // length gives 0.
                isp = type.Length / 2;
                if (type.Length % 2 == 1)
                {
                    isp++;
                }
            }
            return isp;
        }
    }
}
