namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the setup position location type.
    /// </summary>
    public enum SetupPosition
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Right is 0, so a default-initialized value reads as Right, not Unknown.
        /// </summary>
        Right = 0,
        Left = 1,
        /// <summary>
        /// Any position, for filters only.
        /// </summary>
        All = 2
    }
}
