/*
 * Classifies an address string as BOOL or WORD from its text alone. An address whose first letter
 * is M in either case, or that contains a dot, is BOOL, and any other non-empty address is WORD. A
 * null or empty address returns false with WORD as the out value.
 */
using System;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public static class HmiElementTypeChecker
    {
        public static bool TryGetElementType(string address, out HmiElementType elementType)
        {
            if (!String.IsNullOrEmpty(address))
            {
                string firstLetter = address.Substring(0, 1);

                if (firstLetter.EqualsIgnoreCase("M"))
                {
                    elementType = HmiElementType.BOOL;
                    return true;
                }

                if (address.Contains("."))
                {
                    elementType = HmiElementType.BOOL;
                    return true;
                }

                elementType = HmiElementType.WORD;
                return true;
            }

            elementType = HmiElementType.WORD;
            return false;
        }
    }
}
