namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    /// <summary>
    /// define Bit Dword type
    /// </summary>
    public enum BitDwordType
    {
        /// <summary>
        /// Enum order sets the underlying values, so keep DWORD first.
        /// </summary>
        DWORD,
        BOOL
    }

    /// <summary>
    /// define Bit Word type
    /// </summary>
    public enum BitWordType
    {
        WORD,
        BOOL
    }

    /// <summary>
    /// define Bit type
    /// </summary>
    public enum BitType
    {
        /// <summary>
        /// A bit value has only the boolean format.
        /// </summary>
        BOOL
    }

    /// <summary>
    /// define word type
    /// </summary>
    public enum WordType
    {
        WORD,
        DWORD
    }
}
