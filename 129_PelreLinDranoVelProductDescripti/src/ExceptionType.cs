namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the type of the Exception.
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// Indicate the Exception is an error.
        /// </summary>
        Error,
        /// <summary>
        /// Indicate the Exception is a warning.
        /// </summary>
        Warning
    }
}
