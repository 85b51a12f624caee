/*
 * Normalizes and classifies address text. GetNormalizedAddress drops the zeros between the letter
 * prefix and the digits of a lone address token, and IsHCounter checks for an "HC" prefix followed
 * by a digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Address
{
    public class AddressUtility
    {
        public static string GetNormalizedAddress(string origAddr)
        {
            if (string.IsNullOrWhiteSpace(origAddr) == false)
            {
                // Group 1 is the run of zeros after the letters, and the trailing digit run needs
                // at least one digit, so "D0010" gives "D10" and "D000" gives "D0"; with no match
                // or more than one match the text comes back unchanged.
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\b[a-zA-Z]+(0+)[0-9]+\b");
                System.Text.RegularExpressions.MatchCollection matches = reg.Matches(origAddr);
                if (matches.Count == 1)
                {
                    System.Text.RegularExpressions.Group found = matches[0].Groups[1];
                    return origAddr.Remove(found.Index, found.Length);
                }
            }
            return origAddr;
        }

        public static bool IsHCounter(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }
            else
            {
                // Case is ignored, so "hc5" passes while "HC" alone or "HCX" fails.
                if ((address.Length > 2) && (address.StartsWith("HC", StringComparison.InvariantCultureIgnoreCase)) && (Char.IsNumber(address[2])))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
