namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// What an extended assembly member may reference. It allows more kinds than a plain assembly
    /// member, such as variants and arrays.
    /// </summary>
    public enum Assembly_AssemExa_MemberReference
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
        ///     {ProxyAssem*}
        /// </summary>
        ProxyAssemN,

        /// <summary>
        ///     {ProxyAssemExa*}
        /// </summary>
        ProxyAssemExaN,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,

        /// <summary>
        ///     {ProxyParam*}
        /// </summary>
        ProxyParamN,

        /// <summary>
        ///     {ConstructedParam*}
        /// </summary>
        ConstructedParamN,

        /// <summary>
        ///     {UDINT}
        /// </summary>
        UDINT,

        /// <summary>
        ///     {PackedEPATH}
        /// </summary>
        PackedEPATH,

        /// <summary>
        ///     {Variant*}
        /// </summary>
        VariantN,

        /// <summary>
        ///     {VariantExa*}
        /// </summary>
        VariantExaN,

        /// <summary>
        ///     {BitStringVariant*}
        /// </summary>
        BitStringVariantN,

        /// <summary>
        ///     {array*}
        /// </summary>
        Array,

        /// <summary>
        ///     {Reserved}
        /// </summary>
        Additions,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        None = Empty,
        ArrayN = Array,
        ConstantString = 100,
        ConstantValue = 101,
        Other = 102,
    }
}
