namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies write limit type.
    /// </summary>
    public enum WriteLimit
    {
        /// <summary>
        /// No limit
        /// </summary>
        None,
        /// <summary>
        /// Require stop
        /// </summary>
        Stop,
        /// <summary>
        /// None is 0 and is the default value, while Unknown is set to -1.
        /// </summary>
        Unknown = -1
    }
}
