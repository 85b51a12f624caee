namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// to save data item type
    /// </summary>
    public enum SolradexConfigurationDataItem
    {
        /// <summary>
        /// Minimum value
        /// </summary>
        Minimum_Value,

        /// <summary>
        /// Maximum value
        /// </summary>
        Maximum_Value,

        /// <summary>
        /// Default value
        /// </summary>
        Default_Value,
    }
}
