namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies function type of current product.
    /// </summary>
    public enum FunctionType
    {
        /// <summary>
        /// Single:VFD, more precise can define in value|
        /// </summary>
        Single,
        /// <summary>
        /// VFD-DRV
        /// </summary>
        Drive,
        /// <summary>
        /// C2000-VFD-CN2
        /// </summary>
        Controller,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }
}
