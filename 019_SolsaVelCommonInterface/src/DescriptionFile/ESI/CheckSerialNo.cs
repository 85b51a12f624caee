namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 規則 : 從庫存的已存在設備(以 eff 特徵比較)，去檢查設定值是否符合 TYPE 的設定
    /// </summary>
    public enum CheckSerialNo : int
    {
        /// <summary>
        /// None checking to SerialNo
        /// </summary>
        NONE = 0,

        /// <summary>
        /// EQual to SerialNo
        /// </summary>
        EQ = 1,
        EVEN = 2,
        NotEqual = 3
    }
}
