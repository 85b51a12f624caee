namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Element types an array entry may reference; Empty means the reference could not be resolved.
    /// </summary>
    public enum Assembly_Array_ArrayElementType
    {
        /// <summary>
        ///     {FAILED}
        /// </summary>
        Empty = 0,

        /// <summary>
        ///     {Assem*}
        /// </summary>
        AssemN,

        /// <summary>
        ///     {AssemExa*}
        /// </summary>
        AssemExaN,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,

        /// <summary>
        ///     {Variant*}
        /// </summary>
        VariantN,

        /// <summary>
        ///     {BitStringVariant*}
        /// </summary>
        BitStringVariantN,

        /// <summary>
        ///     {VariantExa*}
        /// </summary>
        VariantExaN,

        /// <summary>
        ///     {ConstructedParam*}
        /// </summary>
        ConstructedParamN,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        Param = ParamN,
        ConstructedParam = ConstructedParamN,
        AssemNExa = AssemExaN,
        VariantNExa = VariantExaN,
        Custom = 100,
    }
}
