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
        All = 2,
        TopOnly = 3,
        BottomOnly = 4,
        LeftRight = 5,
        UpDown = 6,
        left_Only = 7,
        right_Only = 8,
        NoSetup = 9,
        Module = 10,
        Special = 11,
        // used by the network topology designer (093)
        INVALID_POSITION
    }
}
