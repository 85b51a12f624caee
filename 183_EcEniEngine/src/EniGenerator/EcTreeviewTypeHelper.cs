/*
 * Converts EcTreeviewType to its upper-case name and back. Unmatched values map to "UNDEF" and
 * unmatched strings to ESlotgroup, so "UNDEF" does not round-trip.
 */
using System;
using System.Runtime.CompilerServices;

namespace EcEniEngine.EniGenerator
{
    internal static class EcTreeviewTypeHelper
    {
        public static string GetName(this EcTreeviewType input)
        {
            switch (input)
            {
                case EcTreeviewType.ESlotgroup: return "SLOTGROUP";
                case EcTreeviewType.ESlot: return "SLOT";
                case EcTreeviewType.EPdo: return "PDO";
                default: return "UNDEF";
            }
        }

        /// <summary>
        /// The result depends only on value; the extended input is ignored, so any enum value can
        /// serve as the receiver.
        /// </summary>
        public static EcTreeviewType Parse(this EcTreeviewType input, String value)
        {
            switch (value)
            {
                case "SLOTGROUP": return EcTreeviewType.ESlotgroup;
                case "SLOT": return EcTreeviewType.ESlot;
                case "PDO": return EcTreeviewType.EPdo;
                default: return EcTreeviewType.ESlotgroup;
            }
        }
    }
}
