namespace EcEniEngine
{
    /// <summary>
    /// Object dictionary entry.
    /// </summary>
    public interface IEcEniOdEntry
    {
        /// <summary>
        /// Enum description of the entry.
        /// </summary>
        EcEniOdEnumDtor EnumDescription
        {
            get;
        }

        /// <summary>
        /// Size of the entry in bits.
        /// </summary>
        uint BitSize
        {
            // This is a bit count, not bytes. For example, an EUnsigned16 entry reports 16.
            get;
        }

        /// <summary>
        /// Value of the entry.
        /// </summary>
        EcEniOdValue Value
        {
            get;
        }

        /// <summary>
        /// Converts raw bytes to a master string.
        /// </summary>
        string ConvertMasterStringFromBytes(byte[] text, bool isUnicode);
    }
}
