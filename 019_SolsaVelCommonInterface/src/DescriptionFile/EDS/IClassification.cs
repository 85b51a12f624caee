namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// One network classification keyword plus its vendor-specific text.
    /// </summary>
    public interface IClassification
    {
        /// <summary>
        /// The keyword is matched through the enum's primary keyword attribute.
        /// </summary>
        ClassificationField ClassificationField { get; }

        /// <summary>
        /// {0255 BYTE ASCII Array [1 - N bytes]}
        /// </summary>
        string VendorID_VendorSpecificField { get; }
    }
}
