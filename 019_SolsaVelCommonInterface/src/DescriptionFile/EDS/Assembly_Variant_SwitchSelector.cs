using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// 規範文件內僅為BASE64編碼，未規範內容用途
    /// </summary>
    public enum Assembly_Variant_SwitchSelector
    {
        /// <summary>
        /// UDINT
        /// </summary>
        ParamN = 0,
        /// <summary> 
        /// UDINT Exa
        /// </summary>
        AssemN,
    }
}
