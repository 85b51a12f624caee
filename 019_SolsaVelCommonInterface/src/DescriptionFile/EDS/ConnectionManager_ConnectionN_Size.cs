namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A connection size is either a literal UINT or a reference to a parameter or proxy parameter.
    /// </summary>
    public enum ConnectionManager_ConnectionN_Size
    {
        /// <summary>
        ///     {FAILED}
        /// </summary>
        Empty = 0,

        /// <summary>
        ///     {UINT}
        /// </summary>
        UINT,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,

        /// <summary>
        ///     {ProxyParam*}
        /// </summary>
        ProxyParamN,
        // Names that the readers use for the same values.
        None = Empty,
        Fixed = UINT,
        Param = ParamN,
    }
}
