namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// One value and label pair of an enumeration.
    /// </summary>
    public interface IEnum
    {
        /// <summary>
        /// Enumeration Value
        /// </summary>
        long Number { get; }


        /// <summary>
        /// Enumeration Content
        /// </summary>
        string Content { get; }
    }
}
