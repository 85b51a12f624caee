using System;
using EcEniEngine.Xml.Eni;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Swaping data types for PDO entries.
    /// </summary>
    internal enum EcPdoEntrySwapDataType
    {
        /// <summary>
        /// Base Enum Type without bit significance.
        /// </summary>
        ENoSwap,

        /// <summary>
        /// BIT: 0x01. Swap high byte and low byte for subindex. This option is means to be used for Multibyte PDO data only,
        /// any Master implementation should check for PDO size and assume no swapping for single byte PDO entries.
        /// </summary>
        ESwapHbLb,

        /// <summary>
        /// BIT: 0x02. Swap high word and low word for subindex (PdoEntry). This option is means to be used for Multibyte Pdo data only,
        /// any Master implementation should check for Pdo size and assume no swapping for single byte Pdo entries.
        /// </summary>
        ESwapHwLw,

        /// <summary>
        /// Swap both word over all and per word.
        /// </summary>
        ESwapBoth
    }
}
