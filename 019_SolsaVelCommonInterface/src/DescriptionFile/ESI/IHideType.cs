namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   嘗試過濾隱藏項目時的判斷因子
    /// </summary>
    public interface IHideType
    {
        /// <summary>
        ///   相同的值
        /// </summary>
        uint? ProductCode { get; }
        
        /// <summary>
        ///   相同的值
        /// </summary>
        uint? RevisionNo { get; }

        /// <summary>
        /// The type text of the entry to hide.
        /// </summary>
        string Value { get; }
    }
}
