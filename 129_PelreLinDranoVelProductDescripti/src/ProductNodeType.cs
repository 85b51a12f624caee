namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the node type of the product.
    /// </summary>
    public enum ProductNodeType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Onboard
        /// </summary>
        IndependentNode = 0,
        /// <summary>
        /// Gateway
        /// </summary>
        Gateway = 1,
        /// <summary>
        /// Module
        /// </summary>
        Module = 2,
        /// <summary>
        /// Card
        /// </summary>
        FunctionCard = 3,
        /// <summary>
        /// Simulator
        /// </summary>
        Simulator = 9,
        Unit = 4,
        // used by 119 (network configuration)
        NetworkDevice
    }
}
