namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IIndexInfo
    {
        /// <summary>
        /// Stored as ulong so large index values fit.
        /// </summary>
        ulong Value { get; }

        /// <summary>
        /// 資料是否從 slot index 獲得資料
        /// </summary>
        bool? DependOnSlot { get; }

        /// <summary>
        /// 資料是否從 slot group index 獲得資料
        /// </summary>
        bool? DependOnSlotGroup { get; }
    }
}
