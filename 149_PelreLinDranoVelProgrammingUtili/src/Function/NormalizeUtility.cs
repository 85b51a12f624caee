/*
 * Strips leading zeros from the numbers that follow a letter prefix in address strings.
 * NormalizeIspAddress splits the address on '@'. The first segment goes through
 * ModifyDeviceAddress. Each later segment goes through ModifyOffsetAddress, which rewrites only
 * single-letter E or F offsets. For example, "D010@E02" becomes "D10@E2".
 */
namespace PelreLin.DranoVel.Programming.Utility.Function
{
    using PelreLin.DranoVel.Core;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Normalize utility.
    /// </summary>
    public class NormalizeUtility
    {
        /// <summary>
        /// Normalize ISP address.
        /// </summary>
        /// <param name="addr">The address.</param>
        /// <returns>The result.</returns>
        public static string NormalizeIspAddress(string addr)
        {
            if (addr.Contains("@"))
            {
                string[] addrArray = addr.Split('@');
                // An address with more than two '@' separators is returned unchanged.
                if (addrArray.Count() > 3)
                {
                    return addr;
                }

                string addrResult = string.Empty;

                for (int i = 0; i < addrArray.Length; i++)
                {
                    // The first segment is the device address; the later segments are offsets and
                    // are rejoined with '@' in their original order.
                    if (i == 0)
                    {
                        addrArray[i] = ModifyDeviceAddress(addrArray[i]);
                        addrResult += addrArray[i];
                    }
                    else
                    {
                        addrArray[i] = ModifyOffsetAddress(addrArray[i]);
                        addrResult = addrResult + "@" + addrArray[i];
                    }
                }

                return addrResult;
            }
            else
            {
                return ModifyDeviceAddress(addr);
            }
        }

        private static string ModifyDeviceAddress(string addr)
        {
            try
            {
                if (!addr.Contains("."))
                {
                    // Every run of letters followed by digits loses its leading zeros, so "D007"
                    // becomes "D7". "D000" becomes "D0", because \d+ must keep at least one digit.
                    return Regex.Replace(
                        addr,
                        @"([A-Za-z]+)0*(\d+)",
                        x => x.Groups[1].Value + int.Parse(x.Groups[2].Value).ToString());
                }
                else
                {
                    // Both numbers lose their leading zeros, so "D01.05" becomes "D1.5"; text that
                    // does not match the dotted pattern is left as is.
                    return Regex.Replace(
                        addr,
                        @"([A-Za-z]+)0*(\d+)\.0*(\d+)",
                        x => x.Groups[1].Value + int.Parse(x.Groups[2].Value).ToString() + "." + int.Parse(x.Groups[3].Value).ToString());
                }
            }
            catch
            {
                // int.Parse throws on digit runs beyond the int range, and the input is then
                // returned unchanged.
                return addr;
            }
        }

        private static string ModifyOffsetAddress(string addr)
        {
            int index = 0;
            while (index < addr.Length && char.IsLetter(addr[index]))
            {
                index++;
            }

            string newStr = addr.Substring(0, index);
            // Only a segment with exactly one leading letter, E or F in either case, is
            // normalized, so "f03" becomes "f3". "KE01" and "05" stay unchanged.
            if (index > 1)
            {
                return addr;
            }
            else
            {
                string addrUpper = newStr.ToUpper();
                if (addrUpper == "E" || addrUpper == "F")
                {
                    return ModifyDeviceAddress(addr);
                }
                else
                {
                    return addr;
                }
            }
        }
    }
}
