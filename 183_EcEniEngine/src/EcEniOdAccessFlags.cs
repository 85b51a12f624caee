namespace EcEniEngine
{
    /// <summary>
    /// Access flags of an object dictionary entry.
    /// </summary>
    public enum EcEniOdAccessFlags
    {
        /// <summary>
        /// Entry is not accessible.
        /// </summary>
        ENoAccess = 0,

        /// <summary>
        /// Entry is read only.
        /// </summary>
        EReadOnly = 1,

        /// <summary>
        /// Entry is write only.
        /// </summary>
        EWriteOnly = 2,

        /// <summary>
        /// Entry is readable and writeable.
        /// </summary>
        EReadWrite = 3
    }
}
