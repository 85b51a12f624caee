namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Source of a connection's data format; Empty means parsing failed.
    /// </summary>
    public enum ConnectionManager_ConnectionN_Format
    {
        /// <summary>
        ///     {FAILED}
        /// </summary>
        Empty = 0,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,

        /// <summary>
        ///     {Assem*}
        /// </summary>
        AssemN,

        /// <summary>
        ///     {ProxyAssem*}
        /// </summary>
        ProxyAssemN,

        /// <summary>
        ///     {AssemExa*}
        /// </summary>
        AssemExaN,

        /// <summary>
        ///     {Array*}
        /// </summary>
        ArrayN,
        // Names that the readers use: Hex is a literal format, the others the same values.
        Hex,
        Param = ParamN,
        Assem = AssemN,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        Assemble = AssemN,
        ExAssemble = AssemExaN,
        ProxyAssemble = ProxyAssemN,
        Array = ArrayN,
        ErrorPath = Empty,
    }
}
