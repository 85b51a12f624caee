namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Indicates the support of the LEDs on the module.
    /// </summary>
    public enum LEDSupport
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Because of Unknown = -1 above, None is 0 and the following members are 1, 2 and 3.
        /// </summary>
        None,
        /// <summary>
        /// MS
        /// </summary>
        MS_only,
        /// <summary>
        /// NS
        /// </summary>
        NS_only,
        /// <summary>
        /// MS and NS
        /// </summary>
        MS_and_NS_both
    }
}
