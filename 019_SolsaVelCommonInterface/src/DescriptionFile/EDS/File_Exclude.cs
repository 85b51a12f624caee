namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// 產生特定的表格，不對 Installer 做任何適應動作 (適應的部分會遭到捨棄)
    /// 相關功能，請參閱DevStudio 7.0 UserGuide 4.5.5 摘要2
    /// </summary>
    public enum File_Exclude
    {
        /// <summary>
        /// Exclusion level for the file: none, write only, or both read and write.
        /// </summary>
        NONE = 0,
        WRITE = 1,
        READ_WRITE = 2
    }
}
