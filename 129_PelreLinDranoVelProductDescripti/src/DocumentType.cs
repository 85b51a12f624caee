namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the document type of source file.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Product Specification file.
        /// </summary>
        Productspecification,
        /// <summary>
        /// Electronic Suppiler Identification file.
        /// </summary>
        Esi,
        /// <summary>
        /// Electronic Data Sheet file.
        /// </summary>
        Eds,
        /// <summary>
        /// General StationDescription file.
        /// </summary>
        Gsd
    }
}
