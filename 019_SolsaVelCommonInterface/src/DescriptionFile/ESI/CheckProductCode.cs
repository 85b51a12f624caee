namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 規則 : 從庫存的已存在設備(以 eff 特徵比較)，去檢查設定值是否符合 TYPE 的設定
    /// </summary>
    public enum CheckProductCode : int
    {
        /// <summary>
        /// EQual to ProductCode
        /// </summary>
        EQ = 0,

        /// <summary>
        /// None checking to ProductCode
        /// </summary>
        NONE = 1,
        EVEN = 2,
        NotEqual = 3
    }
}
