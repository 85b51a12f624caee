namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// What a plain assembly member may reference; Empty means the reference could not be parsed.
    /// </summary>
    public enum Assembly_Assem_MemberReference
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
        ///     {ProxyAssem*}
        /// </summary>
        ProxyAssemN,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,

        /// <summary>
        ///     {ProxyParam*}
        /// </summary>
        ProxyParamN,
        
        /// <summary>
        ///     {UDINT}
        /// </summary>
        UDINT,

        /// <summary>
        ///     {PackedEPATH}
        /// </summary>
        PackedEPATH,

        /// <summary>
        ///     {Reserved}
        /// </summary>
        Additions,
        // Name that the readers use for the same value.
        Param = ParamN,
        // Member kinds that the parser adds: an empty member, a reserved one, a path and a DWORD.
        Null = 100,
        Reserved = 101,
        Path = 102,
        DWord = 103,
    }
}
