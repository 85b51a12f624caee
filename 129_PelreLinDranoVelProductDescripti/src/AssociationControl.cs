namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Indicates a subaction will be taken to a parameter.
    /// </summary>
    public enum AssociationControl
    {
        /// <summary>
        /// Any changed on other parameter will cause this parameter to be obtained again
        /// </summary>
        Refresh,
        /// <summary>
        /// Make the parameter fail in read and write
        /// </summary>
        Disable,
        /// <summary>
        /// Make the parameter available again for read and write access
        /// </summary>
        Enable,
        /// <summary>
        /// Hides the parameter in the form
        /// </summary>
        Hide,
        /// <summary>
        /// Show the parameter in the form
        /// </summary>
        Show,
        // Actions of the product parameter associations (126).
        Normal, Value,
        // Actions of the temperature controller's associations.
        None, Access, Upper, Lower
    }
}
