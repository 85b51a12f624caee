namespace MNTR_Library
{
    /// <summary>
    /// Header byte Array Dictionary
    /// </summary>
    public enum DataHeader
    {
        /// <summary>
        /// Key for the header bytes that mark the start of every scope frame.
        /// </summary>
        Scope = 0,
        Cmd03 = 1,
        Cmd06 = 2,
        none = 3
    }
}
