namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the location type.
    /// </summary>
    public enum LocationType
    {
        /// <summary>
        /// Above line.
        /// </summary>
        AboveLine,
        /// <summary>
        /// Below line.
        /// </summary>
        BelowLine,
        /// <summary>
        /// Others.
        /// </summary>
        Others,
        // used by the network topology designer (093)
        Main, Master, Slave,
        // a panel device, drawn above the network line (093)
        PANEL_DEVICE
    }
}
