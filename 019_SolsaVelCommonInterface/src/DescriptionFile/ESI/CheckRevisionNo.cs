namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 規則 : 從庫存的已存在設備(以 eff 特徵比較)，去檢查設定值是否符合 TYPE 的設定
    /// </summary>
    public enum CheckRevisionNo : int
    {
        /// <summary>
        /// None checking to RevisionNo
        /// </summary>
        NONE = 0,

        /// <summary>
        /// EQual to RevisionNo
        /// </summary>
        EQ = 1,

        /// <summary>
        /// EQual or Greater than RevisionNo
        /// </summary>
        EQ_OR_G = 2,

        /// <summary>
        /// LoWer EQual to RevisionNo (0xFFFF)
        /// </summary>
        LW_EQ = 3,

        /// <summary>
        /// LoWer EQual to RevisionNo (0xFFFF) and HiGher EQual or Greater to RevisionNo (high word)
        /// </summary>
        LW_EQ_HW_EQ_OR_G = 4,

        /// <summary>
        /// HiGher EQual to RevisionNo (high word)
        /// </summary>
        HW_EQ = 5,

        /// <summary>
        /// HiGher EQual to RevisionNo (high word) and LoWer EQual or Greater to RevisionNo (0xFFFF)
        /// </summary>
        HW_EQ_LW_EQ_OR_G = 6,
        equalOrGreater = 7,
        equiOrGreater = 8,
        greaterOrEqual = 9,
        greaterOrEqui = 10,
        Even = 11,
        NotEqual = 12
    }
}
