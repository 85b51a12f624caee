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
        SmallThanOrEqualTo,
        // Conditions of the load-cell module's associations (LC wizard).
        EG, NEG, EQ, NE, GT, ST, GE, SE
    }
}
