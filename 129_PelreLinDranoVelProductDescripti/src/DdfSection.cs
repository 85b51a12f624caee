namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies a sections of DDF.
    /// </summary>
    public enum DdfSection
    {
        /// <summary>
        /// File section
        /// </summary>
        File,
        /// <summary>
        /// Product description section
        /// </summary>
        Product,
        /// <summary>
        /// Parameter section
        /// </summary>
        Parameter,
        /// <summary>
        /// Communication section
        /// </summary>
        Communication,
        /// <summary>
        /// Register section
        /// </summary>
        Register,
        /// <summary>
        /// Exception section
        /// </summary>
        Exception,
        /// <summary>
        /// UserDefine section
        /// </summary>
        UserDefine
    }
}
