namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// The parameter attribute bit-field, which inducates how and where the parameter can be seen.
    /// </summary>
    public enum FieldAttribute
    {
        /// <summary>
        /// ReadOnly on last parameter read value.
        /// </summary>
        ReadOnly = 1,
        /// <summary>
        /// Read and write on last parameter read value.
        /// </summary>
        ReadWrite = 2,
        /// <summary>
        /// Hidden from last parameter read value.
        /// </summary>
        Hidden = 4,
        /// <summary>
        /// Used for parameter reference(offset/gain grouping).
        /// </summary>
        Reference = 8,
        /// <summary>
        /// Used for parameter in Digital Oscilloscope feature.
        /// </summary>
        Associate = 16,
        /// <summary>
        /// Powertr1Lock linkage:DI 58 of MTBU(P) models.
        /// </summary>
        Extend = 32,
        /// <summary>
        /// Shown on startup page.
        /// Do not appear in Device group.
        /// Individual group.
        /// </summary>
        DisplayOnly = 64,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }
}
