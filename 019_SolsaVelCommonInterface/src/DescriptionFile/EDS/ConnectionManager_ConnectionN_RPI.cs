namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// An RPI is either a literal UDINT or a parameter reference.
    /// </summary>
    public enum ConnectionManager_ConnectionN_RPI
    {
        /// <summary>
        ///     {FAILED}
        /// </summary>
        Empty = 0,

        /// <summary>
        ///     {UDINT}
        /// </summary>
        UDINT,

        /// <summary>
        ///     {Param*}
        /// </summary>
        ParamN,
        // Names that the readers use for the same values.
        Fixed = UDINT,
    }
}
