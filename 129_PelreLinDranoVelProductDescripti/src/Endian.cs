namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the endian for processing data exchange.
    /// </summary>
    public enum Endian
    {
        /// <summary>
        /// big endian and high-low in word
        /// </summary>
        BigThenWordReversed,
        /// <summary>
        /// Byte order with no word swap.
        /// </summary>
        Little,
        /// <summary>
        /// Byte order with no word swap.
        /// </summary>
        Big,
        /// <summary>
        /// Little endian with the two 16-bit words swapped.
        /// </summary>
        LittleThenWordReversed,
        /// <summary>
        /// Unknown endian
        /// </summary>
        Unknown = -1
    }
}
