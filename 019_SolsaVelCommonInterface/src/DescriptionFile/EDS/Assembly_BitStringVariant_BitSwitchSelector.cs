namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// 規範文件內僅為BASE64編碼，未規範內容用途
    /// </summary>
    public enum Assembly_BitStringVariant_BitSwitchSelector
    {
        /// <summary>
        /// UDINT
        /// </summary>
        ParamN = 0,
        /// <summary> 
        /// UDINT Exa
        /// </summary>
        AssemN,
        /// <summary>
        /// BYTE Array[8] Exa
        /// </summary>
        AssemExaN,
        // Kinds that the EDS parser adds.
        AssemByAddress = 100,
        AssemBySize = 101,
    }
}
