/*
 * Converts EcEsiPdoEntrySwapDataType values to and from their XML names, using the three swap
 * kinds.
 */
namespace EcEniEngine.Xml.Esi
{
    using System.Xml.XPath;
    using System.Xml;
    
    using DraneZa.Logger;

    /// <summary>
    /// Helper class for handling enum member <see cref="EcEsiPdoEntrySwapDataType"/>.
    /// </summary>
    public static class EcEsiPdoEntrySwapDataTypeHelper
    {
        /// <summary>
        /// Any value without a name here, such as ENoSwap, yields "??".
        /// </summary>
        public static string GetName(this EcEsiPdoEntrySwapDataType input)
        {
            switch(input)
            {
                case EcEsiPdoEntrySwapDataType.ESwapHbLb:
                    return "Swap_HB_LB";
                case EcEsiPdoEntrySwapDataType.ESwapHwLw:
                    return "Swap_HW_LW";
                case EcEsiPdoEntrySwapDataType.ESwapBoth:
                    return "Swap_HB_LB_HW_LW";
                default:
                    return "??";
            }
        }

        /// <summary>
        /// The receiver value is not used. Text that does not match, including text that differs
        /// only in case, returns ENoSwap.
        /// </summary>
        public static EcEsiPdoEntrySwapDataType Parse(this EcEsiPdoEntrySwapDataType input, string value)
        {
            switch(value)  // case-sensitive
            {
                case "Swap_HB_LB":
                    return EcEsiPdoEntrySwapDataType.ESwapHbLb;
                case "Swap_HW_LW":
                    return EcEsiPdoEntrySwapDataType.ESwapHwLw;
                case "Swap_HB_LB_HW_LW":
                    return EcEsiPdoEntrySwapDataType.ESwapBoth;
                default: // just an assumption
                    return EcEsiPdoEntrySwapDataType.ENoSwap;
            }
        }
    }
}
