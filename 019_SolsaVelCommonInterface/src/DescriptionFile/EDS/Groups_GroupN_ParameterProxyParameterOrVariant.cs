namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A group member is either a literal UINT parameter number or a reference to a proxy or
    /// variant.
    /// </summary>
    public enum Groups_GroupN_ParameterProxyParameterOrVariant
    {
        /// <summary>
        /// {UINT}
        /// </summary>
        UINT = 0,

        /// <summary>
        ///{Proxy*}
        /// </summary>
        ProxyN,

        /// <summary>
        /// {Variant*}
        /// </summary>
        VariantN,

        /// <summary>
        /// {VariantExa*}
        /// </summary>
        VariantExaN,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        ParamN = UINT,
        ProxyParamN = ProxyN,
    }
}
