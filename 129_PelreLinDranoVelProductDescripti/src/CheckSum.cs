namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies check sum type.
    /// </summary>
    public enum CheckSum
    {
        /// <summary>
        /// A 1 byte value indicating no checksum will be checked for communication.
        /// </summary>
        None,
        /// <summary>
        /// A 1 byte value indicating LRC will be applied for communication.
        /// </summary>
        LRC,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }
}
