namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// One member of a group: either a parameter or a variant.
    /// </summary>
    public interface IParameterProxyParameterOrVariant
    {
        /// <summary>
        /// EDS File Specification 內在認定 Assembly instance 是 20 個 bytes 的物件
        /// EDS File Specification 規範 assembly object（type = 4, class code = 04）是 20(0x14) bytes instance 0x64 supports multiples instances, stat ic and dynamic ranges,
        /// </summary>
        object Member { get; }

        /// <summary>
        /// States what kind of object Member holds.
        /// </summary>
        Groups_GroupN_ParameterProxyParameterOrVariant ParameterProxyParameterOrVariantField { get; }
    }
}
