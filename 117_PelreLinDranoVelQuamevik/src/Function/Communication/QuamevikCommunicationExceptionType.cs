namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    /// <summary>
    /// Exception type of device communication.
    /// </summary>
    public enum QuamevikCommunicationExceptionType : ushort
    {
        /// <summary>
        /// The only value defined, meaning no exception.
        /// </summary>
        NONE = 0,
    }
}
