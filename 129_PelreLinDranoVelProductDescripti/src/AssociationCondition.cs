namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the condition required to invoke the subaction.
    /// </summary>
    public enum AssociationCondition
    {
        /// <summary>
        /// Between
        /// </summary>
        Between,
        /// <summary>
        /// Not Between
        /// </summary>
        NotBetween,
        /// <summary>
        /// =
        /// </summary>
        EqualTo,
        /// <summary>
        /// ≠
        /// </summary>
        NotEqualTo,
        /// <summary>
        /// &gt;
        /// </summary>
        LargerThan,
        /// <summary>
        /// &lt;
        /// </summary>
        SmallThan,
        /// <summary>
        /// ≥
        /// </summary>
        LargerThanOrEqualTo,
        /// <summary>
        /// ≤
        /// </summary>
        SmallThanOrEqualTo
    }
}
